// Stand-in for the game's server (the "Dinosaur API" behind api.dinosaur.example and dinosaur.example): an
// HttpListener on 127.0.0.1 serving the endpoints DApiAccess and GameAuthentication call, with the envelope
// {"code":1,"datas":...} and the encodings they read. Players, saves, friends and gifts are kept in memory (Store.cs);
// master data comes from master.json beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DinosaurServer
{
	/// <summary>An answer other than success: the client shows "DinosaurAPI error code:N" and takes its error path.</summary>
	public class ApiError : Exception
	{
		public readonly int code;
		public ApiError(int code, string message) : base(message) { this.code = code; }
	}

	public class GameServer
	{
		public const int OK = 1, BAD_REQUEST = 2, UNKNOWN_PLAYER = 3, NO_DATA = 4, NOT_ALLOWED = 5, NOTHING_FOUND = 6, UNKNOWN_API = 9;
		/// <summary>Endpoints whose body is urlencode(base64(gzip(urlencode(json)))); the others send urlencode(json).</summary>
		static readonly HashSet<string> GZIPPED = new HashSet<string> { "getPlayerData", "getAllMapData", "getAllMasterData" };
		/// <summary>Single-table master getters: endpoint → master.json key.</summary>
		static readonly Dictionary<string, string> TABLES = new Dictionary<string, string> {
			["getMasterDinosaur"] = "masterDinosaurInfo", ["getMasterPurchase"] = "masterPurchase", ["getMasterFood"] = "masterFood",
			["getMasterEra"] = "masterEra", ["getMasterDinosaurNameList"] = "masterNameList",
			["getMasterDinosaurAttribute"] = "masterDinosaurAttribute", ["getMasterExpand"] = "masterExpand",
			["getMasterPlayerLevelLimit"] = "masterPlayerLevelLimit", ["getMasterPlayerLvUpTotalExp"] = "masterPlayerLvUpTotalExp",
			["getMasterBreedBase"] = "masterBreedBase", ["getMasterExCampBase"] = "masterExCampBase",
			["getMasterExBreedSpecial"] = "masterExBreedSpecial", ["getMasterGoal"] = "masterGoal", ["getMasterAchievement"] = "masterAchievement" };

		/// <summary>Master data (section "master"), each era's first map ("initMap"), the API version, the map kinds.</summary>
		public readonly JObject master;
		/// <summary>Players, saves, friends, petitions, gifts and uploads (lock it to read while serving).</summary>
		public readonly Store store = new Store();
		HttpListener listener;
		Thread loop;

		public GameServer(string masterJsonPath = null)
		{
			masterJsonPath ??= Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "master.json");
			master = (JObject)Parse(File.ReadAllText(masterJsonPath));
			// rows give only what differs from their table's defaults ("table" or "table/list" for rows inside rows):
			// complete them once, as the game reads every field
			foreach (var table in ((JObject)master["defaults"]).Properties())
				foreach (JToken section in new[] { master["master"] }.Concat(((JObject)master["initMap"]).PropertyValues()))
				{
					string[] path = table.Name.Split('/');
					IEnumerable<JToken> lists = new[] { section[path[0]] };
					foreach (string inner in path.Skip(1)) lists = lists.SelectMany(l => l as JArray ?? new JArray()).Select(r => r[inner]);
					foreach (JObject row in lists.SelectMany(l => l as JArray ?? new JArray()).OfType<JObject>())
						foreach (var field in ((JObject)table.Value).Properties())
							if (row[field.Name] == null) row[field.Name] = field.Value.DeepClone();
				}
		}

		/// <summary>Starts serving; port 0 picks a free one. Returns the base URL for WWW_REDIRECT.</summary>
		public string Start(int port = 0)
		{
			if (listener != null) throw new InvalidOperationException("already serving");
			for (int attempt = 0; listener == null; attempt++)
			{
				int p = port;
				if (p == 0) { var probe = new TcpListener(IPAddress.Loopback, 0); probe.Start(); p = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop(); }
				var l = new HttpListener();
				l.Prefixes.Add($"http://127.0.0.1:{p}/");
				try { l.Start(); listener = l; port = p; }
				catch (HttpListenerException) when (port == 0 && attempt < 20) { l.Close(); }
			}
			var served = listener;
			loop = new Thread(() => {
				while (true)
				{
					HttpListenerContext ctx;
					try { ctx = served.GetContext(); } catch { return; }
					try { Serve(ctx); } catch (Exception e) { Console.Error.WriteLine("DinosaurServer: " + e.Message); try { ctx.Response.Abort(); } catch { } }
				}
			}) { IsBackground = true, Name = "DinosaurServer" };
			loop.Start();
			return "http://127.0.0.1:" + port;
		}

		public void Stop()
		{
			if (listener == null) return;
			try { listener.Stop(); listener.Close(); } catch { }
			loop?.Join(2000);
			listener = null;
		}

		void Serve(HttpListenerContext ctx)
		{
			string raw = ctx.Request.RawUrl ?? "/", query = "";
			int qi = raw.IndexOf('?');
			if (qi >= 0) { query = raw.Substring(qi + 1); raw = raw.Substring(0, qi); }
			string[] seg = raw.Split('/');
			int root = Array.IndexOf(seg, "dinosaurAPI");
			string name = root >= 0 && seg.Length > root + 2 ? seg[root + 2] : "";
			string[] args = root >= 0 ? seg.Skip(root + 3).ToArray() : new string[0];
			var q = Pairs(query);
			string body = "";
			if (ctx.Request.HasEntityBody) using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			var form = Pairs(body);

			int code = OK, status = 200;
			JToken datas;
			try { lock (store) datas = Api(name, args, q, form); }
			catch (ApiError e) { code = e.code; datas = e.Message; if (code == UNKNOWN_API) status = 404; }
			catch (Exception e) when (e is FormatException || e is OverflowException || e is JsonException || e is InvalidDataException || e is InvalidCastException)
			{ code = BAD_REQUEST; datas = e.Message; }
			string json = new JObject { ["code"] = code, ["datas"] = datas }.ToString(Formatting.None);
			string text = GZIPPED.Contains(name) ? Uri.EscapeDataString(Convert.ToBase64String(GZip(Encoding.ASCII.GetBytes(Uri.EscapeDataString(json))))) : Uri.EscapeDataString(json);
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		JToken Api(string name, string[] a, Dictionary<string, string> q, Dictionary<string, string> f)
		{
			switch (name)
			{
				// version and clock
				case "getApiVersion": return master["apiVersion"];
				case "getPstDate": return new JObject { ["utcDateTime"] = Store.Time(DateTime.UtcNow) };
				// player data
				case "getPlayerData": return store.Live(Int(a, 0)).status ?? throw new ApiError(NO_DATA, "no player data saved");
				case "getAllMapData": { int era = Era(a, 1); return store.Live(Int(a, 0)).maps.TryGetValue(era, out var m) ? m : FirstMap(era); }
				case "setPlayerData": store.Save(Int(a, 0), Era(a, 1), Store.MAP_KEYS.Zip(Store.FORM_KEYS, (k, fk) => (k, Unpack(f, fk))).ToList(), Unpack(f, "statusInfo")); return new JObject();
				// friends and gifts
				case "setPlayerFriendLists": return store.SetFacebookFriends(Int(a, 0), Strings(f, "friendLists"));
				case "getPlayerFriendLists": return store.FriendList(Int(a, 0));
				case "friendSearch": return store.Search(Int(a, 0), Arg(a, 1));
				case "getFriendPetition": store.Petition(Int(a, 0), Arg(a, 1)); return new JObject();
				case "setFriendPetitionConfirm": return store.Confirm(Int(a, 0), Strings(f, "friendLists"));
				case "receiveGift": return store.ReceiveGifts(Int(a, 0), Strings(f, "giftLists").Select(int.Parse));
				case "setSendGift": return store.SendGift(Int(a, 0), Int(a, 1));
				case "getRamdomVisitPlayerId": return store.RandomVisit(Int(a, 0), Int(a, 2));
				// master data
				case "getAllMasterData":
				{
					var all = (JObject)master["master"].DeepClone();
					all["masterAnnouncement"] = Announcements(Int(a, 0) == 0 ? 1 : Int(a, 0));
					return all;
				}
				case "getMasterMapObject": return new JObject { ["MasterMapObject"] = master["master"][Kind(Int(a, 0))[0]] };
				case "getMasterAnnouncement": return Announcements(Int(a, 0));
				case "getMasterInitMapInfo": return new JObject { ["mapObstacleData"] = Init(Era(a, 0))[Kind(Int(a, 1))[1]] };
				case "getAllMasterInitMapInfo": return Init(Era(a, 0));
				// authentication (https://dinosaur.example) and push token
				case "authenticationUIID": return store.ByDevice(Arg(q, "uiid"), Q(q, "nickName"), Int(a, 1) == 1, Int(a, 0), Q(q, "localCountryCode"));
				case "authenticationPlayerId": return store.BySocial(Arg(q, "playerId"), Arg(q, "uiid"), Q(q, "nickName"), Int(a, 1) == 1, Int(a, 2) == 1, Int(a, 3) == 1, Int(a, 0), Q(q, "localCountryCode"));
				case "delDuplePlayerInfo": return store.DeleteDuplicates(Arg(a, 0).Replace(";058;", ":"), Arg(a, 1));
				case "logout": return store.Logout(Int(a, 0), Q(q, "uiid"), new JObject(Store.MEASURE_KEYS.Select(k => new JProperty(k, Unpack(f, k)))));
				case "setPushNotificationToken": store.Live(Int(a, 0)).pushToken = Arg(a, 1, true); return new JObject();
				default:
					if (TABLES.TryGetValue(name, out string key)) return master["master"][key];
					throw new ApiError(UNKNOWN_API, "no such API: " + name);
			}
		}

		/// <summary>The era's first map in getAllMapData's shape, for an era the player never saved.</summary>
		JObject FirstMap(int era)
		{
			var init = Init(era);
			return new JObject(Store.MAP_KEYS.Select((k, i) => new JProperty(k, Store.INIT_KEYS[i] == null ? new JArray() : init[Store.INIT_KEYS[i]].DeepClone())));
		}

		JObject Init(int era) => (JObject)master["initMap"][era.ToString()];

		/// <summary>MapManager.MAP_KIND_x → [master table key, first-map key].</summary>
		string[] Kind(int kind) => master["mapKinds"][kind.ToString()]?.ToObject<string[]>() ?? throw new ApiError(BAD_REQUEST, "no such map kind " + kind);

		/// <summary>Announcements for every era (eraId 0) or this one.</summary>
		JArray Announcements(int era) => new JArray(master["master"]["masterAnnouncement"].Where(x => (int)x["eraId"] == 0 || (int)x["eraId"] == era));

		#region encodings
		internal static JToken Parse(string json)
		{
			using var r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
			return JToken.ReadFrom(r);
		}

		static byte[] GZip(byte[] data)
		{
			var ms = new MemoryStream();
			using (var gz = new GZipStream(ms, CompressionLevel.Optimal)) gz.Write(data, 0, data.Length);
			return ms.ToArray();
		}

		/// <summary>A POST field the client escaped once itself (WWW.EscapeURL) before WWWForm encoded it again.</summary>
		static string Field(Dictionary<string, string> f, string key)
		{
			if (!f.TryGetValue(key, out string s)) throw new ApiError(BAD_REQUEST, "missing field " + key);
			for (int i = 0; i < 2 && s.Contains('%'); i++) s = WebUtility.UrlDecode(s);
			return s;
		}

		/// <summary>A base64(gzip(json)) field; an empty list comes as the gzip of "" and is read as [].</summary>
		static JToken Unpack(Dictionary<string, string> f, string key)
		{
			using var gz = new GZipStream(new MemoryStream(Convert.FromBase64String(Field(f, key))), CompressionMode.Decompress);
			string json = new StreamReader(gz, Encoding.UTF8).ReadToEnd();
			return json.Trim() == "" ? new JArray() : Parse(json);
		}

		/// <summary>A JSON list field (friend ids, gift ids); "" is an empty list.</summary>
		static IEnumerable<string> Strings(Dictionary<string, string> f, string key)
		{
			string s = Field(f, key);
			return s.Trim() == "" ? new string[0] : ((JArray)Parse(s)).Select(x => (string)x);
		}

		static Dictionary<string, string> Pairs(string s)
		{
			var d = new Dictionary<string, string>();
			foreach (string pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				d[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : pair.Substring(eq + 1);
			}
			return d;
		}

		/// <summary>A path part; the client escapes only the push token (WWW.EscapeURL, '+' for space), the rest go as they are.</summary>
		static string Arg(string[] a, int i, bool escaped = false) => i >= a.Length ? "" : escaped ? WebUtility.UrlDecode(a[i]) : Uri.UnescapeDataString(a[i]);
		static string Q(Dictionary<string, string> q, string key) => q.TryGetValue(key, out string v) ? WebUtility.UrlDecode(v) : "";
		static string Arg(Dictionary<string, string> q, string key) { string v = Q(q, key); return v != "" ? v : throw new ApiError(BAD_REQUEST, "missing " + key); }
		static int Int(string[] a, int i) => int.Parse(Arg(a, i));
		static int Era(string[] a, int i) { int era = Int(a, i); return era >= 1 && era <= 3 ? era : throw new ApiError(BAD_REQUEST, "no such era " + era); }
		#endregion
	}
}
