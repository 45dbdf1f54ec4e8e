/*
 * Valuation setups and their parts, kept in the DataStore. A setup pairs a use group and a
 * construction type with a modifier, and holds the multiplier and the square-footage flag. A
 * modifier's factor is read back from the stored modifier with the same code each time it is
 * asked, so a value set on an object is not what that object returns. Setups load by key or by
 * their three codes, copying the stored row onto themselves, and are inserted, updated and deleted
 * by key. The collection loads a capped list by where and join operands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.CDR
{
	public class UseGroup
	{
		public string Code { get; set; }
	}

	public class ConstructionType
	{
		public string Code { get; set; }
	}

	public interface IValuationModifier
	{
		string Code { get; set; }
		decimal ValuationModifier { get; set; }
	}

	/// <summary>
	/// A valuation modifier; its factor is the one the seed table holds for its code.
	/// </summary>
	public class ValuationModifier : IValuationModifier
	{
		/// <summary>
		/// Written through the interface setter; the getter returns the m_Factor of the stored
		/// modifier found by code, not this object's field.
		/// </summary>
		private decimal m_Factor;

		public string Code { get; set; }

		/// <summary>
		/// Implemented explicitly, so the factor is reachable only through an IValuationModifier
		/// reference, which is how ValuationSetup holds its modifier.
		/// </summary>
		decimal IValuationModifier.ValuationModifier
		{
			get
			{
				// The first stored modifier with an equal code wins; if none matches, the factor
				// is 0.0 rather than an error.
				ValuationModifier row = DataStore.Select<ValuationModifier>().FirstOrDefault(m => m.Code == Code);
				return row == null ? 0.0M : row.m_Factor;
			}
			set { m_Factor = value; }
		}
	}

	public interface IValuationSetup
	{
		int ValuationSetupKey { get; set; }
		UseGroup UseGroup { get; set; }
		ConstructionType ConstructionType { get; set; }
		IValuationModifier ValuationModifier { get; set; }
		decimal Multiplier { get; }
		bool UseSquareFootage { get; }
		void Clear();
		Result LoadByKey();
		Result LoadByID();
		Result AddValuationSetup();
		Result UpdateValuationSetup();
		Result DeleteValuationSetup();
	}

	/// <summary>
	/// A building valuation setup: use group, construction type and modifier give the multiplier.
	/// </summary>
	public class ValuationSetup : IValuationSetup
	{
		public int ValuationSetupKey { get; set; }
		/// <summary>
		/// The parts start as new objects because LoadByID reads their codes without null checks.
		/// </summary>
		public UseGroup UseGroup { get; set; } = new UseGroup();
		public ConstructionType ConstructionType { get; set; } = new ConstructionType();
		public IValuationModifier ValuationModifier { get; set; } = new ValuationModifier();
		public decimal Multiplier { get; set; }
		public bool UseSquareFootage { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }

		public void Clear()
		{
			DataStore.Copy(new ValuationSetup(), this);
		}

		public Result LoadByKey()
		{
			return Load(DataStore.Get<ValuationSetup>(ValuationSetupKey));
		}

		/// <summary>
		/// Loads the setup with the same three codes.
		/// </summary>
		public Result LoadByID()
		{
			// Codes compare with ==, so a null code matches only a stored null code. When several
			// setups share all three codes, the first one selected is taken.
			return Load(DataStore.Select<ValuationSetup>().FirstOrDefault(s => s.UseGroup.Code == UseGroup.Code
				&& s.ConstructionType.Code == ConstructionType.Code && s.ValuationModifier.Code == ValuationModifier.Code));
		}

		/// <summary>
		/// Both loaders go through here. A null row gives NoDataFound and leaves this object as it
		/// was; otherwise the row's values are copied onto this object.
		/// </summary>
		private Result Load(ValuationSetup row)
		{
			if (row == null)
			{
				return Result.NoDataFound;
			}
			DataStore.Copy(row, this);
			return Result.Success;
		}

		public Result AddValuationSetup()
		{
			// Always reports Success, whereas update and delete return what the DataStore gives.
			DataStore.Insert(this);
			return Result.Success;
		}

		public Result UpdateValuationSetup()
		{
			return DataStore.Update(this);
		}

		public Result DeleteValuationSetup()
		{
			return DataStore.Delete(typeof(ValuationSetup), ValuationSetupKey);
		}
	}

	public interface IValuationSetupCollection : IEnumerable<IValuationSetup>
	{
		int MaxCollectionRecords { get; set; }
		void Clear();
		Result Load(DBOperativeCollection wheres, DBOperativeCollection joins);
	}

	public class ValuationSetupCollection : IValuationSetupCollection
	{
		/// <summary>
		/// Not readonly, because Load replaces the list.
		/// </summary>
		private List<IValuationSetup> m_Items = new List<IValuationSetup>();

		/// <summary>
		/// How many setups a load keeps; 0 keeps them all.
		/// </summary>
		public int MaxCollectionRecords { get; set; }

		public void Clear()
		{
			m_Items.Clear();
		}

		public Result Load(DBOperativeCollection wheres, DBOperativeCollection joins)
		{
			// The joins are appended after the wheres into one operand collection. Take applies
			// the cap: with MaxCollectionRecords 50 and 120 matches, 50 setups are kept. With 0 or
			// a negative value, int.MaxValue lets every match through.
			m_Items = DataStore.Select<ValuationSetup>(new DBOperativeCollection(wheres.Concat(joins)))
				.Take(MaxCollectionRecords > 0 ? MaxCollectionRecords : int.MaxValue).Cast<IValuationSetup>().ToList();
			// An empty result still replaces the previous items, and then reports NoDataFound.
			return m_Items.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public IEnumerator<IValuationSetup> GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
