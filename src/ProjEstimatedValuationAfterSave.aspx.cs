/*
 * Code-behind for the page shown after a job estimation is saved. It declares the title template,
 * unpaid-fee box and fee grid that the applet fills in, and sets the header title both at init and
 * on load.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;

namespace Welririx.CDR.Project
{
	public class ProjEstimatedValuationAfterSave : Welririx.UI.Web.Controls.Page
	{
		protected TextTemplate TextTemplate1;
		protected TextTemplate TextTemplate2;
		protected TextTemplate Texttemplate3;
		protected GroupBox GroupBox1;
		protected EditBox ebUnpaidFees;
		protected Grid gFees;
		protected TextTemplate ttTitle;
		protected NavigationBar NBProjEstimatedValuationAfterSave;

		protected override void OnInit(EventArgs e)
		{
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
			// Sets the same title InitializeComponent already set.
			this.HeaderTitle = "ProjectValuationDetailApplet";
		}

		#endregion
	}
}
