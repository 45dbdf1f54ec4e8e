// Stand-in for the Welririx framework's data layer and the product's database: where-clause operatives and an
// in-memory database (a table per component type, rows held as copies, keys from 2 up, foreign keys kept).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Welririx.Core;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator { Equal, IsNull, LessThanEqual, GreaterThan }

	public enum Concatinator { And, Or }

	public abstract class DBOperative
	{
		public object Value { get; set; }
		internal Concatinator Outer = Concatinator.And;
		internal abstract bool Matches(object row);
	}

	public class DBOperativeCollection : List<DBOperative>
	{
		public DBOperativeCollection() { }
		public DBOperativeCollection(IEnumerable<DBOperative> items) : base(items) { }

		internal bool Matches(object row)
		{
			bool result = true;
			foreach (DBOperative op in this)
			{
				result = op.Outer == Concatinator.Or ? result || op.Matches(row) : result && op.Matches(row);
			}
			return result;
		}
	}

	/// <summary>A named where clause of the framework; the one the product names, APSUVLTN, is every valuation setup.</summary>
	public class IDOperative : DBOperative
	{
		public IDOperative(string component, string id) { Value = id; }
		internal override bool Matches(object row) { return true; }
	}

	public class IDOperativeByCommonID : DBOperative
	{
		readonly ComparisonOperator op;

		public IDOperativeByCommonID(string component, string qualifiedCommonID, ComparisonOperator op, object value)
		{
			QualifiedCommonID = qualifiedCommonID;
			this.op = op;
			Value = value;
		}

		public string QualifiedCommonID { get; set; }

		internal override bool Matches(object row)
		{
			if (Value is string && ((string)Value).Length == 0) return true;   // a search field left empty
			object v = Members.Path(row, QualifiedCommonID);
			if (op == ComparisonOperator.IsNull || v == null) return op == ComparisonOperator.IsNull && v == null;
			int c = ((IComparable)v).CompareTo(Members.Convert(Value, v.GetType()));
			return op == ComparisonOperator.Equal ? c == 0 : op == ComparisonOperator.LessThanEqual ? c <= 0 : c > 0;
		}
	}

	public class IDOpNestCollection : DBOperative
	{
		readonly DBOperativeCollection items;
		readonly Concatinator inner;

		public IDOpNestCollection(DBOperativeCollection items, Concatinator inner, Concatinator outer)
		{
			this.items = items;
			this.inner = inner;
			Outer = outer;
		}

		internal override bool Matches(object row)
		{
			return inner == Concatinator.Or ? items.Any(i => i.Matches(row)) : items.All(i => i.Matches(row));
		}
	}

	/// <summary>Properties by name: the class's public ones, then its interfaces' (explicit ones included).</summary>
	public static class Members
	{
		public static IEnumerable<PropertyInfo> All(Type type)
		{
			List<PropertyInfo> all = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).ToList();
			foreach (Type i in type.GetInterfaces())
			{
				all.AddRange(i.GetProperties().Where(p => !all.Any(a => a.Name == p.Name)));
			}
			return all;
		}

		public static PropertyInfo Find(Type type, string name)
		{
			return All(type).FirstOrDefault(p => p.Name == name);
		}

		/// <summary>A common ID such as Type.Prop.Prop: the first name dropped when it names the row's own type.</summary>
		public static object Path(object row, string commonID)
		{
			string[] names = commonID.Split('.');
			object v = row;
			for (int i = names[0] == row.GetType().Name ? 1 : 0; i < names.Length && v != null; i++)
			{
				PropertyInfo p = Find(v.GetType(), names[i]);
				if (p == null) throw new ArgumentException("No " + names[i] + " in " + commonID);
				v = p.GetValue(v, null);
			}
			return v;
		}

		public static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (value is string) return TypeDescriptor.GetConverter(type).ConvertFromInvariantString((string)value);
			return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
		}

		internal static PropertyInfo Key(Type type)
		{
			return type.GetProperty(type.Name + "Key");
		}

		internal static int KeyOf(object row)
		{
			PropertyInfo key = Key(row.GetType());
			return key == null ? 0 : (int)key.GetValue(row, null);
		}
	}

	/// <summary>The in-memory database: a table per component type; rows go in and out as copies.</summary>
	public static class DataStore
	{
		static Dictionary<Type, List<object>> tables = new Dictionary<Type, List<object>>();

		/// <summary>Empties the database and loads the seed data file: a row a line, Type then Property=Value, tab-separated.</summary>
		public static void Reset(string seedFile)
		{
			tables = new Dictionary<Type, List<object>>();
			foreach (string line in File.ReadAllLines(seedFile))
			{
				if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
				string[] fields = line.Split('\t');
				Type type = ServerApplication.FindType(fields[0], t => t.FullName == fields[0]);
				object row = Activator.CreateInstance(type);
				foreach (string field in fields.Skip(1))
				{
					int eq = field.IndexOf('=');
					PropertyInfo p = Members.Find(type, field.Substring(0, eq));
					p.SetValue(row, Members.Convert(field.Substring(eq + 1), p.PropertyType), null);
				}
				Insert(row);
			}
		}

		static List<object> Table(Type type)
		{
			List<object> table;
			if (!tables.TryGetValue(type, out table)) tables[type] = table = new List<object>();
			return table;
		}

		/// <summary>Stores a copy of the row; a row with a key gets the next one, from 2 up.</summary>
		public static int Insert(object row)
		{
			List<object> table = Table(row.GetType());
			PropertyInfo key = Members.Key(row.GetType());
			int next = 0;
			if (key != null)
			{
				next = Math.Max(2, table.Select(Members.KeyOf).DefaultIfEmpty(0).Max() + 1);
				key.SetValue(row, next, null);
			}
			table.Add(Copy(row));
			return next;
		}

		public static Result Update(object row)
		{
			List<object> table = Table(row.GetType());
			int i = table.FindIndex(r => Members.KeyOf(r) == Members.KeyOf(row));
			if (i < 0) return Result.NoDataFound;
			table[i] = Copy(row);
			return Result.Success;
		}

		/// <summary>Deletes the row with that key; fails with 6012 while another stored row refers to it.</summary>
		public static Result Delete(Type type, int key)
		{
			foreach (object row in tables.Where(t => t.Key != type).SelectMany(t => t.Value))
			{
				foreach (PropertyInfo p in Members.All(row.GetType()))
				{
					object v = p.GetValue(row, null);
					if (v != null && v.GetType() == type && Members.KeyOf(v) == key)
					{
						return new Result(6012, ResultSeverity.Error, "The record is referred to by a " + row.GetType().Name + ".");
					}
				}
			}
			return Table(type).RemoveAll(r => Members.KeyOf(r) == key) > 0 ? Result.Success : Result.NoDataFound;
		}

		public static T Get<T>(int key) where T : class
		{
			return Select<T>().FirstOrDefault(r => Members.KeyOf(r) == key);
		}

		public static List<T> Select<T>(DBOperativeCollection wheres = null)
		{
			return Select(typeof(T), wheres).Cast<T>().ToList();
		}

		/// <summary>Copies of the rows that the operatives match.</summary>
		public static List<object> Select(Type type, DBOperativeCollection wheres)
		{
			return Table(type).Where(r => wheres == null || wheres.Matches(r)).Select(r => Copy(r)).ToList();
		}

		internal static Type TableNamed(string name)
		{
			return tables.Keys.FirstOrDefault(t => t.Name == name);
		}

		/// <summary>Copies every field of src into dst (a new object when null): nested objects copied, collections new and empty.</summary>
		public static T Copy<T>(T src, T dst = null) where T : class
		{
			if (src == null) return null;
			object copy = dst ?? Activator.CreateInstance(src.GetType(), true);
			for (Type t = src.GetType(); t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(src);
					if (v != null && !(v is string) && !f.FieldType.IsValueType)
					{
						v = v is IEnumerable ? Activator.CreateInstance(v.GetType(), true) : Copy(v);
					}
					f.SetValue(copy, v);
				}
			}
			return (T)copy;
		}
	}
}
