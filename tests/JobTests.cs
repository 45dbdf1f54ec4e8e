/*
 * Drives each estimation job end to end through typed portal commands, one fact per job, and
 * asserts on the printed screen text. Each command in a fact acts on the applets left open and on
 * the rows saved by the commands before it, so their order matters. The store numbers the rows of
 * each table from 2 up, one above its largest key. So the first setup, estimation or line of a
 * fact gets key 2, and the next ones count on from there.
 */
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	/// <summary>
	/// One test a job of JOBS.md, run at the portal as a user would.
	/// </summary>
	public class JobTests
	{
		/// <summary>
		/// xUnit builds a new JobTests for each fact, so every fact starts with its own Steps
		/// object.
		/// </summary>
		readonly Steps user = new Steps();

		[Fact]
		public void ValuationSetupMaintenance()
		{
			user.Run("open ProjValuationSetupApplet");
			Assert.Contains("ProjectValuationDetailApplet (ProjValuationSetup.aspx)", user.AddSetup("R-3", "VB", "B", 100));
			user.AddSetup("B", "IIA", "A", 150, true, "2099-01-01");
			user.AddSetup("U", "VB", "A", 50, false, "", "2020-01-01");
			// The three setups of this fact got keys 2, 3 and 4 in the order they were added, so
			// key 4 is the U setup. Its empty effective date prints as nothing after the equals
			// sign.
			Assert.Contains("  ValuationSetupKey=4 UseGroup.Code=U ConstructionType.Code=VB ValuationModifier.Code=A ValuationModifier.ValuationModifier=1 Multiplier=50 UseSquareFootage=False EffectiveDate= ExpireDate=2020-01-01", user.Screen);
			user.Run("do OnValuationSetupUpdate 3", "set ValuationSetup.Multiplier 175", "do OnValuationSetupSave");
			Assert.Contains("  ValuationSetupKey=3 UseGroup.Code=B ConstructionType.Code=IIA ValuationModifier.Code=A ValuationModifier.ValuationModifier=1 Multiplier=175", user.Screen);
			// R-3, VB and B repeat the codes of setup 2, so this add is refused even though the
			// multiplier differs.
			Assert.Contains("message: Building and Project Valuation Setup already exists.", user.AddSetup("R-3", "VB", "B", 90));
			user.Run("close", "delete GDProjValuationSetup0 4", "do OnValuationSetupDelete");
			Assert.DoesNotContain("ValuationSetupKey=4 ", user.Screen);
			// Only the deleted key 4 is gone; setup 2, which no delete named, is still listed.
			Assert.Contains("  ValuationSetupKey=2 ", user.Screen);
		}

		[Fact]
		public void ValuationSetupLookUp()
		{
			// Only setups in effect are asked for, and use group B leaves setup 3 as the single
			// row, since setup 2 has use group R-3.
			user.WithSetups().Run("open ProjEstimatedValuationApplet", "do OnEstimatedValuationDetailAdd", "do OnValuationSetupPopup", "set ckEffectiveOnly true",
				"search ValuationSetup ValuationUseGroup.Code=B ConstructionType.Code= ValuationModifier.Code=");
			Assert.Contains("Building and Project Valuation Setup Popup (ProjValuationSetupPopup.ascx)", user.Screen);
			Assert.Contains("  ValuationSetupKey=3 UseGroup.Code=B", user.Screen);
			Assert.DoesNotContain("ValuationSetupKey=2", user.Screen);
			user.Run("pick 3");
			// The new line keeps key 0 until it is saved, but it already refers to the picked
			// setup 3.
			Assert.Contains("EstimatedValuationDetail: EstimatedValuationDetailKey=0 ValuationSetup.ValuationSetupKey=3 ", user.Screen);
		}

		[Fact]
		public void NewJobEstimation()
		{
			user.WithSetups().Run("open ProjEstimatedValuationApplet", "set EstimatedValuation.Name Smith", "set EBApplicationType Building", "do APTypePopupSearch",
				"search ApplicationType ApplicationType.ApplicationType=", "pick 2");
			Assert.Contains("posted ProjEstimatedValuation$EBApplicationType = Building Permit", user.Screen);
			user.AddLine("R-3", "VB", "B", 1000);
			user.Run("do OnEstimatedValuationDetailAdd", "do OnValuationSetupPopup", "search ValuationSetup ValuationUseGroup.Code=B", "pick 3",
				"set EstimatedValuationDetail.BuildingArea 100", "do OnAreaChange", "do OnEstimatedValuationDetailSave");
			user.AddLine("U", "VB", "A", 300);
			user.Run("do OnEstimatedValuationDetailUpdate 3", "set EstimatedValuationDetail.BuildingArea 200", "do OnAreaChange", "do OnEstimatedValuationDetailSave",
				"delete GDProjEstimatedValuation0 4", "do OnEstimatedValuationDetailDelete");
			// Traced: the R-3 line gives 125000 over 1000. The line on setup 3 was raised from 100
			// to 200, which gives 30000 at multiplier 150. The U line, key 4, was deleted. That
			// leaves 155000 over 1200.
			Assert.Contains(" CalculatedValuation=155000 BuildingArea=1200 IsLoaded=False", user.Screen);
			user.Run("do EstimatedValuationSave");
			Assert.Contains("text ttTitle: Successfully added job estimation #2 for Smith", user.Screen);
			// 2325.00 is 1.5 per cent of 155000, just as 495.00 is of 33000 in the viewer fact.
			Assert.Contains("text ebUnpaidFees: 2325.00", user.Screen);
		}

		[Fact]
		public void AfterSaving()
		{
			user.WithSetups().SaveEstimate("Smith");
			user.Run("do NewEstimateSameInfo");
			Assert.Contains("Job Estimation (ProjEstimatedValuation.aspx)", user.Screen);
			Assert.Contains("EstimatedValuationKey=0 Name=Smith ApplicationType.ApplicationTypeKey=2 ", user.Screen);
			Assert.Contains("text ttTitle: Successfully added job estimation #3 for Smith", user.Run("do EstimatedValuationSave"));
			// Estimation 3 copies Smith's two lines. The detail table already holds keys 2 to 4,
			// so its first line gets key 4 and its second key 5.
			Assert.Contains("    EstimatedValuationDetailKey=5 EstimatedValuation.EstimatedValuationKey=3 ", user.Screen);
			Assert.Contains("Project Valuation Detail InfoViewer", user.Run("do OnEstimatedValuationViewer"));
			Assert.Contains("EstimatedValuation: EstimatedValuationKey=3 Name=Smith ", user.Screen);
			user.Run("close", "do NewEstimate");
			// After NewEstimate, every field of the estimation is back to zero or empty.
			Assert.Contains("EstimatedValuation: EstimatedValuationKey=0 Name= CalculatedValuation=0 BuildingArea=0", user.Screen);
		}

		[Fact]
		public void JobEstimationSearchAndDelete()
		{
			user.WithSetups().SaveEstimate("Smith");
			user.SaveEstimate("Jones");
			user.Run("open ProjEstimatedValuationSearchApplet", "search EstimatedValuation Name=Jones");
			Assert.Contains("  EstimatedValuationKey=3 Name=Jones ", user.Screen);
			Assert.DoesNotContain("Name=Smith", user.Screen);
			user.Run("search EstimatedValuation Name=", "select gdEstVal 3", "do OnDeleteEstimatedValuation", "do OnDeleteConfirmOK");
			Assert.Contains("message: Job Estimation deleted successfully", user.Screen);
			Assert.Contains("  EstimatedValuationKey=2 Name=Smith ", user.Screen);
			Assert.DoesNotContain("Name=Jones", user.Screen);
		}

		[Fact]
		public void JobEstimationViewer()
		{
			user.WithSetups().SaveEstimate("Smith");
			user.Run("open ProjEstimatedValuationInfoViewerApplet 2", "set EstimatedValuation.Name Smith Hall", "do SaveEstimatedValuation");
			Assert.Contains("command: CmdUpdateRecordSuccess", user.Screen);
			user.AddLine("B", "IIA", "A", 10);
			// The added line, 10 at multiplier 150, puts 1500 on 155000 and 10 on 1200.
			Assert.Contains(" CalculatedValuation=156500 BuildingArea=1210 ", user.Screen);
			user.Run("do OnEstimatedValuationDetailUpdate 4", "set EstimatedValuationDetail.BuildingArea 20", "do OnAreaChange", "do OnEstimatedValuationDetailSave");
			user.Run("delete GDProjEstimatedValuation0 2", "do OnEstimatedValuationDetailDelete");
			Assert.Contains("text ebUnpaidFees: 495.00", user.Run("do OnEstimateFees"));
			Assert.Contains("[ProjectApplet] Project Application", user.Run("close", "do OnStartApplication"));
			// The portal joins a search word without an equals sign to the value before it, so the
			// name searched is "Smith Hall".
			user.Run("open ProjEstimatedValuationSearchApplet", "search EstimatedValuation Name=Smith Hall");
			Assert.Contains("  EstimatedValuationKey=2 Name=Smith Hall ", user.Screen);
			// Traced: 30000 plus 3000 over 200 plus 20, after the R-3 line was removed.
			Assert.Contains(" CalculatedValuation=33000 BuildingArea=220 ", user.Screen);
		}

		[Fact]
		public void FeeEstimation()
		{
			user.WithSetups().SaveEstimate("Smith");
			user.Run("open ProjEstimateFeesApplet true 2");
			Assert.Contains("(ProjEstimateFees.aspx)", user.Screen);
			Assert.Contains("text ebUnpaidFees: 2325.00", user.Screen);
			Assert.Contains("    ValuationSetup.ValuationSetupKey=2 ", user.Screen);
			Assert.Contains("    ValuationSetup.ValuationSetupKey=3 ", user.Screen);
		}

		[Fact]
		public void JobEstimationLookUpByApplicationType()
		{
			user.WithSetups().SaveEstimate("Smith");
			// Application type 3 is accepted for estimation here, unlike type 4 in the rule tests.
			user.Run("open ProjEstimatedValuationApplet", "set EstimatedValuation.Name Jones", "set EstimatedValuation.ApplicationType.ApplicationTypeKey 3");
			user.AddLine("R-3", "VB", "B", 10);
			Assert.Contains("#3 for Jones", user.Run("do EstimatedValuationSave"));
			// The second argument is parsed as the integer 2, and the empty Name field matches
			// every row. Smith was saved under application type 2 and is listed; Jones, saved
			// under type 3, is left out.
			user.Run("open ProjEstimatedValuationPopupApplet true 2", "search EstimatedValuation Name=");
			Assert.Contains("Job Estimation Popup (ProjEstimatedValuationPopup.ascx)", user.Screen);
			Assert.Contains("  EstimatedValuationKey=2 Name=Smith ", user.Screen);
			Assert.DoesNotContain("Name=Jones", user.Screen);
		}

		[Fact]
		public void StartApplication()
		{
			user.WithSetups().SaveEstimate("Smith");
			user.Run("do StartApplication");
			Assert.Contains("[ProjectApplet] Project Application (ProjApplication.aspx)", user.Screen);
			Assert.Contains("ProjectApplication: AutoLoad=True ApplicationType.ApplicationTypeKey=2 ", user.Screen);
			// Each estimation line is carried into the project application with its own area,
			// valuation and multiplier.
			Assert.Contains("BuildingArea=1000 CalculatedValuation=125000 Multiplier=100", user.Screen);
			Assert.Contains("BuildingArea=200 CalculatedValuation=30000 Multiplier=150", user.Screen);
		}
	}
}
