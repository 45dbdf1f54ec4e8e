// Stand-in for the Welririx framework's web controls and pages: plain System.Web controls that hold what the applets write.
using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		internal Portal portal;

		public string HeaderTitle { get; set; }

		public Result AddCommand(object command)
		{
			portal.Note("command: " + command.GetType().Name);
			return Result.Success;
		}
	}

	public class InfoViewerPage : Page { }

	public class EditBox : System.Web.UI.Control { public string Text { get; set; } }
	public class Label : System.Web.UI.Control { public string Text { get; set; } }
	public class TextButton : System.Web.UI.Control { public string Text { get; set; } }
	public class GridColumn : System.Web.UI.Control { public string Bind { get; set; } }

	public class TextTemplate : System.Web.UI.Control
	{
		public List<Label> Labels { get; private set; } = new List<Label> { new Label(), new Label() };
	}

	public class Grid : System.Web.UI.Control { }
	public class NavigationBar : System.Web.UI.Control { }
	public class GroupBox : System.Web.UI.Control { }
	public class HTMLComments : System.Web.UI.Control { }
	public class Button : System.Web.UI.Control { }
	public class DropDownBox : System.Web.UI.Control { }
	public class CheckBox : System.Web.UI.Control { }
	public class SearchGridLayout : System.Web.UI.Control { }
}
