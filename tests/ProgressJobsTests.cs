using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>Progress: goals (J35), the collection (J36), era history (J37), the first-play tutorial (J38).</summary>
public class ProgressJobsTests
{
	static readonly string[] START = { "wait 10", "alert LATER", "wait 10" };

	/// <summary>The player who played the first play and the tutorial (HostRun.TUTORIAL), its device data edited if need be, started again with
	/// the commands; returns the device data after quitting.</summary>
	static JsonObject PlayAfterTutorial(Action<JsonObject, JsonObject> edit, out string output, params string[] commands)
	{
		// The returned file is deleted in the finally, so every call starts again from the state
		// right after the tutorial, whatever the run saves.
		string prefs = HostRun.AfterTutorial();
		try
		{
			JsonObject saved = JsonNode.Parse(File.ReadAllText(prefs)).AsObject();
			// The player data is a JSON string nested inside the device JSON, so it is parsed on
			// its own and must be written back as a string before the file is saved.
			JsonObject player = JsonNode.Parse((string)saved["KEY_PLAYER_DATA"]).AsObject();
			edit?.Invoke(saved, player);
			saved["KEY_PLAYER_DATA"] = player.ToJsonString();
			File.WriteAllText(prefs, saved.ToJsonString());
			// START always runs ahead of the test's commands, and the closing quit lets the host
			// save the device data before the file is read again.
			output = HostRun.Run(prefs, HostRun.TUTORIAL.Value.url, START.Concat(commands).Append("quit").ToArray());
			saved = JsonNode.Parse(File.ReadAllText(prefs)).AsObject();
			// This parsed copy of the player data is only for the asserts; it is never written
			// back to the file.
			saved["player"] = JsonNode.Parse((string)saved["KEY_PLAYER_DATA"]);
			return saved;
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void J35_GoalsCountTheTutorialsEggGiveAnEggForASkippedGoalAndAHintOpensTheShop()
	{
		string[] goals = { "tap MainGUICamera/Goal", "wait 2", "tap GoalDialog(Clone)/all", "wait 2" };
		JsonObject saved = PlayAfterTutorial(null, out string output, goals.Concat(new[] { "show",
			"tap 100101List011/skipButton", "wait 2", "tap FinishDialog(Clone)/yes", "wait 2",
			"tap 100101List011/claimButton", "wait 2" }).Concat(goals).Concat(new[] { "tap 100101List002/hintButton", "wait 3", "show" }).ToArray());
		// shows[0] is the output before the first show, so shows[1] is the screen after the first
		// show.
		string[] shows = output.Split("> show");
		// the egg bought in the tutorial counts for goal 11 (buy 2 eggs, reward an egg); goal 2 (build 2 habitats) has no skip, so its hint
		Assert.Matches("100101List011(?:(?!List)[\\s\\S])*skipJewel \"1/2\"", shows[1]);
		// The (?:(?!List)[\s\S])* part stops a match at the next "List", so skipJewel and
		// hintButton must belong to the same goal entry.
		Assert.Matches("100101List002(?:(?!List)[\\s\\S])*skipJewel \"1/2\"(?:(?!List)[\\s\\S])*hintButton", shows[1]);
		// The index is 0-based, so [10] is goal 11.
		JsonNode goal = saved["player"]["playerGoals"][10]["items"][0];
		Assert.Equal(1, (int)goal["finish"]);
		Assert.Equal(2, (int)goal["count"]);
		Assert.Contains("\"dinosaurMasId\":2", (string)saved["KEY_NEST_DATA_LISTS_1"]);
		Assert.Contains("_label_name \"Beast Habitat\"", shows[2]);
		// one habitat built: the habitat and specific habitat goals (types 1, 2) are neither claimable nor claimed
		for (int t = 1; t <= 2; t++) Assert.Equal(0, (int)saved["player"]["playerGoals"][t]["items"][0]["finish"]);
	}

	[Fact]
	public void J36_CollectionDetailSellsTheDetailedHintAndGivesItsRewardEggWhenTheSetIsAtLevel10()
	{
		// Eoraptor (4) rewards Coelophysis, Plateosaurus and Herrerasaurus (1-3) at Lv10
		JsonObject saved = PlayAfterTutorial((device, player) => { for (int i = 0; i < 3; i++) player["dinosaurCollections"][i] = 10; }, out string output,
			"tap MainGUICamera/Collection", "wait 3", "tap 004dino", "wait 3",
			"tap CollectionDetail(Clone)/purchase", "wait 2", "tap HintBuyDialog(Clone)/yes", "wait 2", "show",
			"tap CollectionDetail(Clone)/claimReward", "wait 3");
		// The tutorial's own device data is left untouched by the edit, so it gives the jewel
		// count before the hint purchase; the hint costs 5.
		long jewels = (long)JsonNode.Parse((string)JsonNode.Parse(File.ReadAllText(HostRun.TUTORIAL.Value.prefs))["KEY_PLAYER_DATA"])["statusInfo"]["jewels"];
		Assert.Contains("_name \"EORAPTOR\"", output);
		Assert.Contains("claimRewardButton", output);
		// Eoraptor is species 4, so its entry sits at 0-based index 3.
		Assert.Equal(1, (int)saved["player"]["hintPurchase"][3]);
		Assert.Equal(jewels - 5, (long)saved["player"]["statusInfo"]["jewels"]);
		Assert.Equal(2, (int)saved["player"]["playerGoals"][12]["items"][0]["finish"]);
		Assert.Equal(1, (int)saved["player"]["collectionReward"][3]);
		Assert.Contains("\"dinosaurMasId\":4", (string)saved["KEY_NEST_DATA_LISTS_1"]);
	}

	[Fact]
	public void J37_HistoryCountsTheErasMissionsAndACompletedTriassicPutsItsRewardEggIntoTheNest()
	{
		string[] history = { "tap NoneSelection(Clone)/tweenPosition/history", "wait 3" };
		PlayAfterTutorial(null, out string output, history.Append("show").ToArray());
		// after the tutorial: its dinosaur of the 17 species, both expansions, its Rock of the 79 obstacles
		Assert.Contains("dinosaurLabel \"1/17\"", output);
		Assert.Contains("expansionLabel \"COMPLETE\"", output);
		Assert.Contains("obstacleLabel \"1/79\"", output);
		// the Triassic missions done (17 species, every obstacle cleared) seen from the Jurassic; the reward egg (49) is Jurassic
		JsonObject saved = PlayAfterTutorial((device, player) =>
		{
			// An empty obstacle list stands for every obstacle cleared.
			device["KEY_OBSTACLE_DATA_LISTS_1"] = "[]";
			player["nowEraId"] = 2;
			for (int i = 0; i < 17; i++) player["dinosaurCollections"][i] = 1;
		}, out output, history.Concat(new[] { "tap History(Clone)/Left", "wait 2", "show", "tap History(Clone)/Get", "wait 3" }).ToArray());
		Assert.Contains("obstacleLabel \"COMPLETE\"", output);
		Assert.Equal(1, (int)saved["player"]["rewardGetFlag"][0]);
		Assert.Contains("\"dinosaurMasId\":49", (string)saved["KEY_NEST_DATA_LISTS_2"]);
	}

	[Fact]
	public void J38_TutorialRunsFromFirstPlayThroughItsGatedStepsToItsEnd()
	{
		// sittings holds the output of each separate play session, and steps the gated tutorial
		// steps reached.
		var (_, _, sittings, steps) = HostRun.TUTORIAL.Value;
		string[] shows = sittings[0].Split("> show");
		Assert.Contains("ward \"TutorialWard_0_0\"", shows[2]);
		Assert.Contains("ward \"TutorialWard_30_0\"", shows[3]);
		Assert.DoesNotContain("Shop(Clone)", shows[3]);
		Assert.Contains("tutorialArrow", shows[4]);
		Assert.Contains("ward \"TutorialWard_33_0\"", shows[5]);
		Assert.Contains("_label_name \"Expansion 1\"", shows[6]);
		shows = sittings[1].Split("> show");
		Assert.Contains("_animationIcon", shows[1]);
		Assert.Contains("ward \"TutorialWard_34_0\"", shows[1]);
		Assert.Contains("ward \"TutorialWard_19_0\"", shows[2]);
		Assert.Equal(new[] { 14, 20 }, steps);
	}
}
