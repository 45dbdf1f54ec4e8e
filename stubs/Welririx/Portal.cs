// Stand-in for the Welririx portal, the host of the applets: runs typed commands (the menu, fields, buttons, grids,
// look-ups), opens the pages the applets set and prints the screen. Its database is seeded from SeedData.txt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI
{
	public class Portal
	{
		readonly List<VisualApplet> applets = new List<VisualApplet>();
		readonly SessionState session = new SessionState();
		readonly List<string> notes = new List<string>();
		int instances;
		Result last;

		public Portal()
		{
			DataStore.Reset(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SeedData.txt"));
		}

		VisualApplet Active { get { return applets.LastOrDefault(); } }

		/// <summary>Runs one typed command and returns the screen after it.</summary>
		public string Run(string line)
		{
			notes.Clear();
			last = null;
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			object[] args = words.Skip(2).Select(Parse).ToArray();
			try
			{
				if (Active == null && words.Length > 0 && words[0] != "open" && words[0] != "show") throw new InvalidOperationException("No applet is open");
				switch (words.Length == 0 ? "show" : words[0])
				{
					case "open":
						Type applet = ServerApplication.FindType("applet " + words[1], t => typeof(VisualApplet).IsAssignableFrom(t) && (t.FullName == words[1] || t.Name == words[1]));
						last = Call(applet == null ? words[1] : applet.FullName, null, args);
						break;
					case "set":
						Set(words[1], string.Join(" ", line.Trim().Split(new[] { ' ' }, 3).Skip(2)));
						break;
					case "do":
						MethodInfo m = Active.GetType().GetMethods().FirstOrDefault(i => i.Name == words[1] && Fits(i, args));
						if (m == null) throw new ArgumentException("No button " + words[1] + " for these arguments");
						last = m.Invoke(Active, args) as Result;
						break;
					case "search":
						last = Searching().Search(words[1], Wheres(words.Skip(2)));
						break;
					case "select":
					case "delete":
						Grid(words[0], words[1], int.Parse(words[2]));
						break;
					case "pick":
						SearchApplet search = Searching();
						GridState picked = new GridState();
						picked.SelectedRows.Add(GridState.RowOf(Row(search, int.Parse(words[1]))));
						End(search);
						if (search.callback != null) last = search.callback(picked);
						break;
					case "close":
						Close(Active);
						break;
					case "show":
						break;
					default:
						throw new ArgumentException("Unknown command " + words[0]);
				}
				OpenPending();
			}
			catch (Exception e)
			{
				Note("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
			return Screen();
		}

		internal void Note(string text) { notes.Add(text); }

		internal static bool Fits(MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			return ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(b => b);
		}

		static object Parse(string word)
		{
			int i;
			bool b;
			if (int.TryParse(word, out i)) return i;
			if (bool.TryParse(word, out b)) return b;
			return word;
		}

		/// <summary>Creates the applet by name over the active one, sets its defaults and calls the InitView that fits.</summary>
		internal Result Call(string name, EventDelegate callback, object[] args)
		{
			VisualApplet applet = ServerApplication.NewComponent(name, null, null) as VisualApplet;
			if (applet == null) return new Result(1, ResultSeverity.Error, "No applet " + name);
			applet.portal = this;
			applet.callback = callback;
			applet.VContext.InstanceId = applet.GetType().Name + ++instances;
			applet.VContext.Session = session;
			applets.Add(applet);
			return applet.Start(args);
		}

		internal void End(VisualApplet applet)
		{
			for (int i = applets.Count - 1; i >= 0 && applets.Contains(applet); i--)
			{
				applets[i].CleanUp();
				applets.RemoveAt(i);
			}
		}

		internal void EndAll()
		{
			if (applets.Count > 0) End(applets[0]);
		}

		/// <summary>The window's close box: the top modal page, else the applet.</summary>
		internal void Close(VisualApplet applet)
		{
			if (applet.modals.Count > 0)
			{
				applet.modals.RemoveAt(applet.modals.Count - 1);
				if (applet.modals.Count > 0 || applet.view != null) return;
			}
			End(applet);
		}

		SearchApplet Searching()
		{
			SearchApplet search = Active as SearchApplet;
			if (search == null) throw new InvalidOperationException("No search is open");
			return search;
		}

		static object Row(SearchApplet search, int key)
		{
			object row = search.Rows.FirstOrDefault(r => Members.KeyOf(r) == key);
			if (row == null) throw new ArgumentException("No row " + key + " in the grid");
			return row;
		}

		/// <summary>Search fields as Equal wheres in their order; a word without '=' goes on the value before it.</summary>
		static DBOperativeCollection Wheres(IEnumerable<string> words)
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			foreach (string word in words)
			{
				int eq = word.IndexOf('=');
				if (eq < 0 && wheres.Count > 0) wheres[wheres.Count - 1].Value += " " + word;
				else wheres.Add(new IDOperativeByCommonID("", word.Substring(0, eq), ComparisonOperator.Equal, word.Substring(eq + 1)));
			}
			return wheres;
		}

		string Posted(string id)
		{
			string posted = Active.GetDecoratedName(id);
			if (posted == null) throw new ArgumentException("No control " + id + " on this page");
			return posted;
		}

		void Set(string name, string value)
		{
			int dot = name.IndexOf('.');
			if (dot < 0)
			{
				object posted = Active.FindControl(name) is CheckBox ? (object)bool.Parse(value) : value;
				Active.VContext.SourceID = Posted(name);
				Active.VContext.ControlValues[Posted(name)] = posted;
				return;
			}
			object target = Active.CompList.GetByID(name.Substring(0, dot));
			string[] path = name.Substring(dot + 1).Split('.');
			for (int i = 0; target != null && i < path.Length - 1; i++)
			{
				target = Members.Find(target.GetType(), path[i]).GetValue(target, null);
			}
			if (target == null) throw new ArgumentException("No component for " + name);
			PropertyInfo p = Members.Find(target.GetType(), path[path.Length - 1]);
			p.SetValue(target, Members.Convert(value, p.PropertyType), null);
		}

		void Grid(string command, string id, int key)
		{
			GridState grid = new GridState();
			if (command == "delete") grid.DeletedKeys.Add(key);
			else grid.SelectedRows.Add(GridState.RowOf(Row(Searching(), key)));
			Active.VContext.ControlValues[Posted(id)] = grid;
		}

		/// <summary>Opens the pages that the last action set, then runs each applet's InitialLoad once.</summary>
		void OpenPending()
		{
			VisualApplet applet;
			while ((applet = applets.FirstOrDefault(a => a.pendingUrl != null)) != null)
			{
				PageView page = Open(applet, applet.pendingUrl);
				applet.pendingUrl = null;
				if (applet.pendingModal)
				{
					applet.modals.Add(page);
				}
				else
				{
					applet.view = page;
					applet.modals.Clear();
				}
				Result result = applet.RunInitialLoad();
				if (!result.IsSuccess) Note("error " + result.Code + ": " + result.Description);
			}
		}

		/// <summary>Creates the page class named like the URL's file, a control for each declared control field, then runs OnInit and OnLoad.</summary>
		PageView Open(VisualApplet applet, string url)
		{
			string name = Path.GetFileNameWithoutExtension(url);
			Type type = applet.GetType().Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Control).IsAssignableFrom(t));
			if (type == null) throw new ArgumentException("No page " + url);
			PageView page = new PageView { Url = url, Control = (Control)Activator.CreateInstance(type) };
			if (page.Control is Welririx.UI.Web.Controls.Page) ((Welririx.UI.Web.Controls.Page)page.Control).portal = this;
			for (Type t = type; t.Assembly == type.Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => typeof(Control).IsAssignableFrom(f.FieldType)))
				{
					Control control = (Control)Activator.CreateInstance(f.FieldType);
					control.ID = f.Name;
					f.SetValue(page.Control, control);
					page.Controls[f.Name] = control;
					string posted = page.Prefix + f.Name;
					if (control is CheckBox && !applet.VContext.ControlValues.Contains(posted)) applet.VContext.ControlValues[posted] = false;
					if (control is Welririx.UI.Web.Controls.Grid && !applet.VContext.ControlValues.Contains(posted)) applet.VContext.ControlValues[posted] = new GridState();
				}
			}
			foreach (string step in new[] { "OnInit", "OnLoad" })
			{
				typeof(Control).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page.Control, new object[] { EventArgs.Empty });
			}
			return page;
		}

		string Screen()
		{
			StringBuilder screen = new StringBuilder();
			VisualApplet applet = Active;
			if (applet == null)
			{
				screen.AppendLine("[home]");
			}
			else
			{
				PageView page = applet.CurrentPage;
				string title = applet is SearchApplet ? ((SearchApplet)applet).DefaultTitle : applet.Page == null ? "" : applet.Page.HeaderTitle;
				screen.AppendLine("[" + applet.GetType().Name + "] " + title + " (" + (page == null ? "no page" : Path.GetFileName(page.Url)) + ")");
				foreach (KeyValuePair<string, Control> control in page == null ? new Dictionary<string, Control>() : page.Controls)
				{
					string text = TextOf(control.Value);
					if (!string.IsNullOrEmpty(text)) screen.AppendLine("text " + control.Key + ": " + text);
				}
				foreach (DictionaryEntry value in applet.VContext.ControlValues)
				{
					if (!(value.Value is GridState)) screen.AppendLine("posted " + value.Key + " = " + value.Value);
				}
			}
			notes.ForEach(n => screen.AppendLine(n));
			if (last != null && !last.IsSuccess) screen.AppendLine("error " + last.Code + ": " + last.Description);
			if (last != null && last.IsNoDataFound) screen.AppendLine("no data found");
			if (applet != null)
			{
				foreach (KeyValuePair<string, object> comp in applet.CompList)
				{
					Write(screen, comp.Key, comp.Value);
				}
				if (applet is SearchApplet) Write(screen, "rows", ((SearchApplet)applet).Rows);
			}
			return screen.ToString();
		}

		static string TextOf(Control control)
		{
			if (control is EditBox) return ((EditBox)control).Text;
			if (control is Welririx.UI.Web.Controls.Label) return ((Welririx.UI.Web.Controls.Label)control).Text;
			if (control is TextButton) return ((TextButton)control).Text;
			if (control is TextTemplate) return string.Concat(((TextTemplate)control).Labels.Select(l => l.Text));
			return null;
		}

		/// <summary>A component with its properties; its collections, or itself when it is one, as rows.</summary>
		static void Write(StringBuilder screen, string id, object comp)
		{
			if (comp is IEnumerable)
			{
				screen.AppendLine(id + ":");
				foreach (object row in (IEnumerable)comp) screen.AppendLine(id.Substring(0, id.Length - id.TrimStart().Length) + "  " + Flat(row, "", 0));
				return;
			}
			screen.AppendLine(id + ": " + Flat(comp, "", 0));
			foreach (PropertyInfo p in Members.All(comp.GetType()).Where(p => typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(string)))
			{
				Write(screen, "  " + p.Name, p.GetValue(comp, null));
			}
		}

		static string Flat(object row, string prefix, int depth)
		{
			List<string> parts = new List<string>();
			foreach (PropertyInfo p in Members.All(row.GetType()))
			{
				object v = p.GetValue(row, null);
				bool empty = v == null || "".Equals(v) || (v.GetType().IsValueType && v.Equals(Activator.CreateInstance(v.GetType())));
				if (depth > 0 && empty) continue;   // nested components show what they hold
				if (v == null || v is string || v.GetType().IsValueType) parts.Add(prefix + p.Name + "=" + Format(v));
				else if (!(v is IEnumerable) && depth < 2) parts.Add(Flat(v, prefix + p.Name + ".", depth + 1));
			}
			return string.Join(" ", parts.Where(s => s.Length > 0));
		}

		static string Format(object v)
		{
			if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd");
			if (v is decimal) return ((decimal)v).ToString("0.####", CultureInfo.InvariantCulture);
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}
	}
}
