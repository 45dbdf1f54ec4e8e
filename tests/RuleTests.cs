/*
 * Checks the rules and error paths behind the jobs, one fact each, using the same typed commands
 * and screen text as the job tests. The keys asserted follow from the store numbering each table
 * from 2 up. In these screens, setup 3 is B IIA A, and setup 4 is the one the U lines use. An
 * empty search value matches every row, and search fields match by equality.
 */
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	/// <summary>
	/// The rules, branches and error paths that the jobs rest on.
	/// </summary>
	public class RuleTests
	{
		/// <summary>
		/// xUnit builds a new RuleTests for each fact, so the facts share no Steps object.
		/// </summary>
		readonly Steps user = new Steps();

		[Fact]
		public void ValuationSetupIsLoadedByKeyAndRefusedTwiceByItsCodes()
		{
			user.WithSetups().Run("open ProjValuationSetupApplet", "do OnValuationSetupUpdate 3", "set ValuationSetup.Multiplier 160", "do OnValuationSetupSave");
			Assert.Contains("  ValuationSetupKey=3 UseGroup.Code=B ConstructionType.Code=IIA ValuationModifier.Code=A ValuationModifier.ValuationModifier=1 Multiplier=160 ", user.Screen);
			// These codes are already held by another stored setup, so saving them on setup 3 is
			// refused.
			user.Run("do OnValuationSetupUpdate 3", "set ValuationSetup.UseGroup.Code R-3", "set ValuationSetup.ConstructionType.Code VB",
				"set ValuationSetup.ValuationModifier.Code B", "do OnValuationSetupSave");
			Assert.Contains("message: Building and Project Valuation Setup already exists.", user.Screen);
			user.Run("close");
			// Setup 3 still shows use group B, so the refused change was never stored.
			Assert.Contains("  ValuationSetupKey=3 UseGroup.Code=B ", user.Screen);
		}

		[Fact]
		public void ValuationSetupUsedByAStoredLineIsNotDeleted()
		{
			user.WithSetups().SaveEstimate("Smith");
			// Smith's saved lines refer to setup 2, and the store refuses to delete a row that
			// another stored row refers to, so the applet reports this and setup 2 stays.
			user.Run("open ProjValuationSetupApplet", "delete GDProjValuationSetup0 2", "do OnValuationSetupDelete");
			Assert.Contains("message: This valuation setup is used by a job estimation and cannot be deleted.", user.Screen);
			Assert.Contains("  ValuationSetupKey=2 ", user.Screen);
			// Smith's lines do not use setup 4, so that delete succeeds.
			user.Run("delete GDProjValuationSetup0 4", "do OnValuationSetupDelete");
			Assert.DoesNotContain("ValuationSetupKey=4 ", user.Screen);
			// No new delete command comes before this call, so the applet finds no deleted keys
			// and reports error 100.
			Assert.Contains("error 100: Could not find grid or grids deleted keys in control list", user.Run("do OnValuationSetupDelete"));
		}

		[Fact]
		public void LookUpKeepsSetupsInEffectTodayAndRemapsItsCodes()
		{
			user.Run("open ProjValuationSetupApplet");
			// These four setups get keys 2 to 5. Key 2 runs from a past date to a future one, 3
			// starts in the future, 4 has already expired and 5 has no dates.
			user.AddSetup("A", "I", "A", 1, true, "2001-01-01", "2099-01-01");
			user.AddSetup("B", "I", "A", 1, true, "2099-01-01");
			user.AddSetup("C", "I", "A", 1, true, "", "2001-01-01");
			user.AddSetup("D", "II", "B", 1);
			// With the filter on and every field empty, only the setups in effect are listed: 2
			// and 5.
			user.Run("open ProjValuationSetupPopupApplet true", "set ckEffectiveOnly true", "search ValuationSetup ValuationUseGroup.Code= ConstructionType.Code= ValuationModifier.Code=");
			Assert.Contains("ValuationSetupKey=2 ", user.Screen);
			Assert.Contains("ValuationSetupKey=5 ", user.Screen);
			Assert.DoesNotContain("ValuationSetupKey=3 ", user.Screen);
			Assert.DoesNotContain("ValuationSetupKey=4 ", user.Screen);
			user.Run("set ckEffectiveOnly false", "search ValuationSetup ValuationUseGroup.Code=C ConstructionType.Code=I ValuationModifier.Code=A");
			Assert.Contains("  ValuationSetupKey=4 ", user.Screen);
			Assert.DoesNotContain("ValuationSetupKey=2 ", user.Screen);
			// Matching is by equality, so II finds setup 5 but none of the setups with I.
			user.Run("search ValuationSetup ValuationUseGroup.Code= ConstructionType.Code=II ValuationModifier.Code=");
			Assert.Contains("  ValuationSetupKey=5 ", user.Screen);
			Assert.DoesNotContain("ValuationSetupKey=4 ", user.Screen);
			// The fields come in another order here and one is left out, yet use group C still
			// selects setup 4 alone.
			user.Run("search ValuationSetup ConstructionType.Code= ValuationUseGroup.Code=C");
			Assert.Contains("  ValuationSetupKey=4 ", user.Screen);
			Assert.DoesNotContain("ValuationSetupKey=5 ", user.Screen);
		}

		[Fact]
		public void LineValuationComesFromItsSetup()
		{
			user.WithSetups().Run("open ProjEstimatedValuationApplet", "do OnEstimatedValuationDetailAdd", "set EstimatedValuationDetail.BuildingArea 10",
				"set EBUseGroup R-3", "set EBConstructionType VB", "set ebModifier B", "do OnValuationSetupChange");
			// Area 10 gives 1250, the same rate per unit as 125000 over 1000 for R-3 VB B in the
			// job tests.
			Assert.Contains("ValuationSetup.UseSquareFootage=True BuildingArea=10 CalculatedValuation=1250", user.Line("EstimatedValuationDetail:"));
			user.Run("set ebModifier C", "do OnValuationSetupChange");
			Assert.Contains("BuildingArea=10 CalculatedValuation=0", user.Line("EstimatedValuationDetail:"));
			// With codes U, VB and A a setup is found, since its use group shows on the line, but
			// the line still values at 0.
			user.Run("set EBUseGroup U", "set ebModifier A", "do OnValuationSetupChange");
			Assert.Contains("ValuationSetup.UseGroup.Code=U ", user.Line("EstimatedValuationDetail:"));
			Assert.Contains("BuildingArea=10 CalculatedValuation=0", user.Line("EstimatedValuationDetail:"));
		}

		[Fact]
		public void UnsavedLinesAreUpdatedAndDeletedByKeyAndRenumbered()
		{
			user.WithSetups().Run("open ProjEstimatedValuationApplet");
			user.AddLine("R-3", "VB", "B", 1000);
			user.AddLine("B", "IIA", "A", 200);
			user.AddLine("U", "VB", "A", 300);
			// Traced: 125000 plus 30000 plus 0 for the U line gives 155000. The total area of 1200
			// leaves out the U line's 300.
			Assert.Contains(" CalculatedValuation=155000 BuildingArea=1200 IsLoaded=False", user.Screen);
			user.Run("delete GDProjEstimatedValuation0 3", "do OnEstimatedValuationDetailDelete");
			Assert.Contains(" CalculatedValuation=125000 BuildingArea=1000 IsLoaded=False", user.Screen);
			Assert.Contains("    EstimatedValuationDetailKey=3 ValuationSetup.ValuationSetupKey=4 ", user.Screen);
			user.Run("do OnEstimatedValuationDetailUpdate 2", "set EstimatedValuationDetail.BuildingArea 100", "do OnAreaChange", "do OnEstimatedValuationDetailSave");
			Assert.Contains("    EstimatedValuationDetailKey=2 ValuationSetup.ValuationSetupKey=2 ", user.Screen);
			Assert.Contains(" CalculatedValuation=12500 BuildingArea=100 IsLoaded=False", user.Screen);
		}

		[Fact]
		public void ApplicationTypeWithoutEstimationIsRefused()
		{
			user.WithSetups().Run("open ProjEstimatedValuationApplet", "set EstimatedValuation.Name Smith", "set EstimatedValuation.ApplicationType.ApplicationTypeKey 4");
			user.AddLine("R-3", "VB", "B", 1000);
			user.Run("do EstimatedValuationSave");
			// Application type 4 is refused for estimation, so the estimation stays at key 0.
			Assert.Contains("validation EBApplicationType: This Application Type is not defined to use in Job Estimation", user.Screen);
			Assert.Contains("EstimatedValuation: EstimatedValuationKey=0 ", user.Screen);
			// Nothing was stored, so even an empty Name search finds no data.
			Assert.Contains("no data found", user.Run("open ProjEstimatedValuationSearchApplet", "search EstimatedValuation Name="));
		}

		[Fact]
		public void NoFeesWhereThereIsNothingToCharge()
		{
			user.WithSetups().Run("open ProjEstimatedValuationApplet", "set EstimatedValuation.Name Shed", "set EstimatedValuation.ApplicationType.ApplicationTypeKey 2");
			user.AddLine("U", "VB", "A", 300);
			user.Run("do EstimatedValuationSave");
			Assert.Contains("text ttTitle: Successfully added job estimation #2 for Shed", user.Screen);
			// Screen prints text only for a control with non-empty text. The only line is a U
			// line, worth 0, so no fee text appears.
			Assert.DoesNotContain("ebUnpaidFees", user.Screen);
			Assert.DoesNotContain("ebUnpaidFees", user.Run("open ProjEstimateFeesApplet true 2"));
		}

		[Fact]
		public void DeleteAsksFirstAndNeedsASelectedRow()
		{
			user.WithSetups().SaveEstimate("Smith");
			user.Run("open ProjEstimatedValuationSearchApplet", "search EstimatedValuation Name=Smith", "do OnDeleteEstimatedValuation");
			// The delete was asked for before any row was selected.
			Assert.Contains("message: Select a row from the grid.", user.Screen);
			user.Run("select gdEstVal 2", "do OnDeleteEstimatedValuation");
			Assert.Contains("text tbEstDeleteConfirm:   Delete selected estimated valuation?", user.Screen);
			// Cancel leaves the estimation in place, as the following search shows.
			user.Run("do OnDeleteConfirmCancel", "search EstimatedValuation Name=Smith");
			Assert.Contains("(ProjEstimatedValuationSearch.ascx)", user.Screen);
			Assert.Contains("  EstimatedValuationKey=2 Name=Smith ", user.Screen);
		}

		[Fact]
		public void ViewerTotalsFollowTheStoredLinesAfterEachDialog()
		{
			user.WithSetups().SaveEstimate("Smith");
			user.Run("open ProjEstimatedValuationInfoViewerApplet 2", "do OnEstimatedValuationDetailUpdate 2", "set EstimatedValuationDetail.BuildingArea 100",
				"do OnAreaChange", "do OnEstimatedValuationDetailSave");
			Assert.Contains(" CalculatedValuation=42500 BuildingArea=300 ", user.Line("EstimatedValuation:"));
			user.Run("do OnEstimatedValuationDetailUpdate 3", "set EstimatedValuationDetail.BuildingArea 1", "do OnAreaChange", "do OnCloseEstimatedValuationDetail");
			Assert.Contains(" CalculatedValuation=42500 BuildingArea=300 ", user.Line("EstimatedValuation:"));
			user.Run("delete GDProjEstimatedValuation0 3", "do OnEstimatedValuationDetailDelete");
			Assert.Contains(" CalculatedValuation=12500 BuildingArea=100 ", user.Line("EstimatedValuation:"));
			user.Run("open ProjEstimatedValuationSearchApplet", "search EstimatedValuation Name=Smith");
			Assert.Contains(" CalculatedValuation=12500 BuildingArea=100 ", user.Screen);
		}
	}
}
