/*
 * Wraps the game's HTTP API as Unity coroutines. Each public IEnumerator builds a URL from one of
 * the format constants, fetches or posts it with WWW, unwraps the reply and checks its JSON "code"
 * field. When the code is 1, it stores the parsed objects in the static DApiReceiverData fields or
 * returns them in the result's apiObjData. Most requests are tried up to three times, with a
 * five-second pause after each failed attempt, and end with one DApiAccessResult sent by
 * SendMessage to the GameObject and method named through the constructor or SetSendMsg. A few
 * endpoints exchange gzip-compressed Base64 bodies instead of plain escaped JSON. The rest of the
 * game reads the shared static data once the callback has reported RECEV_OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

namespace DinosaurLib
{
	/// <summary>
	/// 恐竜WebWAPIアクセスクラス
	/// ・サーバー通信を行うclass
	/// ・結果はsendMessageでコールバック
	/// </summary>
	public class DApiAccess : MonoBehaviour
	{
		//空のString
		public const string OUT_STRING = "[null]";

		//URL定義
		//eraIdを条件にマスタデータを取得
		public const string URL_GET_MASTER_ALL_DATA = "{0}getAllMasterData/{1}/{2}";
		//マスター取得 :恐竜の種類
		public const string URL_GET_MASTER_DINOSAUR = "{0}getMasterDinosaur/";
		//マスター取得 :マップオブジェクト
		public const string URL_GET_MASTER_MAP_OBJECT = "{0}getMasterMapObject/{1}/";
		//マスター取得 :時代
		public const string URL_GET_MASTER__ERA = "{0}getMasterEra/";
		//マスター取得 :恐竜名リスト
		public const string URL_GET_MASTER__NAMELIST = "{0}getMasterDinosaurNameList/";
		//マスター取得 :恐竜属性
		public const string URL_GET_MASTER__DINOSAURATTRIBUTE = "{0}getMasterDinosaurAttribute/";
		//マスター取得 :食料アイテム
		public const string URL_GET_MASTER__FOOD = "{0}getMasterFood/";
		//マスター取得 :購入アイテム
		public const string URL_GET_MASTER__PURCHASE = "{0}getMasterPurchase/";
		//マスター取得 :拡張空地
		public const string URL_GET_MASTER_EXPAND = "{0}getMasterExpand/";
		//マスター取得 :初期作成時に設置するオブスタクル
		public const string URL_GET_MASTER_INIT_OBSTACLE = "{0}getMasterInitObstacle/";
		//マスター取得 :通常交配
		public const string URL_GET_MASTER_BREEDBASE = "{0}getMasterBreedBase/";
		//マスター取得 :探索拠点交配
		public const string URL_GET_MASTER_CAMPBASE = "{0}getMasterExCampBase/";
		//マスター取得 :探索拠点特殊交配
		public const string URL_GET_MASTER_EX_BREED_SPECIAL = "{0}getMasterExBreedSpecial/";
		//マスター取得 :恐竜の行動定数
		public const string URL_GET_MASTER_DINOSAUR_MOTION = "{0}getMasterDinosaurMotion/";
		//マスター取得 :プレイヤーのレベルアップ時の経験値
		public const string URL_GET_MASTER__PLAYER_LVUP_TOTALEXP = "{0}getMasterPlayerLvUpTotalExp/";
		//マスター取得 :プレイヤーのレベル上限
		public const string URL_GET_MASTER__PLAYER_LV_LIMIT = "{0}getMasterPlayerLevelLimit/";
		//マスター取得 :目標リストの取得
		public const string URL_GET_MASTER__GOAL = "{0}getMasterGoal/";
		//マスター取得 :アチーブメント情報 
		public const string URL_GET_MASTER_ACHIEVEMENT = "{0}getMasterAchievement/";
		//マスター取得 :お知らせ情報 
		public const string URL_GET_MASTER_ANNOUNCEMENT = "{0}getMasterAnnouncement/{1}/{2}";
		//Dinosaur API :常時取得
		public const string URL_GET_DINOSAUR_API_VERSION = "{0}getApiVersion/";
		//プレイヤーマップ情報取得 :全マップ取得
		public const string URL_GET_ALL_MAP_OBJECT_DATA = "{0}getAllMapData/{1}/{2}/";
		//プレイヤーマップ情報取得 :指定マップ指定id
		public const string URL_GET_MAP_OBJECT_DATA = "{0}getMapObjectData/{1}/{2}/{3}/0";
		//プレイヤーマップ情報取得 :指定Idの指定イベントの恐竜情報を取得
		public const string URL_GET_PLAYER_MAINTAIN_DINOSAUR = "{0}getPlayerMaintainDinosaur/{1}/{2}/0";
		//プレイヤーデータ取得 :指定プレイヤの情報
		public const string URL_GET_PLAYER_STATUS = "{0}getPlayerData/{1}/0";
		//プレイヤー指定マップ情報セット
		public const string URL_SET_PLAYER_DATA = "{0}setPlayerData/{1}/{2}/";
		//認証
		public const string URL_GET_AUTHENTICATION_UIID = "{0}authenticationUIID/{1}/{2}/?nickName={3}&uiid={4}&localCountryCode={5}";
		//認証+playerId指定
		public const string URL_GET_AUTHENTICATION_PLAYER_ID = "{0}authenticationPlayerId/{1}/{2}/{3}/{4}/?playerId={5}&nickName={6}&uiid={7}&localCountryCode={8}";
		//認証
		public const string URL_GET_AUTHENTICATION_DEL_PLAYER_INFO = "{0}delDuplePlayerInfo/{1}/{2}/";
		//認証
		public const string URL_GET_AUTHENTICATION_LOGOUT_INFO = "{0}logout/{1}/?uiid={2}";
		//プレイヤーフレンドリスト登録 :フレンド一覧セット
		public const string URL_SET_PLAYER_FRIEND_LISTS = "{0}setPlayerFriendLists/{1}/";
		//プレイヤーフレンドリスト取得 :友達リスト取得
		public const string URL_GET_PLAYER_FRIEND_LISTS = "{0}getPlayerFriendLists/{1}/";
		//フレンド検索 :友達を検索
		public const string URL_GET_FRIEND_SEARCH = "{0}friendSearch/{1}/{2}/";
		//申請 :友達地に恐竜訪問して申請
		public const string URL_GET_FRIEND_PETITION = "{0}getFriendPetition/{1}/{2}/";
		//申請確認 :受領の確認
		public const string URL_GET_FRIEND_PETITION_CONFIRM = "{0}setFriendPetitionConfirm/{1}/";
		//プレゼント送信 :プレゼント送信
		public const string URL_SET_SEND_GIFT = "{0}setSendGift/{1}/{2}/";
		//プレゼント受領 :プレゼント受け取りリスト
		public const string URL_GET_RECEV_GIFT = "{0}receiveGift/{1}/";
		//ランダム友達 :ランダムIDを取る
		public const string URL_GET_RAMDOM_VISIT_PLAYER_ID = "{0}getRamdomVisitPlayerId/{1}/{2}/{3}";
		//セーブデータ取得 :初期作成時に設置するオブスタクル
		public const string URL_GET_INIT_MAP_INFO = "{0}getMasterInitMapInfo/{1}/{2}";
		//セーブデータ取得 :初期作成時に設置するオブスタクル
		public const string URL_GET_ALL_INIT_MAP_INFO = "{0}getAllMasterInitMapInfo/{1}/";
		//プッシュ通知設定
		public const string URL_PUSH_NOTIFICATION_TOKEN = "{0}setPushNotificationToken/{1}/{2}";

		//ユーザー登録状況 なし＝0
		public const int USER_REGIST_FALSE = 0;
		//ユーザー登録状況 あり＝1
		public const int USER_REGIST_TRUE = 1;
		
		//プレイヤーデータ
		public const string POST_PLAYER_DATA = "playerData";
		
		//プレイヤー初期データ OFF
		public const int INIT_OFF = 0;
		//プレイヤー初期データ ON
		public const int INIT_ON = 1;
		//ON-OFF
		public const int CHECK_OFF = 0;
		/// <summary>
		/// These flag constants are plain 0 and 1 pairs. Nothing in this class reads them, so their
		/// meaning is settled by whatever code passes them to or from the server.
		/// </summary>
		public const int CHECK_ON = 1;

		//アクセス結果
		private DApiAccessResult resultData;
		//結果送信先(コールバックObject)
		protected GameObject gameObj;
		//結果受け取りメソッド名
		protected string receiveMethod;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DApiAccess()
		{
			// The parameterless constructor leaves gameObj and receiveMethod unset, so SendMsg
			// drops every result until SetSendMsg names a receiver.
			resultData = null;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DApiAccess(GameObject obj, string method)
		{
			// Stores the callback target. Every coroutine below ends by calling SendMsg, which
			// calls method by name on obj and passes the DApiAccessResult as its single argument.
			gameObj = obj;
			receiveMethod = method;
			resultData = null;
		}

		/// <summary>
		/// 結果データ取得
		/// </summary>
		public DApiAccessResult GetResultData()
		{
			// Only GetMasterInitMapInfo and GetAllMasterInitMapInfo assign this field, so it stays
			// null until one of them has finished all its attempts. It then holds the same result
			// object that was passed to the callback, whether the call succeeded or not.
			return resultData;
		}

		/// <summary>
		/// 結果データクリア
		/// </summary>
		public void ClearResultData()
		{
			// Resetting to null lets a caller that polls GetResultData tell a fresh init-map
			// result from one left behind by an earlier call.
			resultData =null;
		}

		/// <summary>
		/// SendMeggageを設定する
		/// </summary>
		public void SetSendMsg(GameObject obj, string method)
		{
			// Changing the receiver while a coroutine is still running also redirects that
			// coroutine's result, because SendMsg reads these fields only when it is finally
			// called.
			gameObj = obj;
			receiveMethod = method;
		}

		#region -マスターデータ系
		/// <summary>
		/// Dinosaur API :Api版の取得
		/// </summary>
		public IEnumerator GetDinosaurApiVersion()
		{
			// dlFlag becomes true only when a reply parses with code 1. errorMsg holds the text of
			// the latest failure and starts as the message reported when no reply text arrived at
			// all.
			bool dlFlag = false;
			string errorMsg = "DinosaurAPI down";
			DinosaurApiVersion apiVersion = null;
			// {0} in every URL constant takes the service base path, and later placeholders take
			// the request arguments in order. The version check has no argument beyond the base.
			string url = string.Format(URL_GET_DINOSAUR_API_VERSION, "http://api.dinosaur.example/dinosaurAPI/HttpRequests/");

			DebugPlayMode.Log("DinosaurAPI  url:" + url);

			// One result object is reused across attempts, so after three failures it carries only
			// the code and message of the last attempt.
			DApiAccessResult msg = new DApiAccessResult();

			// Retry loop. If every attempt fails, the coroutine waits for three replies and three
			// five-second pauses, about fifteen seconds plus network time, before SendMsg reports
			// DINOSAUR_API_VERSION_RECEV_ERROR.
			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;

				// The WWW overload returns null when the request reported an error, so a transport
				// failure skips parsing and leaves errorMsg at its starting text.
				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						// JSON numbers are read from the n member as floating point. The cast
						// truncates them, and only the value 1 counts as success.
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject dataField = json.GetField ("datas");
							// The datas object is serialized back to text and mapped by LitJson
							// onto DinosaurApiVersion. The result goes to the caller through
							// apiObjData rather than into DApiReceiverData.
							apiVersion = JsonMapper.ToObject<DinosaurApiVersion> (dataField.ToString ()); 
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
						// This logs the stored UTC time, which only GetUtcDateTime assigns. Here
						// it shows whatever that call last left.
						DebugPlayMode.Log("utcDateTime:" + DApiReceiverData.apiUtcDateTime);
					}
				} catch (Exception ex) {
					// Any exception from parsing or mapping counts as a failed attempt, and its
					// text replaces the error message.
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.msg = errorMsg;
				// Unlike most methods below, this one assigns the error code only in the failure
				// branch. Success sets RECEV_OK and leaves the loop before the pause.
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					msg.apiObjData = apiVersion;
					break;
				} else {
					msg.code = DApiAccessResult.EnumResult.DINOSAUR_API_VERSION_RECEV_ERROR;
					yield return new WaitForSeconds (5f);
				}
			}
			// The callback runs once, after the loop, whether or not any attempt succeeded.
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// Dinosaur API :utcDateTimeの取得
		/// </summary>
		public IEnumerator GetUtcDateTime()
		{
			// Fetches the server's current date and stores it in DApiReceiverData.apiUtcDateTime.
			// Other coroutines in this class log that value after their own requests.
			bool dlFlag = false;
			string errorMsg = "DinosaurAPI down";

			// This endpoint is addressed by plain concatenation instead of a format constant, and
			// it takes no arguments.
			string url = "http://api.dinosaur.example/dinosaurAPI/HttpRequestsPlayerdata/" + "getPstDate/";

			DebugPlayMode.Log("DinosaurAPI  url:" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++)
			{
				//ネットワーク接続を待つ
				while (!NetworkChecker.CheckNetwork())
				{
					// Yielding 0 resumes on the next frame. The attempt is held back for as long
					// as NetworkChecker reports no connection, and this wait does not count
					// against the three tries. If the check never returns true, this loop keeps
					// waiting frame after frame and no callback is sent.
					yield return 0;
				}

				WWW www = new WWW(url);
				yield return www;     

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject dataField = json.GetField ("datas");
							string utcDateTime = dataField.GetField ("utcDateTime").str; 
							// DateTime.Parse reads the string with the current culture. A format
							// it cannot read throws, and the attempt then fails through the catch
							// below.
							DApiReceiverData.apiUtcDateTime = DateTime.Parse(utcDateTime); 
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
						DebugPlayMode.Log("utcDateTime:" + DApiReceiverData.apiUtcDateTime);
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.msg = errorMsg;
				// apiObjData is set on every attempt, so even a failed call hands the caller
				// whatever time was stored before.
				msg.apiObjData = DApiReceiverData.apiUtcDateTime;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					msg.code = DApiAccessResult.EnumResult.UTCDATE_TIME_RECEV_ERROR;
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// プレイヤーステータス
		/// </summary>
		public IEnumerator GetPlayerStatusData(int playerNo, bool friend)
		{
			// friend selects the destination. false overwrites DApiReceiverData.playerData and
			// true overwrites friendPlayerData. The callback carries only the status code, not the
			// data.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down"; 

			// URL_GET_PLAYER_STATUS takes the base path and playerNo. The trailing 0 is fixed in
			// the constant.
			string url = string.Format (URL_GET_PLAYER_STATUS, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsPlayerdata/", playerNo);

			DebugPlayMode.Log("DinosaurAPI  url:" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;     

				try {
					string webData = WWW.UnEscapeURL(www.text);
					byte[] bs = Convert.FromBase64String(webData);
					bs = Util.UnGZip(bs);
					// Encoding.ASCII turns every byte above 0x7F into a question mark. Only ASCII
					// content, including percent escapes that the next call decodes, comes through
					// unchanged.
					string unzip = Encoding.ASCII.GetString(bs);

					string dinosaurApiData = setDinosaurApiData(unzip);
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject playerJson = json.GetField ("datas");
							if (! friend) {
								// LitJson builds a new PlayerData, so the stored field is replaced
								// rather than updated in place. References taken from it earlier
								// keep the old data.
								DApiReceiverData.playerData = JsonMapper.ToObject<PlayerData> (playerJson.ToString ());
							} else {
								DApiReceiverData.friendPlayerData = JsonMapper.ToObject<PlayerData> (playerJson.ToString ());
							}
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
						DebugPlayMode.Log("utcDateTime:" + DApiReceiverData.apiUtcDateTime);
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					msg.code = DApiAccessResult.EnumResult.PLAYER_STATUS_INFO_RECEV_ERROR;
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// マスターデータからマップの情報取得
		/// </summary>
		public IEnumerator GetMapAllLists(int playerNo, int eraId) {

			// Downloads every placed map object of one player in one era as a single compressed
			// reply and spreads it over the DApiReceiverData lists.
			string errorMsg = "DinosaurAPI down";
			bool dlFlag = false;
			// URL_GET_ALL_MAP_OBJECT_DATA takes playerNo and then eraId. For example, player 12 in
			// era 3 gives the base path followed by getAllMapData/12/3/.
			string url = string.Format (URL_GET_ALL_MAP_OBJECT_DATA, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsPlayerdata/", playerNo, eraId);
		
			DebugPlayMode.Log("DinosaurAPI  url:" + url);
		
			DApiAccessResult msg = new DApiAccessResult();
		
			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;     

				try {
					// The reply goes through the same unescape, Base64, gunzip, ASCII and
					// second-unescape chain as in GetPlayerStatusData.
					DebugPlayMode.Log ("indata:" + www.text.Length);
					string webData = WWW.UnEscapeURL (www.text);
					byte[] bs = Convert.FromBase64String (webData);
					bs = Util.UnGZip (bs);
					string unzip = Encoding.ASCII.GetString (bs);

					string dinosaurApiData = setDinosaurApiData (unzip);
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log ("code:" + code);
						if (code == 1) {
							JSONObject masterAllDataJson = json.GetField ("datas");

							dlFlag = true;

							//マップによってオブジェクトを初期化する
							DApiReceiverData.MapObjectInit ();

							// MapObjectInit runs before any list is mapped, so a kind whose field
							// is not an array keeps the value that call gives it rather than data
							// from an earlier load. Each field present as a JSON array replaces
							// its list with a newly built one.
							JSONObject mapObjects = masterAllDataJson.GetField ("dinosaurData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.dinosaurDatas = JsonMapper.ToObject<List<DinosaurData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("HabitatData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.habitatDataLists = JsonMapper.ToObject<List<HabitatData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("DecorationData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.decorationDataLists = JsonMapper.ToObject<List<DecorationData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("NestData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.nestDataLists = JsonMapper.ToObject<List<NestData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("LabData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.labDataLists = JsonMapper.ToObject<List<LabData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("ExploreCampData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.exploreCampDataLists = JsonMapper.ToObject<List<ExploreCampData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("FoodHouseData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.foodHouseDataLists = JsonMapper.ToObject<List<FoodHouseData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("ObstacleData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.obstacleDataLists = JsonMapper.ToObject<List<ObstacleData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("CoinPotData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.coinPotDataLists = JsonMapper.ToObject<List<CoinPotData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("JewelMineData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.jewelMineDataLists = JsonMapper.ToObject<List<JewelMineData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("StorageData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.storageDataLists = JsonMapper.ToObject<List<StorageData>> (mapObjects.ToString ());
							}
							mapObjects = masterAllDataJson.GetField ("SummonerObjectData");
							if (mapObjects.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.summonerObjectDataLists = JsonMapper.ToObject<List<SummonerObjectData>> (mapObjects.ToString ());
							}
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				// The error code is written first on every attempt and replaced by RECEV_OK only
				// on success, so a failure always reports MAP_ALL_DATA_INFO_RECEV_ERROR.
				msg.code = DApiAccessResult.EnumResult.MAP_ALL_DATA_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			// The callback carries only the status. The map data itself is read from
			// DApiReceiverData.
			SendMsg(msg);
		}
		
		/// <summary>
		/// プレイヤーデータの送信
		/// </summary>
		public IEnumerator SetPlayerData(int playerNo, int eraId, SendPlayerData sendPlayerData) {
			// Uploads one player's whole map and status for one era. Each object list is
			// serialized to JSON, compressed, Base64-encoded and URL-escaped, then posted as its
			// own form field.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			//配列0件を送信すると、db側へ送られた配列がnullになってしまう不具合対策
			PlayerMapUnifyInfo map = Util.CloneDeep<PlayerMapUnifyInfo>(sendPlayerData.playerMapUnifyInfo);
			// From here on, sendPlayerData.playerMapUnifyInfo is the object returned by
			// Util.CloneDeep, not the one the caller passed in. The nulling of empty inner lists
			// below writes into that returned object.
			sendPlayerData.playerMapUnifyInfo = map;
			
			string url = null;
			WWW www = null;
			string dinosaurData = string.Empty;
			string habitatData = string.Empty;
			string decorationData = string.Empty;
			string mapNestData = string.Empty;
			string mapLabData = string.Empty;
			string mapExploreCampData = string.Empty;
			string mapFoodHouseData = string.Empty;
			string mapObstacleData = string.Empty;
			string mapCoinPotData = string.Empty;
			string mapJewelMineData = string.Empty;
			string mapStorageData = string.Empty;
			string mapSummonerObjectData = string.Empty;
			string statusInfo = string.Empty;
			// A list that is null or empty stays an empty string. A non-empty list becomes the
			// text of its JSON array.
			try {
				if (sendPlayerData.playerMapUnifyInfo.dinosaurDatas != null && sendPlayerData.playerMapUnifyInfo.dinosaurDatas.Count > 0) {
					dinosaurData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.dinosaurDatas);
					// A list whose serialized form reads exactly [null] is treated like no data
					// and sent as an empty string. Every list below gets the same check.
					if (dinosaurData.CompareTo (OUT_STRING) == 0) {
						dinosaurData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.habitatDataLists != null && sendPlayerData.playerMapUnifyInfo.habitatDataLists.Count > 0) {
					for (int i = 0; i < sendPlayerData.playerMapUnifyInfo.habitatDataLists.Count; i++) {
						// A habitat whose dinosaurNo list is empty gets null instead, so its JSON
						// member reads null rather than []. This changes the list items themselves
						// before serialization.
						if (sendPlayerData.playerMapUnifyInfo.habitatDataLists [i].dinosaurNo != null && sendPlayerData.playerMapUnifyInfo.habitatDataLists [i].dinosaurNo.Count == 0) {
							sendPlayerData.playerMapUnifyInfo.habitatDataLists [i].dinosaurNo = null;
						}
					}
					habitatData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.habitatDataLists);
					if (habitatData.CompareTo (OUT_STRING) == 0) {
						habitatData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.decorationDataLists != null && sendPlayerData.playerMapUnifyInfo.decorationDataLists.Count > 0) {
					decorationData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.decorationDataLists);
					if (decorationData.CompareTo (OUT_STRING) == 0) {
						decorationData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.nestDataLists != null && sendPlayerData.playerMapUnifyInfo.nestDataLists.Count > 0) {
					for (int i = 0; i < sendPlayerData.playerMapUnifyInfo.nestDataLists.Count; i++) {
						// The same rule applies to nests: an empty dinosaurDatas list becomes null
						// so that member serializes as null, not as an empty array.
						if (sendPlayerData.playerMapUnifyInfo.nestDataLists [i].dinosaurDatas != null && sendPlayerData.playerMapUnifyInfo.nestDataLists [i].dinosaurDatas.Count == 0) {
							sendPlayerData.playerMapUnifyInfo.nestDataLists [i].dinosaurDatas = null;
						}
					}
					mapNestData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.nestDataLists);
					if (mapNestData.CompareTo (OUT_STRING) == 0) {
						mapNestData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.labDataLists != null && sendPlayerData.playerMapUnifyInfo.labDataLists.Count > 0) {
					mapLabData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.labDataLists);
					if (mapLabData.CompareTo (OUT_STRING) == 0) {
						mapLabData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.exploreCampDataLists != null && sendPlayerData.playerMapUnifyInfo.exploreCampDataLists.Count > 0) {
					mapExploreCampData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.exploreCampDataLists);
					if (mapExploreCampData.CompareTo (OUT_STRING) == 0) {
						mapExploreCampData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.foodHouseDataLists != null && sendPlayerData.playerMapUnifyInfo.foodHouseDataLists.Count > 0) {
					mapFoodHouseData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.foodHouseDataLists);
					if (mapFoodHouseData.CompareTo (OUT_STRING) == 0) {
						mapFoodHouseData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.obstacleDataLists != null && sendPlayerData.playerMapUnifyInfo.obstacleDataLists.Count > 0) {
					mapObstacleData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.obstacleDataLists);
					if (mapObstacleData.CompareTo (OUT_STRING) == 0) {
						mapObstacleData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.coinPotDataLists != null && sendPlayerData.playerMapUnifyInfo.coinPotDataLists.Count > 0) {
					mapCoinPotData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.coinPotDataLists);
					if (mapCoinPotData.CompareTo (OUT_STRING) == 0) {
						mapCoinPotData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.jewelMineDataLists != null && sendPlayerData.playerMapUnifyInfo.jewelMineDataLists.Count > 0) {
					mapJewelMineData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.jewelMineDataLists);
					if (mapJewelMineData.CompareTo (OUT_STRING) == 0) {
						mapJewelMineData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.storageDataLists != null && sendPlayerData.playerMapUnifyInfo.storageDataLists.Count > 0) {
					mapStorageData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.storageDataLists);
					if (mapStorageData.CompareTo (OUT_STRING) == 0) {
						mapStorageData = string.Empty;
					}
				}
				if (sendPlayerData.playerMapUnifyInfo.summonerObjectDataLists != null && sendPlayerData.playerMapUnifyInfo.summonerObjectDataLists.Count > 0) {
					mapSummonerObjectData = JsonMapper.ToJson (sendPlayerData.playerMapUnifyInfo.summonerObjectDataLists);
					if (mapSummonerObjectData.CompareTo (OUT_STRING) == 0) {
						mapSummonerObjectData = string.Empty;
					}
				}
				// The player status is serialized unconditionally, unlike the map lists, which are
				// skipped when null or empty.
				statusInfo = JsonMapper.ToJson(sendPlayerData.playerData);

                // Every field, empty ones included, goes through UTF-8 encoding, gzip and Base64.
                // The receiving side has to reverse the same chain for each field.
                dinosaurData = ConvertCompressGZipBase64(dinosaurData);
                habitatData = ConvertCompressGZipBase64(habitatData);
                decorationData = ConvertCompressGZipBase64(decorationData);
                mapNestData = ConvertCompressGZipBase64(mapNestData);
                mapLabData = ConvertCompressGZipBase64(mapLabData);
                mapExploreCampData = ConvertCompressGZipBase64(mapExploreCampData);
                mapFoodHouseData = ConvertCompressGZipBase64(mapFoodHouseData);
                mapObstacleData = ConvertCompressGZipBase64(mapObstacleData);
                mapCoinPotData = ConvertCompressGZipBase64(mapCoinPotData);
                mapJewelMineData = ConvertCompressGZipBase64(mapJewelMineData);
                mapStorageData = ConvertCompressGZipBase64(mapStorageData);
                mapSummonerObjectData = ConvertCompressGZipBase64(mapSummonerObjectData);
                statusInfo = ConvertCompressGZipBase64(statusInfo);

                // Base64 output can contain +, / and =, which EscapeURL percent-encodes before the
                // strings are put into the form.
                dinosaurData = WWW.EscapeURL(dinosaurData);
                habitatData = WWW.EscapeURL(habitatData);
                decorationData = WWW.EscapeURL(decorationData);
                mapNestData = WWW.EscapeURL(mapNestData);
                mapLabData = WWW.EscapeURL(mapLabData);
                mapExploreCampData = WWW.EscapeURL(mapExploreCampData);
                mapFoodHouseData = WWW.EscapeURL(mapFoodHouseData);
                mapObstacleData = WWW.EscapeURL(mapObstacleData);
                mapCoinPotData = WWW.EscapeURL(mapCoinPotData);
                mapJewelMineData = WWW.EscapeURL(mapJewelMineData);
                mapStorageData = WWW.EscapeURL(mapStorageData);
                mapSummonerObjectData = WWW.EscapeURL(mapSummonerObjectData);
                statusInfo = WWW.EscapeURL(statusInfo);

                // The URL is built last inside the try block. Any exception above leaves url null,
                // and the loop then sends no request.
                url = string.Format(URL_SET_PLAYER_DATA, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsPlayerdata/", playerNo, eraId);
            } catch (Exception e) {
				DebugPlayMode.Log("setPlayerMapInfo e:" + e);
				errorMsg = "setPlayerMapInfo e:" + e;
			}
            
			// The result object is created after preparation, so a preparation error reaches the
			// callback only through errorMsg.
			DApiAccessResult msg = new DApiAccessResult();

			// 通信トライ回数
			for (int i = 0; i < 3; i++) {
				//送信データを作る
				if (url != null) {
					// The form is rebuilt on every attempt from strings prepared once above, so
					// each retry sends identical data.
					DebugPlayMode.Log("setPlayerMapInfo url:" + url);
					WWWForm form = new WWWForm();

					form.AddField("dinosaurData", dinosaurData);
					form.AddField("mapHabitatData", habitatData);
					form.AddField("mapDecorationData", decorationData);
					form.AddField("mapNestData", mapNestData);
					form.AddField("mapLabData", mapLabData);
					form.AddField("mapExploreCampData", mapExploreCampData);
					form.AddField("mapFoodHouseData", mapFoodHouseData);
					form.AddField("mapObstacleData", mapObstacleData);
					form.AddField("mapCoinPotData", mapCoinPotData);
					form.AddField("mapJewelMineData", mapJewelMineData);
					form.AddField("mapStorageData", mapStorageData);
					form.AddField("mapSummonerObjectData", mapSummonerObjectData);
					form.AddField("statusInfo", statusInfo);

					// The summed length of the encoded fields is only logged, to show the size of
					// the request.
					int sum = 0;
					sum += dinosaurData.Length;
					sum += habitatData.Length;
					sum += decorationData.Length;
					sum += mapNestData.Length;
					sum += mapLabData.Length;
					sum += mapExploreCampData.Length;
					sum += mapFoodHouseData.Length;
					sum += mapObstacleData.Length;
					sum += mapCoinPotData.Length;
					sum += mapJewelMineData.Length;
					sum += mapStorageData.Length;
					sum += mapSummonerObjectData.Length;
					sum += statusInfo.Length;
					DebugPlayMode.Log ("setPlayerMapInfo  length:" + sum);
					DebugPlayMode.Log ("setPlayerMapInfo url:" + url);
					// formstr is assembled only for the log line. The request below sends the
					// WWWForm, not this string.
					string formstr = string.Format (
						"dinosaurData={0}&mapHabitatData={1}&mapDecorationData={2}&mapNestData={3}&mapLabData={4}&mapExploreCampData={5}&mapFoodHouseData={6}&mapObstacleData={7}$mapCoinPotData={8}&mapJewelMineData={9}&mapStorageData={10}&mapSummonerObjectData={11}&statusInfo={12}", dinosaurData, habitatData, decorationData, mapNestData, mapLabData, mapExploreCampData, mapFoodHouseData, mapObstacleData, mapCoinPotData, mapJewelMineData, mapStorageData, mapSummonerObjectData, statusInfo);
					DebugPlayMode.Log ("setPlayerMapInfo form:" + formstr);
					// Passing a form makes WWW send a POST. Calls in this class that pass no form
					// send GET requests.
					www = new WWW (url, form);         
					yield return www;     
				} else {
					yield return null; 
				}

				string dinosaurApiData = setDinosaurApiData(www.text);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					// Parse failures are only logged here and do not overwrite errorMsg. The
					// callback then keeps the text from preparation or from an earlier error code.
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.SET_PLAYER_MAP_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
        }

        /// <summary>
        /// 引数のデータを圧縮→Base64へ変換
        /// </summary>
        protected string ConvertCompressGZipBase64(string rawData)
        {
            // Uses UTF-8, so non-ASCII text is kept on upload. The compressed download paths in
            // this class decode unzipped bytes as ASCII instead. Every caller here passes a string
            // that starts as string.Empty, never null.
            byte[] bs = Encoding.UTF8.GetBytes(rawData);
            byte[] zip = Util.CompressGZip(bs);
            return Convert.ToBase64String(zip);
        }
        #endregion マスターデータ系

        /// <summary>
        /// 結果データ返却
        /// </summary>
        protected void SendMsg(DApiAccessResult result)
		{
			// Nothing is delivered when no GameObject is set. When one is set, Unity's SendMessage
			// calls receiveMethod synchronously on each MonoBehaviour attached to that object.
			// With the default options, it logs an error if none of them has such a method.
			if (gameObj != null) {
				gameObj.SendMessage(receiveMethod, result);
			}
		}

		#region -共通メソッド
		/// <summary>
		/// Dinosaur API response dataチェック 
		/// </summary>
		protected string setDinosaurApiData(string dinosaurData)
		{
			// Returns null for both null and empty input, and callers treat that as no reply and
			// leave errorMsg unchanged. Any other text is URL-unescaped; for example,
			// %7B%22code%22%3A1%7D becomes {"code":1}.
			string result = null;
			if(dinosaurData == null ) { 
				DebugPlayMode.Log("setDinosaurApiData dinosaurData null");
			} else if (dinosaurData == string.Empty) {
				DebugPlayMode.Log("DinosaurAPI down");
			} else {
				DebugPlayMode.Log("www receive length:" + dinosaurData.Length); 
				result = WWW.UnEscapeURL(dinosaurData);
			}
			
			DebugPlayMode.Log("dinosaurApiData:" + result);
			return result;
		}

		/// <summary>
		/// Dinosaur API response dataチェック 
		/// </summary>
		protected string setDinosaurApiData(WWW www)
		{
			string result = null;
			DebugPlayMode.Log("setDinosaurApiData www" + www);
			if (www.error != null) {
				DebugPlayMode.Log("setDinosaurApiData error:" + www.error);
				return result;
			}

			result = www.text;
			
			if (result == null ) { 
				DebugPlayMode.Log("setDinosaurApiData dinosaurData null");
			} else if (result == string.Empty) {
				DebugPlayMode.Log("DinosaurAPI down");
			} else {
				DebugPlayMode.Log("www receive length:" + result.Length); 
				result = WWW.UnEscapeURL(result);
			}
			
			DebugPlayMode.Log("dinosaurApiData:" + result);
			return result;
		}

		/// <summary>
		/// マップの情報をJSONパース
		/// </summary>
		private DApiAccessResult DataSetMapInfoProcess(string dinosaurApiData, int mapObjKind)
		{
			// Parses a reply that holds one kind of map object under datas.MapInfos and replaces
			// the matching DApiReceiverData list. It works on text that is already downloaded, so
			// it returns the result to its caller instead of yielding or calling SendMsg.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			try {
				if (dinosaurApiData != null) {
					JSONObject json = new JSONObject(dinosaurApiData);
					int code = (int)json.GetField("code").n;
					DebugPlayMode.Log("code:" + code);
					if (code == 1) {
						JSONObject playerInfoJson = json.GetField("datas");
						JSONObject mapJson = playerInfoJson.GetField("MapInfos");

						// The current list is cleared in place first, so any code still holding
						// that list object sees it empty. The second switch then assigns a new
						// list only when MapInfos is an array; otherwise the cleared list remains.
						switch (mapObjKind) {
							case MapManager.MAP_KIND_HABITAT:
								DApiReceiverData.habitatDataLists.Clear();
								break;
							case MapManager.MAP_KIND_DECO:
								DApiReceiverData.decorationDataLists.Clear();
								break;
							case MapManager.MAP_KIND_NEST:
								DApiReceiverData.nestDataLists.Clear();
								break;
							case MapManager.MAP_KIND_EXCAMP:
								DApiReceiverData.exploreCampDataLists.Clear();
								break;
							case MapManager.MAP_KIND_FOODHOUSE:
								DApiReceiverData.foodHouseDataLists.Clear();
								break;
							case MapManager.MAP_KIND_LAB:
								DApiReceiverData.labDataLists.Clear();
								break;
							case MapManager.MAP_KIND_OBSTACLE:
								DApiReceiverData.obstacleDataLists.Clear();
								break;
							case MapManager.MAP_KIND_COINPOT:
								DApiReceiverData.coinPotDataLists.Clear();
								break;
							case MapManager.MAP_KIND_JEWELMINE:
								DApiReceiverData.jewelMineDataLists.Clear();
								break;
							case MapManager.MAP_KIND_STORAGE:
								DApiReceiverData.storageDataLists.Clear();
								break;
						}
						dlFlag = true;
						switch (mapObjKind) {
							case MapManager.MAP_KIND_HABITAT:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.habitatDataLists = JsonMapper.ToObject<List<HabitatData>> (mapJson.ToString ());
								}
								break;
							case MapManager.MAP_KIND_DECO:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.decorationDataLists = JsonMapper.ToObject<List<DecorationData>> (mapJson.ToString ());
								}
								break;
							case MapManager.MAP_KIND_NEST:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.nestDataLists = JsonMapper.ToObject<List<NestData>> (mapJson.ToString ());
								}
								break;
							case MapManager.MAP_KIND_EXCAMP:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.exploreCampDataLists = JsonMapper.ToObject<List<ExploreCampData>> (mapJson.ToString ());
								}
								break;
							case MapManager.MAP_KIND_FOODHOUSE:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.foodHouseDataLists = JsonMapper.ToObject<List<FoodHouseData>> (mapJson.ToString ());
								}
								break;
							case MapManager.MAP_KIND_LAB:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.labDataLists = JsonMapper.ToObject<List<LabData>> (mapJson.ToString ());
								}
								break;
							case MapManager.MAP_KIND_OBSTACLE:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.obstacleDataLists = JsonMapper.ToObject<List<ObstacleData>> (mapJson.ToString ());
								}
								break;
							case MapManager.MAP_KIND_COINPOT:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.coinPotDataLists = JsonMapper.ToObject<List<CoinPotData>> (mapJson.ToString ());
								}
								break;
							case MapManager.MAP_KIND_JEWELMINE:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.jewelMineDataLists = JsonMapper.ToObject<List<JewelMineData>> (mapJson.ToString ());
								}
								break;
							case MapManager.MAP_KIND_STORAGE:
								if (mapJson.type == JSONObject.Type.ARRAY) {
									DApiReceiverData.storageDataLists = JsonMapper.ToObject<List<StorageData>> (mapJson.ToString ());
								}
								break;
						}
					} else {
						errorMsg = "DinosaurAPI error code:" + code;
					}
				}
			} catch (Exception ex) {
				DebugPlayMode.Log("not json data:" + ex);
				// Any exception marks the whole call as failed, even if the list was already
				// cleared or replaced.
				dlFlag = false;
			}

			// The kind's own error code is chosen first and replaced by RECEV_OK on success, so
			// the caller can tell from the code which object kind failed to load.
			DApiAccessResult msg = new DApiAccessResult();
			switch (mapObjKind) {
				case MapManager.MAP_KIND_HABITAT:
					msg.code = DApiAccessResult.EnumResult.HABITAT_DATA_INFO_RECEV_ERROR;
					break;
				case MapManager.MAP_KIND_DECO:
					msg.code = DApiAccessResult.EnumResult.DECORATION_DATA_INFO_RECEV_ERROR;
					break;
				case MapManager.MAP_KIND_NEST:
					msg.code = DApiAccessResult.EnumResult.NEST_DATA_INFO_RECEV_ERROR;
					break;
				case MapManager.MAP_KIND_EXCAMP:
					msg.code = DApiAccessResult.EnumResult.EX_CAMP_DATA_INFO_RECEV_ERROR;
					break;
				case MapManager.MAP_KIND_FOODHOUSE:
					msg.code = DApiAccessResult.EnumResult.FOOD_DATA_INFO_RECEV_ERROR;
					break;
				case MapManager.MAP_KIND_LAB:
					msg.code = DApiAccessResult.EnumResult.LAB_DATA_INFO_RECEV_ERROR;
					break;
				case MapManager.MAP_KIND_OBSTACLE:
					msg.code = DApiAccessResult.EnumResult.OBSTACLE__DATA_INFO_RECEV_ERROR;
					break;
				case MapManager.MAP_KIND_STORAGE:
					msg.code = DApiAccessResult.EnumResult.STORAGE_DATA_INFO_RECEV_ERROR;
					break;
			}
			msg.msg = errorMsg;
			if (dlFlag) {
				msg.code = DApiAccessResult.EnumResult.RECEV_OK;
			}
			return msg;
		}
		#endregion -共通メソッド

		#region -友達管理
		/// <summary>
		/// プレイヤーフレンドリスト登録
		/// </summary>
		public IEnumerator SetPlayerFriendLists(int playerId, List<string> friendIdList)
		{
			// Posts the player's full friend id list. The URL and form are rebuilt inside each
			// attempt, so a preparation error is retried along with the request.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			
			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				
				string url = null;
				WWW www = null;

				WWWForm form = new WWWForm();

                try {
                    string friendlistsJson = string.Empty;
                    // An empty list is sent as an empty string rather than []. For example, the
                    // ids "10" and "25" become ["10","25"] before escaping.
                    if(friendIdList.Count > 0) {
                        friendlistsJson = JsonMapper.ToJson(friendIdList); 
                    }
                    friendlistsJson = WWW.EscapeURL(friendlistsJson);
                    
                    url = string.Format(URL_SET_PLAYER_FRIEND_LISTS, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsFriend/", playerId);    
                    form.AddField("friendLists", friendlistsJson);
                } catch (Exception e) {
                    DebugPlayMode.Log("SetPlayerFriendLists e:" + e);
                    errorMsg = "SetPlayerFriendLists e:" + e;
                }
				
				//送信データを作る
				if (url != null) {
					DebugPlayMode.Log("SetPlayerFriendLists url:" + url);
					DebugPlayMode.Log("SetPlayerFriendLists  length:" + url.Length);
					www = new WWW(url, form);      
					yield return www;     
				} else {
					yield return null; 
				}

				string dinosaurApiData = setDinosaurApiData(www.text);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.SET_FRIEND_LISTS_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// プレイヤーフレンドリスト取得
		/// </summary>
		/// <returns>The player friend lists.</returns>
		public IEnumerator GetPlayerFriendLists(int playerId)
		{
			// On code 1, the datas array replaces DApiReceiverData.playerFriendDatas, and the same
			// list object is also returned in apiObjData.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			// Starts as an empty list, but the callback carries it only when an attempt succeeds.
			// On failure, apiObjData is left unset.
			List<PlayerFriendData> playerFriendData = new List<PlayerFriendData>();
			string url = string.Format(URL_GET_PLAYER_FRIEND_LISTS, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsFriend/", playerId);
			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField ("datas");
							playerFriendData = JsonMapper.ToObject<List<PlayerFriendData>> (json2.ToString ());

							DApiReceiverData.playerFriendDatas = playerFriendData;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				msg.code = DApiAccessResult.EnumResult.FRIEND_LISTS_DATA_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					msg.apiObjData = playerFriendData;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}
		#endregion -友達管理

		#region -フレンド検索
		/// <summary>
		/// フレンド検索
		/// </summary>
		/// <returns>The search.</returns>
		/// <param name="playerId">Player identifier.</param>
		public IEnumerator FriendSearch(int playerId, string keyword)
		{
			// Searches players by keyword. playerId and keyword go into the URL path as given, in
			// that order.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			// Stays null when datas is not an array. That still counts as success, so the callback
			// can report RECEV_OK with a null apiObjData.
			List<PlayerFriendData> playerFriendData = null;
			string url = string.Format(URL_GET_FRIEND_SEARCH, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsFriend/", playerId, keyword);
			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {

							JSONObject json2 = json.GetField ("datas");
							if (json2.type == JSONObject.Type.ARRAY) {
								playerFriendData = JsonMapper.ToObject<List<PlayerFriendData>> (json2.ToString ());
							}
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				msg.code = DApiAccessResult.EnumResult.FRIEND_SEARCH_DATA_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					msg.apiObjData = playerFriendData;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			yield break;
		}
		#endregion -フレンド検索

		#region -友達申請関係
		/// <summary>
		/// 友達申請
		/// </summary>
		/// <param name="playerId">Player identifier.</param>
		/// <param name="friendPlayerId">Friend player identifier.</param>
		public IEnumerator SetFriendPetition(int playerId, string friendPlayerId)
		{
			// Sends a friend request by GET with both ids in the path. Only the reply code
			// matters, and nothing is stored.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = null;
			WWW www = null;
			try {
				url = string.Format(URL_GET_FRIEND_PETITION, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsFriend/", playerId, friendPlayerId);
			} catch (Exception e) {
				DebugPlayMode.Log("SetFriendPetition e:" + e);
				errorMsg = "SetFriendPetition e:" + e;
			}
			
			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
			
				//送信データを作る
				if (url != null) {
					DebugPlayMode.Log("SetFriendPetition url:" + url);
					DebugPlayMode.Log("SetFriendPetition  length:" + url.Length);
					www = new WWW(url);          
					yield return www;     
				} else {
					yield return null; 
				}

				string dinosaurApiData = setDinosaurApiData(www.text);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.FRIEND_PETITION_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
		}

		/// <summary>
		/// 友達申請確認
		/// </summary>
		/// <returns>The friend petition confirm.</returns>
		/// <param name="playerId">Player identifier.</param>
		/// <param name="friendIdlists">Friend player identifiers.</param>
		public IEnumerator SetFriendPetitionConfirm(int playerId, List<string> friendIdlists)
		{
			// Confirms the listed friend requests by POST and, on success, reloads the stored
			// friend list from the reply.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			DApiAccessResult msg = new DApiAccessResult();

			WWW www = null;

			// An empty list makes no request. The else branch reports RECEV_OK at once with a
			// fixed message, so callers can pass an empty list without special handling.
			if(friendIdlists.Count > 0) {

				string url = null;

				WWWForm form = new WWWForm();

				try {
					string friendlistsJson = string.Empty;
					// The ids go into the friendLists form field as escaped JSON. The form is
					// built once and posted unchanged on each retry.
					friendlistsJson = JsonMapper.ToJson(friendIdlists); 
					friendlistsJson = WWW.EscapeURL(friendlistsJson);
					
					form.AddField("friendLists", friendlistsJson);
					url = string.Format(URL_GET_FRIEND_PETITION_CONFIRM, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsFriend/", playerId);    
				} catch (Exception e) {
					DebugPlayMode.Log("SetFriendPetitionConfirm e:" + e);
					errorMsg = "SetFriendPetitionConfirm e:" + e;
				}

				for (int i = 0; i < 3; i++) {
					//送信データを作る
					if (url != null) {
						DebugPlayMode.Log("SetFriendPetitionConfirm url:" + url);
						DebugPlayMode.Log("SetFriendPetitionConfirm  length:" + url.Length);
						www = new WWW(url, form);          
						yield return www;     
					} else {
						yield return null; 
					}
	
					string dinosaurApiData = setDinosaurApiData(www.text);
					try {
						if (dinosaurApiData != null) {
							JSONObject json = new JSONObject (dinosaurApiData);
							int code = (int)json.GetField ("code").n;
							DebugPlayMode.Log("code:" + code);
							if (code == 1) {
								dlFlag = true;
								// フレンド一覧を更新
								JSONObject json2 = json.GetField ("datas");
								// On success, the datas value is mapped straight to a list,
								// without the array check other methods make, and replaces
								// DApiReceiverData.playerFriendDatas.
								DApiReceiverData.playerFriendDatas = JsonMapper.ToObject<List<PlayerFriendData>> (json2.ToString ());
							} else {
								errorMsg = "DinosaurAPI error code:" + code;
							}
						}
					} catch (Exception ex) {
						DebugPlayMode.Log("not json data:" + ex);
					}
                	
					msg.code = DApiAccessResult.EnumResult.FRIEND_PETITION_CONFIRM_RECEV_ERROR;
					msg.msg = errorMsg;
					if (dlFlag) {
						msg.code = DApiAccessResult.EnumResult.RECEV_OK;
						break;
					} else {
						yield return new WaitForSeconds (5f);
					}
				}
				SendMsg(msg);
			} else {
				// This path skips the retry loop and its pauses entirely, so the callback arrives
				// within the same frame the coroutine starts.
				msg.code = DApiAccessResult.EnumResult.RECEV_OK;
				msg.msg = "friend list cont 0";
				SendMsg(msg);
				yield return null;
			}
		}
		#endregion -友達申請関係

		#region -プレゼント
		/// <summary>
		/// プレゼント受け取り
		/// </summary>
		/// <returns>The receive gift.</returns>
		/// <param name="playerId">Player identifier.</param>
		public IEnumerator GetReceiveGift(int playerId)
		{
			// Sends the ids of the gifts currently held in DApiReceiverData.giftReceiveDatas and
			// replaces that list with the server's reply.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			PlayerFriendData[] playerFriendData = null;

			// プレゼント更新ステータスと差出人データをセットする。
			string giftJson = string.Empty;
			List<int> giftlist = new List<int>();
			// For example, held gifts with ids 3 and 7 produce [3,7]. With no gifts held, the
			// field is sent as an empty string.
			if (DApiReceiverData.giftReceiveDatas.Count > 0) {
				foreach (GiftReceiveData temp in DApiReceiverData.giftReceiveDatas) {
					giftlist.Add (temp.giftId);
				}
				giftJson = JsonMapper.ToJson (giftlist); 
			}
			giftJson = WWW.EscapeURL (giftJson);
			WWWForm form = new WWWForm();

			string url = string.Format (URL_GET_RECEV_GIFT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsFriend/", playerId);
			form.AddField ("giftLists", giftJson);
			
			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				// The same form object, built once above, is posted on every attempt.
				WWW www = new WWW(url, form);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField ("datas");
							// The current list is cleared in place before the reply is mapped. If
							// datas is not an array, the list stays empty, and that still counts
							// as success.
							DApiReceiverData.giftReceiveDatas.Clear ();
							if (json2.type == JSONObject.Type.ARRAY) {
								DApiReceiverData.giftReceiveDatas = JsonMapper.ToObject<List<GiftReceiveData>> (json2.ToString ());
							}
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				// This logging runs after every attempt, failed ones included, and prints whatever
				// the gift list holds at that moment.
				foreach (GiftReceiveData temp in DApiReceiverData.giftReceiveDatas) {
					string str = "GiftReceiveData giftid:" + temp.giftId + " friendname:" + temp.friendName + " status:" + temp.status;
					DebugPlayMode.Log(str);
				}
				msg.code = DApiAccessResult.EnumResult.RECEIVE_GIFT_DATA_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					// playerFriendData is never assigned, so apiObjData is null. The received
					// gifts have to be read from DApiReceiverData.giftReceiveDatas.
					msg.apiObjData = playerFriendData;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			yield break;
		}

		/// <summary>
		/// プレゼント送信
		/// </summary>
		/// <returns>The send gift.</returns>
		/// <param name="playerId">Player identifier.</param>
		/// <param name="friendId">Friend identifier.</param>
		public IEnumerator SetSendGift(int playerId, int friendId)
		{
			// Sends one gift from playerId to friendId by GET with both ids in the path. Nothing
			// is stored on success.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = null;
			WWW www = null;
			try {
				url = string.Format(URL_SET_SEND_GIFT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsFriend/", playerId, friendId);
			} catch (Exception e) {
				DebugPlayMode.Log("SetSendGift e:" + e);
				errorMsg = "SetSendGift e:" + e;
			}
			
			DApiAccessResult msg = new DApiAccessResult();
			for (int i = 0; i < 3; i++)
			{
				//送信データを作る
				if (url != null) {
					DebugPlayMode.Log("SetSendGift url:" + url);
					DebugPlayMode.Log("SetSendGift  length:" + url.Length);
					www = new WWW(url);           
					yield return www;     
				} else {
					yield return null; 
				}

				string dinosaurApiData = setDinosaurApiData(www.text);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.SET_SEND_GIFT_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		#endregion -プレゼント

		#region -ランダム取得
		/// <summary>
		/// ランダムPlayerId取得
		/// </summary>
		/// <returns>The ramdom visit player identifier.</returns>
		/// <param name="playerId">Player identifier.</param>
		public IEnumerator GetRamdomVisitPlayerId(int playerId, int totalExp)
		{
			
			// Picks another player to visit. Nothing is stored in DApiReceiverData; the reply
			// reaches the caller only through apiObjData.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			RandomVisitData randomVisitData = null;
			// The path carries the caller's id, the value returned by Util.osJudgment, and
			// totalExp, in that order.
			string url = string.Format(URL_GET_RAMDOM_VISIT_PLAYER_ID
			                           , "http://api.dinosaur.example/dinosaurAPI/HttpRequestsFriend/"
			                           , playerId
			                           , Util.osJudgment()
			                           ,totalExp);
			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {

				WWW www = new WWW(url);
				yield return www;             
	
				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
	
	                    	JSONObject json2 = json.GetField("datas");
	                	
	                    	// datas is mapped onto a single RandomVisitData object, not a list.
	                    	randomVisitData = JsonMapper.ToObject<RandomVisitData>(json2.ToString());
	                    	dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.FRIEND_RAMDOM_VISIT_PLAYER_ID_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					msg.apiObjData = randomVisitData;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			yield break;
		}
		#endregion -ランダム取得

		#region -マスターデータ取得
		/// <summary>
		/// マスターデータ情報取得
		/// </summary>
		public IEnumerator GetAllMasterData(int eraId)
		{

			
			// Downloads every master table for one era in one compressed reply, stores each in
			// DApiReceiverData, normalizes line breaks and derives the special breeding pair list.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			// An era id of 0 is logged as an error and replaced by 1, so the request always names
			// an era.
			if(eraId == 0) {
				DebugPlayMode.LogError("Can't Find Era Id");
				eraId = 1;
			}

			// The era id and the local country code from PlatformManager fill the two path slots
			// after the base.
			string url = string.Format(URL_GET_MASTER_ALL_DATA, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", eraId, PlatformManager.GetLocalCountryCode());

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();
			
			for (int i = 0; i < 3; i++) {
				// The timestamped log lines around each step record how long the download, the
				// decoding and each master table take. They do not affect the data.
				DebugPlayMode.Log ("beforeMaster:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
				WWW www = new WWW(url);
				yield return www;             

				DebugPlayMode.Log ("get Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));

				try {
					DebugPlayMode.Log ("indata:" + www.text.Length);
					// Same decoding chain as GetPlayerStatusData: unescape, Base64, gunzip, ASCII,
					// then a second unescape in setDinosaurApiData.
					string webData = WWW.UnEscapeURL (www.text);
					byte[] bs = Convert.FromBase64String (webData);
					DebugPlayMode.Log ("convert Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
					bs = Util.UnGZip (bs);
					DebugPlayMode.Log ("unzip Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
					string unzip = Encoding.ASCII.GetString (bs);
					DebugPlayMode.Log ("ascii Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));

					string dinosaurApiData = setDinosaurApiData (unzip);
					DebugPlayMode.Log ("set api Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject (dinosaurApiData);
						int code = (int)json.GetField ("code").n;
						DebugPlayMode.Log ("code:" + code);
						if (code == 1) {
							JSONObject masterAllDataJson = json.GetField ("datas");

							//恐竜情報
							MasterDinosaur[] dinosaurMasters = JsonMapper.ToObject<MasterDinosaur[]> (masterAllDataJson.GetField ("masterDinosaurInfo").ToString ());
							DApiReceiverData.dinosaurMasters = dinosaurMasters;
							DebugPlayMode.Log ("dino Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							//プレイヤーレベル上限
							MasterPlayerLevelLimit[] playerLimits = JsonMapper.ToObject<MasterPlayerLevelLimit[]> (masterAllDataJson.GetField ("masterPlayerLevelLimit").ToString ());
							DApiReceiverData.masterPlayerLevelLimitLists = playerLimits;
							DebugPlayMode.Log ("level Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							//habitat
							MasterHabitat[] habitats = JsonMapper.ToObject<MasterHabitat[]> (masterAllDataJson.GetField ("masterHabitatInfo").ToString ());
							DApiReceiverData.masterHabitatLists = habitats;
							DebugPlayMode.Log ("habitat Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							//decoration
							MasterDecoration[] decorations = JsonMapper.ToObject<MasterDecoration[]> (masterAllDataJson.GetField ("masterDecoration").ToString ());
							DApiReceiverData.masterDecorationLists = decorations;
							DebugPlayMode.Log ("decoration Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							//通常交配
							MasterBreedBase datas2 = JsonMapper.ToObject<MasterBreedBase> (masterAllDataJson.GetField ("masterBreedBase").ToString ());
							DApiReceiverData.masterBreedBase = datas2;
							DebugPlayMode.Log ("normal breed Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterExploreCampBase datas3 = JsonMapper.ToObject<MasterExploreCampBase> (masterAllDataJson.GetField ("masterExCampBase").ToString ());
							DApiReceiverData.masterExCampBase = datas3;
							DebugPlayMode.Log ("normal exploreCamp Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterExBreedSpecial[] datas4 = JsonMapper.ToObject<MasterExBreedSpecial[]> (masterAllDataJson.GetField ("masterExBreedSpecial").ToString ());
							DApiReceiverData.masterExBreedSpecials = datas4;
							DebugPlayMode.Log ("special Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterGoalJsonFormat[] datas5 = JsonMapper.ToObject<MasterGoalJsonFormat[]> (masterAllDataJson.GetField ("masterGoal").ToString ());
							DApiReceiverData.masterGoals = datas5;
							DebugPlayMode.Log ("goal Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterFoodHouse[] masterFoodHouseLists = JsonMapper.ToObject<MasterFoodHouse[]> (masterAllDataJson.GetField ("masterFoodHouse").ToString ());
							DApiReceiverData.masterFoodHouseLists = masterFoodHouseLists;
							DebugPlayMode.Log ("foodHouse Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterFood[] masterFoods = JsonMapper.ToObject<MasterFood[]> (masterAllDataJson.GetField ("masterFood").ToString ());
							DApiReceiverData.masterFoods = masterFoods;
							DebugPlayMode.Log ("food Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterEra[] eras = JsonMapper.ToObject<MasterEra[]> (masterAllDataJson.GetField ("masterEra").ToString ()); 
							DApiReceiverData.masterEras = eras;
							DebugPlayMode.Log ("era Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterNameList[] nameLists = JsonMapper.ToObject<MasterNameList[]> (masterAllDataJson.GetField ("masterNameList").ToString ()); 
							DApiReceiverData.masterDinosaurNameLists = nameLists;
							DebugPlayMode.Log ("namelist Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterDinosaurAttribute[] atts = JsonMapper.ToObject<MasterDinosaurAttribute[]> (masterAllDataJson.GetField ("masterDinosaurAttribute").ToString ());
							DApiReceiverData.masterDinosaurAttributes = atts;
							DebugPlayMode.Log ("attribute Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterNest[] masterNestLists = JsonMapper.ToObject<MasterNest[]> (masterAllDataJson.GetField ("masterNest").ToString ());
							DApiReceiverData.masterNestLists = masterNestLists;
							DebugPlayMode.Log ("nest Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterLab[] masterLabLists = JsonMapper.ToObject<MasterLab[]> (masterAllDataJson.GetField ("masterLab").ToString ());
							DApiReceiverData.masterLabLists = masterLabLists;
							DebugPlayMode.Log ("lab Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterExploreCamp[] masterExploreCampLists = JsonMapper.ToObject<MasterExploreCamp[]> (masterAllDataJson.GetField ("masterExploreCamp").ToString ());
							DApiReceiverData.masterExploreCampLists = masterExploreCampLists;
							DebugPlayMode.Log ("exploreCamp Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterPurchase[] masterPurchaseLists = JsonMapper.ToObject<MasterPurchase[]> (masterAllDataJson.GetField ("masterPurchase").ToString ());
							DApiReceiverData.masterPurchaseLists = masterPurchaseLists;
							DebugPlayMode.Log ("purchase Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterExpand[] datas11 = JsonMapper.ToObject<MasterExpand[]> (masterAllDataJson.GetField ("masterExpand").ToString ());
							DApiReceiverData.masterExpands = datas11;
							DebugPlayMode.Log ("expand Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterExpandSpecial[] datas12 = JsonMapper.ToObject<MasterExpandSpecial[]> (masterAllDataJson.GetField ("masterExpandSpecial").ToString ());
							DApiReceiverData.masterExpandSpecials = datas12;
							DebugPlayMode.Log ("expand SP Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.masterObstacleLists = JsonMapper.ToObject<MasterObstacle[]> (masterAllDataJson.GetField ("masterObstacle").ToString ());
							DebugPlayMode.Log ("Obstacle Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.masterCoinPotLists = JsonMapper.ToObject<MasterCoinPot[]> (masterAllDataJson.GetField ("masterCoinPot").ToString ());
							DebugPlayMode.Log ("coinPot Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.masterJewelMineLists = JsonMapper.ToObject<MasterJewelMine[]> (masterAllDataJson.GetField ("masterJewelMine").ToString ());
							DebugPlayMode.Log ("jewelMine Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterPlayerLvUpTotalExp[] datas21 = JsonMapper.ToObject<MasterPlayerLvUpTotalExp[]> (masterAllDataJson.GetField ("masterPlayerLvUpTotalExp").ToString ());
							DApiReceiverData.masterPlayerLvUpTotalExpeLists = datas21;
							DebugPlayMode.Log ("levelUpExp Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							MasterAchievementJsonFormat[] datas22 = JsonMapper.ToObject<MasterAchievementJsonFormat[]> (masterAllDataJson.GetField ("masterAchievement").ToString ());
							DApiReceiverData.masterAchievements = datas22;
							DebugPlayMode.Log ("achievement Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.masterJackPots = JsonMapper.ToObject<MasterJackPot> (masterAllDataJson.GetField ("masterJackPot").ToString ());
							DebugPlayMode.Log ("jackpot Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.masterStorages = JsonMapper.ToObject<MasterStorage[]> (masterAllDataJson.GetField ("masterStorage").ToString ());
							DebugPlayMode.Log ("storage Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.foodResearchSlots = JsonMapper.ToObject<FoodResearchSlot[]> (masterAllDataJson.GetField ("masterFoodResearch").ToString ());
							DebugPlayMode.Log ("research Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.masterAnnouncements = JsonMapper.ToObject<MasterAnnouncement[]> (masterAllDataJson.GetField ("masterAnnouncement").ToString ());
							DebugPlayMode.Log ("Announce Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.masterDeleteObstacleLists = JsonMapper.ToObject<MasterDeleteObstacle[]> (masterAllDataJson.GetField ("masterDeleteObstacleLists").ToString ());
							DebugPlayMode.Log ("deleteObstacle Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							// The four slot tables are assigned as a group and share one timing
							// log line.
							DApiReceiverData.slotProbabilities = JsonMapper.ToObject<SlotProbability[]> (masterAllDataJson.GetField ("masterSlotProability").ToString ());
							DApiReceiverData.slotPlayParameters = JsonMapper.ToObject<SlotPlayParameter> (masterAllDataJson.GetField ("masterSlotPlayParam").ToString ());
							DApiReceiverData.slotPages = JsonMapper.ToObject<SlotPage[]> (masterAllDataJson.GetField ("masterSlotItem").ToString ());
							DApiReceiverData.slotLegendaryDinosaurs = JsonMapper.ToObject<SlotLegendaryDinosaur[]> (masterAllDataJson.GetField ("masterSlotLegendaryRate").ToString ());
							DebugPlayMode.Log ("Slot Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.masterSummonerLists = JsonMapper.ToObject<MasterSummoner[]> (masterAllDataJson.GetField ("masterSummoner").ToString ());
							DebugPlayMode.Log ("summoner Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							DApiReceiverData.masterSummonerObjectLists = JsonMapper.ToObject<MasterSummonerObject[]> (masterAllDataJson.GetField ("masterSummonerObject").ToString ());
							DebugPlayMode.Log ("summoner Obj Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							//改行コードの置き換え
							MasterLineReplace ();
							// Line breaks are replaced only after every table above has been
							// assigned, because MasterLineReplace walks the stored
							// DApiReceiverData arrays.
							DebugPlayMode.Log ("Line Replace Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							//レアの組み合わせが被っている部分をリストに登録する
							DApiReceiverData.masterBreedEpicException = new List<MasterBreedEpicException> ();
							//登録した情報を抽出する
							foreach (MasterExBreedSpecial temp in datas4) {
								// Collects parent pairs from special breeding items whose
								// creationFlag is 1 or 3 and where either parent's attribute id is
								// 8. Parents are looked up by index id minus 1, which relies on
								// dinosaurMasters being ordered by id from 1; for example,
								// unitDinosaurMasIdA 5 reads dinosaurMasters[4]. An id of 0 or one
								// beyond the array length throws, and that attempt then counts as
								// failed.
								foreach (ExBreedSpecialItem item in temp.exBreedSpecialItems) {
									if (item.creationFlag == 1 || item.creationFlag == 3) {
										MasterDinosaur extractMasterA = DApiReceiverData.dinosaurMasters [item.unitDinosaurMasIdA - 1];
										MasterDinosaur extractMasterB = DApiReceiverData.dinosaurMasters [item.unitDinosaurMasIdB - 1];
										if (extractMasterA.dinosaurAttributeId == 8 || extractMasterB.dinosaurAttributeId == 8) {
											MasterBreedEpicException temp2 = new MasterBreedEpicException ();
											temp2.unitDinoMasIdA = extractMasterA.id;
											temp2.unitDinoMasIdB = extractMasterB.id;
											DApiReceiverData.masterBreedEpicException.Add (temp2);
										}
									}
								}
							}
							DebugPlayMode.Log ("Epic Exception Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
							// Success is recorded only after the derived pair list is complete.
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
					DebugPlayMode.Log ("Set class Master:" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log ("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.DINOSAUR_ALL_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// Masterの改行を置き換え
		/// </summary>
		private void MasterLineReplace()
		{
			// Rewrites the text fields of the stored master tables in place through
			// Util.ReplaceNewLine. The arrays are walked without null checks, so each must already
			// be assigned; only the goal items are checked for null.
			foreach (MasterDinosaur temp in DApiReceiverData.dinosaurMasters) {
				temp.info = Util.ReplaceNewLine (temp.info);
				temp.hint = Util.ReplaceNewLine (temp.hint);
			}
			foreach (MasterHabitat temp in DApiReceiverData.masterHabitatLists) {
				temp.info = Util.ReplaceNewLine (temp.info);
			}
			foreach (MasterDecoration temp in DApiReceiverData.masterDecorationLists) {
				temp.info = Util.ReplaceNewLine (temp.info);
			}
			foreach (MasterFoodHouse temp in DApiReceiverData.masterFoodHouseLists) {
				temp.info = Util.ReplaceNewLine (temp.info);
			}
			foreach (MasterNest temp in DApiReceiverData.masterNestLists) {
				temp.info = Util.ReplaceNewLine (temp.info);
			}
			foreach (MasterLab temp in DApiReceiverData.masterLabLists) {
				temp.info = Util.ReplaceNewLine (temp.info);
			}
			foreach (MasterExploreCamp temp in DApiReceiverData.masterExploreCampLists) {
				temp.info = Util.ReplaceNewLine (temp.info);
			}
			foreach (MasterExpand temp in DApiReceiverData.masterExpands) {
				// Expand entries keep their text in nested conditions, so both levels are walked.
				foreach (ExpandCondition temp2 in temp.expandConditions) {
					temp2.info = Util.ReplaceNewLine (temp2.info);
				}
			}
			foreach (MasterObstacle temp in DApiReceiverData.masterObstacleLists) {
				temp.info = Util.ReplaceNewLine (temp.info);
			}
			// A goal entry with null items is skipped, so goals may arrive without an item list.
			foreach (MasterGoalJsonFormat temp in DApiReceiverData.masterGoals) {
				if (temp.items != null) {
					foreach (MasterGoal temp2 in temp.items) {
						temp2.subject = Util.ReplaceNewLine (temp2.subject);
						temp2.completeCaption = Util.ReplaceNewLine (temp2.completeCaption);
					}
				}
			}
			foreach (MasterCoinPot temp in DApiReceiverData.masterCoinPotLists) {
				temp.info = Util.ReplaceNewLine (temp.info);
			}
			foreach (MasterJewelMine temp in DApiReceiverData.masterJewelMineLists) {
				temp.info = Util.ReplaceNewLine (temp.info);
			}
		}

		/// <summary>
		/// 恐竜マスター情報取得
		/// </summary>
		public IEnumerator GetDinosaurMstInfo()
		{
			
			// Reloads only the dinosaur master table from a plain, uncompressed reply and replaces
			// DApiReceiverData.dinosaurMasters. Unlike GetAllMasterData, it does no line-break
			// replacement and does not rebuild the pair list.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER_DINOSAUR, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");
			
			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {

							MasterDinosaur[] dinosaurMasters = JsonMapper.ToObject<MasterDinosaur[]>(json.GetField("datas").ToString());
							DApiReceiverData.dinosaurMasters = dinosaurMasters;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.DINOSAUR_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// habitat関係
		/// </summary>
		/// <returns>The master habitat lists.</returns>
		public IEnumerator GetMasterHabitatLists()
		{
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";
			
			// The map-object master endpoints share one URL format that takes a map kind and read
			// their table from datas.MasterMapObject. Here the kind is MAP_KIND_HABITAT and the
			// target is masterHabitatLists.
			string url = string.Format(URL_GET_MASTER_MAP_OBJECT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", MapManager.MAP_KIND_HABITAT);
			
			DebugPlayMode.Log("url :" + url);
			
			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							JSONObject mapMstObjects = json2.GetField("MasterMapObject");
							MasterHabitat[] habitats = JsonMapper.ToObject<MasterHabitat[]>(mapMstObjects.ToString());
							DApiReceiverData.masterHabitatLists = habitats;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.HABITAT_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// 装飾関係
		/// </summary>
		/// <returns>The master decoration lists.</returns>
		public IEnumerator GetMasterDecorationLists()
		{
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";
			
			// Same map-object endpoint with MAP_KIND_DECO. It replaces masterDecorationLists and
			// reports DECORATION_MST_INFO_RECEV_ERROR on failure.
			string url = string.Format(URL_GET_MASTER_MAP_OBJECT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", MapManager.MAP_KIND_DECO);

			DebugPlayMode.Log("url :" + url);
			
			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							JSONObject mapMstObjects = json2.GetField("MasterMapObject");
							MasterDecoration[] decorations = JsonMapper.ToObject<MasterDecoration[]>(mapMstObjects.ToString());
							DApiReceiverData.masterDecorationLists = decorations;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.DECORATION_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// foodHouse情報
		/// </summary>
		/// <returns>The master foodhouse lists.</returns>
		public IEnumerator GetMasterFoodHouse()
		{
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";
			
			// Same map-object endpoint with MAP_KIND_FOODHOUSE. It replaces masterFoodHouseLists
			// and reports FOOD_HOUSE_MST_INFO_RECEV_ERROR on failure.
			string url = string.Format(URL_GET_MASTER_MAP_OBJECT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", MapManager.MAP_KIND_FOODHOUSE);
			
			DebugPlayMode.Log("url :" + url);
			
			DApiAccessResult msg = new DApiAccessResult();
			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							JSONObject mapMstObjects = json2.GetField("MasterMapObject");
							MasterFoodHouse[] masterFoodHouseLists = JsonMapper.ToObject<MasterFoodHouse[]>(mapMstObjects.ToString());
							DApiReceiverData.masterFoodHouseLists = masterFoodHouseLists;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.FOOD_HOUSE_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// nest情報
		/// </summary>
		/// <returns>The master nest.</returns>
		public IEnumerator GetMasterNest()
		{
			
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";
			// Same map-object endpoint with MAP_KIND_NEST. It replaces masterNestLists and reports
			// NEST_MST_INFO_RECEV_ERROR on failure.
			string url = string.Format(URL_GET_MASTER_MAP_OBJECT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", MapManager.MAP_KIND_NEST);
			
			DebugPlayMode.Log("url :" + url);
			
			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							JSONObject mapMstObjects = json2.GetField("MasterMapObject");
							DApiReceiverData.masterNestLists = JsonMapper.ToObject<MasterNest[]>(mapMstObjects.ToString());
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.NEST_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// lab情報
		/// </summary>
		/// <returns>The master lab.</returns>
		public IEnumerator GetMasterLab()
		{

			
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";
			
			// Same map-object endpoint with MAP_KIND_LAB. It replaces masterLabLists and reports
			// LAB_MST_INFO_RECEV_ERROR on failure.
			string url = string.Format(URL_GET_MASTER_MAP_OBJECT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", MapManager.MAP_KIND_LAB);
			
			DebugPlayMode.Log("url :" + url);
			
			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							JSONObject mapMstObjects = json2.GetField("MasterMapObject");
							DApiReceiverData.masterLabLists = JsonMapper.ToObject<MasterLab[]>(mapMstObjects.ToString());
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.LAB_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// exploreCampLists情報
		/// </summary>
		/// <returns>The master explore camp lists.</returns>
		public IEnumerator GetMasterExploreCamp()
		{
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			// Same map-object endpoint with MAP_KIND_EXCAMP. It replaces masterExploreCampLists
			// and reports EX_CAMP_MST_INFO_RECEV_ERROR on failure.
			string url = string.Format(URL_GET_MASTER_MAP_OBJECT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", MapManager.MAP_KIND_EXCAMP);

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							JSONObject mapMstObjects = json2.GetField("MasterMapObject");
							DApiReceiverData.masterExploreCampLists = JsonMapper.ToObject<MasterExploreCamp[]>(mapMstObjects.ToString());
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.EX_CAMP_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// オブスタクル情報
		/// </summary>
		/// <returns>The master obstacle.</returns>
		public IEnumerator GetMasterObstacle()
		{
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			// Same map-object endpoint with MAP_KIND_OBSTACLE. It replaces masterObstacleLists and
			// reports OBSTACLE__MST_INFO_RECEV_ERROR on failure.
			string url = string.Format(URL_GET_MASTER_MAP_OBJECT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", MapManager.MAP_KIND_OBSTACLE);
			
			DebugPlayMode.Log("url :" + url);
			
			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							JSONObject mapMstObjects = json2.GetField("MasterMapObject");
							DApiReceiverData.masterObstacleLists = JsonMapper.ToObject<MasterObstacle[]>(mapMstObjects.ToString());
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}
				
				msg.code = DApiAccessResult.EnumResult.OBSTACLE__MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
			yield break;
		}

		/// <summary>
		/// 購入アイテム情報
		/// </summary>
		public IEnumerator GetMasterPurchase()
		{
			// The single-table master endpoints from here on read their array straight from datas,
			// without the MasterMapObject level, and each replaces one DApiReceiverData field.
			// This one fills masterPurchaseLists.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER__PURCHASE, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterPurchase[] masterPurchaseLists = JsonMapper.ToObject<MasterPurchase[]>(json2.ToString());
							DApiReceiverData.masterPurchaseLists = masterPurchaseLists;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.PURCHASE_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 食料アイテム情報
		/// </summary>
		public IEnumerator GetMasterFood()
		{
			// Replaces masterFoods with the datas array and reports FOOD_MST_INFO_RECEV_ERROR
			// after three failures.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER__FOOD, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterFood[] masterFoods = JsonMapper.ToObject<MasterFood[]>(json2.ToString());
							DApiReceiverData.masterFoods = masterFoods;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.FOOD_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 時代情報
		/// </summary>
		public IEnumerator GetMasterEra()
		{
			// Replaces masterEras with the datas array and reports ERA_MST_INFO_RECEV_ERROR after
			// three failures.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER__ERA, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterEra[] eras = JsonMapper.ToObject<MasterEra[]>(json2.ToString());
							DApiReceiverData.masterEras = eras;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.ERA_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 恐竜名リスト情報
		/// </summary>
		public IEnumerator GetMasterNameList()
		{
			// Replaces masterDinosaurNameLists. Entries can then be looked up with
			// getMasterNameListFromId.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER__NAMELIST, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterNameList[] nameLists = JsonMapper.ToObject<MasterNameList[]>(json2.ToString());
							DApiReceiverData.masterDinosaurNameLists = nameLists;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.NAMELISE_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 恐竜属性情報
		/// </summary>
		public IEnumerator GetMasterDinosaurAttribute()
		{
			// Replaces masterDinosaurAttributes. Entries can then be looked up with
			// getMasterDinosaurAttributeFromId.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER__DINOSAURATTRIBUTE, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterDinosaurAttribute[] atts = JsonMapper.ToObject<MasterDinosaurAttribute[]>(json2.ToString());
							DApiReceiverData.masterDinosaurAttributes = atts;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.DINOSAURATTRIBUTE_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 拡張空地情報
		/// </summary>
		public IEnumerator GetMasterExpand()
		{
			// Replaces masterExpands. Their nested condition texts are not passed through
			// MasterLineReplace on this path.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER_EXPAND, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterExpand[] expands = JsonMapper.ToObject<MasterExpand[]>(json2.ToString());
							DApiReceiverData.masterExpands = expands;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.EXPAND_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// プレイヤーレベル上限情報
		/// </summary>
		public IEnumerator GetMasterPlayerLevelLimit()
		{
			// Replaces masterPlayerLevelLimitLists and reports PLAYER_LV_LIMIT_MST_RECEV_ERROR
			// after three failures.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER__PLAYER_LV_LIMIT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterPlayerLevelLimit[] playerLimits = JsonMapper.ToObject<MasterPlayerLevelLimit[]>(json2.ToString());
							DApiReceiverData.masterPlayerLevelLimitLists = playerLimits;
							// An array's ToString returns its type name, so this log shows the
							// type, not the limit values.
							DebugPlayMode.Log(playerLimits.ToString());
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.PLAYER_LV_LIMIT_MST_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// プレイヤーのレベルアップ時の経験値情報
		/// </summary>
		public IEnumerator GetMasterPlayerLvUpTotalExp()
		{
			// Replaces masterPlayerLvUpTotalExpeLists with the per-level experience table from
			// datas.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER__PLAYER_LVUP_TOTALEXP, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterPlayerLvUpTotalExp[] totalExps = JsonMapper.ToObject<MasterPlayerLvUpTotalExp[]>(json2.ToString());
							DApiReceiverData.masterPlayerLvUpTotalExpeLists = totalExps;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.PLAYER_LVUP_TOTALEX_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 通常交配情報
		/// </summary>
		public IEnumerator GetMasterBreedBase()
		{
			// datas maps onto a single MasterBreedBase object, not an array, which replaces
			// masterBreedBase.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER_BREEDBASE, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterBreedBase breedBase = JsonMapper.ToObject<MasterBreedBase>(json2.ToString());
							DApiReceiverData.masterBreedBase = breedBase;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.BREEDBASE_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 探索拠点交配情報
		/// </summary>
		public IEnumerator GetMasterExCampBase()
		{
			// datas maps onto a single MasterExploreCampBase object, which replaces
			// masterExCampBase.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER_CAMPBASE, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterExploreCampBase campBase = JsonMapper.ToObject<MasterExploreCampBase>(json2.ToString());
							DApiReceiverData.masterExCampBase = campBase;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.EX_CAMPBASE_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 探索拠点特殊交配情報
		/// </summary>
		public IEnumerator GetMasterExBreedSpecial()
		{
			// Replaces masterExBreedSpecials. The special pair list that GetAllMasterData derives
			// from this table is not rebuilt here.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER_EX_BREED_SPECIAL, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterExBreedSpecial[] breedSpecials = JsonMapper.ToObject<MasterExBreedSpecial[]>(json2.ToString());
							DApiReceiverData.masterExBreedSpecials = breedSpecials;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.EX_BREED_SPECIAL_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 目標リスト情報
		/// </summary>
		public IEnumerator GetMasterGoal()
		{
			// Replaces masterGoals. Goal texts keep their raw line breaks on this path.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER__GOAL, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterGoalJsonFormat[] goals = JsonMapper.ToObject<MasterGoalJsonFormat[]>(json2.ToString());
							DApiReceiverData.masterGoals = goals;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.GOAL_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// アチーブメント情報
		/// </summary>
		public IEnumerator GetMasterAchievement()
		{
			// Replaces masterAchievements and reports ACHIEVEMENT_MST_INFO_RECEV_ERROR after three
			// failures.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			string url = string.Format(URL_GET_MASTER_ACHIEVEMENT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/");

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterAchievementJsonFormat[] achievements = JsonMapper.ToObject<MasterAchievementJsonFormat[]>(json2.ToString());
							DApiReceiverData.masterAchievements = achievements;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.ACHIEVEMENT_MST_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// お知らせ情報
		/// </summary>
		public IEnumerator GetMasterAnnouncement()
		{
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			// Reads nowEraId from DApiReceiverData.playerData, so player data must be loaded
			// first, for example by GetPlayerStatusData with friend set to false. A null
			// playerData throws here, before any request, and no callback follows.
			string url = string.Format(URL_GET_MASTER_ANNOUNCEMENT, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", DApiReceiverData.playerData.nowEraId, PlatformManager.GetLocalCountryCode());

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							MasterAnnouncement[] announcements = JsonMapper.ToObject<MasterAnnouncement[]>(json2.ToString());
							DApiReceiverData.masterAnnouncements = announcements;
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.MASTER_ANNOUNCEMENT_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			SendMsg(msg);
			msg = null;
		}
		#endregion -マスターデータ取得

		#region -初期マップ情報取得
		/// <summary>
		/// 初期作成時に設置するマップオブジェクトを種類ごとに取得
		/// </summary>
		public IEnumerator GetMasterInitMapInfo(int eraId, int kind)
		{
			// Loads the objects placed when a map is first created, for one era and one kind. The
			// data is returned in apiObjData and resultData instead of being stored in
			// DApiReceiverData.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			// Stays null if the field is not an array, which still reports success.
			object mapObject = null;
			string url = string.Format(URL_GET_INIT_MAP_INFO, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", eraId, kind);

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject json2 = json.GetField("datas");
							// Every kind is read from the mapObstacleData field, and kind only
							// decides the element type: habitats, nests, or obstacle data for any
							// other value.
							json2 = json2.GetField("mapObstacleData");
							switch (kind) {
								case MapManager.MAP_KIND_HABITAT:
									if (json2.type == JSONObject.Type.ARRAY) {
										mapObject = JsonMapper.ToObject<List<HabitatData>>(json2.ToString());
									}
									break;
								case MapManager.MAP_KIND_NEST:
									if (json2.type == JSONObject.Type.ARRAY) {
										mapObject = JsonMapper.ToObject<List<NestData>>(json2.ToString());
									}
									break;
								default:
									if (json2.type == JSONObject.Type.ARRAY) {
										mapObject = JsonMapper.ToObject<List<ObstacleData>>(json2.ToString());
									}
									break;
							}
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.INIT_MAP_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					msg.apiObjData = mapObject;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			// resultData is set before the callback, so both the receiver and a caller polling
			// GetResultData see the same object.
			resultData = msg;
			SendMsg(msg);
			msg = null;
		}

		/// <summary>
		/// 初期作成時に設置するマップオブジェクトを全て取得
		/// </summary>
		public IEnumerator GetAllMasterInitMapInfo(int eraId)
		{
			// Fetches all initial map objects of one era into one PlayerMapUnifyInfo, which is
			// returned in apiObjData and resultData.
			bool dlFlag = false; 
			string errorMsg = "DinosaurAPI down";

			// Created once before the loop. A list filled during a failed attempt stays in it for
			// the next attempt, and any list whose field is not an array keeps the value a new
			// PlayerMapUnifyInfo starts with.
			PlayerMapUnifyInfo mapObject = new PlayerMapUnifyInfo();
			string url = string.Format(URL_GET_ALL_INIT_MAP_INFO, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsMasterdata/", eraId);

			DebugPlayMode.Log("url :" + url);

			DApiAccessResult msg = new DApiAccessResult();

			for (int i = 0; i < 3; i++) {
				WWW www = new WWW(url);
				yield return www;             

				string dinosaurApiData = setDinosaurApiData(www);
				try {
					if (dinosaurApiData != null) {
						JSONObject json = new JSONObject(dinosaurApiData);
						int code = (int)json.GetField("code").n;
						DebugPlayMode.Log("code:" + code);
						if (code == 1) {
							JSONObject datas = json.GetField("datas");
							JSONObject json2 = datas.GetField("dinosaurData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.dinosaurDatas = JsonMapper.ToObject<List<DinosaurData>>(json2.ToString());
							}
							json2 = datas.GetField("mapNestData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.nestDataLists = JsonMapper.ToObject<List<NestData>>(json2.ToString());
							}
							json2 = datas.GetField("mapObstacleData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.obstacleDataLists = JsonMapper.ToObject<List<ObstacleData>>(json2.ToString());
							}
							// The key names differ from the GetMapAllLists reply: this reply uses
							// map-prefixed keys, and habitats arrive as mapHabitat without a Data
							// suffix.
							json2 = datas.GetField("mapHabitat");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.habitatDataLists = JsonMapper.ToObject<List<HabitatData>>(json2.ToString());
							}
							json2 = datas.GetField("mapDecorationData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.decorationDataLists = JsonMapper.ToObject<List<DecorationData>>(json2.ToString());
							}
							json2 = datas.GetField("mapLabData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.labDataLists = JsonMapper.ToObject<List<LabData>>(json2.ToString());
							}
							json2 = datas.GetField("mapExploreCampData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.exploreCampDataLists = JsonMapper.ToObject<List<ExploreCampData>>(json2.ToString());
							}
							json2 = datas.GetField("mapFoodHouseData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.foodHouseDataLists = JsonMapper.ToObject<List<FoodHouseData>>(json2.ToString());
							}
							json2 = datas.GetField("mapCoinPotData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.coinPotDataLists = JsonMapper.ToObject<List<CoinPotData>>(json2.ToString());
							}
							json2 = datas.GetField("mapJewelMineData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.jewelMineDataLists = JsonMapper.ToObject<List<JewelMineData>>(json2.ToString());
							}
							json2 = datas.GetField("mapStorageData");
							if (json2.type == JSONObject.Type.ARRAY) {
								mapObject.storageDataLists = JsonMapper.ToObject<List<StorageData>>(json2.ToString());
							}
							dlFlag = true;
						} else {
							errorMsg = "DinosaurAPI error code:" + code;
						}
					}
				} catch (Exception ex) {
					errorMsg = "not json data:" + ex;
					DebugPlayMode.Log("not json data:" + ex);
				}

				msg.code = DApiAccessResult.EnumResult.INIT_ALL_MAP_INFO_RECEV_ERROR;
				msg.msg = errorMsg;
				if (dlFlag) {
					msg.code = DApiAccessResult.EnumResult.RECEV_OK;
					msg.apiObjData = mapObject;
					break;
				} else {
					yield return new WaitForSeconds (5f);
				}
			}
			resultData = msg;
			SendMsg(msg);
			msg = null;
		}
		#endregion -初期マップ情報取得

		#region -マスターサーチ
		/// <summary>
		/// IdからマスターDinosaurクラスをサーチする
		/// </summary>
		public static MasterDinosaur getMasterDinosaurFromId(int masterId, MasterDinosaur[] masterDatas) {
			// Linear search that returns the first entry whose id equals masterId, or null when
			// the array is null or has no match. For ids 1, 2, 5 and masterId 5, it returns the
			// third entry after three comparisons. Entries themselves must not be null.
			MasterDinosaur searchMaster = null;
			if(masterDatas == null) { 
				return searchMaster;
			}

			for (int i = 0; i < masterDatas.Length; i ++) {

				if(masterDatas[i].id == masterId) {
					searchMaster = masterDatas[i];
					break;
				}
			}
			return searchMaster;
		}


		/// <summary>
		/// IdからDinosaurNameListをサーチする
		/// </summary>
		public static MasterNameList getMasterNameListFromId(int masterId, MasterNameList[] masterDatas) {
			// Same first-match linear search over name lists. It returns null for a null array or
			// a missing id.
			MasterNameList retList = null;
			if(masterDatas == null) { 
				return retList;
			}

			for (int i = 0; i < masterDatas.Length; i ++) {

				if(masterDatas[i].id == masterId ) {
					retList = masterDatas[i];
					break;
				}
			}
			return retList;
		}

		/// <summary>
		/// IdからDinosaurAttributeをサーチする
		/// </summary>
		public static MasterDinosaurAttribute getMasterDinosaurAttributeFromId(int masterId, MasterDinosaurAttribute[] masterDatas) {
			// Same first-match linear search over attribute entries. It returns null for a null
			// array or a missing id.
			MasterDinosaurAttribute retList = null;
			if(masterDatas == null) { 
				return retList;
			}

			for (int i = 0; i < masterDatas.Length; i ++) {

				if(masterDatas[i].id == masterId ) {
					retList = masterDatas[i];
					break;
				}
			}
			return retList;
		}

		/// <summary>
		/// IdからPurchaseItemをサーチする
		/// </summary>
		public static PurchaseItem getMasterPurchaseFromId(int masterId, PurchaseItem[] masterDatas) {
			// Same first-match linear search over purchase items. It returns null for a null array
			// or a missing id.
			PurchaseItem retList = null;
			if(masterDatas == null) { 
				return retList;
			}

			for (int i = 0; i < masterDatas.Length; i ++) {

				if(masterDatas[i].id == masterId ) {
					retList = masterDatas[i];
					break;
				}
			}
			return retList;
		}
		#endregion

		#region -プッシュ通知
		/// <summary>
		/// 端末にプッシュ通知登録を行う
		/// </summary>
		public void SetRegisterForRemoteNotificationTypes()
		{
		}
		
		/// <summary>
		/// 送られてきた情報からプッシュ通知登録を行う
		/// </summary>
		public void SetPushNotificationToken(int playerId, byte[] token)
		{
		}

		/// <summary>
		/// 送られてきた情報からプッシュ通知登録を行う
		/// </summary>
		public void SetPushNotificationToken(int playerId, string token)
		{   
			// The token is escaped and placed in the URL path after the player id. The WWW request
			// starts when it is constructed, but nothing here waits for it, reads the reply or
			// calls SendMsg.
			token = WWW.EscapeURL(token);
			string url = string.Format(URL_PUSH_NOTIFICATION_TOKEN, "http://api.dinosaur.example/dinosaurAPI/HttpRequestsGameAuthentication/", playerId, token);
			WWW www = new WWW(url);
			DebugPlayMode.Log("Notification Url:" + url);
		}
		#endregion

    }

}
