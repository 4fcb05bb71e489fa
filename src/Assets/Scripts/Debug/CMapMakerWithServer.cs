/*
 * Builds the stage from map data held in static lists on DApiReceiverData. MakeMap walks each
 * category list in a fixed order and passes every entry to CreateObject with its object type.
 * CreateObject builds a Resources path for a base prefab, with a "Friend" prefix when
 * CurrentPlayer.IsPlayer() is false, and reads a graphics prefab path from the matching master
 * list at masterId-1. SettingObject then instantiates both prefabs, nests the graphics under the
 * base's GraphicRoot child, and places the base under the stage director at the data's X/Z
 * position. The component found on the new object is then initialised with the data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DinosaurLib;

public class CMapMakerWithServer : MonoBehaviour {

	/// <summary>
	/// The obstacle, nest and storage lists are read only when present and stay null otherwise.
	/// Every later category is replaced by an empty list when null, so it is non-null after this
	/// call.
	/// </summary>
	public void MakeMap()
	{
		// 障害物
		if (DApiReceiverData.obstacleDataLists != null) {
			foreach (ObstacleData data in DApiReceiverData.obstacleDataLists)
			{
				CreateObject(data, MapData.ObjectType.OBSTACLE);
			}
		}

		// 巣
		if (DApiReceiverData.nestDataLists != null) {
			foreach (NestData nest in DApiReceiverData.nestDataLists)
			{
				CreateObject(nest, MapData.ObjectType.NEST);
			}
		}

		// 都道府県貯蔵庫
		if (DApiReceiverData.storageDataLists != null) {
			foreach (StorageData storage in DApiReceiverData.storageDataLists)
			{
				CreateObject(storage, MapData.ObjectType.STORAGE);
			}
		}

		// デコレーション
		if (DApiReceiverData.decorationDataLists != null) {
			foreach (DecorationData data in DApiReceiverData.decorationDataLists)
			{
				CreateObject(data, MapData.ObjectType.DECORATION);
			}
		} else {
			DApiReceiverData.decorationDataLists = new List<DecorationData>();
		}

		// エサ屋
		if (DApiReceiverData.foodHouseDataLists != null) {
			foreach (FoodHouseData data in DApiReceiverData.foodHouseDataLists)
			{
				CreateObject(data, MapData.ObjectType.FOOD_HOUSE);
			}
		} else {
			DApiReceiverData.foodHouseDataLists = new List<FoodHouseData>();
		}

		// 硬貨工場
		if (DApiReceiverData.coinPotDataLists != null) {
			foreach (CoinPotData data in DApiReceiverData.coinPotDataLists)
			{
				CreateObject(data, MapData.ObjectType.COIN_POT);
			}
		} else {
			DApiReceiverData.coinPotDataLists = new List<CoinPotData>();
		}

		// 宝石工場
		if (DApiReceiverData.jewelMineDataLists != null) {
			foreach (JewelMineData data in DApiReceiverData.jewelMineDataLists)
			{
				CreateObject(data, MapData.ObjectType.JEWEL_MINE);
			}
		} else {
			DApiReceiverData.jewelMineDataLists = new List<JewelMineData>();
		}

		// 召喚表
		if (DApiReceiverData.summonerObjectDataLists != null) {
			foreach (SummonerObjectData data in DApiReceiverData.summonerObjectDataLists)
			{
				CreateObject(data, MapData.ObjectType.SUMMONER);
			}
		} else {
			DApiReceiverData.summonerObjectDataLists = new List<SummonerObjectData>();
		}

		// 子供達
		if (DApiReceiverData.dinosaurDatas == null) {
			// Dinosaurs get no map object here; each entry is only passed to
			// Dinosaur.NeoDinosaurTransformNormal.
			DApiReceiverData.dinosaurDatas = new List<DinosaurData>();
		} else {
			foreach (DinosaurData data in DApiReceiverData.dinosaurDatas) {
				Dinosaur.NeoDinosaurTransformNormal(data);
			}
		}
		
		//　すみか
		if (DApiReceiverData.habitatDataLists != null) {
			foreach (HabitatData habitat in DApiReceiverData.habitatDataLists)
			{
				CreateObject(habitat, MapData.ObjectType.HABITAT);
			}
		} else {
			DApiReceiverData.habitatDataLists = new List<HabitatData>();
		}

		// 研究所
		if (DApiReceiverData.labDataLists != null) {
			foreach (LabData lab in DApiReceiverData.labDataLists)
			{
				CreateObject(lab, MapData.ObjectType.LAB);
			}
		} else {
			DApiReceiverData.labDataLists = new List<LabData>();
		}
		
		// 探検キャンプ
		if (DApiReceiverData.exploreCampDataLists != null) {
			foreach (ExploreCampData exploreCamp in DApiReceiverData.exploreCampDataLists)
			{
				CreateObject(exploreCamp, MapData.ObjectType.EXPLORE_CAMP);
			}
		} else {
			DApiReceiverData.exploreCampDataLists = new List<ExploreCampData>();
		}
	}
	
	/// <summary>
	/// オブジェクトを生成し、セッティングする
	/// </summary>
	private void CreateObject(MapObjectData data, MapData.ObjectType objectType)
	{
		// The try covers the whole switch, so any exception is logged and only that entry is lost,
		// and MakeMap goes on with the next one. Examples are a masterId outside the master list,
		// or a prefab that Resources.Load cannot find, which leaves a null for Instantiate.
		// Objects already instantiated before the failure are not removed.
		try {
		// Null entries in a list are skipped without creating anything.
		if (data == null) return;
		GameObject obj;
		string path = "Prefab/";
		string graphicsPath = null;
		switch (objectType)
		{
			case MapData.ObjectType.OBSTACLE:
				path += "Obstacle/";
				// Gives "Prefab/Obstacle/FriendObstacleBase" when viewing another player's map,
				// else "Prefab/Obstacle/ObstacleBase"; every case builds its path this way.
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="ObstacleBase";
				// masterId is treated as 1-based: masterId 1 reads the first master entry, and 0
				// or a value past the end throws.
				graphicsPath = DApiReceiverData.masterObstacleLists[data.masterId-1].prefabPath;
				obj = SettingObject(path, graphicsPath, data);

				Obstacle obs = obj.GetComponentInChildren<Obstacle>();
				// The ref points at this method's parameter, so if Init reassigns data, the list
				// entry in MakeMap is unchanged.
				obs.Init (ref data);
		    	break;
			case MapData.ObjectType.DECORATION:
			// PATH shares the decoration branch, though MakeMap itself passes only DECORATION. The
			// master entry's mode chooses the prefab: mode 0 uses DecorationBase with the master
			// prefabPath, and any other mode uses PathBase.
			case MapData.ObjectType.PATH:
				if (DApiReceiverData.masterDecorationLists[data.masterId-1].mode == 0) {
					path += "Decoration/";
					if (!CurrentPlayer.IsPlayer()) {
						path += "Friend";
					}
					path +="DecorationBase";
					graphicsPath = DApiReceiverData.masterDecorationLists[data.masterId-1].prefabPath;
					obj = SettingObject(path, graphicsPath, data);
					CDecoration dec = obj.GetComponentInChildren<CDecoration>();
					dec.Init(ref data);
				} else {
					path += "Decoration/";
					if (!CurrentPlayer.IsPlayer()) {
						path += "Friend";
					}
					path +="PathBase";
					// The graphic comes from the entry's status, not from the master list; status
					// 3 gives "Prefab/Decoration/dcr_path3".
					graphicsPath = "Prefab/Decoration/dcr_path" + data.status;
					obj = SettingObject(path, graphicsPath, data);
					CPath dec = obj.GetComponentInChildren<CPath>();
					dec.Init(ref data);
				}
				break;
			case MapData.ObjectType.FOOD_HOUSE:
				path += "Factory/";
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="FoodHouseBase";
				graphicsPath = DApiReceiverData.masterFoodHouseLists[data.masterId-1].prefabPath;
				obj = SettingObject(path, graphicsPath, data);
				FoodHouse foodHouse = obj.GetComponentInChildren<FoodHouse>();
				foodHouse.Init(ref data);
				break;
			case MapData.ObjectType.COIN_POT:
				path += "Factory/";
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="CoinPotBase";
				graphicsPath = DApiReceiverData.masterCoinPotLists[data.masterId-1].prefabPath;
				obj = SettingObject(path, graphicsPath, data);
				CoinPot coinPot = obj.GetComponentInChildren<CoinPot>();
				coinPot.Init(ref data);
				break;
	
			case MapData.ObjectType.NEST:
				path += "Factory/";
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="NestBase";
				
				graphicsPath = DApiReceiverData.masterNestLists[data.masterId-1].prefabPath;
				obj = SettingObject(path, graphicsPath, data);
				Nest nest = obj.GetComponentInChildren<Nest>();
				nest.Init(ref data);
				break;
			case MapData.ObjectType.HABITAT:
				// Habitats use their own folder, unlike the other buildings, which load from
				// "Prefab/Factory/".
				path += "Habitat/";
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="HabitatBase";
				
				graphicsPath = DApiReceiverData.masterHabitatLists[data.masterId-1].prefabPath;
				obj = SettingObject(path, graphicsPath, data);
				Habitat habitat = obj.GetComponentInChildren<Habitat>();
				habitat.Init(ref data);
				break;
			case MapData.ObjectType.LAB:
				path += "Factory/";
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="LabBase";
				
				graphicsPath = DApiReceiverData.masterLabLists[data.masterId-1].prefabPath;
				obj = SettingObject(path, graphicsPath, data);
				Lab lab = obj.GetComponentInChildren<Lab>();
				lab.Init(ref data);
				break;
			case MapData.ObjectType.EXPLORE_CAMP:
				path += "Factory/";
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="ExploreCampBase";
				
				graphicsPath = DApiReceiverData.masterExploreCampLists[data.masterId-1].prefabPath;
				obj = SettingObject(path, graphicsPath, data);
				ExploreCamp exploreCamp = obj.GetComponentInChildren<ExploreCamp>();
				exploreCamp.Init(ref data);
				break;
			case MapData.ObjectType.JEWEL_MINE:
				path += "Factory/";
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="JewelMineBase";
				
				graphicsPath = DApiReceiverData.masterJewelMineLists[data.masterId-1].prefabPath;
				obj = SettingObject(path, graphicsPath, data);
				JewelMine jewelMine = obj.GetComponentInChildren<JewelMine>();
				jewelMine.Init(ref data);
				break;
			case MapData.ObjectType.STORAGE:
				path += "Factory/";
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="StorageBase";
				
				graphicsPath = DApiReceiverData.masterStorages[data.masterId-1].prefabPath;
				// Logs every master storage entry for each storage created, so N storages and M
				// master entries give N×M warnings.
				foreach (var obit in DApiReceiverData.masterStorages) {
					DebugPlayMode.LogWarning(obit.name+":"+obit.prefabPath+":"+obit.info);
				}
				obj = SettingObject(path, graphicsPath, data);
				Storage storage = obj.GetComponentInChildren<Storage>();
				storage.Init(ref data);
				break;
			case MapData.ObjectType.SUMMONER:
				path += "Factory/";
				if (!CurrentPlayer.IsPlayer()) {
					path += "Friend";
				}
				path +="SummonerBase";
				
				graphicsPath = DApiReceiverData.masterSummonerObjectLists[data.masterId-1].prefabPath;
				obj = SettingObject(path, graphicsPath, data);
				Summoner summoner = obj.GetComponentInChildren<Summoner>();
				summoner.Init(ref data);
				break;
		}}
		catch (Exception e) {
			DebugPlayMode.LogError(e);
		}
	}

	/// <summary>
	/// Both prefabs must exist in Resources; a null from either load makes Instantiate throw, and
	/// CreateObject's catch handles it.
	/// </summary>
	private GameObject SettingObject(string path, string graphicsPath, MapObjectData data)
	{
		var prefab = Resources.Load (path) as GameObject;
		var graphicsPrefab = Resources.Load (graphicsPath) as GameObject;
		
		GameObject obj = Instantiate (prefab) as GameObject;
		GameObject graphics = Instantiate (graphicsPrefab) as GameObject;
		// Transform.Find returns null if the base has no GraphicRoot child, and then the graphics
		// are left at the scene root.
		graphics.transform.parent = obj.transform.Find ("GraphicRoot");
		// Replaces the "(Clone)" name Unity gives instances with a fixed name.
		graphics.name = "graphics";
		// The local transform is reset after parenting so the graphics sit exactly on GraphicRoot.
		graphics.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		graphics.transform.localRotation = Quaternion.identity;
		graphics.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		// Parenting happens before positioning, so the position is local to the stage director.
		// The Y value is always 0; posX 3 and posZ 5 give (3, 0, 5).
		obj.transform.parent = StageDirectorWithServer.stageDirectorWithServer.transform;
		obj.transform.localPosition = new Vector3 ((float)data.posX, 0f, (float)data.posZ);
		return obj;
	}
}
