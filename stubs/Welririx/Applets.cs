// Stand-in for the Welririx framework's applet model (applets, their pages, state, grids, commands): only the members
// the product calls. The portal (Portal.cs) does the host's part: it opens the pages the applets set and runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	public class CmdUpdateRecordSuccess { }

	public class CmdShowMessageBox
	{
		public enum MessageBoxType { INFORMATION, CONFIRMATION }
	}

	public class ComponentList : IEnumerable<KeyValuePair<string, object>>
	{
		readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

		public void Add(object comp, string id) { items.Add(new KeyValuePair<string, object>(id, comp)); }
		public object GetByID(string id) { return items.Where(i => i.Key == id).Select(i => i.Value).FirstOrDefault(); }
		public void Clear() { items.Clear(); }
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class SessionState
	{
		readonly Hashtable values = new Hashtable();
		public object this[string name] { get { return values[name]; } set { values[name] = value; } }
		public void Remove(string name) { values.Remove(name); }
	}

	public class ViewContext
	{
		public string InstanceId { get; internal set; }
		public SessionState Session { get; internal set; }
		public IDictionary ControlValues { get; private set; } = new Hashtable();
		public string SourceID { get; internal set; }
	}

	public class GridState
	{
		public List<GridRow> SelectedRows { get; private set; } = new List<GridRow>();
		public ArrayList DeletedKeys { get; private set; } = new ArrayList();

		public void Refresh(bool rebind)
		{
			SelectedRows.Clear();
			DeletedKeys.Clear();
		}

		/// <summary>A row as the grid posts it: a cell per property of the row's type and its interfaces.</summary>
		internal static GridRow RowOf(object row)
		{
			GridRow r = new GridRow();
			foreach (PropertyInfo p in Members.All(row.GetType()))
			{
				r.Cells.Add(new GridCell { Column = new GridColumn { ID = p.Name, Bind = row.GetType().Name + "." + p.Name }, Value = p.GetValue(row, null) });
			}
			return r;
		}

		public class GridRow
		{
			public List<GridCell> Cells { get; private set; } = new List<GridCell>();
		}

		public class GridCell
		{
			public GridColumn Column { get; set; }
			public object Value { get; set; }
		}
	}

	/// <summary>A page that an applet shows: its view or a modal window.</summary>
	internal class PageView
	{
		public string Url;
		public System.Web.UI.Control Control;
		public Dictionary<string, System.Web.UI.Control> Controls = new Dictionary<string, System.Web.UI.Control>();
		public string Prefix { get { return Control.GetType().Name + "$"; } }
	}

	public abstract class VisualApplet
	{
		internal Portal portal;
		internal EventDelegate callback;
		internal PageView view;
		internal readonly List<PageView> modals = new List<PageView>();
		internal string pendingUrl;
		internal bool pendingModal;
		readonly Hashtable state = new Hashtable();

		protected VisualApplet()
		{
			CompList = new ComponentList();
			VContext = new ViewContext();
		}

		protected virtual string PageUrl { get { return null; } }
		protected string PagePath { get { return "CDR/Project"; } }
		public ComponentList CompList { get; private set; }
		public object CurrentUser { get { return "portal"; } }
		public ViewContext VContext { get; private set; }

		internal PageView CurrentPage { get { return modals.Count > 0 ? modals[modals.Count - 1] : view; } }

		public Page Page { get { return CurrentPage == null ? null : CurrentPage.Control as Page; } }

		public virtual Result InitView() { return Result.Success; }
		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result InitialLoad() { return Result.Success; }
		protected virtual void CleanUpStateSettings() { }

		internal Result Start(object[] args)
		{
			Result result = SetDefaultValues();
			if (!result.IsSuccess) return result;
			MethodInfo init = GetType().GetMethods().FirstOrDefault(m => m.Name == "InitView" && Portal.Fits(m, args));
			if (init == null) return new Result(1, ResultSeverity.Error, GetType().Name + " has no InitView for these arguments");
			return (Result)init.Invoke(this, args);
		}

		internal Result RunInitialLoad() { return InitialLoad(); }
		internal void CleanUp() { CleanUpStateSettings(); }

		public void SaveStateValue(string name, object value) { state[name] = value; }
		public object GetStateValue(string name) { return state[name]; }
		public void ClearStateValue(string name) { state.Remove(name); }

		public object NewComponent(string name) { return ServerApplication.NewComponent(name, null, CurrentUser); }

		public System.Web.UI.Control FindControl(string id)
		{
			System.Web.UI.Control control = null;
			if (CurrentPage != null) CurrentPage.Controls.TryGetValue(id, out control);
			return control;
		}

		public string GetDecoratedName(string id) { return FindControl(id) == null ? null : CurrentPage.Prefix + id; }
		public object GetControlValue(string name) { return name == null ? null : VContext.ControlValues[name]; }

		public void SetControlValue(string name, object value)
		{
			if (name != null) VContext.ControlValues[name] = value;
		}

		public object GetControlValueContaining(string part)
		{
			return VContext.ControlValues.Keys.Cast<string>().Where(k => k.Contains(part)).Select(k => VContext.ControlValues[k]).FirstOrDefault();
		}

		public bool ValidatePageControls() { return true; }
		public void SetValidationMessage(string id, string message) { portal.Note("validation " + id + ": " + message); }
		public Result OpenMessageBox(string text) { return OpenMessageBox(text, CmdShowMessageBox.MessageBoxType.INFORMATION); }

		public Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type)
		{
			portal.Note("message: " + text);
			return Result.Success;
		}

		public void OpenErrorBox(Exception e) { portal.Note("error: " + e.Message); }

		/// <summary>The applet's own string resource (the .resx beside its class).</summary>
		public string LoadLocalString(string name)
		{
			return new ResourceManager(GetType().FullName, GetType().Assembly).GetString(name);
		}

		public Result SetViewPage(string url) { return SetViewPage(url, true); }

		public Result SetViewPage(string url, bool clear)
		{
			pendingUrl = url;
			pendingModal = false;
			return Result.Success;
		}

		public Result OpenWindow(string url, int width, int height) { return SetViewPage(url); }

		public Result OpenModalWindow(string url, int width, int height, string title)
		{
			pendingUrl = url;
			pendingModal = true;
			return Result.Success;
		}

		/// <summary>Closes this applet's modal page, then calls its public method with the arguments.</summary>
		public Result CloseModalView(string method, params object[] args)
		{
			if (modals.Count > 0) modals.RemoveAt(modals.Count - 1);
			MethodInfo m = GetType().GetMethods().FirstOrDefault(i => i.Name == method && Portal.Fits(i, args));
			return (Result)m.Invoke(this, args);
		}

		/// <summary>Ends this child applet and calls its caller's delegate with the arguments.</summary>
		public Result CloseModalView(bool close, params object[] args)
		{
			portal.End(this);
			return callback == null ? Result.Success : callback(args);
		}

		public Result CloseView(bool refresh)
		{
			portal.Close(this);
			return Result.Success;
		}

		public Result CallChildApplet(string name) { return CallChildApplet(name, null); }

		public Result CallChildApplet(string name, EventDelegate callback, params object[] args)
		{
			return portal.Call(name, callback, args);
		}

		public void ReturnToHomePage() { portal.EndAll(); }
	}

	public abstract class ChildVisualApplet : VisualApplet { }

	public abstract class InfoViewerApplet : VisualApplet
	{
		public virtual Result InitView(object key) { return InitView(); }
		protected void InitInfoViewer(object key, string compId) { }   // the portal has no info-viewer frame to prepare
	}
}

namespace Welririx.Search
{
	using Welririx.UI.Web;

	public abstract class SearchApplet : VisualApplet
	{
		DBOperativeCollection lastWheres = new DBOperativeCollection();
		internal string SearchType;
		internal List<object> Rows = new List<object>();

		public string DefaultTitle { get; set; }

		protected Result InitView(bool modal, string url) { return InitView(modal, true, url); }

		protected Result InitView(bool modal, bool popup, string url)
		{
			return modal ? OpenModalWindow(url, 600, 400, DefaultTitle) : SetViewPage(url);
		}

		internal Result Search(string type, DBOperativeCollection wheres)
		{
			SearchType = type;
			lastWheres = new DBOperativeCollection(wheres);
			return PerformSearch(wheres, false);
		}

		/// <summary>Selects the searched rows into the search grid.</summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Type type = DataStore.TableNamed(SearchType);
			Rows = type == null ? new List<object>() : DataStore.Select(type, wheres);
			return Rows.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		/// <summary>Runs the last search again.</summary>
		protected Result PerformSearch()
		{
			return PerformSearch(new DBOperativeCollection(lastWheres), false);
		}
	}
}
