/*
 * Runs the job estimation pages on the server, working on three components kept in CompList: the
 * estimate, one shared detail being edited, and a project application used for fee estimates. The
 * detail modal edits the shared detail. Saving a detail either writes it through the detail itself
 * when the estimate is loaded, or stores a copy in the unsaved estimate's in-memory list. After
 * each detail change, LoadEstimatedValuationDetail recomputes the estimate totals. The state
 * values "CurrentAction" and "CurrentPage" carry the add-or-update choice and the current page
 * between requests. EstimatedValuationSave switches to the after-save page, and InitialLoad then
 * fills in its title and fee sum.
 */
using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.Project 
{
    	/// <summary>
	/// Server side of the ProjEstimatedValuation view_page_type applet
	/// </summary>
	public class ProjEstimatedValuationApplet : VisualApplet
	{

		/// <summary>
		/// These are the CompList IDs for the estimate, the detail being edited and the project
		/// application; every component lookup in this class uses them.
		/// </summary>
		private const string		m_EstimatedValuation		= "EstimatedValuation";
		private const string		m_EstimatedValuationDetail  = "EstimatedValuationDetail";
		private const string		m_Proj						= "ProjectApplication";

		/// <summary>
		/// Constructor
		/// </summary>
		public ProjEstimatedValuationApplet()
		{
		}

		/// <summary>
		/// PageUrl property
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/ProjEstimatedValuation.aspx";
			}
		}

		/// <summary>
		/// Cleanup
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Removes the two state values this applet writes, so InitialLoad and the detail save
			// do not read values left over from an earlier run.
			base.CleanUpStateSettings();
			//  Clean up any Session variables started here
			ClearStateValue("CurrentAction");
			ClearStateValue("CurrentPage");

		}

		/// <summary>
		/// Clears CompList first, so all three components are created anew on every call. A
		/// component whose creation returns null is not added, and the handlers that look it up
		/// later then do nothing.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			res = base.SetDefaultValues ();
			if ( res.IsSuccess )
			{
				//  Add any component code to set the default values
				if (this.CompList != null)
				{
					this.CompList.Clear();
				}
				if (CompList.GetByID(m_EstimatedValuation) == null)
				{
					IEstimatedValuation newEV1 = (IEstimatedValuation) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuation", null, this.CurrentUser);			
					if (newEV1 != null)
					{
						this.CompList.Add(newEV1, m_EstimatedValuation);
					}
				}
				if (CompList.GetByID(m_EstimatedValuationDetail) == null)
				{
					IEstimatedValuationDetail newEVD = (IEstimatedValuationDetail) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetail", null, this.CurrentUser);			
					if (newEVD != null)
					{
						this.CompList.Add(newEVD, m_EstimatedValuationDetail);
					}
				}
				if (CompList.GetByID(m_Proj) == null)
				{
					IProjectApplication newProj1 = (IProjectApplication) ServerApplication.NewComponent("Welririx.CDR.Project.ProjectApplication", null, this.CurrentUser);			
					if (newProj1 != null)
					{
						// AutoLoad is turned off for the project application, which this applet
						// fills through EstimateAndDisplayFees.
						newProj1.AutoLoad = false;
						this.CompList.Add(newProj1, m_Proj);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Initialize view to display.
		/// </summary>
		/// <returns>Result</returns>
		public override Result InitView()
		{
			Result res = Result.Success;
			res = this.SetViewPage(PageUrl);
			// InitialLoad compares this value to decide whether to fill in the after-save page.
			SaveStateValue("CurrentPage", "ProjEstimatedValuation.aspx");
			return res;
		}

		/// <summary>
		/// Copies copyEst's header into the current estimate. Each of copyEst's details is copied
		/// into a newly created detail component and appended, so the estimate gets its own detail
		/// objects. The view is then shown as in the parameterless InitView, even when no estimate
		/// component exists.
		/// </summary>
		public Welririx.Core.Result InitView(IEstimatedValuation copyEst)
		{
			Result res = Result.Success;
			IEstimatedValuation copiedEstimate = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			if (copiedEstimate != null)
			{
				copiedEstimate.CopyFrom(copyEst);
				
				foreach ( IEstimatedValuationDetail copyEVD in copyEst.EstimatedValuationDetails)
				{
					IEstimatedValuationDetail newEVD = (IEstimatedValuationDetail) NewComponent("Welririx.CDR.Project.EstimatedValuationDetail");
					if ( newEVD != null )
					{
						newEVD.CopyFrom(copyEVD);
						copiedEstimate.EstimatedValuationDetails.Add(newEVD);
					}
				}
			}
			res = InitView();
			return res;
		}

		protected override Welririx.Core.Result InitialLoad()
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			res += base.InitialLoad ();
			if( res.IsSuccess )
			{
				// Works only when CurrentPage names the after-save page, which
				// EstimatedValuationSave sets. Fees are still computed when the labels or the
				// estimate are missing.
				object currentPage = GetStateValue ("CurrentPage");
				if (currentPage != null && currentPage is string )
				{
					string sPage = (string) currentPage;
					if (sPage.CompareTo ("ProjEstimatedValuationAfterSave.aspx") == 0)
					{
						IEstimatedValuation savedEV = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
						if ( savedEV != null )
						{
							Label lbName = null;
							Label lbMessage = null;
							Welririx.UI.Web.Controls.TextTemplate ttTitle1 = (Welririx.UI.Web.Controls.TextTemplate) FindControl("ttTitle");
							if (ttTitle1 != null)
							{
								// Assumes ttTitle holds at least two labels: index 0 receives the
								// message and index 1 the estimate's name.
								lbMessage = ttTitle1.Labels[0];
								lbName = ttTitle1.Labels[1];
							}
							if ( lbName != null && lbMessage != null)
							{
								lbMessage.Text = "Successfully added job estimation #" + savedEV.EstimatedValuationKey + " for " ;		
								lbName.Text = savedEV.Name;		

							}
							else
							{
								OpenMessageBox("Unable to find label control.");
							}
						}
						else
						{
							OpenMessageBox("Unable to load Job Estimation component.");
						}
						// The fee result replaces the earlier accumulated result instead of adding
						// to it.
						res =EstimateAndDisplayFees();
					}
				}
			}
			return res;
		}


		/// <summary>
		/// Clears the shared detail so the modal opens blank, and records "Add" so
		/// OnEstimatedValuationDetailSave inserts. An exception is shown in an error box instead of
		/// propagating.
		/// </summary>
		public Result OnEstimatedValuationDetailAdd()
		{
			Result res = Result.Success;
			try
			{
				IEstimatedValuationDetail EVD1 = (IEstimatedValuationDetail) CompList.GetByID(m_EstimatedValuationDetail);
				if (EVD1 != null)
				{
					EVD1.Clear();
					SaveStateValue("CurrentAction", "Add");
					SaveStateValue("CurrentPage", "ProjEstimatedValuationDetail.aspx");
					res = OpenModalWindow(PagePath + "/ProjEstimatedValuationDetail.aspx", 600, 536, "Job Estimation Detail");
				}
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
			}
			return res;
		}

		/// <summary>
		/// For a loaded estimate, the detail is read from storage by key. For an unsaved one, it is
		/// copied from the in-memory detail with the same key, numbered by MakeKey. If nothing
		/// matches, res stays Success and the modal opens with whatever the shared detail held.
		/// </summary>
		public Result OnEstimatedValuationDetailUpdate(object key)
		{
			Result res = Result.Success;
			try 
			{ 
				IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
				IEstimatedValuationDetail EVD1 = (IEstimatedValuationDetail) CompList.GetByID(m_EstimatedValuationDetail);
				if ( EVD1 != null && EV1 != null )
				{
					if ( EV1.IsLoaded )
					{
						// key must be a boxed int; any other type throws, and the catch turns that
						// into an error box.
						EVD1.EstimatedValuationDetailKey = (int) key;
						res = EVD1.LoadByKey();
					}
					else
					{
						foreach (IEstimatedValuationDetail copyEVD in EV1.EstimatedValuationDetails)
						{
							if (copyEVD != null && copyEVD.EstimatedValuationDetailKey == (int)key )
							{
								res = EVD1.CopyFrom(copyEVD);
								break;
							}
						}
					}

					if ( res.IsSuccess)
					{
						SaveStateValue("CurrentAction", "Update");
						SaveStateValue("CurrentPage", "ProjEstimatedValuationDetail.aspx");
						res = OpenModalWindow(PagePath + "/ProjEstimatedValuationDetail.aspx", 600, 536, "Job Estimation Detail");
					}
				}
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
			}
			return res;
		}
		
		/// <summary>
		/// A loaded estimate has the shared detail added or updated directly. An unsaved estimate
		/// receives a fresh copy, either appended or replacing the entry whose key matches. Any
		/// CurrentAction other than "Add", including none, is treated as an update.
		/// </summary>
		public Result OnEstimatedValuationDetailSave()
		{
			Result res = Result.Success;
			IEstimatedValuationDetail EVD1 = (IEstimatedValuationDetail) CompList.GetByID(m_EstimatedValuationDetail);
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			if (EVD1 != null && EV1 != null && ValidatePageControls())
			{
				string action = (string) GetStateValue ("CurrentAction");
				if (EV1.IsLoaded)
				{
					if (action == "Add")
					{
						res = EVD1.AddEstimatedValuationDetail();
					}
					else
					{
						res = EVD1.UpdateEstimatedValuationDetail();
					}

				}
				else
				{
					// The estimate receives a copy instead of the shared detail, which
					// OnEstimatedValuationDetailAdd clears and reuses.
					IEstimatedValuationDetail myEVD1 = (IEstimatedValuationDetail) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetail", null, this.CurrentUser);
					if ( myEVD1 != null)
					{
						res = myEVD1.CopyFrom (EVD1);
						if ( res.IsSuccess )
						{
							if (action == "Add")
							{
								res = EV1.AddEstimatedValuation(true, myEVD1);
							}
							else
							{
								res = EV1.UpdateEstimatedValuation(true, EVD1.EstimatedValuationDetailKey, myEVD1);
							}
						}
					}
				}

				if ( res.IsSuccess )
				{			
					//Close modal box
					res = CloseModalView("LoadEstimatedValuationDetail", true);
				}
			}
			return res;
		}
		
		/// <summary>
		/// Deletes only the first key the grid marks as deleted. With no grid, or no deleted keys,
		/// it returns error result 100. Keys of 1 or less are ignored; MakeKey numbers unsaved
		/// details from 2.
		/// </summary>
		public Result OnEstimatedValuationDetailDelete()
		{
			Result res = Result.Success;
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			GridState gridEVD = (GridState) GetControlValueContaining("GDProjEstimatedValuation0");
			
			if (gridEVD == null || gridEVD.DeletedKeys.Count == 0)
			{
				return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
			}
			
			if (EV1 != null)
			{
				// The key is parsed from its text, so a non-numeric key throws here.
				int keyTodelete = int.Parse(gridEVD.DeletedKeys[0].ToString());

				if ( keyTodelete > 1 )
				{
					if (EV1.IsLoaded)
					{
						IEstimatedValuationDetail EVD1 = (IEstimatedValuationDetail) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetail", null, this.CurrentUser);			
						if (EVD1 != null)
						{
							EVD1.EstimatedValuationDetailKey = keyTodelete;
							res = EVD1.DeleteEstimatedValuationDetail();
						}
					}
					else
					{
						res = EV1.DeleteEstimatedValuation(true, keyTodelete);
					}
					// After a successful delete, the grid is refreshed and the totals recomputed;
					// for unsaved estimates this also renumbers the remaining details.
					if ( res.IsSuccess)
					{			
						//Refresh Grids
						res += LoadEstimatedValuationDetail(true);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Rebuilds the estimate's totals. Valuations are summed over every detail, but building
		/// area only over details whose setup uses square footage. Example: details valued 100 and
		/// 250, with areas 1000 (square footage) and 500 (not), give a valuation of 350 and an area
		/// of 1000. An unsaved estimate then has its detail keys renumbered.
		/// </summary>
		public Result LoadEstimatedValuationDetail(bool bBoundDataUpdated)
		{
			Result res = Result.Success;

			if (bBoundDataUpdated)
			{
				GridState gridEVD = (GridState) GetControlValueContaining("GDProjEstimatedValuation0");
				if (gridEVD != null)
				{
					gridEVD.Refresh(true);
				}	
			}
			
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			if ( EV1 != null)
			{
				EV1.CalculatedValuation = 0.0M;
				EV1.BuildingArea = 0;
				foreach ( IEstimatedValuationDetail EVD1 in EV1.EstimatedValuationDetails)
				{
					EV1.CalculatedValuation += EVD1.CalculatedValuation;
					if (EVD1.ValuationSetup.UseSquareFootage)
					{
						EV1.BuildingArea += EVD1.BuildingArea;
					}
				}

				if ( !EV1.IsLoaded)
				{
					MakeKey();
				}
			}

			return res;
		}

		/// <summary>
		/// Numbers details in collection order starting at 2, so three details get keys 2, 3 and 4.
		/// An empty collection leaves nothing to number.
		/// </summary>
		private void MakeKey()
		{
			int nextKey=1;
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			if ( EV1 != null)
			{
				foreach ( IEstimatedValuationDetail EVD1 in EV1.EstimatedValuationDetails)
				{
					nextKey++;
					EVD1.EstimatedValuationDetailKey = nextKey;
				}
			}
		}

		/// <summary>
		/// Sets every detail key of the estimate back to 0.
		/// </summary>
		private void ClearKey()
		{
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			if ( EV1 != null)
			{
				foreach ( IEstimatedValuationDetail EVD1 in EV1.EstimatedValuationDetails)
				{
					EVD1.EstimatedValuationDetailKey = 0;
				}
			}
		}
		/// <summary>
		/// redirect to valuation set up popup
		/// </summary>
		/// <returns></returns>
		public Result OnValuationSetupPopup()
		{
			Result res = Result.Success;

			// ValuationSetupPopupClosed is registered as the callback that receives the popup's
			// selection.
			res = CallChildApplet("Welririx.CDR.Project.ProjValuationSetupPopupApplet", new EventDelegate(ValuationSetupPopupClosed),  true);
			
			return res;
		}

		/// <summary>
		/// Expects the popup's GridState as the first argument. For each selected row, the cell
		/// bound to ValuationSetup.ValuationSetupKey is parsed and, if above 1, loaded into the
		/// detail's setup; with several rows the last one wins. Always returns Success, even when
		/// nothing is selected.
		/// </summary>
		public Result ValuationSetupPopupClosed(params object[] val)
		{
			// user selected a valuation
			if (val != null && val.Length > 0 && val[0] is GridState )
			{
				GridState listVS = (GridState) val[0];
				IEstimatedValuationDetail EVD1 = (IEstimatedValuationDetail) CompList.GetByID(m_EstimatedValuationDetail);
		
				if (EVD1 != null && listVS.SelectedRows.Count > 0)
				{
					// iterate thru selected row(s)
					foreach (GridState.GridRow row in listVS.SelectedRows)
					{
						// iterate thru selected row's cell(s)
						foreach (GridState.GridCell cell in row.Cells)
						{
							if ((cell.Column.ID != null) && (cell.Column.Bind.CompareTo("ValuationSetup.ValuationSetupKey") == 0))
							{
								int valuationsetup = int.Parse(cell.Value.ToString());
								if (valuationsetup > 1)
								{
									EVD1.ValuationSetup.ValuationSetupKey = valuationsetup;
									EVD1.ValuationSetup.LoadByKey();
								}
							}																
						}
					}
				}
			}
			
			return Result.Success;
		}

		/// <summary>
		/// redirect to application type popup
		/// </summary>
		public void APTypePopupSearch()
		{
			CallChildApplet("Welririx.CDR.Project.ProjApplTypePopupApplet", new EventDelegate(APTypePopupClosed),  true, true);
		}

		/// <summary>
		/// Works like ValuationSetupPopupClosed. The key cell sets the estimate's application type
		/// key when it is above 1. The name cell is written into the control that raised the popup.
		/// EstimatedValuationSave later calls the type's LoadByID before checking UseEstimation.
		/// </summary>
		public Result APTypePopupClosed(params object[] val)
		{
			// user selected an application type
			if (val != null && val.Length > 0 && val[0] is GridState )
			{
				GridState list = (GridState) val[0];
				IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
		
				if (EV1 != null && list.SelectedRows.Count > 0)
				{
					// iterate thru selected row(s)
					foreach (GridState.GridRow row in list.SelectedRows)
					{
						// iterate thru selected row's cell(s)
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null )
							{
								if (cell.Column.Bind.CompareTo("ApplicationType.ApplicationTypeKey") == 0)
								{
									int appTypeKey = int.Parse(cell.Value.ToString());
									if (appTypeKey > 1 && EV1 != null)
									{
										EV1.ApplicationType.ApplicationTypeKey = appTypeKey;
									}
								}																
								else if (cell.Column.Bind.CompareTo("ApplicationType.ApplicationType") == 0)
								{
									SetControlValue(VContext.SourceID,cell.Value.ToString());
								}
							}
						}
					}
				}
			}
			
			return Result.Success;
		}

		/// <summary>
		/// If the page's codes match no valuation setup, the detail's valuation is reset to 0;
		/// otherwise the matching setup is loaded and OnAreaChange recomputes the valuation.
		/// </summary>
		public Result OnValuationSetupChange()
		{			
			Result res = Result.Success;

			bool isValid = IsValuationSetupInfoValid();
			if ( !isValid )
			{
				IEstimatedValuationDetail EVD1 = (IEstimatedValuationDetail) CompList.GetByID(m_EstimatedValuationDetail);		
				if (EVD1 != null)
				{
					EVD1.CalculatedValuation = 0.0M;
				}
			}
			else
			{
				OnAreaChange();
			}
			return res;
		}

		public Result OnAreaChange()
		{
			Result res = Result.Success;
			
			IEstimatedValuationDetail EVD1 = (IEstimatedValuationDetail) CompList.GetByID(m_EstimatedValuationDetail);
			if ( EVD1 != null )
			{
				if (EVD1.ValuationSetup.UseSquareFootage)
				{
					// Valuation is multiplier × area × modifier factor; for example, 120 × 1500 ×
					// 1.1 gives 198000. A setup without square footage gives 0.
					EVD1.CalculatedValuation = EVD1.ValuationSetup.Multiplier * (decimal) EVD1.BuildingArea * EVD1.ValuationSetup.ValuationModifier.ValuationModifier;
				}
				else
				{
					EVD1.CalculatedValuation = 0.0M;
				}
			}
			return res;
		}
							  

		/// <summary>
		/// Reads the use group, construction type and modifier codes from the page and looks up a
		/// setup by them. On a hit, it copies that setup's key into the detail's setup and reloads
		/// it. Returns true only when the lookup finds a row and the detail exists; the reload's
		/// result does not affect the return value.
		/// </summary>
		private bool IsValuationSetupInfoValid()
		{
			bool isValid = false;

			string BuildingUseCode = "";
			string ConstructionTypeCode = "";
			string ValuationModifierCode = "";

			BuildingUseCode = Converter.CastToString(GetControlValue(GetDecoratedName("EBUseGroup")));
			ConstructionTypeCode = Converter.CastToString(GetControlValue(GetDecoratedName("EBConstructionType")));
			ValuationModifierCode = Converter.CastToString(GetControlValue(GetDecoratedName("ebModifier")));

			IValuationSetup tempVS = (IValuationSetup) ServerApplication.NewComponent("Welririx.CDR.ValuationSetup", null, this.CurrentUser);			
			if (tempVS != null)
			{
				tempVS.UseGroup.Code = BuildingUseCode;
				tempVS.ConstructionType.Code = ConstructionTypeCode;
				tempVS.ValuationModifier.Code = ValuationModifierCode;
				
				Result res = tempVS.LoadByID();
				if (res.IsSuccess && !res.IsNoDataFound)
				{
					IEstimatedValuationDetail EVD1 = (IEstimatedValuationDetail) CompList.GetByID(m_EstimatedValuationDetail);		
					if (EVD1 != null)
					{
						isValid = true;
						
						EVD1.ValuationSetup.ValuationSetupKey = tempVS.ValuationSetupKey;
						res += EVD1.ValuationSetup.LoadByKey();
					}
				}
			}
			return isValid;
		}

		/// <summary>
		/// Saves only when the application type is marked for estimation. Otherwise a validation
		/// message goes on EBApplicationType and Success is returned. After a successful save, the
		/// view switches to the after-save page and CurrentPage is set, so InitialLoad fills in the
		/// title and fees.
		/// </summary>
		public Result EstimatedValuationSave()
		{
			Result res = Result.Success;
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			if (EV1 != null && ValidatePageControls())
			{
				EV1.ApplicationType.LoadByID();
				if ( !EV1.ApplicationType.UseEstimation)
				{
					SetValidationMessage ("EBApplicationType", "This Application Type is not defined to use in Job Estimation");
				}
				else
				{
					res = EV1.AddEstimatedValuation(false, null);
					if (res.IsSuccess)
					{
						SetViewPage (PagePath + "/ProjEstimatedValuationAfterSave.aspx", false);
						SaveStateValue("CurrentPage", "ProjEstimatedValuationAfterSave.aspx");
					}
				}
			}
			return res;
		}
		
		/// <summary>
		/// CompList is cleared before returning home and starting a new instance of this applet, so
		/// the current components are dropped.
		/// </summary>
		public Result NewEstimate()
		{
			Result res = Result.Success;
			if (this.CompList != null)
			{
				this.CompList.Clear();
			}

			ReturnToHomePage();
			
			res =CallChildApplet("Welririx.CDR.Project.ProjEstimatedValuationApplet");
			return res;
		}

		/// <summary>
		/// Keys of 1 or less are treated as not yet saved; the viewer, fee and same-info actions
		/// all require a key above 1.
		/// </summary>
		public Result OnEstimatedValuationViewer()
		{
			Result res = Result.Success;
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			if (EV1 != null && EV1.EstimatedValuationKey > 1)
			{
				res =CallChildApplet("Welririx.CDR.Project.ProjEstimatedValuationInfoViewerApplet", null,EV1.EstimatedValuationKey);
			}
			return res;
		}
		public Result EstimateFees()
		{
			Result res = Result.Success;
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			if (EV1 != null && EV1.EstimatedValuationKey > 1)
			{
				res =CallChildApplet("Welririx.CDR.Project.ProjEstimateFeesApplet", null,true, EV1.EstimatedValuationKey);
			}
			return res;

		}

		
		public Result NewEstimateSameInfo()
		{
			Result res = Result.Success;
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			if (EV1 != null && EV1.EstimatedValuationKey > 1)
			{
				// Passes the current estimate itself to a new instance of this applet.
				res =CallChildApplet("Welririx.CDR.Project.ProjEstimatedValuationApplet",  null,EV1);
			}
			return res;
		}

		/// <summary>
		/// Builds a new project application with the estimate's application type and copies of its
		/// details. It then passes that application, the estimate key and a new plan collection to
		/// the project applet. Unlike the neighbouring actions, it does not check the estimate key.
		/// </summary>
		public Result StartApplication()
		{
			Result res = Result.Success;
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);

			IProjectApplication newProj1 = ServerApplication.NewComponent<IProjectApplication>();
			IPlanCopyCollection copyPlans = ServerApplication.NewComponent<IPlanCopyCollection>();
			if (newProj1 != null && EV1 != null && copyPlans != null)
			{
				newProj1.ApplicationType = EV1.ApplicationType;
				EV1.CopyEstimatedValuationDetails(newProj1);

				res =CallChildApplet("Welririx.CDR.Project.ProjectApplet",  null,newProj1, EV1.EstimatedValuationKey, copyPlans);

			}
			return res;
		}

		/// <summary>
		/// Loads the saved estimate's details from storage and adds a valuation per detail to the
		/// project application. It then estimates fees and shows the sum of fee totals in
		/// ebUnpaidFees. If the valuation component cannot be created, fees are still estimated
		/// without added valuations.
		/// </summary>
		private Result EstimateAndDisplayFees()
		{
			Result res = Result.Success;
			IProjectApplication Proj= (IProjectApplication) CompList.GetByID(m_Proj);
			IEstimatedValuation EV1 = (IEstimatedValuation) CompList.GetByID(m_EstimatedValuation);
			IEstimatedValuationDetailCollection EVDC1 = (IEstimatedValuationDetailCollection) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetailCollection", null, this.CurrentUser);
			if (Proj != null && EV1 != null && EVDC1 != null)
			{
				IValuation Val1 = (IValuation) ServerApplication.NewComponent("Welririx.CDR.Project.Valuation", null, this.CurrentUser);

				EVDC1.EstimatedValuation = EV1.EstimatedValuationKey;
				res = EVDC1.Load();
				if (res.IsSuccess && Val1 != null)
				{					
				    foreach ( IEstimatedValuationDetail EVD1 in EVDC1)
                    {
						Val1.Clear ();
						Val1.ValuationSetup = EVD1.ValuationSetup;
						Val1.BuildingArea = EVD1.BuildingArea;
						Val1.CalculatedValuation = EVD1.CalculatedValuation;
						Val1.Multiplier = EVD1.ValuationSetup.Multiplier;
						Proj.Valuations.Add (Val1);
					}
				}
				
				if (res.IsSuccess)
				{	
					res = Proj.EstimateFees(EV1, true);
				}
				// now get the amount of unpaid fees
				if (res.IsSuccess && !res.IsNoDataFound)
				{
					decimal sumFees = 0.0M;
					foreach ( IFee fee in Proj.Application.Fees)
					{
						sumFees += fee.TotalAmount;
					}					
					EditBox ebUnpaidFees1 = (EditBox) FindControl("ebUnpaidFees");
					if ( ebUnpaidFees1 != null)
					{
						ebUnpaidFees1.Text = sumFees.ToString();
					}

				}
			}
			return res;
		}

	}
}
