using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjEstimateFees.
	/// </summary>
	public class ProjEstimateFees : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Protected fields are filled by ASP.NET from controls with the same ID in the markup;
		/// renaming one without changing the markup leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gFees;
		protected Welririx.UI.Web.Controls.Label lbTitle;
		protected Welririx.UI.Web.Controls.EditBox ebUnpaidFees;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.NavigationBar NBProjEstimateFees;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Load runs after Init, so this value replaces the one set in InitializeComponent.
			HeaderTitle = "ProjectValuationDetailApplet";
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            HeaderTitle = "ProjectValuationDetailApplet";

            this.Load += new System.EventHandler(this.Page_Load);
        }
		#endregion
	}
}
