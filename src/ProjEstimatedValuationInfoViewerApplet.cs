/*
 * Drives the info viewer for one estimated valuation, keeping the estimate and a detail component
 * in CompList. InitView(objKey) loads the estimate by key and opens the viewer window. Detail
 * lines are added or edited through ProjEstimatedValuationDetailApplet, with
 * LoadEstimatedValuationDetail registered as the return handler. After a delete,
 * LoadEstimatedValuationDetail is called directly. That method recomputes the estimate's total
 * valuation and building area from its detail lines and saves the estimate. Other actions hand the
 * loaded estimate to the fee estimation applet or to a new project application.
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

    public class ProjEstimatedValuationInfoViewerApplet : InfoViewerApplet
    {
        private const string m_EstimatedValuation = "EstimatedValuation";
        private const string m_EstimatedValuationDetail = "EstimatedValuationDetail";

        public ProjEstimatedValuationInfoViewerApplet()
        {
        }

        protected override string PageUrl =>
            (base.PagePath + "/ProjEstimatedValuationInfoViewer.aspx");

        /// <summary>
        /// A session key scoped to this applet instance by appending "_SOURCE" to its InstanceId.
        /// </summary>
        protected string SessionPopupSource =>
            (base.VContext.InstanceId + "_SOURCE");

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            base.ClearStateValue("CurrentAction");
            base.ClearStateValue("CurrentPage");
        }

        /// <summary>
        /// Only after the base defaults succeed, CompList is emptied and a new estimate and a new
        /// detail component are registered under their IDs.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result success = Result.Success;
            success = base.SetDefaultValues();
            if (success.IsSuccess)
            {
                if (base.CompList != null)
                {
                    base.CompList.Clear();
                }
                if (base.CompList.GetByID("EstimatedValuation") == null)
                {
                    IEstimatedValuation comp = (IEstimatedValuation) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuation", null, base.CurrentUser);
                    if (comp != null)
                    {
                        base.CompList.Add(comp, "EstimatedValuation");
                    }
                }
                if (base.CompList.GetByID("EstimatedValuationDetail") == null)
                {
                    IEstimatedValuationDetail detail = (IEstimatedValuationDetail) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetail", null, base.CurrentUser);
                    if (detail != null)
                    {
                        base.CompList.Add(detail, "EstimatedValuationDetail");
                    }
                }
            }
            return success;
        }

        public override Result InitView()
        {
            return base.OpenWindow(this.PageUrl, 800, 616);
        }

        protected override Result InitialLoad()
        {
            return base.InitialLoad();
        }

        /// <summary>
        /// objKey must be a boxed int. InitInfoViewer is called before the estimate is loaded by
        /// that key, and the viewer window opens afterwards.
        /// </summary>
        public override Result InitView(object objKey)
        {
            base.InitInfoViewer(objKey, "EstimatedValuation");
            int key = (int) objKey;
            IEstimatedValuation estimate = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            if (estimate != null)
            {
                estimate.EstimatedValuationKey = key;
                estimate.LoadByKey();
            }
            return this.InitView();
        }

        /// <summary>
        /// Saves only when the page controls validate. On success it queues a
        /// CmdUpdateRecordSuccess command on the page.
        /// </summary>
        public Result SaveEstimatedValuation()
        {
            Result success = Result.Success;
            if (base.ValidatePageControls())
            {

                IEstimatedValuation estimate = (IEstimatedValuation)base.CompList.GetByID("EstimatedValuation");
                if(estimate != null)
                {
                    success = estimate.UpdateEstimatedValuation(false, 0, null);
                    if (success.IsSuccess)
                    {
                        success = base.Page.AddCommand(new CmdUpdateRecordSuccess());
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Fees can only be estimated for a saved estimate, one whose key is above 1. Its key is
        /// passed to the fee applet, and no return handler is registered.
        /// </summary>
        public Result OnEstimateFees()
        {
            Result success = Result.Success;
            IEstimatedValuation estimate = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            if ((estimate != null) && (estimate.EstimatedValuationKey > 1))
            {
                success = base.CallChildApplet("Welririx.CDR.Project.ProjEstimateFeesApplet", null, true, estimate.EstimatedValuationKey);
            }
            return success;
        }

        /// <summary>
        /// Builds a new project application with the estimate's application type and copies the
        /// detail lines into it. It then opens ProjectApplet with that application, the estimate
        /// key and a new plan copy collection. Nothing happens unless all three components were
        /// created.
        /// </summary>
        public Result OnStartApplication()
        {
            Result success = Result.Success;
            IEstimatedValuation estimate = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            IProjectApplication application = ServerApplication.NewComponent<IProjectApplication>();
            IPlanCopyCollection planCopyCollection = ServerApplication.NewComponent<IPlanCopyCollection>();

            if ((application != null) && (estimate != null) && (planCopyCollection != null))
            {
                application.ApplicationType = estimate.ApplicationType;
                estimate.CopyEstimatedValuationDetails(application);
                success = base.CallChildApplet("Welririx.CDR.Project.ProjectApplet", null, application, estimate.EstimatedValuationKey, planCopyCollection);
            }
            return success;
        }

        /// <summary>
        /// Passes 1 as the detail key with mode "Add"; the detail applet's InitView only loads keys
        /// above 1, so the editor opens empty.
        /// </summary>
        public Result OnEstimatedValuationDetailAdd()
        {
            Result success = Result.Success;
            try
            {
                IEstimatedValuation estimate = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
                if (estimate != null)
                {
                    success = base.CallChildApplet("Welririx.CDR.Project.ProjEstimatedValuationDetailApplet", new EventDelegate(this.LoadEstimatedValuationDetail), 1, estimate.EstimatedValuationKey, "Add");
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
            return success;
        }

        /// <summary>
        /// key is the grid's detail key. In "Update" mode the detail applet loads it when it is
        /// above 1.
        /// </summary>
        public Result OnEstimatedValuationDetailUpdate(object key)
        {
            Result success = Result.Success;
            try
            {
                IEstimatedValuation estimate = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
                if (estimate != null)
                {
                    success = base.CallChildApplet("Welririx.CDR.Project.ProjEstimatedValuationDetailApplet", new EventDelegate(this.LoadEstimatedValuationDetail), key, estimate.EstimatedValuationKey, "Update");
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
            return success;
        }

        /// <summary>
        /// Fails with code 100 when the grid state is missing or has no deleted keys. Only the
        /// first deleted key is used. The detail is deleted through a new component only when that
        /// key is above 1 and the estimate is loaded. Afterwards the totals are recomputed with a
        /// grid refresh and both results are combined. Otherwise Success is returned.
        /// </summary>
        public Result OnEstimatedValuationDetailDelete()
        {
            Result result = Result.Success;
            IEstimatedValuation estimate = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            GridState grid = (GridState) base.GetControlValueContaining("GDProjEstimatedValuation0");
            if ((grid == null) || (grid.DeletedKeys.Count == 0))
            {
                return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
            }
            if (estimate != null)
            {
                int deletedKey = int.Parse(grid.DeletedKeys[0].ToString());
                if ((deletedKey > 1) && estimate.IsLoaded)
                {
                    IEstimatedValuationDetail detail = (IEstimatedValuationDetail) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetail", null, base.CurrentUser);
                    if (detail != null)
                    {
                        detail.EstimatedValuationDetailKey = deletedKey;
                        result = detail.DeleteEstimatedValuationDetail();
                        if (result.IsSuccess)
                        {
                            result += this.LoadEstimatedValuationDetail(true);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// When keys is not empty, keys[0] must be a bool; true refreshes the grid first. The
        /// totals are reset to 0 before the sum, so they are not added onto the old values. Every
        /// line's valuation is summed, but only areas from setups that use square footage are
        /// added. For example, lines of 100000 over 1000 square feet and 20000 over 200 square feet
        /// where the second does not use square footage give 120000 and 1000. The estimate is then
        /// saved with these totals.
        /// </summary>
        public Result LoadEstimatedValuationDetail(params object[] keys)
        {
            Result success = Result.Success;
            if (keys.Length > 0)
            {
                bool blnRefresh = (bool) keys[0];
                if (blnRefresh)
                {
                    GridState state = (GridState) base.GetControlValueContaining("GDProjEstimatedValuation0");
                    if (state != null)
                    {
                        state.Refresh(true);
                    }
                }
            }
            IEstimatedValuation estimate = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            if (estimate != null)
            {
                estimate.CalculatedValuation = 0.0M;
                estimate.BuildingArea = 0.0;
                estimate.EstimatedValuationDetails.Load();
                foreach (IEstimatedValuationDetail estimatedValuationDetail in estimate.EstimatedValuationDetails)
                {
                    estimate.CalculatedValuation += estimatedValuationDetail.CalculatedValuation;
                    if (estimatedValuationDetail.ValuationSetup.UseSquareFootage)
                    {
                        estimate.BuildingArea += estimatedValuationDetail.BuildingArea;
                    }
                }

                success = estimate.UpdateEstimatedValuation(false, 0, null);
            }
            return success;
        }
    }
}
