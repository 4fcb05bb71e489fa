using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Earning (J23–J27): collect coins and jewels, income while away, food, research, level up — played in the host.</summary>
public class EarningJobsTests : IClassFixture<EarningJobsTests.Player>
{
	/// <summary>A player past the tutorial (first play, then tutorialClearId 20) on a server kept for these tests.</summary>
	public class Player : IDisposable
	{
		/// <summary>
		/// One player is shared by every test in the class; Play works on a copy of its prefs, so
		/// no test changes it.
		/// </summary>
		public readonly DinosaurServer.GameServer server = new DinosaurServer.GameServer();
		public readonly string url, prefs = HostRun.NewPrefs();
		public Player()
		{
			url = server.Start();
			HostRun.Run(prefs, url, HostRun.FIRST_PLAY.Append("quit").ToArray());
			HostRun.SetPlayerField(prefs, "tutorialClearId", 20);
		}
		public void Dispose() { server.Stop(); File.Delete(prefs); }
	}

	const string D = "01/01/2013 00:00:00";
	/// <summary>
	/// The commands are joined with "|" and split again in Play.
	/// </summary>
	const string START = "wait 10|alert LATER|wait 5";
	const string MAKE_FOOD = "tap Food House/Collider|wait 2|tap FoodHouseSelection(Clone)/tweenPosition/make foods|wait 1|tap MakeFoodDialog(Clone)/_listGrid/1|wait 1";
	readonly Player player;
	public EarningJobsTests(Player p) { player = p; }

	/// <summary>Starts again with this saved park on the device (player fields, era-1 object lists by prefs key) and plays the commands.</summary>
	string Play(string playerFields, string[] lists, string commands)
	{
		string prefs = HostRun.NewPrefs();
		JsonObject p = JsonNode.Parse(File.ReadAllText(player.prefs)).AsObject();
		JsonObject data = JsonNode.Parse((string)p["KEY_PLAYER_DATA"]).AsObject();
		// Every play starts from 10 jewels, coins 5000 and food 100, the numbers the expected
		// values below are built on.
		data["statusInfo"] = JsonNode.Parse("{\"jewels\":10,\"coins\":[5000,0,0],\"foods\":[100,0,0]}");
		data["totalExp"] = 650;
		// saved now by the server's clock (the host's game time runs ahead of it: a saved time ahead would take coins back)
		string now = DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		data["lastPlayTime"] = new JsonArray(now, now, now);
		// Test fields are applied after the defaults, so a test can replace statusInfo or
		// lastPlayTime. DeepClone is needed because a node can have only one parent.
		foreach (var kv in JsonNode.Parse("{" + playerFields + "}").AsObject()) data[kv.Key] = kv.Value?.DeepClone();
		p["KEY_PLAYER_DATA"] = data.ToJsonString();
		// lists alternates prefs key and JSON value; an odd length throws.
		for (int i = 0; i < lists.Length; i += 2) p[lists[i]] = lists[i + 1];
		File.WriteAllText(prefs, p.ToJsonString());
		// The copy is deleted even if the run throws.
		try { return HostRun.Run(prefs, player.url, (START + "|" + commands + "|show|quit").Split('|')); }
		finally { File.Delete(prefs); }
	}

	/// <summary>A saved list of one built map object at (x, z) with its own fields.</summary>
	static string Built(int masterId, double x, double z, string fields) => string.Format(CultureInfo.InvariantCulture,
		"[{{\"no\":1,\"masterId\":{0},\"posX\":{1},\"posZ\":{2},\"status\":2,\"jackpot\":0,\"buildBeginDateTime\":\"{3}\",{4}}}]", masterId, x, z, D, fields);

	static string FoodHouse(int masterId, int research) =>
		Built(masterId, 4.243, -12.021, "\"foodMasId\":0,\"making\":1,\"makingBeginDateTime\":\"" + D + "\",\"research\":" + research);

	/// <summary>The last value shown for a label, e.g. _coinLabel "5,000" → 5000.</summary>
	static int Shown(string output, string label) =>
		int.Parse(Regex.Matches(output, label + " \"([^\"]*)\"").Last().Groups[1].Value, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);

	[Fact]
	public void CollectingTakesHabitatCoinsUpToTheStorageCapPotCoinsAndMineJewels()
	{
		string output = Play("", new[] {
			"KEY_DINOSAUR_DATAS_1", "[{\"no\":\"01/02/2013 00:00:00\",\"dinosaurMasId\":1,\"exp\":0,\"status\":1,\"dinosaur_name\":\"Rex\",\"habitatNo\":1,\"neo\":0}]",
			// 5000 saved coins, but the beast habitat holds 1000 × (100 + 10)% with the level-1 beast storage
			"KEY_HABITAT_DATA_LISTS_1", Built(1, 11.314, -12.021, "\"dinosaurNo\":[\"01/02/2013 00:00:00\"],\"savingCoin\":5000,\"eventTime\":\"" + D + "\""),
			"KEY_STORAGE_DATA_LISTS_1", Built(1, 11.314, -18.385, "\"upgradeLevel\":1"),
			"KEY_COIN_POT_DATA_LISTS_1", Built(1, 4.243, -12.021, "\"savingCoin\":500"),
			"KEY_JEWEL_MINE_DATA_LISTS_1", Built(1, 4.243, -18.385, "\"collectTime\":\"" + D + "\""),
		}, "show|tap Beast Habitat/Collider|wait 1|show|tap Coin Pot/Collider|wait 1|show|tap Jewel Mine/Collider|wait 1");
		string before = output.Substring(0, output.IndexOf("> tap Beast Habitat"));
		Assert.Contains("goMoneyObject", before);
		Assert.Equal(2, Regex.Matches(before, "goMoneyBalloon").Count);
		string after = output.Substring(output.LastIndexOf("> show"));
		Assert.DoesNotContain("goMoney", after);
		// The coin label shows 5000, then 6100 (the habitat's 5000 capped at 1100), then 6600 with
		// the pot's 500, and stays there after the mine.
		Assert.Equal(new[] { 5000, 5000 + 1100, 5000 + 1100 + 500, 5000 + 1100 + 500 }, Regex.Matches(output, "_coinLabel \"([^\"]*)\"").Select(m => int.Parse(m.Groups[1].Value, NumberStyles.AllowThousands)));
		// 10 jewels plus 3 from the mine.
		Assert.Equal(13, Shown(output, "_jewelLabel"));
	}

	[Fact]
	public void CoinsEarnedWhileTheGameWasClosedWaitInThePot()
	{
		string hourAgo = DateTime.UtcNow.AddHours(-1).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		string output = Play("\"lastPlayTime\":[\"" + hourAgo + "\",\"" + hourAgo + "\",\"" + hourAgo + "\"]", new[] {
			"KEY_COIN_POT_DATA_LISTS_1", Built(1, 4.243, -12.021, "\"savingCoin\":0"),
		}, "show|tap Coin Pot/Collider|wait 1");
		// The pot shows its balloon before any tap, because of the coins made while away.
		Assert.Contains("goMoneyBalloon", output.Substring(0, output.IndexOf("> tap")));
		// 5 coins a minute for the hour away (and a few seconds of play)
		Assert.InRange(Shown(output, "_coinLabel"), 5300, 5303);
	}

	[Fact]
	public void FoodGrownInAFoodHouseIsHarvestedSoonerWithTheJackpot()
	{
		// the second food made from level 4 on hits the jackpot: Berries grow in 15 s instead of 30
		string output = Play("\"jackPotActionCount\":1", new[] { "KEY_FOOD_DATA_LISTS_1", FoodHouse(1, 3) },
			MAKE_FOOD + "|show|wait 16|tap Food House/Collider|wait 2");
		Assert.Contains("TutorialDialog(Clone)", output);
		// Berries cost 20 coins and yield 10 food and 1 exp.
		Assert.Equal(5000 - 20, Shown(output, "_coinLabel"));
		Assert.Equal(100 + 10, Shown(output, "_foodLabel"));
		Assert.Equal(650 + 1, Shown(output, "_expLabel"));
	}

	[Fact]
	public void ResearchPaysTheUnlockCostForTheNextFood()
	{
		string output = Play("", new[] { "KEY_FOOD_DATA_LISTS_1", FoodHouse(2, 3) },
			"tap Food House Lv2/Collider|wait 2|tap FoodHouseSelection(Clone)/tweenPosition/make foods|wait 1|tap MakeFoodDialog(Clone)/_listGrid/4|wait 1|tap ResearchDialog(Clone)/yes|wait 1"
			+ "|tap Food House Lv2/Collider|wait 2|tap FoodHouseSelection(Clone)/tweenPosition/make foods|wait 1|show");
		// Researching Ginkgo takes its 1000-coin unlock cost.
		Assert.Equal(5000 - 1000, Shown(output, "_coinLabel"));
		// Ginkgo (4) is researched: Horsetail (5) is now the one with an unlock cost
		string list = output.Substring(output.LastIndexOf("MakeFoodDialog(Clone)"));
		// The pattern cannot cross another _foodName, so the unlock cost must sit in the same list
		// entry as the food it follows.
		Assert.Matches("_foodName \"Horsetail\"(?:(?!_foodName)[\\s\\S])*unlockCost \"UnlockValueText\"", list);
		Assert.DoesNotMatch("_foodName \"Ginkgo\"(?:(?!_foodName)[\\s\\S])*unlockCost \"", list);
	}

	[Fact]
	public void ResearchWithTooFewCoinsOpensTheShortageDialog()
	{
		// 999 coins, one short of the 1000 the research costs.
		string output = Play("\"statusInfo\":{\"jewels\":10,\"coins\":[999,0,0],\"foods\":[100,0,0]}", new[] { "KEY_FOOD_DATA_LISTS_1", FoodHouse(2, 3) },
			"tap Food House Lv2/Collider|wait 2|tap FoodHouseSelection(Clone)/tweenPosition/make foods|wait 1|tap MakeFoodDialog(Clone)/_listGrid/4|wait 1");
		Assert.Contains("ShortageDialog(Clone)", output);
		Assert.DoesNotContain("ResearchDialog(Clone)", output);
		Assert.Equal(999, Shown(output, "_coinLabel"));
	}

	[Fact]
	public void EnoughExpForALevelOpensTheLevelUpDialogWithItsTexts()
	{
		// The 999 exp plus the food's exp reaches level 5.
		string output = Play("\"totalExp\":999", new[] { "KEY_FOOD_DATA_LISTS_1", FoodHouse(1, 3) }, MAKE_FOOD + "|wait 31|tap Food House/Collider|wait 2|show|tap LevelUpDialog(Clone)/okButtonRoot/CloseDialog|wait 2");
		Assert.Equal(5, Shown(output, "_levelLabel"));
		Assert.Contains("LevelUpDialog(Clone)", output);
		// The last show comes after OK was tapped, by which time the dialog has closed.
		Assert.DoesNotContain("LevelUpDialog(Clone)", output.Substring(output.LastIndexOf("> show")));
		Assert.Equal(5, Shown(output, "playerLevelText"));
		Assert.Contains("levelUpText0 \"New in the shop: Food House Lv2, Lab.", output);
	}
}
