using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.CDR
{
	public interface IApplicationType
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; set; }
		bool UseEstimation { get; }
		decimal FeeRate { get; }
		Result LoadByID();
	}

	/// <summary>
	/// A type of project application; those that use estimation can be estimated, at their fee rate.
	/// </summary>
	public class ApplicationType : IApplicationType
	{
		private string m_Name;

		public int ApplicationTypeKey { get; set; }

		/// <summary>
		/// The name is reachable only through IApplicationType, since the class has no public
		/// member of its own for it.
		/// </summary>
		string IApplicationType.ApplicationType
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public bool UseEstimation { get; set; }

		/// <summary>
		/// The share of the valuation that the application's fees come to.
		/// </summary>
		public decimal FeeRate { get; set; }

		/// <summary>
		/// Loads the type by its key when one is set, else by its name.
		/// </summary>
		public Result LoadByID()
		{
			// Keys of 1 or below count as unset, so the type is matched by name instead; the first
			// matching row is taken.
			ApplicationType row = DataStore.Select<ApplicationType>().FirstOrDefault(t => ApplicationTypeKey > 1 ? t.ApplicationTypeKey == ApplicationTypeKey : t.m_Name == m_Name);
			if (row == null)
			{
				return Result.NoDataFound;
			}
			DataStore.Copy(row, this);
			return Result.Success;
		}
	}
}
