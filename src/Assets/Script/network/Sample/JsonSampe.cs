/*
 * Debug screen that fires DinosaurLib API requests by hand and logs what comes back. OnGUI draws
 * two columns of buttons. Each click calls a small handler that builds a fresh DApiAccess, bound
 * to this GameObject and to the name of a receiver method in this class, and hands the returned
 * enumerator to StartCoroutine so the request runs across frames. The receivers MFailReceiver and
 * MasterInitMapInfoReceiver take a DApiAccessResult and only format it into the log. SetPlayerData
 * instead rebuilds two of the static DApiReceiverData lists and sends them, and SaveGameData
 * writes to device storage, while the public playerId and eraId fields feed the player- and
 * era-specific requests.
 */
using UnityEngine;
using System.Collections.Generic;
using DinosaurLib;

public class JsonSampe : MonoBehaviour {

	public GameObject _bee;
	public int count;
	/// <summary>
	/// Printed by the label at the top of OnGUI; this class only reads it and never changes it.
	/// </summary>
	public int _beeCount = 0;

	/// <summary>
	/// Public, so Unity serializes it and it can be edited in the Inspector; GetMapAllLists,
	/// GetPlayerStatusData and SetPlayerData all send it, so changing it changes all three
	/// requests.
	/// </summary>
	public int playerId = 1;
	/// <summary>
	/// Like playerId, editable in the Inspector; sent by GetMasterInitMapInfo,
	/// GetAllMasterInitMapInfo, SetPlayerData and GetMapAllLists.
	/// </summary>
	public int eraId = 1;

	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Unity calls OnGUI for every GUI event, several times per frame, and the whole layout is
	/// rebuilt on each call. GUI.Button returns true only in the event where the click lands, so
	/// each handler runs once per click; a second click starts another request even while the first
	/// is still running.
	/// </summary>
	void OnGUI () {
		GUI.Label(new Rect(0,100,100,20),string.Empty + _beeCount);

		// TYUKAN is the step between rows and height the button height, so rows 20 pixels apart
		// with 17-pixel buttons leave a 3-pixel gap between buttons.
		int TYUKAN = 20;
		int top = 0;
		int height = 17;
		int left = 10;
		int witdh = 200;

		// top is advanced before each button rather than after, so the first row sits at y=20, the
		// fifth at y=100 and the twentieth, GetMasterExploreCamp, at y=400.
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetDinosaurApiVersion"))
		{
			GetDinosaurApiVersion();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "getUtcDateTime"))
		{
			getUtcDateTime();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetAllMasterData"))
		{
			GetAllMasterData();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "getDinosaurMstInfo"))
		{
			getDinosaurMstInfo();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterPlayerLevelLimit"))
		{
			GetMasterPlayerLevelLimit();
		}
		top += TYUKAN;
		// Label and handler differ here: the GetMasterHabitatLists button calls getHabitatMstInfo,
		// which in turn starts the GetMasterHabitatLists request.
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterHabitatLists"))
		{
			getHabitatMstInfo();
		}
		top += TYUKAN;
		// Likewise the GetMasterDeco button calls getMasterDecoration, which requests
		// GetMasterDecorationLists.
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterDeco"))
		{
			getMasterDecoration();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterBreedBase"))
		{
			GetMasterBreedBase();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterExCampBase"))
		{
			GetMasterExCampBase();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterExBreedSpecial"))
		{
			GetMasterExBreedSpecial();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterGoal"))
		{
			GetMasterGoal();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterFoodHouse"))
		{
			GetMasterFoodHouse();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterFood"))
		{
			GetMasterFood();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterEra"))
		{
			GetMasterEra();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterNameList"))
		{
			GetMasterNameList();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterDinosaurAttribute"))
		{
			GetMasterDinosaurAttribute();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterNest"))
		{
			GetMasterNest();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterLab"))
		{
			GetMasterLab();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterObstacle"))
		{
			GetMasterObstacle();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterExploreCamp"))
		{
			GetMasterExploreCamp();
		}

		// Second column: the first spans x=10 to x=210, so starting at 210 places this one flush
		// beside it. Resetting top to 0 makes its rows line up with the first column, with
		// GetMapAllLists at y=20 and SaveGameData at y=220.
		left = 210;
		witdh = 200;
		top = 0;
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMapAllLists"))
		{
			GetMapAllLists();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterPurchase"))
		{
			GetMasterPurchase();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterExpand"))
		{
			GetMasterExpand();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterPlayerLvUpTotalExp"))
		{
			GetMasterPlayerLvUpTotalExp();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterInitMapInfo"))
		{
			GetMasterInitMapInfo();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterAchievement"))
		{
			GetMasterAchievement();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetMasterAnnouncement"))
		{
			GetMasterAnnouncement();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetPlayerStatusData"))
		{
			GetPlayerStatusData();
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "GetAllMasterInitMapInfo"))
		{
			GetAllMasterInitMapInfo();
		}



		// SetPlayerData sends data assembled in this class instead of fetching anything, and its
		// client is the only one here built without a receiver name.
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "SetPlayerData"))
		{
			SetPlayerData();
		}

		// SaveGameData starts no coroutine: it saves the player status to the device first and
		// then the map data with a fixed 1, both synchronously within this click.
		top += TYUKAN;
		if (GUI.Button (new Rect (left, top, witdh, height), "SaveGameData"))
		{
			SaveGameData();
		}
	}




	//==============================================================================
	// マスタデータの受信
	//==============================================================================
	//------------------------------------------------------------------------------
	// ダイナソーAPI バージョン取得
	//------------------------------------------------------------------------------
	void GetDinosaurApiVersion()
	{
		// A new client per click, so two requests never share one. The string names MFailReceiver
		// below, which takes a DApiAccessResult; this.gameObject is the object this component is
		// attached to.
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		// The request method only returns an enumerator; nothing runs until StartCoroutine drives
		// it, and the coroutine belongs to this MonoBehaviour, so it stops if the component is
		// destroyed or its GameObject is deactivated.
		StartCoroutine(apiAccess.GetDinosaurApiVersion());
	}
	//------------------------------------------------------------------------------
	// 棲息地ステータスマスタ情報を取得
	//------------------------------------------------------------------------------
	void getHabitatMstInfo()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		// Requested under the name GetMasterHabitatLists even though this handler is called
		// getHabitatMstInfo.
		StartCoroutine(apiAccess.GetMasterHabitatLists());

	}

	//------------------------------------------------------------------------------
	// マスタデータを一括取得
	//------------------------------------------------------------------------------
	void GetAllMasterData()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		// The 1 here is a literal, not playerId or eraId, so editing those fields in the Inspector
		// does not change what this request sends.
		StartCoroutine(apiAccess.GetAllMasterData(1));
	}

	//------------------------------------------------------------------------------
	// デコレーションマスタ一覧情報を取得
	//------------------------------------------------------------------------------
	void getMasterDecoration()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterDecorationLists());

	}
	//------------------------------------------------------------------------------
	// フード設備マスタ情報を取得
	//------------------------------------------------------------------------------
	void GetMasterFoodHouse()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterFoodHouse());

	}
	//------------------------------------------------------------------------------
	// フード内容マスタ情報を取得
	//------------------------------------------------------------------------------
	void GetMasterFood()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterFood());

	}

	void GetMasterNest()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterNest());
	}

	void GetMasterDinosaurMotion()
	{

	}

	//------------------------------------------------------------------------------
	// マスタ初期マップ情報
	//------------------------------------------------------------------------------
	void GetMasterInitMapInfo()
	{
		// The only handler in this class that names MasterInitMapInfoReceiver instead of
		// MFailReceiver, so its results are logged with their own prefix.
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MasterInitMapInfoReceiver");
		// eraId comes from the public field and the second argument is a fixed 1; with the
		// defaults both are 1.
		StartCoroutine(apiAccess.GetMasterInitMapInfo(eraId, 1));
	}

	void GetMasterLab()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterLab());
	}

	void GetMasterPlayerLevelLimit()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterPlayerLevelLimit());
		
	}

	void GetMasterObstacle()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterObstacle());
		
	}

	void GetMasterExpand()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterExpand());
		
	}

	void GetMasterExploreCamp()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterExploreCamp());
		
	}

	//------------------------------------------------------------------------------
	// マスタ課金種類取得一覧
	//------------------------------------------------------------------------------
	void GetMasterPurchase()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterPurchase());
		
	}

	//------------------------------------------------------------------------------
	// マスタ  プレーヤレベル毎積算経験値一覧取得
	//------------------------------------------------------------------------------
	void GetMasterPlayerLvUpTotalExp()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterPlayerLvUpTotalExp());		
	}


	//------------------------------------------------------------------------------
	// 恐竜マスタを取得
	//------------------------------------------------------------------------------
	void getDinosaurMstInfo()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetDinosaurMstInfo());

	}

	//------------------------------------------------------------------------------
	// 実績マスタ情報を取得
	//------------------------------------------------------------------------------
	void GetMasterAchievement()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterAchievement());

	}

	void GetMasterAnnouncement()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterAnnouncement());		
	}

	//------------------------------------------------------------------------------
	// マスタ初期マップ情報の全取得
	//------------------------------------------------------------------------------
	void GetAllMasterInitMapInfo()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		// Passes eraId alone, unlike GetMasterInitMapInfo, which adds a fixed second argument; the
		// receiver here is MFailReceiver.
		StartCoroutine(apiAccess.GetAllMasterInitMapInfo(eraId));
	}

	//------------------------------------------------------------------------------
	// 時代情報を取得
	//------------------------------------------------------------------------------
	void GetMasterEra()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterEra());

	}

	//------------------------------------------------------------------------------
	// 恐竜名マスタ一覧を取得
	//------------------------------------------------------------------------------
	void GetMasterNameList()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterNameList());
		
	}

	//------------------------------------------------------------------------------
	// 恐竜属性マスタ一覧を取得
	//------------------------------------------------------------------------------
	void GetMasterDinosaurAttribute()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterDinosaurAttribute());

	}

	//------------------------------------------------------------------------------
	// マスタ交配元マスタ一覧情報を取得
	//------------------------------------------------------------------------------
	void GetMasterBreedBase()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterBreedBase());
		
	}

	//------------------------------------------------------------------------------
	// マスタ探検キャンプマスタ一覧情報を取得
	//------------------------------------------------------------------------------
	void GetMasterExCampBase()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterExCampBase());
		
	}

	//------------------------------------------------------------------------------
	// マスタ探検キャンプ特化マスタ一覧情報を取得
	//------------------------------------------------------------------------------
	void GetMasterExBreedSpecial()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterExBreedSpecial());
	}

	//==============================================================================
	// プレイヤーデータの設定
	//==============================================================================
	// プレーヤ初期データの設定
	//------------------------------------------------------------------------------
	void SetPlayerData()
	{
		// 以下、テスト
		DApiAccess apiAccess = new DApiAccess ();	

		// 巣データ
		DApiReceiverData.nestDataLists = new List<NestData>();
		// The list assignment just above replaces the shared static list rather than appending to
		// it. Any nest data DApiReceiverData already held is therefore dropped, and exactly one
		// sample nest is sent: master id 1 with an empty dinosaur list.
		NestData nestData = new NestData();
		nestData.masterId = 1;
		nestData.dinosaurDatas = new List<NestItem>();
		DApiReceiverData.nestDataLists.Add(nestData);

		// 探検キャンプで時価する邪魔ものの重複設定用の時価済みデータのサンプル
		DApiReceiverData.summonerObjectDataLists = new List<SummonerObjectData>();
		// The same replace-then-add for summonerObjectDataLists: one entry with masterId 1, posX
		// 1.2 and status 4.
		SummonerObjectData summonerObjectData = new SummonerObjectData();
		summonerObjectData.masterId = 1;
		summonerObjectData.posX = 1.2f;
		summonerObjectData.status = 4;
		DApiReceiverData.summonerObjectDataLists.Add(summonerObjectData);

		// Init gets the field values as they are at this call, which is why both lists are
		// replaced first; the other eleven values go in as they stand. The thirteen arguments are
		// positional, so their order has to follow Init's parameter order.
		SendPlayerData sendPlayerData = new SendPlayerData();
		sendPlayerData.Init (
			DApiReceiverData.playerData,
			DApiReceiverData.dinosaurDatas,
			DApiReceiverData.habitatDataLists,
			DApiReceiverData.decorationDataLists,
			DApiReceiverData.nestDataLists,
			DApiReceiverData.labDataLists,
			DApiReceiverData.exploreCampDataLists,
			DApiReceiverData.foodHouseDataLists,
			DApiReceiverData.obstacleDataLists,
			DApiReceiverData.coinPotDataLists,
			DApiReceiverData.jewelMineDataLists,
			DApiReceiverData.storageDataLists,
			DApiReceiverData.summonerObjectDataLists
			);

		// apiAccess was built with no GameObject and no receiver name, unlike every other handler
		// in this class; both ids come from the public fields.
		StartCoroutine(apiAccess.SetPlayerData(playerId, eraId,sendPlayerData));
	}

	//============================================================
	// ドキュメント外
	//============================================================
	//------------------------------------------------------------------------------
	// マップ上の全配置物情報取得
	//------------------------------------------------------------------------------
	void GetMapAllLists()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		// Sends both public ids, so with the defaults playerId 1 and eraId 1.
		StartCoroutine(apiAccess.GetMapAllLists(playerId, eraId));
	}

	//------------------------------------------------------------------------------
	// 現在時刻取得
	//------------------------------------------------------------------------------
	void getUtcDateTime()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetUtcDateTime());
	}

	//------------------------------------------------------------------------------
	// プレーヤステータス情報
	//------------------------------------------------------------------------------
	void GetPlayerStatusData()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		// playerId comes from the field, while the false flag is fixed in this handler.
		StartCoroutine(apiAccess.GetPlayerStatusData(playerId, false));
	}

	//------------------------------------------------------------------------------
	// マスタ目標取得機能
	//------------------------------------------------------------------------------
	void GetMasterGoal()
	{
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"MFailReceiver");
		StartCoroutine(apiAccess.GetMasterGoal());
	}

	//------------------------------------------------------------------------------
	// ストレージのデータをセーブ
	//------------------------------------------------------------------------------
	void SaveGameData()
	{
		// プレーヤのセーブ
		DinoStorageDataAccess.DinosaurPlayerStatusDataSaveToDevice ();

		// マップ情報
		DinoStorageDataAccess.DinosaurMapDataSaveToDevice(1);
	}





	//==============================================================================
	// レシーバ
	//==============================================================================
	//------------------------------------------------------------------------------
	// API通信 失敗レシーバ
	//------------------------------------------------------------------------------
	void MFailReceiver(DApiAccessResult p)
	{
		// Formats code, msg and apiObjData into one line; the third value lands straight after the
		// word data, with the colon after it.
		string message = string.Format ("MFailReceiver code:{0} mgs:{1} data{2}:", p.code, p.msg, p.apiObjData);
		DebugPlayMode.Log(message);
	}

	//------------------------------------------------------------------------------
	// マスタ初期マップ情報のレシーバ
	//------------------------------------------------------------------------------
	void MasterInitMapInfoReceiver(DApiAccessResult p)
	{
		// Same layout as MFailReceiver but with its own prefix, so initial-map results can be told
		// apart from the rest in the log.
		string message = string.Format ("MasterInitMapInfoReceiver code:{0} mgs:{1} data{2}:", p.code, p.msg, p.apiObjData);
		DebugPlayMode.Log(message);
	}


}
