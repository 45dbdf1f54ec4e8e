/*
 * Code-behind for a delete-confirmation page. It holds a navigation bar, a text button and a group
 * box, and sets the header title both when the page initializes and again when it loads.
 */
namespace Welririx.CDR.Project
{
    using System;

    public class ProjEstimatedValuationDeleteConfirm : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.TextButton tbEstDeleteConfirm;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

        private void Page_Load(object sender, EventArgs e)
        {
            this.HeaderTitle = "ProjectValuationDetailApplet";
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load handler is attached before the
        /// page's Load event is raised.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.HeaderTitle = "ProjectValuationDetailApplet";
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
