/*
 * A search applet for estimated valuations that adds a two-step delete to the search grid.
 * OnDeleteEstimatedValuation reads the key of the single selected row, stores it as DeletedKey,
 * sets CurrentPage to the confirm page and opens that page modally. InitialLoad then sets the
 * question text on the confirm page. OK closes the modal and names DeleteEstimatedValuation, which
 * deletes by the stored key and runs the search again, while Cancel only closes the view. The
 * CurrentPage and DeletedKey state values carry the choice between these steps and are cleared on
 * cleanup.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.CDR.Project
{
	public class ProjEstimatedValuationSearchApplet : Welririx.Search.SearchApplet
	{
	    public ProjEstimatedValuationSearchApplet()
		{}
		#region Local Properties
        /// <summary>
        /// Appends "_SOURCE" to the view context's instance ID, so each applet instance gets its
        /// own session key.
        /// </summary>
        protected string SessionPopupSource
        {   
            get{return this.VContext.InstanceId + "_SOURCE";}
        }
		#endregion Local Properties

        //=================================================================================
        #region  InitView() 
        public override Result InitView()
        {
            // Marks the search control as the current page, so InitialLoad does not take the
            // delete-confirm branch.
            SaveStateValue("CurrentPage", "ProjEstimatedValuationSearch.ascx");

            // The false argument opens the search non-modally.
            return base.InitView(false, PagePath + "/ProjEstimatedValuationSearch.ascx");
        }
        #endregion  InitView()

        //=================================================================================
        #region Cleanup state
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("CurrentPage");
            // Clears the pending delete key together with the page marker.
            ClearStateValue("DeletedKey");
        }
        #endregion Cleanup state


        #region InitialLoad
		protected override Result InitialLoad()
		{
            Result result = Result.Success;
            try
            {
                result = base.InitialLoad();

                // see if they are deleting...
                if (result.IsSuccess)
                {
                    string page = (string)GetStateValue("CurrentPage");
                    // Only the confirm page gets its text set; on the search page this branch does
                    // nothing.
                    if (page.CompareTo("ProjEstimatedValuationDeleteConfirm.aspx") == 0)
                    {
                        int nDeletedKey = (int)GetStateValue("DeletedKey");

                        TextButton confirmDelete = (TextButton)this.FindControl("tbEstDeleteConfirm");
                        // Keys of 1 or less never reach the confirm page, so the text is set only
                        // for a key stored by OnDeleteEstimatedValuation.
                        if ((confirmDelete != null) && (nDeletedKey > 1))
                        {
                            string deleteEstimatedValuation = "  Delete selected estimated valuation?";
                            confirmDelete.Text = deleteEstimatedValuation;
                        }
                    }
                }//if
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

			return result;
		}
		#endregion InitialLoad

        //=================================================================================
        #region Deleting an estimated valuation  
        public Result OnDeleteEstimatedValuation()
        {
            Result result = Result.Success;
            
            // Returns 0 after showing a message when no single row is selected, so nothing is
            // stored and no window opens.
            int nSelectedKey = GetEstimatedValuationKey();
            if (nSelectedKey > 1)
            {
                SaveStateValue("DeletedKey", nSelectedKey);
                SaveStateValue("CurrentPage", "ProjEstimatedValuationDeleteConfirm.aspx");
                // Opens the confirm page in a 400 by 236 window; CurrentPage was set just before
                // so that page's InitialLoad fills in its text.
                result = OpenModalWindow(PagePath + "/ProjEstimatedValuationDeleteConfirm.aspx", 400, 236, "Job Estimation Delete Confirm");
            }

            return result;
        }

        public Result OnDeleteConfirmCancel()
        {
            // Closes without deleting; DeletedKey stays in state until cleanup or the next delete
            // request.
            return CloseView(false);
        }

        public Result OnDeleteConfirmOK()
        {
            // Passes the name of DeleteEstimatedValuation when the modal closes; that method reads
            // the key stored in DeletedKey.
            return CloseModalView("DeleteEstimatedValuation");
        }

        public Result DeleteEstimatedValuation()
        {
            Result result = Result.Success;

            try
            {
                int nDeletedKey = (int)GetStateValue("DeletedKey");

                if (nDeletedKey > 1)
                {
                    result = DoEstimatedValuationDelete(nDeletedKey);
                }

                // With a key of 1 or less the result stays Success, so the success message and the
                // refresh still run.
                if (result.IsSuccess)
                {
                    OpenMessageBox("Job Estimation deleted successfully");

                    // refresh the grid
                    result += PerformSearch();
                } 
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return(result);
        }
        #endregion Deleting an estimated valuation


        #region DoEstimatedValuationDelete
        private Result DoEstimatedValuationDelete(int nSelectedKey)
        {
            Result result = Result.Success;

            // A new component is created for each delete; the key is set as a property and also
            // passed as an argument.
            IEstimatedValuation comp = (IEstimatedValuation)ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuation", null, CurrentUser);
            if(comp != null)
            {
                comp.EstimatedValuationKey = nSelectedKey;
                result = comp.DeleteEstimatedValuation(false, nSelectedKey);
            }
            
            return result;
        }     
        #endregion DoEstimatedValuationDelete


        #region GetEstimatedValuationKey
        private int GetEstimatedValuationKey()
        {
            int nSelectedKey = 0;
            string objKey = "";

            // find the datagrid by key-suffix - its id might have been decorated with a prefix
            foreach(DictionaryEntry entry in this.VContext.ControlValues)
            {
                // Matching by suffix finds the grid even if its ID has a prefix, such as
                // "ctl1_gdEstVal"; the first matching entry is used.
                if (entry.Key.ToString().EndsWith("gdEstVal"))
                {
                    objKey = entry.Key.ToString();
                    break;
                }
            }//foreach

            if(objKey != null)
            {
                GridState objGrid = GetControlValue(objKey) as GridState;
                if(objGrid != null)
                {
                    // Exactly one selected row is required; zero or several show the message and
                    // the method returns 0.
                    if(objGrid.SelectedRows.Count == 1)
                    {
                        foreach(GridState.GridRow row in objGrid.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {   
                                // The key comes from the cell bound to
                                // EstimatedValuation.EstimatedValuationKey; int.Parse throws if
                                // that cell's text is not an integer.
                                if (cell.Column.ID != null && cell.Column.Bind.CompareTo("EstimatedValuation.EstimatedValuationKey") == 0)
                                {
                                    nSelectedKey = int.Parse((cell.Value).ToString());
                 
                                    // Leaves the cell loop once the key cell is found; the row
                                    // loop has only the one selected row.
                                    break;
                                }
                            }//foreach
                        }//foreach
                    }
                    else
                    {
                        OpenMessageBox("Select a row from the grid.");
                    }
                }
                else
                {
                    OpenMessageBox("Grid not found.");
                }
            }

            return (nSelectedKey);
        }
        #endregion GetEstimatedValuationKey
	}
}
