using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using DinosaurLib;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Two players on one server stand-in, both past the tutorial: "bob", then "amy", each signed in to Facebook
/// at the first play; bob is amy's Facebook friend, so the game makes them friends.</summary>
public class TwoFriends : IDisposable
{
	public readonly DinosaurServer.GameServer server = new DinosaurServer.GameServer();
	public readonly string url, bobPrefs = HostRun.NewPrefs(), amyPrefs = HostRun.NewPrefs();
	public static readonly Dictionary<string, string> BOB = new() { ["DEVICE_ID"] = "dev-bob", ["FACEBOOK_USER"] = "bob" };
	public static readonly Dictionary<string, string> AMY = new() { ["DEVICE_ID"] = "dev-amy", ["FACEBOOK_USER"] = "amy", ["FACEBOOK_FRIENDS"] = "bob" };

	public TwoFriends()
	{
		url = server.Start();
		// Bob plays first, so he is already a player when amy signs in naming him as a Facebook
		// friend.
		HostRun.Run(BOB, bobPrefs, url, FirstPlay("bob", "Yes"));
		HostRun.Run(AMY, amyPrefs, url, FirstPlay("amy", "Yes"));
		HostRun.SetPlayerField(bobPrefs, "tutorialClearId", 20);
		HostRun.SetPlayerField(amyPrefs, "tutorialClearId", 20);
	}

	/// <summary>The first play, answering the Facebook sign-in alert, with a three-letter name typed.</summary>
	public static string[] FirstPlay(string name, string facebookAnswer)
	{
		int key = 0;
		// Needs one letter of name for each letter tap in FIRST_PLAY, otherwise name[key++]
		// throws. The "done" tap is kept as it is.
		return HostRun.FIRST_PLAY.Where(c => c != "show").Select(c => c == "alert LATER" ? "alert " + facebookAnswer : c == "wait 2" ? "wait 6"
			: c.StartsWith("tap keyBoard/_alphabetType/") && !c.EndsWith("done") ? "tap keyBoard/_alphabetType/" + name[key++] : c)
			.Append("quit").ToArray();
	}

	/// <summary>Starts amy again (on a copy of her device) and runs the commands after the park appears.</summary>
	public string Amy(out string prefs, params string[] commands)
	{
		prefs = HostRun.NewPrefs();
		// Amy plays on a copy, so amyPrefs stays as the fixture left it for the before/after
		// comparisons.
		File.Copy(amyPrefs, prefs);
		return HostRun.Run(AMY, prefs, url, new[] { "wait 20" }.Concat(commands).Append("quit").ToArray());
	}

	/// <summary>
	/// The store is read under the same lock the tests take whenever they touch it.
	/// </summary>
	public DinosaurServer.Player Named(string socialId) { lock (server.store) return server.store.players.Find(p => p.socialId == socialId); }

	public static JsonObject PlayerData(string prefs) => JsonNode.Parse((string)JsonNode.Parse(File.ReadAllText(prefs))["KEY_PLAYER_DATA"]).AsObject();

	public void Dispose() { server.Stop(); File.Delete(bobPrefs); File.Delete(amyPrefs); }
}

/// <summary>Friends and store (J39–J44): friends, gifts, Facebook, purchases, Game Center, and the friend visit.</summary>
public class FriendsStoreJobsTests : IClassFixture<TwoFriends>
{
	readonly TwoFriends f;
	public FriendsStoreJobsTests(TwoFriends fixture) { f = fixture; }

	/// <summary>
	/// Element i is the output after the (i + 1)th show.
	/// </summary>
	static string[] Shows(string output) => output.Split("> show").Skip(1).ToArray();

	[Fact]
	public void J39_FriendsDialogListsTheFriendFromTheServerAndSwitchesToInvites()
	{
		string output = f.Amy(out _, "tap tweenPosition/friend", "wait 2", "show", "tap FriendDialog(Clone)/invite", "wait 1", "show", "tap FriendDialog(Clone)/facebook", "wait 1");
		string[] shown = Shows(output);
		Assert.DoesNotContain("Exception", output); // the Facebook invite sent from here, with no invite dialog open
		Assert.Contains("_name \"" + f.Named("bob").Name + "\"", shown[0]);
		Assert.Contains("_lv \"Lv.1\"", shown[0]);
		Assert.Contains("_tabFrame0", shown[0]);
		Assert.DoesNotContain("_tabFrame1", shown[0]);
		Assert.Contains("_tabFrame1", shown[1]);
		Assert.DoesNotContain("_tabFrame0", shown[1]);
	}

	[Fact]
	public void J40_VisitingTheFriendShowsTheirParkReadOnlyAndGoingHomeBringsOneBack()
	{
		// Bob's park is changed under the store lock before amy visits it.
		lock (f.server.store)
		{
			JObject park = f.Named("bob").maps[1];
			park["ObstacleData"] = new JArray(); // bob cleared his rocks and trees
			park["NestData"][0]["masterId"] = 2; // upgraded his nest, where an egg is hatching
			// The hatching time here is written year first, unlike the month-first times on the
			// device.
			park["NestData"][0]["dinosaurDatas"] = JArray.Parse("[{'dinosaurMasId':1,'hatching':1,'index':0,'hatchingBeginDateTime':'2013/01/01 00:00:00','getDinosaurKind':0,'neo':0}]");
		}
		string[] shown = Shows(f.Amy(out string prefs, "tap tweenPosition/friend", "wait 2", "tap list0/visit", "wait 20", "show",
			"tap tweenPosition/gohome", "wait 20", "show"));
		Assert.Contains("MainPageGoHomeButton", shown[0]);
		Assert.DoesNotContain("Rock", shown[0]);
		Assert.DoesNotContain("MainPageShopButton", shown[0]);
		Assert.Contains("Rock", shown[1]);
		Assert.Contains("MainPageShopButton", shown[1]);
		JsonObject before = TwoFriends.PlayerData(f.amyPrefs), after = TwoFriends.PlayerData(prefs);
		foreach (int t in new[] { 51, 52 }) after["playerAchievements"][t] = before["playerAchievements"][t].DeepClone();   // the play time counts wherever it is spent (J07)
		// lastPlayTime is left out of the comparison; every other field of amy must be unchanged
		// by the visit.
		foreach (var field in before.Where(p => p.Key != "lastPlayTime"))
			Assert.True(JsonNode.DeepEquals(field.Value, after[field.Key]), field.Key + " of the visitor changed");
	}

	[Fact]
	public void J40_RandomVisitGoesToAnotherPlayersPark()
	{
		string[] shown = Shows(f.Amy(out _, "tap tweenPosition/friend", "wait 2", "tap FriendDialog(Clone)/visitRandomPlayer", "wait 20", "show"));
		Assert.Contains("MainPageGoHomeButton", shown[0]);
	}

	[Fact]
	public void J41_FreeGiftGoesOnceADayAndTheFriendReceivesItsJewel()
	{
		string output = f.Amy(out string prefs, "tap tweenPosition/friend", "wait 2", "tap list0/freeGift", "wait 5", "tap list0/freeGift", "wait 1");
		// The second tap finds the button's collider off: one free gift a day.
		Assert.Contains("collider off: list0/freeGift", output);
		lock (f.server.store) Assert.Single(f.server.store.gifts, g => g.from == f.Named("amy").id && g.to == f.Named("bob").id);
		// the gift counts towards the "send a gift" achievement
		int send = (int)GoalsDirector.GOAL_TYPE.SEND_A_GIFT_FOR_FRIEND;
		Assert.Equal(1, (int)TwoFriends.PlayerData(prefs)["playerAchievements"][send]["attributes"][0]["item"]["nowCount"]);

		long jewels = (long)TwoFriends.PlayerData(f.bobPrefs)["statusInfo"]["jewels"];
		// Bob starts on his own prefs and receives the gift: a GiftDialog and one more jewel.
		string bob = HostRun.Run(TwoFriends.BOB, f.bobPrefs, f.url, "wait 10", "show", "quit");
		Assert.Contains("GiftDialog(Clone)", bob);
		Assert.Equal(jewels + 1, (long)TwoFriends.PlayerData(f.bobPrefs)["statusInfo"]["jewels"]);
	}

	[Fact]
	public void J42_FacebookSignInMakesFacebookFriendsFriendsAndWithoutTheUserTheLoginFails()
	{
		DinosaurServer.Player bob = f.Named("bob"), amy = f.Named("amy");
		Assert.NotNull(bob);
		Assert.NotNull(amy);
		// The friendship is keyed (bob, amy).
		lock (f.server.store) Assert.Contains((bob.id, amy.id), f.server.store.friends.Keys);
		// the sign-in screen paused the first play and the title started again: it went on with the Facebook account
		Assert.Equal("amy", (string)JsonNode.Parse(File.ReadAllText(f.amyPrefs))[AccountManager.USED_GAMECENTER_ID]);

		string prefs = HostRun.NewPrefs();
		// Kim answers Yes but has no FACEBOOK_USER, so the sign-in fails and kim stays a
		// device-only player.
		HostRun.Run(new Dictionary<string, string> { ["DEVICE_ID"] = "dev-kim" }, prefs, f.url, TwoFriends.FirstPlay("kim", "Yes"));
		File.Delete(prefs);
		DinosaurServer.Player kim;
		lock (f.server.store) kim = f.server.store.players.Find(p => p.uiid == "dev-kim");
		Assert.NotNull(kim.status); // registered by the device alone, and its park saved
		Assert.Null(kim.socialId);
	}

	[Fact]
	public void J43_BuyingJewelsWithMoneyGrantsNothingUnpaid()
	{
		string output = f.Amy(out string prefs, "tap MainGUICamera/Jewel", "wait 5", "tap ItemCardValues(Clone)#0", "wait 5", "show");
		string[] shown = Shows(output);
		Assert.Contains("Purchase failed: Not paid: jp.example.dinosaur.jewels1", output); // the store was asked, and answered unpaid
		Assert.Contains("Shop(Clone)", shown[0]); // a paid purchase closes the shop
		Assert.Contains("_label_name \"Jewels x10\"", shown[0]); // the Jewel page lists the jewel packs
		Assert.DoesNotContain("Coins x", shown[0]);
		JsonObject before = TwoFriends.PlayerData(f.amyPrefs), after = TwoFriends.PlayerData(prefs);
		Assert.True(JsonNode.DeepEquals(before["statusInfo"], after["statusInfo"]));
	}

	[Fact]
	public void ShopTakesTheFoodMessageOfTheShortageDialogToTheValuesPageByFood()
	{
		string[] shown = Shows(f.Amy(out _, "tap MainGUICamera/Jewel", "wait 5", "show", "tap ShopCategory(Clone)/Food", "wait 5", "show"));
		Assert.DoesNotContain("Food x10", shown[0]);
		Assert.Contains("_label_name \"Food x10\"", shown[1]);
		Assert.DoesNotContain("Jewels x", shown[1]);
	}

	[Fact]
	public void J43_OnlyAPaidPurchaseGrantsTheLimitedPackOnce()
	{
		EngineHost.Reset();
		// The minimal player state the purchase path reads: three purchase flags and three coin
		// and food values each.
		DApiReceiverData.playerData = new PlayerData { nowEraId = 1, totalExp = 0, purchaseFlag = new int[3], statusInfo = new PlayerStatusInfo { coins = new long[3], foods = new long[3] } };
		DApiReceiverData.masterPurchaseLists = new[] { new MasterPurchase { items = new[] { new PurchaseItem { id = 9, buyKind = 2, amount = 10, productID = "jp.example.dinosaur.jewels1" } } } };
		// The billing manager is made before the dialog asks it to buy.
		_ = BillingManager.billingManager;
		GameObject dialog = GameObject.CreatePlaceholder("LimitedDialog");
		dialog.AddComponent<LimitedDialog>().ButtonMessageReceiver("buy");
		EngineHost.Step(0.05f); // the store answers unpaid
		Assert.Equal(0, DApiReceiverData.playerData.statusInfo.jewels);

		GoogleIABManager.TestPurchaseSucceeded();
		// Two paid answers grant the 10 jewels once; purchaseFlag[0] ends at 2.
		GoogleIABManager.TestPurchaseSucceeded();
		Assert.Equal(10, DApiReceiverData.playerData.statusInfo.jewels);
		Assert.Equal(2, DApiReceiverData.playerData.purchaseFlag[0]);
		EngineHost.Advance(1);
		// Compared with == because Unity's == treats a destroyed object as null.
		Assert.True(dialog == null); // its PaymentFinishCallBack closed it

		// the shop's values page: a paid answer delivers the jewels and the shop closes
		Shop shop = GameObject.CreatePlaceholder("Shop").AddComponent<Shop>();
		shop.Init(GameObject.CreatePlaceholder("MainGUI"), new Shop.PageProperty { _category = Shop.PageProperty.Category.VALUES });
		EngineHost.Advance(1);
		shop.StartCharging(new ShopItem(DApiReceiverData.masterPurchaseLists[0].items[0]));
		GoogleIABManager.TestPurchaseSucceeded();
		EngineHost.Advance(1);
		// 10 from the limited pack plus 10 from the shop.
		Assert.Equal(20, DApiReceiverData.playerData.statusInfo.jewels);
		Assert.True(shop == null);
	}

	[Fact]
	public void J44_GameCenterLoginDialogInAVisitedParkSignsTheDevicePlayerInToFacebook()
	{
		string prefs = HostRun.NewPrefs();
		var kit = new Dictionary<string, string> { ["DEVICE_ID"] = "dev-kit" };
		HostRun.Run(kit, prefs, f.url, TwoFriends.FirstPlay("kit", "LATER"));
		HostRun.SetPlayerField(prefs, "tutorialClearId", 20);
		// The Facebook user is set only after a first play that answered LATER.
		kit["FACEBOOK_USER"] = "kit";
		string output = HostRun.Run(kit, prefs, f.url, "wait 10", "alert LATER", "wait 5", "tap tweenPosition/friend", "wait 2",
			"tap FriendDialog(Clone)/visitRandomPlayer", "wait 20", "tap tweenPosition/beafriends", "wait 2", "show", "tap GCLoginDialog(Clone)/yes", "wait 20", "show", "quit");
		File.Delete(prefs);
		Assert.Contains("GCLoginDialog(Clone)", Shows(output)[0]);
		Assert.Contains("MainPageShopButton", Shows(output)[1]); // back in the player's own park, with its own buttons
		Assert.DoesNotContain("MainPageGoHomeButton", Shows(output)[1]);
		// Matches the record for dev-kit that is not marked deleted.
		lock (f.server.store) Assert.Equal("kit", f.server.store.players.Find(p => p.uiid == "dev-kit" && !p.deleted).socialId);
	}
}
