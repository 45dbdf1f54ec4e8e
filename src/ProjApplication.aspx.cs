/*
 * Code-behind of the project application page; it declares the type edit box, the valuations grid
 * and the navigation bar, and sets the header title when the page loads.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
	public class ProjApplication : Welririx.UI.Web.Controls.Page
	{
		protected EditBox EBApplicationType;
		protected Grid GDValuations;
		protected NavigationBar NBProjApplication;

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = "Project Application";
		}
	}
}
