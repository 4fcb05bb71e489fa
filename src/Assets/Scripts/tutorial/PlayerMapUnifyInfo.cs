/*
 * Bundles one era's map state and sends it out with the player record. PlayerMapUnifyInfo is a
 * serializable holder with one list per map object kind, plus lists for dinosaurs and summoner
 * objects. SendPlayerData pairs that holder with the PlayerData being sent. Init stores the
 * caller's list references as they are, not copies, so later changes to those lists show in the
 * data being sent. No list is checked, so a null argument stays null in the holder.
 */
using System;
using System.Collections.Generic;

namespace DinosaurLib
{
	/// <summary>
	/// 1時代分のマップ情報をまとめたクラス
	/// ・DApiReceiverDataの各マップリストと同じ並び
	/// ・Util.CloneDeepで複製するのでSerializable
	/// </summary>
	[Serializable]
	public class PlayerMapUnifyInfo
	{
		//恐竜データ
		public List<DinosaurData> dinosaurDatas;
		//恐竜用地ハウスデータ
		public List<HabitatData> habitatDataLists;
		//装飾データ
		public List<DecorationData> decorationDataLists;
		//恐竜ハウスデータ
		public List<NestData> nestDataLists;
		//遺伝子研究所データ
		public List<LabData> labDataLists;
		//冒険の広場データ
		public List<ExploreCampData> exploreCampDataLists;
		//フードハウスデータ
		public List<FoodHouseData> foodHouseDataLists;
		//お邪魔物データ
		public List<ObstacleData> obstacleDataLists;
		//コインポットデータ
		public List<CoinPotData> coinPotDataLists;
		//宝石発掘場データ
		public List<JewelMineData> jewelMineDataLists;
		//格納庫データ
		public List<StorageData> storageDataLists;
		//召喚屋さん所持オブジェクトデータ
		public List<SummonerObjectData> summonerObjectDataLists;

		/// <summary>
		/// Every list starts null and is filled by plain field assignment, as SendPlayerData.Init
		/// does.
		/// </summary>
		public PlayerMapUnifyInfo()
		{
		}
	}

	/// <summary>
	/// サーバーへ送信するプレイヤーデータ（DApiAccess.SetPlayerData）
	/// </summary>
	public class SendPlayerData
	{
		//プレイヤーデータ
		public PlayerData playerData;
		//マップ情報
		public PlayerMapUnifyInfo playerMapUnifyInfo;

		public SendPlayerData()
		{
		}

		/// <summary>
		/// 送信するプレイヤーデータとマップ情報を設定する
		/// </summary>
		public void Init(PlayerData playerData, List<DinosaurData> dinosaurDatas,
		                 List<HabitatData> habitatDataLists, List<DecorationData> decorationDataLists,
		                 List<NestData> nestDataLists, List<LabData> labDataLists, List<ExploreCampData> exploreCampDataLists,
		                 List<FoodHouseData> foodHouseDataLists, List<ObstacleData> obstacleDataLists, List<CoinPotData> coinPotDataLists,
		                 List<JewelMineData> jewelMineDataLists, List<StorageData> storageDataLists, List<SummonerObjectData> summonerObjectDataLists)
		{
			this.playerData = playerData;
			// A new holder is built on each call, so calling Init again replaces the earlier map
			// info instead of merging into it.
			playerMapUnifyInfo = new PlayerMapUnifyInfo();
			playerMapUnifyInfo.dinosaurDatas = dinosaurDatas;
			playerMapUnifyInfo.habitatDataLists = habitatDataLists;
			playerMapUnifyInfo.decorationDataLists = decorationDataLists;
			playerMapUnifyInfo.nestDataLists = nestDataLists;
			playerMapUnifyInfo.labDataLists = labDataLists;
			playerMapUnifyInfo.exploreCampDataLists = exploreCampDataLists;
			playerMapUnifyInfo.foodHouseDataLists = foodHouseDataLists;
			playerMapUnifyInfo.obstacleDataLists = obstacleDataLists;
			playerMapUnifyInfo.coinPotDataLists = coinPotDataLists;
			playerMapUnifyInfo.jewelMineDataLists = jewelMineDataLists;
			playerMapUnifyInfo.storageDataLists = storageDataLists;
			playerMapUnifyInfo.summonerObjectDataLists = summonerObjectDataLists;
		}
	}
}
