/*
 * Maintains building and project valuation setups through a list page and a modal detail page used
 * for adding and updating. SetDefaultValues registers a collection that feeds the grid and a
 * single setup that the detail page edits; both are kept in CompList and created only if absent.
 * InitView shows the list and marks it in CurrentPage, and InitialLoad loads the collection only
 * while that mark is set. Add clears the single setup and Update loads it by key; both set
 * CurrentAction and CurrentPage before opening the detail page. Save rejects a duplicate of use
 * group, construction type and modifier, then adds or updates and closes the modal, naming
 * LoadValuationSetup for the refresh. Delete works from the grid's deleted keys.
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
using Welririx.CDR;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjValuationSetupApplet.
	/// </summary>
	public class ProjValuationSetupApplet : Welririx.UI.Web.VisualApplet
	{
        #region Constants
        /// <summary>
        /// CompList ID of the collection shown in the GDProjValuationSetup0 grid.
        /// </summary>
        private const string m_ValuationSetups = "ValuationSetups";
        /// <summary>
        /// CompList ID of the single setup that is edited on the detail page.
        /// </summary>
        private const string m_ValuationSetup = "ValuationSetup";
        #endregion Constants

		public ProjValuationSetupApplet()
		{}


		#region Local Properties
		protected override string PageUrl
		{
			get	{return PagePath + "/ProjValuationSetup.aspx"; }
		}
		#endregion Local Properties


		//=================================================================================
		#region Cleanup state
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("CurrentAction");
			ClearStateValue("CurrentPage");
		}
		#endregion Cleanup state


		#region SetDefaultValues() 
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
            
			result = base.SetDefaultValues();
            
			if(result.IsSuccess)
			{
				// Components are created only when absent, so later calls keep the existing
				// instances and the data loaded into them.
				if (CompList.GetByID(m_ValuationSetups) == null)
				{
					IValuationSetupCollection coll = (IValuationSetupCollection)ServerApplication.NewComponent("Welririx.CDR.ValuationSetupCollection", null, CurrentUser);
					if (coll != null)
					{
						CompList.Add(coll, m_ValuationSetups);
					}//if
				}//if

				if (CompList.GetByID(m_ValuationSetup) == null)
				{
					IValuationSetup obj = (IValuationSetup)ServerApplication.NewComponent("Welririx.CDR.ValuationSetup", null, CurrentUser);
					if(obj != null)
					{
						CompList.Add(obj, m_ValuationSetup);
					}
				}//
			}//if(result.IsSuccess)

			return result;
		}
		#endregion SetDefaultValues()


		#region InitView() 
		public override Result InitView()
		{
            Result result = Result.Success;
            
            result = SetViewPage(PageUrl);
      
            // The page marker is saved after the view is set; InitialLoad uses it to decide
            // whether to load the list.
            SaveStateValue("CurrentPage", "ProjValuationSetup.aspx");

            return result;
		}
		#endregion InitView()


        #region InitialLoad
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad();
            
			if(result.IsSuccess)
			{
				object page;
                        
				page = GetStateValue("CurrentPage");
				// A missing or non-string marker leaves the list unloaded and returns the base
				// result.
				if (page != null && page is string)
				{
					string pageName = (string)page;
					// When CurrentPage names the detail page, as Add and Update set it, the list
					// is not reloaded.
					if(pageName.CompareTo("ProjValuationSetup.aspx") == 0)
					{   // we are here after coming in from the search
						result = LoadValuationSetup(false);
					}
				}
			}//if
			
			return result;
		}
		#endregion InitialLoad


        //=================================================================================
        #region Add/Update/Save/Delete    
        public Result OnValuationSetupAdd()
        {
            Result result = Result.Success;
            
            try
            {
                IValuationSetup comp = (IValuationSetup)CompList.GetByID(m_ValuationSetup);
                if(comp != null)
                {
                    // Clears the shared setup so the detail page opens blank for a new entry.
                    comp.Clear();

                    SaveStateValue("CurrentAction", "Add");
                    SaveStateValue("CurrentPage", "ProjValuationSetupDetail.aspx");

                    result = OpenModalWindow(PagePath + "/ProjValuationSetupDetail.aspx", 400, 410, "Building and Project Valuation Setup");
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }

        public Result OnValuationSetupUpdate(object key)
        {
            Result result = Result.Success;
               
            try
            {
                IValuationSetup comp = (IValuationSetup)CompList.GetByID(m_ValuationSetup);
                if(comp != null)
                {    
                    // The key must be a boxed int; any other type throws, and the catch below
                    // shows the error.
                    comp.ValuationSetupKey = (int)key;

                    // The detail page opens only if the setup loads by key; a failed load is
                    // returned without opening a window.
                    result = comp.LoadByKey();
                    if (result.IsSuccess)
                    {
                        SaveStateValue("CurrentAction", "Update");
                        SaveStateValue("CurrentPage", "ProjValuationSetupDetail.aspx");

                        result = OpenModalWindow(PagePath + "/ProjValuationSetupDetail.aspx", 400, 410, "Building and Project Valuation Setup");
                    }//if
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }
   
        public Result OnValuationSetupSave()
        {
            Result result = Result.Success;

            IValuationSetup comp = (IValuationSetup)CompList.GetByID(m_ValuationSetup);

            // If the page controls fail validation, Success is returned and nothing is saved.
            if(ValidatePageControls())
            {
                string action = (string)GetStateValue("CurrentAction");

                // first, check to see if the code was changed and reflect the change back before saving
                IValuationSetup checkComp = (IValuationSetup)ServerApplication.NewComponent("Welririx.CDR.ValuationSetup", null, CurrentUser);
                if (checkComp != null)
                {   // an composite key was changed...
                    checkComp.UseGroup = comp.UseGroup;
                    checkComp.ConstructionType = comp.ConstructionType;
                    checkComp.ValuationModifier = comp.ValuationModifier;
                    
                    result = checkComp.LoadByID();

                    // On Add, any match counts as a duplicate; on Update, a match with key 12
                    // while editing key 15 is a duplicate, but a match with key 15 is the record
                    // itself and is allowed.
                    if (action.ToUpper() == "ADD")
                    {
                        if (result.IsSuccess &&  result != Result.NoDataFound)
                        {
                            OpenMessageBox("Building and Project Valuation Setup already exists.");
                            return result;
                        }
                    }
                    else if (action.ToUpper() == "UPDATE")
                    {
                        if (result.IsSuccess &&  result != Result.NoDataFound)
                        {   
                            if (checkComp.ValuationSetupKey != comp.ValuationSetupKey)
                            {
                                OpenMessageBox("Building and Project Valuation Setup already exists.");
                                return result;
                            }
                        }
                    }
                }


                // now that we've ensured that the code might be changed, do the save
                if (result.IsSuccess)
                {
                    // Any action other than ADD, compared without regard to case, is saved as an
                    // update.
                    if (action.ToUpper() == "ADD")
                    {
                        result = comp.AddValuationSetup();
                    }
                    else
                    {   //going to update                   
                        result = comp.UpdateValuationSetup();
                    }

                    // close the popup and bring the search grid again with the item added
                    if (result.IsSuccess)
                    {
                        // Closes the detail window and names LoadValuationSetup with true, so the
                        // grid is refreshed and the list reloaded.
                        result = this.CloseModalView("LoadValuationSetup", true);
                    }//if
                }
            }

            return result;
        }

        public Result OnValuationSetupDelete()
        {
            Result result = Result.Success;
            
            GridState grid = (GridState)GetControlValueContaining("GDProjValuationSetup0");     
            if (grid == null || grid.DeletedKeys.Count == 0)
            {
                // Returns a fatal result with code 100 when the grid or a deleted key is missing.
                return new Result(100, 
                    ResultSeverity.Fatal, 
                    "Could not find grid or grids deleted keys in control list");
            }

            // Only the first deleted key is used, and it must parse as an integer; keys of 1 or
            // less are ignored and Success is returned.
            int deletedKey = int.Parse(grid.DeletedKeys[0].ToString());
            if (deletedKey > 1)
            {
                IValuationSetup comp = (IValuationSetup)ServerApplication.NewComponent("Welririx.CDR.ValuationSetup", null, CurrentUser);
                if(comp != null)
                {
                    comp.ValuationSetupKey = deletedKey;
                    // The setup is loaded by key before it is deleted; a failed load skips the
                    // delete.
                    result = comp.LoadByKey();

                    if (result.IsSuccess)
                    {
                        result = comp.DeleteValuationSetup();
                        if (result.IsSuccess)
                        {
                            result += LoadValuationSetup(true);
                        }
                        else if (result.Code == 6012)
                        {
                            result += LoadValuationSetup(true);
                            string theMsg = LoadLocalString("CannotDeleteConstraintViolation");
                            result = OpenMessageBox(theMsg, CmdShowMessageBox.MessageBoxType.CONFIRMATION);
                        }
                    }
                }
            }//if

            return result;
        }
        #endregion Add/Update/Save/Delete
        

        //=================================================================================
        #region Load  
        public Result LoadValuationSetup(bool bBoundDataUpdated)
        {
            Result result = Result.Success;
            
            // if someting has changed in the database, refresh the bound data
            if (bBoundDataUpdated)
            {
                // Refreshes the grid's bound state only after a database change; InitialLoad
                // passes false and skips this.
                GridState grid = (GridState)GetControlValueContaining("GDProjValuationSetup0");
                if (grid != null)
                {
                    grid.Refresh(true);
                }
            }

            IValuationSetupCollection comp = (IValuationSetupCollection)CompList.GetByID(m_ValuationSetups);
            if(comp != null)
            {
                // Clears the collection so the load below replaces the earlier rows rather than
                // adding to them.
                comp.Clear();
                DBOperativeCollection Wheres = new DBOperativeCollection();
                // The single ID operative built from these two strings is the only filter; the
                // join list stays empty.
                Wheres.Add(new IDOperative("CDR", "APSUVLTN"));
                DBOperativeCollection Joins = new DBOperativeCollection();

                comp.MaxCollectionRecords = 0;
                result = comp.Load(Wheres, Joins);
            }

            return result;
        }
        #endregion Load
	}//applet
}
