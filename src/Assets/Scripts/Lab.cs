/*
 * A map building that first goes through a timed build (LAB_CREATING), then, once registered
 * (LAB_REGIST), breeds two dinosaurs over the result species' hatching time. Init rebuilds state
 * from server LabData, including recreating both parents and slotting them into their habitats.
 * MSetDragon starts a breed, FixedUpdate measures elapsed time and drives the progress bar, and
 * FinishBreeding marks it Done. A later selection (MSetStatus → MBreeding) puts the egg into the
 * nest and sends the parents home through MReturnDragon. cDinosaur holds at most the two parents,
 * and iNumDragon counts them.
 */
using UnityEngine;
using System.Collections;
using System;

public class Lab : ObjectCollider {
	public DinosaurLib.LabData cData = null;		// Labのデータ
	public DinosaurLib.MasterLab cMaster = null;	// Labのマスタデータ
	public GameObject goProgressBar = null;			// Progress ProgressBar
	public GameObject goExpAlert = null;			// Exp Alert GameObject
	public GameObject goArrowObject = null;			// Arrow Button GameObject
	public GameObject goFinishAlert = null;			// Finish Alert GameObject

	/// <summary>
	/// Fetched in both Start and Init, so FixedUpdate has it whether or not Start has run yet.
	/// </summary>
	private DinosaurProgressBar	cBarScript = null;
	private GameObject goDragon = null;			// ドラゴン
	
	protected virtual void Start () {
		cBarScript = goProgressBar.GetComponent<DinosaurProgressBar>();
		// The bar starts empty and green.
		cBarScript.Init( 0, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN );
	}
	
	public override void Init( ref DinosaurLib.MapObjectData data ) {
		cData = (DinosaurLib.LabData)data;
		cMaster = DinosaurLib.DApiReceiverData.masterLabLists[ cData.masterId - 1 ];

		cBarScript = goProgressBar.GetComponent<DinosaurProgressBar>();

		// The parent object becomes the single global lab reference.
		GameObjectList.lab = transform.parent.gameObject;
		// Invokes the alert's OnDisable handlers explicitly before hiding it.
		goFinishAlert.SendMessage("OnDisable");
		goFinishAlert.active = false;
		goProgressBar.SetActive(false);

		transform.parent.name = cMaster.name;
		// Scales the footprint on x and z only; y stays 1.
		traGraphicsRoot.localScale = new Vector3( cMaster.squareSize, 1, cMaster.squareSize );

		cDinosaur = new Dinosaur[2];
		iNumDragon = 0;
		// Parent ids are DateTime values matched against DinosaurData.no. A zero binary value
		// means no pair, which is what MBreeding writes after a successful breed.
		if( (int)cData.baseADinosaurId.ToBinary() != 0 ) {					// 繁殖させているドラゴンを取得
			iNumDragon = 2;
			DinosaurLib.DinosaurData dataA = DinosaurLib.DApiReceiverData.dinosaurDatas.Find(dino => dino.no == cData.baseADinosaurId );
			DinosaurLib.DinosaurData dataB = DinosaurLib.DApiReceiverData.dinosaurDatas.Find(dino => dino.no == cData.baseBDinosaurId );
			
			cDinosaur[0] = Dinosaur.MakeDinosaur( dataA );
			cDinosaur[1] = Dinosaur.MakeDinosaur( dataB );

			// The chained assignment parents both dinosaurs under the lab graphics.
			cDinosaur[0].gameObject.transform.parent = cDinosaur[1].gameObject.transform.parent = traGraphicsRoot;

			cDinosaur[0].gameObject.transform.localScale = Dinosaur.CheckGenerationSize( cDinosaur[ 0 ].cData ); 
			// Each parent is sized by its generation and tilted 30 degrees about x.
			cDinosaur[0].gameObject.transform.localRotation = Quaternion.Euler(30, 0, 0 );
			cDinosaur[1].gameObject.transform.localScale = Dinosaur.CheckGenerationSize( cDinosaur[ 1 ].cData ); 
			cDinosaur[1].gameObject.transform.localRotation = Quaternion.Euler(30, 0, 0 );
			
			GameObjectList.dinosaur.Add( cDinosaur[0].gameObject );
			GameObjectList.dinosaur.Add( cDinosaur[1].gameObject );

			MoveLineRoot root = traGraphicsRoot.GetComponentInChildren< MoveLineRoot >();
			// The line-move component is added before SetLine attaches each parent to the lab's
			// movement line.
			cDinosaur[0].gameObject.AddComponent<DinosaurLineMove>();
			cDinosaur[1].gameObject.AddComponent<DinosaurLineMove>();
			root.SetLine( ref cDinosaur[0] );
			root.SetLine( ref cDinosaur[1] );
			
			// The home habitat is found by matching its no against the dinosaur's habitatNo.
			Habitat habitat = GameObjectList.habitats.Find(obj => obj.GetComponentInChildren<Habitat>().cData.no == cDinosaur[0].cData.habitatNo ).GetComponentInChildren<Habitat>();
			Habitat habitatB = GameObjectList.habitats.Find(obj => obj.GetComponentInChildren<Habitat>().cData.no == cDinosaur[1].cData.habitatNo ).GetComponentInChildren<Habitat>();
			
			// Each parent takes the first empty slot of its home habitat. If every slot is full,
			// it is not placed there.
			for( uint i = 0 ; i < habitat.cDinosaur.Length ; ++i ) {
				if( habitat.cDinosaur[i] == null ) {
					habitat.cDinosaur[i] = cDinosaur[0];
					break;
				}
			}
			for( uint i = 0 ; i < habitatB.cDinosaur.Length ; ++i ) {
				if( habitatB.cDinosaur[i] == null ) {
					habitatB.cDinosaur[i] = cDinosaur[1];
					break;
				}
			}
		}

		// ゴール判定
		if( CurrentPlayer.IsPlayer() ) {
			GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BUILD_LAB, 0);
			UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BUILD_LAB, 0 );
		}

		// Called explicitly so the icons reflect the data just loaded.
		OnEnable();
	}
	
	protected virtual void OnEnable () {
		StartCoroutine(SetIcons());
		FlashIfActive();
	}
	
	private IEnumerator SetIcons()
	{
		// Waits one frame before touching icons, so the work runs after any initialisation done in
		// the same frame.
		yield return 0;
		
		goArrowObject.SetActive(false);
		// Registered labs show the finish alert when breeding is Done and the bar while it is
		// Doing. Labs under construction show the exp alert once built, or the bar while building.
		// Any other status hides everything.
		if( cData.status == (int)DinosaurLib.EnumStructureStatus.LAB_REGIST ) {
			if( cData.breeding == (int)DinosaurLib.EnumLabBreeding.Done ) {
				goProgressBar.SetActive(false);
				goFinishAlert.active = true;
			} else if( cData.breeding == (int)DinosaurLib.EnumLabBreeding.Start  ) {
				goProgressBar.SetActive(false);
				goFinishAlert.active = false;
			} else if( cData.breeding == (int)DinosaurLib.EnumLabBreeding.Doing ) {
				goProgressBar.SetActive(true);
				goFinishAlert.active = false;
			} else {
				goProgressBar.SetActive(false);
				goFinishAlert.active = false;
			}
			goExpAlert.active = false;
		} else if( cData.status == (int)DinosaurLib.EnumStructureStatus.LAB_CREATING ) {
			//残りの時間を計算
			float remainingTime = (float)( DinoDateTime.GetDinosaurPstTime() - cData.buildBeginDateTime ).TotalSeconds;

			//もし建設終了してたら
			if( remainingTime >= cMaster.buildTime ) {
				goExpAlert.active = true;
				goProgressBar.SetActive(false);
			} else {
				goExpAlert.active = false;
				goProgressBar.SetActive( true );
			}

			goFinishAlert.SetActive(false);
		} else {
			//建設完了状態
			goExpAlert.active = false;
			goFinishAlert.active = false;
			goProgressBar.SetActive( false );
		}
	}
		
	public override void MSetStatus( State state ) {
		// Only selection is handled. A finished breed takes priority, then a finished build, then
		// plain selection; the stage director is stopped in every case.
		switch ( state ) {
		case State.STATE_SELECTED:
			//孵化が終わっていたら
			if( cData.breeding == (int)DinosaurLib.EnumLabBreeding.Done ) {
				MBreeding();
			}
			//建設中
			else if( cData.status == (int)DinosaurLib.EnumStructureStatus.LAB_CREATING ) {
				//経過時間を計算
				float remainingTime = (float)( DinoDateTime.GetDinosaurPstTime() - cData.buildBeginDateTime ).TotalSeconds;

				//もし建築完了していたら達成演出してレベルアップ
				if( remainingTime >= cMaster.buildTime ) {
					FinishBuilding();
				} else {
					MSelectObject ();
				}
			} else {
				MSelectObject();
			}
			ObjectCollider.goStageDirector.SendMessage( "StopStageDirector" );
			break;
			
		default:
			break;
		}
	}
	
	protected virtual void FixedUpdate() {
		// Breeding progress is elapsed divided by the result species' hatching time. With
		// hatchingTime 1200 and 300 seconds elapsed, the bar reads 0.25. Reaching the time calls
		// FinishBreeding, which sets Done so this branch stops running.
		if( cData.status == (int)DinosaurLib.EnumStructureStatus.LAB_REGIST ) {
			//孵化
			if( cData.breeding == (int)DinosaurLib.EnumLabBreeding.Doing  ) {
				float remainingTime = (float)( DinoDateTime.GetDinosaurPstTime() - cData.breedingBeginDateTime ).TotalSeconds;

				// もし孵化していたら
				float time = DinosaurLib.DApiReceiverData.dinosaurMasters[cData.resultDinosaurMasId - 1].hatchingTime;
				if( remainingTime >= time ) {
					FinishBreeding();
				} else {						
					float count = remainingTime / time;
					cBarScript._finishProgress = count;
				}
			}
		} else if( cData.status == (int)DinosaurLib.EnumStructureStatus.LAB_CREATING  ) {
			//残りの時間を計算
			float remainingTime = (float)( DinoDateTime.GetDinosaurPstTime() - cData.buildBeginDateTime ).TotalSeconds;
			
			//もし建設終了してたら
			if( remainingTime >= cMaster.buildTime ) {
				// Alerts are toggled only on change, and the bar is reset to 0 before it is
				// hidden.
				if( goExpAlert.active == false ) {
					goExpAlert.SetActive( true );
				}
				if( goProgressBar.active == true ) {
					cBarScript._finishProgress = 0;
					goProgressBar.SetActive(false);
				}
			} else {			
				// Build progress uses the same fraction against buildTime.
				float count = remainingTime / cMaster.buildTime;
				cBarScript._finishProgress = count;
			}
		}
	}
	
	//ラボに交配できるドラゴンセット
	public void MSetDragon( DateTime iDragonA, DateTime iDragonB ) {
		// Both parents are located among the live dinosaur objects by their DateTime no.
		GameObject objDragonA = GameObjectList.dinosaur.Find( dino => dino.GetComponent<Dinosaur>().cData.no == iDragonA );
		GameObject objDragonB = GameObjectList.dinosaur.Find( dino => dino.GetComponent<Dinosaur>().cData.no == iDragonB );

		cDinosaur[0] = objDragonA.GetComponent<Dinosaur>();
		cDinosaur[1] = objDragonB.GetComponent<Dinosaur>();

		DinosaurLib.DinosaurData dinoA = cDinosaur[0].cData;
		// Marks both parents as breeding.
		dinoA.status = cDinosaur[1].cData.status = (int)DinosaurLib.EnumDataStatus.DINOSAUR_BREEDING;

		// The result species is fixed now from both parents' master ids, the current era and the
		// player level. FixedUpdate and MBreeding read it later.
		cData.resultDinosaurMasId = DinosaurLib.DinosaurCombination.DinosaurBreed( cDinosaur[0].cData.dinosaurMasId, cDinosaur[1].cData.dinosaurMasId, DinosaurLib.DApiReceiverData.playerData.nowEraId, CalcPlayerLv.CalcLv() );

		cDinosaur[1].gameObject.transform.parent = cDinosaur[0].gameObject.transform.parent = traGraphicsRoot;
	
		//ProgressBarを表示
		goProgressBar.SetActive( true );
		
		cData.breeding = (int)DinosaurLib.EnumLabBreeding.Doing;
		cData.baseADinosaurId = iDragonA;
		cData.baseBDinosaurId = iDragonB;
		// This begin time is the reference FixedUpdate measures elapsed breeding time against.
		cData.breedingBeginDateTime = DinoDateTime.GetDinosaurPstTime();

		EffectMeasureManager.AddBreedData(cDinosaur[0].cData.dinosaurMasId, cDinosaur[1].cData.dinosaurMasId, cData.resultDinosaurMasId);
		
		//****ローカル通知をOSに登録する****
		NotificationSetting.SetLocalNotification(NotificationSetting.NOTIFICATION_TYPE.BREED, DinosaurLib.DApiReceiverData.dinosaurMasters[cData.resultDinosaurMasId - 1].hatchingTime, cData.buildBeginDateTime );		

		// Records that the lab now holds its two parents.
		iNumDragon = 2;

		Habitat habitat = GameObjectList.habitats.Find(obj => obj.GetComponentInChildren<Habitat>().cData.no == cDinosaur[0].cData.habitatNo ).GetComponentInChildren<Habitat>();
		Habitat habitatB = GameObjectList.habitats.Find(obj => obj.GetComponentInChildren<Habitat>().cData.no == cDinosaur[1].cData.habitatNo ).GetComponentInChildren<Habitat>();

		// Both home habitats recompute coin production now that their parents are breeding.
		habitat.MCalcCoinProduction();
		habitatB.MCalcCoinProduction();

		MoveLineRoot root = traGraphicsRoot.GetComponentInChildren< MoveLineRoot >();
		// The parents walk the lab's movement line while breeding.
		root.SetLine( ref cDinosaur[0] );
		root.SetLine( ref cDinosaur[1] );
	}
	//繁殖が終わったドラゴンを巣箱に返す
	public void MReturnDragon(  ) {
		// Undoes MSetDragon and needs both cDinosaur slots still set. It restores normal status,
		// reparents each dinosaur to its home habitat and that habitat's line, and recomputes
		// coins.
		DinosaurLib.DinosaurData dino = cDinosaur[0].cData;
		dino.status = cDinosaur[1].cData.status = (int)DinosaurLib.EnumDataStatus.DINOSAUR_NORMAL;

		GameObject objHabitateA = GameObjectList.habitats.Find( habitat => habitat.GetComponentInChildren<Habitat>().cData.no == cDinosaur[0].cData.habitatNo );
		GameObject objHabitateB = GameObjectList.habitats.Find( habitat => habitat.GetComponentInChildren<Habitat>().cData.no == cDinosaur[1].cData.habitatNo );
		cDinosaur[0].gameObject.transform.parent = objHabitateA.transform;
		cDinosaur[1].gameObject.transform.parent = objHabitateB.transform;

		MoveLineRoot root = objHabitateA.GetComponentInChildren<Habitat>().traGraphicsRoot.GetComponentInChildren<MoveLineRoot>();
		root.SetLine( ref cDinosaur[0] );
		root = objHabitateB.GetComponentInChildren<Habitat>().traGraphicsRoot.GetComponentInChildren<MoveLineRoot>();
		root.SetLine( ref cDinosaur[1] );

		objHabitateA.GetComponentInChildren<Habitat>().MCalcCoinProduction();
		objHabitateB.GetComponentInChildren<Habitat>().MCalcCoinProduction();

		// Clears the pair so the lab reads as empty.
		cDinosaur[0] = cDinosaur[1] = null;
		iNumDragon = 0;
	}
	
	//ショップでOKされたとき
	public override void MDoneShopping() {	
		// Deselects first, then registers the lab data and records the final position and build
		// start time.
		DeleteMovePlane();
		
		//選択取消し
		MSelectObject();
		DinosaurLib.DApiReceiverData.labDataLists.Add( cData );
		
		GameObjectList.lab = gameObject.transform.parent.gameObject;
		
		cData.posX = base.transform.parent.localPosition.x;
		cData.posZ = base.transform.parent.localPosition.z;
		cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		// The price comes out of the current era's wallet; era 1 uses coins[0].
		DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId -1] -= cMaster.coinsToBuy;
		
		// A nonzero buildTime swaps in under-construction graphics and shows the bar. A zero
		// buildTime registers at once, grants exp, and shows a splash of coinsToBuy / 2, for
		// example 250 for a price of 500.
		if ( cMaster.buildTime != 0 ) {
			cData.status = (int)DinosaurLib.EnumStructureStatus.LAB_CREATING;
			Destroy( ((Transform)traGraphicsRoot.Find( "graphics" )).gameObject );
			BuildingGraphics(cMaster.squareSize );
			goProgressBar.SetActive(true);
		} else {
			cData.status = (int)DinosaurLib.EnumStructureStatus.LAB_REGIST;
			DinosaurLib.DApiReceiverData.playerData.totalExp += cMaster.exp;
			MakeSplash( RewardType.TYPE_EXP, cMaster.coinsToBuy / 2 );
			// ゴール判定
			GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BUILD_LAB, 0);
			UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BUILD_LAB, 0 );
		}

		// 効果測定データを追加
		EffectMeasureManager.AddUsedValueData(DinosaurLib.EnumEffectMeasureCategory1.LAB, DinosaurLib.EnumEffectMeasureCategory2.BUY, DinosaurLib.EnumMasterDataParam.ERA_ID_1,
		                                      cMaster.id, cMaster.coinsToBuy, 0);
		
		// The new lab starts with an empty parent pair.
		cDinosaur = new Dinosaur[2];

		DestroyPath();
		// Clears the path and records the lab on the map grid at its new spot.
		MappingObject( base.transform, MapData.ObjectType.LAB );
		
		//ボタエフェクト起動
		SoundManager.PlaySE( SoundManager.SE_TYPE.OBJECT_PLACE, false );
	}
	
	//移動OKされた時
	public override void MDoneMove() {
		MSelectObject();
		DeleteMovePlane();
		// A move only updates the stored position.
		cData.posX = base.transform.parent.localPosition.x;
		cData.posZ = base.transform.parent.localPosition.z;

		DestroyPath();
		MappingObject( base.transform, MapData.ObjectType.LAB );
		
		//ボタエフェクト起動
		SoundManager.PlaySE( SoundManager.SE_TYPE.OBJECT_PLACE, false );
	}
	
	//ドラゴンの繁殖が終了した時呼ばれる
	public void FinishBreeding() {		
		// Done makes FixedUpdate stop polling and makes the next selection collect the egg.
		cData.breeding = (int)DinosaurLib.EnumLabBreeding.Done;
		// The cancel key must match the time passed to SetLocalNotification in MSetDragon.
		NotificationSetting.CancelLocalNotification(cData.buildBeginDateTime);

		goProgressBar.SetActive(false);
		goFinishAlert.SetActive(true);

		//もしこのオブジェクトが現在選択されていたら隠す
		if( ObjectCollider.goSelectedObject == this.gameObject ) {
			// If the lab is selected, it is put to sleep so its current selection UI is dismissed.
			MSleepObject();
		}
	}
	
	//繁殖終了
	public void MBreeding() {
		//もしなにもタップしていなかったら
		if( ObjectCollider.goSelectedObject == null ) {
			// With nothing selected, the lab becomes the selection so the state check below has an
			// object to test.
			ObjectCollider.goSelectedObject = this.gameObject;
		}
		//もし他のオブジェクトが選択状態なら早期リターン
		if( ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_MOVE &&
		   ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_SHOP &&
		   ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_MOVE_DINOSAUR && 
		   StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT ) {
			Nest nest = GameObjectList.nest.transform.Find( "Collider" ).GetComponent<Nest>();
			
			// Returns true when the nest had room for the egg.
			bool iRes = nest.MSetEgg( (uint)cData.resultDinosaurMasId, DinosaurLib.EnumDataStatus.DINOSAUR_LAB_BUSY );
			
			if( iRes ) {
				goFinishAlert.SetActive(false);
				//繁殖させたドラゴンを戻す
				MReturnDragon();
				//もし巣に卵が入る空きがあったら繁殖処理終了
				cData.baseADinosaurId = DateTime.FromBinary( 0 );
				cData.baseBDinosaurId = DateTime.FromBinary( 0 );
				cData.breeding = (int)DinosaurLib.EnumLabBreeding.Start;
				cData.breedingBeginDateTime = DateTime.FromBinary(0);
				cData.resultDinosaurMasId = 0;

				// Every breed goal tier is checked after each successful breed.
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED2, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED3, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED4, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED5, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED6, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED7, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED8, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED9, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED10, 0);
				GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BREED11, 0);
				// GameCenter achievements
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED2, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED3, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED4, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED5, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED6, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED7, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED8, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED9, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED10, 0 );
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BREED11, 0 );
			} else {
				//ドラゴンの選択を解除
				ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
				//もし巣がFullだったら->巣を拡張させるポップを出す
				if( nest.cData.masterId == DinosaurLib.DApiReceiverData.masterNestLists.Length ) {
					MainGUI.GetMainGUI().SetOKDinalog( OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("OKDialogFullNestText") );
				} else {
					//もし巣がFull以外だったら巣を拡張させる->どのくらいのコスト、マスタIDが必要かを表示した後に、足りない分はエメラルド消費
					MainGUI.GetMainGUI().SetUpgradeDialog( 
					                    UpgradeDialog.ValueType.Jewel,
					                    0,
					                    this.gameObject,
					                    UpgradeDialog.UpgradeType.FullNest
					                    );
				}
			}
		}
	}
	
	//巣の拡張
	public void NestUpgrade() {
		// Upgrades the nest, then retries collecting the egg.
		Nest nest = GameObjectList.nest.transform.Find( "Collider" ).GetComponent<Nest>();
		//拡張させる
		nest.Upgrade();
		//繁殖させる
		MBreeding();
	}
	
	//建設終了
	public void FinishBuilding() {
		// Registering first lets the next selection run the normal path.
		cData.status = (int)DinosaurLib.EnumStructureStatus.LAB_REGIST;
		
		Destroy( ((Transform)traGraphicsRoot.Find( "graphics" )).gameObject );
		
		GameObject objNewGraphics = Instantiate( Resources.Load( cMaster.prefabPath ) ) as GameObject;
		// The new prefab is named "graphics" so later lookups by that name find it.
		objNewGraphics.name = "graphics";
		objNewGraphics.transform.parent = traGraphicsRoot;
		objNewGraphics.transform.localPosition = new Vector3( 0,0,0 );
		objNewGraphics.transform.localScale = new Vector3( 1, 1, 1 );
		
		goExpAlert.active = false;
		goProgressBar.SetActive( false );
		DinosaurLib.DApiReceiverData.playerData.totalExp += cMaster.exp;

		// After exp is granted, the main GUI selects this lab.
		MainGUI.GetMainGUI().StartCoroutine( MainGUI.GetMainGUI().SelectLabObject( this ) );

		//NGUIで文字を表示する
		GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BUILD_LAB, 0);
		UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BUILD_LAB, 0 );
	}

}
