/*
 * Applet for the project application page. The InitView that takes arguments lists the application
 * and the plan copies as components under fixed IDs and keeps the estimate key as state. It then
 * sets ProjApplication.aspx as the view page, and CleanUpStateSettings removes that key again.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Server side of the ProjApplication view_page_type applet: a new project application, with its type and valuations
	/// </summary>
	public class ProjectApplet : VisualApplet
	{
		private const string		m_Proj			= "ProjectApplication";
		private const string		m_PlanCopies	= "PlanCopies";

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/ProjApplication.aspx";
			}
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("EstimatedValuationKey");
		}

		public override Result InitView()
		{
			return this.SetViewPage(PageUrl);
		}

		public Result InitView(IProjectApplication application, int estimatedValuationKey, IPlanCopyCollection planCopies)
		{
			// The list is emptied first, so it holds only this call's application and plan copies.
			CompList.Clear();
			CompList.Add(application, m_Proj);
			CompList.Add(planCopies, m_PlanCopies);
			SaveStateValue("EstimatedValuationKey", estimatedValuationKey);
			return InitView();
		}
	}
}
