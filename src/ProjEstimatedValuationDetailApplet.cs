/*
 * Runs the modal editor for one detail line of an estimated valuation, and keeps a single detail
 * component in CompList under the ID "EstimatedValuationDetail". The parent viewer calls InitView
 * with a detail key, the parent estimate key and a mode. Those values go into state, which
 * OnEstimatedValuationDetailSave reads back to choose between add and update. When the use group,
 * construction type or modifier changes, the matching valuation setup is looked up and loaded into
 * the detail. The calculated valuation is then recomputed from the setup's multiplier, the
 * building area and the modifier.
 */
namespace Welririx.CDR.Project
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using System;

    public class ProjEstimatedValuationDetailApplet : ChildVisualApplet
    {
        /// <summary>
        /// Matches the CompList ID used by every GetByID call in this class.
        /// </summary>
        private const string m_EstimatedValuationDetail = "EstimatedValuationDetail";

        public ProjEstimatedValuationDetailApplet()
        {
        }

        protected override string PageUrl =>
            (base.PagePath + "/ProjEstimatedValuationDetail.aspx");

        /// <summary>
        /// Removes the two state values that SetDefaultValues and InitView store, so a later use of
        /// the applet does not inherit the previous mode or parent key.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            base.ClearStateValue("CurrentMode");
            base.ClearStateValue("EstimatedValuationKey");
        }

        /// <summary>
        /// Seeds the state with an empty mode and a parent key of 1, which the code treats as no
        /// record since keys are only used when greater than 1. It then empties CompList and
        /// registers a fresh detail component. Any exception is shown in an error box, and the
        /// method returns the result as it stood.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result success = Result.Success;
            try
            {
                base.SaveStateValue("CurrentMode", "");
                base.SaveStateValue("EstimatedValuationKey", 1);
                success = base.SetDefaultValues();
                if (base.CompList != null)
                {
                    base.CompList.Clear();
                }
                IEstimatedValuationDetail comp = (IEstimatedValuationDetail) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetail", null, base.CurrentUser);
                if (comp != null)
                {
                    base.CompList.Add(comp, "EstimatedValuationDetail");
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
            return success;
        }

        /// <summary>
        /// objKey must be a boxed int and is the detail key; objEstKey is the parent estimate key,
        /// saved for the later save. The detail is loaded only when the mode is "Update" and the
        /// key is above 1, so an add call such as (1, 42, "Add") opens a blank form. The 600 by 536
        /// modal window opens only if that load succeeded or was skipped.
        /// </summary>
        public Result InitView(object objKey, object objEstKey, object objMode)
        {
            Result success = Result.Success;
            try
            {
                base.SaveStateValue("CurrentMode", objMode);
                base.SaveStateValue("EstimatedValuationKey", objEstKey);
                int key = (int) objKey;
                string mode = objMode.ToString();
                if ((key > 1) && (mode == "Update"))
                {
                    IEstimatedValuationDetail detail = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
                    detail.EstimatedValuationDetailKey = key;
                    success = detail.LoadByKey();
                }
                if (success.IsSuccess)
                {
                    success = base.OpenModalWindow(this.PageUrl, 600, 536, "Job Estimation Detail");
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
            return success;
        }

        protected override Result InitialLoad()
        {
            Result success = Result.Success;
            try
            {
                success = base.InitialLoad();
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
            return success;
        }

        /// <summary>
        /// Does nothing unless the detail exists and the page controls validate. The parent
        /// estimate key from state is set on the detail first, so an added or updated line is tied
        /// to the estimate that opened the editor. Any mode other than "Add" is saved as an update.
        /// On success, CompList is emptied before the modal view closes.
        /// </summary>
        public Result OnEstimatedValuationDetailSave()
        {
            Result success = Result.Success;
            IEstimatedValuationDetail detail = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
            if ((detail != null) && base.ValidatePageControls())
            {
                string mode = (string) base.GetStateValue("CurrentMode");
                int estimateKey = (int) base.GetStateValue("EstimatedValuationKey");
                detail.EstimatedValuation.EstimatedValuationKey = estimateKey;
                if (mode == "Add")
                {
                    success = detail.AddEstimatedValuationDetail();
                }
                else
                {
                    success = detail.UpdateEstimatedValuationDetail();
                }
                if (success.IsSuccess)
                {
                    base.CompList.Clear();
                    success = base.CloseModalView(true, true);
                }
            }
            return success;
        }

        /// <summary>
        /// Discards the edited detail and closes the modal view without saving.
        /// </summary>
        public Result OnCloseEstimatedValuationDetail()
        {
            base.CompList.Clear();
            return base.CloseModalView(true, false);
        }

        /// <summary>
        /// Opens the valuation setup picker as a child applet. Its selection comes back through
        /// EstimatedValuationDetailSetupPopupClosed.
        /// </summary>
        public Result OnValuationSetupPopup()
        {
            return base.CallChildApplet("Welririx.CDR.Project.ProjValuationSetupPopupApplet", new EventDelegate(this.EstimatedValuationDetailSetupPopupClosed), true);
        }

        /// <summary>
        /// Expects val[0] to be the picker's GridState; any other input is ignored and Success is
        /// returned. Each cell bound to "ValuationSetup.ValuationSetupKey" in each selected row is
        /// parsed with int.Parse, so when several rows are selected the last key above 1 is the one
        /// left loaded. The calculated valuation is not recomputed here.
        /// </summary>
        public Result EstimatedValuationDetailSetupPopupClosed(params object[] val)
        {
            if (((val != null) && (val.Length > 0)) && (val[0] is GridState))
            {
                GridState state = val[0] as GridState;
                IEstimatedValuationDetail detail = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
                if ((detail != null) && (state.SelectedRows.Count > 0))
                {
                    foreach (GridState.GridRow row in state.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if ((cell.Column.ID != null) && (cell.Column.Bind.CompareTo("ValuationSetup.ValuationSetupKey") == 0))
                            {
                                int valuationSetupKey = int.Parse(cell.Value.ToString());
                                if (valuationSetupKey > 1)
                                {
                                    detail.ValuationSetup.ValuationSetupKey = valuationSetupKey;
                                    detail.ValuationSetup.LoadByKey();
                                }
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// IsValuationSetupInfoValid must run first, because on a match it loads the new setup into
        /// the detail. OnAreaChange then computes from that setup. When the three codes match no
        /// setup, the valuation is set to 0.
        /// </summary>
        public Result OnValuationSetupChange()
        {
            Result success = Result.Success;
            bool blnValuationSetupInfoValid = this.IsValuationSetupInfoValid();
            if (!blnValuationSetupInfoValid)
            {
                IEstimatedValuationDetail detail = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
                if (detail != null)
                {
                    detail.CalculatedValuation = 0.0M;
                }
            }
            else
            {
                this.OnAreaChange();
            }
            return success;
        }

        /// <summary>
        /// Valuation is multiplier × area × modifier. For example, a multiplier of 120, an area of
        /// 1500 and a modifier of 1.1 give 198000. A setup that does not use square footage gives
        /// 0.
        /// </summary>
        public Result OnAreaChange()
        {
            Result success = Result.Success;
            IEstimatedValuationDetail detail = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
            if (detail != null)
            {
                if (detail.ValuationSetup.UseSquareFootage)
                {
                    detail.CalculatedValuation = detail.ValuationSetup.Multiplier * ((decimal) detail.BuildingArea) * detail.ValuationSetup.ValuationModifier.ValuationModifier;
                }
                else
                {
                    detail.CalculatedValuation = 0.0M;
                }
            }
            else
            {
                detail.CalculatedValuation = 0.0M;
            }
            return success;
        }

        /// <summary>
        /// Reads the three codes from the page controls by their decorated names and fills a new
        /// valuation setup component with them. It then looks the setup up with LoadByID. The codes
        /// count as valid only when the lookup succeeds and finds data and the detail component
        /// exists. As a side effect, the found setup key is copied into the detail and loaded.
        /// </summary>
        private bool IsValuationSetupInfoValid()
        {
            bool isValid = false;
            string strPropertyType = "";
            string strConstructionType = "";
            string strValuationModifier = "";
            strPropertyType = Converter.CastToString(base.GetControlValue(base.GetDecoratedName("EBUseGroup")));
            strConstructionType = Converter.CastToString(base.GetControlValue(base.GetDecoratedName("EBConstructionType")));
            strValuationModifier = Converter.CastToString(base.GetControlValue(base.GetDecoratedName("ebModifier")));
            IValuationSetup comp = (IValuationSetup) ServerApplication.NewComponent("Welririx.CDR.ValuationSetup", null, base.CurrentUser);
            if (comp != null)
            {
                comp.UseGroup.Code = strPropertyType;
                comp.ConstructionType.Code = strConstructionType;
                comp.ValuationModifier.Code = strValuationModifier;
                Result result = comp.LoadByID();
                if (result.IsSuccess && (!result.IsNoDataFound))
                {
                    IEstimatedValuationDetail detail = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
                    if (detail != null)
                    {
                        isValid = true;
                        detail.ValuationSetup.ValuationSetupKey = comp.ValuationSetupKey;
                        detail.ValuationSetup.LoadByKey();
                    }
                }
            }
            return isValid;
        }
    }
}
