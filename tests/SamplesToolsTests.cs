using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>J45–J46: the sample scripts and developer tools, each spawned in the host as a scene would hold it, its
/// OnGUI buttons pressed with `gui`; read from what they draw, print, write to the device or send to the server.</summary>
public class SamplesToolsTests
{
	/// <summary>Runs the commands (then quit) against a server stand-in prepared by the test; returns the output.</summary>
	static string Run(DinosaurServer.GameServer server, string prefs, params string[] commands)
	{
		// With no server the url is null.
		string url = server?.Start();
		try { return HostRun.Run(prefs, url, commands.Append("quit").ToArray()); }
		finally { server?.Stop(); }
	}

	[Fact]
	public void MapDataMakerObjectPositionMakerNyDebugDebugPlayModeAndAndroidBindSample()
	{
		// A unique name keeps runs from clashing over the input or the mask file written next to
		// it.
		string csv = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid().ToString("N") + ".csv"), prefs = HostRun.NewPrefs();
		// '1' marks a cell where objects may stand; an empty cell, or any other mark, is closed (trailing empty cell kept)
		File.WriteAllText(csv, ",,1,1,\n,1,1,0,1\n");
		try
		{
			string output = Run(null, prefs, $"spawn MapDataMaker filename={csv}", "gui OutputTextData",
				"spawn ObjectPositionMaker objectPos=3,0,4 mapScale=48,0,48 objectScale=2", "gui calc2DPos", "gui Calc3DPos",
				"spawn NyDebug", "spawn DebugPlayMode", "spawn AndroidBindSample key=k1 second=60", "gui UnitySetLocalNotification", "wait 1", "show",
				"gui UnityCancelLocalNotification", "show");
			// The mask flips the marks, so a closed cell is 1 and an open one 0. The row ",,1,1,"
			// gives 11001, and ",1,1,0,1" gives 10010, where the 0 mark counts as closed.
			Assert.Equal("\"11001\\n\" + \n\"10010\\n\" + \n", File.ReadAllText(csv + " maskdata.txt"));
			// a 2-cell object on the 48x48 map turned 45°: position (3,0,4) to its grid cell, and grid cell (3,4) to its position
			Assert.Contains("> gui calc2DPos\n(24.0, 0.0, 28.0)\n> gui Calc3DPos\n(0.7, 0.0, -27.6)\n", output);
			string[] shows = output.Split("> show");
			// Precision 1 compares to one decimal place, so the frame rate may be rounded in what
			// is drawn.
			Assert.Equal(1 / GameHost.FRAME, float.Parse(Regex.Match(shows[1], @"\[gui\] ([\d.]+)\n").Groups[1].Value, CultureInfo.InvariantCulture), 1); // frames a second
			Assert.DoesNotContain("DebugPlayMode", shows[1]);
			Assert.Contains("[device notification] k1 in 60s: oreha zyaiann", shows[1]);
			// After the cancel, the second screen must show no pending notification.
			Assert.DoesNotContain("[device notification]", shows[2]);
		}
		finally { File.Delete(csv); File.Delete(csv + " maskdata.txt"); File.Delete(prefs); }
	}

	[Fact]
	public void ClockIosLinqInstantiateResourceAndBreedSamplesRunWithoutFault()
	{
		string prefs = HostRun.NewPrefs();
		try
		{
			string output = Run(null, prefs, "spawn DinoDataTimeSample", "spawn IosBindSample key=i1", "spawn LINQSample", "spawn InstantiateResourceSample",
				"spawn BreedSample", "wait 3", "gui GetDinosaurUtcTime", "gui UnitySetLocalNotification",
				"gui DinosaurBreed", "gui DinosaurExploreCamp", "gui DinosaurExploreCamp succession", "gui selectDinosaur", "show");
			// the clock of the server, not the year-2000 default before it is known
			DateTime pst = DateTime.Parse(Regex.Match(output, @"\[gui\] pst time:(.+)\n").Groups[1].Value, CultureInfo.InvariantCulture);
			// Five minutes either way allows for the run time while still ruling out the year-2000
			// default.
			Assert.InRange(pst, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5));
			Assert.Contains("[gui] device-0001", output);
			Assert.Contains("[device notification] i1 in 10s: oreha zyaiann", output);
			Assert.Contains("LINQSample\nInstantiateResourceSample\nBreedSample\n", output);
			// 100 breeds and 100 explorations over the master data, none failing (a result 0 would index -1)
			Assert.DoesNotContain("Exception", output);
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void LoginSampleRegistersAttachesTheSocialIdAndUploadsItsAnalyticsAtLogout()
	{
		var server = new DinosaurServer.GameServer();
		string prefs = HostRun.NewPrefs();
		try
		{
			string output = Run(server, prefs, "spawn LoginSample", "wait 2", "gui AuthenticationUIID regist", "wait 1",
				"gui AuthenticationPlayerId regist", "wait 1", "gui logout", "wait 1");
			Assert.DoesNotContain("no receiver", output);
			var player = Assert.Single(server.store.players);
			Assert.Equal(("uiid_1", "nickname_1123", "gamecenterId_719", false), (player.uiid, player.nickName, player.socialId, player.active));
			// The fresh server numbers its first player 1, the one the sample registered.
			JObject upload = server.store.measures.Single(m => (int)m["playerId"] == 1)["datas"].Value<JObject>();
			Assert.Equal(new[] { 1000, 1001, 1002 }, upload["memberShipStMeasureInTotal"]["coins"].Values<int>());
			Assert.Equal(25, upload["effectMeasureCoinJewels"].Count());
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void DataSaveReadFriendAndJsonSamplesSaveToTheDeviceAndServerAndAskForAFriend()
	{
		var server = new DinosaurServer.GameServer();
		// Two prepared players, numbered 1 and 2, so the petition checked below runs from player 1
		// to player 2.
		server.store.ByDevice("uiid_1", "me", true, 1, "US");
		server.store.BySocial("playerId_1", "uiid_2", "sampleuser", true, true, false, 1, "US");
		string prefs = HostRun.NewPrefs();
		try
		{
			string output = Run(server, prefs, "spawn DataSaveReadSample", "wait 2", "gui game init", "wait 3",
				"gui DinosaurPlayerStatusDataSaveToDevice", "gui ServerSend", "wait 1",
				"spawn FriendSample", "gui SetFriendPetition", "wait 1",
				"spawn JsonSampe", "gui SetPlayerData", "wait 1", "gui SaveGameData");
			Assert.DoesNotContain("Exception", output);
			JObject device = JObject.Parse(File.ReadAllText(prefs));
			Assert.Equal("playName", (string)JObject.Parse((string)device["KEY_PLAYER_DATA"])["playerName"]);
			Assert.Contains("\"posX\":1.2", (string)device["KEY_SUMMONER_OBJECT_DATA_LISTS_1"]);
			var me = server.store.players[0];
			Assert.Equal("playName", me.Name);
			Assert.Equal(1.2f, (float)me.maps[1]["SummonerObjectData"][0]["posX"]);
			Assert.True(server.store.petitions.ContainsKey((1, 2)));
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void FacebookSamplesGetNoFriendListWithoutTheGraphApi()
	{
		string prefs = HostRun.NewPrefs();
		try
		{
			// graph.facebook.com is outside this machine: the request reaches only the server stand-in, whose answer is no
			// Graph friend list, so FacebookTest.data stays empty and ImageDownloadTest's loop has nothing to show
			string output = Run(null, prefs, "spawn ImageDownloadTest", "gui GetList", "wait 2", "gui Start Roop", "wait 2");
			// Both exceptions are expected here; the test asserts that they appear.
			Assert.Contains("JsonReaderException", output);
			Assert.Contains("NullReferenceException", output);
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void CMapMakerWithServerBuildsTheSavedObjectsOnTheMap()
	{
		var server = new DinosaurServer.GameServer();
		string prefs = HostRun.NewPrefs();
		try
		{
			// The park is the part after the last show, once the first play has saved its map to
			// the server.
			string park = Run(server, prefs, HostRun.FIRST_PLAY.Append("show").ToArray()).Split("> show").Last();
			JObject map = server.store.players[0].maps[1];
			// Every saved list counts its entries, except dinosaurData.
			int saved = map.Properties().Sum(p => p.Name == "dinosaurData" ? 0 : p.Value.Count());
			Assert.NotEqual(0, saved);
			// each saved building or obstacle stands under the StageDirector with its graphics
			Assert.Equal(saved, Regex.Matches(park, @"\n    \w+ @[-\d.,]+\n      GraphicRoot\n(        .*\n)*?        graphics\n").Count);
		}
		finally { File.Delete(prefs); }
	}
}
