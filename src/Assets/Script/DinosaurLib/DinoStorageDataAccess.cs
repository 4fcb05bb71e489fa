/*
 * Stores game state in Unity PlayerPrefs as LitJson text and loads it back into the static
 * DApiReceiverData and EffectMeasureData areas. Player data uses one fixed key. Map data uses
 * twelve keys per era, made by putting the era id into each {0} template. Effect-measure data uses
 * one key per list plus a summary record. Saves always read from the static areas, and the
 * ToComarea loaders overwrite them, so a load replaces what is in memory. A missing key reads back
 * as default or as an empty list.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace DinosaurLib
{
	/// <summary>
	/// 端末保存クラス
	/// ・DApiReceiverData（共通エリア）のプレイヤーデータ・時代ごとのマップ情報・効果測定データを
	///   PlayerPrefsへJSON（LitJson）で保存／読み込みする
	/// </summary>
	public static class DinoStorageDataAccess
	{
		//プレイヤーデータのキー
		private const string KEY_PLAYER_DATA = "KEY_PLAYER_DATA";
		//ゲーム終了日時のキー
		private const string KEY_GAME_END_DATETIME = "KEY_GAME_END_DATETIME";
		//マップ情報のキー（{0}:時代ID）
		private const string KEY_DINOSAUR_DATAS = "KEY_DINOSAUR_DATAS_{0}";
		/// <summary>
		/// With era 3, string.Format turns each template into a key such as
		/// KEY_HABITAT_DATA_LISTS_3, so every era keeps its own copy of each list.
		/// </summary>
		private const string KEY_HABITAT_DATA_LISTS = "KEY_HABITAT_DATA_LISTS_{0}";
		private const string KEY_DECORATION_DATA_LISTS = "KEY_DECORATION_DATA_LISTS_{0}";
		private const string KEY_NEST_DATA_LISTS = "KEY_NEST_DATA_LISTS_{0}";
		private const string KEY_LAB_DATA_LISTS = "KEY_LAB_DATA_LISTS_{0}";
		private const string KEY_EXPLORECAMP_DATA_LISTS = "KEY_EXPLORECAMP_DATA_LISTS_{0}";
		private const string KEY_FOOD_DATA_LISTS = "KEY_FOOD_DATA_LISTS_{0}";
		private const string KEY_OBSTACLE_DATA_LISTS = "KEY_OBSTACLE_DATA_LISTS_{0}";
		private const string KEY_COIN_POT_DATA_LISTS = "KEY_COIN_POT_DATA_LISTS_{0}";
		private const string KEY_JEWEL_MINE_DATA_LISTS = "KEY_JEWEL_MINE_DATA_LISTS_{0}";
		private const string KEY_STORAGE_DATA_LISTS = "KEY_STORAGE_DATA_LISTS_{0}";
		private const string KEY_SUMMONER_OBJECT_DATA_LISTS = "KEY_SUMMONER_OBJECT_DATA_LISTS_{0}";
		//効果測定データのキー
		private const string KEY_EFFECT_MEASURE_IN_TOTAL = "KEY_EFFECT_MEASURE_IN_TOTAL";
		private const string KEY_EFFECT_MEASURE_COIN_JEWELS = "KEY_EFFECT_MEASURE_COIN_JEWELS";
		private const string KEY_EFFECT_MEASURE_BILLINGS = "KEY_EFFECT_MEASURE_BILLINGS";
		private const string KEY_EFFECT_MEASURE_DINOSAUR_SELLS = "KEY_EFFECT_MEASURE_DINOSAUR_SELLS";
		private const string KEY_EFFECT_MEASURE_LABS = "KEY_EFFECT_MEASURE_LABS";
		private const string KEY_EFFECT_MEASURE_EXPLORES = "KEY_EFFECT_MEASURE_EXPLORES";
		private const string KEY_EFFECT_MEASURE_GOALS = "KEY_EFFECT_MEASURE_GOALS";
		private const string KEY_EFFECT_MEASURE_EGGS = "KEY_EFFECT_MEASURE_EGGS";
		private const string KEY_EFFECT_MEASURE_SUMMON_DINOSAURES = "KEY_EFFECT_MEASURE_SUMMON_DINOSAURES";
		private const string KEY_EFFECT_MEASURE_FACEBOOK_INVITES = "KEY_EFFECT_MEASURE_FACEBOOK_INVITES";
		//Tipsファイル
		private const string TIPS_INFO_PATH = "Files/tips_info";

		#region 共通
		/// <summary>
		/// リストをJSONにしてPlayerPrefsへ保存する（空のリスト・nullは空文字）
		/// </summary>
		public static void SetPlayerPrefsData<T>(string key, List<T> data)
		{
			// A null list is stored as an empty string, which GetPlayerPrefsData treats as nothing
			// saved, so GetPlayerPrefsList returns it as an empty list. Nothing here calls
			// PlayerPrefs.Save, so the text reaches disk only when Unity writes its prefs.
			PlayerPrefs.SetString(key, (data == null) ? string.Empty : Util.ListConvertJson<T>(data));
		}

		/// <summary>
		/// PlayerPrefsのJSONを読み込む（保存されていなければdefault）
		/// </summary>
		private static T GetPlayerPrefsData<T>(string key)
		{
			string json = PlayerPrefs.GetString(key, string.Empty);
			// A missing key and a stored empty string both end here, giving null for reference
			// types.
			if (string.IsNullOrEmpty(json)) {
				return default(T);
			}
			// Any exception LitJson raises for text it cannot map is not caught here and reaches
			// the caller.
			return JsonMapper.ToObject<T>(json);
		}

		/// <summary>
		/// リストを読み込む（保存されていなければ空のリスト）
		/// </summary>
		private static List<T> GetPlayerPrefsList<T>(string key)
		{
			List<T> list = GetPlayerPrefsData<List<T>>(key);
			// Callers therefore never receive a null list, so the loaders can assign the result
			// straight into the shared areas.
			return list ?? new List<T>();
		}
		#endregion

		#region プレイヤーデータ
		/// <summary>
		/// セーブファイル（プレイヤーデータ）が端末に存在するか
		/// </summary>
		public static bool playerDataExisToDevicet()
		{
			// Only the player-data key is checked; map and effect-measure keys may still be
			// absent, and their loaders return empty lists for them.
			return PlayerPrefs.HasKey(KEY_PLAYER_DATA);
		}

		/// <summary>
		/// 共通エリアのプレイヤーデータを端末に保存する
		/// </summary>
		public static void DinosaurPlayerStatusDataSaveToDevice()
		{
			// Written in one piece with JsonMapper because playerData is a single object, not a
			// list.
			PlayerPrefs.SetString(KEY_PLAYER_DATA, JsonMapper.ToJson(DApiReceiverData.playerData));
		}

		/// <summary>
		/// 端末のプレイヤーデータを共通エリアに読み込む
		/// </summary>
		public static void DinosaurPlayerStatusDataReadFromDeviceToComarea()
		{
			PlayerData playerData = GetPlayerPrefsData<PlayerData>(KEY_PLAYER_DATA);
			// When nothing is saved, the in-memory playerData is kept instead of being set to
			// null.
			if (playerData != null) {
				DApiReceiverData.playerData = playerData;
			}
		}
		#endregion

		#region マップ情報
		/// <summary>
		/// 共通エリアのマップ情報を指定した時代のデータとして端末に保存する
		/// </summary>
		public static void DinosaurMapDataSaveToDevice(int eraId)
		{
			// The era id only chooses the keys; the lists written are whatever DApiReceiverData
			// holds now, so the caller must pass the era they belong to.
			SetPlayerPrefsData(string.Format(KEY_DINOSAUR_DATAS, eraId), DApiReceiverData.dinosaurDatas);
			SetPlayerPrefsData(string.Format(KEY_HABITAT_DATA_LISTS, eraId), DApiReceiverData.habitatDataLists);
			SetPlayerPrefsData(string.Format(KEY_DECORATION_DATA_LISTS, eraId), DApiReceiverData.decorationDataLists);
			SetPlayerPrefsData(string.Format(KEY_NEST_DATA_LISTS, eraId), DApiReceiverData.nestDataLists);
			SetPlayerPrefsData(string.Format(KEY_LAB_DATA_LISTS, eraId), DApiReceiverData.labDataLists);
			SetPlayerPrefsData(string.Format(KEY_EXPLORECAMP_DATA_LISTS, eraId), DApiReceiverData.exploreCampDataLists);
			SetPlayerPrefsData(string.Format(KEY_FOOD_DATA_LISTS, eraId), DApiReceiverData.foodHouseDataLists);
			SetPlayerPrefsData(string.Format(KEY_OBSTACLE_DATA_LISTS, eraId), DApiReceiverData.obstacleDataLists);
			SetPlayerPrefsData(string.Format(KEY_COIN_POT_DATA_LISTS, eraId), DApiReceiverData.coinPotDataLists);
			SetPlayerPrefsData(string.Format(KEY_JEWEL_MINE_DATA_LISTS, eraId), DApiReceiverData.jewelMineDataLists);
			SetPlayerPrefsData(string.Format(KEY_STORAGE_DATA_LISTS, eraId), DApiReceiverData.storageDataLists);
			SetPlayerPrefsData(string.Format(KEY_SUMMONER_OBJECT_DATA_LISTS, eraId), DApiReceiverData.summonerObjectDataLists);
		}

		/// <summary>
		/// 端末に保存された指定した時代のマップ情報を読み込む
		/// </summary>
		public static PlayerMapUnifyInfo DinosaurMapDataReadFromDevice(int eraId)
		{
			PlayerMapUnifyInfo info = new PlayerMapUnifyInfo();
			// An era that was never saved yields a PlayerMapUnifyInfo with twelve empty lists.
			info.dinosaurDatas = GetPlayerPrefsList<DinosaurData>(string.Format(KEY_DINOSAUR_DATAS, eraId));
			info.habitatDataLists = GetPlayerPrefsList<HabitatData>(string.Format(KEY_HABITAT_DATA_LISTS, eraId));
			info.decorationDataLists = GetPlayerPrefsList<DecorationData>(string.Format(KEY_DECORATION_DATA_LISTS, eraId));
			info.nestDataLists = GetPlayerPrefsList<NestData>(string.Format(KEY_NEST_DATA_LISTS, eraId));
			info.labDataLists = GetPlayerPrefsList<LabData>(string.Format(KEY_LAB_DATA_LISTS, eraId));
			info.exploreCampDataLists = GetPlayerPrefsList<ExploreCampData>(string.Format(KEY_EXPLORECAMP_DATA_LISTS, eraId));
			info.foodHouseDataLists = GetPlayerPrefsList<FoodHouseData>(string.Format(KEY_FOOD_DATA_LISTS, eraId));
			info.obstacleDataLists = GetPlayerPrefsList<ObstacleData>(string.Format(KEY_OBSTACLE_DATA_LISTS, eraId));
			info.coinPotDataLists = GetPlayerPrefsList<CoinPotData>(string.Format(KEY_COIN_POT_DATA_LISTS, eraId));
			info.jewelMineDataLists = GetPlayerPrefsList<JewelMineData>(string.Format(KEY_JEWEL_MINE_DATA_LISTS, eraId));
			info.storageDataLists = GetPlayerPrefsList<StorageData>(string.Format(KEY_STORAGE_DATA_LISTS, eraId));
			info.summonerObjectDataLists = GetPlayerPrefsList<SummonerObjectData>(string.Format(KEY_SUMMONER_OBJECT_DATA_LISTS, eraId));
			return info;
		}

		/// <summary>
		/// 端末に保存された指定した時代のマップ情報を共通エリアに読み込む
		/// </summary>
		public static void DinosaurMapDataReadFromDeviceToComarea(int eraId)
		{
			PlayerMapUnifyInfo info = DinosaurMapDataReadFromDevice(eraId);
			// Every list is replaced, with empty lists for an unsaved era, so no data from the
			// previously loaded era stays in the shared area.
			DApiReceiverData.dinosaurDatas = info.dinosaurDatas;
			DApiReceiverData.habitatDataLists = info.habitatDataLists;
			DApiReceiverData.decorationDataLists = info.decorationDataLists;
			DApiReceiverData.nestDataLists = info.nestDataLists;
			DApiReceiverData.labDataLists = info.labDataLists;
			DApiReceiverData.exploreCampDataLists = info.exploreCampDataLists;
			DApiReceiverData.foodHouseDataLists = info.foodHouseDataLists;
			DApiReceiverData.obstacleDataLists = info.obstacleDataLists;
			DApiReceiverData.coinPotDataLists = info.coinPotDataLists;
			DApiReceiverData.jewelMineDataLists = info.jewelMineDataLists;
			DApiReceiverData.storageDataLists = info.storageDataLists;
			DApiReceiverData.summonerObjectDataLists = info.summonerObjectDataLists;
		}
		#endregion

		#region 効果測定データ
		/// <summary>
		/// 効果測定データ（未送信分）を端末に保存する
		/// </summary>
		public static void EffectMeasureDataSaveToDevice()
		{
			// The summary is one object, so it goes through JsonMapper directly; the nine lists go
			// through SetPlayerPrefsData.
			PlayerPrefs.SetString(KEY_EFFECT_MEASURE_IN_TOTAL, JsonMapper.ToJson(EffectMeasureData.memberShipStMeasureInTotal));
			SetPlayerPrefsData(KEY_EFFECT_MEASURE_COIN_JEWELS, EffectMeasureData.effectMeasureCoinJewels);
			SetPlayerPrefsData(KEY_EFFECT_MEASURE_BILLINGS, EffectMeasureData.effectMeasureBillings);
			SetPlayerPrefsData(KEY_EFFECT_MEASURE_DINOSAUR_SELLS, EffectMeasureData.effectMeasureDinosaurSells);
			SetPlayerPrefsData(KEY_EFFECT_MEASURE_LABS, EffectMeasureData.effectMeasureLabs);
			SetPlayerPrefsData(KEY_EFFECT_MEASURE_EXPLORES, EffectMeasureData.effectMeasureExplores);
			SetPlayerPrefsData(KEY_EFFECT_MEASURE_GOALS, EffectMeasureData.effctMeasureGoals);
			SetPlayerPrefsData(KEY_EFFECT_MEASURE_EGGS, EffectMeasureData.effectMeasureEggs);
			SetPlayerPrefsData(KEY_EFFECT_MEASURE_SUMMON_DINOSAURES, EffectMeasureData.effectMeasureSummonDinosaures);
			SetPlayerPrefsData(KEY_EFFECT_MEASURE_FACEBOOK_INVITES, EffectMeasureData.effectMeasureFacebookInvites);
		}

		/// <summary>
		/// 端末の効果測定データを読み込む（保存されていなければ計測データをクリアする）
		/// </summary>
		/// <param name="dinosaurCnt">恐竜マスタの件数</param>
		public static void EffectMeasureDataReadFromDevice(int dinosaurCnt)
		{
			EffectMeasureInTotal total = GetPlayerPrefsData<EffectMeasureInTotal>(KEY_EFFECT_MEASURE_IN_TOTAL);
			// The summary record marks saved measure data. Without it, no list is read and
			// dinosaurClear is called with dinosaurCnt instead.
			if (total == null) {
				EffectMeasureData.dinosaurClear(dinosaurCnt);
				return;
			}
			EffectMeasureData.memberShipStMeasureInTotal = total;
			// Once the summary exists, a list whose key is missing becomes empty instead of
			// keeping its in-memory contents.
			EffectMeasureData.effectMeasureCoinJewels = GetPlayerPrefsList<EffectMeasureCoinJewel>(KEY_EFFECT_MEASURE_COIN_JEWELS);
			EffectMeasureData.effectMeasureBillings = GetPlayerPrefsList<EffectMeasureBilling>(KEY_EFFECT_MEASURE_BILLINGS);
			EffectMeasureData.effectMeasureDinosaurSells = GetPlayerPrefsList<EffectMeasureDinosaurSell>(KEY_EFFECT_MEASURE_DINOSAUR_SELLS);
			EffectMeasureData.effectMeasureLabs = GetPlayerPrefsList<EffectMeasureLab>(KEY_EFFECT_MEASURE_LABS);
			EffectMeasureData.effectMeasureExplores = GetPlayerPrefsList<EffectMeasureExplore>(KEY_EFFECT_MEASURE_EXPLORES);
			EffectMeasureData.effctMeasureGoals = GetPlayerPrefsList<EffectMeasureGoal>(KEY_EFFECT_MEASURE_GOALS);
			EffectMeasureData.effectMeasureEggs = GetPlayerPrefsList<EffectMeasureEgg>(KEY_EFFECT_MEASURE_EGGS);
			EffectMeasureData.effectMeasureSummonDinosaures = GetPlayerPrefsList<EffectMeasureSummonDinosaur>(KEY_EFFECT_MEASURE_SUMMON_DINOSAURES);
			EffectMeasureData.effectMeasureFacebookInvites = GetPlayerPrefsList<EffectMeasureFacebookInvite>(KEY_EFFECT_MEASURE_FACEBOOK_INVITES);
		}
		#endregion

		#region その他
		/// <summary>
		/// ゲーム終了日時を端末に保存する
		/// </summary>
		public static void SetGameEndDatetime(DateTime dt)
		{
			// ToBinary packs the ticks and the DateTime.Kind into one long, so FromBinary restores
			// the same Kind.
			PlayerPrefs.SetString(KEY_GAME_END_DATETIME, dt.ToBinary().ToString());
		}

		/// <summary>
		/// 端末に保存されたゲーム終了日時（保存されていなければDateTime.FromBinary(0)）
		/// </summary>
		public static DateTime GetGameEndDatetime()
		{
			long binary;
			// The default "0" and any text that does not parse both leave binary at 0, which gives
			// DateTime.MinValue.
			long.TryParse(PlayerPrefs.GetString(KEY_GAME_END_DATETIME, "0"), out binary);
			return DateTime.FromBinary(binary);
		}

		/// <summary>
		/// Tips情報を読み込んでログに出す
		/// </summary>
		public static void GetTipsInfo()
		{
			// Resources.Load takes the path under a Resources folder without its extension;
			// anything that is not a TextAsset turns null through the as-cast and is only logged.
			TextAsset file = Resources.Load(TIPS_INFO_PATH) as TextAsset;
			if (file == null) {
				DebugPlayMode.Log("GetTipsInfo no file:" + TIPS_INFO_PATH);
				return;
			}
			// Each entry returned by Util.GetArrayTipsInfo is only logged; nothing is returned or
			// stored.
			foreach (string tips in Util.GetArrayTipsInfo(file.text)) {
				DebugPlayMode.Log("GetTipsInfo:" + tips);
			}
		}
		#endregion
	}
}
