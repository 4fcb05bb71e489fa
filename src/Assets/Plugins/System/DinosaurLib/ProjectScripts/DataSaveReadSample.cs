/*
 * Debug panel that drives DinosaurLib's storage, server and init routines from on-screen buttons.
 * Start requests all master data through a DApiAccess coroutine. After that, each OnGUI pass draws
 * a fixed column of buttons, and a click calls a thin wrapper that forwards to
 * DinoStorageDataAccess, DApiAccess or DinoDataInit. Data is shared through the static
 * DApiReceiverData: ServerSend reads it and PlayerDataAppendInit writes to it. The playerId and
 * eraId fields select which player and which era the server and map calls work on. Every
 * DApiAccess here is built with the name of MFailReceiver, which logs the code and msg of a
 * DApiAccessResult.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DinosaurLib;

public class DataSaveReadSample : MonoBehaviour
	{
		/// <summary>
		/// beeのファブ.
		/// </summary>
		public GameObject _bee = null;
		public int count = 0;
		
		/// <summary>
		/// 作ったBEEの数.
		/// </summary>
		public int _beeCount = 0;
		
		/// <summary>
		/// プレイヤーID.
		/// </summary>
		public int playerId = 1;
		/// <summary>
		/// 時代ID.
		/// </summary>
		public int eraId = 1;
		
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start(){
			// The second argument is the name of the MFailReceiver method below. Renaming that
			// method means changing this string, and the ones in ServerSend and ServerRecev, to
			// match.
			DApiAccess dapi = new DApiAccess( this.gameObject, "MFailReceiver" );

			// GetAllMasterData is a coroutine and runs only because StartCoroutine drives it on
			// this MonoBehaviour. It stops if this GameObject is deactivated or destroyed.
			StartCoroutine( dapi.GetAllMasterData(1));
			
		}
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{

		}
		
		void OnGUI(){
			
			// OnGUI can run several times per frame, and each pass rebuilds the layout from these
			// locals. startY grows by speedY before every button, so the 15 buttons sit at y = 20,
			// 40, … 300. Each is 17 px tall, leaving a 3 px gap. A new button needs its own startY
			// += speedY before it, or it will overlap its neighbour.
			int speedY = 20;
			int startY = 0;
			int btnHeight = 17;
			
			int startX = 10;
			int btnW = 230;
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "playerDataExisToDevicet")){
				playerDataExisToDevicet();
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "DinosaurPlayerStatusDataSaveToDevice")){
				DinosaurPlayerStatusDataSaveToDevice();
			}
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "DinosaurPlayerStatusDataReadFromDevice")){
				DinosaurPlayerStatusDataReadFromDevice();
			}
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "DinosaurMapDataSaveToDevice")){
				DinosaurMapDataSaveToDevice();
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "DinosaurMapDataReadFromDevice")){
				DinosaurMapDataReadFromDevice();
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "SetGameEndDatetime")){
				SetGameEndDatetime();
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "GetGameEndDatetime")){
				GetGameEndDatetime();
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "ServerRecev")){
				ServerRecev();
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "ServerSend")){
				ServerSend();
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "game init")){
				PlayerStatusInfo_init();
			}
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "PlayerDataAppendInit")){
				PlayerDataAppendInit();
			}
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "GetTipsInfo")){
				GetTipsInfo();
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "EffectMeasureDataSaveToDevice")){
				// Called directly on the static storage class instead of through a wrapper method
				// like the buttons above.
				DinoStorageDataAccess.EffectMeasureDataSaveToDevice();
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "EffectMeasureDataReadFromDevice")){
				DinoStorageDataAccess.EffectMeasureDataReadFromDevice(100);
			}
			
			startY += speedY;
			if (GUI.Button(new Rect(startX, startY, btnW, btnHeight), "deep copy")){
				//テストデータ作成
				List<HabitatData> habitatDataLists = new List<HabitatData>();
				HabitatData habitatData = new HabitatData();
				
				habitatData.no = 1; /*[index]番*/
				habitatData.masterId = 5;   /*[habitatMaster]縄張り*/
				habitatData.posX = 1.1f;
				habitatData.posZ = 1.3f;
				habitatData.status = 2; /*状態*/
				habitatData.buildBeginDateTime = new DateTime(2000, 2, 1);
				habitatData.savingCoin = 100;/*貯蓄コイン*/
				habitatData.eventTime = new DateTime(2000, 3, 1);/*発生時間(4=GameEndのみ)*/
				// dinosaurNo is a list of DateTime, so the clone test also covers a nested
				// collection, not only plain value fields.
				habitatData.dinosaurNo = new List<DateTime>();
				DateTime now = new DateTime(2000, 1, 1);
				habitatData.dinosaurNo.Add(now);
				habitatDataLists.Add(habitatData);
				
				//DeepCopyを行います
				HabitatData[] habitatDataResults = Util.CloneDeep(habitatDataLists.ToArray());
				// Changing the source after cloning is the actual test. If CloneDeep produced an
				// independent copy, the next log prints 5, the value set above, and not 0.
				habitatData.masterId = 0;
				DebugPlayMode.Log("deep copy test habi2.masterid:" + habitatDataResults[0].masterId);
				
				List<DinosaurData> dinosaurDatas = new List<DinosaurData>();
				DinosaurData dinosaurData = new DinosaurData();
				
				dinosaurData.dinosaurMasId = 5;  /*[dinosaurMaster]恐竜*/
				dinosaurData.dinosaur_name = "dino name"; /*恐竜名*/
				dinosaurData.exp = 200; /*経験値*/
				dinosaurData.habitatNo = 5;  /*[habitat.index]縄張り*/
				// Here no is a DateTime, the same type as the entries added to
				// habitatData.dinosaurNo and the lab's base dinosaur ids.
				dinosaurData.no = new DateTime(2001, 2, 1);
				dinosaurData.status = 2; /*状態*/
				dinosaurDatas.Add(dinosaurData);
				
				
				
				List<DecorationData> decorationDataLists = new List<DecorationData>();
				DecorationData decorationData = new DecorationData();
				
				decorationData.no = 1;  /*[index]番*/
				decorationData.masterId = 5;    /*情報ID*/
				decorationData.posX = 1.1f; /* 座標 x*/
				decorationData.posZ = 1.3f; /* 座標 z*/
				decorationData.status = 2;  /*状態*/
				decorationData.buildBeginDateTime = new DateTime(2000, 2, 1);   /*建築開始時間*/
				decorationDataLists.Add(decorationData);
				
				List<NestData> nestDataLists = new List<NestData>();
				NestData nestData = new NestData();
				
				nestData.no = 1;    /*[index]番*/
				nestData.masterId = 5;  /*情報ID*/
				nestData.posX = 1.1f;   /* 座標 x*/
				nestData.posZ = 1.3f;   /* 座標 z*/
				nestData.status = 2;    /*状態*/
				nestData.buildBeginDateTime = new DateTime(2000, 2, 1); /*建築開始時間*/
				// Each nest carries its own list of NestItem, a second level of nesting for
				// CloneDeep to copy.
				nestData.dinosaurDatas = new List<NestItem>();
				
				NestItem nestItem = new NestItem();
				
				nestItem.dinosaurMasId = 1; /*[dinosaurMaster]恐竜*/
				nestItem.getDinosaurKind = 2;   /*入手種類*/
				nestItem.hatching = 1;  /*孵化状態*/
				nestItem.hatchingBeginDateTime = new DateTime(2000, 3, 1);  /*孵化開始時間*/
				nestItem.index = 5; /*[dinosaurData.index]恐竜*/
				nestData.dinosaurDatas.Add(nestItem);
				nestDataLists.Add(nestData);
				
				List<LabData> labDataLists = new List<LabData>();
				LabData labData = new LabData();
				
				labData.baseADinosaurId = new DateTime(2010, 3, 1);
				labData.baseBDinosaurId = new DateTime(2010, 4, 1);
				labData.breeding = 2;
				labData.buildBeginDateTime = new DateTime(2020, 2, 1);
				labData.breedingBeginDateTime = new DateTime(2010, 2, 1);
				labData.buildBeginDateTime = new DateTime(2011, 2, 1);
				labData.resultDinosaurMasId = 19;
				labData.no = 1;    /*[index]番*/
				labData.masterId = 5;  /*情報ID*/
				labData.posX = 1.1f;   /* 座標 x*/
				labData.posZ = 1.3f;   /* 座標 z*/
				labData.status = 2;
				
				labDataLists.Add(labData);
				
				List<ExploreCampData> exploreCampDataLists = new List<ExploreCampData>();
				ExploreCampData exploreCampData = new ExploreCampData();
				exploreCampData.no = 1;    /*[index]番*/
				exploreCampData.masterId = 5;  /*情報ID*/
				exploreCampData.posX = 1.1f;   /* 座標 x*/
				exploreCampData.posZ = 1.3f;   /* 座標 z*/
				exploreCampData.status = 2;
				exploreCampData.buildBeginDateTime = new DateTime(2020, 2, 1);
				exploreCampData.exploring = 3;
				exploreCampData.exploringBeginDateTime = new DateTime(2011, 2, 2);        /*探索開始時間*/
				exploreCampData.dinosaurNo = new DateTime(2011, 2, 4);
				exploreCampData.resultDinosaurMasId = 16;
				exploreCampDataLists.Add(exploreCampData);
				
				List<FoodHouseData> foodHouseDataLists = new List<FoodHouseData> ();
				FoodHouseData foodHouseData = new FoodHouseData ();
				foodHouseData.no = 1;    /*[index]番*/
				foodHouseData.masterId = 5;  /*情報ID*/
				foodHouseData.posX = 1.1f;   /* 座標 x*/
				foodHouseData.posZ = 1.3f;   /* 座標 z*/
				foodHouseData.status = 2;
				foodHouseData.buildBeginDateTime = new DateTime(2020, 2, 1);
				foodHouseData.foodMasId = 5;/*[dinosaurFoodMaster]エサ*/
				foodHouseData.making = 2;/*  作成状態    */
				foodHouseData.makingBeginDateTime = new DateTime(2021, 2, 1);/*作成開始時間*/
				foodHouseDataLists.Add (foodHouseData);
				
				List<ObstacleData> obstacleDataLists = new List<ObstacleData>();
				ObstacleData obstacleData = new ObstacleData();
				obstacleData.no = 1;    /*[index]番*/
				obstacleData.masterId = 5;  /*情報ID*/
				obstacleData.posX = 1.1f;   /* 座標 x*/
				obstacleData.posZ = 1.3f;   /* 座標 z*/
				obstacleData.status = 2;
				obstacleData.buildBeginDateTime = new DateTime(2020, 2, 1);
				obstacleData.canceling = 3; /*撤去中*/
				obstacleData.cancelingBeginDateTime = new DateTime(2021, 2, 1);/*撤去開始時間*/
				obstacleDataLists.Add (obstacleData);
				
				//全てのデータを一つのリストにまとめる
				PlayerMapUnifyInfo mapDatas = new PlayerMapUnifyInfo ();
				// All eight lists built above are attached to one PlayerMapUnifyInfo, so the
				// following CloneDeep copies the whole map in a single call.
				mapDatas.habitatDataLists = habitatDataLists;
				mapDatas.decorationDataLists = decorationDataLists;
				mapDatas.dinosaurDatas = dinosaurDatas;
				mapDatas.exploreCampDataLists = exploreCampDataLists;
				mapDatas.foodHouseDataLists = foodHouseDataLists;
				mapDatas.labDataLists = labDataLists;
				mapDatas.nestDataLists = nestDataLists;
				mapDatas.obstacleDataLists = obstacleDataLists;
				
				//DeepCopyを行います
				PlayerMapUnifyInfo results = Util.CloneDeep(mapDatas);
			}
		}
		
		/// <summary>
		/// セーブファイルが存在する
		/// </summary>
		protected void playerDataExisToDevicet()
		{
			// The boolean is only logged, so the result is visible in the play-mode log.
			bool flg = DinoStorageDataAccess.playerDataExisToDevicet();
			
			DebugPlayMode.Log("playerDataExisToDevicet data:" + flg);
		}
		
		/// <summary>
		/// DinosaurPlayerStatusDataのセーブ
		/// </summary>
		protected void DinosaurPlayerStatusDataSaveToDevice()
		{
			DinoStorageDataAccess.DinosaurPlayerStatusDataSaveToDevice();
		}
		/// <summary>
		/// DinosaurPlayerStatusDataのリード
		/// </summary>
		protected void DinosaurPlayerStatusDataReadFromDevice()
		{
			// Nothing is returned to this class. Where the read data ends up is left to
			// DinoStorageDataAccess.
			DinoStorageDataAccess.DinosaurPlayerStatusDataReadFromDeviceToComarea();
		}
		
		/// <summary>
		/// DinosaurMapDataのセーブ
		/// </summary>
		protected void DinosaurMapDataSaveToDevice()
		{
			// Both map methods take the current eraId. Changing it in the inspector between a save
			// and a read addresses different eras.
			DinoStorageDataAccess.DinosaurMapDataSaveToDevice(eraId);
		}
		/// <summary>
		/// DinosaurMapDataのリード
		/// </summary>
		protected void DinosaurMapDataReadFromDevice()
		{
			DinoStorageDataAccess.DinosaurMapDataReadFromDeviceToComarea(eraId);
		}
		
		protected void SetGameEndDatetime()
		{
			// DateTime.Now is local time (Kind Local), not UTC.
			DateTime gameEndDatetime = DateTime.Now;
			DinoStorageDataAccess.SetGameEndDatetime(gameEndDatetime);
		}	

		protected void GetGameEndDatetime()
		{
			DateTime flgTime = DinoStorageDataAccess.GetGameEndDatetime();
			// The {0} placeholder formats the DateTime with the current culture's default pattern.
			string ln = string.Format("GetGameEndDatetime time:{0}", flgTime);
			DebugPlayMode.Log(ln);
		}

		protected void ServerSend()
		{
			// A fresh DApiAccess is built on every click; none is kept between calls.
			DApiAccess dapi = new DApiAccess( this.gameObject, "MFailReceiver" );
			SendPlayerData sendPlayerData = new SendPlayerData();
			// Packs the static DApiReceiverData fields into one SendPlayerData, so the upload
			// reflects whatever those shared fields hold at the moment of the click. The arguments
			// are positional and must follow Init's parameter order.
			sendPlayerData.Init( DApiReceiverData.playerData, DApiReceiverData.dinosaurDatas,
			                    DApiReceiverData.habitatDataLists, DApiReceiverData.decorationDataLists,
			                    DApiReceiverData.nestDataLists, DApiReceiverData.labDataLists, DApiReceiverData.exploreCampDataLists,
			                    DApiReceiverData.foodHouseDataLists, DApiReceiverData.obstacleDataLists, DApiReceiverData.coinPotDataLists,
			                    DApiReceiverData.jewelMineDataLists, DApiReceiverData.storageDataLists, DApiReceiverData.summonerObjectDataLists
				);
			// The upload is addressed by this component's playerId and eraId fields.
			StartCoroutine( dapi.SetPlayerData( playerId, eraId, sendPlayerData) );
			
		}
		void OnApplicationPause(bool pause) {
			if (pause) {
			}
		}
		protected void ServerRecev()
		{
			DApiAccess dapi = new DApiAccess( this.gameObject, "MFailReceiver" );
			// Same status request that FriendSample makes, except that there the flag is true.
			StartCoroutine(dapi.GetPlayerStatusData(playerId, false) );
		}
		protected void GetTipsInfo()
		{
			DinoStorageDataAccess.GetTipsInfo();
		}

		protected void PlayerStatusInfo_init()
		{
			DinoDataInit dInit = null;
			// AddComponent runs on every click, so repeated clicks leave several DinoDataInit
			// components on this object.
			dInit = this.gameObject.AddComponent<DinoDataInit>();
			// The coroutine is started from this component, not from dInit. It therefore stops
			// when this component's GameObject is deactivated or destroyed.
			StartCoroutine(dInit.PlayerDataInit(1, "playName", 1));
		}
		
		protected void PlayerDataAppendInit(){
			//この辺で必要なデータを格納して
			DApiReceiverData.playerData.dinosaurCollections[0] = 1;//仮
			DApiReceiverData.playerData.dinosaurCollections[95] = 95;//仮
			DinoDataInit.PlayerDataAppendInit();
		}
		protected void MFailReceiver(DApiAccessResult p ){
			// Only the code and msg are logged; apiObjData is not read here.
			string ln = string.Format("MFailReceiver code:{0} p:{1}", p.code, p.msg);
			DebugPlayMode.Log(ln);
		}
	}
