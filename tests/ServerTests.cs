/*
 * Runs the game's server jobs from DApiAccess and GameAuthentication end to end against an
 * in-process GameServer, stepping the engine by hand. GameApi keeps one shared server, started on
 * first use, and points WWW at it through the WWW_REDIRECT environment variable. Fresh gives each
 * test a reset engine and a new PlayerPrefs file; xUnit runs it in the ServerTests constructor
 * before every test. Call puts the access script beside an ApiReceiver, routes the job's
 * SendMessage answer to Receive, and steps the loop until that answer arrives. Tests then check
 * the returned codes, the static DApiReceiverData fields the jobs fill, and the server's store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DinosaurLib;
using DinosaurServer;
using UnityEngine;
using Xunit;
using Auth = DinosaurLib.GameAuthentication.DinosaurApiAuthenticationResult;

/// <summary>Takes what DApiAccess/GameAuthentication send back by SendMessage(receiveMethod, result).</summary>
public class ApiReceiver : MonoBehaviour
{
	/// <summary>
	/// Stays null until the first answer arrives; Call waits on exactly this, so a job that never
	/// sends anything ends in the failing assert in Until.
	/// </summary>
	public object result;
	void Receive(object r) { result = r; }
}

/// <summary>In-process game: a fresh engine and device store, WWW to one in-process server, jobs run as the game runs them.</summary>
public static class GameApi
{
	/// <summary>
	/// One server for the whole run, started lazily by Server; GameApi never stops it.
	/// </summary>
	static GameServer server;
	/// <summary>
	/// url is the shared server's address; prefs is the current temporary device file, deleted by
	/// the next Fresh.
	/// </summary>
	static string url, prefs;

	public static GameServer Server { get { if (server == null) { server = new GameServer(); url = server.Start(); } return server; } }

	public static void Fresh()
	{
		EngineHost.Reset();
		// Reading Server starts the server if needed, so url is set before the redirect below uses
		// it.
		_ = Server;
		// Tests that start their own server overwrite this variable; the next Fresh points WWW
		// back at the shared server.
		Environment.SetEnvironmentVariable("WWW_REDIRECT", url);
		if (prefs != null) File.Delete(prefs);
		// A new file name for each test means no device data carries over from an earlier test.
		PlayerPrefs.filePath = prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	}

	/// <summary>Steps the player loop until done (network answers come on other threads).</summary>
	public static void Until(Func<bool> done)
	{
		// At most 4000 steps of 0.05 s game time, which is 200 s in all, with a 1 ms sleep each so
		// the threads delivering answers can run; the assert fails if done is still false.
		for (int i = 0; i < 4000 && !done(); i++) { EngineHost.Step(0.05f); Thread.Sleep(1); }
		Assert.True(done());
	}

	/// <summary>Starts the job on a new object carrying the access script and waits for what it sends back.</summary>
	public static object Call<A>(Func<A, IEnumerator> job) where A : DApiAccess
	{
		GameObject go = new GameObject("ApiReceiver");
		ApiReceiver receiver = go.AddComponent<ApiReceiver>();
		// The access script sits on the receiver's object, so SetSendMsg can reach Receive there
		// by name.
		A access = go.AddComponent<A>();
		access.SetSendMsg(go, "Receive");
		// The coroutine runs on the receiver, so the job only advances while Until steps the
		// engine.
		receiver.StartCoroutine(job(access));
		Until(() => receiver.result != null);
		return receiver.result;
	}
	/// <summary>
	/// Typed shortcuts: DApiAccess jobs answer with a DApiAccessResult, GameAuthentication jobs
	/// with the authentication result; any other answer type throws on the cast.
	/// </summary>
	public static DApiAccessResult Call(Func<DApiAccess, IEnumerator> job) => (DApiAccessResult)Call<DApiAccess>(job);
	public static Auth Login(Func<GameAuthentication, IEnumerator> job) => (Auth)Call<GameAuthentication>(job);

	/// <summary>All master data, as the loading screen gets it.</summary>
	public static void Master() => Assert.Equal(DApiAccessResult.EnumResult.RECEV_OK, Call(a => a.GetAllMasterData(1)).code);

	/// <summary>A new player registered by device id; returns the player number.</summary>
	public static int Register(string name, string uiid = null) => Login(a => a.AuthenticationUIID(uiid ?? Guid.NewGuid().ToString("N"), name, true)).dinosaurApiId;

	/// <summary>A new player's data as the loading screen makes it (TipsGUI.InitData: DinoDataInit.PlayerDataInit).</summary>
	public static void FirstPlayerData()
	{
		GameObject go = new GameObject("TipsGUI");
		bool done = false;
		// Nothing is routed to a receiver here; done is set by Then once PlayerDataInit's
		// enumerator has run to its end.
		go.AddComponent<ApiReceiver>().StartCoroutine(Then(go.AddComponent<DinoDataInit>().PlayerDataInit(1, "rex", 0), () => done = true));
		Until(() => done);
	}
	/// <summary>
	/// Yielding the inner enumerator makes the coroutine wait for it to finish before after runs.
	/// </summary>
	static IEnumerator Then(IEnumerator job, Action after) { yield return job; after(); }

	/// <summary>
	/// Reads the shared player list under a lock on the store, since the server answers on other
	/// threads.
	/// </summary>
	public static Player Stored(int id) { lock (Server.store) return Server.store.players.Find(p => p.id == id); }
}

/// <summary>Each job that talks to the server, from DApiAccess/GameAuthentication to the in-process server stand-in.</summary>
public class ServerTests
{
	const DApiAccessResult.EnumResult OK = DApiAccessResult.EnumResult.RECEV_OK;

	public ServerTests() => GameApi.Fresh();

	[Fact]
	public void VersionCheckGivesTheServersVersions()
	{
		DApiAccessResult r = GameApi.Call(a => a.GetDinosaurApiVersion());
		Assert.Equal(OK, r.code);
		Assert.Equal((string)GameApi.Server.master["apiVersion"]["dinosaurVersion"], ((DinosaurApiVersion)r.apiObjData).dinosaurVersion);
	}

	[Fact]
	public void ServerClockSetsTheGameTime()
	{
		// DinoDateTime fetches the clock on its own; the test polls its static getFlag, then
		// requires game time within 10 seconds of UTC.
		new GameObject("DinoDateTimeReceiver").AddComponent<DinoDateTime>();
		GameApi.Until(() => DinoDateTime.getFlag);
		Assert.InRange((DinoDateTime.GetDinosaurPstTime() - DateTime.UtcNow).TotalSeconds, -10, 10);
	}

	[Fact]
	public void AllMasterDataAndAnnouncementsFillTheReceiverData()
	{
		GameApi.Master();
		var master = GameApi.Server.master["master"];
		Assert.Equal(master["masterDinosaurInfo"].Count(), DApiReceiverData.dinosaurMasters.Length);
		Assert.Equal(master["masterGoal"].Count(), DApiReceiverData.masterGoals.Length);
		Assert.Equal((int)master["masterPlayerLvUpTotalExp"].Last["nesExp"], DApiReceiverData.masterPlayerLvUpTotalExpeLists.Last().nesExp);

		// Clearing the list first means a single announcement afterwards can only have come from
		// this call.
		DApiReceiverData.masterAnnouncements = null;
		DApiReceiverData.playerData = new PlayerData { nowEraId = 2 };
		Assert.Equal(OK, GameApi.Call(a => a.GetMasterAnnouncement()).code);
		Assert.Equal((string)master["masterAnnouncement"][0]["announce"], Assert.Single(DApiReceiverData.masterAnnouncements).announce);
	}

	[Fact]
	public void RegisterByDeviceIdThenLoginFindsThePlayer()
	{
		string uiid = Guid.NewGuid().ToString("N");
		// Passing a name and true registers a player; the overload with only the device id logs
		// in.
		Auth registered = GameApi.Login(a => a.AuthenticationUIID(uiid, "rex", true));
		Auth login = GameApi.Login(a => a.AuthenticationUIID(uiid));
		Assert.Equal(OK, login.msg.code);
		Assert.NotEqual(0, registered.dinosaurApiId);
		Assert.Equal(registered.dinosaurApiId, login.dinosaurApiId);
		Assert.Equal(GameAuthentication.LOGIN_STATUS_NORMAL, login.status);
	}

	[Fact]
	public void SocialIdAttachesToTheDevicePlayerAndTheDuplicateIsDeleted()
	{
		// The social id is built from a fresh device id, so it cannot clash with players left in
		// the shared server by other tests.
		string uiid = Guid.NewGuid().ToString("N"), social = "fb:" + uiid;
		int devicePlayer = GameApi.Register("rex", uiid);
		// A second player is registered under the social id on the same device; the check login
		// must return this one, not the device player.
		int socialPlayer = GameApi.Login(a => a.AuthenticationPlayerId(social, uiid, "rex", true, true)).dinosaurApiId;
		Auth check = GameApi.Login(a => a.AuthenticationPlayerId(social, uiid, true));
		Assert.Equal(socialPlayer, check.dinosaurApiId);
		Assert.Equal(GameAuthentication.LOGIN_STATUS_NORMAL, check.status);

		GameObject go = new GameObject("AccountManager");
		// The job has no SetSendMsg target, so the test polls the stored device player's deleted
		// flag instead of waiting for an answer.
		go.AddComponent<ApiReceiver>().StartCoroutine(go.AddComponent<GameAuthentication>().DelDuplePlayerInfo(social, uiid));
		GameApi.Until(() => GameApi.Stored(devicePlayer).deleted);
		Assert.False(GameApi.Stored(socialPlayer).deleted);
	}

	[Fact]
	public void LogoutUploadsTheAnalyticsAndClearsThem()
	{
		string uiid = Guid.NewGuid().ToString("N");
		int id = GameApi.Register("rex", uiid);
		// Empties the local analytics, so the upload holds only the billing added next, with item
		// master id 9.
		EffectMeasureData.dinosaurClear();
		EffectMeasureManager.AddBillingData(9, 10, 1);
		// Logout runs through Call<GameAuthentication>, but its answer is cast to
		// DApiAccessResult.
		Assert.Equal(OK, ((DApiAccessResult)GameApi.Call<GameAuthentication>(a => a.Logout(id, uiid))).code);
		lock (GameApi.Server.store)
			Assert.Equal(9, (int)GameApi.Server.store.measures.Last(m => (int)m["playerId"] == id)["datas"]["effectMeasureBillings"].Single()["itemMstId"]);
		Assert.Empty(EffectMeasureData.effectMeasureBillings);
	}

	[Fact]
	public void SavedPlayerDataLoadsBack()
	{
		int id = GameApi.Register("rex");
		// The date serves as the dinosaur's number, tying the dinosaur below to the habitat's
		// dinosaurNo list.
		var habitat = new HabitatData { no = 1, masterId = 1, posX = 1.5, status = 2, dinosaurNo = new List<DateTime> { new DateTime(2014, 5, 6, 7, 8, 9) } };
		// A non-ASCII name checks that the text survives the save and the load.
		var player = new PlayerData { playerNo = id, nowEraId = 2, playerName = "ティラノ", totalExp = 123, statusInfo = new PlayerStatusInfo { jewels = 7, coins = new long[] { 1, 2, 3 }, foods = new long[3] } };
		var send = new SendPlayerData();
		// Init takes every map list; lists sent empty must come back empty, as nestDataLists is
		// checked below.
		send.Init(player, new List<DinosaurData> { new DinosaurData { no = habitat.dinosaurNo[0], dinosaurMasId = 3, habitatNo = 1 } }, new List<HabitatData> { habitat }, new List<DecorationData>(),
			new List<NestData>(), new List<LabData>(), new List<ExploreCampData>(), new List<FoodHouseData>(), new List<ObstacleData>(), new List<CoinPotData>(),
			new List<JewelMineData>(), new List<StorageData>(), new List<SummonerObjectData>());
		// Saved under era 2, the same era GetMapAllLists reads back.
		Assert.Equal(OK, GameApi.Call(a => a.SetPlayerData(id, 2, send)).code);

		Assert.Equal(OK, GameApi.Call(a => a.GetPlayerStatusData(id, false)).code);
		Assert.Equal("ティラノ", DApiReceiverData.playerData.playerName);
		Assert.Equal(new long[] { 1, 2, 3 }, DApiReceiverData.playerData.statusInfo.coins);
		Assert.Equal(OK, GameApi.Call(a => a.GetMapAllLists(id, 2)).code);
		Assert.Equal(habitat.dinosaurNo, Assert.Single(DApiReceiverData.habitatDataLists).dinosaurNo);
		Assert.Equal(3, Assert.Single(DApiReceiverData.dinosaurDatas).dinosaurMasId);
		Assert.Empty(DApiReceiverData.nestDataLists);
	}

	[Fact]
	public void FirstPlayInitMapIsTheErasFirstMap()
	{
		// Era 2's first map must match the server's initMap entry "2": the same obstacle master
		// ids in order and the same number of nests.
		DApiAccessResult r = GameApi.Call(a => a.GetAllMasterInitMapInfo(2));
		var init = GameApi.Server.master["initMap"]["2"];
		var map = (PlayerMapUnifyInfo)r.apiObjData;
		Assert.Equal(init["mapObstacleData"].Select(o => (int)o["masterId"]), map.obstacleDataLists.Select(o => o.masterId));
		Assert.Equal(init["mapNestData"].Count(), map.nestDataLists.Count);
	}

	[Fact]
	public void FacebookFriendsBecomeFriendsAndAreListed()
	{
		int me = GameApi.Register("rex");
		string social = "fb:" + Guid.NewGuid().ToString("N");
		// A friend registered under a new social id; SetPlayerFriendLists then links me to whoever
		// holds that id.
		int friend = GameApi.Login(a => a.AuthenticationPlayerId(social, Guid.NewGuid().ToString("N"), "anky", true, true)).dinosaurApiId;
		Assert.Equal(OK, GameApi.Call(a => a.SetPlayerFriendLists(me, new List<string> { social })).code);
		DApiAccessResult r = GameApi.Call(a => a.GetPlayerFriendLists(me));
		PlayerFriendData f = Assert.Single((List<PlayerFriendData>)r.apiObjData);
		Assert.Equal(friend, f.friendId);
		Assert.Equal(social, f.friendPlayerId);
		// Same instance: the job keeps the very list it returns in
		// DApiReceiverData.playerFriendDatas.
		Assert.Same(r.apiObjData, DApiReceiverData.playerFriendDatas);
	}

	[Fact]
	public void SearchPetitionAndConfirmMakeFriends()
	{
		// A random suffix keeps the name unique on the shared server, so the search finds exactly
		// one player.
		string name = "stego" + Guid.NewGuid().ToString("N").Substring(0, 6);
		int me = GameApi.Register("rex"), other = GameApi.Register(name);
		PlayerFriendData found = Assert.Single((List<PlayerFriendData>)GameApi.Call(a => a.FriendSearch(me, name)).apiObjData);
		Assert.Equal(OK, GameApi.Call(a => a.SetFriendPetition(me, found.friendPlayerId)).code);
		// The petition shows in the other player's list with status 1; after confirming, the
		// status is 2.
		Assert.Equal(1, Assert.Single((List<PlayerFriendData>)GameApi.Call(a => a.GetPlayerFriendLists(other)).apiObjData).status);

		Assert.Equal(OK, GameApi.Call(a => a.SetFriendPetitionConfirm(other, new List<string> { me.ToString() })).code);
		Assert.Equal(2, Assert.Single(DApiReceiverData.playerFriendDatas).status);
	}

	[Fact]
	public void RandomVisitNamesAnotherPlayerWithAPark()
	{
		// A server of its own, so the two players registered here are the only candidates for the
		// visit.
		var own = new GameServer();
		Environment.SetEnvironmentVariable("WWW_REDIRECT", own.Start());
		try
		{
			int me = GameApi.Register("rex"), other = GameApi.Register("anky");
			// The other player gets totalExp 50 while the call passes 40, and the answer must name
			// that player.
			own.store.players.Find(p => p.id == other).status = new Newtonsoft.Json.Linq.JObject { ["totalExp"] = 50 };
			DApiAccessResult r = GameApi.Call(a => a.GetRamdomVisitPlayerId(me, 40));
			Assert.Equal(other, ((RandomVisitData)r.apiObjData).playerId);
		}
		finally { own.Stop(); }
	}

	[Fact]
	public void SentGiftIsReceivedOnce()
	{
		string social = "fb:" + Guid.NewGuid().ToString("N");
		int me = GameApi.Login(a => a.AuthenticationPlayerId(social, Guid.NewGuid().ToString("N"), "rex", true, true)).dinosaurApiId;
		int friend = GameApi.Register("anky");
		GameApi.Call(a => a.SetPlayerFriendLists(friend, new List<string> { social }));
		Assert.Equal(OK, GameApi.Call(a => a.SetSendGift(friend, me)).code);

		// Emptied first, so the single gift afterwards comes from GetReceiveGift.
		DApiReceiverData.giftReceiveDatas = new List<GiftReceiveData>();
		Assert.Equal(OK, GameApi.Call(a => a.GetReceiveGift(me)).code);
		Assert.Equal("anky", Assert.Single(DApiReceiverData.giftReceiveDatas).friendName);
		// A second fetch must bring nothing: each sent gift is handed out once.
		GameApi.Call(a => a.GetReceiveGift(me));
		Assert.Empty(DApiReceiverData.giftReceiveDatas);
	}

	[Fact]
	public void PushTokenIsKeptForThePlayer()
	{
		int id = GameApi.Register("rex");
		// The token holds a space and +/= to show it reaches the store unchanged; no answer is
		// routed back, so the test polls pushToken.
		new GameObject("push").AddComponent<DApiAccess>().SetPushNotificationToken(id, "tok en+/=");
		GameApi.Until(() => GameApi.Stored(id).pushToken != null);
		Assert.Equal("tok en+/=", GameApi.Stored(id).pushToken);
	}

	[Fact]
	public void ServerErrorCodeTakesTheErrorPath()
	{
		// No player is registered under 987654, so the server answers with its UNKNOWN_PLAYER code
		// and the job reports a status error.
		DApiAccessResult r = GameApi.Call(a => a.GetPlayerStatusData(987654, false));
		Assert.Equal(DApiAccessResult.EnumResult.PLAYER_STATUS_INFO_RECEV_ERROR, r.code);
		Assert.Equal("DinosaurAPI error code:" + GameServer.UNKNOWN_PLAYER, r.msg);
	}

	[Fact]
	public void DroppedConnectionTakesTheErrorPath()
	{
		// Started and stopped at once, leaving an address where nothing listens, so both jobs
		// below meet a dropped connection.
		var gone = new GameServer();
		Environment.SetEnvironmentVariable("WWW_REDIRECT", gone.Start());
		gone.Stop();
		DApiAccessResult r = GameApi.Call(a => a.GetDinosaurApiVersion());
		// A failed login surfaces in msg.code of the authentication result.
		Auth login = GameApi.Login(a => a.AuthenticationUIID("any"));
		Assert.Equal(DApiAccessResult.EnumResult.DINOSAUR_API_VERSION_RECEV_ERROR, r.code);
		Assert.Equal("DinosaurAPI down", r.msg);
		Assert.Equal(DApiAccessResult.EnumResult.AUTHENTICATION_UIID_RECEV_ERROR, login.msg.code);
	}
}
