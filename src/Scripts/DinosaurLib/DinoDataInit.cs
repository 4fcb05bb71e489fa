/*
 * Builds and migrates the player's save state held in the static DApiReceiverData fields. For a
 * new player, PlayerDataInit resets the player record and the map lists, then downloads each era's
 * initial map data, stores it through DinoStorageDataAccess under era-suffixed keys, and reads era
 * 1 back. PlayerDataAppendInit instead takes a record that is already loaded and grows or fills
 * each per-master array to match the current master data, handing view flags, special expansions,
 * era timestamps and purchase flags to helpers. Both paths need the master arrays in
 * DApiReceiverData loaded first, because sizes and ids are copied from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;
using UnityEngine;

namespace DinosaurLib
{
	/// <summary>
	/// A MonoBehaviour because the download step starts coroutines and attaches a DApiAccess
	/// component to the same GameObject. The static append methods need no instance.
	/// </summary>
	public class DinoDataInit : MonoBehaviour
	{
		/// <summary>
		/// Set when an era download uses up its retries without usable data. Nothing in this class
		/// clears it, so it stays true for the life of the component even if later downloads
		/// succeed.
		/// </summary>
		private bool		error			= false;
	
		public DinoDataInit()
		{
		}
		
		#region public関数
		/// <summary>
		/// Callers check this after PlayerDataInit or CretaceousMapInit finishes, because those
		/// coroutines complete normally whether or not a download failed.
		/// </summary>
		public bool Error()
		{
			return error;
		}
		
		/// <summary>Playerデータを初期化orロードする関数</summary>
		public IEnumerator PlayerDataInit(int playerId, string playerName, int type)
		{
			// PlayerStatus初期化
			PlayerStatusInit(playerId, playerName, type);
			
			// PlayerMap初期化
			PlayerMapInit();

			//全マップのマスターデータ取得&保存
			yield return StartCoroutine(GetAllObjectDataToStorage(1));
			// The eras are fetched one after another, and each yield waits for the previous
			// download and its storage writes to finish. A failed era only sets the error flag and
			// does not stop the later ones.
			yield return StartCoroutine(GetAllObjectDataToStorage(2));
			yield return StartCoroutine(GetAllObjectDataToStorage(3));
		
			// Only era id 1 is passed to the read-back call here. Eras 2 and 3 stay under their
			// own keys and are not loaded by this method.
			DinoStorageDataAccess.DinosaurMapDataReadFromDeviceToComarea(1);
			// These research fields are set on the record PlayerStatusInit created, after the
			// downloads. resultIsReflected starts at 1, the same value PlayerDataAppendInit uses
			// when it has to create researchResults.
			DApiReceiverData.playerData.researchProgress = new int[3];
			DApiReceiverData.playerData.researchResults = new int[3];
			DApiReceiverData.playerData.resultIsReflected = 1;
			
			// One last frame yield before the coroutine ends, so a caller waiting on it resumes a
			// frame later.
			yield return null;
		}
		
		/// <summary>Playerステータスデータを初期化orロードする関数</summary>
		private void PlayerStatusInit(int playerId, string playerName, int type)
		{
			// Replaces the whole player record, so any field not assigned below keeps the new
			// object's defaults. The master arrays read throughout (dinosaurMasters,
			// masterExpands, masterGoals and so on) must already be populated, since a null one
			// throws at its Length.
			DApiReceiverData.playerData = new PlayerData();
			
			//現在の時代を１に設定
			DApiReceiverData.playerData.nowEraId = 1;
			DApiReceiverData.playerData.playerNo = playerId;
			// versionCode 2 makes CretaceousMapInit skip its upgrade branch for new players,
			// because that branch runs only for codes 0 and 1.
			DApiReceiverData.playerData.versionCode = 2;
	
			//-------拡張エリア関連
			//拡張マップの情報を初期化
			DApiReceiverData.playerData.expansionInfo = new ExpansionInfo[3];
			// One entry per slot of the three-element array, each starting with no 0 and status 2.
			for( int i = 0; i < DApiReceiverData.playerData.expansionInfo.Length; i++ )
			{
				DApiReceiverData.playerData.expansionInfo[i] = new ExpansionInfo();
				DApiReceiverData.playerData.expansionInfo[i].no		= 0;
				DApiReceiverData.playerData.expansionInfo[i].status	= 2;
			}
			DApiReceiverData.playerData.expansionSpecialData = new ExpansionSpecialData[3];
			// Builds up to three entries and stops at the first index the master list lacks. If
			// masterExpandSpecials has length 2, entries 0 and 1 are filled and entry 2 stays
			// null. Each item copies its no from the matching master expand condition, so items
			// line up by index with expandConditions.
			for(int i = 0; i < 3; i++)
			{
				//BBから取得していないsexualityマップの初期化を避ける
				if(DApiReceiverData.masterExpandSpecials.Length < i+1)
				{
					break;
				}
				DApiReceiverData.playerData.expansionSpecialData[i] = new ExpansionSpecialData();
				DApiReceiverData.playerData.expansionSpecialData[i].items = new ExpansionInfo[DApiReceiverData.masterExpandSpecials[i].expandConditions.Length];
				for(int j = 0; j < DApiReceiverData.playerData.expansionSpecialData[i].items.Length; j++)
				{
					DApiReceiverData.playerData.expansionSpecialData[i].items[j] = new ExpansionInfo();
					DApiReceiverData.playerData.expansionSpecialData[i].items[j].no =
						DApiReceiverData.masterExpandSpecials[i].expandConditions[j].no;
				}
			}
			//------------
			
			DApiReceiverData.playerData.playerName = playerName;
			
			DApiReceiverData.playerData.totalExp = 0;
			
			//----最終プレイ時間の保存
			DateTime dt = DinoDateTime.GetDinosaurPstTime();
			// All three lastPlayTime slots get the same timestamp, taken once from
			// DinoDateTime.GetDinosaurPstTime.
			DApiReceiverData.playerData.lastPlayTime = new DateTime[3];
			for(int i = 0; i < 3; i++)
			{
				DApiReceiverData.playerData.lastPlayTime[i] = new DateTime();
				DApiReceiverData.playerData.lastPlayTime[i] = dt;
			}
			
			//-------チュートリアル進行度
			DApiReceiverData.playerData.type = type;
			
			//----エリアごとの達成状況のタイムスタンプの初期化
			// イベントが終了して進むのでここでは日付は放り込まない				
			DApiReceiverData.playerData.achieveEraTime = new DateTime[3];
			// DateTime.FromBinary(0L) gives a DateTime with zero ticks. CretaceousMapInit tests
			// ToBinary() == 0 on slot 2 as its condition, so this value works as the not-yet-set
			// marker.
			for(int i = 0; i < 3; i++)
			{
				DApiReceiverData.playerData.achieveEraTime[i] = DateTime.FromBinary(0L);
			}
			
			//払ったコインの情報を格納する変数
			DApiReceiverData.playerData.purchaseFlag = new int[3];
			
			//ごほうびを受け取るフラグ
			DApiReceiverData.playerData.rewardGetFlag = new int[3];
			
			//----フレンド
			//その日にフレンドにプレゼントを送った回数
			DApiReceiverData.playerData.friendGiftSendCount = 0;
			//日付をまたいだ際の再確認日時の初期化
			DApiReceiverData.playerData.friendGiftCheckTime = new DateTime();
			//フレンドにプレゼントを送った履歴の初期化
			DApiReceiverData.playerData.friendGiftSendList = new List<PlayerFriendData>();
			
			DApiReceiverData.playerData.breedHistories = new List<BreedHistory>();
			
			//ビューのゲームのフラグ管理を初期化
			DApiReceiverData.playerData.playerViewManege = new PlayerViewManage();
			
			// Each view-flag array below holds one PlayerViewItem per master entry, in master
			// order, with masterId copied from that entry. PlayerViewManegeAppend relies on this
			// index alignment when it grows most of these arrays.
			int maxNum = DApiReceiverData.dinosaurMasters.Length;
			
			DApiReceiverData.playerData.playerViewManege.eggs = new PlayerViewItem[maxNum];
			for(int i = 0; i < maxNum; i++)
			{
				DApiReceiverData.playerData.playerViewManege.eggs[i] = new PlayerViewItem();
				DApiReceiverData.playerData.playerViewManege.eggs[i].masterId = DApiReceiverData.dinosaurMasters[i].id;
			}
			
			maxNum = DApiReceiverData.masterDecorationLists.Length;
			DApiReceiverData.playerData.playerViewManege.decorations = new PlayerViewItem[maxNum];
			for(int i = 0; i < maxNum; i++)
			{
				DApiReceiverData.playerData.playerViewManege.decorations[i] = new PlayerViewItem();
				DApiReceiverData.playerData.playerViewManege.decorations[i].masterId = DApiReceiverData.masterDecorationLists[i].id;
			}
			
			maxNum = DApiReceiverData.masterHabitatLists.Length;
			DApiReceiverData.playerData.playerViewManege.habitats = new PlayerViewItem[maxNum];
			for(int i = 0; i < maxNum; i++)
			{
				DApiReceiverData.playerData.playerViewManege.habitats[i] = new PlayerViewItem();
				DApiReceiverData.playerData.playerViewManege.habitats[i].masterId = DApiReceiverData.masterHabitatLists[i].id;
			}
			
			// The expansion flags flatten every expand condition of every masterExpands entry into
			// one array. For two entries with 3 and 2 conditions, totalExpandNum is 5 and the
			// order is entry 0's conditions 0..2 followed by entry 1's conditions 0..1.
			// expandCount walks that flat index.
			int totalExpandNum = 0;
			
			maxNum = DApiReceiverData.masterExpands.Length;
			for(int i = 0; i < maxNum; i++)
			{
				int num = DApiReceiverData.masterExpands[i].expandConditions.Length;
				totalExpandNum += num;
			}
			
			DApiReceiverData.playerData.playerViewManege.expansion = new PlayerViewItem[totalExpandNum];
			int expandCount = 0;
			for(int i = 0; i < maxNum; i++)
			{
				int maxExpand = DApiReceiverData.masterExpands[i].expandConditions.Length;
				for(int j = 0; j < maxExpand; j++)
				{
					DApiReceiverData.playerData.playerViewManege.expansion[expandCount] = new PlayerViewItem();
					DApiReceiverData.playerData.playerViewManege.expansion[expandCount].masterId = DApiReceiverData.masterExpands[i].expandConditions[j].id;
					expandCount++;
				}
			}
			
			// Same flattening for the special expansions. Unlike expansionSpecialData above, this
			// counts every masterExpandSpecials entry, not only the first three.
			maxNum = DApiReceiverData.masterExpandSpecials.Length;
			totalExpandNum = 0;
			for(int i = 0; i < maxNum; i++)
			{
				int num = DApiReceiverData.masterExpandSpecials[i].expandConditions.Length;
				totalExpandNum += num;
			}
			
			DApiReceiverData.playerData.playerViewManege.expansionSpecial = new PlayerViewItem[totalExpandNum];
			expandCount = 0;
			for(int i = 0; i < maxNum; i++)
			{
				int maxExpand = DApiReceiverData.masterExpandSpecials[i].expandConditions.Length;
				for(int j = 0; j < maxExpand; j++)
				{
					DApiReceiverData.playerData.playerViewManege.expansionSpecial[expandCount] = new PlayerViewItem();
					DApiReceiverData.playerData.playerViewManege.expansionSpecial[expandCount].masterId = DApiReceiverData.masterExpandSpecials[i].expandConditions[j].id;
					expandCount++;
				}
			}
			
			maxNum = DApiReceiverData.masterFoods.Length;
			DApiReceiverData.playerData.playerViewManege.foods = new PlayerViewItem[maxNum];
			for(int i = 0; i < maxNum; i++)
			{
				DApiReceiverData.playerData.playerViewManege.foods[i] = new PlayerViewItem();
				DApiReceiverData.playerData.playerViewManege.foods[i].masterId = DApiReceiverData.masterFoods[i].id;
			}
			// Fixed at 9 slots rather than a master length. PlayerViewManegeAppend pads older
			// saves to the same 9.
			DApiReceiverData.playerData.playerViewManege.factory = new int[9];
			
			maxNum = DApiReceiverData.masterStorages.Length;
			DApiReceiverData.playerData.playerViewManege.storages = new PlayerViewItem[maxNum];
			for(int i = 0; i < maxNum; i++)
			{
				DApiReceiverData.playerData.playerViewManege.storages[i] = new PlayerViewItem();
				DApiReceiverData.playerData.playerViewManege.storages[i].masterId = DApiReceiverData.masterStorages[i].id;
			}
			
			maxNum = DApiReceiverData.masterSummonerObjectLists.Length;
			DApiReceiverData.playerData.playerViewManege.summoneres = new PlayerViewItem[maxNum];
			for(int i = 0; i < maxNum; i++)
			{
				DApiReceiverData.playerData.playerViewManege.summoneres[i] = new PlayerViewItem();
				DApiReceiverData.playerData.playerViewManege.summoneres[i].masterId = DApiReceiverData.masterSummonerObjectLists[i].id;
			}
			
			// 図鑑情報の初期化
			int maxNum_dinosaur = DApiReceiverData.dinosaurMasters.Length;;
			// The collection, hint, reward and collection-view arrays are all sized by
			// dinosaurMasters, so index i refers to dinosaurMasters[i] in each.
			// PlayerDataAppendInit grows each of them when the master list gets longer.
			DApiReceiverData.playerData.dinosaurCollections = new int[maxNum_dinosaur];
			
			// お知らせビューのフラグを初期化
			DApiReceiverData.playerData.playerNotification = new PlayerNotification();
			
			DApiReceiverData.playerData.hintPurchase		= new int[maxNum_dinosaur];
			
			DApiReceiverData.playerData.collectionReward	= new int[maxNum_dinosaur];
			
			//図鑑更新フラグの初期化
			DApiReceiverData.playerData.dinosaurCollectionViewManages	= new int[maxNum_dinosaur];
			for( int i = 0 ; i < maxNum_dinosaur ; ++i )
			{
				DApiReceiverData.playerData.dinosaurCollectionViewManages[i]	= 0;
			}
	
			// プレイヤー情報
			DApiReceiverData.playerData.statusInfo = new PlayerStatusInfo();
			// statusInfo has to exist before CretaceousMapInit writes to its coins and foods
			// arrays.
			DApiReceiverData.playerData.statusInfo.gameInit();
			
			// 目標
			maxNum = DApiReceiverData.masterGoals.Length;
			// Goals follow the master by position and carry its Type. A master goal with null
			// items gives null player items, and PlayerDataAppendInit keeps that rule.
			DApiReceiverData.playerData.playerGoals = new PlayerGoalJsonFormat[maxNum];
			for(int i = 0; i < maxNum; i++)
			{
				DApiReceiverData.playerData.playerGoals[i] = new PlayerGoalJsonFormat();
				DApiReceiverData.playerData.playerGoals[i].Type = DApiReceiverData.masterGoals[i].Type;
				if(DApiReceiverData.masterGoals[i].items == null)
				{
					DApiReceiverData.playerData.playerGoals[i].items = null;
				}
				else
				{
					int maxExpand = DApiReceiverData.masterGoals[i].items.Length;
					DApiReceiverData.playerData.playerGoals[i].items = new PlayerGoalInfo[maxExpand];
					for(int j = 0; j < DApiReceiverData.masterGoals[i].items.Length; j++)
					{
						DApiReceiverData.playerData.playerGoals[i].items[j] = new PlayerGoalInfo();
						DApiReceiverData.playerData.playerGoals[i].items[j].id = DApiReceiverData.masterGoals[i].items[j].id;
					}
				}
			}
			
			// 実績
			maxNum = DApiReceiverData.masterAchievements.Length;
			DApiReceiverData.playerData.playerAchievements = new AchievementJsonFormat[maxNum];
			for(int i = 0; i < maxNum; i++)
			{
				DApiReceiverData.playerData.playerAchievements[i] = new AchievementJsonFormat();
				// The entry is allocated first and then replaced by null when the master slot is
				// null, so a null master achievement gives a null player achievement. Otherwise
				// each master attribute gets a player attribute whose item counters start at zero.
				if(DApiReceiverData.masterAchievements[i] == null)
				{
					DApiReceiverData.playerData.playerAchievements[i] = null;
				}
				else
				{
					int num = DApiReceiverData.masterAchievements[i].attributes.Length;
					DApiReceiverData.playerData.playerAchievements[i].attributes = new AchievementAttribute[num];
					for(int j = 0; j < num; j++)
					{
						AchievementItem ai = new AchievementItem();
						ai.no = 0;
						ai.maxCount = 0;
						ai.nowCount = 0;
						
						DApiReceiverData.playerData.playerAchievements[i].attributes[j] = new AchievementAttribute();
						DApiReceiverData.playerData.playerAchievements[i].attributes[j].item = ai;
					}
				}
			}

			
			
			//お知らせの既読フラグを初期化
			maxNum = DApiReceiverData.masterAnnouncements.Length;
			// One read flag per master announcement, all starting at zero.
			DApiReceiverData.playerData.seeAnnounces = new int[maxNum];



			// ビューの再描画フラグ初期化
			DApiReceiverData.playerData.playerNotification = new PlayerNotification();
			// The notification object is rebuilt here, replacing the one assigned earlier, and
			// five view flags are set to 1.
			DApiReceiverData.playerData.playerNotification.breed = 1;
			DApiReceiverData.playerData.playerNotification.eggs = 1;
			DApiReceiverData.playerData.playerNotification.explore = 1;
			DApiReceiverData.playerData.playerNotification.gift = 1;
			DApiReceiverData.playerData.playerNotification.habitats = 1;
		
			//卵を購入するのに必要な孵化した数を初期化
			DApiReceiverData.playerData.hatchGoal = new int[DApiReceiverData.dinosaurMasters.Length];
			
			//最後にレベルアップしたタイムスタンプの初期化
			DApiReceiverData.playerData.levelUpTime = new DateTime[DApiReceiverData.masterPlayerLvUpTotalExpeLists.Length];
			// All level-up timestamps start as the zero-tick marker, then slot 0 is stamped with
			// the current time. The slot 0 write needs masterPlayerLvUpTotalExpeLists to have at
			// least one entry, or it throws IndexOutOfRangeException.
			for(int i = 0; i < DApiReceiverData.playerData.levelUpTime.Length; i++)
			{
				DApiReceiverData.playerData.levelUpTime[i] = DateTime.FromBinary(0L);
			}
			DApiReceiverData.playerData.levelUpTime[0] = DinoDateTime.GetDinosaurPstTime();
		
			//召喚士情報の初期化
			if(DApiReceiverData.playerData.summonerData == null)
			{
				// Built only when the record has no summoner data: three era entries, each with
				// three empty dinosaur slots. PlayerDataAppendInit builds the same shape for
				// loaded records that lack it.
				DApiReceiverData.playerData.summonerData = new SummonerData();
				DApiReceiverData.playerData.summonerData.sendFrinedIdList = new List<string>();
				DApiReceiverData.playerData.summonerData.summonerEraData = new SummonerEraData[3];
				for(int i = 0; i < 3; i++)
				{
					DApiReceiverData.playerData.summonerData.summonerEraData[i] = new SummonerEraData();
					DApiReceiverData.playerData.summonerData.summonerEraData[i].summonerDinosaurData = new SummonerDinosaurData[3];
					for(int j = 0 ; j < 3; j++)
					{
						DApiReceiverData.playerData.summonerData.summonerEraData[i].summonerDinosaurData[j] = new SummonerDinosaurData();
					}
				}
			}
		}
		
		/// <summary>プレイヤーマップデータを初期化orロードする関数</summary>

		private void PlayerMapInit()
		{
			// プレイヤー情報(マップ)
			DApiReceiverData.habitatDataLists			= new List<HabitatData>();
			// Replaces each shared map list with an empty list, then calls
			// DinosaurMapDataSaveToDevice for era ids 1, 2 and 3 in turn. The loop index is
			// shifted by one because era ids start at 1. PlayerDataInit runs this before its
			// downloads, so these calls happen before the era-keyed master data is written.
			DApiReceiverData.decorationDataLists		= new List<DecorationData>();
			DApiReceiverData.nestDataLists				= new List<NestData>();
			DApiReceiverData.labDataLists				= new List<LabData>();
			DApiReceiverData.exploreCampDataLists		= new List<ExploreCampData>();
			DApiReceiverData.foodHouseDataLists			= new List<FoodHouseData>();
			DApiReceiverData.obstacleDataLists			= new List<ObstacleData>();
			DApiReceiverData.coinPotDataLists			= new List<CoinPotData>();
			DApiReceiverData.jewelMineDataLists			= new List<JewelMineData>();
			DApiReceiverData.dinosaurDatas				= new List<DinosaurData>();
			DApiReceiverData.giftReceiveDatas			= new List<GiftReceiveData>();
			for( int i = 0; i < 3; i++ )
			{
				DinoStorageDataAccess.DinosaurMapDataSaveToDevice( i+1 );
			}
		}	
		
		/// <summary>
		/// Coroutine to run with StartCoroutine after the player record is loaded. It acts only
		/// when the player is in era 3, slot 2 of achieveEraTime still holds the zero-tick marker,
		/// and versionCode is 0 or 1. It then downloads and stores era 3's initial map, sets
		/// versionCode to 2 so the branch cannot run again, sets the index-2 coins and foods, and
		/// reads era 3 back. achieveEraTime must be non-null with at least three slots.
		/// </summary>
		public IEnumerator CretaceousMapInit()
		{
			//白亜紀解放トリガ
			if(DApiReceiverData.playerData.nowEraId == 3
				&& DApiReceiverData.playerData.achieveEraTime[2].ToBinary() == 0)
			{
				//バージョンチェインジ
				if(DApiReceiverData.playerData.versionCode == 0 || DApiReceiverData.playerData.versionCode == 1)
				{
					//取得して保存。順序(既存データの上書き)の関係で白亜後にPlayerDataで直す
					yield return StartCoroutine(GetAllObjectDataToStorage(3));
					// These assignments run whether or not the download succeeded; a failure shows
					// only through Error(). The coin and food values are written at index 2 and
					// overwrite whatever that slot held.
					DApiReceiverData.playerData.versionCode = 2;
					DApiReceiverData.playerData.statusInfo.coins[2] = (long)60000;
					DApiReceiverData.playerData.statusInfo.foods[2] = (long)1500;
					DinoStorageDataAccess.DinosaurMapDataReadFromDeviceToComarea(3);
				}
			}
		}
		
		#endregion
		
		#region private関数
		/// <summary>指定した時代のマップ初期データを取得して端末に保存する</summary>
		/// <param name="eraId">時代ID</param>
		private IEnumerator GetAllObjectDataToStorage(int eraId)
		{
			// Each call adds another DApiAccess component to this GameObject and uses it for up to
			// three attempts. An attempt counts only when both the result and its apiObjData are
			// non-null. The payload is then cast to PlayerMapUnifyInfo, so any other payload type
			// throws InvalidCastException.
			DApiAccess access = gameObject.AddComponent<DApiAccess>();
			bool success = false;

			for(int i = 0; i < 3; ++i )
			{
				yield return StartCoroutine(access.GetAllMasterInitMapInfo(eraId));
		
				if(access.GetResultData() != null)
				{
					DApiAccessResult res = access.GetResultData();
					if(res.apiObjData != null)
					{
						PlayerMapUnifyInfo data = (PlayerMapUnifyInfo)res.apiObjData;
                    	// success is set before the writes, so a payload whose lists are all null
                    	// still counts as success and writes nothing.
                    	success = true;

						if(data.dinosaurDatas != null)
						{
							// Each non-null list is written under its own prefix plus the era id,
							// for example KEY_NEST_DATA_LISTS_2 for era 2. Null lists are skipped
							// and nothing is written under their keys.
							string key = string.Format("KEY_DINOSAUR_DATAS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.dinosaurDatas);
						}
						if(data.obstacleDataLists != null)
						{
							string key = string.Format("KEY_OBSTACLE_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.obstacleDataLists);
						}
						if(data.nestDataLists != null)
						{
							string key = string.Format("KEY_NEST_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.nestDataLists);
						}
						if(data.habitatDataLists != null)
						{
							string key = string.Format("KEY_HABITAT_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.habitatDataLists);
						}
						if(data.foodHouseDataLists != null)
						{
							string key = string.Format("KEY_FOOD_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.foodHouseDataLists);
						}
						if(data.labDataLists != null)
						{
							string key = string.Format("KEY_LAB_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.labDataLists);
						}
						if(data.exploreCampDataLists != null)
						{
							string key = string.Format("KEY_EXPLORECAMP_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.exploreCampDataLists);
						}
						if(data.decorationDataLists != null)
						{
							string key = string.Format("KEY_DECORATION_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.decorationDataLists);
						}
						if(data.coinPotDataLists != null)
						{
							string key = string.Format("KEY_COIN_POT_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.coinPotDataLists);
						}
						if(data.jewelMineDataLists != null)
						{
							string key = string.Format("KEY_JEWEL_MINE_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.jewelMineDataLists);
						}
						if(data.storageDataLists != null)
						{
							string key = string.Format("KEY_STORAGE_DATA_LISTS_{0}", eraId);
							DinoStorageDataAccess.SetPlayerPrefsData(key, data.storageDataLists);
						}
						// Stops retrying after the first usable result. Otherwise the loop makes
						// three attempts in total.
						break;
					}
				}
			}

			// Reached either after a successful break or after all three attempts failed. Only the
			// failure case sets the sticky error flag and logs.
			if(!success)
			{
            	error = true;
            	DebugPlayMode.Log("GetAllObjectData error");
			}
		}
		
		#endregion
		
		/// <summary>
		/// Upgrades a player record loaded from storage so its arrays match the current master
		/// data. An array shorter than the master is grown by copying the saved prefix and
		/// zero-filling or building the tail. A longer array is left as it is, so nothing is
		/// truncated. Missing arrays are created and a few older fields are converted.
		/// DApiReceiverData.playerData and the master arrays must already be set.
		/// </summary>
		public static void			PlayerDataAppendInit()
		{
			int maxDinosaur, havingDinosaur;
			int maxMaster, havingMaster;
			int j;
			
			if(DApiReceiverData.playerData.dinosaurCollections != null)
			{
				maxDinosaur = DApiReceiverData.dinosaurMasters.Length;
				havingDinosaur = DApiReceiverData.playerData.dinosaurCollections.Length;
				// Example: with 105 dinosaur masters and 100 saved collection entries, a 105-slot
				// array is made, entries 0..99 are copied and 100..104 are set to 0. A null
				// dinosaurCollections is left null here.
				if(maxDinosaur > havingDinosaur)
				{
					int[] AppendArray = new int[maxDinosaur];

					DApiReceiverData.playerData.dinosaurCollections.CopyTo(AppendArray,0);

					for( j = havingDinosaur; j < maxDinosaur; ++j )
					{
						AppendArray[j] = 0;
					}

					DApiReceiverData.playerData.dinosaurCollections = AppendArray;
				}
			}
			
			
			//ネオプレイヤーの白亜図鑑データに対する対応
			if(DApiReceiverData.playerData.neoDinosaurCollections != null)
			{
				// Copies three values from neoDinosaurCollections into collection slots 100, 101
				// and 102, then sets the neo array to null so the copy happens only once. It runs
				// only when the collection array has more than 100 slots. Otherwise the neo array
				// is kept for a later run.
				if(DApiReceiverData.playerData.dinosaurCollections.Length>100)
				{
					DApiReceiverData.playerData.dinosaurCollections[100] = DApiReceiverData.playerData.neoDinosaurCollections[3];
					DApiReceiverData.playerData.dinosaurCollections[101] = DApiReceiverData.playerData.neoDinosaurCollections[11];
					DApiReceiverData.playerData.dinosaurCollections[102] = DApiReceiverData.playerData.neoDinosaurCollections[16];
					DApiReceiverData.playerData.neoDinosaurCollections = null;
				}
			}
			
			// hintPurchase and collectionReward follow the same grow-or-create rule against
			// dinosaurMasters. seeAnnounces follows it against masterAnnouncements.
			if(DApiReceiverData.playerData.hintPurchase != null)
			{
				maxDinosaur = DApiReceiverData.dinosaurMasters.Length;
				havingDinosaur = DApiReceiverData.playerData.hintPurchase.Length;
				if(maxDinosaur > havingDinosaur)
				{
					int[] AppendArray = new int[maxDinosaur];
					
					DApiReceiverData.playerData.hintPurchase.CopyTo(AppendArray,0);
					
					for(int i = havingDinosaur; i < maxDinosaur; i++)
					{
						AppendArray[i] = 0;
					}
					
					DApiReceiverData.playerData.hintPurchase = AppendArray;
				}
			}
			else
			{
				DApiReceiverData.playerData.hintPurchase = new int[DApiReceiverData.dinosaurMasters.Length];
			}
			
			if(DApiReceiverData.playerData.collectionReward != null)
			{
				maxDinosaur  = DApiReceiverData.dinosaurMasters.Length;
				havingDinosaur = DApiReceiverData.playerData.collectionReward.Length;
				if(maxDinosaur > havingDinosaur)
				{
					int[] AppendArray = new int[maxDinosaur];

					DApiReceiverData.playerData.collectionReward.CopyTo(AppendArray,0);

					for( j = havingDinosaur; j < maxDinosaur; ++j )
					{
						AppendArray[j] = 0;
					}

					DApiReceiverData.playerData.collectionReward = AppendArray;
				}
			}
			else
			{
				DApiReceiverData.playerData.collectionReward = new int[DApiReceiverData.dinosaurMasters.Length];
			}
			if(DApiReceiverData.playerData.seeAnnounces != null)
			{
				maxMaster  = DApiReceiverData.masterAnnouncements.Length;
				havingMaster = DApiReceiverData.playerData.seeAnnounces.Length;
				if(maxMaster > havingMaster)
				{
					int[] AppendArray = new int[maxMaster];

					DApiReceiverData.playerData.seeAnnounces.CopyTo(AppendArray,0);

					for( int i = havingMaster; i < maxMaster; ++i )
					{
						AppendArray[i] = 0;
					}

					DApiReceiverData.playerData.seeAnnounces = AppendArray;
				}
			}
			else
			{
				DApiReceiverData.playerData.seeAnnounces = new int[DApiReceiverData.masterAnnouncements.Length];
			}
	
			
			// When the view flags are missing, they are derived from the collection: 1 where
			// dinosaurCollections[j] is non-zero, 0 otherwise. This runs after dinosaurCollections
			// was grown above, so when that array exists it has at least dinosaurMasters.Length
			// entries to read.
			if(DApiReceiverData.playerData.dinosaurCollectionViewManages != null)
			{
				maxMaster = DApiReceiverData.dinosaurMasters.Length;
				havingMaster = DApiReceiverData.playerData.dinosaurCollectionViewManages.Length;
				if(maxMaster > havingMaster)
				{
					int[] AppendArray = new int[maxMaster];

					DApiReceiverData.playerData.dinosaurCollectionViewManages.CopyTo(AppendArray,0);

					for( j = havingMaster; j < maxMaster; ++j )
					{
						AppendArray[j] = 0;
					}

					DApiReceiverData.playerData.dinosaurCollectionViewManages = AppendArray;
				}
			}
			else
			{
				maxMaster = DApiReceiverData.dinosaurMasters.Length;
				DApiReceiverData.playerData.dinosaurCollectionViewManages	= new int[maxMaster];
				
				//図鑑フラグローカル管理
				for( j = 0 ; j < maxMaster ; ++j )
				{
					int val = DApiReceiverData.playerData.dinosaurCollections[j];
					if( val != 0 )
					{
						DApiReceiverData.playerData.dinosaurCollectionViewManages[j] = 1;						// 持っている.
					}
					else
					{
						DApiReceiverData.playerData.dinosaurCollectionViewManages[j] = 0;						// 持っていない.
					}
				}
			}
			
			// A missing hatchGoal is created. For each dinosaur already in the collection (value
			// above 0) the entry is set to 4, and the other entries stay 0.
			if(DApiReceiverData.playerData.hatchGoal != null)
			{
				maxDinosaur = DApiReceiverData.dinosaurMasters.Length;
				havingDinosaur = DApiReceiverData.playerData.hatchGoal.Length;
				if(maxDinosaur > havingDinosaur)
				{
					int[] AppendArray = new int[maxDinosaur];

					DApiReceiverData.playerData.hatchGoal.CopyTo(AppendArray,0);

					for( j = havingDinosaur; j < maxDinosaur; ++j )
					{
						AppendArray[j] = 0;
					}

					DApiReceiverData.playerData.hatchGoal = AppendArray;
				}
			}
			else
			{
				DApiReceiverData.playerData.hatchGoal = new int[DApiReceiverData.dinosaurMasters.Length];
				
				//暫定対策
				for(int i = 0; i < DApiReceiverData.dinosaurMasters.Length; i++)
				{
					if(DApiReceiverData.playerData.dinosaurCollections[i] > 0)
					{
						DApiReceiverData.playerData.hatchGoal[i] = 4;
					}
				}
			}
			
			


			//----日本語対応による目標/実績情報のアペンド処理
			if(DApiReceiverData.playerData.playerGoals != null)
			{
				// When the master has more goal types than the save, a new array in master order
				// is built by looking up each master Type among the saved goals. A match keeps the
				// saved items array by reference. A new Type gets null items, which the next loop
				// fills. Example: saved types [A, C] and master [A, B, C] give [A saved, B with
				// null items, C saved].
				maxMaster = DApiReceiverData.masterGoals.Length;		//マスターから取得した現在保持していい値
				havingMaster = DApiReceiverData.playerData.playerGoals.Length;			//端末に保存されている保持数
				if(maxMaster > havingMaster)
				{
					PlayerGoalJsonFormat[] AppendArray = new PlayerGoalJsonFormat[maxMaster];
					
					for(int i = 0; i < maxMaster; i++)
					{
						int index = -1;
						for(j = 0; j < havingMaster; j++)
						{
							if( DApiReceiverData.playerData.playerGoals[j].Type == DApiReceiverData.masterGoals[i].Type)
							{
								index = j;
								break;
							}
						}
						
						if(index >= 0)
						{
							AppendArray[i] = new PlayerGoalJsonFormat();
							
							AppendArray[i].Type  = 	DApiReceiverData.playerData.playerGoals[index].Type;
							AppendArray[i].items = DApiReceiverData.playerData.playerGoals[index].items;
						}
						
						else
						{
							AppendArray[i] = new PlayerGoalJsonFormat();
							AppendArray[i].Type  = 	DApiReceiverData.masterGoals[i].Type;
							AppendArray[i].items = null;
						}
					}
			
					DApiReceiverData.playerData.playerGoals = AppendArray;
				}
				
				// Each goal's items are then matched to its master goal by index. A master with
				// null items clears them. Missing items are rebuilt with master ids. A shorter
				// array gets new PlayerGoalInfo entries for the tail and keeps saved progress in
				// the prefix. Example: master has 4 items and the save 2, so entries 2 and 3 are
				// added with the master ids.
				for(int i = 0; i < maxMaster; i++)
				{
					int masterItemsNum = 0;
					int havingItemsNum = 0;
					if(DApiReceiverData.masterGoals[i].items != null)
					{
						masterItemsNum = DApiReceiverData.masterGoals[i].items.Length;
					}
					else
					{
						DApiReceiverData.playerData.playerGoals[i].items = null;
					}
					if(DApiReceiverData.playerData.playerGoals[i].items != null)
					{
						havingItemsNum = DApiReceiverData.playerData.playerGoals[i].items.Length;
					}
					else
					{
						if(DApiReceiverData.masterGoals[i].items != null)
						{
							maxDinosaur = DApiReceiverData.masterGoals[i].items.Length;
							DApiReceiverData.playerData.playerGoals[i].items = new PlayerGoalInfo[maxDinosaur];
							for(j = 0; j < DApiReceiverData.masterGoals[i].items.Length; j++)
							{
								DApiReceiverData.playerData.playerGoals[i].items[j] = new PlayerGoalInfo();
								DApiReceiverData.playerData.playerGoals[i].items[j].id = DApiReceiverData.masterGoals[i].items[j].id;
							}
							continue;
						}
					}
					if(masterItemsNum > havingItemsNum)
					{
						PlayerGoalInfo[] AppendArray = new PlayerGoalInfo[masterItemsNum];
					
						if(DApiReceiverData.playerData.playerGoals[i].items == null)
						{
							DApiReceiverData.playerData.playerGoals[i].items = new PlayerGoalInfo[masterItemsNum];
						}
						DApiReceiverData.playerData.playerGoals[i].items.CopyTo(AppendArray,0);
						
						for(j = havingItemsNum; j < masterItemsNum; j++)
						{
							AppendArray[j] = new PlayerGoalInfo();
							AppendArray[j].id = DApiReceiverData.masterGoals[i].items[j].id;
						}
						DApiReceiverData.playerData.playerGoals[i].items = AppendArray;
					}
				}
			}
			
			// Achievements grow first with empty AchievementJsonFormat objects whose attributes
			// are null. The loop below fills those through its null-attributes path.
			if(DApiReceiverData.playerData.playerAchievements != null)
			{
				maxMaster = DApiReceiverData.masterAchievements.Length;
				havingMaster = DApiReceiverData.playerData.playerAchievements.Length;
				if(maxMaster > havingMaster)
				{
					AchievementJsonFormat[] AppendArray = new AchievementJsonFormat[maxMaster];
					DApiReceiverData.playerData.playerAchievements.CopyTo(AppendArray,0);
					for(int i = havingMaster; i < maxMaster; i++)
					{
						AchievementJsonFormat af = new AchievementJsonFormat();
						AppendArray[i] = af;
					}
					DApiReceiverData.playerData.playerAchievements = AppendArray;
				}
				
				// For each entry, a null master slot forces null. A null player entry is built in
				// full and the loop moves on. A null attributes array becomes num empty slots with
				// havingNum 0, so the growth step below creates every attribute. Otherwise only
				// the tail past the saved length is added, with zeroed counters. Example: master
				// has 5 attributes and the save 3, so indices 3 and 4 are appended.
				for(int i = 0; i < DApiReceiverData.playerData.playerAchievements.Length; i++)
				{
					if(DApiReceiverData.masterAchievements[i] == null)
					{
						DApiReceiverData.playerData.playerAchievements[i] = null;
					}
					else
					{
						int num = DApiReceiverData.masterAchievements[i].attributes.Length;
						
						int havingNum = 0;
						if(DApiReceiverData.playerData.playerAchievements[i] == null)
						{
							DApiReceiverData.playerData.playerAchievements[i] = new AchievementJsonFormat();
							havingNum = num;
							DApiReceiverData.playerData.playerAchievements[i].attributes = new AchievementAttribute[havingNum];
							for(j = 0; j < num; j++)
							{
								AchievementItem ai = new AchievementItem();
								ai.no = 0;
								ai.maxCount = 0;
								ai.nowCount = 0;
								
								DApiReceiverData.playerData.playerAchievements[i].attributes[j] = new AchievementAttribute();
								DApiReceiverData.playerData.playerAchievements[i].attributes[j].item = ai;
							}
							continue;
						}
						else
						{
							if(DApiReceiverData.playerData.playerAchievements[i].attributes == null)
							{
								havingNum = 0;
								DApiReceiverData.playerData.playerAchievements[i].attributes = new AchievementAttribute[num];
							}
							else
							{
								havingNum = DApiReceiverData.playerData.playerAchievements[i].attributes.Length;
							}
						}
						
						if(num > havingNum)
						{
							AchievementAttribute[] AppendArray = new AchievementAttribute[num];
							DApiReceiverData.playerData.playerAchievements[i].attributes.CopyTo(AppendArray,0);
							
							for(j = havingNum; j < num; j++)
							{
								AchievementAttribute aa = new AchievementAttribute();
								AchievementItem ai = new AchievementItem();
								ai.no = 0;
								ai.maxCount = 0;
								ai.nowCount = 0;
								aa.item = ai;
								AppendArray[j] = aa;
							}
							DApiReceiverData.playerData.playerAchievements[i].attributes = AppendArray;
						}
					}
				}
			}
			
			// View-flag arrays are migrated separately. Era timestamps and purchase flags are
			// created only when absent, so existing values are kept.
			PlayerViewManegeAppend();
			
			//AchieveEraTimeが残っているプレイヤーがいる場合を考慮して残す
			if(DApiReceiverData.playerData.achieveEraTime == null)
			{
				AchieveEraTimeAppend();
			}
			
			if(DApiReceiverData.playerData.purchaseFlag == null)
			{
				PurchaseFlagAppend();
			}
			
			// A list holding exactly one null element is treated like a missing list and replaced
			// with an empty one.
			if(DApiReceiverData.playerData.breedHistories == null)
			{
				DApiReceiverData.playerData.breedHistories = new List<BreedHistory>();
			}
			else if(DApiReceiverData.playerData.breedHistories.Count == 1 && DApiReceiverData.playerData.breedHistories[0] == null)
			{
				DApiReceiverData.playerData.breedHistories = new List<BreedHistory>();
			}
			
			
			//3拡張エリアPlayerData対応
			PlayerExpansionSpecialAppend();

			
			//研究所情報の初期化
			if(DApiReceiverData.playerData.researchProgress == null)
			{
				DApiReceiverData.playerData.researchProgress = new int[3];
			}
			// Creating researchResults also sets resultIsReflected to 1, the same starting value
			// PlayerDataInit uses.
			if(DApiReceiverData.playerData.researchResults == null)
			{
				DApiReceiverData.playerData.researchResults = new int[3];
				DApiReceiverData.playerData.resultIsReflected = 1;
			}
			
			
			//レベルアップタイムスタンプ対応
			if(DApiReceiverData.playerData.levelUpTime == null)
			{
				// A missing levelUpTime array is filled entirely with the zero-tick marker. Unlike
				// PlayerStatusInit, slot 0 is not stamped with the current time here. An existing
				// shorter array is resized, which keeps the saved times and sets the new tail to
				// the marker.
				DApiReceiverData.playerData.levelUpTime = new DateTime[DApiReceiverData.masterPlayerLvUpTotalExpeLists.Length];
				for(int i = 0; i < DApiReceiverData.playerData.levelUpTime.Length; i++)
				{
					DApiReceiverData.playerData.levelUpTime[i] = DateTime.FromBinary(0L);
				}
			}
			else
			{
				maxMaster = DApiReceiverData.masterPlayerLvUpTotalExpeLists.Length;
				havingMaster = DApiReceiverData.playerData.levelUpTime.Length;
				if(maxMaster > havingMaster)
				{
					DateTime[] levelUpTime = DApiReceiverData.playerData.levelUpTime; Array.Resize(ref levelUpTime, DApiReceiverData.masterPlayerLvUpTotalExpeLists.Length); DApiReceiverData.playerData.levelUpTime = levelUpTime;
					for(int i = havingMaster; i < maxMaster; i++)
					{
						DApiReceiverData.playerData.levelUpTime[i] = DateTime.FromBinary(0L);
					}
				}
			}
			
			//召喚士情報の初期化orAppend処理
			if(DApiReceiverData.playerData.summonerData == null)
			{
				// Same three-by-three summoner shape that PlayerStatusInit builds for new players.
				DApiReceiverData.playerData.summonerData = new SummonerData();
				DApiReceiverData.playerData.summonerData.sendFrinedIdList = new List<string>();
				DApiReceiverData.playerData.summonerData.summonerEraData = new SummonerEraData[3];
				for(int i = 0; i < 3; i++)
				{
					DApiReceiverData.playerData.summonerData.summonerEraData[i] = new SummonerEraData();
					DApiReceiverData.playerData.summonerData.summonerEraData[i].summonerDinosaurData = new SummonerDinosaurData[3];
					for(j = 0 ; j < 3; j++)
					{
						DApiReceiverData.playerData.summonerData.summonerEraData[i].summonerDinosaurData[j] = new SummonerDinosaurData();
					}
				}					
			}
		}
		
		/// <summary>
		/// Brings expansionSpecialData in line with masterExpandSpecials for at most three eras,
		/// stopping at the first era index the master lacks. A missing array is built as in
		/// PlayerStatusInit. Otherwise missing era entries are created and their items grown.
		/// </summary>
		private static void			PlayerExpansionSpecialAppend()
		{
			int maxExpand = 0, havingSpecialExpand = 0;
			
			//拡張情報が残ってない人のために残す
			if(DApiReceiverData.playerData.expansionSpecialData == null)
			{
				DApiReceiverData.playerData.expansionSpecialData = new ExpansionSpecialData[3];
				for(int i = 0; i < 3; i++)
				{
					//BBから取得していないsexualityマップの初期化を避ける
					if(DApiReceiverData.masterExpandSpecials.Length < i+1)
					{
						break;
					}
					
					DApiReceiverData.playerData.expansionSpecialData[i] = new ExpansionSpecialData();
					DApiReceiverData.playerData.expansionSpecialData[i].items = new ExpansionInfo[DApiReceiverData.masterExpandSpecials[i].expandConditions.Length];
					for(int j = 0; j < DApiReceiverData.playerData.expansionSpecialData[i].items.Length; j++)
					{
						DApiReceiverData.playerData.expansionSpecialData[i].items[j] = new ExpansionInfo();
						DApiReceiverData.playerData.expansionSpecialData[i].items[j].no =
							DApiReceiverData.masterExpandSpecials[i].expandConditions[j].no;
					}
				}
			}
			else
			{
				for(int i = 0; i < 3; i++)
				{
					//BBから取得していないsexualityマップの初期化を避ける
					if(DApiReceiverData.masterExpandSpecials.Length < i+1)
					{
						break;
					}
					if(DApiReceiverData.playerData.expansionSpecialData[i] == null)
					{
						DApiReceiverData.playerData.expansionSpecialData[i] = new ExpansionSpecialData();
					}
					maxExpand = DApiReceiverData.masterExpandSpecials[i].expandConditions.Length;
					// items may be null, which counts as 0. Array.Resize on a null reference
					// allocates a fresh array of the new size, so the same loop handles both
					// cases. Example: master has 6 conditions and the save 4, so items becomes 6
					// long and entries 4 and 5 get the master no values.
					havingSpecialExpand = (DApiReceiverData.playerData.expansionSpecialData[i].items == null) ? 0 : DApiReceiverData.playerData.expansionSpecialData[i].items.Length;
					if(maxExpand > havingSpecialExpand)
					{
						Array.Resize(ref DApiReceiverData.playerData.expansionSpecialData[i].items, maxExpand);
						for(int j = havingSpecialExpand; j < maxExpand; j++)
						{
							DApiReceiverData.playerData.expansionSpecialData[i].items[j] = new ExpansionInfo();
							DApiReceiverData.playerData.expansionSpecialData[i].items[j].no =
								DApiReceiverData.masterExpandSpecials[i].expandConditions[j].no;
						}
					}
				}
			}
		}


		
		/// <summary>
		/// Grows each view-flag array to its master count. Most arrays are matched by index: saved
		/// items stay in place and new tail items take the masterId of the master entry at that
		/// index. A null playerViewManege is left alone. Null eggs, habitats, decorations, factory
		/// or expansion arrays stay null, while null expansionSpecial, storages and summoneres
		/// arrays are built fresh from the master.
		/// </summary>
		private static void			PlayerViewManegeAppend()
		{
			//ビューのゲームのフラグ管理を初期化
			if(DApiReceiverData.playerData.playerViewManege != null)
			{
				int maxNum = 0, playerViewManegeNum = 0;
				if(DApiReceiverData.playerData.playerViewManege.eggs != null)
				{
					// Example: 120 dinosaur masters and 110 saved egg flags give a 120-slot array,
					// where items 110..119 carry the ids of dinosaurMasters[110..119].
					maxNum = DApiReceiverData.dinosaurMasters.Length;
					playerViewManegeNum = DApiReceiverData.playerData.playerViewManege.eggs.Length;
					if(maxNum > playerViewManegeNum)
					{
						PlayerViewItem[] inviewManageEggs = new PlayerViewItem[maxNum];
						DApiReceiverData.playerData.playerViewManege.eggs.CopyTo(inviewManageEggs, 0);
						for(int i = playerViewManegeNum; i < maxNum; i++)
						{
							PlayerViewItem beforeViewManageEggs = new PlayerViewItem();
							beforeViewManageEggs.masterId = DApiReceiverData.dinosaurMasters[i].id;
							inviewManageEggs[i] = beforeViewManageEggs;
						}
						DApiReceiverData.playerData.playerViewManege.eggs = inviewManageEggs;
					}
				}
		
				if(DApiReceiverData.playerData.playerViewManege.habitats != null)
				{
					maxNum = DApiReceiverData.masterHabitatLists.Length;
					playerViewManegeNum = DApiReceiverData.playerData.playerViewManege.habitats.Length;
					if(maxNum > playerViewManegeNum)
					{
						PlayerViewItem[] inviewManageHabitats = new PlayerViewItem[maxNum];
						DApiReceiverData.playerData.playerViewManege.habitats.CopyTo(inviewManageHabitats, 0);
						for(int i = playerViewManegeNum; i < maxNum; i++)
						{
							PlayerViewItem beforeViewManageHabitats = new PlayerViewItem();
							beforeViewManageHabitats.masterId = DApiReceiverData.masterHabitatLists[i].id;
							inviewManageHabitats[i] = beforeViewManageHabitats;
						}
						DApiReceiverData.playerData.playerViewManege.habitats = inviewManageHabitats;
					}
				}	
				
				if(DApiReceiverData.playerData.playerViewManege.decorations != null)
				{
					maxNum = DApiReceiverData.masterDecorationLists.Length;
					playerViewManegeNum = DApiReceiverData.playerData.playerViewManege.decorations.Length;
					if(maxNum > playerViewManegeNum)
					{
						PlayerViewItem[] inviewManageDecorations = new PlayerViewItem[maxNum];
						DApiReceiverData.playerData.playerViewManege.decorations.CopyTo(inviewManageDecorations, 0);
						for(int i = playerViewManegeNum; i < maxNum; i++)
						{
							PlayerViewItem beforeViewManageDecorations = new PlayerViewItem();
							beforeViewManageDecorations.masterId = DApiReceiverData.masterDecorationLists[i].id;
							inviewManageDecorations[i] = beforeViewManageDecorations;
						}
						DApiReceiverData.playerData.playerViewManege.decorations = inviewManageDecorations;
					}
				}
				if(DApiReceiverData.playerData.playerViewManege.factory != null)
				{
					// factory has no master list and is padded to a fixed 9 slots, with the saved
					// values copied into the front.
					maxNum = 9;
					playerViewManegeNum = DApiReceiverData.playerData.playerViewManege.factory.Length;
					if(maxNum > playerViewManegeNum)
					{
						int[] inviewManageFactory = new int[maxNum];
						Array.Copy(DApiReceiverData.playerData.playerViewManege.factory, inviewManageFactory, Math.Min(playerViewManegeNum, maxNum));
						DApiReceiverData.playerData.playerViewManege.factory = inviewManageFactory;
					}
				}
				if(DApiReceiverData.playerData.playerViewManege.expansion != null)
				{
					// expansion is flattened across all masterExpands conditions, and new items
					// are found by id, not by position. Any condition whose id is not already a
					// masterId in the saved array is appended after the saved items, in master
					// order. Example: saved ids [a, b, c] with master conditions a, b, x, c, y
					// give [a, b, c, x, y].
					int totalExpandNum = 0;
					int beforeExpandNum = 0;
					maxNum = DApiReceiverData.masterExpands.Length;
					for(int i = 0; i < maxNum; i++)
					{
						int expand = DApiReceiverData.masterExpands[i].expandConditions.Length;
						totalExpandNum += expand;
					}
					
					beforeExpandNum = DApiReceiverData.playerData.playerViewManege.expansion.Length;
					bool existExpand = false;
					if(totalExpandNum > beforeExpandNum)
					{
						PlayerViewItem[] inviewManageExpansion = new PlayerViewItem[totalExpandNum];
						// The append buffer is sized by the difference between the two totals, and
						// appendCount indexes it once for each unmatched id.
						PlayerViewItem[] argTargetAppendExpansion = new PlayerViewItem[totalExpandNum - beforeExpandNum];
						int appendCount = 0;
						for(int i = 0; i < maxNum; i++)
						{
							int expand = DApiReceiverData.masterExpands[i].expandConditions.Length;
							for(int j = 0; j < expand; j++)
							{
								existExpand = false;
								for(int k = 0; k < beforeExpandNum; k++)
								{
									if(DApiReceiverData.masterExpands[i].expandConditions[j].id ==
										DApiReceiverData.playerData.playerViewManege.expansion[k].masterId)
									{
										existExpand = true;
										break;
									}
								}
								if(!existExpand)
								{
									PlayerViewItem temp = new PlayerViewItem();
									temp.masterId = DApiReceiverData.masterExpands[i].expandConditions[j].id;
									argTargetAppendExpansion[appendCount] = temp;
									appendCount++;
								}
							}
						}
						DApiReceiverData.playerData.playerViewManege.expansion.CopyTo(inviewManageExpansion, 0);
						argTargetAppendExpansion.CopyTo(inviewManageExpansion, beforeExpandNum);
						DApiReceiverData.playerData.playerViewManege.expansion = inviewManageExpansion;
					}
				}
				
				if(DApiReceiverData.playerData.playerViewManege.expansionSpecial != null)
				{
					int totalExpandNum = 0;
					int beforeExpandNum = 0;
					// expansionSpecial uses the same id-matching append as expansion above, across
					// all masterExpandSpecials entries.
					maxNum = DApiReceiverData.masterExpandSpecials.Length;
					for(int i = 0; i < maxNum; i++)
					{
						int expand = DApiReceiverData.masterExpandSpecials[i].expandConditions.Length;
						totalExpandNum += expand;
					}
					beforeExpandNum = DApiReceiverData.playerData.playerViewManege.expansionSpecial.Length;
					bool existExpand = false;
					if(totalExpandNum > beforeExpandNum)
					{
						PlayerViewItem[] inviewManageExpansion = new PlayerViewItem[totalExpandNum];
						PlayerViewItem[] argTargetAppendExpansion = new PlayerViewItem[totalExpandNum - beforeExpandNum];
						int appendCount = 0;
						for(int i = 0; i < maxNum; i++)
						{
							int expand = DApiReceiverData.masterExpandSpecials[i].expandConditions.Length;
							for(int j = 0; j < expand; j++)
							{
								existExpand = false;
								for(int k = 0; k < beforeExpandNum; k++)
								{
									if(DApiReceiverData.masterExpandSpecials[i].expandConditions[j].id ==
										DApiReceiverData.playerData.playerViewManege.expansionSpecial[k].masterId)
									{
										existExpand = true;
										break;
									}
								}
								if(!existExpand)
								{
									PlayerViewItem temp = new PlayerViewItem();
									temp.masterId = DApiReceiverData.masterExpandSpecials[i].expandConditions[j].id;
									argTargetAppendExpansion[appendCount] = temp;
									appendCount++;
								}
							}
						}
						DApiReceiverData.playerData.playerViewManege.expansionSpecial.CopyTo(inviewManageExpansion, 0);
						argTargetAppendExpansion.CopyTo(inviewManageExpansion, beforeExpandNum);
						DApiReceiverData.playerData.playerViewManege.expansionSpecial = inviewManageExpansion;
					}
				}
				else
				{
					//null
					int maxExpand = DApiReceiverData.masterExpandSpecials.Length;
					
					// When expansionSpecial is missing, it is rebuilt in flattened master order,
					// the same way PlayerStatusInit builds it.
					int totalExpandNum = 0;
					for(int i = 0; i < maxExpand; i++)
					{
						int expand = DApiReceiverData.masterExpandSpecials[i].expandConditions.Length;
						totalExpandNum += expand;
					}
					DApiReceiverData.playerData.playerViewManege.expansionSpecial = new PlayerViewItem[totalExpandNum];
					
					
					int expandCount = 0;
					for(int i = 0; i < maxExpand; i++)
					{
						int maxExpandCondition = DApiReceiverData.masterExpandSpecials[i].expandConditions.Length;
						for(int j = 0; j < maxExpandCondition; j++)
						{
							DApiReceiverData.playerData.playerViewManege.expansionSpecial[expandCount] = new PlayerViewItem();
							DApiReceiverData.playerData.playerViewManege.expansionSpecial[expandCount].masterId = DApiReceiverData.masterExpandSpecials[i].expandConditions[j].id;
							expandCount++;
						}
					}
				}
				
				
				// storages and summoneres are grown by index like eggs, and built from the master
				// when missing.
				if(DApiReceiverData.playerData.playerViewManege.storages != null)
				{
					maxNum = DApiReceiverData.masterStorages.Length;
					playerViewManegeNum = DApiReceiverData.playerData.playerViewManege.storages.Length;
					if(maxNum > playerViewManegeNum)
					{
						PlayerViewItem[] inviewManageStorages = new PlayerViewItem[maxNum];
						DApiReceiverData.playerData.playerViewManege.storages.CopyTo(inviewManageStorages, 0);
						for(int i = playerViewManegeNum; i < maxNum; i++)
						{
							PlayerViewItem beforeViewManageStorages = new PlayerViewItem();
							beforeViewManageStorages.masterId = DApiReceiverData.masterStorages[i].id;
							inviewManageStorages[i] = beforeViewManageStorages;
						}
						DApiReceiverData.playerData.playerViewManege.storages = inviewManageStorages;
					}
				}
				else
				{
					int maxExpand = DApiReceiverData.masterStorages.Length;
					DApiReceiverData.playerData.playerViewManege.storages = new PlayerViewItem[maxExpand];
					for(int i = 0; i < maxExpand; i++)
					{
						DApiReceiverData.playerData.playerViewManege.storages[i] = new PlayerViewItem();
						DApiReceiverData.playerData.playerViewManege.storages[i].masterId = DApiReceiverData.masterStorages[i].id;
					}
				}
				
				if(DApiReceiverData.playerData.playerViewManege.summoneres != null)
				{
					maxNum = DApiReceiverData.masterSummonerObjectLists.Length;
					playerViewManegeNum = DApiReceiverData.playerData.playerViewManege.summoneres.Length;
					if(maxNum > playerViewManegeNum)
					{
						PlayerViewItem[] inviewManageStorages = new PlayerViewItem[maxNum];
						DApiReceiverData.playerData.playerViewManege.summoneres.CopyTo(inviewManageStorages, 0);
						for(int i = playerViewManegeNum; i < maxNum; i++)
						{
							PlayerViewItem beforeViewManageStorages = new PlayerViewItem();
							beforeViewManageStorages.masterId = DApiReceiverData.masterSummonerObjectLists[i].id;
							inviewManageStorages[i] = beforeViewManageStorages;
						}
						DApiReceiverData.playerData.playerViewManege.summoneres = inviewManageStorages;
					}
				}
				else
				{
					int maxMaster	= DApiReceiverData.masterSummonerObjectLists.Length;
					DApiReceiverData.playerData.playerViewManege.summoneres = new PlayerViewItem[maxMaster];
					for(int i = 0; i < maxMaster; i++)
					{
						DApiReceiverData.playerData.playerViewManege.summoneres[i] = new PlayerViewItem();
						DApiReceiverData.playerData.playerViewManege.summoneres[i].masterId = DApiReceiverData.masterSummonerObjectLists[i].id;
					}
				}
			}
		}
		/// <summary>
		/// Creates era timestamps for records that lack them, judging progress by the current
		/// tutorial event. Slot 0 gets a fixed parsed timestamp when the event number is above 1,
		/// slot 1 when it equals 20, and slot 2 always gets the zero-tick marker, which keeps the
		/// era-3 condition in CretaceousMapInit open. DateTime.Parse reads the string with the
		/// current culture.
		/// </summary>
		private static void			AchieveEraTimeAppend()
		{
			DApiReceiverData.playerData.achieveEraTime = new DateTime[3];
			
			//-------- 各エリアの通過状況をTimeの前後で判断する
			int playerTutorial = TutorialController.GetCurrentTutorialEvent();
			
			//future
			DApiReceiverData.playerData.achieveEraTime[0] = (playerTutorial > 1) ? DateTime.Parse("2013/03/01 00:00:00") : DateTime.FromBinary(0L);
			
			//neocreta
			DApiReceiverData.playerData.achieveEraTime[1] = (playerTutorial == 20) ? DateTime.Parse("2013/03/01 00:00:00") : DateTime.FromBinary(0L);
			
			//cret
			DApiReceiverData.playerData.achieveEraTime[2] = DateTime.FromBinary(0L);
		}
		/// <summary>
		/// Creates three purchase flags, all 0, for records that lack the array.
		/// </summary>
		private static void			PurchaseFlagAppend()
		{
			DApiReceiverData.playerData.purchaseFlag = new int[3];
			
			for(int i = 0; i < DApiReceiverData.playerData.purchaseFlag.Length; i++)
			{
				DApiReceiverData.playerData.purchaseFlag[i] = 0;
			}
		}
	}
}
