/*
 * Manages a nest placed on the map. It holds one Egg component for each stand slot, up to the nest
 * master's upgrade count, and keeps the stand visuals, hatching progress bars and shared player
 * data in step with those eggs. Init rebuilds the eggs from saved NestData and has to run before
 * the frame callbacks, because they read cMaster, cStand and cEggs. MSetEgg fills the first free
 * slot, and an egg leaves either through MStartMoveDragon followed by MPassDragon, which hatches
 * it into a Habitat, or through MSellEgg. Each removal clears the stand slot, drops the egg's data
 * from the first list in nestDataLists, destroys the component and decrements iNumEggs, while
 * Upgrade moves the nest to the next master and grows the slot array.
 */
using System.Collections;
using UnityEngine;
using DinosaurLib;

public class Nest : ObjectCollider {

	/* --- インスペクタ --- */
	public NestData cData;
	public MasterNest cMaster;
	/// <summary>
	/// Eggs by slot. Index i matches cStand.eggs[i] and cStand.progressBar[i], a null entry is an
	/// empty slot, and the length follows cMaster.upgrade.
	/// </summary>
	public Egg[] cEggs;
	public NestEggPoint cStand;
	/// <summary>
	/// Number of non-null entries in cEggs, which MSetEgg compares with cMaster.upgrade to decide
	/// whether the nest is full.
	/// </summary>
	public int iNumEggs;
	public int iLevel;
	public Vector3[] vecEggPosition;
	public GameObject goAllowObject;

	/* --- イベント処理 --- */
	public override void Init(ref MapObjectData data) {
		cData = (NestData)data;
		if (cData.dinosaurDatas == null) {
			cData.dinosaurDatas = new System.Collections.Generic.List<NestItem>();
		}
		// Master lists are indexed by id minus one, so masterId 1 reads element 0; Upgrade relies
		// on the same layout.
		cMaster = DApiReceiverData.masterNestLists[cData.masterId - 1];
		cStand = traGraphicsRoot.GetComponentInChildren<NestEggPoint>();
		// For the local player, reports a NEST_UPGRADE goal for each level below the current one.
		// For example, master id 3 reports levels 1 and 2.
		for(int i=1; CurrentPlayer.IsPlayer() && i < cMaster.id; i++) {
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NEST_UPGRADE,i,1);
		}
		GameObjectList.nest = transform.parent.gameObject;
		// デフォルトのサイズ設定
		transform.localScale = new Vector3(cMaster.squareSize, 0.1f, cMaster.squareSize);

		// Each saved item's index picks its slot, so every saved index has to be below
		// cMaster.upgrade.
		cEggs = new Egg[cMaster.upgrade];
		if (cData.dinosaurDatas != null) {
			iNumEggs = cData.dinosaurDatas.Count;
		} else {
			iNumEggs = 0;
		}
		transform.parent.name = cMaster.name;

		// roll back datas
		if (cData.dinosaurDatas != null) {
			foreach (NestItem cEggData in cData.dinosaurDatas) {
				// FriendNest instances get a FriendEgg and other nests a plain Egg, in both cases
				// attached to the stand's egg object for that slot.
				cEggs[cEggData.index] = (Egg)cStand.eggs[cEggData.index].gameObject.AddComponent(this is FriendNest ? typeof(FriendEgg) : typeof(Egg));
				cEggs[cEggData.index].Init(cEggData);
				cStand.SetEggs(cEggData.index, cEggData.dinosaurMasId);

				// A saved HATCHING_NOW status is compared with the current game time against
				// hatchingBeginDateTime. When the current time is not later than that value, the
				// egg is marked HATCHING_FINISHED.
				if (cEggData.hatching == (int)EnumHatchingStatus.HATCHING_NOW) {
					if ((DinoDateTime.GetDinosaurPstTime() - cEggData.hatchingBeginDateTime).TotalSeconds <= 0) {
						cEggData.hatching = (int)EnumHatchingStatus.HATCHING_FINISHED;
					} else {
						cEggData.hatching = (int)EnumHatchingStatus.HATCHING_NOW;
					}
				}
			}
		}
		cStand.SetStand(cMaster.upgrade);
		
		// Called directly so the stand, flash and progress bars reflect the rebuilt eggs at once.
		OnEnable();
	}

	public override void MSetStatus(State state) {
		switch (state) {
		case State.STATE_SELECTED:
			// CheckTutorial returns true outside the tutorial and on tutorial events 4 and 13, and
			// only then is the state switched to centering before selection.
			if (CheckTutorial()) {
				eState = State.STATE_CENTERING;
			}
			MSelectObject();
			goStageDirector.SendMessage("StopStageDirector");
			break;
		}
	}

	/// <summary>
	/// Runs every physics step so hatching bars advance with elapsed time.
	/// </summary>
	protected virtual void FixedUpdate() {
		CalcProgressbar();
	}

	protected virtual void OnEnable() {
		goAllowObject.active = false;
        // Stand setup is skipped while cStand is still unassigned, as it is until Init has run.
        if (cStand) {
            cStand.SetStand(cMaster.upgrade);
        }

        FlashIfActive();

        CheckProgressBar();
    }
	
	/// <summary>
	/// Hides every bar, then shows bars only for eggs that are HATCHING_NOW, filled to elapsed
	/// seconds divided by the egg's hatchingTime. For example, 30 s into a 120 s hatch gives 0.25.
	/// </summary>
	private void CheckProgressBar() {
		if (cStand) {
			foreach (DinosaurProgressBar bar in cStand.progressBar) {
				bar.gameObject.SetActive(false);
			}
			for (int i=0; i<cEggs.Length; i++) {
				if (cEggs[i]) {
					if (cEggs[i].cData.hatching == (int)EnumHatchingStatus.HATCHING_NOW) {
						cStand.progressBar[i].gameObject.SetActive(true);
						double span = (DinoDateTime.GetDinosaurPstTime() - cEggs[i].cData.hatchingBeginDateTime).TotalSeconds;
						cStand.progressBar[i]._finishProgress = (float)(span/cEggs[i].cMaster.hatchingTime);
					}
				}
			}
		}
	}

	/// <summary>
	/// Per-step version of CheckProgressBar without the cStand check, so Init must come first.
	/// Empty slots are left as they are, and a bar is hidden when its egg is not hatching.
	/// </summary>
	private void CalcProgressbar() {
		for (int i=0; i<cEggs.Length; i++) {
			if (cEggs[i]) {
				if (cEggs[i].cData.hatching == (int)EnumHatchingStatus.HATCHING_NOW) {
					cStand.progressBar[i].gameObject.SetActive(true);
					double span = (DinoDateTime.GetDinosaurPstTime() - cEggs[i].cData.hatchingBeginDateTime).TotalSeconds;
					float hatchingTime = cEggs[i].cMaster.hatchingTime;
					cStand.progressBar[i]._finishProgress = (float)(span/hatchingTime);
				} else {
					cStand.progressBar[i].gameObject.SetActive(false);
				}
				// With 150 s elapsed of a 120 s hatch the fill is 1.25, so the bar is hidden even
				// while the status still reads HATCHING_NOW.
				if (cStand.progressBar[i]._finishProgress >= 1) {
					cStand.progressBar[i].gameObject.SetActive(false);
				}
			}
		}		
	}

	/// <summary>
	/// Hatches the egg in slot iMoveDragonNum, which MStartMoveDragon must have set, into the
	/// Habitat on dragonReceiver, reporting goals and achievements both by dinosaur id and by
	/// attribute.
	/// </summary>
	public override void MPassDragon(GameObject dragonReceiver) {
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_PLACE_A_SPECIFIC_DINOSAUR,cEggs[iMoveDragonNum].cMaster.id,1);
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_HATCH_A_SPECIFIC_EGG,cEggs[iMoveDragonNum].cMaster.id,1);
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.HATCH_TWO_DINOSAURS_INDIVIDUAL,cEggs[iMoveDragonNum].cMaster.id,1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_PLACE_A_SPECIFIC_DINOSAUR,cEggs[iMoveDragonNum].cMaster.id,1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_HATCH_A_SPECIFIC_EGG,cEggs[iMoveDragonNum].cMaster.id,1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.HATCH_TWO_DINOSAURS_INDIVIDUAL,cEggs[iMoveDragonNum].cMaster.id,1);
		// On the first hatch of a dinosaur its collection flag goes from 0 to 1. The exclamation
		// mark and the view-manage entry are set only outside the tutorial, and the new-egg goal
		// is keyed by getDinosaurKind.
		if (DApiReceiverData.playerData.dinosaurCollections[cEggs[iMoveDragonNum].cData.dinosaurMasId - 1] == 0) {
			DApiReceiverData.playerData.dinosaurCollections[cEggs[iMoveDragonNum].cData.dinosaurMasId - 1] = 1;
			if (TutorialController.InTutorialNow() == false) {
				DApiReceiverData.playerData.collectionExclamationMark = 1;
				MainGUI.GetMainGUI().collectionExclamation.SetActive(true);
				DApiReceiverData.playerData.dinosaurCollectionViewManages[cEggs[iMoveDragonNum].cData.dinosaurMasId - 1] = 1;
			}
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_HATCH_NEW_EGG,cEggs[iMoveDragonNum].cData.getDinosaurKind,1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_HATCH_NEW_EGG,cEggs[iMoveDragonNum].cData.getDinosaurKind,1);
		}
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_PLACE_DINOSAUR_ATTRIBUTE,cEggs[iMoveDragonNum].cMaster.dinosaurAttributeId,1);
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_HATCH_EGG_ATTRIBUTE,cEggs[iMoveDragonNum].cMaster.dinosaurAttributeId,1);
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.HATCH_TWO_DINOSAURS_ATTRIBUTE,cEggs[iMoveDragonNum].cMaster.dinosaurAttributeId,1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_PLACE_DINOSAUR_ATTRIBUTE,cEggs[iMoveDragonNum].cMaster.dinosaurAttributeId,1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_HATCH_EGG_ATTRIBUTE,cEggs[iMoveDragonNum].cMaster.dinosaurAttributeId,1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.HATCH_TWO_DINOSAURS_ATTRIBUTE,cEggs[iMoveDragonNum].cMaster.dinosaurAttributeId,1);
		dragonReceiver.GetComponent<Habitat>().MHatchDinosaur(cEggs[iMoveDragonNum].cMaster.id);
		// The egg data is removed from the first nest list rather than through cData, and then the
		// slot is emptied.
		DApiReceiverData.nestDataLists[0].dinosaurDatas.Remove(cEggs[iMoveDragonNum].cData);
		cStand.SetEggs(iMoveDragonNum, 0);
		Object.Destroy(cEggs[iMoveDragonNum]);
		cEggs[iMoveDragonNum] = null;
		iNumEggs--;
		// Hatching during tutorial event 4 advances the tutorial to event 5.
		if (TutorialController.InTutorialNow()) {
			if (TutorialController.GetCurrentTutorialEvent() == 4) {
				TutorialController.SetNextTutorialEvent(5);
			}
		}
	}
	
	/// <summary>
	/// Puts a new egg in the first empty slot and returns true, or logs and returns false when
	/// iNumEggs already equals capacity. Only plain Egg components are added here.
	/// </summary>
	public bool MSetEgg(uint dinoMasId, EnumDataStatus made) {
		if (iNumEggs < cMaster.upgrade) {
			for (uint i=0; i<cMaster.upgrade; i++) {
				if (cEggs[i] == null) {
					cEggs[i] = cStand.eggs[i].gameObject.AddComponent<Egg>();
					iNumEggs++;
					cEggs[i].Init(dinoMasId, this, i);
					cEggs[i].cData.getDinosaurKind = (int)made;
					EffectMeasureManager.AddEggData((int)dinoMasId, made);
					cStand.SetEggs((int)i, (int)dinoMasId);
					EggGoalManager.SetPlaceNestEgg((int)dinoMasId);
					// Only DINOSAUR_NORMAL eggs count as purchases. Spending is logged as jewels
					// under ERA_ID_2 when jewelsToBuy is nonzero, and as coins under ERA_ID_1
					// otherwise.
					if (made == EnumDataStatus.DINOSAUR_NORMAL) {
						GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUY_EGG_ATTRIBUTE,cEggs[i].cMaster.dinosaurAttributeId,1);
						GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUY_EGG_INDIVIDUAL,((int)dinoMasId),1);
						UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_BUY_EGG_ATTRIBUTE,cEggs[i].cMaster.dinosaurAttributeId,1);
						UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_BUY_EGG_INDIVIDUAL,((int)dinoMasId),1);
						if (DApiReceiverData.dinosaurMasters[(int)dinoMasId-1].jewelsToBuy != 0) {
							EffectMeasureManager.AddUsedValueData(
								EnumEffectMeasureCategory1.EGGS,
								EnumEffectMeasureCategory2.BUY,
								EnumMasterDataParam.ERA_ID_2,
								(int)dinoMasId,
								DApiReceiverData.dinosaurMasters[(int)dinoMasId-1].jewelsToBuy,
								0
							);
						} else {
							EffectMeasureManager.AddUsedValueData(
								EnumEffectMeasureCategory1.EGGS,
								EnumEffectMeasureCategory2.BUY,
								EnumMasterDataParam.ERA_ID_1,
								(int)dinoMasId,
								DApiReceiverData.dinosaurMasters[(int)dinoMasId-1].coinsToBuy,
								0
							);
						}
					}
					// Stops at the first free slot, so one call places exactly one egg.
					break;
				}
			}
			MSelectObject();
			return true;
		} else {
			DebugPlayMode.LogError("ERROR: 卵の数がキャパシティを超えています");
			return false;
		}
	}

	/// <summary>
	/// eggId must be below cEggs.Length, and an empty slot only logs. A sale pays half of
	/// coinsToBuy with integer division, so 75 gives 37, into the coin entry at nowEraId - 1, plus
	/// the full hatchingXP.
	/// </summary>
	public void MSellEgg(uint eggId) {
		if (cEggs[eggId] == null) {
			DebugPlayMode.LogError("ERROR: 卵のIDが無効です");
		} else {
			// 演出
			StartCoroutine(SellAnimation(cEggs[eggId].cMaster.coinsToBuy / 2, cEggs[eggId].cMaster.hatchingXP));
					// 卵の売却値を加算
			DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] +=
				cEggs[eggId].cMaster.coinsToBuy / 2;
			DApiReceiverData.playerData.totalExp += cEggs[eggId].cMaster.hatchingXP;
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_HATCH_A_SPECIFIC_EGG,cEggs[eggId].cMaster.id,1);
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_SELL_DINOSAUR_INDIVIDUAL,cEggs[eggId].cMaster.id,1);
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.HATCH_TWO_DINOSAURS_INDIVIDUAL,cEggs[eggId].cMaster.id,1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_HATCH_A_SPECIFIC_EGG,cEggs[eggId].cMaster.id,1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_SELL_DINOSAUR_INDIVIDUAL,cEggs[eggId].cMaster.id,1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.HATCH_TWO_DINOSAURS_INDIVIDUAL,cEggs[eggId].cMaster.id,1);
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_HATCH_EGG_ATTRIBUTE,cEggs[eggId].cMaster.dinosaurAttributeId,1);
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_SELL_DINOSAUR_ATTRIBUTE,cEggs[eggId].cMaster.dinosaurAttributeId,1);
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.HATCH_TWO_DINOSAURS_ATTRIBUTE,cEggs[eggId].cMaster.dinosaurAttributeId,1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_HATCH_EGG_ATTRIBUTE,cEggs[eggId].cMaster.dinosaurAttributeId,1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_SELL_DINOSAUR_ATTRIBUTE,cEggs[eggId].cMaster.dinosaurAttributeId,1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.HATCH_TWO_DINOSAURS_ATTRIBUTE,cEggs[eggId].cMaster.dinosaurAttributeId,1);
			EffectMeasureManager.AddDinosaurData(cEggs[eggId].cMaster.id,0);
			cStand.SetEggs((int)eggId, 0);
			DApiReceiverData.nestDataLists[0].dinosaurDatas.Remove(cEggs[eggId].cData);
			Destroy(cEggs[eggId]);
			cEggs[eggId] = null;
			iNumEggs--;
		}
	}
	
	/// <summary>
	/// Shows the coin splash first and the XP splash half a second later.
	/// </summary>
	private IEnumerator SellAnimation(int coin,int exp) {
		MakeSplash(RewardType.TYPE_COIN, coin);
		yield return new WaitForSeconds(0.5f);
		MakeSplash(RewardType.TYPE_EXP, exp);
		yield break;
	}

	// 配置オブジェクトに自分を登録
	public override void MDoneMove() {
		// 巣詳細
		MSelectObject();
		// 移動区画の削除
		DeleteMovePlane();
		// 座標を登録
		cData.posX = transform.parent.localPosition.x;
		// Position is read from the parent, the same object Init renames after the master, so it
		// is stored in the parent's local space.
		cData.posZ = transform.parent.localPosition.z;
		// パスの削除を命令
		DestroyPath();
		// オブジェクトを座標に反映
		MappingObject(transform, MapData.ObjectType.NEST);
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE);
	}

	/// <summary>
	/// The slot is stored in iMoveDragonNum before the check so that a later MPassDragon acts on
	/// this egg. When Habitat.MDinosaurMoveCheck returns false, the nest is put to sleep instead of
	/// entering STATE_MOVE_DINOSAUR.
	/// </summary>
	public void MStartMoveDragon(int dinoID) {
		bool timeSpan = Habitat.MDinosaurMoveCheck(cEggs[dinoID].cMaster.id);
		iMoveDragonNum = dinoID;
		if (timeSpan == true) {
			eState = State.STATE_MOVE_DINOSAUR;
			MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectNestObject(this));
		} else {
			MSleepObject();
		}
	}
				
	public void Upgrade() {
		// Since master lists are indexed by id minus one, indexing by the current id gives the
		// next level: id 2 sits at element 1, so element 2 is id 3. The jewels deducted below are
		// the new level's price.
		cMaster = DApiReceiverData.masterNestLists[cMaster.id];
		cData.masterId = cMaster.id;
		cStand.SetStand(cMaster.upgrade);
		// Runs over the array at its old length, because the resize comes later.
		CheckProgressBar();
		DApiReceiverData.playerData.statusInfo.jewels -= cMaster.jewelsToBuy;
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NEST_UPGRADE,cMaster.id,1);
		EffectMeasureManager.AddUsedValueData(
			EnumEffectMeasureCategory1.NEST,
			EnumEffectMeasureCategory2.UPGRADE,
			EnumMasterDataParam.ERA_ID_2,
			cData.masterId-1,
			cMaster.jewelsToBuy,
			0
		);

		// 卵の数を変更可能な数まで拡張
		System.Array.Resize(ref cEggs, cMaster.upgrade);
		// 拡張したやつを初期化
		cEggs[cMaster.upgrade-1] = null;

		// 選択されてたら選択中にする
		if (transform.root.gameObject.active) {
			// Reselects only while the root object is active, which refreshes the selection for
			// the new level.
			MSelectObject();
		}
	}

	/// <summary>
	/// Always returns true outside the tutorial. Event 4 returns true and moves the arrow only
	/// once, while tutorialCount is 2, since the count is then incremented. Event 13 hides the
	/// arrow object and points the arrow on every call, and other events return false so MSetStatus
	/// skips centering.
	/// </summary>
	private bool CheckTutorial() {
		if(TutorialController.InTutorialNow()){
			switch(TutorialController.GetCurrentTutorialEvent()){
				case 4:
				if(TutorialController.tutorialCount == 2){
					goAllowObject.active = false;
					MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.OBJECT_BUTTON_ARROW_POSITION4);
					TutorialController.tutorialCount ++;
				}
				return true;
				
				case 13:
				goAllowObject.active = false;
				MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.OBJECT_BUTTON_ARROW_POSITION2);
				return true;
				
				default:
				return false;
			}
		}
		return true;
	}
}
