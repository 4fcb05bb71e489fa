/*
 * Runs the life cycle of a removable obstacle, driven by cData.canceling. MEliminateObstacle pays
 * the cost, starts a timer and may roll a jackpot that shortens it. FixedUpdate advances the
 * progress bar while canceling is 2 and calls MFinishEliminate when time runs out. That sets
 * canceling to 3 and shows the completion alert. A later tap on the obstacle, or on its alert
 * through ObstacleAlertCollision, runs DestroyObstacle, which removes the obstacle from the lists
 * and the map and grants experience. During tutorial events 23 to 25, taps are gated and each step
 * advances the tutorial.
 */
using UnityEngine;
using System.Collections;
using DinosaurLib;

public class Obstacle : ObjectCollider
{
	public ObstacleData cData;							//  送受信するオブジェクトのデータ
	public MasterObstacle cMaster;						//  生成時に参照するデータ
	private DinosaurProgressBar cBarScript; 			//  プログレスバー用スクリプト
	
	public GameObject goExpAlert;
	public GameObject goArrowAlert;
	public GameObject goProgressBar;					//  プログレスバーのオブジェクト
	
	/// <summary>
	/// Set by Init when a removal is restored and by MEliminateObstacle when one starts.
	/// FixedUpdate and MGetRemainingTime measure elapsed seconds against it.
	/// </summary>
	public float fEliminateTime{ get; private set; }    //  撤去にかかる時間
	
	/// <summary>
    /// 初期化
    /// </summary>
	protected virtual void Awake() 
	{
		goExpAlert.active = false;
		goProgressBar.SetActive(false);
		cBarScript = goProgressBar.GetComponent<DinosaurProgressBar>();				//  プログレスバー用スクリプト
	}
	
	protected virtual void OnEnable()
	{
		// The icons are set one frame later, so they reflect cData.canceling as it stands then.
		StartCoroutine (SetIcons()) ;
		FlashIfActive();
	}
	
	private void Start()
	{
		if (CurrentPlayer.IsPlayer()) {
			var tutorialIds = DApiReceiverData.masterDeleteObstacleLists[DApiReceiverData.playerData.nowEraId - 1].deleteId;
			// BinarySearch finds the entry only if deleteId is sorted ascending. A non-negative
			// result means this obstacle's number is listed, so the obstacle is removed at start.
			if (tutorialIds != null && System.Array.BinarySearch(tutorialIds, cData.no) > -1)
			{
				GameObjectList.obstacle.Remove( this.transform.parent.gameObject);
				DApiReceiverData.obstacleDataLists.Remove( cData );
				MappingObject(this.transform, MapData.ObjectType.NONE);
				Destroy(this.transform.parent.gameObject);
			}
		}
	}
	
	IEnumerator SetIcons()
	{
		yield return 0;
		
		// 2 means removal is in progress, so the bar is shown. 3 means removal is finished, so the
		// experience alert is shown.
		if( cData.canceling == 2 ) {
			goProgressBar.SetActive(true);					//  インスペクタで設定しているときはプログレスバーはAlpha=0にしておく
		}
		else {
			goProgressBar.SetActive(false);					//  プログレスバーを消しておく
		}

		if( cData.canceling == 3 ) {
			goExpAlert.active = true;						//  インスペクタで設定しているときはAlertを消しておく
		}
		else{
			goExpAlert.active = false;
		}

		goArrowAlert.SetActive(false);						//  撤去終了の矢印アイコン(チュートリアル時のみ表示)を消しておく
	}
	
	//  初期化
	public override void Init( ref MapObjectData data )
	{
		cData = (ObstacleData)data;
		cMaster = DApiReceiverData.masterObstacleLists[cData.masterId - 1];
		
		GameObjectList.obstacle.Add( this.transform.parent.gameObject );
		
		transform.localScale = new Vector3( cMaster.squareSize,0.1f,cMaster.squareSize );
		
		if (CurrentPlayer.IsPlayer()) {
			SetBallonSize(goExpAlert, (int)cMaster.squareSize);							//  アイコンのサイズを変更する
			SetProgressBarSize((int)cMaster.squareSize);								//  プログレスバーのサイズを変更する
		}
		
		transform.parent.name = cMaster.name;
		// Called again here, after cData is assigned, so the icon coroutine and flash run with
		// real data.
		OnEnable(); //  ここでイルミネーションを表示する。
		
		// Restores the duration from the saved jackpot value. In that value, 0 is full time, 1 is
		// half and 2 is 30 seconds. Passing true skips the sound, goals and splash.
		if( CurrentPlayer.IsPlayer() && cData.canceling == 2 ) {	// 更地になっていて、自分のデータの時
			switch( cData.jackpot ) {
			case 0:
				fEliminateTime = cMaster.buildTime;
				break;
			case 1: HalfTime( true );
				break;
			case 2: BuildTime30( true );
				break;
			}
		}
	}
	
	public override void MSetStatus( State state )
	{
		switch( state ) {
		case State.STATE_SELECTED:
			
			if (CheckTutorial()) {
				// A visible alert means removal is finished, so the tap collects the obstacle
				// instead of selecting it.
				if (!goExpAlert.active)
				{
					MSelectObject();
				}
				else
				{
					MSleepObject();
					DestroyObstacle();
				}
				
				goStageDirector.SendMessage( "StopStageDirector" ); //  ここで止めて上げないと処理がぶつかって大変なことになることがある。 
			}
			
			break;
		}
	}
	
	
	protected virtual void FixedUpdate()
	{
		if( eState == State.STATE_MOVE || eState == State.STATE_SHOP ) {
			if( boNoTouchOther ) {
				ChangeMovePlaneColor(Color.green);
			} else {
				ChangeMovePlaneColor(Color.red);
			}
		}
		
		if( cData.canceling == 2 ) {                    //  建設中の場合
			// Elapsed seconds since removal began. For example, with fEliminateTime 60 and t 15,
			// the bar is set to 0.25, and at t 60 the removal finishes.
			float t = ( float )( DinoDateTime.GetDinosaurPstTime() - cData.cancelingBeginDateTime ).TotalSeconds;       //  経過秒数
			
			if ( t >= fEliminateTime ) {                //  完了した場合
				MFinishEliminate();
			}
			else {                                      //  まだ未完了の場合
				cBarScript._finishProgress = t / fEliminateTime;  //  プログレスバーの演出用
			}
		}
		
		// Reset at the end of every step, so the colour chosen at the next step depends only on
		// what cleared it in between.
		boNoTouchOther = true;
	}
	
	//  撤去開始
	public void MEliminateObstacle()
	{
		// The coins are deducted here without a balance check, from the current era's entry.
		DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId-1] -= cMaster.coinsToBuy;
		
		EffectMeasureManager.AddUsedValueData( EnumEffectMeasureCategory1.OBSTACLE,
		                                      EnumEffectMeasureCategory2.ELIMINATE,
		                                      EnumMasterDataParam.ERA_ID_1,
		                                      cMaster.id,
		                                      cMaster.coinsToBuy,
		                                      0 );
		
		//  オブジェクトのステータスを撤去中にする
		cData.canceling = 2;
		goProgressBar.SetActive(true);            
		cData.cancelingBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		
		// Jackpots apply only from player level 4. The first counted removal gets full time, the
		// second always gets half time and opens a dialog, and later ones are rolled.
		if( 4 <= CalcPlayerLv.CalcLv () ) {
			DApiReceiverData.playerData.jackPotActionCount++;
			if( 2 > DApiReceiverData.playerData.jackPotActionCount ) {
				cData.jackpot = 0;
				fEliminateTime = cMaster.buildTime;
			} else if( DApiReceiverData.playerData.jackPotActionCount == 2 ) {
				HalfTime();
				MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SetJackPotDialog());
			} else {
				int eraIndex = DApiReceiverData.playerData.nowEraId - 1;
				int indexExpansion = StageDirectorWithServer.CalcNumExpansion();
				// Integer Random.Range excludes the maximum, so rand is 1 to 99. For example, with
				// rateHarf 10 and rateSec30 5, rolls of 1 to 10 give half time, 11 to 15 give 30
				// seconds and 16 or more give full time.
				int rand = Random.Range( 1, 100 );
				if( rand <= DApiReceiverData.masterJackPots.eras[eraIndex].jackPotItems[indexExpansion].rateHarf + DApiReceiverData.masterJackPots.eras[eraIndex].jackPotItems[indexExpansion].rateSec30 ) {
					if( rand <= DApiReceiverData.masterJackPots.eras[eraIndex].jackPotItems[indexExpansion].rateHarf ) {
						HalfTime();
					} else {
						BuildTime30( false );
					}
				} else {
					cData.jackpot = 0;
					fEliminateTime = cMaster.buildTime;
				}
			}
		} else {
			cData.jackpot = 0;
			fEliminateTime = cMaster.buildTime;
		}
	}
	
	//  残り時間取得
	public int MGetRemainingTime()
	{
		if( cData.canceling == 2 ) {
			// Remaining seconds, truncated toward zero. The value -1 signals that no removal is in
			// progress.
			return ( int )( fEliminateTime - ( DinoDateTime.GetDinosaurPstTime() - cData.cancelingBeginDateTime ).TotalSeconds );
		} else {
			return -1;
		}
	}
	
	private void HalfTime( bool init = false )
	{
		// init is true when restoring saved state, which skips goal, achievement, sound and splash
		// effects.
		if (!init) {
			GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_JACKPOT, 1, 1 );
			UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_JACKPOT, 1, 1 );
			SoundManager.PlaySE( SoundManager.SE_TYPE.JACKPOT_HALF, false, 1.0f );
				// make splash
			MakeSplash(RewardType.TYPE_JEWELS, 0);
		}
		
		cData.jackpot = 1;
		fEliminateTime = cMaster.buildTime / 2.0f;
		cBarScript.SetProgressBarColor(DinosaurProgressBar.PROGRESSBAR_COLOR.BLUE);
	}
	
	/// <summary>
	/// The default here is true, unlike HalfTime, so a fresh jackpot must pass false to get the
	/// effects.
	/// </summary>
	private void BuildTime30( bool init = true )
	{
		if (!init) {
			GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_JACKPOT, 2, 1 );
			UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_JACKPOT, 2, 1 );
			SoundManager.PlaySE( SoundManager.SE_TYPE.JACKPOT_30, false, 1.0f );
				// make splash
			MakeSplash(RewardType.TYPE_JEWELS_FOUNTAIN, 0);
		}
		
		cData.jackpot = 2;
		// The duration is 30 seconds, or 15 if the master time is exactly 30, so the jackpot
		// always shortens it.
		fEliminateTime = ( cMaster.buildTime != 30 ) ? 30 : 15;
		cBarScript.SetProgressBarColor(DinosaurProgressBar.PROGRESSBAR_COLOR.BLUE);
	}
	
	/// <summary>
    /// 障害物を撤去する処理
    /// </summary>
	private void DestroyObstacle()
	{
		// With nothing selected, this obstacle is treated as the selection so the state checks
		// below have an object to read.
		if( goSelectedObject == null ) {            // 何も選択していなかったら
			goSelectedObject = this.gameObject;     //          自分を選択したことにする
		}
		
		// Collection is blocked while the selection is being moved, placed from the shop or
		// carrying a dinosaur, and during path editing.
		if( goSelectedObject.GetComponent< ObjectCollider >().eState != State.STATE_MOVE && 
		   goSelectedObject.GetComponent< ObjectCollider >().eState != State.STATE_SHOP && 
		   goSelectedObject.GetComponent< ObjectCollider >().eState != State.STATE_MOVE_DINOSAUR &&
		   StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT ) { // 移動中だと消しちゃったら変だから
			goSelectedObject.GetComponent< ObjectCollider >().MSleepObject();   //  自分を非選択にしてからの方がよさそう
			
			GameObjectList.obstacle.Remove( this.transform.parent.gameObject );
			DApiReceiverData.obstacleDataLists.Remove( cData );
			MappingObject(this.transform, MapData.ObjectType.NONE);
			Destroy( this.transform.parent.gameObject );
			
			MakeSplash(RewardType.TYPE_EXP, cMaster.exp);
			DApiReceiverData.playerData.totalExp += cMaster.exp;
			
			// Cleared because the selected object may be the one just destroyed.
			goSelectedObject = null;
			
			// ゴール判定、アチーブメント判定
			GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_DESTROY_OBSTACLE, cMaster.id, 1 );
			UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_DESTROY_OBSTACLE, cMaster.id, 1 );
			SoundManager.PlaySE( SoundManager.SE_TYPE.ELIMINATE, false, 1.0f );
			
			FinishDestroyTutorial();		//  チュートリアル中ならば消去をチュートリアルの次に進める
		}
	}
	
	/// <summary>
    /// 障害物撤去終了処理
    /// </summary>
	public void MFinishEliminate()
	{
		//  オブジェクトのステータスを撤去終了にする
		cData.canceling = 3;                            
		goProgressBar.SetActive(false);
		goExpAlert.SetActive(true);
		
		FinishEliminateTutorial();		//  チュートリアル中ならば残り時間を0にして消去をチュートリアルの次に進める
		// Deselects only if this obstacle is the current selection.
		if( goSelectedObject == this.gameObject ) {
			MSleepObject();
		}
	}
	
	/// <summary>
    /// プログレスバーサイズ変更処理
    /// </summary>
	public void SetProgressBarSize( int mathSize)
	{
		// Sizes below 3 use the size-3 bar. The width is size × 200/3 and the offset is minus half
		// of it. For example, size 3 gives width 200 at x -100, and size 6 gives width 400 at x
		// -200.
		if(mathSize < 3){
			mathSize = 3;
		}
		cBarScript.Init(new Vector2(mathSize * 200f / 3f, 44.0f), 0.0f, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
		Vector3 pos = new Vector3(-(float)mathSize * 200f / 6f, goProgressBar.transform.localPosition.y, goProgressBar.transform.localPosition.z);
		goProgressBar.transform.localPosition = pos;
	}
	
	/// <summary>
    /// 撤去完了フキダシのサイズ変更処理
    /// </summary>
	public void SetBallonSize( GameObject icon, int mathSize)
	{
		// Size 1 is raised to 2. The height is size × 100 divided by the parent's x scale; for
		// example, size 2 with scale 2 gives y 100.
		if(mathSize == 1){
			mathSize ++;
		}
		icon.transform.localPosition = new Vector3( 0 , mathSize * 100 / icon.transform.parent.localScale.x , 0.0f );
	}

	// チュートリアル中であるかどうかをチェックする処理
	bool CheckTutorial()
	{
		// Outside the tutorial every tap is allowed. In events 23 and 24, only the tap made at
		// count 1 is accepted, and the count is then increased so later taps are refused. Event 25
		// accepts taps at count 1 without changing it, and any other event refuses them.
		if (TutorialController.InTutorialNow()) {
			switch (TutorialController.GetCurrentTutorialEvent()) {
			case 23:
			case 24:
				if (TutorialController.tutorialCount == 1){
					goArrowAlert.active = false;
					TutorialController.tutorialCount++;
					return true;
				}
				return false;
			case 25:
				if (TutorialController.tutorialCount == 1)
				{
					return true;
				}
				return false;
			default:
				return false;
			}
		} else {
			return true;
		}
	}

	void FinishEliminateTutorial()		//  チュートリアル中ならば残り時間を0にして消去をチュートリアルの次に進める
	{
		// Finishing the timed removal in event 24 moves the tutorial to event 25 and hides its
		// arrows.
		if ( TutorialController.InTutorialNow() && TutorialController.GetCurrentTutorialEvent() == 24) {
			TutorialController.SetNextTutorialEvent( 25 );
		
			if(goArrowAlert.active) {
				goArrowAlert.active = false;
			}
		
			MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
		}
	}
	
	void FinishDestroyTutorial()		//  チュートリアル中ならば消去をチュートリアルの次に進める
	{
		if ( TutorialController.InTutorialNow() ) {
			switch( TutorialController.GetCurrentTutorialEvent() ){
			// Collecting the obstacle in event 25 hides the arrow and moves the tutorial to event
			// 26.
			case 25:
				goArrowAlert.active = false;
				TutorialController.SetNextTutorialEvent( 26 );
				break;
			}
		}
	}
}
