/*
 * Search popup that lists estimated valuations for one project application type. InitView(bool,
 * int) opens the popup and stores the type key in session under a per-instance key. PerformSearch
 * reads that key back and adds it as a filter to every search. Cleanup removes the key from
 * session.
 */
namespace Welririx.CDR.Project
{
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Search;

    public class ProjEstimatedValuationPopupApplet : SearchApplet
    {
        public ProjEstimatedValuationPopupApplet()
        {
            base.DefaultTitle = "Job Estimation Popup";
        }

        /// <summary>
        /// Appends "_APPLTYPEKEY" to the InstanceId, so several open popups keep separate type
        /// keys.
        /// </summary>
        protected string SessionApplTypeKey =>
            (base.VContext.InstanceId + "_APPLTYPEKEY");

        public override Result InitView() =>
            base.InitView(true, (base.PagePath + "/ProjEstimatedValuationPopup.ascx"));

        public Result InitView(bool modal) =>
            base.InitView(modal, true, (base.PagePath + "/ProjEstimatedValuationPopup.ascx"));

        /// <summary>
        /// The key is stored after the view opens. It must be there before PerformSearch runs,
        /// because that method unboxes it directly.
        /// </summary>
        public Result InitView(bool modal, int nProjApplTypeKey)
        {
            Result result = this.InitView(modal);
            base.VContext.Session[this.SessionApplTypeKey] = nProjApplTypeKey;
            return result;
        }

        /// <summary>
        /// A first criterion whose value is an empty string is dropped, so a blank search field
        /// does not filter. The application type key filter is then added, so for example a key of
        /// 5 only returns estimates whose application type key is 5.
        /// </summary>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result success = Result.Success;
            int nProjApplTypeKey = (int) base.VContext.Session[this.SessionApplTypeKey];
            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else if (((wheres.Count > 0) && (wheres[0].Value != null)) && (wheres[0].Value.ToString().Length == 0))
            {
                wheres.RemoveAt(0);
            }
            if (wheres != null)
            {
                wheres.Add(new IDOperativeByCommonID("CDR.Project", "EstimatedValuation.ApplicationType.ApplicationTypeKey", ComparisonOperator.Equal, nProjApplTypeKey));
                success = base.PerformSearch(wheres, substitute);
            }
            return success;
        }

        /// <summary>
        /// Removes the per-instance type key from session before the base cleanup runs, if the
        /// session exists and holds it.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            if ((base.VContext.Session != null) && (base.VContext.Session[this.SessionApplTypeKey] != null))
            {
                base.VContext.Session.Remove(this.SessionApplTypeKey);
            }
            base.CleanUpStateSettings();
        }
    }
}
