/*
 * Plays dinosaur jobs in the host through scripted tap, wait and show commands against a local
 * game server, then checks what the prefs file saved; it also calls DinosaurCombination's breeding
 * and camp draws directly against small master tables. Park gives each job test its own server and
 * a player past the tutorial. It then writes the test's saved keys into the prefs file. Run frames
 * every script with START and quit, and Saved, Player and Eggs read the file back afterwards.
 * Masters replaces the master tables and player data held in DApiReceiverData before each draw
 * test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using DinosaurLib;
using UnityEngine;
using Xunit;

/// <summary>Dinosaurs (J28–J34): eggs, hatching, detail, breeding, exploring, the legendary slot, the summoner; and the breeding and camp draws.</summary>
public class DinosaurJobsTests
{
	#region A player past the tutorial, with saved park data
	/// <summary>
	/// Every saved begin time uses D, in the MM/dd/yyyy HH:mm:ss form that J32 also parses and
	/// writes.
	/// </summary>
	const string D = "01/01/2013 00:00:00";
	/// <summary>
	/// Every script opens with START: it waits, dismisses the opening alert with LATER, and waits
	/// again before the test's own commands.
	/// </summary>
	static readonly string[] START = { "wait 10", "alert LATER", "wait 10" };

	/// <summary>
	/// Builds one built (status 2) habitat of master 1 as JSON. Positions arrive as strings and are
	/// written verbatim, and each dino is a dinosaur no quoted into dinosaurNo. With no dinos, the
	/// habitat is empty.
	/// </summary>
	static string Habitat(int no, string x, string z, params string[] dinos) =>
		$"{{\"no\":{no},\"masterId\":1,\"posX\":{x},\"posZ\":{z},\"status\":2,\"jackpot\":0,\"buildBeginDateTime\":\"{D}\",\"dinosaurNo\":[{string.Join(",", dinos.Select(d => $"\"{d}\""))}],\"savingCoin\":0,\"eventTime\":\"{D}\"}}";
	static readonly string HABITAT1 = Habitat(1, "9.899495", "-16.970562"), HABITAT2 = Habitat(2, "12.727922", "-14.142135");
	/// <summary>
	/// For i = 1 and i = 2, the dinosaur's no is the one that HABITATS_LV4 lists in habitat i, and
	/// habitatNo is i. Each of the two exp-12 dinosaurs and its habitat therefore point at each
	/// other.
	/// </summary>
	static readonly string DINOS_LV4 = "[" + string.Join(",", new[] { 1, 2 }.Select(i => $"{{\"no\":\"01/0{i + 1}/2013 00:00:00\",\"dinosaurMasId\":1,\"exp\":12,\"status\":1,\"dinosaur_name\":\"Dino{i}\",\"habitatNo\":{i},\"neo\":0}}")) + "]";
	static readonly string HABITATS_LV4 = $"[{Habitat(1, "9.899495", "-16.970562", "01/02/2013 00:00:00")},{Habitat(2, "12.727922", "-14.142135", "01/03/2013 00:00:00")}]";
	/// <summary>
	/// One built nest of master 1 whose dinosaurDatas holds the given egg JSON strings joined with
	/// commas.
	/// </summary>
	static string Nest(params string[] eggs) => $"[{{\"no\":1,\"masterId\":1,\"posX\":0.0,\"posZ\":-0.707,\"status\":2,\"jackpot\":0,\"buildBeginDateTime\":\"{D}\",\"dinosaurDatas\":[{string.Join(",", eggs)}]}}]";
	/// <summary>
	/// The index is the egg's slot in the nest; J28's full nest fills indexes 0 to 2.
	/// </summary>
	static string Egg(int index, int id, int hatching = 50) => $"{{\"dinosaurMasId\":{id},\"hatching\":{hatching},\"index\":{index},\"hatchingBeginDateTime\":\"{D}\",\"getDinosaurKind\":0,\"neo\":0}}";

	/// <summary>First play on its own server, then the saved player made one who finished the tutorial (Lv 25) with the given saved data.</summary>
	sealed class Park : IDisposable
	{
		/// <summary>
		/// Each Park runs its own server, so tests never share server state.
		/// </summary>
		readonly DinosaurServer.GameServer server = new DinosaurServer.GameServer();
		readonly string url, prefs = HostRun.NewPrefs();

		/// <summary>
		/// The order matters. The first play creates the player. The tutorial and exp fields are
		/// then set on it. The saved keys come last, so they replace whatever the first play stored
		/// under the same keys.
		/// </summary>
		public Park(params (string key, string json)[] saved)
		{
			url = server.Start();
			HostRun.Run(prefs, url, HostRun.FIRST_PLAY.Append("quit").ToArray());
			HostRun.SetPlayerField(prefs, "tutorialClearId", 20);
			HostRun.SetPlayerField(prefs, "totalExp", 100000);
			// Each value is assigned as a JSON string, so the prefs file holds lists as strings,
			// which Saved parses a second time.
			Edit(p => { foreach (var (key, json) in saved) p[key] = json; });
		}

		public string Run(params string[] commands) => Run(null, commands);
		/// <summary>
		/// env carries settings such as the Facebook user for J34, and is null otherwise; the
		/// script always ends with quit.
		/// </summary>
		public string Run(Dictionary<string, string> env, params string[] commands) => HostRun.Run(env, prefs, url, START.Concat(commands).Append("quit").ToArray());

		/// <summary>A saved list or object the device keeps (KEY_*).</summary>
		public JsonNode Saved(string key) => JsonNode.Parse((string)JsonNode.Parse(File.ReadAllText(prefs))[key] is { Length: > 0 } json ? json : "[]");
		/// <summary>
		/// Saved parses the prefs file, takes the key's string value and parses that; a missing or
		/// empty value reads as an empty array.
		/// </summary>
		public JsonNode Player => Saved("KEY_PLAYER_DATA");
		/// <summary>
		/// Reads era 1's first nest, so it needs a nest to be saved.
		/// </summary>
		public JsonArray Eggs => Saved("KEY_NEST_DATA_LISTS_1")[0]["dinosaurDatas"].AsArray();

		/// <summary>
		/// Rewrites the whole prefs file; the constructor and J32 use it between runs.
		/// </summary>
		public void Edit(Action<JsonObject> edit)
		{
			JsonObject p = JsonNode.Parse(File.ReadAllText(prefs)).AsObject();
			edit(p);
			File.WriteAllText(prefs, p.ToJsonString());
		}

		/// <summary>
		/// Each test holds its Park with using var, so the server stops and the prefs file goes
		/// even when an assertion fails.
		/// </summary>
		public void Dispose() { server.Stop(); File.Delete(prefs); }
	}

	/// <summary>
	/// Reads only the first entry of the coins array.
	/// </summary>
	static long Coins(JsonNode player) => (long)player["statusInfo"]["coins"][0];
	static long Jewels(JsonNode player) => (long)player["statusInfo"]["jewels"];
	#endregion

	#region Jobs
	/// <summary>
	/// Ends on Buy with no wait, so callers append the wait they need.
	/// </summary>
	static readonly string[] BUY_FIRST_EGG = { "tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Eggs", "wait 3",
		"tap ItemCardTriassicEggs(Clone)#0", "wait 2", "tap ShopInfoDialogTriassicEggs(Clone)/Buy" };
	static readonly string[] HATCH = { "tap NestSelection(Clone)/tweenPosition/hatch", "wait 2" };

	[Fact]
	public void J28_EggFromTheShopHatchesAndIsPlacedInAHabitatOfItsKind()
	{
		// The player starts with one empty beast habitat. After the purchase, the wait 31 lets the
		// egg hatch before HATCH and place.
		using var park = new Park(("KEY_HABITAT_DATA_LISTS_1", $"[{HABITAT1}]"));
		long coins = Coins(park.Player);
		string shown = park.Run(BUY_FIRST_EGG.Append("wait 31").Concat(HATCH).Concat(new[] { "tap PlaceDialog(Clone)/place", "wait 2", "show", "tap Beast Habitat", "wait 3" }).ToArray());
		Assert.Contains("_buttonName \"MainPageCancelButton\"", shown);
		var dino = Assert.Single(park.Saved("KEY_DINOSAUR_DATAS_1").AsArray());
		Assert.Equal((1, 1), ((int)dino["dinosaurMasId"], (int)dino["habitatNo"]));
		Assert.Empty(park.Eggs);
		// The egg cost 100 coins.
		Assert.Equal(coins - 100, Coins(park.Player));
	}

	[Fact]
	public void J28_HatchedEggWithNoHabitatOfItsKindOffersThatHabitatInTheShop()
	{
		// Egg master 14 has no habitat of its kind, so placing it opens the habitat buy dialog
		// instead.
		using var park = new Park(("KEY_NEST_DATA_LISTS_1", Nest(Egg(0, 14))));
		string shown = park.Run(new[] { "tap Nest", "wait 2" }.Concat(HATCH).Concat(new[] { "tap PlaceDialog(Clone)/place", "wait 2", "tap HabitatBuyDialog(Clone)/yes", "wait 3", "show" }).ToArray());
		Assert.Contains("_label_name \"Sky Habitat\"", shown);
		Assert.DoesNotContain("_label_name \"Beast Habitat\"", shown);
		// The egg stays in the nest because it was never placed.
		Assert.Single(park.Eggs);
	}

	[Fact]
	public void J28_EggBoughtForAFullNestUpgradesTheNestFirst()
	{
		// Three eggs fill the master-1 nest, so buying a fourth first asks to upgrade it.
		using var park = new Park(("KEY_NEST_DATA_LISTS_1", Nest(Egg(0, 1), Egg(1, 1), Egg(2, 1))));
		long jewels = Jewels(park.Player);
		park.Run(BUY_FIRST_EGG.Concat(new[] { "wait 2", "tap UpgradeDialog(Clone)/yes", "wait 5" }).ToArray());
		// The upgrade to master 2 costs 10 jewels and makes room for the fourth egg.
		Assert.Equal(2, (int)park.Saved("KEY_NEST_DATA_LISTS_1")[0]["masterId"]);
		Assert.Equal(4, park.Eggs.Count);
		Assert.Equal(jewels - 10, Jewels(park.Player));
	}

	[Fact]
	public void J29_HatchedEggSoldForHalfItsPrice()
	{
		// Selling egg master 2 pays 200 coins and 20 exp, as checked below.
		using var park = new Park(("KEY_NEST_DATA_LISTS_1", Nest(Egg(0, 2))));
		long coins = Coins(park.Player);
		int exp = (int)park.Player["totalExp"];
		park.Run(new[] { "tap Nest", "wait 2" }.Concat(HATCH).Concat(new[] { "tap PlaceDialog(Clone)/sell", "wait 2", "tap SellDialog(Clone)/yes", "wait 2" }).ToArray());
		Assert.Empty(park.Eggs);
		Assert.Equal(coins + 200, Coins(park.Player));
		Assert.Equal(exp + 20, (int)park.Player["totalExp"]);
	}

	[Fact]
	public void J30_DinosaurFedToLevel10RenamedMovedAndSold()
	{
		// the tutorial's dinosaur (Lv2) fed 32 times: 2nd generation at Lv4, 3rd at Lv7, Lv10 its last (one coin rate a level); the card then stops feeding
		string prefs = HostRun.AfterTutorial();
		string[] detail = { "tap HabitatSelection(Clone)/tweenPosition/dinoDetail", "wait 2" };
		// The 32 feed taps are built by repeating a two-command pair and flattening it with
		// SelectMany. The card is then closed and reopened for the show and one last feed tap.
		string fed = HostRun.Run(prefs, HostRun.TUTORIAL.Value.url, START.Concat(new[] { "tap Beast Habitat", "wait 2" }).Concat(detail)
			.Concat(Enumerable.Repeat(new[] { "tap DinosaurDetailDialog(Clone)/feed", "wait 1" }, 32).SelectMany(c => c))
			.Concat(new[] { "tap DinosaurDetailDialog(Clone)/CloseDialog", "wait 2" }).Concat(detail).Concat(new[] { "show", "tap DinosaurDetailDialog(Clone)/feed", "wait 1", "quit" }).ToArray());
		JsonNode saved = JsonNode.Parse(File.ReadAllText(prefs));
		// The prefs file is deleted before the assertions, so a failing assertion cannot leave it
		// behind.
		File.Delete(prefs);
		Assert.Contains("_dinosaurLv \"LV.10\"", fed);
		Assert.Contains("chr001_2nd_ssa", fed);
		Assert.Contains("collider off: DinosaurDetailDialog(Clone)/feed", fed);
		// Prefs values are JSON strings and are parsed again; 36 is the exp after all the feeding.
		Assert.Equal(36, (int)JsonNode.Parse((string)saved["KEY_DINOSAUR_DATAS_1"])[0]["exp"]);
		Assert.Equal(10, (int)JsonNode.Parse((string)saved["KEY_PLAYER_DATA"])["dinosaurCollections"][0]);

		// Bolt, with exp 11, lives in habitat 1 and habitat 2 is empty, so the move below has a
		// target.
		using var park = new Park(("KEY_HABITAT_DATA_LISTS_1", $"[{Habitat(1, "9.899495", "-16.970562", "01/02/2013 00:00:00")},{HABITAT2}]"),
			("KEY_DINOSAUR_DATAS_1", "[{\"no\":\"01/02/2013 00:00:00\",\"dinosaurMasId\":1,\"exp\":11,\"status\":1,\"dinosaur_name\":\"Bolt\",\"habitatNo\":1,\"neo\":0}]"));
		long coins = Coins(park.Player);
		// The name is typed as d, i, n, o; the card's show then checks it as DINO. The dinosaur is
		// moved to the second habitat, and that habitat is tapped again to reopen its card before
		// the sale.
		string shown = park.Run(new[] { "tap Beast Habitat#0", "wait 2" }.Concat(detail).Concat(new[] {
			"tap DinosaurDetailDialog(Clone)/name", "wait 1", "tap keyBoard/_alphabetType/d", "tap keyBoard/_alphabetType/i", "tap keyBoard/_alphabetType/n",
			"tap keyBoard/_alphabetType/o", "tap keyBoard/_alphabetType/done", "wait 2", "tap DinosaurDetailDialog(Clone)/move", "wait 2",
			"tap Beast Habitat#1", "wait 3", "tap Beast Habitat#1", "wait 2" }).Concat(detail).Concat(new[] { "show",
			"tap DinosaurDetailDialog(Clone)/sell", "wait 2", "tap SellDialog(Clone)/yes", "wait 2" }).ToArray());
		Assert.Contains("_dinosaurName \"DINO\"", shown.Split("> show")[1]);   // the card opened from the other habitat
		Assert.Empty(park.Saved("KEY_DINOSAUR_DATAS_1").AsArray());
		// The sale pays 50 coins and leaves no dinosaur saved.
		Assert.Equal(coins + 50, Coins(park.Player));
	}

	[Fact]
	public void KeyboardStartsAnEmptyWordWithACapital()
	{
		// Resets the engine host so the keyboard opens with no state from another test.
		EngineHost.Reset();
		KeyBoardController keyboard = KeyBoardController.Open();
		// Each key goes in as a button message named by the letter, as a tap would send it.
		foreach (string key in new[] { "r", "e", "x" }) keyboard.SendMessage("ButtonMessageReceiver", key);
		Assert.Equal("Rex", keyboard.text);
	}

	[Fact]
	public void J31_TwoDinosaursBredInTheLabLayAnEggInTheNest()
	{
		// The lab is saved with breeding 1, and the two dinosaurs are in their habitats.
		using var park = new Park(("KEY_HABITAT_DATA_LISTS_1", HABITATS_LV4), ("KEY_DINOSAUR_DATAS_1", DINOS_LV4), ("KEY_LAB_DATA_LISTS_1",
			$"[{{\"no\":1,\"masterId\":1,\"posX\":0.0,\"posZ\":-17.677668,\"status\":2,\"jackpot\":0,\"buildBeginDateTime\":\"{D}\",\"breeding\":1,\"breedingBeginDateTime\":\"{D}\",\"baseADinosaurId\":\"{D}\",\"baseBDinosaurId\":\"{D}\",\"resultDinosaurMasId\":0}}]"));
		// The wait 125 lets the breeding finish before the lab is tapped again.
		park.Run("tap Lab", "wait 2", "tap LabSelection(Clone)/tweenPosition/breed", "wait 2", "tap _leftSelectList/_uigrid/lab_aac(Clone)#0",
			"tap _rightSelectList/_uigrid/lab_aac(Clone)#1", "tap BreedDialog(Clone)/_breedButtonScript", "wait 125", "tap Lab", "wait 3");
		Assert.Contains((int)Assert.Single(park.Eggs)["dinosaurMasId"], new[] { 1, 2 });
		// After the egg is laid, both parents are back at status 1 and the lab at breeding 1.
		Assert.All(park.Saved("KEY_DINOSAUR_DATAS_1").AsArray(), d => Assert.Equal(1, (int)d["status"]));
		Assert.Equal(1, (int)park.Saved("KEY_LAB_DATA_LISTS_1")[0]["breeding"]);
	}

	[Fact]
	public void J32_DinosaurSentExploringAfterASlotAgainBringsItsFindHomeADayLater()
	{
		const string CAMP = "KEY_EXPLORECAMP_DATA_LISTS_1";
		using var park = new Park(("KEY_HABITAT_DATA_LISTS_1", HABITATS_LV4), ("KEY_DINOSAUR_DATAS_1", DINOS_LV4), (CAMP,
			$"[{{\"no\":1,\"masterId\":1,\"posX\":-12.020814,\"posZ\":-5.656854,\"status\":2,\"jackpot\":0,\"buildBeginDateTime\":\"{D}\",\"exploring\":1,\"rewardKind\":0,\"exploringBeginDateTime\":\"{D}\",\"dinosaurNo\":\"{D}\",\"resultDinosaurMasId\":0}}]"));
		long jewels = Jewels(park.Player);
		// Choosing slotAgain costs 5 jewels, and the camp is saved with exploring 2.
		park.Run("tap Explore Camp", "wait 2", "tap ExploreCampSelection(Clone)/tweenPosition/explore", "wait 2", "tap ExploreStartDialog(Clone)/00195Dino1",
			"tap ExploreStartDialog(Clone)/lottery", "wait 2", "tap ExploreLotteryDialog(Clone)/slotAgain", "wait 2", "tap FinishDialog(Clone)/yes", "wait 5",
			"tap ExploreLotteryDialog(Clone)/explore", "wait 3");
		JsonNode camp = park.Saved(CAMP)[0];
		Assert.Equal(2, (int)camp["exploring"]);
		Assert.Equal(jewels - 5, Jewels(park.Player));
		// The begin time is moved back 25 hours, parsed and written in the invariant culture and
		// the same format, so the next start finds the exploration over.
		camp["exploringBeginDateTime"] = DateTime.ParseExact((string)camp["exploringBeginDateTime"], "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture).AddHours(-25).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		// Camp already belongs to a parsed array, and System.Text.Json will not add a node that
		// has a parent, so a reparsed copy goes into the new array.
		park.Edit(p => p[CAMP] = new JsonArray(JsonNode.Parse(camp.ToJsonString())).ToJsonString());
		Assert.Contains("MonicaDialog(Clone)", park.Run("tap Explore Camp", "wait 3", "show"));
		// The egg brought home is the master id the camp had saved as its result; the camp then
		// returns to exploring 1.
		Assert.Equal((int)camp["resultDinosaurMasId"], (int)Assert.Single(park.Eggs)["dinosaurMasId"]);
		Assert.Equal(1, (int)park.Saved(CAMP)[0]["exploring"]);
	}

	[Fact]
	public void J33_FirstPlayOfTheLegendarySlotWinsALegendaryEggForTheNest()
	{
		// No saved data is needed; the slot is reached from the collection's detail page and the
		// wait 40 lets it finish.
		using var park = new Park();
		long jewels = Jewels(park.Player);
		park.Run("tap MainGUICamera/Collection", "wait 3", "tap Collection(Clone)/beast", "wait 1", "tap 001dino", "wait 3", "tap CollectionDetail(Clone)/goToSlot",
			"wait 3", "tap Slot(Clone)/Play", "wait 40", "tap Slot(Clone)/ClaimPrize", "wait 3");
		// The win is one of the two ids 16 or 17, and it costs 10 jewels.
		Assert.Contains((int)Assert.Single(park.Eggs)["dinosaurMasId"], new[] { 17, 16 });
		Assert.Equal(jewels - 10, Jewels(park.Player));
	}

	/// <summary>
	/// The summoner is tapped by its object name; J34 passes the name of the base it builds.
	/// </summary>
	static string[] SummonerPage(string summoner = "Summoner of the Jurassic") => new[] { "tap " + summoner, "wait 2", "tap SummonerSelection(Clone)/tweenPosition/summoner", "wait 3" };

	[Fact]
	public void J34_SummonerBuiltThenSummonsByCoinsAndByJewels()
	{
		using var park = new Park();
		long coins = Coins(park.Player), jewels = Jewels(park.Player);
		// summon(slot) opens the summoner page, buys the dinosaur in the given slot and confirms
		// the get dialog.
		string[] summon(int slot) => SummonerPage("SummonerBase(Clone)").Concat(new[] { $"tap Summoner(Clone)/dinosaur{slot}/summon", "wait 2", "tap SummonerBuyDialog(Clone)/yes", "wait 2",
			"tap SummonerGetDialog(Clone)/yes", "wait 3" }).ToArray();
		// The summoner is the third Factory card (#2). It is placed with ok and its build is
		// finished at once through FinishDialog, before two summons from slots 0 and 1.
		park.Run(new[] { "tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Factory", "wait 3", "tap ItemCardOthers(Clone)#2", "wait 2",
			"tap ShopInfoDialogOthers(Clone)/Buy", "wait 3", "tap ShopSelection(Clone)/tweenPosition/ok", "wait 3", "tap SummonerSelection(Clone)/tweenPosition/finish",
			"wait 2", "tap FinishDialog(Clone)/yes", "wait 3" }.Concat(summon(0)).Concat(summon(1)).ToArray());
		Assert.Equal(2, (int)park.Saved("KEY_SUMMONER_OBJECT_DATA_LISTS_1")[0]["status"]);
		Assert.Equal(new[] { 19, 33 }, park.Eggs.Select(e => (int)e["dinosaurMasId"]));
		// The build and the two summons cost 1000 and 10000 coins and 1 and 30 jewels in all; the
		// two eggs are masters 19 and 33.
		Assert.Equal(coins - 1000 - 10000, Coins(park.Player));
		Assert.Equal(jewels - 1 - 30, Jewels(park.Player));
		park.Run();   // the saved summoner restored on the next start is not built again
		// The eighth player goal counts the summoner once.
		Assert.Equal(1, (int)park.Player["playerGoals"][7]["items"][0]["count"]);
	}

	[Fact]
	public void J34_SummonByFacebookInvitesAfterSigningIn()
	{
		// A built summoner of master 2 is already saved, so the page opens without building.
		using var park = new Park(("KEY_SUMMONER_OBJECT_DATA_LISTS_1", $"[{{\"no\":1,\"masterId\":2,\"posX\":12.020815,\"posZ\":-5.656853,\"status\":2,\"jackpot\":0,\"buildBeginDateTime\":\"{D}\"}}]"));
		// The signed-in user has five friends, who all receive the invite.
		var facebook = new Dictionary<string, string> { ["FACEBOOK_USER"] = "rex.fb", ["FACEBOOK_FRIENDS"] = "f1,f2,f3,f4,f5" };
		// a summon by coins first: signing in (the app paused by the sign-in screen) keeps it
		park.Run(facebook, SummonerPage().Concat(new[] { "tap Summoner(Clone)/dinosaur0/summon", "wait 2", "tap SummonerBuyDialog(Clone)/yes", "wait 2",
			"tap SummonerGetDialog(Clone)/yes", "wait 3" }).Concat(SummonerPage()).Concat(new[] { "tap Summoner(Clone)/dinosaur2/summon", "wait 2", "tap FacebookLoginDialog(Clone)/login", "wait 20" })
			.Concat(SummonerPage()).Concat(new[] { "tap Summoner(Clone)/dinosaur2/summon", "wait 3", "tap FacebookInviteDialog(Clone)/send", "wait 3",
			"tap SummonerGetDialog(Clone)/yes", "wait 3" }).ToArray());
		// The coin summon's egg (19) is kept through the sign-in, and the invite summon adds egg
		// 38.
		Assert.Equal(new[] { 19, 38 }, park.Eggs.Select(e => (int)e["dinosaurMasId"]));
		Assert.Equal(1, (int)park.Player["summonerData"]["summonerEraData"][1]["summonerDinosaurData"][0]["status"]);
		Assert.Equal(new[] { "f1", "f2", "f3", "f4", "f5" }, park.Player["summonerData"]["sendFrinedIdList"].AsArray().Select(f => (string)f));
	}
	#endregion

	#region Breeding and camp draws (DinosaurCombination)
	/// <summary>
	/// Every test dinosaur belongs to era 1; special is its specialCondition, 0 unless given.
	/// </summary>
	static MasterDinosaur Dino(int id, int attr, int rare, int special = 0) =>
		new MasterDinosaur { id = id, dinosaurAttributeId = attr, rareLevel = rare, eraId = 1, specialCondition = special };

	/// <summary>Era 1: beasts 1..3 of rarity 1..3, a longneck 5, a special-only beast 9 and a special dinosaur 20; tables that give plain answers.</summary>
	static void Masters(params ExBreedSpecialItem[] specials)
	{
		// Dinosaur 9 has specialCondition 2 and dinosaur 20 rarity 4 with specialCondition 1.
		// Beasts 1 to 3 have rarities 1 to 3, and 5 is the only dinosaur of attribute 2.
		DApiReceiverData.dinosaurMasters = new[] { Dino(1, 1, 1), Dino(2, 1, 2), Dino(3, 1, 3), Dino(5, 2, 1), Dino(9, 1, 1, 2), Dino(20, 1, 4, 1) };
		// The only special entry makes dinosaur 20 with condition 1 from the given combos.
		DApiReceiverData.masterExBreedSpecials = new[] { new MasterExBreedSpecial { resultDinosaurMasId = 20, specialCondition = 1, exBreedSpecialItems = specials } };
		// The breed tables always answer attribute 1 with 2 gives 2, and rarity 1 with 1 gives 1.
		DApiReceiverData.masterBreedBase = new MasterBreedBase
		{
			breedAttributeItems = new[] { new BreedAttributeItem { unitDinoAttributeIdA = 1, unitDinoAttributeIdB = 2, ratio = 100, resultDinoAttributeId = 2 } },
			breedRareItems = new[] { new BreedRareItem { unitDinoRareLvA = 1, unitDinoRareLvB = 1, ratio = 100, resultDinoRareLv = 1 } },
		};
		// The rare rows are built from 3, 1 and 2 in that order, with ratios 30, 10 and 20. The
		// camp test still expects offers ordered 1, 2, 3.
		DApiReceiverData.masterExCampBase = new MasterExploreCampBase
		{
			exploreCampAttributeItems = new[] { new ExploreCampAttributeItem { unitDinoAttributeId = 1, ratio = 100, resultDinoAttributeId = 1 } },
			exploreCampRareItems = new[] { 3, 1, 2 }.Select(r => new ExploreCampRareItem { unitDinoRareLv = 1, ratio = 10 * r, resultDinoRareLv = r }).ToArray(),
		};
		// An empty history list, so each test sees only its own breeds.
		DApiReceiverData.playerData = new PlayerData { breedHistories = new List<BreedHistory>() };
	}

	/// <summary>
	/// The combo's pair defaults to dinosaurs 5 and 1.
	/// </summary>
	static ExBreedSpecialItem Combo(int flag, int ratio, int a = 5, int b = 1) =>
		new ExBreedSpecialItem { creationFlag = flag, ratio = ratio, unitDinosaurMasIdA = a, unitDinosaurMasIdB = b };

	[Fact]
	public void BreedFirstTimeComboGivesItsDinosaurOnceThenTheTablesDecide()
	{
		// With flag 3 and ratio 100, breeding 1 with 5 gives 20, and the history records it as (1,
		// 5, 20). Breeding 5 with 1 afterwards falls to the tables: attribute 1 with 2 gives 2 and
		// rarity 1 with 1 gives 1, and only dinosaur 5 has both.
		Masters(Combo(3, 100));
		Assert.Equal(20, DinosaurCombination.DinosaurBreed(1, 5, 1, 10));
		var h = Assert.Single(DApiReceiverData.playerData.breedHistories);
		Assert.Equal((1, 5, 20), (h.unitDinoIdA, h.unitDinoIdB, h.resultUnitDinoId));
		Assert.Equal(5, DinosaurCombination.DinosaurBreed(5, 1, 1, 10));
	}

	[Fact]
	public void BreedComboWithNoOddsNeverFires()
	{
		// A ratio of 0 gives the table answer 5 in all 1000 tries and records no history.
		Masters(Combo(3, 0));
		for (int i = 0; i < 1000; i++) Assert.Equal(5, DinosaurCombination.DinosaurBreed(1, 5, 1, 10));
		Assert.Empty(DApiReceiverData.playerData.breedHistories);
	}

	[Fact]
	public void BreedSpecialComboGivesItsDinosaurEveryTime()
	{
		// Flag 1 gives 20 for either order of the pair, again and again.
		Masters(Combo(1, 100));
		Assert.Equal(20, DinosaurCombination.DinosaurBreed(1, 5, 1, 10));
		Assert.Equal(20, DinosaurCombination.DinosaurBreed(5, 1, 1, 10));
	}

	[Fact]
	public void CampOffersOneDinosaurPerRarityOfTheTableAndFindsOneOfThem()
	{
		// With no specials, the first three offers are 1, 2 and 3 in all 50 draws, and the fourth
		// value is always one of them.
		Masters();
		for (int i = 0; i < 50; i++)
		{
			int[] r = DinosaurCombination.DinosaurExploreCamp(1);
			Assert.Equal(new[] { 1, 2, 3 }, r.Take(3));
			Assert.Contains(r[3], r.Take(3));
		}
	}

	[Fact]
	public void CampSpecialOfHigherRarityTakesTheTopOffer()
	{
		// A flag-2 combo of dinosaurs 1 and 0 at ratio 40 puts dinosaur 20, rarity 4, in the third
		// offer in place of 3.
		Masters(Combo(2, 40, 1, 0));
		int[] r = DinosaurCombination.DinosaurExploreCamp(1);
		Assert.Equal(new[] { 1, 2, 20 }, r.Take(3));
	}
	#endregion
}
