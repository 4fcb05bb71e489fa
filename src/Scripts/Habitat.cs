/*
 * Runs one habitat on the map: it rebuilds its dinosaurs from the saved data, tracks building and
 * upgrade progress, and accumulates and pays out coins. Init loads the saved habitat, drops
 * dinosaur numbers that have no matching data, trims the count to capacity, then spawns the
 * dinosaurs and starts coin accrual. FixedUpdate, SetIcons and CalcRestartCoin all feed AddCoin,
 * which grows fSavingCoins from fProduction and caps it at the boosted capacity; MCollect pays the
 * total out to the player. Static helpers scan GameObjectList.habitats to find where a dinosaur
 * may move. The flag bUpgradeMove makes MDoneMove and MCancelMove finish or cancel an upgrade
 * instead of an ordinary move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;


public class Habitat : ObjectCollider {

	public const float NEO_DINOSAUR_RATE = 2f;

	/// <summary>
	/// Coin yield per second, summed from the placed dinosaurs by MCalcCoinProduction; AddCoin
	/// multiplies it by elapsed seconds.
	/// </summary>
	[SerializeField]
	private	float	fProduction;
	/// <summary>
	/// Float accumulator behind cData.savingCoin, which only ever receives the truncated int.
	/// Without it, small per-step gains would be lost: at 2 coins/s a 0.02 s step adds 0.04, which
	/// truncates to 0 on its own.
	/// </summary>
	[SerializeField]
	private	float	fSavingCoins;
	
	public	HabitatData				cData;
	public	MasterHabitat			cMaster;
	
	public	GameObject				goMoneyObject;
	public	GameObject				goBarObject;
	public	GameObject				goExpObject;
	public	GameObject				goAllowObject;

	/// <summary>
	/// True while an upgrade placement is pending; MDoneMove and MCancelMove read it to choose
	/// StartUpgrade/CancelUpgrade over the plain move handlers.
	/// </summary>
	public	bool					bUpgradeMove;

	private	DinosaurProgressBar		cProgressBar;
	/// <summary>
	/// Time of the last OnDisable. Binary 0 is the "never disabled" value, so SetIcons skips the
	/// offline coin catch-up on the first enable.
	/// </summary>
	private System.DateTime			backgroundTime = System.DateTime.FromBinary(0);
	/// <summary>
	/// Indexed by nowEraId - 1: the number of dinosaur attributes that must each have at least one
	/// dinosaur before MSetDragon reports the collect-all goal (era 1 needs 5, era 3 needs 8).
	/// </summary>
	private readonly int[] NUM_OF_ERA_ATTRIBUTE =
		new int[] {5, 6, 8};
	
	//--------------------------------------------------------------------------
	// 初期化
	//--------------------------------------------------------------------------
	protected virtual void Awake()
	{
		// Cached here because SetProgressBarSize and FixedUpdate write to the bar every frame, and
		// Init may call SetProgressBarSize before any other setup.
		cProgressBar = goBarObject.GetComponent<DinosaurProgressBar>();
		
		bUpgradeMove = false;
	}
	
    /// <summary>
    /// Must run after Awake because it uses cProgressBar. It rebuilds the live habitat from saved
    /// data, and the order matters: set the scale, clean the dinosaur list, spawn the dinosaurs,
    /// recompute production, then catch up coins.
    /// </summary>
    public override void Init(ref MapObjectData data)
    {
		cData = (HabitatData)data;
		// masterId is 1-based, so id 1 maps to element 0. The same convention holds for upgradeId
		// and the dinosaur master ids throughout.
		cMaster = DApiReceiverData.masterHabitatLists[cData.masterId-1];
		fSavingCoins = cData.savingCoin;

		// One slot per capacity unit; later loops write into it by running count, so the count
		// must never exceed capacity.
		cDinosaur = new Dinosaur[cMaster.dinosaurCapacity];
		
		// The list holds the parent object, not this component; the static helpers use
		// GetComponentInChildren to get back to the Habitat.
		GameObjectList.habitats.Add(this.transform.parent.gameObject);
		
		// Status 1 is the initial build. Elapsed seconds over buildTime picks the graphics stage:
		// for example, 40 s into a 100 s build gives 0.4, so the first stage is shown.
		if(cData.status == 1) {
			System.TimeSpan sa = DinoDateTime.GetDinosaurPstTime()-(System.DateTime)cData.buildBeginDateTime;
			float	fElapsed = (float)sa.TotalSeconds;
			float	fRateBuilt = fElapsed/cMaster.buildTime;
			
			if(fRateBuilt < 0.5f) {
				eBuildingStage = BuildingStage.STATE_1ST;
			} else {
				eBuildingStage = BuildingStage.STATE_2ND;
			}

			// プレイヤーだったらバープログレスを生成する
			if(CurrentPlayer.IsPlayer()) {
				SetProgressBarSize(cMaster.squareSize);
				goBarObject.SetActive(true);
				
				// The finished-model child named "graphics" is replaced by construction graphics;
				// FinishBuilding later swaps a real model back in under the same name.
				Destroy(traGraphicsRoot.Find("graphics").gameObject);
			
				BuildingGraphics(cMaster.squareSize);
			}

			// 建設中はとりあえず一番小さいサイズに見えるように
			this.transform.localScale = new Vector3(cMaster.squareSize, 0.1f, cMaster.squareSize);
			
		} else if (cData.status == 3) {
			// Status 3 is an upgrade in progress. The footprint already uses the target master's
			// size, so the collider and scale match the upgraded habitat.
			int mathSize = (DApiReceiverData.masterHabitatLists[cMaster.upgradeId-1]).squareSize;
			this.transform.localScale = new Vector3(mathSize, 0.1f, mathSize);
			
			if(CurrentPlayer.IsPlayer()) {
				SetProgressBarSize(mathSize);
				goBarObject.SetActive(true);
			}
		
			// The graphics child is scaled by the target-to-current size ratio; for example, going
			// from size 3 to size 4 gives a factor of 1.333.
			float rate = (float)mathSize/cMaster.squareSize;
			traGraphicsRoot.Find("graphics").localScale = Vector3.one * rate;
			
		} else {
			this.transform.localScale = new Vector3(cMaster.squareSize, 0.1f, cMaster.squareSize);
		}
		
		this.transform.parent.name = cMaster.name;

		// 恐竜の生成
		iNumDragon = 0;
        // A null list means the habitat has no dinosaurs yet; the else branch creates an empty
        // list so later Add/Remove calls work.
        if(cData.dinosaurNo != null) {
			// ここはバグ対応
			// 不正なものを排除する
			List<System.DateTime>	removeList = new List<System.DateTime>();
			foreach(System.DateTime n in cData.dinosaurNo) {
				// Numbers whose ToBinary is 0 are empty entries. They are skipped without being
				// counted or removed.
				if(n.ToBinary() == 0) continue;
				if(DApiReceiverData.dinosaurDatas.Find(delegate(DinosaurData dino) { return dino.no == n; }) == null) removeList.Add(n);
				else iNumDragon ++;
			}
			// Removal is done after the scan, because removing from a List while a foreach runs
			// over it throws.
			foreach(System.DateTime r in removeList) cData.dinosaurNo.Remove(r);
			// 下記が入所している恐竜をプレイヤーから削除する
			// 研究所に入所しているか孵化中の恐竜を削除する
			{
				// The first pass resets status-2 dinosaurs to 1 unless they are one of the lab's
				// two base dinosaurs or the habitat is over capacity, in which case they are
				// dropped. The second pass drops plain excess until the count equals capacity.
				List<DinosaurData>	removeDinosaur = new List<DinosaurData>();

				foreach(System.DateTime o in cData.dinosaurNo) {
					if(o.ToBinary() == 0) continue;
					DinosaurData dinosaurData = DApiReceiverData.dinosaurDatas.Find(delegate(DinosaurData dino) { return dino.no == o; });
					if(dinosaurData.status == 2) {
						LabData laboData = DApiReceiverData.labDataLists[0];
						if(dinosaurData.no != laboData.baseADinosaurId && dinosaurData.no != laboData.baseBDinosaurId) {
							// Example: capacity 4 with 6 valid numbers. The first two status-2
							// entries found are dropped, bringing the count to 4, and any further
							// ones are reset to status 1.
							if(iNumDragon > cMaster.dinosaurCapacity) {
									removeDinosaur.Add(dinosaurData); 
									iNumDragon --;
							} else {
								dinosaurData.status = 1;
							}
						}
					}
				}

				// Called between the passes so the second foreach runs over a list that already
				// has the first pass's removals applied.
				RemoveBugDinosaur(ref removeDinosaur);

				foreach(System.DateTime t in cData.dinosaurNo) {
					if(t.ToBinary() == 0) continue;
					DinosaurData dinosaurData = DApiReceiverData.dinosaurDatas.Find(delegate(DinosaurData dino) { return dino.no == t; });
					if(iNumDragon > cMaster.dinosaurCapacity) {
						removeDinosaur.Add(dinosaurData); 
						iNumDragon --;
						// Stops as soon as the count is back within capacity, so only the first
						// surplus entries in list order are dropped.
						if(iNumDragon <= cMaster.dinosaurCapacity) break;
					}
				}

				RemoveBugDinosaur(ref removeDinosaur);
			}
			
			// The count is redone from the cleaned list. Every nonzero number counts, but only
			// status-1 dinosaurs are spawned, so slots for other statuses stay null.
			iNumDragon = 0;
			foreach(System.DateTime i in cData.dinosaurNo) {
				if(i.ToBinary() == 0) continue;
				DinosaurData dinosaurData = DApiReceiverData.dinosaurDatas.Find(delegate(DinosaurData dino) { return dino.no == i; });
				iNumDragon ++;
				if(dinosaurData.status == 1) {
					Dinosaur dinosaur = Dinosaur.MakeDinosaur(dinosaurData);
					// Slots are filled by running count (count - 1). The trimming above keeps this
					// index below cDinosaur.Length.
					cDinosaur[iNumDragon-1] = dinosaur;
					cDinosaur[iNumDragon-1].gameObject.transform.parent = traGraphicsRoot;
					cDinosaur[iNumDragon-1].gameObject.transform.localScale = Dinosaur.CheckGenerationSize(cDinosaur[iNumDragon-1].cData);
					cDinosaur[iNumDragon-1].gameObject.transform.localRotation = Quaternion.Euler(30,0,0);
					cDinosaur[iNumDragon-1].gameObject.AddComponent<DinosaurLineMove>();
					MoveLineRoot map = traGraphicsRoot.GetComponentInChildren<MoveLineRoot>();
					map.SetLine(ref cDinosaur[iNumDragon-1]);
					GameObjectList.dinosaur.Add(dinosaur.gameObject);
				}
			}
			
			// Production must be known before CalcRestartCoin runs, because AddCoin multiplies
			// fProduction by the elapsed time.
			MCalcCoinProduction();
			
			// コインをとる
			StartCoroutine(CalcRestartCoin());
	
        } else {
			cData.dinosaurNo = new List<System.DateTime>();
    	}
    }
	
	/// <summary>
	/// Each enable refreshes the icons and, inside SetIcons, adds the coins earned while the object
	/// was disabled.
	/// </summary>
	protected virtual void OnEnable() {
		StartCoroutine(SetIcons());
		FlashIfActive();
	}
	
	private IEnumerator SetIcons() {
		// Waits one frame before touching the icons and coins, then sets each icon from the build
		// or upgrade state.
		yield return 0;

		goAllowObject.active = false;
		goMoneyObject.active = false;
		goExpObject.active = false;
		
		if(cData.status == 1) {
			float	remainingTime = (float)(DinoDateTime.GetDinosaurPstTime()-(System.DateTime)cData.buildBeginDateTime).TotalSeconds;
			if(remainingTime >= cMaster.buildTime) {
				goExpObject.active = true;
				goBarObject.SetActive(false);
			} else {
				goExpObject.active = false;
				goBarObject.SetActive(true);
			}
			
		} else if(cData.status == 3) {
			float	remainingTime = (float)(DinoDateTime.GetDinosaurPstTime()-(System.DateTime)cData.buildBeginDateTime).TotalSeconds;
			if(remainingTime >= DApiReceiverData.masterHabitatLists[cMaster.upgradeId-1].buildTime) {
				goExpObject.active = true;
				goBarObject.SetActive(false);
			} else {
				goExpObject.active = false;
				goBarObject.SetActive(true);
			}
		} else {
			goExpObject.active = false;
			goBarObject.SetActive(false);
		}
		
		// Credits the seconds since OnDisable. For example, 30 s away at 2 coins/s adds 60, capped
		// at capacity by AddCoin.
		if(backgroundTime.ToBinary() != 0) {
			AddCoin((float)(DinoDateTime.GetDinosaurPstTime()-backgroundTime).TotalSeconds);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Records the disable time that SetIcons uses to credit offline earnings on the next enable.
	/// </summary>
	void OnDisable() {
		backgroundTime = DinoDateTime.GetDinosaurPstTime();
	}
	
	
	/// <summary>
	/// Runs only on resume (pause == false); CalcRestartCoin waits for the server time flag before
	/// crediting.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause == false){
			StartCoroutine(CalcRestartCoin());
		}
	}
	
    //--------------------------------------------------------------------------
    // 物件にタッチしたときのアクション
    //--------------------------------------------------------------------------
	// 恐竜の移動や孵化の時にタッチした場合のアクションをここに決めていく
	// 動かしている恐竜を受け入れられるかどうかチェックなど

    public static bool MDinosaurMoveCheck(int dinosaurID)
	{
		// boAttributeMatch means some non-building habitat, the source included, accepts this
		// attribute. boPossible means at least one other such habitat still has room.
		bool		boPossible	= false;
		bool		boAttributeMatch	= false;
		
		// Starts at the source habitat's position; a zero distance to the source marks "no target
		// chosen yet".
		Vector3		vector3		= goSelectedObject.transform.parent.localPosition;

		foreach (GameObject goHabitat in GameObjectList.habitats) {
			Habitat		habiScript	= goHabitat.GetComponentInChildren<Habitat>();
			MasterHabitat	mst			= DApiReceiverData.masterHabitatLists[habiScript.cData.masterId-1];
			
			// Habitats in their initial build (status 1) can never receive dinosaurs.
			if(habiScript.cData.status != 1) {
				if(DApiReceiverData.dinosaurMasters[dinosaurID-1].dinosaurAttributeId == mst.allowDinosaurAttributeId) {
					boAttributeMatch	= true;

					// The source habitat is skipped only after it has set boAttributeMatch, so a
					// lone matching full source still counts as a match.
					if(goSelectedObject == habiScript.gameObject) continue;

					// Every eligible habitat shows its allow icon; NyOnMouseUp later accepts taps
					// only on habitats with that icon active.
					if(habiScript.iNumDragon < mst.dinosaurCapacity) {
						habiScript.MEnableAllowObject();
						boPossible = true;
					
						// Keeps the candidate nearest to the source. The first candidate always
						// wins through the zero-distance test; after that a habitat replaces it
						// only if it is strictly closer.
						if( (vector3 - goSelectedObject.transform.parent.localPosition).magnitude > (goHabitat.transform.localPosition - goSelectedObject.transform.parent.localPosition).magnitude ||
							  (vector3 - goSelectedObject.transform.parent.localPosition).magnitude == 0 ) {
							vector3 = goHabitat.transform.localPosition;
						}
					}
				}
			}
		}

		// No habitat accepts the attribute: the buy dialog opens with flag false.
		if(boAttributeMatch == false) {
			int noAllowHabitatDinosaurAttributeId = DApiReceiverData.dinosaurMasters[dinosaurID-1].dinosaurAttributeId;
			MainGUI.GetMainGUI().SetHabitatBuyDialog(noAllowHabitatDinosaurAttributeId, false);
			return false;
		} else if(boPossible == false) {
			int noCanceledOperationDinosaurAttributeId = DApiReceiverData.dinosaurMasters[dinosaurID-1].dinosaurAttributeId;
			MainGUI.GetMainGUI().SetHabitatBuyDialog(noCanceledOperationDinosaurAttributeId, true);
			return false;
		}
		
		// 移動先の決定
		goSelectedObject.GetComponent<ObjectCollider>().StartCoroutine(FocusOnVector3(vector3));
		
		return true;
	}
	
	
	// ケージの移動できました表示を消去する
	public static void MDisableMoveAllowAll() {
		foreach (GameObject goHabitat in GameObjectList.habitats) {
			Habitat habi = goHabitat.GetComponentInChildren<Habitat>();
			habi.MDisableAllowObject();
		}
	}

	/// <summary>
	/// Only STATE_SELECTED is handled. Once a build or upgrade time has elapsed, a tap completes
	/// it; otherwise a tap collects coins when at least a third of capacity is stored, and selects
	/// the habitat if not.
	/// </summary>
	public override void MSetStatus(State state)
	{
        switch(state){
            case State.STATE_SELECTED:
				if(cData.status == 1) {
					float duration = (float)(DinoDateTime.GetDinosaurPstTime()-(System.DateTime)cData.buildBeginDateTime).TotalSeconds;
					if(duration >= cMaster.buildTime) {
						FinishBuilding();
					} else if (CheckTutorial()) MSelectObject();

				} else if (cData.status == 3) {
					float duration = (float)(DinoDateTime.GetDinosaurPstTime()-(System.DateTime)cData.buildBeginDateTime).TotalSeconds;
					if(duration >= DApiReceiverData.masterHabitatLists[cMaster.upgradeId-1].buildTime) {
						FinishBuilding();
					} else if(cData.savingCoin >= (GetCapacityIncludeBoost(cMaster) / 3f)) {
						MCollect();
						goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
					} else {
						MSelectObject();
					}
					
				} else {
					if(cData.savingCoin >= (GetCapacityIncludeBoost(cMaster) / 3f)) {
						MCollect();
						goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
					} else {
						if (CheckTutorial()) MSelectObject();
					}
				}
				// Runs for every selection branch, after the collect or select has happened.
				goStageDirector.SendMessage("StopStageDirector");	
                break;
        }
	}

	//--------------------------------------------------------------------------
	// ビルド中の状態管理
	//--------------------------------------------------------------------------
    protected virtual void FixedUpdate()
    {
		// During the initial build no coins accrue; each step either finishes the bar or advances
		// progress.
		if(cData.status == 1) {
			float	remainingTime = (float)(DinoDateTime.GetDinosaurPstTime()-(System.DateTime)cData.buildBeginDateTime).TotalSeconds;
			if(remainingTime >= cMaster.buildTime) {
				if(goExpObject.active == false) {
					goExpObject.SetActive(true);
				}
				if(goBarObject.active) {
					cProgressBar._finishProgress = 0;
					goBarObject.SetActive(false);
					// The build-done notification is cancelled only once, at the moment the bar is
					// turned off.
					NotificationSetting.CancelLocalNotification((System.DateTime)cData.buildBeginDateTime);
				}
				
			} else {
				float	fRateBuilt = remainingTime/cMaster.buildTime;
				cProgressBar._finishProgress = fRateBuilt;
				// The construction graphics switch from stage 1 to stage 2 once, when progress
				// passes half.
				if(fRateBuilt > 0.5f && eBuildingStage == BuildingStage.STATE_1ST) {
					eBuildingStage = BuildingStage.STATE_2ND;
					BuildingGraphics(cMaster.squareSize);
				}
			}
		} else {
			// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so this adds
			// exactly fProduction per simulated second.
			AddCoin(Time.deltaTime);
			// The money icon stays hidden while the completion icon is shown, so completing the
			// build has priority over collecting.
			if(goExpObject.active == false && goMoneyObject.active == false && (cData.savingCoin >= GetCapacityIncludeBoost(cMaster) / 3f) ) {
				goMoneyObject.active = true;
			}
			
			// An upgrading habitat keeps earning coins, and its bar tracks the target master's
			// buildTime.
			if(cData.status == 3) {
				float	remainingTime = (float)(DinoDateTime.GetDinosaurPstTime()-(System.DateTime)cData.buildBeginDateTime).TotalSeconds;
				if(remainingTime >= DApiReceiverData.masterHabitatLists[cMaster.upgradeId-1].buildTime) {
					if(goExpObject.active == false) {
						goExpObject.active = true;
						if(goMoneyObject.active) goMoneyObject.active = false;
					}
					if(goBarObject.active) {
						cProgressBar._finishProgress = 0;
						goBarObject.SetActive(false);
					}
				} else {
					float	fRateBuilt = remainingTime/(float)DApiReceiverData.masterHabitatLists[cMaster.upgradeId-1].buildTime;
					cProgressBar._finishProgress = fRateBuilt;
				}
			}
		}
	}
	
	protected override void NyOnMouseUp()
	{
		// Drags, move/shop modes and path editing swallow the tap entirely.
		if(boIsDragged == false && 
		   eState != State.STATE_MOVE && 
		   eState != State.STATE_SHOP &&
		   StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT) {
		    if (goSelectedObject != gameObject) {
		        if (goSelectedObject != null) {
		            if ((goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE &&
		                goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_SHOP &&
		                goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE_DINOSAUR &&
						StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT)) {
					MSetStatus(State.STATE_SELECTED);
		            } else if (goSelectedObject.GetComponent<ObjectCollider>().eState == State.STATE_MOVE_DINOSAUR &&
									goAllowObject.active) {
						// While another habitat is moving a dinosaur, a tap on a habitat showing
						// the allow icon hands the dinosaur here.
						goSelectedObject.GetComponent<ObjectCollider>().MPassDragon(gameObject);
					}
				} else {
					MSetStatus(State.STATE_SELECTED);
				}
			} else {
				// A tap on the already selected habitat reselects it unless that habitat is itself
				// moving a dinosaur.
				if(eState != State.STATE_MOVE_DINOSAUR)	MSetStatus(State.STATE_SELECTED);
			}
		}
		// Reset on every release so the next tap is not mistaken for a drag.
		boIsDragged = false;
	}

	//********************************************************************
	//		恐竜の売りに出す
	//********************************************************************
	public void MSellDragon(ref Dinosaur dino)
    {
		// The dinosaur is removed from this habitat, the global data list and the object list
		// before the object is destroyed.
		cData.dinosaurNo.Remove(dino.cData.no);
		DApiReceiverData.dinosaurDatas.Remove(dino.cData);
		GameObjectList.dinosaur.Remove(dino.gameObject);
		
		// お金増やす
		DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] += (dino.cMaster.coinsToBuy / 2);
		// The refund is half of coinsToBuy and is credited to the current era's coin slot; for
		// example, 101 refunds 50 if the value is an integer.
		MakeSplash(RewardType.TYPE_COIN, dino.cMaster.coinsToBuy / 2);
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_SELL_DINOSAUR_ATTRIBUTE, dino.cMaster.dinosaurAttributeId);
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_SELL_DINOSAUR_INDIVIDUAL, dino.cMaster.id);

		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_SELL_DINOSAUR_ATTRIBUTE, dino.cMaster.dinosaurAttributeId, 1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_SELL_DINOSAUR_INDIVIDUAL, dino.cMaster.id, 1);
		//effectMeasur
		EffectMeasureManager.AddDinosaurData(dino.cMaster.id, Dinosaur.CalcDinosaurLv(dino.cData.exp));
		GameObject tmpObject = dino.gameObject;

		// Only the first slot holding this dinosaur is cleared, leaving it free for MSetDragon.
		for(int i = 0; i < cDinosaur.Length; i++) {
			if(cDinosaur[i] && cDinosaur[i] == dino) {
				cDinosaur[i] = null;
				break;
			}
		}
		
		Destroy(tmpObject);
		
		// The count is kept in step with the cleared slot, so the capacity checks in
		// MDinosaurMoveCheck see the free space.
		iNumDragon --;
		
		MCalcCoinProduction();
		MSleepObject();
    }
	
	//********************************************************************
	//		生産コインを再計算する
	//********************************************************************
	public void MCalcCoinProduction()
	{
		// Rebuilt from scratch on every call, so it must be called after any slot change or level
		// change.
		fProduction = 0;

		if(cDinosaur.Length > 0) {
			for(int i = 0; i < cDinosaur.Length; i++) {
				// Only status-1 dinosaurs earn. rateMinites is indexed by level - 1, so level 1
				// reads element 0.
				if(cDinosaur[i] != null  && cDinosaur[i].cData.status == 1) fProduction += cDinosaur[i].cMaster.rateMinites[cDinosaur[i].GetLevel()-1];
			}
		}

		// Converts per-minute to per-second; for example, rates of 30 and 90 per minute give 120 /
		// 60 = 2 coins/s.
		fProduction /= 60;
	}

	//********************************************************************
	//		物件を別の場所に移動した事を伝える
	//********************************************************************
    public override void MPassDragon(GameObject dragonReceiver)
    {
		// iMoveDragonNum must have been set by MStartMoveDinosaur. The number is removed before
		// the base class hands the dinosaur on.
		Dinosaur movingDinosaur = cDinosaur[iMoveDragonNum];
		cData.dinosaurNo.Remove(movingDinosaur.cData.no);
		base.MPassDragon(dragonReceiver);
		MCalcCoinProduction();
    }

	//********************************************************************
	//		卵を孵化する
	//********************************************************************
	public void MHatchDinosaur(int dinosaurId) {
		// The current time doubles as the new dinosaur's unique number; every other lookup
		// compares dino.no against these DateTimes.
		DinosaurData newDraData = new DinosaurData();
		newDraData.no = DinoDateTime.GetDinosaurPstTime();
		newDraData.dinosaurMasId = dinosaurId;
		newDraData.exp = 0;
		newDraData.status = 1;
		// habitatNo 0 marks a fresh hatch, which makes MSetDragon award hatchingXP and run the
		// collect-all-attribute check.
		newDraData.habitatNo = 0;
		newDraData.dinosaur_name = DApiReceiverData.masterDinosaurNameLists[Random.Range(0, DApiReceiverData.masterDinosaurNameLists.Length)].name;
		DApiReceiverData.dinosaurDatas.Add(newDraData);
		
		Dinosaur newDino = Dinosaur.MakeDinosaur(newDraData);
		newDino.gameObject.AddComponent<DinosaurLineMove>();
		GameObjectList.dinosaur.Add(newDino.gameObject);

		// 音
		SoundManager.PlaySE(SoundManager.SE_TYPE.HATCH_HABITAT, false, 1.0f);
		
		// Placement, rewards and production update all happen inside MSetDragon; the allow icons
		// are cleared afterwards.
		MSetDragon(newDino.gameObject);
		MDisableMoveAllowAll();
	}

	//********************************************************************
	//		恐竜を他の場所から移動させてきた処理
	//********************************************************************
	public override void MSetDragon(GameObject goDragon)
	{
		// Uses the first null slot. If there is none, nothing is placed, but the full-habitat
		// check and the production update still run.
		for(int i = 0; i < cDinosaur.Length; i++) {
			if(cDinosaur[i] == null) {
				cDinosaur[i] = goDragon.GetComponent<Dinosaur>();
				// A dinosaur whose habitatNo already equals this habitat is only reparented;
				// rewards and list changes apply only to arrivals from elsewhere.
				if(cDinosaur[i].cData.habitatNo != cData.no) {
					if(cDinosaur[i].cData.habitatNo == 0) {
						DApiReceiverData.playerData.totalExp += cDinosaur[i].cMaster.hatchingXP;
						MakeSplash(RewardType.TYPE_EXP, cDinosaur[i].cMaster.hatchingXP);
						
						// Counts every owned dinosaur per attribute, not just the ones in this
						// habitat.
						int[] attributeCount = new int[DApiReceiverData.masterDinosaurAttributes.Length];
						// カウントする
						foreach (DinosaurData dinoData in DApiReceiverData.dinosaurDatas) {
							MasterDinosaur dinoMaster = DApiReceiverData.dinosaurMasters[dinoData.dinosaurMasId - 1];
							attributeCount[dinoMaster.dinosaurAttributeId - 1]++;
						}
						// 降順にソートする
						System.Array.Sort(attributeCount);
						System.Array.Reverse(attributeCount);
						bool isComplete = true;
						// ゼロのやつがあったらcompleteしない
						for (int i2 = 0, attibuteCount = NUM_OF_ERA_ATTRIBUTE[DApiReceiverData.playerData.nowEraId - 1]; i2 < attibuteCount; i2++) {
							if (attributeCount[i2] <= 0) isComplete = false;
						}
						if (isComplete) { 
							// The goal receives the largest single attribute count,
							// attributeCount[0] after the sort.
							GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.COLLECT_ALL_ATTRIBUTE_DINOSAUR, 0, attributeCount[0]);
							UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.COLLECT_ALL_ATTRIBUTE_DINOSAUR, 0, 1);
						}
					}
					
					cDinosaur[i].cData.habitatNo = cData.no;
					cData.dinosaurNo.Add(cDinosaur[i].cData.no);
					iNumDragon++;
					
					// isEmpty is true when the habitat is not exactly full; the diversity check
					// below runs only when the count reaches capacity.
					bool isEmpty = (cMaster.dinosaurCapacity != iNumDragon);
					DebugPlayMode.Log("Habitat empty = " + isEmpty);
					if (!isEmpty) {
						
						bool isSameDinosaur = false;
						
						// Pairwise scan over the slots; any two non-null dinosaurs with the same
						// master id mean the habitat is not all-different.
						for (int id = 0; id < cDinosaur.Length; ++id){
							for (int nextId = id + 1; nextId < cDinosaur.Length; ++nextId){
								if (cDinosaur[id] != null && cDinosaur[nextId] != null && cDinosaur[id].cMaster.id == cDinosaur[nextId].cMaster.id){
									isSameDinosaur = true;
									break;
								}
							}
							if (isSameDinosaur){
								break;	
							}
						}
						
						if ( !isSameDinosaur ) {
							DebugPlayMode.Log("report");
							GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.COLLECT_DIFFERENT_DINOSAUR_A_HABITAT, cMaster.id, 1);
							UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.COLLECT_DIFFERENT_DINOSAUR_A_HABITAT, cMaster.id, 1);
						}		
					}

				}

                // The dinosaur is placed under the graphics root and handed to the MoveLineRoot,
                // which must exist somewhere below that root.
                goDragon.transform.parent = traGraphicsRoot;
				goDragon.transform.localScale = Dinosaur.CheckGenerationSize(cDinosaur[i].cData);
				goDragon.transform.localRotation = Quaternion.Euler(30,0,0);
				MoveLineRoot map = traGraphicsRoot.GetComponentInChildren<MoveLineRoot>();
				Dinosaur dino = goDragon.GetComponent<Dinosaur>();
				map.SetLine(ref dino);
				break;
			}
		}

		// Fires only when every slot is filled and all share a master id, so cDinosaur[0] is
		// non-null here.
		if(CheckFullSameDinosaur(cDinosaur)) {
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.FILL_A_HABITAT_WITH_SAME_DINOSAURS_HABITAT, cMaster.id);
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.FILL_A_HABITAT_WITH_SAME_DINOSAURS_INDIVIDUAL, cDinosaur[0].cMaster.id);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.FILL_A_HABITAT_WITH_SAME_DINOSAURS_HABITAT, cMaster.id, 1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.FILL_A_HABITAT_WITH_SAME_DINOSAURS_INDIVIDUAL, cDinosaur[0].cMaster.id, 1);
		}
		
		MCalcCoinProduction();
		MSelectObject();
	}
	
	//********************************************************************
	//		こやしを集める
	//********************************************************************
	public void MCollect()
	{        
        // With no selection this habitat acts as the selection, so the mode check below always has
        // an object to test.
        if (goSelectedObject == null) {
            goSelectedObject = gameObject;
        }

        if (goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE &&
            goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_SHOP &&
		    goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE_DINOSAUR &&
			StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT) {
		
			// Zero stored coins does nothing: no splash, no goals.
			if(cData.savingCoin > 0) {
				MakeSplash(RewardType.TYPE_COIN, cData.savingCoin);
				//stage mode
				GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_HABITAT_COLLECT);
				UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_HABITAT_COLLECT, 0, 1);
				// The exact-full goal uses equality with the boosted capacity, which AddCoin
				// clamps to.
				if (cData.savingCoin == GetCapacityIncludeBoost(cMaster)) {
					GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_COLLECT_FULL_COIN_FROM_HABITAT);
					UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_COLLECT_FULL_COIN_FROM_HABITAT, 0, 1);
				}
				long coinHabitat64 = (long) cData.savingCoin;
				GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.COLLECT_JUST_COIN_FROM_HABITAT, 0, coinHabitat64);
				coinHabitat64 = (long) cData.savingCoin;
				UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.COLLECT_JUST_COIN_FROM_HABITAT, 0, coinHabitat64);
				GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_COLLECT_COIN_FROM_ATTRIBUTE_HABITAT, cMaster.allowDinosaurAttributeId, (long) cData.savingCoin);
				UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_COLLECT_COIN_FROM_ATTRIBUTE_HABITAT, cMaster.allowDinosaurAttributeId, (long) cData.savingCoin);
				
				// The payout goes to the current era's coin slot; both the int and the float store
				// are zeroed so AddCoin restarts from 0.
				DApiReceiverData.playerData.statusInfo.coins [DApiReceiverData.playerData.nowEraId - 1] += cData.savingCoin;
				cData.savingCoin = 0;
				fSavingCoins = 0;
				goMoneyObject.active = false;
				
				// Coin-collect tutorial steps show their follow-up dialog only after a successful
				// collect.
				if (TutorialController.InTutorialNow()){
					if (TutorialController.GetCurrentTutorialEvent() == (int) TutorialController.TutorialEvent.EVENT_COLLECT_COINS){
						MDisableAllowObject();
						
						string[] warming = new string[]{
							TutorialController.GetTutorialWard(TutorialController.TutorialEvent.EVENT_COLLECT_COINS, 1)
						};
						MainGUI.GetMainGUI().SetTutorialDialog(warming);
					}
					if (TutorialController.GetCurrentTutorialEvent() == (int) TutorialController.TutorialEvent.VER3_2_2_EVENT_COLLECT_COIN){
						MDisableAllowObject();
						
						string[] warming = new string[]{
							TutorialController.GetTutorialWard(TutorialController.TutorialEvent.VER3_2_2_EVENT_COLLECT_COIN, 1)
						};
						MainGUI.GetMainGUI().SetTutorialDialog(warming);
					}
				}
			}
		}
	}

	//********************************************************************
	//		恐竜を他の場所へ引っ越しさせる処理
	//********************************************************************
    public void MStartMoveDinosaur(Dinosaur dinosaur)
    {
		// Records the dinosaur's slot index for MPassDragon to use later.
		for(int i = 0; i < cDinosaur.Length; i++) {
			if(cDinosaur[i] == null) continue;
			if(cDinosaur[i] == dinosaur) {
				iMoveDragonNum = i;
				break;
			}
		}

		// On success the habitat enters move mode and the GUI waits for a target habitat;
		// otherwise it just goes back to sleep.
		if(MDinosaurMoveCheck(cDinosaur[iMoveDragonNum].cMaster.id)) {
			eState = State.STATE_MOVE_DINOSAUR;	
			MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectHabitatObject(this));
		} else {
			MSleepObject();
		}
    }

	//********************************************************************
	//		ケージを売る処理
	//********************************************************************
	public void MSellObject()
    {
		// Refunds half the purchase coins to the current era, then removes the habitat's data and
		// objects.
		MakeSplash(RewardType.TYPE_COIN, cMaster.coinsToBuy / 2);
		DApiReceiverData.habitatDataLists.Remove(cData);
		GameObjectList.habitats.Remove(this.gameObject.transform.parent.gameObject);
        Destroy(transform.parent.gameObject);
        
		// お金増やす
        DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] += (cMaster.coinsToBuy / 2);

		//=============================================================================
		// 実質選択してるオブジェクトを削除する
		goSelectedObject = null;
		// The selection is cleared and the map is selected so no code keeps using the destroyed
		// habitat.
		StageDirectorWithServer.MSelectedObject("map");
		// パス編集中のマッピングをリセットする
		MappingObject(transform, MapData.ObjectType.NONE);
    }
    
	// ケージの移動できました表示
	public void MEnableAllowObject() {
		goAllowObject.active = true;
	}
	
	// ケージの移動できました表示を消去する
	public void MDisableAllowObject() {
		goAllowObject.active = false;
	}
    
	//********************************************************************
	//		物件の会計が終わったことを伝える
	//********************************************************************
	public override void MDoneShopping()
    {
		DeleteMovePlane();

		// The placed position is saved on the parent and the build clock starts now.
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;
		cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		
		// Assigns max existing no + 1, or 1 when there are none; for example, existing numbers 1,
		// 4, 2 give 5.
		cData.no = 1;
		if(DApiReceiverData.habitatDataLists.Count != 0) {
			foreach (HabitatData habi in DApiReceiverData.habitatDataLists) {
				if( cData.no < habi.no ) cData.no = habi.no;
			}
			cData.no ++;
		}
		DApiReceiverData.habitatDataLists.Add(cData);
		GameObjectList.habitats.Add(this.transform.parent.gameObject);

		// A nonzero buildTime starts construction as status 1: it swaps in the building graphics,
		// shows the bar, charges the player and schedules the done notification.
		if(cMaster.buildTime !=0) {
			cData.status = 1;
			
			Destroy(traGraphicsRoot.Find("graphics").gameObject);
			eBuildingStage = BuildingStage.STATE_1ST;
			BuildingGraphics(cMaster.squareSize);
			SetProgressBarSize(cMaster.squareSize);
			goBarObject.SetActive(true);
			
			// A zero jewel price means the coin price is charged; otherwise jewels are charged.
			if(cMaster.jewelsToBuy == 0) {
				DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] -= cMaster.coinsToBuy;
			} else {
				DApiReceiverData.playerData.statusInfo.jewels -= cMaster.jewelsToBuy;
			}
				NotificationSetting.SetLocalNotification(NotificationSetting.NOTIFICATION_TYPE.HABITAT,
			                                         cMaster.buildTime,
			                                         (System.DateTime)cData.buildBeginDateTime,
			                                         cMaster.id);
													 
		}
		
		// The spend is logged under era id 1 for coin purchases and era id 2 for jewel purchases.
		if(cMaster.jewelsToBuy == 0) {
			EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.HABITATS, EnumEffectMeasureCategory2.BUY, EnumMasterDataParam.ERA_ID_1, cMaster.id, (int)cMaster.coinsToBuy);
		} else {
			EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.HABITATS, EnumEffectMeasureCategory2.BUY, EnumMasterDataParam.ERA_ID_2, cMaster.id, (int)cMaster.jewelsToBuy);
		}
		
		// The slot array is sized from the bought master; MSetDragon fills it.
		cDinosaur = new Dinosaur[cMaster.dinosaurCapacity];
		MSelectObject();		
		DestroyPath();
		
		// パス編集中のマッピングをリセットする
		MappingObject(transform, MapData.ObjectType.HABITAT);
		
		// 音
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1.0f);
    }

	//********************************************************************
	//		移動が終了して確定した時に通知を受ける
	//********************************************************************
	public override void MDoneMove()
	{
		// StartUpgrade clears bUpgradeMove and calls MDoneMove again, so the second pass lands in
		// DoneMove.
		if(bUpgradeMove == true) {
			StartUpgrade();
		} else {
			DoneMove();
		}
	}
	
	//********************************************************************
	//		移動がキャンセルされた時に通知を受ける
	//********************************************************************
	public override void MCancelMove()
	{
		// CancelUpgrade clears the flag before calling MCancelMove, so the recursion ends in the
		// base class.
		if(bUpgradeMove == true) {
			CancelUpgrade();
		} else {
			base.MCancelMove();
		}
	}
	
	//********************************************************************
	//		建設物を完成させる処理
	//********************************************************************
	public void FinishBuilding() {
        // Shares MCollect's guard: completion is refused while any object is moving, shopping,
        // moving a dinosaur or editing paths.
        if (goSelectedObject == null) {
            goSelectedObject = gameObject;
        }

        if (goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE &&
            goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_SHOP &&
			goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE_DINOSAUR &&
			StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT) {
			// Finishing an upgrade switches to the upgraded master, so the exp and goals below use
			// the new habitat.
			if(cData.status == 3) {
				cData.masterId = cMaster.upgradeId;
				cMaster = DApiReceiverData.masterHabitatLists[cData.masterId-1];
				
				// Status-1 dinosaurs are detached before the old graphics are destroyed; they get
				// lines again from the new model below.
				foreach (Dinosaur dino in cDinosaur) {
					if( dino != null ) {
						if(dino.cData.status == 1) {
							dino.transform.parent = null;
						}
					}
				}

				// Array.Resize keeps the existing entries and pads with nulls when the new
				// capacity is larger.
				System.Array.Resize(ref cDinosaur, cMaster.dinosaurCapacity);
			}
			
			DApiReceiverData.playerData.totalExp += cMaster.exp;
			MakeSplash(RewardType.TYPE_EXP, cMaster.exp);
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUILD_A_SPECIFIC_HABITAT, cMaster.id);
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUILD_HABITAT, cMaster.allowDinosaurAttributeId);

			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_BUILD_HABITAT, cMaster.allowDinosaurAttributeId, 1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_BUILD_A_SPECIFIC_HABITAT, cMaster.id, 1);
			
			// Status 2 marks a finished habitat; FixedUpdate then only accrues coins for it.
			cData.status = 2;
			Destroy(traGraphicsRoot.Find("graphics").gameObject);
			
			// The new model is loaded from the master's prefab path and named "graphics", so later
			// Find("graphics") calls locate it.
			GameObject resultant = Instantiate(Resources.Load(cMaster.prefabPath)) as GameObject;

			resultant.name = "graphics";
			resultant.transform.parent = traGraphicsRoot;
			resultant.transform.localPosition = new Vector3(0, 0, 0);
			resultant.transform.localScale = new Vector3(1, 1 ,1);
			MoveLineRoot maker = resultant.GetComponent<MoveLineRoot>();
			// Every status-1 dinosaur is re-registered with the new model's MoveLineRoot.
			for(int i = 0; i < cDinosaur.Length; i++) {
				if(cDinosaur[i] != null && cDinosaur[i].cData.status == 1) {
					maker.SetLine(ref cDinosaur[i]);
				}
			}

			goExpObject.active = false;
			goBarObject.SetActive(false);

			NotificationSetting.CancelLocalNotification((System.DateTime)cData.buildBeginDateTime);
			
			MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectHabitatObject(this));
			
			FinishBuildingTutorial();
		}
	}
	
	public void SetProgressBarSize(int mathSize) {
		// The bar is 200/3 units wide per square; for example, size 3 gives 200 by 44 and an x
		// offset of -100 (half the width) to center it.
		cProgressBar.Init(new Vector2(mathSize*200f/3f, 44), 0,DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
		Vector3 newPos = new Vector3(-(float)mathSize*200f/6f, goBarObject.transform.localPosition.y, goBarObject.transform.localPosition.z);
		goBarObject.transform.localPosition = newPos;
	}
	//=============================================================================

	
	//============================================================
	// GameProcedure.OnApplicationPauseが呼ばれるには2 ～ 240ms かかるので
	// データを取得する必要がでてくるため、それのケアをおこなう
	//============================================================
	private IEnumerator CalcRestartCoin()
	{
		// データを取得し終わるまで待つ
		while(DinoDateTime.getFlag == false) {
			// Polls once per frame until DinoDateTime.getFlag is set, so the delta is read only
			// after the time data exists.
			yield return 0;
		}
		// Credits the era's restart delta in seconds through the same capped path as frame
		// accrual.
		AddCoin(DinoDateTime.GetDeltaRestartTime(DApiReceiverData.playerData.nowEraId));
		yield break;
	}

	private void AddCoin(float deltaTime)
	{
		// Coins grow linearly with elapsed seconds and are clamped to the boosted capacity; for
		// example, 880 + 2 × 30 = 940 is capped to 900.
		fSavingCoins += fProduction * deltaTime;
		if(fSavingCoins > GetCapacityIncludeBoost(cMaster)) fSavingCoins = GetCapacityIncludeBoost(cMaster);
		cData.savingCoin = (int)fSavingCoins;
	}
	
	/// <summary>
	/// Ends an ordinary move: reselects the habitat, saves the new position, rebuilds paths and
	/// marks the map cell as a habitat.
	/// </summary>
	private void DoneMove()
	{
		MSelectObject();
		DeleteMovePlane();

		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;

		DestroyPath();
		// パス編集中のマッピングをリセットする
		MappingObject(transform, MapData.ObjectType.HABITAT);
		
		// 音
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1.0f);
	}
	
	//********************************************************************
	//		新しいケージになるように変化させる
	//********************************************************************
	private void Upgrade()
	{
		// Previews the upgrade in place: scales to the target size, starts a move so the player
		// can confirm placement, and sets bUpgradeMove.
		int mathSize = (DApiReceiverData.masterHabitatLists[cMaster.upgradeId-1]).squareSize;
		
		foreach (Dinosaur dino in cDinosaur) {
			if( dino != null ) {
				if(dino.cData.status == 1) {
					dino.transform.parent = null;
				}
			}
		}

		// MMoveObject is called before bUpgradeMove is set, so any move callbacks it triggers
		// still take the plain path.
		MMoveObject(false);

		// 建設中はとりあえず一番小さいサイズに見えるように
		transform.localScale = new Vector3(mathSize, 0.1f, mathSize);
		// Same ratio as in Init's status-3 branch, so the preview looks like a reload mid-upgrade.
		float rate = (float)mathSize/cMaster.squareSize;
		traGraphicsRoot.Find("graphics").localScale = new Vector3(rate, rate, rate);
		
		// 他のケージとぶつかってないかチェックする
		boNoTouchOther = PositionCanPlace();

		MakeMovePlane();
		// From here on, MDoneMove confirms the upgrade and MCancelMove reverts it.
		bUpgradeMove = true;
		
		MoveLineRoot map = traGraphicsRoot.Find("graphics").GetComponent<MoveLineRoot>();
		for(int i = 0; i < cDinosaur.Length; i++) {
			if(cDinosaur[i] != null && cDinosaur[i].cData.status == 1) {
				map.SetLine(ref cDinosaur[i]);
			}
		}
		
		MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectHabitatObject(this));
	}

	/// <summary>
	/// Confirms the upgrade: sets status 3, restarts the clock, charges the target master's price
	/// and schedules the notification under the target's id.
	/// </summary>
	private void StartUpgrade()
	{
		MasterHabitat	upgradeMath = DApiReceiverData.masterHabitatLists[cMaster.upgradeId-1];

		cData.status = 3;
		cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		
		SetProgressBarSize(upgradeMath.squareSize);
		goBarObject.SetActive(true);
				
		// Cleared before MDoneMove so the call at the end runs DoneMove instead of re-entering
		// StartUpgrade.
		bUpgradeMove = false;
		
		if(upgradeMath.jewelsToBuy == 0) {
			int coins1 = upgradeMath.coinsToBuy;
			DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] -= coins1;
			EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.HABITATS, EnumEffectMeasureCategory2.UPGRADE, EnumMasterDataParam.ERA_ID_1, cMaster.id, coins1);
		} else {
			int jewels = upgradeMath.jewelsToBuy;
			DApiReceiverData.playerData.statusInfo.jewels -= jewels;
			EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.HABITATS, EnumEffectMeasureCategory2.UPGRADE, EnumMasterDataParam.ERA_ID_2, cMaster.id, jewels);
		}
		
		NotificationSetting.SetLocalNotification(NotificationSetting.NOTIFICATION_TYPE.HABITAT,
			                                         DApiReceiverData.masterHabitatLists[cMaster.upgradeId-1].buildTime,
			                                         (System.DateTime)cData.buildBeginDateTime,
			                                         cMaster.upgradeId);
		
		// Saves the position and rebuilds the map mapping as for any placement.
		MDoneMove();
	}
	
	/// <summary>
	/// Reverts the preview made by Upgrade: restores the current master's size and graphics scale,
	/// then re-registers the dinosaurs.
	/// </summary>
	private void CancelUpgrade()
	{
		foreach (Dinosaur tmpDinosaur in cDinosaur) {
			if( tmpDinosaur != null ) {
				if(tmpDinosaur.cData.status == 1) {
					tmpDinosaur.transform.parent = null;
				}
			}
		}

		// マスターデータのサイズにもとす
		transform.localScale = new Vector3(cMaster.squareSize, 0.1f, cMaster.squareSize);
		// A graphics scale of 1 undoes the ratio that Upgrade applied.
		traGraphicsRoot.Find("graphics").localScale = new Vector3(1, 1, 1);
		
		// Cleared first so the MCancelMove call below goes to the base class and does not recurse.
		bUpgradeMove = false;
		
		MoveLineRoot map = traGraphicsRoot.Find("graphics").GetComponent<MoveLineRoot>();
		for(int i = 0; i < cDinosaur.Length; i++) {
			if(cDinosaur[i] != null && cDinosaur[i].cData.status == 1) {
				map.SetLine(ref cDinosaur[i]);
			}
		}
		
		MCancelMove();
	}

	/// <summary>
	/// Removes each listed dinosaur from this habitat and the global data, records it in
	/// bugRemoveDinosaurData (creating the list if needed), and empties the list so Init can reuse
	/// it for its second pass.
	/// </summary>
	private void RemoveBugDinosaur(ref List<DinosaurData> removeDinosaur) {

		foreach(DinosaurData dinosaurData in removeDinosaur) {
			cData.dinosaurNo.Remove(dinosaurData.no);
			DApiReceiverData.dinosaurDatas.Remove(dinosaurData);
			if (DApiReceiverData.playerData.bugRemoveDinosaurData == null) {
				DApiReceiverData.playerData.bugRemoveDinosaurData = new List<DinosaurData>();
			}
			DApiReceiverData.playerData.bugRemoveDinosaurData.Add(dinosaurData);
		}
		removeDinosaur.Clear();
	}

	// チュートリアル「建物のオンオフ」用判定
	private bool CheckTutorial(){
		// Returns whether a tap may select the habitat. The build-habitat tutorial steps allow it
		// and, once only, when the count is 2, move the arrow and bump the count.
		if( TutorialController.InTutorialNow() && (TutorialController.GetCurrentTutorialEvent() == (int) TutorialController.TutorialEvent.EVENT_BUILD_HABITAT
			||  TutorialController.GetCurrentTutorialEvent() == (int) TutorialController.TutorialEvent.VER3_2_2_EVENT_6)) {
			if (TutorialController.tutorialCount == 2) {
				MDisableAllowObject();
				MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.OBJECT_BUTTON_ARROW_POSITION2);
				TutorialController.tutorialCount++;
			}
			return true;
		}
		
		if (TutorialController.InTutorialNow() && TutorialController.GetCurrentTutorialEvent() == (int) TutorialController.TutorialEvent.EVENT_BUY_FOOD) {
			MDisableAllowObject();
			MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.OBJECT_BUTTON_ARROW_POSITION3);
			return true;
		}

		// In the coin tutorial a tap collects instead of selecting.
		if(TutorialController.InTutorialNow() && TutorialController.GetCurrentTutorialEvent() == (int) TutorialController.TutorialEvent.EVENT_COLLECT_COINS) {
			MCollect();
			return false;
		}

		if(TutorialController.InTutorialNow() && TutorialController.GetCurrentTutorialEvent() == (int) TutorialController.TutorialEvent.EVENT_6_5_A) {
			MDisableAllowObject();
			MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.OBJECT_BUTTON_ARROW_POSITION3);
			return true;
		}
		
		// Any other tutorial step blocks selection; outside a tutorial, selection is always
		// allowed.
		if(TutorialController.InTutorialNow()) return false;
		
		return true;
	}

	// チュートリアル「建物の建設完了」用判定
	private void FinishBuildingTutorial(){
		// Finishing the build advances the matching tutorial to its next step and hides the arrow.
		if (TutorialController.InTutorialNow() && TutorialController.GetCurrentTutorialEvent() == (int) TutorialController.TutorialEvent.EVENT_BUILD_HABITAT){
			TutorialController.SetNextTutorialEvent((int) TutorialController.TutorialEvent.EVENT_PLACE_DINOSAUR);
			MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
			if(goAllowObject.active) MDisableAllowObject();
		}
		
		if (TutorialController.GetCurrentTutorialEvent() == (int) TutorialController.TutorialEvent.VER3_2_2_EVENT_6){
			TutorialController.SetNextTutorialEvent((int) TutorialController.TutorialEvent.VER3_2_2_EVENT_7);
			MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
			if(goAllowObject.active) MDisableAllowObject();
		}
	}
	
	/// <summary>
	/// Returns false if any slot is null, and true only when every slot holds the same master id.
	/// </summary>
	private static bool CheckFullSameDinosaur(Dinosaur[] dinosaurList) {
		Dinosaur first = null;
		foreach(Dinosaur dinosaur in dinosaurList) {
			if(dinosaur == null) return false;
			if(first == null) first = dinosaur;
			else {
				if(first.cMaster.id != dinosaur.cMaster.id) return false;
			}
		}
		return true;
	}

	public static int GetCapacityIncludeBoost(MasterHabitat master) {
		int rate = Storage.GetBoostRate(master.allowDinosaurAttributeId);
		// The boost rate is a percentage applied with integer math; for example, rate 150 and
		// capacity 600 give 150 × 600 / 100 = 900.
		return rate * master.coinCapacity / 100;
	}
}
