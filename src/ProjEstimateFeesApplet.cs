/*
 * A child applet that shows the estimated fees for a saved estimated valuation. InitView saves the
 * valuation key in state and opens ProjEstimateFees.aspx, either modally or as the current view.
 * SetDefaultValues registers a new project application component under m_Proj. InitialLoad reads
 * the key back, copies the valuation details onto the application's Valuations, asks the
 * application to estimate fees, and writes the summed fee total into the ebUnpaidFees edit box.
 * The "EstimatedValuationKey" state value links InitView to InitialLoad and is cleared on cleanup.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
	public class ProjEstimateFeesApplet : Welririx.UI.Web.ChildVisualApplet
	{
        #region Const
        /// <summary>
        /// ID under which the project application is stored in CompList; SetDefaultValues adds it
        /// under this ID and InitialLoad fetches it back by the same ID.
        /// </summary>
        private const string m_Proj = "ProjectApplication";
        #endregion Const

	    public ProjEstimateFeesApplet()
		{}


        //=================================================================================
        #region Cleanup state
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Drops the key saved by InitView, so a later opening of the applet starts without a
            // valuation.
            ClearStateValue("EstimatedValuationKey");
        }
        #endregion Cleanup state


        //=================================================================================
        #region SetDefaultValues() 
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            
            try
            {
                result = base.SetDefaultValues();

                if(CompList != null)
                {
                    // Empties the component list before the project application is looked up and
                    // added below.
                    CompList.Clear();
                }

                if(CompList.GetByID(m_Proj) == null)
                {
                    // The component is created by type name for the current user, and AutoLoad is
                    // set to false before it is registered; InitialLoad sets AutoLoad to false
                    // again on the stored instance.
                    IProjectApplication obj = (IProjectApplication)ServerApplication.NewComponent("Welririx.CDR.Project.ProjectApplication", null, base.CurrentUser);
                    if(obj != null)
                    {
                        obj.AutoLoad = false;
                        CompList.Add(obj, m_Proj);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an error box rather than rethrown; the caller gets the
                // result of base.SetDefaultValues.
                OpenErrorBox(ex);
            }
            return result;
        }
        #endregion SetDefaultValues()


        //=================================================================================
        #region InitialLoad
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            // The base result is added to Success, so a base failure makes IsSuccess false and
            // skips all the loading below.
            result += base.InitialLoad();
            
            if(result.IsSuccess)
            {
                IProjectApplication comp = (IProjectApplication)CompList.GetByID(m_Proj);
                if (comp != null)
                {
                    comp.AutoLoad = false;
                }
            
                // Reads the key stored by InitView; the cast assumes a boxed int was saved there.
                int nKey = (int)GetStateValue("EstimatedValuationKey");            

                // A key of 1 or less counts as no valuation: with key 0 nothing is loaded and the
                // fee box keeps whatever text the page gave it.
                if (comp != null && nKey > 1)
                {      
                    IEstimatedValuation estVal = (IEstimatedValuation)ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuation", null, CurrentUser);      
                    IEstimatedValuationDetailCollection estValDetailCollection = (IEstimatedValuationDetailCollection)ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetailCollection", null, CurrentUser);
      
                    if (estVal != null && estValDetailCollection != null)
                    {
                        // Restricts the detail collection to the selected estimated valuation
                        // before Load is called.
                        estValDetailCollection.EstimatedValuation = nKey;
                        result += estValDetailCollection.Load();

                        // put the details onto the application.valuations collection so we can return to it
                        if (result.IsSuccess)
                        {
                            IValuation obj = (IValuation)ServerApplication.NewComponent("Welririx.CDR.Project.Valuation", null, CurrentUser);
                            if (obj != null)
                            {
                                // Each detail copies its setup, building area, calculated
                                // valuation and the setup's multiplier onto the valuation object,
                                // which is then added to the application's Valuations so
                                // EstimateFees can use it.
                                foreach(IEstimatedValuationDetail estValDetail in estValDetailCollection)
                                {
                                    obj.Clear();

                                    obj.ValuationSetup = estValDetail.ValuationSetup;
                                    obj.BuildingArea = estValDetail.BuildingArea;
                                    obj.CalculatedValuation = estValDetail.CalculatedValuation;
                                    obj.Multiplier = estValDetail.ValuationSetup.Multiplier;

                                    // this added object will be used to calculate the valuation later
                                    comp.Valuations.Add(obj);
                                }//foreach
                            }//if
                        }//if

                        
                        estVal.EstimatedValuationKey = nKey;
                        // The EstimateFees result replaces the accumulated result instead of being
                        // added to it.
                        result = comp.EstimateFees(estVal, true);

                        // workout the unpaid fees
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            // Sums TotalAmount over every fee on the application after estimation;
                            // fees of 100.50 and 20 give 120.50, shown as "120.50".
                            decimal unpaidAmount = 0.0M;

                            foreach (IFee fee in comp.Application.Fees)
                            {
                                unpaidAmount += fee.TotalAmount;
                            }

                            // The box is found by ID on the applet; when it is not found, the
                            // total is not shown anywhere.
                            EditBox ebUnpaidFees = (EditBox)this.FindControl("ebUnpaidFees");
                            if (ebUnpaidFees != null)
                            {
                                ebUnpaidFees.Text = unpaidAmount.ToString();
                            }
                        }


                    }//if
                }//if
            }//if

            return result;
        }
        #endregion InitialLoad


        #region Methods
        public Result InitView(bool bModal, object objKey)
        {
            Result result = Result.Success;
            
            try
            {
                // The key is saved before the page opens, so the InitialLoad that runs for that
                // page can read it.
                SaveStateValue("EstimatedValuationKey", objKey);

                if (result.IsSuccess)
                {                   
                    if(bModal)
                    {
                        // The modal path opens the page in an 800 by 636 window titled "Fee
                        // Estimation"; the other path makes the page the current view.
                        result = OpenModalWindow(PagePath + "/ProjEstimateFees.aspx", 800, 636, "Fee Estimation");
                    }
                    else
                    {
                        this.SetViewPage(PagePath + "/ProjEstimateFees.aspx");
                    }
                }
                else
                {
                    throw new Exception(result.Description);
                }
            }
            catch (Exception ex)
            {   
                // Any exception, including the one thrown above, is shown in an error box, and the
                // current result is still returned.
                this.OpenErrorBox(ex);
            }
        
            return(result);
        }
        #endregion Methods
	}
}
