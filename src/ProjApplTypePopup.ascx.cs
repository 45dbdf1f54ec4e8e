/*
 * Code-behind of the application-type look-up control; it declares the search grid, the type edit
 * box and the search layout, and hooks an empty Page_Load to Load during initialisation.
 */
namespace Welririx.CDR.Project
{
    using Welririx.UI.Web.Controls;
    using System;

    public class ProjApplTypePopup : System.Web.UI.UserControl
    {
        protected Grid gdSearch;
        protected EditBox ebApplicationType;
        protected SearchGridLayout RG;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // Attaching the handler before base.OnInit makes it part of the Load event, which
            // fires after initialisation.
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
