using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>One player built up once for the park jobs: first play, past the tutorial (level 20), and every building kind bought in the
/// shop and placed (J14). Each test plays its job on a copy of that device store against the same server.</summary>
public class ParkFixture : IDisposable
{
	public static readonly string[] START = { "wait 10", "alert LATER", "wait 10" };
	public readonly DinosaurServer.GameServer server = new DinosaurServer.GameServer();
	public readonly string url, prefs = HostRun.NewPrefs(), built;

	/// <summary>Deselect (tap the ground), scroll the map by dx pixels, buy shop card #card of the category and confirm it where it lands.</summary>
	public static IEnumerable<string> Buy(string category, int card, int dx)
	{
		// Decorations have their own card and dialog prefabs; every other category uses the
		// "Others" ones.
		string kind = category == "Decorations" ? "Decorations" : "Others";
		// Tapping the ground first clears any selection, and the drag moves the view so the new
		// building lands on free ground.
		return new[] { "tap MapCollider", "wait 2", "drag MapCollider " + dx + " 0", "tap NoneSelection(Clone)/tweenPosition/shop", "wait 3",
			"tap ShopMenu(Clone)/" + category, "wait 3", "tap ItemCard" + kind + "(Clone)#" + card, "wait 2", "tap ShopInfoDialog" + kind + "(Clone)/Buy", "wait 4",
			"tap ShopSelection(Clone)/tweenPosition/ok", "wait 3" };
	}

	public ParkFixture()
	{
		url = server.Start();
		// Only the first play is played. The tutorial is skipped by writing its END step (20) into
		// the store.
		HostRun.Run(prefs, url, HostRun.FIRST_PLAY.Concat(new[] { "quit" }).ToArray());
		HostRun.SetPlayerField(prefs, "tutorialClearId", 20);
		HostRun.SetPlayerField(prefs, "totalExp", 19200);   // level 20, below 21 after every job here
		// side by side on free ground: along the first view, then along the nest
		var build = START.Concat(Buy("Habitats", 0, 0)).Concat(Buy("Factory", 1, 288)).Concat(Buy("Factory", 4, 192)).Concat(Buy("Factory", 5, 192))
			.Concat(new[] { "tap Nest", "wait 2" }).Concat(Buy("Factory", 9, -608)).Concat(Buy("Factory", 11, -256)).Concat(Buy("Factory", 0, -192))
			.Concat(new[] { "tap Nest", "wait 2" }).Concat(Buy("Factory", 2, 256)).Concat(Buy("Decorations", 1, 160));
		// The build's output is kept for J14's checks on prices and placement.
		built = HostRun.Run(prefs, url, build.Concat(new[] { "show", "quit" }).ToArray());
	}

	/// <summary>The commands after the start on a copy of the built park, "restart" quitting and starting again on it; edit may change the copy first.</summary>
	public string Play(Action<string> edit, params string[] commands)
	{
		string copy = HostRun.NewPrefs();
		File.Copy(prefs, copy);
		try
		{
			// edit runs on the copy before any host run, so the first start already sees it.
			edit?.Invoke(copy);
			// Each part between "restart" markers is its own host process on the same copy, so
			// only what the store keeps carries over. No command may contain "restart" except as
			// the marker. The parts are rejoined with "> restart\n" so After can find each
			// restart.
			return string.Join("> restart\n", string.Join("\n", commands).Split("restart").Select(run =>
				HostRun.Run(copy, url, START.Concat(run.Split('\n', StringSplitOptions.RemoveEmptyEntries)).Concat(new[] { "quit" }).ToArray())));
		}
		finally { File.Delete(copy); }
	}

	/// <summary>
	/// The server and the built store live as long as the test class.
	/// </summary>
	public void Dispose() { server.Stop(); File.Delete(prefs); }
}

/// <summary>The park jobs J11–J22, through the host's taps (InputDirector on the map, NGUI clicks on menus), drags and pinches.</summary>
public class ParkJobsTests : IClassFixture<ParkFixture>
{
	readonly ParkFixture park;
	public ParkJobsTests(ParkFixture park) { this.park = park; }

	/// <summary>
	/// Text from the last echo of the command onward. If the command never ran, LastIndexOf gives
	/// -1 and Substring throws.
	/// </summary>
	static string After(string output, string command) => output.Substring(output.LastIndexOf("> " + command, StringComparison.Ordinal));

	[Fact]
	public void J14_EveryBuildingKindBoughtInTheShopIsPlacedAndPaid()
	{
		string shown = After(park.built, "show");
		foreach (string kind in new[] { "HabitatBase", "FoodHouseBase", "CoinPotBase", "StorageBase", "LabBase", "ExploreCampBase", "JewelMineBase", "SummonerBase", "DecorationBase" })
			Assert.Contains("    " + kind + "(Clone) @", shown);
		// A refused placement would print "collider off".
		Assert.DoesNotContain("collider off", park.built);
		// 500+300+2000+3000+5000+8000+1000+200 coins, 30 jewels
		Assert.Contains("_coinLabel \"1,997,977,997\"", shown);
		// Both labels start from 1,997,997,997: 20,000 coins spent gives 1,997,977,997 and 30
		// jewels gives 1,997,997,967.
		Assert.Contains("_jewelLabel \"1,997,997,967\"", shown);
		Assert.Contains("_expLabel \"19,265\"", shown);   // exp now only for the food house, jewel mine and flower bed (timed ones on finishing)
	}

	/// <summary>A Coelophysis living in the first habitat, as the device keeps it.</summary>
	static void AddDinosaur(string prefs)
	{
		JsonObject store = JsonNode.Parse(File.ReadAllText(prefs)).AsObject();
		JsonArray habitats = JsonNode.Parse((string)store["KEY_HABITAT_DATA_LISTS_1"]).AsArray();
		// The dinosaur's "no" must match the habitat's dinosaurNo entry for the host to put it in
		// that habitat.
		habitats[0]["dinosaurNo"] = new JsonArray("12/10/2026 10:00:00");
		store["KEY_HABITAT_DATA_LISTS_1"] = habitats.ToJsonString();
		store["KEY_DINOSAUR_DATAS_1"] = "[{\"no\":\"12/10/2026 10:00:00\",\"dinosaurMasId\":1,\"exp\":0,\"status\":1,\"dinosaur_name\":\"Rex\",\"habitatNo\":1,\"neo\":0}]";
		File.WriteAllText(prefs, store.ToJsonString());
	}

	[Fact]
	public void J11_RestartRebuildsEveryObjectKindAndTheFogFromTheDevice()
	{
		string shown = park.Play(AddDinosaur, "show");
		foreach (string name in new[] { "Rock", "Tree", "Nest", "Beast Habitat", "Food House", "Coin Pot", "Beast Storage", "Lab", "Explore Camp", "Jewel Mine", "Summoner of the Jurassic", "Flower Bed" })
			Assert.Contains("    " + name + " @", shown);
		Assert.Contains("    Beast Habitat @9.9,-17.0", shown);
		Assert.Contains("        goWalkMoveLine0\n          chr001_1st_ssa(Clone)", shown);   // a beast on the habitat's walking line
		Assert.Contains("        fog1", shown);
		Assert.Contains("        fog2", shown);
	}

	[Fact]
	public void J12_DragScrollsTheMapAndPinchZoomsWithinTheCodesBounds()
	{
		string shown = park.Play(null, "drag MapCollider 128 0", "pinch 200", "show", "pinch -300", "show");
		Assert.Contains("StageDirector @-7.4,16.9", shown);
		// After each pinch the zoom is expected at 3.0 and 8.4.
		Assert.Contains("MainGUICamera zoom 3.0", After(shown, "pinch 200"));
		Assert.Contains("MainGUICamera zoom 8.4", After(shown, "pinch -300"));
	}

	[Fact]
	public void J13_J22_TapOpensTheObjectsMenuItsInfoCardAndTheGroundTheMainMenu()
	{
		string shown = park.Play(null, "tap Nest", "wait 2", "tap NestSelection(Clone)/tweenPosition/info", "wait 2", "show", "tap MapCollider", "wait 2", "show");
		// Only the output of the show before the ground tap, where the Nest's menu and info card
		// are still up.
		string menu = After(shown.Substring(0, shown.LastIndexOf("> tap MapCollider", StringComparison.Ordinal)), "show");
		Assert.Contains("_titleLabel \"Nest\"", menu);
		Assert.Contains("_infoWord \"Eggs hatch here.\"", menu);
		Assert.Contains("_objectName \"Nest\"", menu);
		Assert.Contains("shop", After(shown, "tap MapCollider"));
		Assert.Contains("NoneSelection(Clone)", After(shown, "tap MapCollider"));
	}

	[Fact]
	public void J14_CancelLeavesTheMoneyABlockedPlacementIsRefusedAndBuyAnotherAddsACopy()
	{
		string shown = park.Play(null, "tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Habitats", "wait 3",
			"tap ItemCardOthers(Clone)#0", "wait 2", "tap ShopInfoDialogOthers(Clone)/Buy", "wait 4", "tap ShopSelection(Clone)/tweenPosition/ok", "wait 1",
			"tap ShopSelection(Clone)/tweenPosition/cancel", "wait 3", "show",
			"tap Flower Bed", "wait 2", "tap DecorationSelection(Clone)/tweenPosition/buy another", "wait 3", "drag DecorationBase(Clone) -64 0",
			"tap ShopSelection(Clone)/tweenPosition/ok", "wait 3", "show");
		Assert.Contains("collider off: ShopSelection(Clone)/tweenPosition/ok", shown);   // on the Beast Habitat
		string cancelled = After(shown.Substring(0, shown.LastIndexOf("> tap Flower Bed", StringComparison.Ordinal)), "show");
		Assert.DoesNotContain("HabitatBase(Clone)", cancelled);
		// Cancelling leaves the coins exactly as built; buying another flower bed then costs 200,
		// giving 1,997,977,797.
		Assert.Contains("_coinLabel \"1,997,977,997\"", cancelled);
		string another = After(shown, "show");
		Assert.Contains("    DecorationBase(Clone) @", another);
		Assert.Contains("_coinLabel \"1,997,977,797\"", another);
	}

	[Fact]
	public void J15_AMovedDecorationKeepsItsNewPlaceAfterARestart()
	{
		string moved = park.Play(null, "tap Flower Bed", "wait 2", "tap DecorationSelection(Clone)/tweenPosition/move", "wait 2", "drag Flower Bed -64 0",
			"tap MoveSelection(Clone)/tweenPosition/ok", "wait 2", "restart", "show");
		Assert.Contains("    Flower Bed @-8.5,-0.7", After(moved, "show"));
	}

	[Fact]
	public void J16_ASoldBuildingPaysHalfItsPriceAndIsGoneAfterARestart()
	{
		string shown = park.Play(null, "tap Coin Pot", "wait 2", "tap CoinPotSelection(Clone)/tweenPosition/sell", "wait 2", "tap SellDialog(Clone)/yes", "wait 2", "show",
			"restart", "show");
		// The coin pot's 2,000 brings back half, so coins rise by 1,000 over the built
		// 1,997,977,997.
		Assert.Contains("_coinLabel \"1,997,978,997\"", shown);
		Assert.DoesNotContain("Coin Pot @", After(shown, "restart"));
	}

	[Fact]
	public void J17_ConstructionFinishesByTimerAndTapOrByJewels()
	{
		string shown = park.Play(null, "wait 70", "tap Beast Habitat", "wait 2", "show", "tap Lab", "wait 2", "tap LabSelection(Clone)/tweenPosition/finish", "wait 2",
			"tap FinishDialog(Clone)/yes", "wait 3", "show", "restart", "show");
		// The built park has 19,265 exp; the finished habitat adds 20.
		Assert.Contains("_expLabel \"19,285\"", shown.Substring(0, shown.IndexOf("> tap Lab", StringComparison.Ordinal)));   // the habitat's exp on the finishing tap
		string lab = After(shown, "tap FinishDialog(Clone)/yes");
		Assert.Contains("_jewelLabel \"1,997,997,966\"", lab);   // one jewel for the lab's hour
		Assert.Contains("_expLabel \"19,335\"", lab);            // and the lab's exp
		// The Lab's block of the restart output reaches from "    Lab @" to "Explore Camp", which
		// is printed after it.
		Assert.DoesNotContain("goProgressBar", After(shown, "restart").Split("Explore Camp")[0].Split("    Lab @")[1]);
	}

	[Fact]
	public void J17_FinishingWithoutJewelsLeadsThroughTheShortageDialogToTheShop()
	{
		// With no jewels, finishing has to go through the shortage dialog.
		string shown = park.Play(prefs => HostRun.SetPlayerField(prefs, "statusInfo", JsonNode.Parse("{\"jewels\":0,\"coins\":[5000,0,0],\"foods\":[500,0,0]}")),
			"tap Lab", "wait 2", "tap LabSelection(Clone)/tweenPosition/finish", "wait 2", "tap FinishDialog(Clone)/yes", "wait 2", "show",
			"tap ShortageDialog(Clone)/yes", "wait 4", "show");
		Assert.Contains("ShortageDialog(Clone)", After(shown, "tap FinishDialog(Clone)/yes"));
		Assert.Contains("_label_name \"Jewels x10\"", After(shown, "tap ShortageDialog(Clone)/yes"));
	}

	[Fact]
	public void J18_UpgradesOfNestFoodHouseHabitatCoinPotAndStorage()
	{
		string shown = park.Play(null, "wait 400",
			"tap Nest", "wait 2", "tap NestSelection(Clone)/tweenPosition/upgrade", "wait 2", "tap UpgradeDialog(Clone)/yes", "wait 2",
			"tap Food House", "wait 2", "tap FoodHouseSelection(Clone)/tweenPosition/upgrade", "wait 2", "tap UpgradeDialog(Clone)/yes", "wait 2",
			"tap Beast Habitat", "wait 2", "tap Beast Habitat", "wait 2", "tap HabitatSelection(Clone)/tweenPosition/upgrade", "wait 2", "tap UpgradeDialog(Clone)/yes", "wait 2",
			"tap MoveSelection(Clone)/tweenPosition/ok", "wait 2",
			"tap Coin Pot", "wait 2", "tap Coin Pot", "wait 2", "tap CoinPotSelection(Clone)/tweenPosition/upgrade", "wait 2", "tap UpgradeDialog(Clone)/yes", "wait 2",
			"tap MoveSelection(Clone)/tweenPosition/ok", "wait 2",
			"tap Beast Storage", "wait 2", "tap Beast Storage", "wait 2", "tap StorageSelection(Clone)/tweenPosition/upgrade", "wait 2", "tap StorageUpgradeDialog(Clone)/yes", "wait 2",
			"tap StorageSelection(Clone)/tweenPosition/finish", "wait 2", "tap FinishDialog(Clone)/yes", "wait 2",
			"wait 310", "tap Beast Habitat", "wait 2", "tap Coin Pot", "wait 2", "show", "restart", "tap Beast Habitat II", "wait 2", "tap HabitatSelection(Clone)/tweenPosition/info", "wait 2", "show");
		string upgraded = After(shown, "restart");
		foreach (string name in new[] { "Nest Lv2", "Food House Lv2", "Beast Habitat II", "Large Coin Pot" })
			Assert.Contains("    " + name + " @", upgraded);
		Assert.Contains("_cashLabel \"4,800\"", upgraded);   // the habitat's 4,000 coins raised by the storage at level 2 (100 + 20 %)
		Assert.DoesNotContain("at FoodHouse.", shown);   // the food house's menu runs no building script of its own
		
	}

	[Fact]
	public void J19_AnObstacleIsClearedForCoinsAndGivesItsExp()
	{
		// the player just past the tutorial: a Rock of the first map offers "eliminate" (50 coins, 30 s, 10 exp)
		string prefs = HostRun.AfterTutorial(), url = HostRun.TUTORIAL.Value.url;
		// Plays on a copy of the tutorial player's store against the tutorial's server. After the
		// split, shows[0] is the start, and shows[n] is the output of the n-th show.
		string[] shows = HostRun.Run(prefs, url, ParkFixture.START.Concat(new[] { "show", "tap Rock", "wait 2", "show",
			"tap ObstacleSelection(Clone)/tweenPosition/eliminate", "wait 40", "tap Rock", "wait 3", "show",
			"tap Tree", "wait 2", "show", "drag MapCollider 300 300", "wait 2", "show", "quit" }).ToArray()).Split("> show");
		// A second run on the same copy shows what the store kept.
		string again = HostRun.Run(prefs, url, ParkFixture.START.Concat(new[] { "show", "quit" }).ToArray());
		// Deleted before the asserts, so a failing assert leaves no file behind.
		File.Delete(prefs);
		Func<string, int> rocks = text => text.Split('\n').Count(l => l.StartsWith("    Rock @"));
		// The labels carry thousands separators ("1,997,977,987"), so they are parsed invariantly
		// with AllowThousands.
		Func<string, string, int> shown = (text, label) => int.Parse(Regex.Match(text, label + " \"([^\"]*)\"").Groups[1].Value, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
		Assert.Contains("_buttonName \"MainPageEliminateButton\"", shows[2]);
		Assert.Equal(shown(shows[1], "_coinLabel") - 50, shown(shows[3], "_coinLabel"));
		Assert.Equal(shown(shows[1], "_expLabel") + 10, shown(shows[3], "_expLabel"));
		Assert.Equal(rocks(shows[1]) - 1, rocks(again));
		// the Tree at the first map's edge is centred, and a drag from there still scrolls the map towards the others
		Func<string, string> map = text => Regex.Match(text, "StageDirector @(\\S+)").Groups[1].Value;
		Assert.Contains("ObstacleSelection(Clone)", shows[4]);
		Assert.NotEqual(map(shows[4]), map(shows[5]));
	}

	[Fact]
	public void J20_PathsAreLaidOnTheGroundKeptAndRemovedForHalfTheirPrice()
	{
		string shown = park.Play(null, "tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Decorations", "wait 3",
			"tap ItemCardDecorations(Clone)#0", "wait 2", "tap ShopInfoDialogDecorations(Clone)/Buy", "wait 4", "tap MapCollider", "wait 1",
			"tap PathSelection(Clone)/tweenPosition/ok", "wait 2", "restart", "show",
			"tap Path", "wait 2", "tap PathSelection(Clone)/tweenPosition/edit path", "wait 2", "tap Path", "wait 1", "tap PathSelection(Clone)/tweenPosition/ok", "wait 2", "show");
		string laid = After(shown, "restart");
		Assert.Contains("    Path @", laid.Substring(0, laid.IndexOf("> tap Path", StringComparison.Ordinal)));
		Assert.Contains("_coinLabel \"1,997,977,987\"", laid);
		Assert.DoesNotContain("Path @", After(shown, "show"));
		Assert.Contains("_coinLabel \"1,997,977,992\"", After(shown, "show"));
	}

	static readonly string[] EXPANSIONS = { "tap MapCollider", "wait 2", "tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Expansions", "wait 3" };

	/// <summary>Buy expansion card #card, then open the shop again and finish it with jewels (the code's "speed up").</summary>
	static IEnumerable<string> Expand(int card, params string[] afterBuy) => EXPANSIONS.Concat(new[] { "tap ItemCardOthers(Clone)#" + card, "wait 2", "tap ShopInfoDialogOthers(Clone)/Buy", "wait 4" })
		.Concat(afterBuy).Concat(EXPANSIONS).Concat(new[] { "tap ItemCardOthers(Clone)#" + card + "/Speedup", "wait 2", "tap ShopFinishDialog(Clone)/yes", "wait 12" });

	[Fact]
	public void J21_ExpansionsClearTheFogTheNewEraOpensTheNextEraAndItsSpecialLand()
	{
		// wait 604 is the era's 600 seconds of building plus a little slack.
		string shown = park.Play(null, Expand(0).Concat(new[] { "show" }).Concat(Expand(1))
			// the new era: too few species, skipped with jewels; built in its 10 minutes and finished with FINISH, the main screen usable again
			.Concat(EXPANSIONS).Concat(new[] { "tap ItemCardOthers(Clone)#2", "wait 2", "tap ShopInfoDialogOthers(Clone)/Buy", "wait 4", "tap ShopFinishDialog(Clone)/yes", "wait 604" })
			.Concat(EXPANSIONS).Concat(new[] { "tap ItemCardOthers(Clone)#2/Finish", "wait 4", "tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Close", "wait 3" })
			.Concat(new[] { "tap MainGUICamera/JURASSIC", "wait 25", "restart", "show" }).Concat(Expand(0)).Concat(new[] { "restart", "show" }).ToArray());
		// The first show, before any restart: the park after the first expansion.
		string first = After(shown.Substring(0, shown.IndexOf("> restart", StringComparison.Ordinal)), "show");
		// fog1 is checked only in the map part printed before MainGUICamera.
		Assert.DoesNotContain("fog1", first.Substring(0, first.IndexOf("MainGUICamera", StringComparison.Ordinal)));
		Assert.Contains("fog2", first);
		Assert.DoesNotContain("no object: ShopMenu(Clone)/Close", shown);   // the shop opened again after the FINISH
		// The show between the two restarts: the Jurassic map as kept by the store.
		string jurassic = After(shown.Substring(0, shown.LastIndexOf("> restart", StringComparison.Ordinal)), "show");
		Assert.Contains("fog3", jurassic);                 // the Jurassic map, kept as the era after a restart
		Assert.Contains("fogSp1", jurassic);
		// The last show, after the Jurassic expansion card 0 has cleared fogSp1.
		string special = After(shown, "show");
		Assert.Contains("fog3", special);
		Assert.DoesNotContain("fogSp1", special);
	}
}
