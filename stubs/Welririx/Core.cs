// Stand-in for the Welririx framework's core (results, component factory, conversions): only the members the product calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Welririx.Core
{
	public enum ResultSeverity { Information, Warning, Error, Fatal }

	public class Result
	{
		public static readonly Result Success = new Result(0, ResultSeverity.Information, "");
		public static readonly Result NoDataFound = new Result(0, ResultSeverity.Information, "No data found");

		public Result(long code, ResultSeverity severity, string description)
		{
			Code = code;
			Severity = severity;
			Description = description;
		}

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }
		public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
		public bool IsNoDataFound { get { return ReferenceEquals(this, NoDataFound); } }

		public static Result operator +(Result a, Result b)
		{
			return a.IsSuccess ? b : a;
		}
	}

	public static class ServerApplication
	{
		public static object NewComponent(string fullTypeName, object parent, object user)
		{
			Type type = FindType(fullTypeName, t => t.FullName == fullTypeName);
			return type == null ? null : Activator.CreateInstance(type);
		}

		public static T NewComponent<T>() where T : class
		{
			Type type = FindType(":" + typeof(T).FullName, t => typeof(T).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
			return type == null ? null : (T)Activator.CreateInstance(type);
		}

		public static DateTime GetDateToday()
		{
			return DateTime.Today;
		}

		/// <summary>A type from the loaded assemblies, else from those beside the program once they are loaded.</summary>
		static readonly Dictionary<string, Type> found = new Dictionary<string, Type>();

		internal static Type FindType(string key, Func<Type, bool> match)
		{
			Type type;
			if (!found.TryGetValue(key, out type) || type == null)
			{
				found[key] = type = Load(match);
			}
			return type;
		}

		static Type Load(Func<Type, bool> match)
		{
			Type found = Search(match);
			if (found == null)
			{
				HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
				foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
				{
					string name = Path.GetFileNameWithoutExtension(file);
					if (!loaded.Contains(name))
					{
						try { Assembly.Load(name); } catch (Exception) { }
					}
				}
				found = Search(match);
			}
			return found;
		}

		static Type Search(Func<Type, bool> match)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic) continue;
				Type[] types;
				try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				Type type = types.FirstOrDefault(t => t.IsPublic && match(t));
				if (type != null) return type;
			}
			return null;
		}
	}

	public static class Converter
	{
		public static string CastToString(object value)
		{
			return value == null ? "" : value.ToString();
		}
	}
}

namespace Welririx.Core.Business
{
	public interface IComponent
	{
		bool AutoLoad { get; set; }
	}
}
