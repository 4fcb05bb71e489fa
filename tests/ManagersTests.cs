/*
 * Each test builds fresh game state with master data and a first player, then checks goals, the
 * level table, tutorial steps and billing, mostly by calling the game's statics in-process. One
 * test instead starts the host as its own process and reads the device store it leaves behind.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using DinosaurLib;
using UnityEngine;
using Xunit;

/// <summary>Goals, level, tutorial steps and the billing front-end, on master data from the server.</summary>
public class ManagersTests
{
	/// <summary>
	/// xUnit builds a new instance per test, so this setup runs before every test and each test
	/// starts from fresh data.
	/// </summary>
	public ManagersTests()
	{
		GameApi.Fresh();
		GameApi.Master();
		new GameObject("DinoDateTimeReceiver").AddComponent<DinoDateTime>();
		// Blocks until DinoDateTime raises its flag, before the player data is made.
		GameApi.Until(() => DinoDateTime.getFlag);
		GameApi.FirstPlayerData();
	}

	[Fact]
	public void GoalIsReachedAtItsCountAndWaitsForItsReward()
	{
		// Goal 1's first item needs a count of 2, so one habitat build leaves the reward count at
		// 0 and the second brings finish to 2. The reward count only changes when SetRewardNumber
		// is called again.
		GoalsDirector.Init();
		GoalsDirector.SetRewardNumber();
		Assert.Equal(2, DApiReceiverData.masterGoals[1].items[0].count);
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUILD_HABITAT);
		Assert.Equal(0, GoalsDirector.rewardNumber);
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUILD_HABITAT);
		Assert.Equal(2, DApiReceiverData.playerData.playerGoals[1].items[0].finish);
		GoalsDirector.SetRewardNumber();
		Assert.Equal(1, GoalsDirector.rewardNumber);
	}

	/// <summary>
	/// Below 100 exp is level 1 and 100 reaches level 2; 30000 and anything above it stay at 25.
	/// </summary>
	[Theory]
	[InlineData(0, 1)]
	[InlineData(99, 1)]
	[InlineData(100, 2)]
	[InlineData(30000, 25)]
	[InlineData(999999, 25)]
	public void LevelComesFromTheExpTable(int exp, int level)
	{
		Assert.Equal(level, CalcPlayerLv.CalcLv(exp));
	}

	[Fact]
	public void IntroDialogLeadsToTheHabitatStepAndIsKept()
	{
		string prefs = HostRun.NewPrefs();
		try
		{
			// A null server URL removes WWW_REDIRECT from the child process.
			string shown = HostRun.Run(prefs, null, HostRun.FIRST_PLAY.Concat(new[] { "tap TutorialDialog(Clone)/OK", "wait 1", "tap shop", "wait 1", "show", "quit" }).ToArray());
			Assert.Contains("ward \"TutorialWard_30_0\"", shown);
			// The player data is a JSON string nested inside the store's JSON, so it is parsed
			// twice.
			JsonNode player = JsonNode.Parse((string)JsonNode.Parse(File.ReadAllText(prefs))["KEY_PLAYER_DATA"]);
			Assert.Equal(30, (int)player["tutorialClearId"]);
		}
		finally { File.Delete(prefs); }
	}

	/// <summary>
	/// Step 1 moves to 2 and 32 moves to 4; step 20 is left as it is.
	/// </summary>
	[Theory]
	[InlineData(1, 2)]
	[InlineData(32, 4)]
	[InlineData(20, 20)]
	public void ShopItemStepsTheTutorial(int step, int next)
	{
		TutorialController.Init(step);
		new ShopItem(DApiReceiverData.dinosaurMasters[0]).CheckTutorial();
		Assert.Equal(next, TutorialController.GetCurrentTutorialEvent());
		Assert.Equal(next, DApiReceiverData.playerData.tutorialClearId);
	}

	[Fact]
	public void UnpaidPurchaseGivesNothingAndAPaidOneGivesTheGoods()
	{
		new GameObject("BillingManager").AddComponent<BillingManager>();
		long jewels = DApiReceiverData.playerData.statusInfo.jewels;
		BillingManager.BuyRequest("jp.example.dinosaur.jewels1", "Shop");
		// Five seconds without a purchase result must leave the jewels unchanged.
		EngineHost.Advance(5);
		Assert.Equal(jewels, DApiReceiverData.playerData.statusInfo.jewels);

		// The paid result adds 10 jewels and sets the first purchase flag to 1.
		GoogleIABManager.TestPurchaseSucceeded();
		Assert.Equal(jewels + 10, DApiReceiverData.playerData.statusInfo.jewels);
		Assert.Equal(1, DApiReceiverData.playerData.purchaseFlag[0]);
	}
}
