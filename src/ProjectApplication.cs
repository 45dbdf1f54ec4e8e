using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Project
{
	public interface IProjectApplicationBase
	{
		ValuationCollection Valuations { get; }
	}

	public interface IProjectApplication : IProjectApplicationBase, IComponent
	{
		IApplicationType ApplicationType { get; set; }
		Application Application { get; }
		Result EstimateFees(IEstimatedValuation estimate, bool bEstimateOnly);
	}

	public interface IValuation
	{
		IValuationSetup ValuationSetup { get; set; }
		double BuildingArea { get; set; }
		decimal CalculatedValuation { get; set; }
		decimal Multiplier { get; set; }
		void Clear();
	}

	public interface IFee
	{
		decimal TotalAmount { get; }
	}

	public interface IPlanCopyCollection
	{
	}

	/// <summary>
	/// A project application: its type, its valuations and, through Application, its fees.
	/// </summary>
	public class ProjectApplication : IProjectApplication
	{
		public bool AutoLoad { get; set; } = true;
		public IApplicationType ApplicationType { get; set; } = new ApplicationType();
		public ValuationCollection Valuations { get; } = new ValuationCollection();
		public Application Application { get; } = new Application();

		/// <summary>
		/// Computes the fees afresh: the valuations' total at the fee rate of the estimate's application type.
		/// The estimate is loaded by its key when it is not loaded. NoDataFound when there is nothing to charge.
		/// </summary>
		public Result EstimateFees(IEstimatedValuation estimate, bool bEstimateOnly)
		{
			Result result = estimate.IsLoaded ? Result.Success : estimate.LoadByKey();
			// A failed load or a missing estimate returns early, leaving ApplicationType and Fees
			// as they were.
			if (!result.IsSuccess || result.IsNoDataFound)
			{
				return result;
			}
			ApplicationType = DataStore.Copy(estimate.ApplicationType);
			ApplicationType.LoadByID();
			// Fees are cleared before the zero check, so a zero total leaves no fees rather than
			// the old ones.
			Application.Fees.Clear();
			// Example: valuations of 120000 and 35500.50 at a rate of 0.0125 give 1943.75625,
			// which rounds to 1943.76. Math.Round rounds a midpoint to even, so 0.125 becomes
			// 0.12.
			decimal amount = Math.Round(Valuations.Sum(v => v.CalculatedValuation) * ApplicationType.FeeRate, 2);
			// A negative total is treated like zero: no fee is added.
			if (amount <= 0.0M)
			{
				return Result.NoDataFound;
			}
			Application.Fees.Add(new Fee { TotalAmount = amount });
			return Result.Success;
		}
	}

	public class Application
	{
		public List<IFee> Fees { get; } = new List<IFee>();
	}

	public class Fee : IFee
	{
		public decimal TotalAmount { get; set; }
	}

	public class Valuation : IValuation
	{
		public IValuationSetup ValuationSetup { get; set; } = new ValuationSetup();
		public double BuildingArea { get; set; }
		public decimal CalculatedValuation { get; set; }
		public decimal Multiplier { get; set; }

		public void Clear()
		{
			DataStore.Copy(new Valuation(), this);
		}
	}

	public class ValuationCollection : IEnumerable<IValuation>
	{
		private readonly List<IValuation> m_Items = new List<IValuation>();

		/// <summary>
		/// Adds a copy: callers fill one Valuation object for every line.
		/// </summary>
		public void Add(IValuation valuation)
		{
			m_Items.Add(DataStore.Copy(valuation));
		}

		public IEnumerator<IValuation> GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class PlanCopyCollection : IPlanCopyCollection
	{
	}
}
