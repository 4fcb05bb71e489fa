/*
 * Grows food on a map building over real time and pays it out on harvest. Init loads the saved
 * data and its master entry, sets the crop stage from cData.making, and, on the player's own map,
 * restores the growth time from the saved jackpot. MStartGrowingTreat starts a batch, charges
 * coins and may roll a jackpot that shortens fGrowthTime. While making is NOW_MAKE, FixedUpdate
 * calls ProgressTreats, which steps the crops through three stages and calls FinishAction once
 * elapsed time reaches fGrowthTime. Selecting the building while making is BEFORE runs
 * MHarvestFoods, which credits food and exp and resets to PRE_MAKE; SetCrops must follow each
 * change of eGrowiongState so the Crop children match it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using P31RestKit.Repositorys;
using DinosaurLib;

public class FoodHouse : ObjectCollider
{
	public  FoodHouseData cData;
	public  MasterFoodHouse cMaster;
	
	public  GameObject goHarbestAlert;
	public  GameObject goArrowAlert;
	public  GameObject goResearchAlert;
	public  GameObject goProgressBar;
	DinosaurProgressBar cProgressBar;
	/// <summary>
	/// Share of the batch already grown, recomputed each physics step while making; harvest and a
	/// new batch reset it to 0.
	/// </summary>
	float fProgress;
	
	public  Vector3[] vecCropsSpawnPoint;
	/// <summary>
	/// Crop components under the "graphics" child; Init, MDoneShopping and Upgrade refill it from
	/// the children actually found.
	/// </summary>
	Crop[] cCrops;
	
	/// <summary>
	/// Seconds one batch takes: the master buildTime, halved by HalfTime, or 30/15 from
	/// BuildTime30. Init sets it only on the player's own map while making is NOW_MAKE.
	/// </summary>
	public float fGrowthTime{ get; private set;}
	
	public int iLevel = 1;
	public GrowingStagte eGrowiongState = GrowingStagte.STATE_NONE;
	
	/// <summary>
	/// Stages in growing order; STATE_NONE means nothing is planted. Each value is passed to
	/// Crop.ChangeCrops.
	/// </summary>
	public enum GrowingStagte
	{
		STATE_1ST,
		STATE_2ND,
		STATE_3RD,
		STATE_FINISHED,
		STATE_NONE
	}
	
	protected virtual void Awake()
	{
		// きのみの木のセットアップ
		goHarbestAlert.active = false;
		goProgressBar.SetActive(false);
		cProgressBar = goProgressBar.GetComponent<DinosaurProgressBar>();
		cProgressBar.Init(0.0f, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
		// cMaster here is whatever was assigned before Awake, since Init replaces it later.
		if(cMaster.id == 3)
		{
			cCrops = new Crop[3];	
		}
		else
		{
			cCrops = new Crop[2];
		}
	}
	
	public override void Init( ref MapObjectData data )
	{
		cData = (FoodHouseData)data;
		// マスターデータ取得
		cMaster = DinosaurLib.DApiReceiverData.masterFoodHouseLists[cData.masterId - 1];
		// Runs before anything reads cData.research, because it may fill in or advance that value.
		ResearchAppend();
		GameObjectList.foodhouse.Add(transform.parent.gameObject);
		transform.parent.name = cMaster.name;
		transform.localScale = new Vector3(cMaster.squareSize, 0.1f, cMaster.squareSize);
		cCrops = traGraphicsRoot.Find("graphics").GetComponentsInChildren<Crop>();
		
		// PRE_MAKE maps to no crops and NOW_MAKE to the first stage. Any other value, BEFORE
		// included, shows finished crops.
		if(cData.making == (int)DinosaurLib.EnumMapObjectMakingProgress.PRE_MAKE)
		{
			eGrowiongState = FoodHouse.GrowingStagte.STATE_NONE;
		}
		else if(cData.making == (int)DinosaurLib.EnumMapObjectMakingProgress.NOW_MAKE)
		{ 
			// A batch loaded part-way starts at stage one; ProgressTreats then catches up one
			// stage per physics step.
			eGrowiongState = FoodHouse.GrowingStagte.STATE_1ST;
		}
		else
		{	
			eGrowiongState = FoodHouse.GrowingStagte.STATE_FINISHED;
		}
		SetCrops();
		// Called directly so the icons reflect the data just loaded.
		OnEnable();
		
		//作り中かつ自分が見ているときはジャックポット判定があった場合タイムを変える
		if(CurrentPlayer.IsPlayer())
		{
			if(cData.making == (int)DinosaurLib.EnumMapObjectMakingProgress.NOW_MAKE)
			{
				// Restores the saved jackpot with init true, so no sound, splash or goal count is
				// repeated. An unlisted jackpot value leaves fGrowthTime unchanged.
				switch(cData.jackpot)
				{
					case (int)DinosaurLib.EnumMapObjectJackpotStatus.NORMAL:
						fGrowthTime = DApiReceiverData.masterFoods[cData.foodMasId - 1].buildTime;
						break;
					case (int)DinosaurLib.EnumMapObjectJackpotStatus.HALF:
						HalfTime(true);
						break;
					case (int)DinosaurLib.EnumMapObjectJackpotStatus.TIME30:
						BuildTime30(true);
						break;
				}
			}
		}
	
	}
	
	///<summary>
	/// コライダーが有効になる毎に呼ばれる
	///</summary>
	protected virtual void OnEnable()
	{
		StartCoroutine(SetIcons());
		FlashIfActive();
	}
	private IEnumerator SetIcons()
	{
		//webviewが有効になる時にicaonがかき消されるのを防ぐため一定時間を開ける
		yield return 0;
		
		goArrowAlert.SetActive(false);
		// BEFORE means the batch is done and waiting for harvest, so only the harvest alert shows.
		// NOW_MAKE shows only the progress bar.
		if(cData.making == (int)DinosaurLib.EnumMapObjectMakingProgress.BEFORE)
		{
			goHarbestAlert.active = true;
			goProgressBar.SetActive(false);
		}
		else if(cData.making == (int)DinosaurLib.EnumMapObjectMakingProgress.NOW_MAKE)
		{
			goHarbestAlert.active = false;
			goProgressBar.SetActive(true);
		}
		else
		{
			goHarbestAlert.active = false;
			goProgressBar.SetActive(false);		
		}
		//研究可能アイコン(おいしさ２をON)
		goResearchAlert.active = (cData.status == (int)DinosaurLib.EnumMapObjectBuildingStatus.CAN_RESEARCH);
	}
	
	///<summary>
	/// 状態が変わる毎に実行
	///</summary>
	public override void MSetStatus(State state)
	{
		switch(state)
		{
		case State.STATE_SELECTED:			
			// A finished batch is harvested on tap instead of opening the action menu. The alert
			// is forced on first, and MHarvestFoods hides it.
			if(cData.making == (int)DinosaurLib.EnumMapObjectMakingProgress.BEFORE)
			{
				if(!goHarbestAlert.active)
				{
					goHarbestAlert.SetActive(true);
				}
				//食べ物獲得処理
				StartCoroutine(MHarvestFoods());
			}
			else
			{
				// A false result ends the handler here, so neither the menu opens nor
				// StopStageDirector is sent.
				if(!CheckTutorial()) { return; }
				//アクションを受け付ける
				MSelectObject();
			}			
			// Reached by both the harvest path and the selection path.
			ObjectCollider.goStageDirector.SendMessage("StopStageDirector");
			break;
			
		case State.STATE_MOVE:		
			break;
		
		default:
			break;	
		}
	}
	
	// Update
	protected virtual void FixedUpdate()
	{
		//作っている最中の場合は時間を進める
		if(cData.making == (int)DinosaurLib.EnumMapObjectMakingProgress.NOW_MAKE)
		{
			ProgressTreats();
		}
		
		//作り終わったフレーム中にハーヴェストが出ていないときに無理やり作る
		if(cData.making == (int)DinosaurLib.EnumMapObjectMakingProgress.BEFORE && !goHarbestAlert.active)
		{
			goHarbestAlert.SetActive(true);
		}
	}
	
	// 食べ物を作っていく処理
	void ProgressTreats()
	{
		// 全体の何％で進めるか計算
		float spendSeconds = fGrowthTime - (float)(DinoDateTime.GetDinosaurPstTime() - cData.makingBeginDateTime).TotalSeconds;
		
		fProgress = (fGrowthTime - spendSeconds) / fGrowthTime;
		// The bar is fed only values under 1; at completion FinishAction zeroes it.
		if (fProgress < 1.0f)
			cProgressBar._finishProgress = fProgress;
		
		// The else-if chain advances one step per call. A batch that is long overdue at load goes
		// 1ST→2ND→3RD→finished over three physics steps.
		if(eGrowiongState == GrowingStagte.STATE_1ST && fProgress > 0.33f)
		{
			eGrowiongState = GrowingStagte.STATE_2ND;
			SetCrops();
			FlashIfActive();
		}
		else if(eGrowiongState == GrowingStagte.STATE_2ND && fProgress > 0.66f)
		{
			eGrowiongState = GrowingStagte.STATE_3RD;
			SetCrops();
			FlashIfActive();
		}
		else if(fProgress >= 1.0f)
		// 出来たら
		{
			// FinishAction sets making to BEFORE, so FixedUpdate stops calling this method.
			FinishAction();
			SetCrops();
			FlashIfActive();
		}
	}
	
	private void SetCrops()
	{
		foreach(Crop crop in cCrops)
		{
			// Each crop picks its look from the current stage and food id.
			crop.ChangeCrops(eGrowiongState, cData.foodMasId);
		}
	}
	
	// 食べ物取得処理
	IEnumerator MHarvestFoods()
	{
		// With nothing selected, this building stands in as the selected object, so the state
		// check below has an object to read.
		if(goSelectedObject == null)
		{
			goSelectedObject = gameObject;
		}
			
		// 食べ物、経験値取得
		int getFood = DinosaurLib.DApiReceiverData.masterFoods[(int)(cData.foodMasId - 1)].foodQuantity;
		int getExp = DinosaurLib.DApiReceiverData.masterFoods[(int)(cData.foodMasId - 1)].exp;
		// 取得フォーマット
		if(goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE
		&& goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_SHOP
		&& goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE_DINOSAUR
		&& StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT)
		{
			goHarbestAlert.SetActive(false);
			
			// Food is kept per era; era 1 uses slot 0.
			DApiReceiverData.playerData.statusInfo.foods[(int)DApiReceiverData.playerData.nowEraId - 1] += getFood;
			DApiReceiverData.playerData.totalExp += getExp;
			
			//目標をチェック
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_MAKE_FOOD, cData.foodMasId, 1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_MAKE_FOOD, cData.foodMasId, 1);
			
			fProgress = 0;
			fGrowthTime = 0;
			cData.jackpot = (int)DinosaurLib.EnumMapObjectJackpotStatus.NORMAL;
			// Stage and making are reset before SetCrops so the crops show as empty.
			eGrowiongState = GrowingStagte.STATE_NONE;
			goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
			cData.making = (int)DinosaurLib.EnumMapObjectMakingProgress.PRE_MAKE;
			SetCrops();
			CheckTutorial();
	        SoundManager.PlaySE(SoundManager.SE_TYPE.FOOD_COLLECT, false, 1.0f);
			
			//出るメッセージはタイプype->foods->exp
			MakeSplash(ObjectCollider.RewardType.TYPE_FOODS, getFood);
			// The half-second wait shows the exp splash after the food splash instead of on top of
			// it.
			yield return new WaitForSeconds(0.5f);
			MakeSplash(ObjectCollider.RewardType.TYPE_EXP, getExp);
		}
	}
	
	// 研究所配下のアクション
	
	// コイン半分で売る
	protected void MSellObject()
	{
		// Refund is half the price by integer division: 75 coins returns 37.
		MakeSplash(ObjectCollider.RewardType.TYPE_COIN, cMaster.coinsToBuy/2);
		DApiReceiverData.foodHouseDataLists.Remove(cData);
		GameObjectList.foodhouse.Remove(transform.parent.gameObject);
		// Unity defers the actual destroy to the end of the frame, so the lines below still run on
		// this component.
		Destroy(transform.parent.gameObject);
		DApiReceiverData.playerData.statusInfo.coins[(int)DApiReceiverData.playerData.nowEraId - 1] += cMaster.coinsToBuy/2;
		goSelectedObject = null;
		StageDirectorWithServer.MSelectedObject("map");
		// ObjectType NONE clears this building's cells on the map.
		MappingObject(transform, MapData.ObjectType.NONE);
		
		// 研究可能だった場合は研究の進捗を戻す
		if(cData.status == (int)DinosaurLib.EnumMapObjectBuildingStatus.CAN_RESEARCH)
		{
			// A research that was ready but not yet run is lost with the building, so the era's
			// progress is reset.
			DApiReceiverData.playerData.researchProgress[(int)DApiReceiverData.playerData.nowEraId - 1] = 0;	
		}
	}
	
	// 食べもの作成開始
	public void MStartGrowingTreat(uint foodMasterId)
	{
		// foodMasterId is 1-based, like cData.foodMasId.
		eGrowiongState = GrowingStagte.STATE_1ST;
		
		eState = ObjectCollider.State.STATE_FOOD_GROWING;
		cData.foodMasId = (int)foodMasterId;
		cData.making = (int)DinosaurLib.EnumMapObjectMakingProgress.NOW_MAKE;
		
		fProgress = 0.0f;
		goProgressBar.SetActive(true);
		// ProgressTreats measures elapsed time from this stamp using the same clock.
		cData.makingBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		
		// The food's price is taken from the current era's coins.
		DApiReceiverData.playerData.statusInfo.coins[(int)DApiReceiverData.playerData.nowEraId - 1] -= DApiReceiverData.masterFoods[(int)(cData.foodMasId - 1)].coinsToBuy;
		EffectMeasureManager.AddUsedValueData(DinosaurLib.EnumEffectMeasureCategory1.FOODS,DinosaurLib.EnumEffectMeasureCategory2.MAKE,DinosaurLib.EnumMasterDataParam.ERA_ID_1,cData.foodMasId,(int)DApiReceiverData.masterFoods[(int)(cData.foodMasId - 1)].coinsToBuy,0);		
		SetCrops();
		
		//ジャックポット判定
		if(CalcPlayerLv.CalcLv() >= 4)
		{
		//	Jackpotの動作
			DApiReceiverData.playerData.jackPotActionCount++;
			if(DApiReceiverData.playerData.jackPotActionCount < 2)
			{
				cData.jackpot = (int)DinosaurLib.EnumMapObjectJackpotStatus.NORMAL;
				fGrowthTime = DApiReceiverData.masterFoods[cData.foodMasId - 1].buildTime;
				cProgressBar.SetProgressBarColor(DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
			}
			else if(DApiReceiverData.playerData.jackPotActionCount == 2)
			{
				HalfTime(false);
				MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SetJackPotDialog());
			}
			else
			{
			//	確率抽せんの計算
				int noEra = (int)DApiReceiverData.playerData.nowEraId - 1;
				// The number of map expansions selects the jackpot rates row for this era.
				int numExpantion = StageDirectorWithServer.CalcNumExpansion();
				// Unity's integer Range excludes the upper bound, so hitNum is 1 to 99.
				int hitNum = UnityEngine.Random.Range(1,100);
		
				// Example: rateHarf 10 and rateSec30 5 give half time for 1–10, the 30-second
				// build for 11–15, and normal for 16–99.
				if(hitNum <= (int)(DApiReceiverData.masterJackPots.eras[noEra].jackPotItems[numExpantion].rateHarf + DApiReceiverData.masterJackPots.eras[noEra].jackPotItems[numExpantion].rateSec30))
				{
					if(hitNum <= (int)DApiReceiverData.masterJackPots.eras[noEra].jackPotItems[numExpantion].rateHarf)
					{
						HalfTime(false);
					}
					else
					{
						BuildTime30(false);
					}
				}
				else
				{
					cData.jackpot = (int)DinosaurLib.EnumMapObjectJackpotStatus.NORMAL;
					fGrowthTime = DApiReceiverData.masterFoods[cData.foodMasId - 1].buildTime;
					cProgressBar.SetProgressBarColor(DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
				}
			}
		}
		else
		{
		//	通常動作
			cData.jackpot = (int)DinosaurLib.EnumMapObjectJackpotStatus.NORMAL;
			fGrowthTime = DApiReceiverData.masterFoods[cData.foodMasId - 1].buildTime;
			cProgressBar.SetProgressBarColor(DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
		}
	}
		
	/// <summary>
	/// init is true when restoring a saved jackpot; it skips goal counting, sound and splash, which
	/// belong only to a fresh roll.
	/// </summary>
	private void HalfTime(bool init)
	{
		//目標をチェック
		if(!init)
		{
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JACKPOT, 1, 1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JACKPOT, 1, 1);
            SoundManager.PlaySE(SoundManager.SE_TYPE.JACKPOT_HALF, false, 1.0f);
			MakeSplash(ObjectCollider.RewardType.TYPE_JEWELS,0);
		}
		
		//ジャックポット＝半分になる
		cData.jackpot = (int)DinosaurLib.EnumMapObjectJackpotStatus.HALF;
		// Float division keeps fractions: buildTime 45 gives 22.5 seconds.
		fGrowthTime = DApiReceiverData.masterFoods[cData.foodMasId - 1].buildTime / 2.0f;
		cProgressBar.SetProgressBarColor(DinosaurProgressBar.PROGRESSBAR_COLOR.BLUE);
	}
	
	/// <summary>
	/// MStartGrowingTreat passes false; Init passes true explicitly.
	/// </summary>
	private void BuildTime30(bool init = true)
	{
		//目標をチェック
		if(!init)
		{
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JACKPOT, 2, 1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JACKPOT, 2, 1);
            SoundManager.PlaySE(SoundManager.SE_TYPE.JACKPOT_30, false, 1.0f);
			MakeSplash(ObjectCollider.RewardType.TYPE_JEWELS_FOUNTAIN, 0);
		}
		
		//ジャックポット＝30になる
		cData.jackpot = (int)DinosaurLib.EnumMapObjectJackpotStatus.TIME30; 
		// The batch takes 30 seconds, or 15 if the food already takes 30.
		fGrowthTime = (DApiReceiverData.masterFoods[cData.foodMasId - 1].buildTime != 30)? 30: 15;
		cProgressBar.SetProgressBarColor(DinosaurProgressBar.PROGRESSBAR_COLOR.BLUE);
	}
	// 購入時のアクション
	public override void MDoneShopping()
	{
		// Runs when a newly bought building is placed: it registers it in both lists, charges its
		// price and grants its exp.
		DeleteMovePlane();
		MSelectObject();
		DApiReceiverData.foodHouseDataLists.Add(cData);
		GameObjectList.foodhouse.Add(transform.parent.gameObject);
		DApiReceiverData.playerData.statusInfo.coins[(int)DApiReceiverData.playerData.nowEraId - 1] -= cMaster.coinsToBuy;
		DApiReceiverData.playerData.totalExp += cMaster.exp;
		MakeSplash(ObjectCollider.RewardType.TYPE_EXP, cMaster.exp);
		// The saved position comes from the parent, which is the object that gets moved.
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;
		cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		// Crops are fetched again because the placed graphics may differ from those present in
		// Awake.
		cCrops = traGraphicsRoot.Find("graphics").GetComponentsInChildren<Crop>();
		SetCrops();
		
		//目標をチェック
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUILD_FOOD_HOUSE, (int)cMaster.id, 1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_BUILD_FOOD_HOUSE, (int)cMaster.id, 1);
		// エフェクト使用数
		EffectMeasureManager.AddUsedValueData(DinosaurLib.EnumEffectMeasureCategory1.FOODHOUSE,DinosaurLib.EnumEffectMeasureCategory2.BUY,DinosaurLib.EnumMasterDataParam.ERA_ID_1,cMaster.id,cMaster.coinsToBuy,0);

		DestroyPath();
		// Marks the building's cells as FOOD_HOUSE after the old path is removed.
		MappingObject(transform, MapData.ObjectType.FOOD_HOUSE);
		
		// 設置音を鳴らす
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1.0f);
		// Research starts one below the first research slot's masterId.
		cData.research = DinosaurLib.DApiReceiverData.foodResearchSlots[0].masterId - 1;
	}
	
	// 移動時の調整
	public override void MDoneMove()
	{
		// Saves the new position and re-marks the map after a move; unlike purchase, it changes no
		// coins or lists.
		MSelectObject();
		DeleteMovePlane();
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;
		DestroyPath();
		MappingObject(transform, MapData.ObjectType.FOOD_HOUSE);
		
		// 設置音を鳴らす
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1.0f);
	}
	
	#region FoodHouse用追加仕様
	
	public void FinishAction()
	{
		eGrowiongState = GrowingStagte.STATE_FINISHED;
		// Bar is cleared and hidden, and the harvest alert shown, before making becomes BEFORE.
		cProgressBar._finishProgress = 0.0f;
		goProgressBar.SetActive(false);
		goHarbestAlert.SetActive(true);
		cData.making = (int)DinosaurLib.EnumMapObjectMakingProgress.BEFORE;
		SetCrops();
		CheckTutorial();
		
		// 起動中だった場合は選択モードを解除する
		if(goSelectedObject == this.gameObject)
		{
			// A building finishing while selected leaves selection mode.
			MSleepObjectWithState();
		}
	}
	
	///<summary>
	/// エサ小屋のレベルアップ寸前の動作
	///</summary>
	void Upgrade ()
	{
		// エフェクト使用数
		EffectMeasureManager.AddUsedValueData(DinosaurLib.EnumEffectMeasureCategory1.FOODHOUSE, DinosaurLib.EnumEffectMeasureCategory2.UPGRADE, DinosaurLib.EnumMasterDataParam.ERA_ID_1, cMaster.id, DinosaurLib.DApiReceiverData.masterFoodHouseLists[cMaster.id].coinsToBuy, 0);

		// ids are 1-based, so indexing by the current id gives the next level: id 2 reads element
		// 2, the id 3 entry. The usage log above already used that next entry's price.
		cMaster = DApiReceiverData.masterFoodHouseLists[cMaster.id];
		cData.masterId = cMaster.id;
		DApiReceiverData.playerData.statusInfo.coins[(int)DApiReceiverData.playerData.nowEraId - 1] -= cMaster.coinsToBuy;
		DApiReceiverData.playerData.totalExp += cMaster.exp;
		MakeSplash(ObjectCollider.RewardType.TYPE_EXP, cMaster.exp);
		
		// No.3の場合作物を3つにする
		if(cMaster.id == 3)
		{
			System.Array.Resize(ref cCrops,3);
		}
		
		// グラフィック差し替え
		Destroy(traGraphicsRoot.Find("graphics").gameObject);
		GameObject go = Instantiate(Resources.Load(cMaster.prefabPath)) as GameObject;
		// Named "graphics" so later Find("graphics") calls locate the new instance.
		go.name = "graphics";
		go.transform.parent = traGraphicsRoot;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = new Vector3(1, 1, 1);
		
		cCrops = null;
		// Crops come from the new graphics, so the crop count follows the new prefab.
		cCrops = go.GetComponentsInChildren<Crop>();
		
		SetCrops();
		
		MSelectObject();
		
		//目標をチェック
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUILD_FOOD_HOUSE, (int)cMaster.id, 1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_BUILD_FOOD_HOUSE, (int)cMaster.id, 1);
	
	}
	
	#endregion
	
	#region チュートリアル制御用の関数
	/// <summary>
	/// Outside a tutorial this always allows the action. Inside one, only events 8, 10 and 11 allow
	/// it, and each moves the arrow or sets the next event; any other event blocks selection in
	/// MSetStatus.
	/// </summary>
	bool CheckTutorial()
	{
	    if (TutorialController.InTutorialNow())
	    {
		    switch(TutorialController.GetCurrentTutorialEvent())
		    {
		        case 8:
		            if (TutorialController.tutorialCount == 1)
		            {
						goArrowAlert.SetActive(false);
					    MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.OBJECT_BUTTON_ARROW_POSITION4, 0);
		                TutorialController.tutorialCount++;
		            }
				    return (true);
				case 10:
		            // At event 10 a batch already growing moves the arrow on; otherwise the arrow
		            // is hidden and the tutorial jumps to event 11.
		            if (cData.making == (int)DinosaurLib.EnumMapObjectMakingProgress.NOW_MAKE)
		            {
						goArrowAlert.SetActive(false);
					    MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.OBJECT_BUTTON_ARROW_POSITION4, 0);
		                TutorialController.tutorialCount++;
		            }
		            else
		            {
						goArrowAlert.SetActive(false);
					    MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
		            	TutorialController.SetNextTutorialEvent(11);
		            }
				    return (true);
		        case 11:
					goArrowAlert.SetActive(false);
		            TutorialController.SetNextTutorialEvent(12);
		            return (true);
		    }
		    return (false);
	    }
	    return (true);
	}
	#endregion

	private void ResearchAppend()
	{
		// 研究できるのが存在しない場合作る
		if(cData.research == 0)
		{
			// research 0 means unset. It becomes the highest food id whose upgrade equals this
			// house's id: foods 4, 5 and 6 for house 2 give 6. If no food matches, it stays 0.
			int upgradeResearch = 0;
			foreach(DinosaurLib.MasterFood m in DinosaurLib.DApiReceiverData.masterFoods)
			{
				if(m.upgrade == cMaster.id)
				{
					upgradeResearch = upgradeResearch < m.id? m.id: upgradeResearch;
				}
			}
			cData.research = upgradeResearch;
		}
		// 進捗が満たされた場合に研究を実行する
		if(cData.status == (int)DinosaurLib.EnumMapObjectBuildingStatus.CAN_RESEARCH)
		{
			// Runs a research that was ready when saved: it moves to the next food, marks the
			// building FINISHED and clears the era's progress.
			cData.research++;
			cData.status = (int)DinosaurLib.EnumMapObjectBuildingStatus.FINISHED; // 研究終了時にステータスを戻している
			DApiReceiverData.playerData.researchProgress[(int)DApiReceiverData.playerData.nowEraId - 1] = 0;			
		}
	}
	
	#region foodLots関連関数
	
	// 食料研究所の選択から直接呼ぶときは処理実行後に記録して　呼び出し元でMSelectObjectを呼ぶ
	public void UnlockFood()
	{
		// research is used as a 0-based index before it is incremented, so research 5 reads
		// element 5.
		MasterFood m = DApiReceiverData.masterFoods[cData.research];
		// 研究を次の食料に進める
		cData.research++;
		// コストを引く
		DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] -= m.unlockCost;
		// エフェクト使用数
		EffectMeasureManager.AddUsedValueData(DinosaurLib.EnumEffectMeasureCategory1.FOODHOUSE,DinosaurLib.EnumEffectMeasureCategory2.UNLOCK,DinosaurLib.EnumMasterDataParam.ERA_ID_1,m.id,m.unlockCost,0);
	}
	
	#endregion
	
	#region static関数
	
	public static GameObject MakeFoodHouseGraphics(MasterFoodHouse master, int researchNo)
	{
		// Creates a fresh instance of the house's prefab and returns it.
		GameObject graphics = Instantiate(Resources.Load(master.prefabPath)) as GameObject;
		
		return graphics;
	}
	
	#endregion
	
	public static bool CheckResearch(DinosaurLib.FoodHouseData data)
	{
		var master = DApiReceiverData.masterFoodHouseLists[data.masterId - 1];
		
		// House id 1 never reports research.
		if(master.id == 1)
		{
			return false;
		}
		
		// 対象エサ小屋で最初に開放されるエサを探す
		DinosaurLib.MasterFood minUnlockFood = null;
		
		// Finds the food with the lowest id among those unlocked by this house.
		foreach(DinosaurLib.MasterFood food in DApiReceiverData.masterFoods)
		{
			if(food.upgrade == master.id)
			{
				if(minUnlockFood == null)
				{
					minUnlockFood = food;
				}
				
				minUnlockFood = minUnlockFood.id > food.id? food: minUnlockFood;
			}
		}
		
		// 研究がそのエサまで進んでいるかのチェック
		return minUnlockFood.id <= data.research;
	}
}
