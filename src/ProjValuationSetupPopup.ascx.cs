using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.CDR.Project
{
	/// <summary>
	///		Summary description for ProjValuationSetupPopup.
	/// </summary>
	public class ProjValuationSetupPopup : System.Web.UI.UserControl
	{
		/// <summary>
		/// As in a page, these fields bind to controls in the .ascx markup by matching ID; a
		/// mismatch leaves them null.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected Welririx.UI.Web.Controls.EditBox ebUseGroup;
		protected Welririx.UI.Web.Controls.Grid gdSearch;
		protected Welririx.UI.Web.Controls.EditBox ebConstType;
		protected Welririx.UI.Web.Controls.EditBox ebModifier;
		protected Welririx.UI.Web.Controls.SearchGridLayout RG;

		/// <summary>
		/// Called during the hosting page's Load phase once it is wired in InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
