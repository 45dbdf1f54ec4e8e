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
        private const string m_EstimatedValuationDetail = "EstimatedValuationDetail";

        public ProjEstimatedValuationDetailApplet()
        {
        }

        protected override string PageUrl =>
            (base.PagePath + "/ProjEstimatedValuationDetail.aspx");

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            base.ClearStateValue("CurrentMode");
            base.ClearStateValue("EstimatedValuationKey");
        }

        protected override Result SetDefaultValues()
        {
            Result a = Result.Success;
            try
            {
                base.SaveStateValue("CurrentMode", "");
                base.SaveStateValue("EstimatedValuationKey", 1);
                a = base.SetDefaultValues();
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
            return a;
        }

        public Result InitView(object objKey, object objEstKey, object objMode)
        {
            Result exception = Result.Success;
            try
            {
                base.SaveStateValue("CurrentMode", objMode);
                base.SaveStateValue("EstimatedValuationKey", objEstKey);
                int num = (int) objKey;
                string str = "";
                str = objMode.ToString();
                if ((num > 1) && (str == "Update"))
                {
                    IEstimatedValuationDetail byID = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
                    byID.EstimatedValuationDetailKey = num;
                    exception = byID.LoadByKey();
                }
                if (exception.IsSuccess)
                {
                    exception = base.OpenModalWindow(this.PageUrl, 600, 0x218, "Job Estimation Detail");
                }
            }
            catch (Exception exception2)
            {
                base.OpenErrorBox(exception2);
            }
            return exception;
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

        public Result OnEstimatedValuationDetailSave()
        {
            Result success = Result.Success;
            IEstimatedValuationDetail byID = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
            if ((byID != null) && base.ValidatePageControls())
            {
                string str = (string) base.GetStateValue("CurrentMode");
                int num = (int) base.GetStateValue("EstimatedValuationKey");
                byID.EstimatedValuation.EstimatedValuationKey = num;
                if (str == "Add")
                {
                    success = byID.AddEstimatedValuationDetail();
                }
                else
                {
                    success = byID.UpdateEstimatedValuationDetail();
                }
                if (success.IsSuccess)
                {
                    base.CompList.Clear();
                    success = base.CloseModalView(true, new object[] { true });
                }
            }
            return success;
        }

        public Result OnCloseEstimatedValuationDetail()
        {
            Result success = Result.Success;
            base.CompList.Clear();
            return base.CloseModalView(true, new object[] { false });
        }

        public Result OnValuationSetupPopup()
        {
            Result success = Result.Success;
            return base.CallChildApplet("Welririx.CDR.Project.ProjValuationSetupPopupApplet", new EventDelegate(this.EstimatedValuationDetailSetupPopupClosed), new object[] { true });
        }

        public Result EstimatedValuationDetailSetupPopupClosed(params object[] val)
        {
            if (((val != null) && (val.Length > 0)) && (val[0] is GridState))
            {
                GridState state = val[0] as GridState;
                IEstimatedValuationDetail byID = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
                if ((byID != null) && (state.SelectedRows.Count > 0))
                {
                    foreach (GridState.GridRow row in state.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if ((cell.Column.ID != null) && (cell.Column.Bind.CompareTo("ValuationSetup.ValuationSetupKey") == 0))
                            {
                                int num = int.Parse(cell.Value.ToString());
                                if (num > 1)
                                {
                                    byID.ValuationSetup.ValuationSetupKey = num;
                                    byID.ValuationSetup.LoadByKey();
                                }
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }

        public Result OnValuationSetupChange()
        {
            Result success = Result.Success;
            bool blnValuationSetupInfoValid = this.IsValuationSetupInfoValid();
            if (!blnValuationSetupInfoValid)
            {
                IEstimatedValuationDetail byID = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
                if (byID != null)
                {
                    byID.CalculatedValuation = 0.0M;
                }
            }
            else
            {
                this.OnAreaChange();
            }
            return success;
        }

        public Result OnAreaChange()
        {
            Result success = Result.Success;
            IEstimatedValuationDetail byID = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
            if (byID != null)
            {
                if (byID.ValuationSetup.UseSquareFootage)
                {
                    byID.CalculatedValuation = ((decimal) byID.ValuationSetup.Multiplier) * ((decimal) byID.BuildingArea) * ((decimal) byID.ValuationSetup.ValuationModifier.ValuationModifier);
                }
                else
                {
                    byID.CalculatedValuation = 0.0M;
                }
            }
            else
            {
                byID.CalculatedValuation = 0.0M;
            }
            return success;
        }

        private bool IsValuationSetupInfoValid()
        {
            bool flag = false;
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
                    IEstimatedValuationDetail byID = (IEstimatedValuationDetail) base.CompList.GetByID("EstimatedValuationDetail");
                    if (byID != null)
                    {
                        flag = true;
                        byID.ValuationSetup.ValuationSetupKey = comp.ValuationSetupKey;
                        byID.ValuationSetup.LoadByKey();
                    }
                }
            }
            return flag;
        }
    }
}
