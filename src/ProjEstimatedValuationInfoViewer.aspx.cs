/*
 * Code-behind for the estimated valuation info viewer page opened by
 * ProjEstimatedValuationInfoViewerApplet. It holds the name, application type, declared valuation,
 * building area and calculated valuation fields, plus a grid of detail lines. The header title set
 * in InitializeComponent is replaced by the one set in Page_Load once the page loads.
 */
namespace Welririx.CDR.Project
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.UI.Web.Controls;
    using System;

    public class ProjEstimatedValuationInfoViewer : InfoViewerPage
    {
        protected Welririx.UI.Web.Controls.EditBox EBName;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
        protected Welririx.UI.Web.Controls.Grid GDProjEstimatedValuation0;
        protected Welririx.UI.Web.Controls.EditBox EBApplicationType;
        protected Welririx.UI.Web.Controls.EditBox EBDeclaredValuation;
        protected Welririx.UI.Web.Controls.EditBox EBBuildingArea;
        protected Welririx.UI.Web.Controls.EditBox EBCalculatedValuation;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox1;
        protected Welririx.UI.Web.Controls.NavigationBar NBProjEstimatedValuationInfoViewer;

        private void Page_Load(object sender, EventArgs e)
        {
            this.HeaderTitle = "Project Valuation Detail InfoViewer";
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so that both the initial title and the Load
        /// handler are in place before the base page initializes.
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
