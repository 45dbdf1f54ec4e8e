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
	/// Summary description for ProjValuationSetupDetail.
	/// </summary>
	public class ProjValuationSetupDetail : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Fields bind to markup controls by matching ID; a renamed field stays null at runtime.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox EBUseGroup;
		protected Welririx.UI.Web.Controls.EditBox EBConstructionType;
		protected Welririx.UI.Web.Controls.EditBox EBValuationModifier;
		protected Welririx.UI.Web.Controls.EditBox EBMultiplier;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.DropDownBox ddbUseSF;
		protected Welririx.UI.Web.Controls.NavigationBar NBProjValuationSetupDetail;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Load follows Init, so this title replaces the one InitializeComponent sets, and the
			// page shows this one.
			HeaderTitle = "Project Valuation Setup";
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so Page_Load is subscribed before any base Init
			// handling.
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
