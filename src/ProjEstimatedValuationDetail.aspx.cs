/*
 * Code-behind for the job estimation detail page that ProjEstimatedValuationDetailApplet opens as
 * a modal window. Its edit boxes hold the building area, use group, construction type, modifier,
 * multiplier, description and calculated valuation. The class itself only sets the header title on
 * load.
 */
namespace Welririx.CDR.Project
{
    using System;

    public class ProjEstimatedValuationDetail : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.NavigationBar NBProjEstimatedValuationDetail;
        protected Welririx.UI.Web.Controls.EditBox EBBuildingArea;
        protected Welririx.UI.Web.Controls.EditBox EBUseGroup;
        protected Welririx.UI.Web.Controls.EditBox EBConstructionType;
        protected Welririx.UI.Web.Controls.EditBox ebModifier;
        protected Welririx.UI.Web.Controls.EditBox EBMultiplier;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox5;
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.EditBox EBCalculatedValuation;

        private void Page_Load(object sender, EventArgs e)
        {
            this.HeaderTitle = "Job Estimation Detail";
        }

        /// <summary>
        /// The Page_Load handler has to be attached in InitializeComponent before base.OnInit runs,
        /// or the header title would never be set.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
