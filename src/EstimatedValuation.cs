using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.CDR.Project
{
	public interface IEstimatedValuation
	{
		int EstimatedValuationKey { get; set; }
		string Name { get; set; }
		IApplicationType ApplicationType { get; set; }
		decimal CalculatedValuation { get; set; }
		double BuildingArea { get; set; }
		IEstimatedValuationDetailCollection EstimatedValuationDetails { get; }
		bool IsLoaded { get; }
		Result LoadByKey();
		Result CopyFrom(IEstimatedValuation source);
		Result CopyEstimatedValuationDetails(IProjectApplication application);
		Result AddEstimatedValuation(bool bDetailOnly, IEstimatedValuationDetail detail);
		Result UpdateEstimatedValuation(bool bDetailOnly, int detailKey, IEstimatedValuationDetail detail);
		Result DeleteEstimatedValuation(bool bDetailOnly, int key);
	}

	/// <summary>
	/// A job estimation: a named valuation of a project of one application type, made of valuation lines.
	/// With bDetailOnly the Add/Update/Delete methods work on the unsaved estimate's lines in memory.
	/// </summary>
	public class EstimatedValuation : IEstimatedValuation
	{
		/// <summary>
		/// The same collection serves the estimate for its whole life; Load replaces its items in
		/// place.
		/// </summary>
		private readonly EstimatedValuationDetailCollection m_Details = new EstimatedValuationDetailCollection();
		/// <summary>
		/// Set only by a load or an insert. While false, the lines live only in memory and callers
		/// use the bDetailOnly paths.
		/// </summary>
		private bool m_IsLoaded;

		public int EstimatedValuationKey { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// A new type has key 0, so its LoadByID matches by name until a key above 1 is set.
		/// </summary>
		public IApplicationType ApplicationType { get; set; } = new ApplicationType();
		public decimal CalculatedValuation { get; set; }
		public double BuildingArea { get; set; }

		public IEstimatedValuationDetailCollection EstimatedValuationDetails
		{
			get { return m_Details; }
		}

		public bool IsLoaded
		{
			get { return m_IsLoaded; }
		}

		/// <summary>
		/// Loads the estimate with its lines.
		/// </summary>
		public Result LoadByKey()
		{
			EstimatedValuation row = DataStore.Get<EstimatedValuation>(EstimatedValuationKey);
			if (row == null)
			{
				return Result.NoDataFound;
			}
			DataStore.Copy(row, this);
			m_IsLoaded = true;
			// The lines are selected by this key, so it is set only after the stored row has been
			// copied in.
			m_Details.EstimatedValuation = EstimatedValuationKey;
			m_Details.Load();
			return Result.Success;
		}

		/// <summary>
		/// Copies the name, type and totals of another estimate, not its key nor its lines.
		/// </summary>
		public Result CopyFrom(IEstimatedValuation source)
		{
			Name = source.Name;
			ApplicationType = DataStore.Copy(source.ApplicationType);
			CalculatedValuation = source.CalculatedValuation;
			BuildingArea = source.BuildingArea;
			return Result.Success;
		}

		/// <summary>
		/// Puts a valuation for each line onto the application.
		/// </summary>
		public Result CopyEstimatedValuationDetails(IProjectApplication application)
		{
			foreach (IEstimatedValuationDetail detail in m_Details)
			{
				// Each line becomes a new valuation, and the multiplier is taken from the line's
				// setup.
				application.Valuations.Add(new Valuation { ValuationSetup = detail.ValuationSetup, BuildingArea = detail.BuildingArea,
					CalculatedValuation = detail.CalculatedValuation, Multiplier = detail.ValuationSetup.Multiplier });
			}
			return Result.Success;
		}

		/// <summary>
		/// Adds the line to the unsaved estimate, or stores the estimate with its lines.
		/// </summary>
		public Result AddEstimatedValuation(bool bDetailOnly, IEstimatedValuationDetail detail)
		{
			if (bDetailOnly)
			{
				m_Details.Add(detail);
				return Result.Success;
			}
			// The lines are stored only after the estimate, so they can carry the estimate's key.
			DataStore.Insert(this);
			m_IsLoaded = true;
			m_Details.EstimatedValuation = EstimatedValuationKey;
			Result result = Result.Success;
			foreach (IEstimatedValuationDetail line in m_Details)
			{
				// Each line holds its own estimate reference, so only that reference's key is set
				// here.
				line.EstimatedValuation.EstimatedValuationKey = EstimatedValuationKey;
				// Results are added up and the loop goes on, so one line failing does not keep the
				// rest from being stored.
				result += line.AddEstimatedValuationDetail();
			}
			return result;
		}

		/// <summary>
		/// Replaces the unsaved line with that key, or stores the estimate's record.
		/// </summary>
		public Result UpdateEstimatedValuation(bool bDetailOnly, int detailKey, IEstimatedValuationDetail detail)
		{
			if (!bDetailOnly)
			{
				return DataStore.Update(this);
			}
			// Unsaved lines are found by the temporary keys MakeKey gives them, and the first
			// match is replaced.
			int index = m_Details.Items.FindIndex(d => d.EstimatedValuationDetailKey == detailKey);
			if (index < 0)
			{
				return Result.NoDataFound;
			}
			m_Details.Items[index] = detail;
			return Result.Success;
		}

		/// <summary>
		/// Removes the unsaved line with that key, or deletes the stored estimate with that key and its lines.
		/// </summary>
		public Result DeleteEstimatedValuation(bool bDetailOnly, int key)
		{
			if (bDetailOnly)
			{
				// Every line with that key is removed. NoDataFound is returned when none matched.
				return m_Details.Items.RemoveAll(d => d.EstimatedValuationDetailKey == key) > 0 ? Result.Success : Result.NoDataFound;
			}
			// The stored lines go before the estimate itself, and only the estimate's delete
			// result is returned.
			EstimatedValuationDetailCollection lines = new EstimatedValuationDetailCollection { EstimatedValuation = key };
			lines.Load();
			foreach (IEstimatedValuationDetail line in lines)
			{
				line.DeleteEstimatedValuationDetail();
			}
			return DataStore.Delete(typeof(EstimatedValuation), key);
		}
	}

	public interface IEstimatedValuationDetail
	{
		int EstimatedValuationDetailKey { get; set; }
		IEstimatedValuation EstimatedValuation { get; }
		IValuationSetup ValuationSetup { get; }
		double BuildingArea { get; }
		decimal CalculatedValuation { get; set; }
		Result LoadByKey();
		void Clear();
		Result CopyFrom(IEstimatedValuationDetail source);
		Result AddEstimatedValuationDetail();
		Result UpdateEstimatedValuationDetail();
		Result DeleteEstimatedValuationDetail();
	}

	/// <summary>
	/// A line of a job estimation: a valuation setup applied to a building area.
	/// </summary>
	public class EstimatedValuationDetail : IEstimatedValuationDetail
	{
		public int EstimatedValuationDetailKey { get; set; }
		public IEstimatedValuation EstimatedValuation { get; set; } = new EstimatedValuation();
		public IValuationSetup ValuationSetup { get; set; } = new ValuationSetup();
		public double BuildingArea { get; set; }
		public decimal CalculatedValuation { get; set; }

		public Result LoadByKey()
		{
			EstimatedValuationDetail row = DataStore.Get<EstimatedValuationDetail>(EstimatedValuationDetailKey);
			if (row == null)
			{
				return Result.NoDataFound;
			}
			DataStore.Copy(row, this);
			return Result.Success;
		}

		public void Clear()
		{
			// Every value goes back to that of a new line, the key included.
			DataStore.Copy(new EstimatedValuationDetail(), this);
		}

		/// <summary>
		/// Copies every value of the other line, its key included; its setup and estimate are copied, not shared.
		/// </summary>
		public Result CopyFrom(IEstimatedValuationDetail source)
		{
			DataStore.Copy(source, this);
			return Result.Success;
		}

		public Result AddEstimatedValuationDetail()
		{
			DataStore.Insert(this);
			return Result.Success;
		}

		public Result UpdateEstimatedValuationDetail()
		{
			return DataStore.Update(this);
		}

		public Result DeleteEstimatedValuationDetail()
		{
			return DataStore.Delete(typeof(EstimatedValuationDetail), EstimatedValuationDetailKey);
		}
	}

	public interface IEstimatedValuationDetailCollection : IEnumerable<IEstimatedValuationDetail>
	{
		int EstimatedValuation { get; set; }
		Result Load();
		void Add(IEstimatedValuationDetail detail);
	}

	/// <summary>
	/// The lines of the estimate whose key EstimatedValuation holds.
	/// </summary>
	public class EstimatedValuationDetailCollection : IEstimatedValuationDetailCollection
	{
		/// <summary>
		/// Internal so the estimate can find, replace and remove unsaved lines by index.
		/// </summary>
		internal List<IEstimatedValuationDetail> Items = new List<IEstimatedValuationDetail>();

		public int EstimatedValuation { get; set; }

		public Result Load()
		{
			// Replaces Items, so lines added in memory before a Load are dropped. An empty result
			// gives NoDataFound.
			Items = DataStore.Select<EstimatedValuationDetail>().Where(d => d.EstimatedValuation.EstimatedValuationKey == EstimatedValuation)
				.Cast<IEstimatedValuationDetail>().ToList();
			return Items.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public void Add(IEstimatedValuationDetail detail)
		{
			Items.Add(detail);
		}

		public IEnumerator<IEstimatedValuationDetail> GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
