/*
 * Runs one placed storage building on the map. Init restores it from saved StorageData and the
 * master tables, MDoneShopping buys and places a new one, SetUpgrade starts an upgrade, and
 * FinishBuilding completes either. Construction (status 1) and upgrade (status 3) are both timed
 * from buildBeginDateTime. FixedUpdate turns the elapsed seconds into bar progress and shows the
 * experience balloon once time is up; selecting the object while the balloon shows calls
 * FinishBuilding, which sets status 2. A static array shared by all instances holds each storage
 * master's current level, which GetBoostRate turns into a percentage.
 */
using System;
using System.IO.Compression;
using UnityEngine;

using DinosaurLib;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class Storage : ObjectCollider {

	private readonly Vector2	PROGRESSBAR_SIZE = new Vector2(190, 44);

	public const string	STORAGE_PREFAB_PATH_FORMAT = "{0}{1:d2}";

	public GameObject				goExpBalloon = null;

	public DinosaurProgressBar		cProgressBar = null;

	public MasterStorage			cMaster = null;

	public MasterStorageStatus		cStorageStatus = null;

	public StorageData				cData = null;

	private StorageUpgrader			cStorageImage = null;

	/// <summary>
	/// Shared by every storage, with one slot per storage master id at index id - 1, sized by the
	/// number of DinosaurAttribute names. GetBoostRate reads it by attribute id, and a zero slot
	/// means no boost.
	/// </summary>
	private static int[]			storageLeveles =
		new int[Enum.GetNames(typeof(DinosaurAttribute)).Length];	// 属性分の要素数を作成（要素数）

	//
	// UnityOverride
	//
	protected virtual void Awake() {
		// The bar starts empty; Init and SetIcons decide later whether it is shown.
		this.cProgressBar.Init(PROGRESSBAR_SIZE, 0f, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
	}

	protected virtual void OnEnable() {
		// SetIcons waits one frame, then chooses between the bar and the balloon from the elapsed
		// time.
		this.StartCoroutine(this.SetIcons());
		// 光る処理追加
		FlashIfActive();
	}

	protected virtual void FixedUpdate() {
		// 建造ステータスは時間経過で処理を行う
		if(this.cData.status == 3 || this.cData.status == 1) {
			float pos = (float)DinoDateTime.GetDinosaurPstTime().Subtract(this.cData.buildBeginDateTime).TotalSeconds;
			// Progress is elapsed seconds divided by the required time, e.g. 45 s into a 60 s
			// build gives 0.75.
			this.cProgressBar._finishProgress = pos / GetRequiredTime();

			// During construction, passing the halfway point redraws the graphics once at the
			// second stage; the stage check stops it from repeating every frame.
			if (this.cData.status == 1 && this.cProgressBar._finishProgress > 0.5f && this.eBuildingStage == BuildingStage.STATE_1ST)
			{
				this.eBuildingStage = BuildingStage.STATE_2ND;
				this.BuildingGraphics(this.cMaster.squareSize);
			}
			// 設定された時間が経過していれば、バルーンを表示させる
			if(this.GetRequiredTime() - pos <= 0.0f) {
				// Once the required time has passed the balloon appears, and the next selection
				// collects the build through MSetStatus.
				if(this.goExpBalloon.active == false) {
					this.goExpBalloon.active = true;
				}
				if(this.cProgressBar.gameObject.active == true) {
					// プログレスバー減少を無くすため、バルーンを出す前にゼロに設定し、消す
					this.cProgressBar._finishProgress = 0.0f;
					this.cProgressBar.gameObject.SetActive(false);
				}
			}
		}
	}

	private void OnDestroy() {
        // Clearing the slot makes GetBoostRate return 100 for this master once the building is
        // gone.
        storageLeveles[this.cMaster.id - 1] = 0;
	}

	//
	// Function
	//
	public override void Init(ref MapObjectData data) {

		this.cData = (StorageData)data;
		// Master tables are indexed by id - 1, so masterId 1 maps to element 0.
		this.cMaster = DApiReceiverData.masterStorages[this.cData.masterId - 1];
		storageLeveles[cMaster.id - 1] = this.cData.upgradeLevel;	// 建造or強化中はそのレベルで創出量に影響

		transform.parent.name = this.cMaster.name;
		// The footprint is squareSize squares in X and Z and flattened in Y.
		this.transform.localScale = new Vector3(cMaster.squareSize, 0.1f, cMaster.squareSize);	// Scale 設定
		GameObjectList.storage.Add(this.transform.parent.gameObject);

		// ステータスで判断して、初期状態を確定する.
		if (this.cData.status == 1) {
			// 建造中
			this.cStorageStatus = this.cMaster.masterStorageStatus[0];
			
			// 残時間で判断する。
			float pos = (float)DinoDateTime.GetDinosaurPstTime().Subtract(this.cData.buildBeginDateTime).TotalSeconds;
			// Picks the construction stage from the fraction already built; exactly half or more
			// starts at the second stage.
			float timePos = pos / this.GetRequiredTime();

			if (timePos < 0.5f)
			{
				this.eBuildingStage = BuildingStage.STATE_1ST;
			}
			else
			{
				this.eBuildingStage = BuildingStage.STATE_2ND;
			}

			// 他人の建造物には建造中の表示は不要
			if(CurrentPlayer.IsPlayer()) {
				// プログレスバー設定
				this.cProgressBar.gameObject.SetActive(true);
				// 建造中のグラフィックを表示する
				Destroy(traGraphicsRoot.Find("graphics").gameObject);
				BuildingGraphics(cMaster.squareSize);
			}
		} else if(this.cData.status == 3) {
			// 強化中
			this.cStorageStatus = this.cMaster.masterStorageStatus[cData.upgradeLevel - 1];
			this.cStorageImage = this.traGraphicsRoot.Find("graphics").GetComponent<StorageUpgrader>();
			SetStorageImage();
			// For another player's storage, the level is raised in cData and the sprite is shown
			// one level higher, as if the upgrade had already finished.
			if (!CurrentPlayer.IsPlayer())
			{
				this.cData.upgradeLevel++;
				SetStorageImage();
			}
			else
			{
				// プログレスバー設定
				cProgressBar.gameObject.SetActive(true);
			}
		} else {
			// 完成してる 0/2
			this.cStorageStatus = this.cMaster.masterStorageStatus[this.cData.upgradeLevel - 1];
            // A finished storage shows the sprite for its current level; level L uses status entry
            // L - 1.
            this.cStorageImage = this.traGraphicsRoot.Find("graphics").GetComponent<StorageUpgrader>();
            SetStorageImage();
		}
	}

	/// <summary>
	/// During an upgrade the time comes from status entry upgradeLevel, which is the next level's
	/// entry because level L sits at L - 1. Otherwise it is the master's build time. Callers
	/// compare it with elapsed seconds.
	/// </summary>
	public int GetRequiredTime()
	{
		return (cData.status == 3) ? DinosaurLib.DApiReceiverData.masterStorages[cMaster.id - 1].masterStorageStatus[cData.upgradeLevel].buildingTime : DinosaurLib.DApiReceiverData.masterStorages[cMaster.id - 1].buildTime;
	}

	public override void MSetStatus(State state) {
		switch(state) {
			case State.STATE_SELECTED:
				if(this.cData.status == 3 || this.cData.status == 1) {
					// 建造終了処理
					if(this.goExpBalloon.active == true) {
						// A visible balloon means the time is up, so this selection collects the
						// build instead of only selecting.
						FinishBuilding();
					} else {
						MSelectObject();
					}
				} else {
					// 建造中じゃない場合オブジェクトを選択状態に
					MSelectObject();
				}
				// Sent for every selection, whether the build was finished or only selected.
				goStageDirector.SendMessage("StopStageDirector");
				break;
		}
	}

	public override void MDoneMove() {
		MSelectObject();
		DeleteMovePlane();
		// The position is read from the parent, which is the object placed on the map; this
		// transform is its child.
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;

		DestroyPath();
		MappingObject(transform, MapData.ObjectType.STORAGE);

		// 配置音
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
	}
	
	public override void MDoneShopping() {
		DeleteMovePlane();
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;

		// Build timing starts at placement, and GetRequiredTime, FixedUpdate and SetIcons all
		// measure from this moment.
		cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		cData.no = 1;
		cData.upgradeLevel = 0;
		cStorageStatus = cMaster.masterStorageStatus[0];

		if(DApiReceiverData.storageDataLists.Count != 0) {
			// Numbers the new storage one past the highest existing no, e.g. nos 1, 2 and 5 give
			// 6; an empty list keeps 1.
			cData.no = DApiReceiverData.storageDataLists.Select(e => e.no).Max() + 1;
		}
		DApiReceiverData.storageDataLists.Add(cData);
		GameObjectList.storage.Add(transform.parent.gameObject);

		// A zero build time skips construction: FinishBuilding raises the level from 0 to 1 and
		// sets status 2 at once.
		if (cMaster.buildTime != 0) {
			cData.status = 1;

			// オブジェクト作る処理（設置前から作成されたオブジェクトを削除する）
			Destroy (traGraphicsRoot.Find("graphics").gameObject);
			// ここで建造中の画像を作成する

			this.eBuildingStage = BuildingStage.STATE_1ST;
			BuildingGraphics(cMaster.squareSize);

			// プログレスバー設定
			this.cProgressBar.gameObject.SetActive(true);
		} else {
			FinishBuilding();
		}

		MSelectObject();

		// ローカル通知設定
        NotificationSetting.SetLocalNotification(NotificationSetting.NOTIFICATION_TYPE.STORAGE, GetRequiredTime(), cData.buildBeginDateTime, cMaster.id, cData.upgradeLevel + 1);

		// コイン消費処理
		DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] -= cMaster.coinsToBuy;
		// Coins are taken from the current era's slot (nowEraId - 1), and the spend is logged.
		EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.STORAGE_BUILD, EnumEffectMeasureCategory2.BUY, EnumMasterDataParam.ERA_ID_1, cMaster.id, cMaster.coinsToBuy, 0);

		DestroyPath();
		MappingObject(transform, MapData.ObjectType.STORAGE);

		// 配置音
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
	}

	public void MSellObject() {

		// The refund is half the purchase price with integer division, e.g. 75 coins returns 37.
		// It is shown as a splash and added to the current era's coins.
		MakeSplash(RewardType.TYPE_COIN, cMaster.coinsToBuy/2);

		DApiReceiverData.storageDataLists.Remove(cData);
		GameObjectList.storage.Remove(gameObject.transform.parent.gameObject);
		// Unity delays Destroy until the end of the frame, so the transform can still be used for
		// the map update below.
		Destroy(transform.parent.gameObject);
		goSelectedObject = null;

		DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] += cMaster.coinsToBuy/2;
		
		StageDirectorWithServer.MSelectedObject("map");
		// Marking the footprint NONE frees its map cells.
		MappingObject(transform, MapData.ObjectType.NONE);
	}

	public void Upgrade() {
	    SetUpgrade();
	}

    protected override void NyOnMouseUp()
    {
        // Ignores a release that ended a drag, and any release while this object or the stage is
        // moving, shopping or editing paths.
        if(boIsDragged == false && eState != State.STATE_MOVE && eState != State.STATE_SHOP && StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT) {
            if(goSelectedObject != this.gameObject) {
                if(goSelectedObject != null) {
                    // 移動経路編集中は反応しない
                    ObjectCollider script = goSelectedObject.GetComponent<ObjectCollider>();
                    // When another object is selected, switching is blocked while that object is
                    // being moved, bought or is moving a dinosaur.
                    if(script.eState != State.STATE_MOVE && script.eState != State.STATE_SHOP && script.eState != State.STATE_MOVE_DINOSAUR && StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT) {
                        MSetStatus(State.STATE_SELECTED);
                    }
                } else {
                    MSetStatus(State.STATE_SELECTED);
                }
            } else {
                MSetStatus(State.STATE_SELECTED);
            }
        }
        // The drag flag is cleared on every release, so the next tap starts fresh.
        boIsDragged = false;
    }

	//
	// Static Function
	//
	public static int GetBoostRate(int attributeId) {
        // Level 0 gives 100; otherwise the result is 100 plus the boostRate of status entry level
        // - 1, e.g. level 2 with boostRate 15 returns 115.
        int storegaLevel = storageLeveles[attributeId - 1];
        if (storegaLevel == 0) {
            return 100;
        }
        var mergeVal = DApiReceiverData.masterStorages[attributeId - 1].masterStorageStatus[storegaLevel - 1].boostRate;
        return 100 + mergeVal;
	}
	
	//
	// private Function
	//
	private void FinishBuilding() {
		if(goSelectedObject == null) {
			goSelectedObject = this.gameObject;
		}
		this.cData.upgradeLevel++;
		// Finishing always adds one level, and the status entry is looked up after the increment,
		// so the new level L uses entry L - 1.
		cStorageStatus = cMaster.masterStorageStatus[this.cData.upgradeLevel - 1];
        storageLeveles[cMaster.id - 1] = this.cData.upgradeLevel;	// 通常時はそのレベルで創出量に影響

		// An upgrade rewards the new level's cost as experience. A first build rewards the
		// master's exp and replaces the construction graphics with the storage prefab.
		if(this.cData.status == 3) {
			DApiReceiverData.playerData.totalExp += cStorageStatus.cost;
		    MakeSplash(RewardType.TYPE_EXP, cStorageStatus.cost);
        } else {
			DApiReceiverData.playerData.totalExp += cMaster.exp;
		    MakeSplash(RewardType.TYPE_EXP, cMaster.exp);
		    // オブジェクト作る処理（途中から作成されたオブジェクトを削除する）
		    Destroy(traGraphicsRoot.Find("graphics").gameObject);
			// ここでオブジェクトを生成する。
			GameObject graphics = Instantiate(Resources.Load(cMaster.prefabPath)) as GameObject;

            graphics.name = "graphics";
			graphics.transform.parent = traGraphicsRoot;
			graphics.transform.localPosition = new Vector3(0f,0f,0f);
			graphics.transform.localScale = new Vector3(1f,1f,1f);

			cStorageImage = graphics.GetComponent<StorageUpgrader>();
		}
		// ローカル通知キャンセル
		NotificationSetting.CancelLocalNotification(cData.buildBeginDateTime);

        // カウントの場合はgoalsdirector
        GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.STORAGE_LEVEL, cMaster.id, cData.upgradeLevel);
        // Goal and achievement checks receive the new level.
        UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.STORAGE_LEVEL, cMaster.id, cData.upgradeLevel);
        
		// Status 2 stops FixedUpdate and SetIcons from treating the building as timed.
		cData.status = 2;

		SetStorageImage();
		
		// バルーンオフ処理
		goExpBalloon.active = false;
		// プログレスバー設定
		cProgressBar.gameObject.SetActive(false);

        // The coroutine runs on MainGUI, so it belongs to that object and not to this storage.
        MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectStorageObject(this));
	}

	private void SetStorageImage() {
        this.cStorageImage.SetStorageImage(GetStorageSpriteName(this.cMaster, this.cData.upgradeLevel));
	}

    public static string GetStorageSpriteName(MasterStorage ms, int level) {
		String[] path = ms.prefabPath.Split('/');	
		// The sprite name is the last path segment plus a level padded to two digits, e.g.
		// prefabPath "a/Store" at level 3 gives "Store03".
		string spriteName = string.Format(STORAGE_PREFAB_PATH_FORMAT, path[path.Length - 1], level);
		return spriteName;
	}

	// Update確認用（見た目を確認する）
	private IEnumerator SetIcons() {
		// Waits one frame before setting the icons.
		yield return 0;

		// バルーンオフ処理
		goExpBalloon.active = false;
		// プログレスバーオフ処理
		cProgressBar.gameObject.SetActive(false);
		
		// Shows the bar while elapsed seconds are below the required time and the balloon
		// otherwise; a finished storage shows neither.
		if(cData.status == 3 || cData.status == 1) {
			// 経過時間を計算する
			float remainingTime = (float)DinoDateTime.GetDinosaurPstTime().Subtract(this.cData.buildBeginDateTime).TotalSeconds;
			// 妥当な経過時間ならば、バルーンを出しに行く
			if (remainingTime < GetRequiredTime()) {
				cProgressBar.gameObject.SetActive(true);
			} else {
				goExpBalloon.active = true;
			}
		}
    }

    private void SetUpgrade()
    {
        // Marks an upgrade. upgradeLevel stays at the current level until FinishBuilding, so index
        // upgradeLevel below is the next level's status entry.
        cData.status = 3;

        // 建造開始時刻の保存
        cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
        
        // プログレスバー設定
        cProgressBar.gameObject.SetActive(true);

        MSelectObject();

        // ローカル通知設定
        NotificationSetting.SetLocalNotification(NotificationSetting.NOTIFICATION_TYPE.STORAGE, DApiReceiverData.masterStorages[cMaster.id - 1].masterStorageStatus[cData.upgradeLevel].buildingTime, cData.buildBeginDateTime, cMaster.id, cData.upgradeLevel + 1);

        // コイン消費処理
        DApiReceiverData.playerData.statusInfo.foods[DApiReceiverData.playerData.nowEraId - 1] -= DApiReceiverData.masterStorages[cMaster.id - 1].masterStorageStatus[cData.upgradeLevel].cost;
        // The upgrade price is taken from the current era's foods, not coins, and the spend is
        // logged.
        EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.STORAGE_UPGRADE, EnumEffectMeasureCategory2.UPGRADE, EnumMasterDataParam.ERA_ID_3, cMaster.id, DApiReceiverData.masterStorages[cMaster.id - 1].masterStorageStatus[cData.upgradeLevel].cost, 0);
    }
}
