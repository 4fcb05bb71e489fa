// Stand-in for the game server's database: players (by device id and by social id), their saves per era, friends,
// petitions, gifts, push tokens and the analytics uploaded at logout, all in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DinosaurServer
{
	public class Player
	{
		public int id;
		/// <summary>Device the account is bound to; social id (Facebook) when attached.</summary>
		public string uiid, socialId, nickName, countryCode, pushToken;
		public int os;
		/// <summary>Logged in and not yet logged out; removed as a duplicate.</summary>
		public bool active, deleted;
		/// <summary>The last PlayerData saved (statusInfo), and per era the 12 lists as getAllMapData sends them.</summary>
		public JObject status;
		public readonly Dictionary<int, JObject> maps = new Dictionary<int, JObject>();

		public string PublicId => socialId ?? id.ToString();
		public string Name => (string)status?["playerName"] ?? nickName;
		public int TotalExp => (int?)status?["totalExp"] ?? 0;
	}

	public class Gift
	{
		public int giftId, from, to;
		/// <summary>1 waiting, 2 received (acknowledged by the next receiveGift).</summary>
		public int status = 1;
		public DateTime sent;
	}

	public class Store
	{
		/// <summary>getAllMapData keys, the setPlayerData fields holding them, the initial-map keys (no summoner list there).</summary>
		public static readonly string[] MAP_KEYS = { "dinosaurData", "HabitatData", "DecorationData", "NestData", "LabData", "ExploreCampData", "FoodHouseData", "ObstacleData", "CoinPotData", "JewelMineData", "StorageData", "SummonerObjectData" };
		public static readonly string[] FORM_KEYS = { "dinosaurData", "mapHabitatData", "mapDecorationData", "mapNestData", "mapLabData", "mapExploreCampData", "mapFoodHouseData", "mapObstacleData", "mapCoinPotData", "mapJewelMineData", "mapStorageData", "mapSummonerObjectData" };
		public static readonly string[] INIT_KEYS = { "dinosaurData", "mapHabitat", "mapDecorationData", "mapNestData", "mapLabData", "mapExploreCampData", "mapFoodHouseData", "mapObstacleData", "mapCoinPotData", "mapJewelMineData", "mapStorageData", null };
		public static readonly string[] MEASURE_KEYS = { "memberShipStMeasureInTotal", "effectMeasureCoinJewels", "effectMeasureBillings", "effectMeasureDinosaurSells", "effectMeasureLabs", "effectMeasureExplores", "effectMeasureGoals", "effectMeasureEggs", "effectMeasureSummonDinosaures", "effectMeasureFacebookInvites" };
		/// <summary>GameAuthentication.LOGIN_STATUS_*</summary>
		public const int NORMAL = 1, DUPLE = 2, ALREADY_OTHER_DEVICE = 3, OTHER_DATA_ACTIVE = 4, OTHER_DATA_NON_ACTIVE = 5;

		public readonly List<Player> players = new List<Player>();
		/// <summary>Friendships by (smaller id, larger id) with their start; petitions and last gift by (from, to).</summary>
		public readonly Dictionary<(int, int), DateTime> friends = new Dictionary<(int, int), DateTime>();
		public readonly Dictionary<(int from, int to), DateTime> petitions = new Dictionary<(int, int), DateTime>();
		public readonly Dictionary<(int from, int to), DateTime> lastGift = new Dictionary<(int, int), DateTime>();
		public readonly List<Gift> gifts = new List<Gift>();
		/// <summary>Each logout's upload: playerId, uiid, time and the 10 analytics fields as JSON.</summary>
		public readonly List<JObject> measures = new List<JObject>();
		readonly Random random = new Random();

		/// <summary>DateTime as the server sends it (read by DateTime.Parse and LitJson alike).</summary>
		public static string Time(DateTime t) => t.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);

		public Player Live(int id) => players.Find(p => p.id == id && !p.deleted) ?? throw new ApiError(GameServer.UNKNOWN_PLAYER, "no such player " + id);
		Player OnDevice(string uiid) => players.LastOrDefault(p => p.uiid == uiid && !p.deleted);

		/// <summary>A player named by a friend id string: the social id, else the player number.</summary>
		Player Named(string publicId) => players.Find(p => !p.deleted && p.socialId == publicId)
			?? (int.TryParse(publicId, out int id) ? players.Find(p => p.id == id && !p.deleted) : null)
			?? throw new ApiError(GameServer.UNKNOWN_PLAYER, "no such player " + publicId);

		Player NewPlayer(string uiid, string socialId, string nickName, int os, string cc)
		{
			var p = new Player { id = players.Count + 1, uiid = uiid, socialId = socialId, nickName = nickName, os = os, countryCode = cc };
			players.Add(p);
			return p;
		}

		static JObject Auth(Player p, int status) => new JObject { ["id"] = p?.id ?? 0, ["nickName"] = p?.nickName ?? "", ["status"] = status };

		void LogIn(Player p, string uiid, int os, string cc) { p.uiid = uiid; p.active = true; p.os = os; if (cc != "") p.countryCode = cc; }

		#region authentication
		/// <summary>authenticationUIID: log in the device's player (id 0 when none), or register a new one.</summary>
		public JObject ByDevice(string uiid, string nickName, bool regist, int os, string cc)
		{
			Player p = regist ? NewPlayer(uiid, null, nickName, os, cc) : OnDevice(uiid);
			if (p != null) LogIn(p, uiid, os, cc);
			return Auth(p, NORMAL);
		}

		/// <summary>authenticationPlayerId: check (check=1), log in (0/0/0), register (regist=1, init=1) or attach the social
		/// id to the device's player (regist=1, init=0).</summary>
		public JObject BySocial(string socialId, string uiid, string nickName, bool regist, bool init, bool check, int os, string cc)
		{
			Player p = players.LastOrDefault(x => x.socialId == socialId && !x.deleted);
			if (regist)
			{
				if (p != null) { LogIn(p, uiid, os, cc); return Auth(p, DUPLE); }
				p = init ? null : OnDevice(uiid);
				if (p == null) p = NewPlayer(uiid, socialId, nickName, os, cc);
				p.socialId = socialId;
				if (nickName != "") p.nickName = nickName;
				LogIn(p, uiid, os, cc);
				return Auth(p, NORMAL);
			}
			if (p == null)
			{
				Player gone = players.LastOrDefault(x => x.socialId == socialId);
				return gone != null ? Auth(gone, OTHER_DATA_NON_ACTIVE) : Auth(null, NORMAL);
			}
			bool otherDevice = p.uiid != uiid;
			if (check) return Auth(p, otherDevice && p.active ? ALREADY_OTHER_DEVICE : otherDevice ? OTHER_DATA_ACTIVE : NORMAL);
			LogIn(p, uiid, os, cc);
			return Auth(p, otherDevice ? OTHER_DATA_ACTIVE : NORMAL);
		}

		/// <summary>delDuplePlayerInfo: the social player on this device stays; the other players of that social id and the
		/// device-only players of this device are removed.</summary>
		public JObject DeleteDuplicates(string socialId, string uiid)
		{
			var social = players.Where(p => p.socialId == socialId && !p.deleted).ToList();
			Player keep = social.LastOrDefault(p => p.uiid == uiid) ?? social.LastOrDefault();
			var gone = keep == null ? new List<Player>() : players.Where(p => p != keep && !p.deleted && (p.socialId == socialId || p.uiid == uiid && p.socialId == null)).ToList();
			gone.ForEach(p => { p.deleted = true; p.active = false; });
			return new JObject { ["deleted"] = new JArray(gone.Select(p => p.id)) };
		}

		/// <summary>logout: keeps the analytics upload and ends the session of this device.</summary>
		public JObject Logout(int id, string uiid, JObject upload)
		{
			Player p = Live(id);
			if (p.uiid == uiid) p.active = false;
			measures.Add(new JObject { ["playerId"] = id, ["uiid"] = uiid, ["time"] = Time(DateTime.UtcNow), ["datas"] = upload });
			return new JObject { ["received"] = new JObject(upload.Properties().Select(x => new JProperty(x.Name, x.Value is JArray l ? l.Count : 1))) };
		}
		#endregion

		#region saves
		/// <summary>setPlayerData: the player's status and the era's 12 lists replace what was kept.</summary>
		public void Save(int id, int era, List<(string key, JToken list)> lists, JToken status)
		{
			Player p = Live(id);
			if (!(status is JObject st) || lists.Any(l => !(l.list is JArray))) throw new ApiError(GameServer.BAD_REQUEST, "statusInfo must be an object and the map data lists");
			p.status = st;
			p.maps[era] = new JObject(lists.Select(l => new JProperty(l.key, l.list)));
		}
		#endregion

		#region friends and gifts
		static (int, int) Pair(int a, int b) => a < b ? (a, b) : (b, a);

		/// <summary>PlayerFriendData of another player as seen by me: status 2 friend, 1 asked me to be friends, 0 none.</summary>
		JObject FriendData(Player me, Player p)
		{
			bool friend = friends.TryGetValue(Pair(me.id, p.id), out DateTime begin);
			return new JObject {
				["friendId"] = p.id, ["friendPlayerId"] = p.PublicId, ["friendTotalExp"] = p.TotalExp, ["friendName"] = p.Name ?? "",
				["friendBeginDateTime"] = Time(friend ? begin : DateTime.MinValue),
				["giftLastSendDateTime"] = Time(lastGift.TryGetValue((me.id, p.id), out DateTime g) ? g : DateTime.MinValue),
				["status"] = friend ? 2 : petitions.ContainsKey((p.id, me.id)) ? 1 : 0 };
		}

		void MakeFriends(int a, int b)
		{
			if (!friends.ContainsKey(Pair(a, b))) friends[Pair(a, b)] = DateTime.UtcNow;
			petitions.Remove((a, b));
			petitions.Remove((b, a));
		}

		/// <summary>getPlayerFriendLists: my friends and those asking to be.</summary>
		public JArray FriendList(int id)
		{
			Player me = Live(id);
			return new JArray(players.Where(p => !p.deleted && p != me && (friends.ContainsKey(Pair(me.id, p.id)) || petitions.ContainsKey((p.id, me.id))))
				.Select(p => FriendData(me, p)));
		}

		/// <summary>setPlayerFriendLists: the players among my Facebook friends become my friends.</summary>
		public JArray SetFacebookFriends(int id, IEnumerable<string> socialIds)
		{
			Player me = Live(id);
			foreach (string s in socialIds)
				foreach (Player p in players.Where(p => !p.deleted && p != me && p.socialId == s)) MakeFriends(me.id, p.id);
			return FriendList(id);
		}

		/// <summary>friendSearch: other players whose name holds the keyword, or whose number or social id it is.</summary>
		public JArray Search(int id, string keyword)
		{
			Player me = Live(id);
			if (keyword.Trim() == "") return new JArray();
			return new JArray(players.Where(p => !p.deleted && p != me && ((p.Name ?? "").IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0
				|| p.PublicId == keyword || p.id.ToString() == keyword)).Take(20).Select(p => FriendData(me, p)));
		}

		/// <summary>getFriendPetition: I ask a player to be friends (if they already asked me, we are).</summary>
		public void Petition(int id, string publicId)
		{
			Player me = Live(id), p = Named(publicId);
			if (p == me) throw new ApiError(GameServer.NOT_ALLOWED, "cannot befriend oneself");
			if (friends.ContainsKey(Pair(me.id, p.id))) return;
			if (petitions.ContainsKey((p.id, me.id))) MakeFriends(me.id, p.id);
			else petitions[(me.id, p.id)] = DateTime.UtcNow;
		}

		/// <summary>setFriendPetitionConfirm: I accept the petitions of these players; answers my friend list.</summary>
		public JArray Confirm(int id, IEnumerable<string> publicIds)
		{
			Player me = Live(id);
			foreach (string s in publicIds)
			{
				Player p = Named(s);
				if (petitions.ContainsKey((p.id, me.id))) MakeFriends(me.id, p.id);
			}
			return FriendList(id);
		}

		/// <summary>setSendGift: a gift to a friend, waiting until they receive it.</summary>
		public JObject SendGift(int id, int friendId)
		{
			Player me = Live(id), p = Live(friendId);
			if (!friends.ContainsKey(Pair(me.id, p.id))) throw new ApiError(GameServer.NOT_ALLOWED, "not friends");
			var g = new Gift { giftId = gifts.Count + 1, from = me.id, to = p.id, sent = DateTime.UtcNow };
			gifts.Add(g);
			lastGift[(me.id, p.id)] = g.sent;
			return new JObject { ["giftId"] = g.giftId };
		}

		/// <summary>receiveGift: the listed gifts are received; answers the gifts still waiting for me. An id with no player
		/// has none: the client asks after every login, also a social login that found no player yet (id 0).</summary>
		public JArray ReceiveGifts(int id, IEnumerable<int> received)
		{
			foreach (int gid in received) { Gift g = gifts.Find(x => x.giftId == gid && x.to == id); if (g != null) g.status = 2; }
			return new JArray(gifts.Where(g => g.to == id && g.status == 1).Select(g => new JObject {
				["giftId"] = g.giftId, ["friendName"] = players.Find(p => p.id == g.from).Name ?? "", ["status"] = g.status }));
		}

		/// <summary>getRamdomVisitPlayerId: one of the three other players with saved data nearest to my experience.</summary>
		public JObject RandomVisit(int id, int totalExp)
		{
			Player me = Live(id);
			var near = players.Where(p => !p.deleted && p != me && p.status != null).OrderBy(p => Math.Abs(p.TotalExp - totalExp)).Take(3).ToList();
			if (near.Count == 0) throw new ApiError(GameServer.NOTHING_FOUND, "no other player to visit");
			Player v = near[random.Next(near.Count)];
			return new JObject { ["playerId"] = v.id, ["gameCenterId"] = v.socialId ?? "" };
		}
		#endregion
	}
}
