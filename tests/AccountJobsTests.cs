/*
 * Drives the account and start flows end to end: each test starts its own GameServer, runs the
 * game host through HostRun with a pipe-separated command script against a JSON prefs file, and
 * then checks three things: the host's printed output, the prefs file and the server's store.
 * xUnit builds a new instance for each test, so every test gets a fresh server and device store,
 * and Dispose removes both. Many tests run the host twice on the same prefs file. The first run
 * plays a first start that creates the player, and the second run starts again from what the first
 * left on the device and the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using DinosaurServer;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Start and account (J01–J10): version check, first play, login, device change, save, options, clock, network,
/// announcements, notifications — played in the host against the server stand-in.</summary>
public class AccountJobsTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly string url, prefs = HostRun.NewPrefs();
	/// <summary>
	/// Start gives the address that Run passes to the host unless a test names another server.
	/// </summary>
	public AccountJobsTests() { url = server.Start(); }
	public void Dispose() { server.Stop(); File.Delete(prefs); }

	const string START = "wait 10|alert LATER|wait 10";
	/// <summary>First play signed in to Facebook (the stand-in lets FACEBOOK_USER in).</summary>
	static readonly string[] FB_FIRST_PLAY = new[] { "wait 10", "alert Yes", "wait 5" }.Concat(HostRun.FIRST_PLAY.Skip(3)).ToArray();

	/// <summary>Runs the host with these settings ("NAME=VALUE", e.g. the device id) on the given device store.</summary>
	string Run(string device, string settings, string commands, string serverUrl = null)
	{
		// The settings text becomes the host's environment, for example "FACEBOOK_USER=alice
		// DEVICE_ID=devB" gives two entries, and an empty string gives none.
		var env = settings.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('=')).ToDictionary(e => e[0], e => e[1]);
		return HostRun.Run(env, device, serverUrl ?? url, commands.Split('|'));
	}

	/// <summary>
	/// This reads the whole device store; every key the game saved is a property of this object.
	/// </summary>
	static JsonObject Prefs(string file) => JsonNode.Parse(File.ReadAllText(file)).AsObject();
	/// <summary>
	/// KEY_PLAYER_DATA holds the player as a JSON string, so its value is parsed a second time.
	/// </summary>
	static JsonObject Saved(string file) => JsonNode.Parse((string)Prefs(file)["KEY_PLAYER_DATA"]).AsObject();
	/// <summary>
	/// The store is locked because the server may still be serving, and Assert.Single fails unless
	/// the server holds exactly one player.
	/// </summary>
	Player OnServer() { lock (server.store) return Assert.Single(server.store.players); }

	[Fact]
	public void J01_StartChecksTheVersionAndAnOptionalUpdateMayWait()
	{
		string output = Run(prefs, "APP_VERSION=3.1.0", "wait 10|show|alert LATER|wait 15|show|quit");
		// The host echoes each command after "> ", so the text before the echoed alert LATER is
		// what showed while the update alert was up; the SDK_CONFIRM ward after it shows the start
		// went on past the optional update.
		string before = output.Substring(0, output.IndexOf("> alert LATER"));
		Assert.Contains("[alert] UpdateTitle: UpdateWord [Update] [LATER]", before);
		Assert.Contains("progressBar", before);
		Assert.DoesNotContain("PrologueDialog", before);
		Assert.Contains("ward \"SDK_CONFIRM\"", output.Substring(before.Length));
	}

	[Fact]
	public void J01_ForcedUpdateSendsThePlayerToTheStoreAndQuits()
	{
		string output = Run(prefs, "APP_VERSION=2.9.0", "wait 10|show|alert OK|wait 5|show");
		Assert.Contains("[alert] ForcedUpdateTitle: ForcedUpdateWord [OK]", output);
		// The host stops after the OK, so the following wait and show are never echoed.
		Assert.EndsWith("> alert OK", output.Trim());
	}

	[Fact]
	public void J02_AnEmptyNameBecomesADinosaurNameAndTheTutorialBegins()
	{
		string output = Run(prefs, "", "wait 10|alert LATER|wait 2|tap PrologueDialog(Clone)/NEXT|wait 1|tap keyBoard/_alphabetType/done|wait 2"
			+ "|tap PrologueDialog(Clone)/YES|wait 1|tap PrologueDialog(Clone)/OK|wait 20|show|quit");
		// The chosen name must be one of the master's masterNameList names, since nothing was
		// typed before done.
		var names = server.master["master"]["masterNameList"].Select(n => (string)n["name"]);
		Assert.Contains(OnServer().Name, names);
		Assert.Contains("ward \"TutorialWard_0_0\"", output);
		Assert.Contains("KEY_NEST_DATA_LISTS_3", Prefs(prefs).Select(kv => kv.Key));
		// the GCM sender id is a placeholder: registration cannot succeed, so no push token is ever sent
		Assert.Null(OnServer().pushToken);
	}

	[Fact]
	public void J03_ReturningPlayerLogsInByDeviceAndTheParkComesFromTheDevice()
	{
		Run(prefs, "", string.Join("|", HostRun.FIRST_PLAY) + "|quit");
		// Raising tutorialClearId on the device store lets the second start skip the prologue; the
		// statusInfo values are then looked for in the labels and on the server.
		HostRun.SetPlayerField(prefs, "tutorialClearId", 20);
		HostRun.SetPlayerField(prefs, "statusInfo", JsonNode.Parse("{\"jewels\":12345,\"coins\":[700,0,0],\"foods\":[80,0,0]}"));
		string output = Run(prefs, "", START + "|show|quit");
		Assert.Contains("_jewelLabel \"12,345\"", output);
		Assert.Contains("_coinLabel \"700\"", output);
		Assert.DoesNotContain("PrologueDialog", output);
		// The server's copy now holds the device's 12345 jewels, so the second start sent the
		// device's park up.
		Assert.Equal(12345, (int)OnServer().status["statusInfo"]["jewels"]);
	}

	[Fact]
	public void J03_AReturningPlayerLoadsFromAMasterWithSpecialExpansionsForTwoErasOnly()
	{
		((JArray)server.master["master"]["masterExpandSpecial"]).RemoveAt(2);
		Run(prefs, "", string.Join("|", HostRun.FIRST_PLAY) + "|quit");
		string output = Run(prefs, "", START + "|show|quit");
		Assert.Contains("StageDirector", output);
	}

	[Fact]
	public void J03_AFacebookBoundSaveWithNobodySigningInStopsAtTheSignInError()
	{
		Run(prefs, "FACEBOOK_USER=alice", string.Join("|", FB_FIRST_PLAY) + "|quit");
		// the title comes to the game's own answer for a bound save that nobody signs in to, and stays there
		string output = Run(prefs, "", "wait 25|show|quit");
		Assert.Contains("ward \"SDK_ERROR\"", output);
	}

	[Fact]
	public void J04_ANewDevicePullsTheParkMigratesItAndAnInterruptedTransferGoesOn()
	{
		Run(prefs, "FACEBOOK_USER=alice DEVICE_ID=devA", string.Join("|", FB_FIRST_PLAY) + "|quit");
		lock (server.store)
		{
			// an old save: in the Cretaceous before it was released, collections shorter than the master, other jewels
			JObject st = OnServer().status;
			st["versionCode"] = 1;
			st["nowEraId"] = 3;
			st["dinosaurCollections"] = new JArray(1, 0);
			st["statusInfo"]["jewels"] = 4242;
		}
		// A second, empty device store is used for the device change; it is deleted in the finally
		// block whatever the asserts do.
		string device = HostRun.NewPrefs();
		try
		{
			// the sign-in screen gave the app back to a device with no account of its own: the title asks to take the account's data
			string output = Run(device, "FACEBOOK_USER=alice DEVICE_ID=devB", "wait 10|alert Yes|wait 10|tap PrologueDialog(Clone)/YES|wait 30|show|quit");
			Assert.Contains("_jewelLabel \"4,242\"", output);
			JsonObject player = Saved(device);
			// Each of these values differs from the old save written above: versionCode 1 becomes
			// 2, and the collections grow to the master's dinosaur count, while the 4242 jewels
			// come through unchanged.
			Assert.Equal(2, (int)player["versionCode"]);
			Assert.Equal(60000, (int)player["statusInfo"]["coins"][2]);
			Assert.Equal(server.master["master"]["masterDinosaurInfo"].Count(), player["dinosaurCollections"].AsArray().Count);
			// TRANSFER_PROGRESS back at 0 marks a transfer that ran to its end.
			Assert.Equal(0, (int)Prefs(device)["TRANSFER_PROGRESS"]);

			// stopped after the Jurassic: the next start takes up the Cretaceous only, keeping the player already on the device
			JsonObject p = Prefs(device);
			p["TRANSFER_PROGRESS"] = 3;
			p["TRANSFER_PLAYER_NO"] = OnServer().id;
			p.Remove("KEY_NEST_DATA_LISTS_3");
			// The replace works on the player JSON as text, so it only matches "jewels":4242
			// written with no space; without a match the jewels stay 4242 and the 777 check below
			// fails.
			p["KEY_PLAYER_DATA"] = p["KEY_PLAYER_DATA"].ToString().Replace("\"jewels\":4242", "\"jewels\":777");
			File.WriteAllText(device, p.ToJsonString());
			output = Run(device, "FACEBOOK_USER=alice DEVICE_ID=devB", "wait 40|show|quit");
			// Seeing 777 rather than the server's 4242 shows the resumed transfer kept the player
			// already on the device.
			Assert.Contains("_jewelLabel \"777\"", output);
			// The nest list removed above is back, so the resumed transfer fetched the Cretaceous
			// part.
			Assert.Contains("KEY_NEST_DATA_LISTS_3", Prefs(device).Select(kv => kv.Key));
			Assert.Equal(0, (int)Prefs(device)["TRANSFER_PROGRESS"]);
		}
		finally { File.Delete(device); }
	}

	[Fact]
	public void J04_AStalledTransferKeepsShowingTheTransferTip()
	{
		// the player signed in elsewhere but never saved: the transfer stops at the database error
		lock (server.store) server.store.players.Add(new Player { id = 1, uiid = "devA", socialId = "carol", nickName = "carol" });
		string output = Run(prefs, "FACEBOOK_USER=carol", "wait 10|alert Yes|wait 10|tap PrologueDialog(Clone)/YES|wait 60|show");
		Assert.Contains("[alert] DBErrorTItle: DBErrorWord [OK]", output);
		Assert.Contains("tips \"TRANSFER_TIPS_WORD\"", output);
	}

	[Fact]
	public void J05_PauseSavesToDeviceAndServerAndResumeLogsInAgain()
	{
		Run(prefs, "", string.Join("|", HostRun.FIRST_PLAY) + "|pause|wait 5|resume|wait 15");
		Player player = OnServer();
		lock (server.store)
		{
			Assert.Equal("Rex", (string)player.status["playerName"]);
			// One measure is recorded for the pause.
			Assert.Single(server.store.measures);
			Assert.True(player.active);
		}
		JsonObject saved = Saved(prefs);
		// The server and the device hold the same first lastPlayTime entry, and that entry differs
		// from the second one.
		Assert.Equal((string)player.status["lastPlayTime"][0], (string)saved["lastPlayTime"][0]);
		Assert.NotEqual((string)saved["lastPlayTime"][1], (string)saved["lastPlayTime"][0]);
	}

	[Fact]
	public void J06_OptionsSwitchMusicSoundAndNotificationsAndLogoutUploadsThenSaysFinished()
	{
		Run(prefs, "FACEBOOK_USER=bob", string.Join("|", FB_FIRST_PLAY) + "|quit");
		HostRun.SetPlayerField(prefs, "tutorialClearId", 20);
		string output = Run(prefs, "FACEBOOK_USER=bob", "wait 20|tap NoneSelection(Clone)/tweenPosition/option|wait 1"
			+ "|tap OptionDialog(Clone)/Music|tap OptionDialog(Clone)/Sound effect|tap OptionDialog(Clone)/Eggs|show"
			+ "|tap OptionDialog(Clone)/logoutRoot/logout|wait 1|tap LogoutDialog(Clone)/yes|wait 10|show|pause|show");
		Assert.Contains("BGMObject (muted playing bgm_era1)", output);
		Assert.Contains("_title \"Finish\"", output);
		// After pause the host stops echoing, so the final show does not appear.
		Assert.EndsWith("> pause", output.Trim());
		JsonObject device = Prefs(prefs);
		Assert.Equal(0, (int)device["SE_ENABLED"]);
		Player player = OnServer();
		lock (server.store)
		{
			Assert.Equal(0, (int)player.status["playerNotification"]["eggs"]);
			// Logout adds a second measure on top of the one from the first run, and leaves the
			// player inactive.
			Assert.Equal(2, server.store.measures.Count);
			Assert.False(player.active);
		}
	}

	[Fact]
	public void J07_TheServerClockStartsTheLimitedGoalsAndDatesTheSave()
	{
		// The first goal of the first masterGoal entry is made a limited goal lasting 3600 before
		// the first play.
		JObject goal = (JObject)server.master["master"]["masterGoal"][0]["items"][0];
		goal["limitGoal"] = 1;
		goal["limitGoalTime"] = 3600;
		Run(prefs, "", string.Join("|", HostRun.FIRST_PLAY) + "|wait 20|quit");
		JsonObject saved = Saved(prefs);
		Assert.True((int)saved["playerGoals"][51]["items"][0]["count"] > 0);   // the total play-time goal counts on a normal start
		foreach (JsonNode time in new[] { saved["playerGoals"][0]["items"][0]["viewTime"], saved["lastPlayTime"][0] })
			Assert.InRange(DateTime.Parse((string)time, System.Globalization.CultureInfo.InvariantCulture), DateTime.UtcNow.AddMinutes(-2), DateTime.UtcNow.AddMinutes(2));
		// This is DateTime.MinValue written with the invariant culture: the second goal's viewTime
		// was never set.
		Assert.Equal("01/01/0001 00:00:00", (string)saved["playerGoals"][1]["items"][0]["viewTime"]);
	}

	[Fact]
	public void J08_WithTheServerDownTheStartAsksToTryAgain()
	{
		// The server is stopped before the host ever runs, so every request fails.
		server.Stop();
		string output = Run(prefs, "", "wait 10|show|alert TryAgain|wait 5|show");
		// Splitting on the alert text gives one more part than it has occurrences, so 2 means the
		// alert showed at both shows and was asked again after TryAgain.
		Assert.Equal(2, output.Split("[alert] NetworkTitle: NetworkWord [TryAgain]").Length - 1);
		Assert.DoesNotContain("PrologueDialog", output);
	}

	[Fact]
	public void J08_APlayerTheServerDoesNotKnowStopsAtTheDatabaseError()
	{
		Run(prefs, "", string.Join("|", HostRun.FIRST_PLAY) + "|quit");
		// A fresh server holds no players, so the device's saved player is unknown to it.
		var other = new GameServer();
		try
		{
			string output = Run(prefs, "", START + "|wait 20|show|alert OK|wait 5|show", other.Start());
			Assert.Contains("[alert] DBErrorTItle: DBErrorWord [OK]", output);
			Assert.DoesNotContain("MainGUICamera", output);
			// Only the text after the last show is checked, where the start still stands on the
			// tips screen.
			Assert.Contains("TipsGUI", output.Substring(output.LastIndexOf("> show")));
		}
		finally { other.Stop(); }
	}

	[Fact]
	public void J09_TheServersAnnouncementsForThisEraShowOnTheMainScreen()
	{
		JArray announcements = (JArray)server.master["master"]["masterAnnouncement"];
		// JObject.Parse accepts these unquoted names and single quotes. Of the three entries, only
		// id 2 has eraId 1 and visible 1; it is appended to the existing text after a newline.
		announcements.Add(JObject.Parse("{id:2,eraId:1,visible:1,announce:'Triassic sale'}"));
		announcements.Add(JObject.Parse("{id:3,eraId:2,visible:1,announce:'Jurassic sale'}"));
		announcements.Add(JObject.Parse("{id:4,eraId:1,visible:0,announce:'Hidden'}"));
		string output = Run(prefs, "", string.Join("|", HostRun.FIRST_PLAY) + "|show|quit");
		Assert.Contains("_announceLabel \"Welcome to the dinosaur park! Gifts from friends arrive every day.\\nTriassic sale\"", output);
	}

	/// <summary>A habitat bought in the shop schedules its "finished" notification and its finishing cancels it by its key; with the
	/// habitats switch turned off in the options the next habitat schedules none.</summary>
	[Fact]
	public void J10_LocalNotificationsFollowTheOptionsAndAreCancelledByTheirKey()
	{
		Run(prefs, "", string.Join("|", HostRun.FIRST_PLAY) + "|quit");
		HostRun.SetPlayerField(prefs, "tutorialClearId", 20);
		// Splitting at "> show" puts the output of the first, second and third show in shown[1],
		// shown[2] and shown[3].
		string[] shown = Run(prefs, "", string.Join("|", ParkFixture.START.Concat(ParkFixture.Buy("Habitats", 0, 0))) + "|show|wait 70|show"
			+ "|tap MapCollider|wait 2|tap NoneSelection(Clone)/tweenPosition/option|wait 1|tap OptionDialog(Clone)/Habitats|tap OptionDialog(Clone)/CloseDialog|wait 2|"
			+ string.Join("|", ParkFixture.Buy("Habitats", 0, 576)) + "|show|quit").Split("> show");
		Assert.Matches(@"\[notification\] \d+ in 60s: HabitatNotificationText", shown[1]);
		// After the 70-unit wait the habitat has finished, so its notification is no longer
		// listed.
		Assert.DoesNotContain("[notification]", shown[2]);
		// Two habitat bases stand, but with the habitats switch off the second bought none.
		Assert.Equal(2, shown[3].Split("HabitatBase(Clone) @").Length - 1);
		Assert.DoesNotContain("[notification]", shown[3]);
		// Exactly one NotifiCationKey; entry stays on the device, and its value is 0.
		Assert.Equal(0, (int)Assert.Single(Prefs(prefs), kv => kv.Key.StartsWith("NotifiCationKey;")).Value);
	}
}
