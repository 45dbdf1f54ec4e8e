/*
 * Search applet for picking an application type; it sets its title and opens
 * ProjApplTypePopup.ascx under its page path, passing both flags on to the base InitView.
 */
namespace Welririx.CDR.Project
{
    using Welririx.Core;
    using Welririx.Search;

    /// <summary>
    /// Look-up of application types.
    /// </summary>
    public class ProjApplTypePopupApplet : SearchApplet
    {
        public ProjApplTypePopupApplet()
        {
            base.DefaultTitle = "Application Type Popup";
        }

        public Result InitView(bool modal, bool popup) =>
            base.InitView(modal, popup, (base.PagePath + "/ProjApplTypePopup.ascx"));
    }
}
