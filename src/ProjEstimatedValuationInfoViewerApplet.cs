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

        protected string SessionPopupSource =>
            (base.VContext.InstanceId + "_SOURCE");

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            base.ClearStateValue("CurrentAction");
            base.ClearStateValue("CurrentPage");
        }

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
                    IEstimatedValuationDetail detail2 = (IEstimatedValuationDetail) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetail", null, base.CurrentUser);
                    if (detail2 != null)
                    {
                        base.CompList.Add(detail2, "EstimatedValuationDetail");
                    }
                }
            }
            return success;
        }

        public override Result InitView()
        {
            Result success = Result.Success;
            return base.OpenWindow(this.PageUrl, 800, 0x268);
        }

        protected override Result InitialLoad()
        {
            Result success = Result.Success;
            return base.InitialLoad();
        }

        public override Result InitView(object objKey)
        {
            Result success = Result.Success;
            base.InitInfoViewer(objKey, "EstimatedValuation");
            int num = (int) objKey;
            IEstimatedValuation byID = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            if (byID != null)
            {
                byID.EstimatedValuationKey = num;
                success = byID.LoadByKey();
            }
            return this.InitView();
        }

        public Result SaveEstimatedValuation()
        {
            Result success = Result.Success;
            if (base.ValidatePageControls())
            {

                IEstimatedValuation byID = (IEstimatedValuation)base.CompList.GetByID("EstimatedValuation");
                if(byID != null)
                {
                    success = byID.UpdateEstimatedValuation(false, 0, null);
                    if (success.IsSuccess)
                    {
                        success = base.Page.AddCommand(new CmdUpdateRecordSuccess());
                    }
                }
            }
            return success;
        }

        public Result OnEstimateFees()
        {
            Result success = Result.Success;
            IEstimatedValuation byID = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            if ((byID != null) && (byID.EstimatedValuationKey > 1))
            {
                success = base.CallChildApplet("Welririx.CDR.Project.ProjEstimateFeesApplet", null, new object[] { true, byID.EstimatedValuationKey });
            }
            return success;
        }

        public Result OnStartApplication()
        {
            Result success = Result.Success;
            IEstimatedValuation byID = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            IProjectApplication application = ServerApplication.NewComponent<IProjectApplication>();
            IPlanCopyCollection planCopyCollection = ServerApplication.NewComponent<IPlanCopyCollection>();

            if ((application != null) && (byID != null) && (planCopyCollection != null))
            {
                application.ApplicationType = byID.ApplicationType;
                byID.CopyEstimatedValuationDetails(application);
                success = base.CallChildApplet("Welririx.CDR.Project.ProjectApplet", null, new object[] { application, byID.EstimatedValuationKey, planCopyCollection });
            }
            return success;
        }

        public Result OnEstimatedValuationDetailAdd()
        {
            Result success = Result.Success;
            try
            {
                IEstimatedValuation byID = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
                if (byID != null)
                {
                    success = base.CallChildApplet("Welririx.CDR.Project.ProjEstimatedValuationDetailApplet", new EventDelegate(this.LoadEstimatedValuationDetail), new object[] { 1, byID.EstimatedValuationKey, "Add" });
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
            return success;
        }

        public Result OnEstimatedValuationDetailUpdate(object key)
        {
            Result success = Result.Success;
            try
            {
                IEstimatedValuation byID = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
                if (byID != null)
                {
                    success = base.CallChildApplet("Welririx.CDR.Project.ProjEstimatedValuationDetailApplet", new EventDelegate(this.LoadEstimatedValuationDetail), new object[] { key, byID.EstimatedValuationKey, "Update" });
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
            return success;
        }

        public Result OnEstimatedValuationDetailDelete()
        {
            Result result = Result.Success;
            IEstimatedValuation byID = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            GridState grid = (GridState) base.GetControlValueContaining("GDProjEstimatedValuation0");
            if ((grid == null) || (grid.DeletedKeys.Count == 0))
            {
                return new Result(100L, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
            }
            if (byID != null)
            {
                int num = int.Parse(grid.DeletedKeys[0].ToString());
                if ((num > 1) && byID.IsLoaded)
                {
                    IEstimatedValuationDetail detail2 = (IEstimatedValuationDetail) ServerApplication.NewComponent("Welririx.CDR.Project.EstimatedValuationDetail", null, base.CurrentUser);
                    if (detail2 != null)
                    {
                        detail2.EstimatedValuationDetailKey = num;
                        result = detail2.DeleteEstimatedValuationDetail();
                        if (result.IsSuccess)
                        {
                            result = result + this.LoadEstimatedValuationDetail(new object[] { true });
                        }
                    }
                }
            }
            return result;
        }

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
            IEstimatedValuation byID = (IEstimatedValuation) base.CompList.GetByID("EstimatedValuation");
            if (byID != null)
            {
                byID.CalculatedValuation = 0.0M;
                byID.BuildingArea = 0.0;
                byID.EstimatedValuationDetails.Load();
                foreach (IEstimatedValuationDetail estimatedValuationDetail in byID.EstimatedValuationDetails)
                {
                    byID.CalculatedValuation += estimatedValuationDetail.CalculatedValuation;
                    if (estimatedValuationDetail.ValuationSetup.UseSquareFootage)
                    {
                        byID.BuildingArea += estimatedValuationDetail.BuildingArea;
                    }
                }

                success = byID.UpdateEstimatedValuation(false, 0, null);
            }
            return success;
        }
    }
}
