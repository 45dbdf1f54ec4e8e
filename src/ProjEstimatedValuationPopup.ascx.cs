/*
 * Code-behind for the estimated valuation search popup user control, holding a search grid, a name
 * edit box and a search grid layout; it only wires up an empty Load handler.
 */
namespace Welririx.CDR.Project
{
    using Welririx.UI.Web.Controls;
    using System;

    public class ProjEstimatedValuationPopup : System.Web.UI.UserControl
    {
        protected Grid gdSearch;
        protected EditBox ebName;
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
