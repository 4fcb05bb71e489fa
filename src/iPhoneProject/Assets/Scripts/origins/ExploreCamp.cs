/*
 * Runs an explore camp map object through two timed phases: construction, measured from
 * buildBeginDateTime against the master buildTime, then a 24-hour exploration during which one
 * dinosaur leaves its habitat and the result is an egg placed in the nest. Init restores a saved
 * camp, rebuilding construction graphics or reattaching the dinosaur that is away, and resets the
 * exploration fields when no valid dinosaur is found. FixedUpdate moves the progress bar and
 * switches the alerts on every tick, while CheckStatus sets them once, a frame after enabling.
 * MSetDragon starts an exploration, MFinishExplore collects it through MReturnDragon, and
 * MDoneShopping places a newly bought camp.
 */
using System;
using System.Collections;
using UnityEngine;
using DinosaurLib;

public class ExploreCamp : ObjectCollider
{
	protected virtual void Start()
	{
		this.cBarScript = this.goProgressBar.GetComponent<DinosaurProgressBar>();
		this.cBarScript.Init(0f, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
	}

	public override void Init(ref MapObjectData data)
	{
		this.cData = (ExploreCampData)data;
		// masterId is 1-based, so masterId 1 reads masterExploreCampLists[0].
		this.cMaster = DApiReceiverData.masterExploreCampLists[this.cData.masterId - 1];
		GameObjectList.exploreCamp = base.transform.parent.gameObject;
		this.goExpAlert.SendMessage("OnDisable");
		this.goFinishAlert.SendMessage("OnDisable");
		this.goExpAlert.active = false;
		this.goFinishAlert.active = false;
		this.goProgressBar.SetActive(false);
		base.transform.parent.name = this.cMaster.name;
		this.traGraphicsRoot.localScale = new Vector3((float)this.cMaster.squareSize, 1f, (float)this.cMaster.squareSize);
		this.cDinosaur = new Dinosaur[1];
		// Status 1 is the construction phase, and the stage comes from the elapsed fraction: with
		// buildTime 600 and 420 seconds elapsed, 0.7 gives STATE_2ND.
		if (this.cData.status == 1)
		{
			TimeSpan timeSpan = DinoDateTime.GetDinosaurPstTime() - this.cData.buildBeginDateTime;
			float num = (float)timeSpan.TotalSeconds;
			float num2 = num / this.cMaster.buildTime;
			if (num2 < 0.5f)
			{
				this.eBuildingStage = ObjectCollider.BuildingStage.STATE_1ST;
			}
			else
			{
				this.eBuildingStage = ObjectCollider.BuildingStage.STATE_2ND;
			}
			// The child named "graphics" is removed so that BuildingGraphics can show construction
			// graphics in its place.
			UnityEngine.Object.Destroy(this.traGraphicsRoot.Find("graphics").gameObject);
			this.BuildingGraphics(this.cMaster.squareSize);
			base.transform.localScale = new Vector3((float)this.cMaster.squareSize, 0.1f, (float)this.cMaster.squareSize);
		}
		else
		{
			base.transform.localScale = new Vector3((float)this.cMaster.squareSize, 0.1f, (float)this.cMaster.squareSize);
		}
		// An exploring value other than 1 means a dinosaur should be at the camp, and a dinosaurNo
		// whose binary form is 0 means none is recorded.
		if (this.cData.exploring != 1)
		{
			this.iNumDragon = 0;
			if (this.cData.dinosaurNo.ToBinary() != 0L)
			{
				DateTime dinosaur = this.cData.dinosaurNo;
				this.iNumDragon++;
				DinosaurData dinosaurData = DApiReceiverData.dinosaurDatas.Find((DinosaurData dino) => dino.no == dinosaur);
				if (dinosaurData != null)
				{
					// The dinosaur is restored only if its saved status is 3, the value MSetDragon
					// gives it. In every other case the camp falls back to idle: dinosaurNo and
					// the begin time are zeroed and exploring is set to 1.
					if (dinosaurData.status == 3)
					{
						// The rebuilt dinosaur is placed under the graphics root, scaled by
						// generation, tilted 30 degrees and put on the camp's move line.
						this.cDinosaur[0] = Dinosaur.MakeDinosaur(dinosaurData);
						this.cDinosaur[0].transform.parent = this.traGraphicsRoot;
						this.cDinosaur[0].gameObject.transform.localScale = Dinosaur.CheckGenerationSize(this.cDinosaur[0].cData);
						this.cDinosaur[0].gameObject.transform.localRotation = Quaternion.Euler(30f, 0f, 0f);
						MoveLineRoot componentInChildren = this.traGraphicsRoot.GetComponentInChildren<MoveLineRoot>();
						this.cDinosaur[0].gameObject.AddComponent<DinosaurLineMove>();
						componentInChildren.SetLine(ref this.cDinosaur[0]);
						GameObjectList.dinosaur.Add(this.cDinosaur[0].gameObject);
						// It also takes the first empty slot in its home habitat's cDinosaur
						// array. If no slot is empty, it is not added there.
						Habitat componentInChildren2 = GameObjectList.habitats.Find((GameObject obj) => obj.GetComponentInChildren<Habitat>().cData.no == this.cDinosaur[0].cData.habitatNo).GetComponentInChildren<Habitat>();
						for (uint num3 = 0u; num3 < componentInChildren2.cDinosaur.Length; num3 += 1u)
						{
							if (componentInChildren2.cDinosaur[(int)num3] == null)
							{
								componentInChildren2.cDinosaur[(int)num3] = this.cDinosaur[0];
								break;
							}
						}
					}
					else
					{
						this.cData.dinosaurNo = DateTime.FromBinary(0L);
						this.cData.exploring = 1;
						this.cData.exploringBeginDateTime = DateTime.FromBinary(0L);
					}
				}
				else
				{
					this.cData.dinosaurNo = DateTime.FromBinary(0L);
					this.cData.exploring = 1;
					this.cData.exploringBeginDateTime = DateTime.FromBinary(0L);
				}
			}
			else
			{
				this.cData.dinosaurNo = DateTime.FromBinary(0L);
				this.cData.exploring = 1;
				this.cData.exploringBeginDateTime = DateTime.FromBinary(0L);
			}
		}
		// OnEnable is called directly so the status coroutine and flashing start after Init even
		// when the object is already enabled.
		this.OnEnable();
	}

	protected virtual void OnEnable()
	{
		base.StartCoroutine(this.CheckStatus());
		base.FlashIfActive();
	}

	/// <summary>
	/// Waits one frame, hides all alerts, then sets them from the saved state. During construction,
	/// goExpAlert shows once buildTime has passed. While exploring (2), the value from
	/// SubstractTime is compared with EXPLORE_TIME: reaching it marks exploring as 3 and shows the
	/// finish alert, otherwise it sets the bar fraction. Any exploring value other than 1 or 2
	/// shows the finish alert.
	/// </summary>
	private IEnumerator CheckStatus()
	{
		yield return 0;
		this.goExpAlert.active = false;
		this.goFinishAlert.active = false;
		this.goArrowAlert.SetActive(false);
		if (this.cData.status == 1)
		{
			this.goFinishAlert.SetActive(false);
			float remainingTime = (float)(DinoDateTime.GetDinosaurPstTime() - this.cData.buildBeginDateTime).TotalSeconds;
			if (remainingTime >= this.cMaster.buildTime)
			{
				this.goExpAlert.active = true;
				this.goProgressBar.SetActive(false);
			}
			else
			{
				this.goExpAlert.active = false;
				this.goProgressBar.SetActive(true);
			}
		}
		else if (this.cData.status == 2)
		{
			this.goExpAlert.active = false;
			if (this.cData.exploring == 1)
			{
				this.goFinishAlert.active = false;
				this.goProgressBar.SetActive(false);
			}
			else if (this.cData.exploring == 2)
			{
				float remainingTime = this.SubstractTime(this.cData.exploringBeginDateTime, DinoDateTime.GetDinosaurPstTime());
				if (remainingTime >= ExploreCamp.EXPLORE_TIME)
				{
					this.cData.exploring = 3;
					this.goFinishAlert.active = true;
					this.goProgressBar.SetActive(false);
				}
				else
				{
					this.cBarScript._finishProgress = remainingTime / ExploreCamp.EXPLORE_TIME;
					this.goFinishAlert.active = false;
					this.goProgressBar.SetActive(true);
				}
			}
			else
			{
				this.goFinishAlert.active = true;
				this.goProgressBar.SetActive(false);
			}
		}
		else if (this.eState == ObjectCollider.State.STATE_SHOP)
		{
			this.goProgressBar.SetActive(false);
		}
		yield break;
	}

	public override void MSetStatus(ObjectCollider.State state)
	{
		// On selection, a camp whose construction time is up finishes building, a finished
		// exploration (3) is collected, and anything else is just selected. The stage director is
		// stopped after any of these.
		switch (state)
		{
		case ObjectCollider.State.STATE_SELECTED:
			if (this.cData.status == 1)
			{
				float num = (float)(DinoDateTime.GetDinosaurPstTime() - this.cData.buildBeginDateTime).TotalSeconds;
				if (this.cMaster.buildTime <= num)
				{
					this.FinishBuilding();
				}
				else
				{
					this.MSelectObject();
				}
			}
			else if (this.cData.exploring == 3)
			{
				this.MFinishExplore();
			}
			else
			{
				this.MSelectObject();
			}
			ObjectCollider.goStageDirector.SendMessage("StopStageDirector");
			break;
		case ObjectCollider.State.STATE_CENTERING:
			base.StartCoroutine(base.FocusOn());
			break;
		}
	}

	/// <summary>
	/// Status 1 takes precedence, so exploration progress is only tracked once the camp is built.
	/// Until buildTime is reached the bar shows the elapsed fraction, and after that goExpAlert
	/// replaces the bar.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if (this.cData.status == 1)
		{
			float num = (float)(DinoDateTime.GetDinosaurPstTime() - this.cData.buildBeginDateTime).TotalSeconds;
			if (num >= this.cMaster.buildTime)
			{
				if (this.goProgressBar.active)
				{
					this.goProgressBar.SetActive(false);
				}
				if (!this.goExpAlert.active)
				{
					this.goExpAlert.SetActive(true);
					return;
				}
			}
			else
			{
				if (!this.goProgressBar.active)
				{
					this.goProgressBar.SetActive(true);
				}
				this.cBarScript._finishProgress = num / this.cMaster.buildTime;
				// The stage check makes the switch to second-stage graphics happen once: with
				// buildTime 600, 300.6 seconds gives 0.501 and swaps once.
				if (this.eBuildingStage == ObjectCollider.BuildingStage.STATE_1ST && this.cBarScript._finishProgress > 0.5f)
				{
					this.eBuildingStage = ObjectCollider.BuildingStage.STATE_2ND;
					this.BuildingGraphics(this.cMaster.squareSize);
				}
			}
		}
		else if (this.cData.exploring == 2)
		{
			// When exploration reaches EXPLORE_TIME, it is marked finished and the local
			// notification is cancelled with buildBeginDateTime, the same key MSetDragon uses to
			// schedule it.
			float num2 = this.SubstractTime(this.cData.exploringBeginDateTime, DinoDateTime.GetDinosaurPstTime());
			if (num2 >= ExploreCamp.EXPLORE_TIME)
			{
				this.cData.exploring = 3;
				NotificationSetting.CancelLocalNotification(this.cData.buildBeginDateTime);
				if (!this.goFinishAlert.active)
				{
					this.goFinishAlert.SetActive(true);
				}
				if (this.goProgressBar.active)
				{
					this.goProgressBar.SetActive(false);
				}
			}
			else
			{
				if (!this.goProgressBar.active)
				{
					this.goProgressBar.SetActive(true);
				}
				this.cBarScript._finishProgress = num2 / ExploreCamp.EXPLORE_TIME;
			}
		}
	}

	/// <summary>
	/// Upgrades the nest, then retries collecting the exploration result.
	/// </summary>
	public void NestUpgrade()
	{
		Nest component = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();
		component.Upgrade();
		this.MFinishExplore();
	}

	/// <summary>
	/// Awards the master exp, sets status 2, and swaps the construction graphics for the master
	/// prefab at local origin and unit scale. It then has MainGUI select the camp and counts the
	/// build goal and achievement.
	/// </summary>
	public void FinishBuilding()
	{
		DApiReceiverData.playerData.totalExp += (int)this.cMaster.exp;
		this.MakeSplash(ObjectCollider.RewardType.TYPE_EXP, (int)this.cMaster.exp);
		this.cData.status = 2;
		UnityEngine.Object.Destroy(this.traGraphicsRoot.Find("graphics").gameObject);
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load(this.cMaster.prefabPath)) as GameObject;
		gameObject.name = "graphics";
		gameObject.transform.parent = this.traGraphicsRoot;
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		this.goExpAlert.active = false;
		this.goProgressBar.SetActive(false);
		MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectExploreCampObject(this));
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUILD_EXPLORE_CAMP, 0, 1L);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_BUILD_EXPLORE_CAMP, 0, 1L);
	}

	/// <summary>
	/// Finds the dinosaur object by its no and starts an exploration only if the camp's single slot
	/// is empty; otherwise it logs an error.
	/// </summary>
	public void MSetDragon(DateTime iDragon, int dinoID, EnumRewardKind rewardKind)
	{
		GameObject gameObject = GameObjectList.dinosaur.Find((GameObject dino) => dino.GetComponent<Dinosaur>().cData.no == iDragon);
		if (this.cDinosaur[0] == null)
		{
			this.cDinosaur[0] = gameObject.GetComponent<Dinosaur>();
			this.cData.dinosaurNo = this.cDinosaur[0].cData.no;
			// The dinosaur moves under the camp's parent with status 3, which is the state Init
			// checks when restoring it.
			this.cDinosaur[0].transform.parent = base.transform.parent.transform;
			this.cDinosaur[0].cData.status = 3;
			this.cData.resultDinosaurMasId = dinoID;
			this.cData.rewardKind = (int)rewardKind;
			this.cData.exploring = 2;
			this.goProgressBar.SetActive(true);
			this.cData.exploringBeginDateTime = DinoDateTime.GetDinosaurPstTime();
			// The notification is scheduled EXPLORE_TIME seconds ahead and keyed by
			// buildBeginDateTime, matching the cancel in FixedUpdate.
			NotificationSetting.SetLocalNotification(NotificationSetting.NOTIFICATION_TYPE.EXPLORE, (int)ExploreCamp.EXPLORE_TIME, this.cData.buildBeginDateTime, 0, 0);
			// The home habitat's coin production is recalculated now that this dinosaur is marked
			// away.
			Habitat componentInChildren = GameObjectList.habitats.Find((GameObject habitat) => habitat.GetComponentInChildren<Habitat>().cData.no == this.cDinosaur[0].cData.habitatNo).GetComponentInChildren<Habitat>();
			componentInChildren.MCalcCoinProduction();
			MoveLineRoot componentInChildren2 = this.traGraphicsRoot.GetComponentInChildren<MoveLineRoot>();
			componentInChildren2.SetLine(ref this.cDinosaur[0]);
		}
		else
		{
			DebugPlayMode.LogError("ERROR: エクスプロアキャンプできない状態です");
		}
	}

	public void MFinishExplore()
	{
		// With nothing selected, the camp itself becomes the selection so that the state check
		// below has an object.
		if (ObjectCollider.goSelectedObject == null)
		{
			ObjectCollider.goSelectedObject = base.gameObject;
		}
		// Collection is skipped while the selection is being moved, bought or moving a dinosaur,
		// or while a path is being edited.
		if (ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_MOVE && ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_SHOP && ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_MOVE_DINOSAUR && StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT)
		{
			Nest component = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();
			// MSetEgg's result decides the outcome: true means the egg for resultDinosaurMasId was
			// placed.
			bool flag = component.MSetEgg((uint)this.cData.resultDinosaurMasId, EnumDataStatus.DINOSAUR_CAMP_BUSY);
			if (flag)
			{
				// Seconds collected past the 24 hours: collecting 90000 seconds after the start
				// gives 3600.
				int num = (int)((DinoDateTime.GetDinosaurPstTime() - this.cData.exploringBeginDateTime).TotalSeconds - (double)ExploreCamp.EXPLORE_TIME);
				GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_EXPLORE_INDIVIDUAL, this.cDinosaur[0].cMaster.id, 1L);
				UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_EXPLORE_INDIVIDUAL, this.cDinosaur[0].cMaster.id, 1L);
				GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_EXPLORE_ATTRIBUTE, this.cDinosaur[0].cMaster.dinosaurAttributeId, 1L);
				GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.CHECK_A_EXPLORE_IN_AN_HOUR, 0, (long)num);
				// A rewardKind of 3 also counts toward the awesome-reward goal and achievement.
				if (this.cData.rewardKind == 3)
				{
					GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_EXPLORE_REWARD_AWESOME, 0, 1L);
				}
				UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_EXPLORE_ATTRIBUTE, this.cDinosaur[0].cMaster.dinosaurAttributeId, 1L);
				if (this.cData.rewardKind == 3)
				{
					UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_EXPLORE_REWARD_AWESOME, 0, 1L);
				}
				this.goFinishAlert.SetActive(false);
				this.goProgressBar.SetActive(false);
				MainGUI.GetMainGUI().SetExploreRewardDialog((int)this.cData.rewardKind);
				// MReturnDragon needs cDinosaur[0], so it runs before the exploration fields are
				// reset to idle.
				this.MReturnDragon();
				this.cData.dinosaurNo = DateTime.FromBinary(0L);
				this.cData.exploring = 1;
				this.cData.exploringBeginDateTime = DateTime.FromBinary(0L);
			}
			else
			{
				// A nest already at the last master level gets a "full" notice; otherwise an
				// upgrade dialog is offered.
				if (component.cData.masterId == DApiReceiverData.masterNestLists.Length)
				{
					MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("OKDialogFullNestText"), false);
				}
				else
				{
					MainGUI.GetMainGUI().SetUpgradeDialog(UpgradeDialog.ValueType.Jewel, 0, base.gameObject, UpgradeDialog.UpgradeType.FullNest);
				}
				this.MSleepObject();
			}
		}
	}

	/// <summary>
	/// Sets the dinosaur's status to 1 and moves it back under its home habitat, found by
	/// habitatNo, onto that habitat's move line. It then empties the camp slot and recalculates the
	/// habitat's coin production.
	/// </summary>
	public void MReturnDragon()
	{
		this.cDinosaur[0].cData.status = 1;
		GameObject gameObject = GameObjectList.habitats.Find((GameObject habitat) => habitat.GetComponentInChildren<Habitat>().cData.no == this.cDinosaur[0].cData.habitatNo);
		this.cDinosaur[0].gameObject.transform.parent = gameObject.transform;
		MoveLineRoot componentInChildren = gameObject.GetComponentInChildren<Habitat>().traGraphicsRoot.GetComponentInChildren<MoveLineRoot>();
		componentInChildren.SetLine(ref this.cDinosaur[0]);
		this.cDinosaur[0] = null;
		this.iNumDragon = 0;
		gameObject.GetComponentInChildren<Habitat>().MCalcCoinProduction();
	}

	/// <summary>
	/// Saves the new x and z from the parent's local position and re-registers the camp on the map
	/// as EXPLORE_CAMP.
	/// </summary>
	public override void MDoneMove()
	{
		this.MSelectObject();
		this.DeleteMovePlane();
		this.cData.posX = base.transform.parent.localPosition.x;
		this.cData.posZ = base.transform.parent.localPosition.z;
		this.DestroyPath();
		this.MappingObject(base.transform, MapData.ObjectType.EXPLORE_CAMP);
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
	}

	public override void MDoneShopping()
	{
		this.DeleteMovePlane();
		// nowEraId is 1-based, so era 1 deducts from coins[0].
		DApiReceiverData.playerData.statusInfo.coins[(int)(DApiReceiverData.playerData.nowEraId - 1)] -= this.cMaster.coinsToBuy;
		DApiReceiverData.exploreCampDataLists.Add(this.cData);
		GameObjectList.exploreCamp = base.transform.parent.gameObject;
		this.cData.posX = base.transform.parent.localPosition.x;
		this.cData.posZ = base.transform.parent.localPosition.z;
		this.cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		// A buildTime of 0 skips construction: the camp becomes built at once and grants its exp.
		if (this.cMaster.buildTime != 0)
		{
			this.cData.status = 1;
			this.eBuildingStage = ObjectCollider.BuildingStage.STATE_1ST;
			UnityEngine.Object.Destroy(this.traGraphicsRoot.Find("graphics").gameObject);
			this.BuildingGraphics(this.cMaster.squareSize);
			this.goProgressBar.SetActive(true);
		}
		else
		{
			this.cData.status = 2;
			DApiReceiverData.playerData.totalExp += (int)this.cMaster.exp;
			this.MakeSplash(ObjectCollider.RewardType.TYPE_EXP, (int)this.cMaster.exp);
		}
		EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.EXPLORECAMP, EnumEffectMeasureCategory2.BUY, EnumMasterDataParam.ERA_ID_1, this.cMaster.id, this.cMaster.coinsToBuy, 0);
		// A fresh single-slot array, because a newly bought camp holds no dinosaur.
		this.cDinosaur = new Dinosaur[1];
		this.MSelectObject();
		this.DestroyPath();
		this.MappingObject(base.transform, MapData.ObjectType.EXPLORE_CAMP);
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
	}

	/// <summary>
	/// 86400 seconds, or 24 hours of exploration.
	/// </summary>
	public const float EXPLORE_TIME = 86400f;

	/// <summary>
	/// Saved camp state: status 1 while building and 2 when built; exploring 1 for idle, 2 for
	/// running and 3 for finished.
	/// </summary>
	public DinosaurLib.ExploreCampData cData;

	public MasterExploreCamp cMaster;

	private DinosaurProgressBar cBarScript;

	private GameObject goDragon;

	public GameObject goFinishAlert;

	public GameObject goExpAlert;

	public GameObject goArrowAlert;

	public GameObject goProgressBar;
}
