/*
 * Code-behind for the job estimation page. It declares the grid, edit boxes and navigation bar
 * that the markup binds to. It sets the header title twice, once during init and again when the
 * page loads.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;

namespace Welririx.CDR.Project
{
	public class ProjEstimatedValuation : Welririx.UI.Web.Controls.Page
	{
		protected GridColumn GDColValuationSetup;
		protected GridColumn GDColDeclaredValuation;
		protected GridColumn GDColComments;
		protected GridColumn GDColCalculatedValuation;
		protected GridColumn GDColEstimatedValuationDetailKey;
		protected NavigationBar NBProjEstimatedValuation;
		protected EditBox EBApplicationType;
		protected EditBox EBBuildingArea;
		protected EditBox EBCalculatedValuation;
		protected EditBox EBDeclaredValuation;
		protected EditBox EBName;
		protected Grid GDProjEstimatedValuation0;
		protected HTMLComments HTMLComments1;
		protected GroupBox GroupBox5;
		protected GridColumn GDColBuildingArea;

		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, so Page_Load is attached before the
			// page lifecycle raises Load.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.HeaderTitle = "ProjectValuationDetailApplet";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#region Web Form Designer generated code
		

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Replaces the title set in InitializeComponent, so this is the header shown once the
			// page has loaded.
			this.HeaderTitle = "Job Estimation";
		}

		#endregion
	}
}
