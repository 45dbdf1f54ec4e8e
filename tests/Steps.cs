using System.Linq;
using Welririx.UI;

namespace Welririx.CDR.Project.Tests
{
	/// <summary>
	/// A user at the portal: typed commands, and the screen after the last one.
	/// </summary>
	public class Steps
	{
		/// <summary>
		/// Every command of a test goes to this one Portal, so state carries from one command to
		/// the next.
		/// </summary>
		readonly Portal portal = new Portal();

		public string Screen { get; private set; }

		/// <summary>
		/// Only the last command's screen is kept and returned. With no commands, the previous
		/// screen comes back.
		/// </summary>
		public string Run(params string[] commands)
		{
			foreach (string command in commands)
			{
				Screen = portal.Run(command);
			}
			return Screen;
		}

		/// <summary>The screen's line that starts with this text.</summary>
		public string Line(string start)
		{
			// Each line has a trailing '\r' trimmed. An empty string comes back when no line
			// starts with the text.
			return Screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(start)) ?? "";
		}

		public string AddSetup(string useGroup, string constructionType, string modifier, int multiplier, bool squareFootage = true, string effective = "", string expire = "")
		{
			// The result is the screen after the save, which carries any refusal message.
			return Run("do OnValuationSetupAdd", "set ValuationSetup.UseGroup.Code " + useGroup, "set ValuationSetup.ConstructionType.Code " + constructionType,
				"set ValuationSetup.ValuationModifier.Code " + modifier, "set ValuationSetup.Multiplier " + multiplier,
				"set ValuationSetup.UseSquareFootage " + squareFootage, "set ValuationSetup.EffectiveDate " + effective,
				"set ValuationSetup.ExpireDate " + expire, "do OnValuationSetupSave");
		}

		/// <summary>Setups 2 (R-3 VB B: 100 x 1.25 a square foot), 3 (B IIA A: 150 x 1) and 4 (U VB A: no square footage).</summary>
		public Steps WithSetups()
		{
			// They are added in this order to get the keys 2, 3 and 4 that the tests name.
			Run("open ProjValuationSetupApplet");
			AddSetup("R-3", "VB", "B", 100);
			AddSetup("B", "IIA", "A", 150);
			AddSetup("U", "VB", "A", 50, false);
			Run("close");
			return this;
		}

		/// <summary>A line by codes in the detail dialog of either estimation applet.</summary>
		public string AddLine(string useGroup, string constructionType, string modifier, int area)
		{
			// Codes and area are set before OnValuationSetupChange, which finds the setup and
			// values the line.
			return Run("do OnEstimatedValuationDetailAdd", "set EBUseGroup " + useGroup, "set EBConstructionType " + constructionType,
				"set ebModifier " + modifier, "set EstimatedValuationDetail.BuildingArea " + area, "do OnValuationSetupChange", "do OnEstimatedValuationDetailSave");
		}

		/// <summary>A new estimate of application type 2 (Building Permit) with lines on setups 2 (1000 sq ft) and 3 (200 sq ft), saved.</summary>
		public string SaveEstimate(string name)
		{
			// The application type key is set directly rather than picked by popup.
			Run("open ProjEstimatedValuationApplet", "set EstimatedValuation.Name " + name, "set EstimatedValuation.ApplicationType.ApplicationTypeKey 2");
			AddLine("R-3", "VB", "B", 1000);
			AddLine("B", "IIA", "A", 200);
			return Run("do EstimatedValuationSave");
		}
	}
}
