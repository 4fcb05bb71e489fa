/*
 * Coin pot building that accrues coins over time, up to its master coinCapacity, and pays them out
 * when tapped. Init reads the save record and, by status, sizes the footprint, sets up
 * construction or upgrade visuals and starts catch-up accrual. FixedUpdate then adds coins each
 * step, shows the money balloon and drives the progress bar until the exp balloon appears. A tap
 * goes through MSetStatus to FinishBuilding, MCollect or selection. An upgrade runs Upgrade, then
 * either MDoneMove, where SetUpgrade charges and starts the timer, or MCancelMove, and
 * FinishBuilding later switches to the upgraded master.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using DinosaurLib;

public class CoinPot : ObjectCollider
{
    #region パブリック変数
    public CoinPotData cData;
    public MasterCoinPot cMaster;

    public GameObject goMoneyBalloon;
    public GameObject goProgressBar;
    public GameObject goExpBalloon;
    #endregion パブリック変数

    #region プライベート変数
    //---プログレスバー用クラス---
    private DinosaurProgressBar cProgressBar;

    //---アップグレード状態かどうか---
    private bool boUpgradeMove = false;

	/// <summary>
	/// Coins are kept as a float so per-step fractions add up. Each write also stores the truncated
	/// integer into cData.savingCoin, so 12.9 is saved as 12 while accrual continues from 12.9.
	/// </summary>
	private float fSavingCoins {
		get {
			return this.__fSavingCoins;
		}
		set {
			this.__fSavingCoins = value;
			this.cData.savingCoin = (int)value;
		}
	}

    private float __fSavingCoins;
    private float fRequiredTime;

    /// <summary>
    /// A binary value of 0 means the pot has not been disabled yet, so SetIcons skips background
    /// catch-up until OnDisable stores a real time.
    /// </summary>
    private System.DateTime backgroundTime =
        System.DateTime.FromBinary( 0 );

    #endregion プライベート変数

    #region イベント
    protected virtual void Awake()
    {
        // Cached once because SetProgressBarSize and FixedUpdate use it repeatedly.
        this.cProgressBar = this.goProgressBar.GetComponent<DinosaurProgressBar>();
    }

    public override void Init(ref MapObjectData data)
    {
        this.cData = (CoinPotData)data;
        this.cMaster = DApiReceiverData.masterCoinPotLists[this.cData.masterId - 1];
        // Seeds the float counter from the saved integer so accrual resumes from the stored
        // amount.
        this.fSavingCoins = this.cData.savingCoin;

        GameObjectList.coinPot.Add(this.transform.parent.gameObject);

		if(this.cData.status == (int)CoinPotData.PotStatus.UPGRADE) {
			// アップグレード中
			var iUpgradeSquareSize = DApiReceiverData.masterCoinPotLists[this.cMaster.upgradeId - 1].squareSize;
			// While upgrading, the footprint already uses the upgraded master's squareSize.
			this.transform.localScale = new Vector3((float)iUpgradeSquareSize, 0.1f, (float)iUpgradeSquareSize);
			// On other players' maps the upgraded prefab replaces the current graphics and no bar
			// is shown. On the player's own map the bar is sized for the upgraded footprint.
			if(!CurrentPlayer.IsPlayer()) {
				// プレイヤー以外
				Object.Destroy(this.traGraphicsRoot.Find("graphics").gameObject);
				var objPrefab = Resources.Load(DApiReceiverData.masterCoinPotLists[this.cMaster.upgradeId - 1].prefabPath) as GameObject;
				var newObj = Object.Instantiate(objPrefab) as GameObject;
				newObj.name = "graphics";
				newObj.transform.parent = this.traGraphicsRoot;
				newObj.transform.localPosition = new Vector3(0f, 0f, 0f);
				newObj.transform.localScale = new Vector3(1f, 1f, 1f);
			} else {
				this.SetProgressBarSize(iUpgradeSquareSize);
				this.goProgressBar.SetActive(true);
			}
			// The current model is scaled to fill the larger footprint; squareSize 2 upgrading to
			// 3 gives a ratio of 1.5.
			var fScaleRatio= (float)iUpgradeSquareSize / (float)this.cMaster.squareSize;
			this.traGraphicsRoot.Find("graphics").localScale = Vector3.one * fScaleRatio;
		} else if(this.cData.status == (int)CoinPotData.PotStatus.BUILDING) {
			// 建設中
			float elapsed = ( float )(DinoDateTime.GetDinosaurPstTime() - this.cData.buildBeginDateTime).TotalSeconds;
			// The elapsed fraction of buildTime picks the construction stage. With buildTime 600
			// and 200 s elapsed, progress is about 0.33, giving STATE_1ST; from 300 s on the stage
			// is STATE_2ND.
			float progress = elapsed / this.cMaster.buildTime;
			if ( progress < 0.5f ) {
				this.eBuildingStage = ObjectCollider.BuildingStage.STATE_1ST;
			} else {
				this.eBuildingStage = ObjectCollider.BuildingStage.STATE_2ND;
			}
			
			// Construction visuals and the progress bar are set up only on the player's own map.
			if(CurrentPlayer.IsPlayer()) {
				this.transform.localScale = new Vector3((float)this.cMaster.squareSize, 0.1f, (float)this.cMaster.squareSize);
				this.SetProgressBarSize(this.cMaster.squareSize);
				this.goProgressBar.SetActive(true);
				Object.Destroy(this.traGraphicsRoot.Find("graphics").gameObject);
				this.BuildingGraphics(this.cMaster.squareSize);
			}
		} else {
			// 購入直後
			this.transform.localScale = new Vector3((float)this.cMaster.squareSize, 0.1f, (float)this.cMaster.squareSize);
		}

        this.transform.parent.name = this.cMaster.name;

		// Building pots earn nothing, so catch-up accrual starts only for the other statuses.
		if(this.cData.status != (int)CoinPotData.PotStatus.BUILDING) {
			this.StartCoroutine( this.CalcRestartCoin() );
		}
    }

    private float GetRequiredTime()
    {
        // An upgrading pot is timed against the upgraded master's buildTime, and any other pot
        // against the master found by its own id. The result is cached in fRequiredTime, which
        // FixedUpdate reads for the progress bar.
        fRequiredTime = this.cData.status == (int)CoinPotData.PotStatus.UPGRADE ? DApiReceiverData.masterCoinPotLists[cMaster.upgradeId - 1].buildTime :
													                             DApiReceiverData.masterCoinPotLists[cMaster.id - 1].buildTime;
        return fRequiredTime;
    }

    protected virtual void OnEnable () {
        StartCoroutine(this.SetIcons());
		this.FlashIfActive();
	}

    #region アプリケーション終了・中断時の処理(ポテンシャル対応)
    private void OnDisable()
    {
        // サーバ通信失敗した時に備え、
        // 適切な現在時刻をストアしておく
        backgroundTime = DinoDateTime.GetDinosaurPstTime();
    }

    private void OnApplicationPause( bool pause )
    {
        // On resume (pause is false), coins earned while paused are added, except while the pot is
        // building.
        if ( !pause && this.cData.status != (int)CoinPotData.PotStatus.BUILDING ) {
            this.StartCoroutine( this.CalcRestartCoin() );
        }
    }
    #endregion アプリケーション終了・中断時の処理


    // アイコンの初期化
    private IEnumerator SetIcons()
    {
        // Runs one frame after OnEnable started the coroutine.
        yield return 0;
        this.goMoneyBalloon.active = false;
        this.goExpBalloon.active = false;
        this.goProgressBar.SetActive(false);

        if(this.cData.status == (int)CoinPotData.PotStatus.UPGRADE ||
			this.cData.status == (int)CoinPotData.PotStatus.BUILDING) {
            // upgradeデータか建設中データの場合はアイコンを表示する
            float remainingTime = (float)(DinoDateTime.GetDinosaurPstTime() - this.cData.buildBeginDateTime).TotalSeconds;
            this.GetRequiredTime();
            if (remainingTime < this.fRequiredTime) {
                this.goProgressBar.SetActive(true);
            } else {
                this.goExpBalloon.active = true;
            }
        }

		// バックグラウンドから復帰時の自動収集について
		if( this.backgroundTime.ToBinary() != 0
			&& this.cData.status != (int)CoinPotData.PotStatus.BUILDING ) {

			this.AddCoin( ( float )( DinoDateTime.GetDinosaurPstTime() - this.backgroundTime ).TotalSeconds );
		}
    }

    // プログレスバーの大きさを設定
    public void SetProgressBarSize(int mathSize)
    {
        // Width is mathSize * 200 / 3 and height is 44, starting at 0 progress. The bar is then
        // shifted left by half that width, keeping Y and Z, so mathSize 3 gives width 200 and x
        // -100.
        this.cProgressBar.Init( new Vector2(mathSize * 200f / 3f, 44f), 0f,
                DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN );//200f=squaresize

        Vector3 vecBasePosition = new
            Vector3(-(float)mathSize * 200f / 6f, this.goProgressBar.transform.localPosition.y,
                                             this.goProgressBar.transform.localPosition.z);
        this.goProgressBar.transform.localPosition = vecBasePosition;
    }

    private IEnumerator CalcRestartCoin()
    {
        // Polls each frame until DinoDateTime.getFlag is set, then credits the seconds returned by
        // GetDeltaRestartTime for the current era.
        while( !DinoDateTime.getFlag ){ yield return 0; }
        AddCoin( DinoDateTime.GetDeltaRestartTime( DApiReceiverData.playerData.nowEraId ) );
    }

	private void AddCoin( float deltaTime )
	{
        // rate is per minute, so rate 30 over 120 s adds 60 coins. The total is clamped to
        // coinCapacity, so a pot with capacity 500 stops at 500.
        this.fSavingCoins += this.cMaster.rate * deltaTime / 60f;
		if(this.fSavingCoins > this.cMaster.coinCapacity) {
			this.fSavingCoins = this.cMaster.coinCapacity;
		}
	}

    protected virtual void FixedUpdate()
    {
        // オブジェクトの状態が ショッピング状態(STATE_SHOP) でない時にコインをためていく
		if(eState != State.STATE_SHOP && this.cData.status != (int)CoinPotData.PotStatus.BUILDING) {
			this.AddCoin( Time.deltaTime );
        }

        // 貯金が容量の3分の1以上になったら金バルーンが表示される
        if (!this.goExpBalloon.active && !this.goMoneyBalloon.active && this.cData.savingCoin >= (this.cMaster.coinCapacity /3f )) {
            this.goMoneyBalloon.active = true;
        }

        if(this.cData.status == (int)CoinPotData.PotStatus.UPGRADE ||
			this.cData.status == (int)CoinPotData.PotStatus.BUILDING)
        {
            // アップグレード中
            float waitingTime = this.fRequiredTime - (float)(DinoDateTime.GetDinosaurPstTime() - this.cData.buildBeginDateTime).TotalSeconds;
            this.cProgressBar._finishProgress = ( this.fRequiredTime - waitingTime) / this.fRequiredTime;

			// The stage switches once, when progress first passes 0.5 during initial construction.
			// Upgrades keep their existing graphics.
			if(this.cData.status == (int)CoinPotData.PotStatus.BUILDING &&
				this.cProgressBar._finishProgress > 0.5f &&
				this.eBuildingStage == BuildingStage.STATE_1ST) {
				// 建設ステージ切替
				this.eBuildingStage = BuildingStage.STATE_2ND;
				this.BuildingGraphics(this.cMaster.squareSize);
			}

            // When time is up, the exp balloon replaces the money balloon and the bar is hidden,
            // so the next tap goes to FinishBuilding.
            if (waitingTime <= 0)
            {
                if (!this.goExpBalloon.active) {
                    // 残り時間がなければ黄バルーンを表示
                    this.goExpBalloon.active = true;
                    this.goMoneyBalloon.active = false;
                }
                if(this.goProgressBar.active) {
                    this.cProgressBar._finishProgress = 0f;
                    this.goProgressBar.SetActive(false);
                }
            }
        }
    }

    public override void MSetStatus(State state)
    {
        switch (state)
        {
            //決定と選択のいずれか
            case State.STATE_SELECTED:
            {
                // アップグレード建設中か建設済みの場合
				if(this.cData.status == (int)CoinPotData.PotStatus.UPGRADE ||
					this.cData.status == (int)CoinPotData.PotStatus.BUILDING) {
					if (this.goExpBalloon.active) {
                        FinishBuilding();
                    } else if (this.goMoneyBalloon.active) {
                        MCollect();
                    } else {
                        MSelectObject();
                    }
				}
                //金のバルーンが出ている場合
                else if (this.goMoneyBalloon.active) {
                    MCollect();
                    goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
                }
                else
                {
                    MSelectObject();
                }
                // The stage director is stopped whichever branch ran.
                goStageDirector.SendMessage("StopStageDirector");
                break;
            }
        }
    }

    // 金バルーンの動作とコインをたくわえる
    public void MCollect()
    {
		if (!goSelectedObject) {	// 初期化時エラー（goSelectedObjectが無い）対処
			goSelectedObject = this.gameObject;
		}

		// Collecting is refused while the selected object is moving, shopping or moving a
		// dinosaur, during path editing, or when the saved integer is 0. A pot holding 0.7 coins
		// therefore cannot be collected yet.
		if(goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_MOVE
            && goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_SHOP
            && goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_MOVE_DINOSAUR
            && StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT
            && this.cData.savingCoin > 0)
        {
            this.MakeSplash(RewardType.TYPE_COIN, this.cData.savingCoin);

			GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_COINPOT_COLLECT, this.cMaster.id, 1 );
            UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_COINPOT_COLLECT, this.cMaster.id, 1 );
            // The collect-amount goal receives the integer amount being paid out.
            GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.COLLECT_JUST_COIN_FROM_COINPOT, this.cMaster.id, this.cData.savingCoin );
            UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.COLLECT_JUST_COIN_FROM_COINPOT, this.cMaster.id, this.cData.savingCoin );

            // Only the integer part is paid and the float counter is reset to 0, so a fractional
            // remainder such as 0.4 is dropped.
            DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] += this.cData.savingCoin;
            this.fSavingCoins = 0f;
            this.goMoneyBalloon.active = false;
        }
    }

    // プレゼント出現セッター
    // 建設済みに変更
    public void FinishBuilding()
    {
        if (goSelectedObject == null) {
            goSelectedObject = this.gameObject;
        }

		// For an upgrade, the record and cMaster move to the upgrade target before the reward.
		// This means exp, goals and the new prefab all come from the upgraded master.
		if(this.cData.status == (int)CoinPotData.PotStatus.UPGRADE) {
			// アップグレード完了
			this.cData.masterId = this.cMaster.upgradeId;
			// マスターデータを更新
			this.cMaster = DApiReceiverData.masterCoinPotLists[this.cMaster.upgradeId - 1];
		}

        DApiReceiverData.playerData.totalExp += this.cMaster.exp;
        MakeSplash(RewardType.TYPE_EXP, this.cMaster.exp);

        GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BUILD_COINPOT, this.cMaster.id, 1 );
        UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BUILD_COINPOT, this.cMaster.id, 1 );

        // Marked BUILT from here on, so FixedUpdate and Init treat the pot as finished and accrual
        // runs.
        this.cData.status = (int)CoinPotData.PotStatus.BUILT;

		// The construction or old model under traGraphicsRoot is replaced by the master's prefab.
		// It is named graphics so that later Find("graphics") lookups reach it.
		Object.Destroy(this.traGraphicsRoot.Find("graphics").gameObject);
        var objPrefab = Resources.Load(this.cMaster.prefabPath) as GameObject;
        var objNewObj = Object.Instantiate(objPrefab) as GameObject;
        objNewObj.name = "graphics";
        objNewObj.transform.parent = this.traGraphicsRoot;
        objNewObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        objNewObj.transform.localScale = new Vector3(1f, 1f, 1f);

        this.goExpBalloon.active = false;
        this.goProgressBar.SetActive(false);

        // セレクトオブジェクトへ
        MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectCoinPotObject(this));
    }

    // クリック時の動作
    protected override void NyOnMouseUp()
    {
        // A tap counts only when the pointer was not dragged and neither this pot nor the stage is
        // in move, shop or path-edit mode.
        if (!boIsDragged &&
            eState != State.STATE_MOVE &&
            eState != State.STATE_SHOP &&
            StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT)
        {
            // Switching from another object is allowed only when that object is not moving,
            // shopping or moving a dinosaur. Tapping the pot that is already selected, or tapping
            // with nothing selected, selects it directly.
            if (goSelectedObject != gameObject)
            {
                if (goSelectedObject != null)
                {
                    ObjectCollider goColider = goSelectedObject.GetComponent<ObjectCollider>();
                    if (goColider.eState != State.STATE_MOVE
                        && goColider.eState != State.STATE_SHOP
                        && goColider.eState != State.STATE_MOVE_DINOSAUR
                        && StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT)
                    {
                        // 移動中でない時
                        MSetStatus(State.STATE_SELECTED);
                    }
                }
                else
                {
                    // selectedObject がnullの時
                    MSetStatus(State.STATE_SELECTED);
                }

            }
            else
            {
                MSetStatus(State.STATE_SELECTED);
            }
        }
        // ドラッグ情報をリセット
        boIsDragged = false;
    }

    // オブジェクトの売却
    public void MSellObject()
    {
        // Refunds half of coinsToBuy to the current era's coins and drops the pot from the save
        // list and GameObjectList before clearing the selection.
        this.MakeSplash(RewardType.TYPE_COIN, this.cMaster.coinsToBuy / 2);
        DApiReceiverData.coinPotDataLists.Remove(cData);
        GameObjectList.coinPot.Remove(this.gameObject.transform.parent.gameObject);
        Destroy(transform.parent.gameObject);
        goSelectedObject = null;
        DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] += this.cMaster.coinsToBuy / 2;
        StageDirectorWithServer.MSelectedObject("map");
        MappingObject(transform, MapData.ObjectType.NONE);
    }
    // 移動終了時の状態を設定する関数
    public override void MDoneMove()
    {
        // If Upgrade started this move, finishing it commits the upgrade cost and timer before the
        // pot is reselected.
        if (boUpgradeMove)
        {
            // アップグレード
            SetUpgrade();
        }
        MSelectObject();
        DeleteMovePlane();
        cData.posX = transform.parent.localPosition.x;
        cData.posZ = transform.parent.localPosition.z;
        DestroyPath();
        MappingObject(transform, MapData.ObjectType.COIN_POT);
        SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
    }

    // 移動キャンセル処理
    public override void MCancelMove()
    {
        // Cancelling a move that Upgrade started restores the original footprint and graphics
        // scale before the base cancel runs.
        if (boUpgradeMove)
        {
            // アップグレード
            CancelUpgrade();
        }
        base.MCancelMove();
    }

    // ショッピングモード終了時にコールされる”.”
    public override void MDoneShopping()
    {
        DeleteMovePlane();	// ショップ時にプレーンは作成されているので、ここで破棄しておく
        this.cData.posX = this.transform.parent.localPosition.x;
        this.cData.posZ = this.transform.parent.localPosition.z;
        this.cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
        // no starts at 1 for the first pot; otherwise it is one more than the largest existing no,
        // so pots numbered 1 and 4 give 5. The Count check is needed because Max throws on an
        // empty sequence.
        this.cData.no = 1;

        if (DApiReceiverData.coinPotDataLists.Count != 0) {
            this.cData.no = DApiReceiverData.coinPotDataLists.Select(e => e.no).Max() + 1;
        }
        DApiReceiverData.coinPotDataLists.Add(this.cData);

        GameObjectList.coinPot.Add(this.transform.parent.gameObject);

		// A buildTime of 0 skips construction and finishes at once, paying the exp reward
		// immediately.
		if(this.cMaster.buildTime != 0)	{
			// コインポットを建設状態に
			this.cData.status = (int)CoinPotData.PotStatus.BUILDING;
			Object.Destroy(this.traGraphicsRoot.Find("graphics").gameObject);
			this.eBuildingStage = BuildingStage.STATE_1ST;		//最初のステージにセットする
			this.BuildingGraphics(this.cMaster.squareSize);
			this.SetProgressBarSize(this.cMaster.squareSize);
			this.goProgressBar.SetActive(true);
		} else {
			// 建設済みにしておく
			this.FinishBuilding();
		}

        this.MSelectObject();
        // The purchase cost is deducted only here, once placement is confirmed.
        DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] -= this.cMaster.coinsToBuy;

        EffectMeasureManager.AddUsedValueData( EnumEffectMeasureCategory1.COINPOT, EnumEffectMeasureCategory2.BUY, EnumMasterDataParam.ERA_ID_1, this.cMaster.id, this.cMaster.coinsToBuy, 0 );
        DestroyPath();
        MappingObject(transform, MapData.ObjectType.COIN_POT);
        SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
        // Refreshes fRequiredTime so FixedUpdate measures progress against this pot's buildTime.
        this.GetRequiredTime();
    }

	/// <summary>
	/// Starts an upgrade as a move. The footprint grows to the upgrade's squareSize and the current
	/// graphics are scaled by the size ratio, so 2 to 4 doubles them. boNoTouchOther comes from
	/// PositionCanPlace before the move plane is made. boUpgradeMove tells MDoneMove or MCancelMove
	/// to commit or undo the upgrade. Nothing is charged here.
	/// </summary>
	public void Upgrade()
	{
		var iSquareSize = DApiReceiverData.masterCoinPotLists[this.cMaster.upgradeId - 1].squareSize;
		this.MMoveObject(false);

		this.transform.localScale = new Vector3((float)iSquareSize, 0.1f, (float)iSquareSize);
		var fScaleRatio = (float)iSquareSize / (float)this.cMaster.squareSize;
		this.traGraphicsRoot.Find("graphics").localScale = Vector3.one * fScaleRatio;

		this.boNoTouchOther = this.PositionCanPlace();
		this.MakeMovePlane( );

		this.boUpgradeMove = true;
		MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectCoinPotObject(this));
	}

    // アップグレード実施
    private void SetUpgrade()
    {
        // Charges the upgrade master's coinsToBuy, restarts the timer from now and logs the cost
        // under the current master id. cMaster stays the old master until FinishBuilding.
        this.cData.status = (int)CoinPotData.PotStatus.UPGRADE;
        this.cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
        this.SetProgressBarSize(DApiReceiverData.masterCoinPotLists[this.cMaster.upgradeId - 1].squareSize);
        this.goProgressBar.SetActive(true);
        this.boUpgradeMove = false;
        DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] -=
                DApiReceiverData.masterCoinPotLists[this.cMaster.upgradeId - 1].coinsToBuy;

        EffectMeasureManager.AddUsedValueData( EnumEffectMeasureCategory1.COINPOT, EnumEffectMeasureCategory2.UPGRADE, EnumMasterDataParam.ERA_ID_1, this.cMaster.id, DApiReceiverData.masterCoinPotLists[this.cMaster.upgradeId - 1].coinsToBuy, 0 );
        this.GetRequiredTime();
    }

    // アップグレードキャンセル
    private void CancelUpgrade()
    {
        // Restores the footprint and graphics scale changed by Upgrade, and clears the flag so the
        // next move is a plain move.
        this.transform.localScale = new Vector3((float)this.cMaster.squareSize, 0.1f, (float)this.cMaster.squareSize);
        this.traGraphicsRoot.Find("graphics").localScale = new Vector3(1f, 1f, 1f);
        this.boUpgradeMove = false;
    }

    #endregion イベント
}
