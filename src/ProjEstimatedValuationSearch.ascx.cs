/*
 * Code-behind for the estimated valuation search user control, holding a navigation bar, name and
 * application type criteria, a criteria group box, a results grid and a search grid layout. It
 * only attaches an empty Load handler.
 */
namespace Welririx.CDR.Project
{
    using Welririx.UI.Web.Controls;
    using System;

    public class ProjEstimatedValuationSearch : System.Web.UI.UserControl
    {
        protected NavigationBar nbSearchProjAppl;
        protected EditBox ebName;
        protected EditBox ebApplType;
        protected GroupBox gbSearchCriteria;
        protected Grid gdEstVal;
        protected SearchGridLayout RG;

        private void Page_Load(object sender, EventArgs e)
        {
        }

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
