/*
 * Runs a jewel mine placed on the map, which fills with jewels over time and pays them out when
 * tapped. Init reads the mine's saved data and master row, then works out capacityTime, the
 * seconds a full load takes. Each FixedUpdate compares the time since collectTime with
 * capacityTime: it moves the progress bar or, once the load is full, shows the money balloon. A
 * tap goes through NyOnMouseUp to MSetStatus, which either collects through MCollect or selects
 * the mine. MDoneShopping, MDoneMove and MSellObject handle buying, moving and selling, keeping
 * DApiReceiverData, GameObjectList and the map cells in step.
 */
using DinosaurLib;
using UnityEngine;
using System.Collections;
using System.Linq;

public class JewelMine : ObjectCollider {

	private const int ONE_DAY_TOTAL_SECOND = 86400;

	public JewelMineData cData;
	public MasterJewelMine cMaster;

	public GameObject goMoneyBalloon;
	public GameObject goProgressBar;
  /// <summary>
  /// Cached in Awake; SetProgressBarSize and the timer code expect it to be set.
  /// </summary>
  private DinosaurProgressBar cProgressBar;

	/// <summary>
	/// Seconds from collectTime until the mine is full; set in Init and again in MDoneShopping.
	/// </summary>
	private int capacityTime;

  virtual protected void Awake() {

    cProgressBar = goProgressBar.GetComponent<DinosaurProgressBar>();
  }

	public override void Init (ref MapObjectData data) {
		cData = (JewelMineData) data;
		// masterId is 1-based, so id 1 reads list index 0.
		cMaster = DApiReceiverData.masterJewelMineLists[cData.masterId - 1];

		// Integer maths; cMaster.rate must be nonzero. Example: jewelCapacity 10 and rate 5 give
		// 10*86400/5 = 172800 seconds.
		capacityTime = cMaster.jewelCapacity * ONE_DAY_TOTAL_SECOND / cMaster.rate;

		GameObjectList.jewelMine.Add(transform.parent.gameObject);

		if (CurrentPlayer.IsPlayer()) {
			// Scales the footprint to squareSize on x and z and keeps the collider thin on y.
			transform.localScale = new Vector3(cMaster.squareSize, 0.1f, cMaster.squareSize);
			SetProgressBarSize(cMaster.squareSize);

			// Goal and achievement progress is counted only for the current player's own map.
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUY_JEWEL_MINE, 0, 1);

			UnityGameCenter.CheckAchievement(
				GoalsDirector.GOAL_TYPE.NUM_BUY_JEWEL_MINE,
				0,
				1);
		}

		transform.parent.name = cMaster.name;
	}

	virtual protected void OnEnable()
	{
		// SetIcons waits one frame before hiding the balloon and bar, so FixedUpdate later shows
		// whichever one the elapsed time calls for.
		StartCoroutine(SetIcons());
		FlashIfActive();
	}

	private IEnumerator SetIcons()
	{
		yield return 0;
		goMoneyBalloon.active = false;
    goProgressBar.SetActive(false);
	}
	
	/// <summary>
	/// The bar is mathSize*200/3 wide and is moved left by half that width. Example: mathSize 3
	/// gives width 200 and x -100.
	/// </summary>
	public void SetProgressBarSize(int mathSize)
	{
		cProgressBar.Init(
			new Vector2(mathSize * 200.0f / 3.0f, 44),
			0f, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);

		Vector3 newPos = new Vector3(
			-mathSize * 200.0f / 6.0f,
			goProgressBar.transform.localPosition.y,
			goProgressBar.transform.localPosition.z);


		goProgressBar.transform.localPosition = newPos;
	}
	
	virtual protected void FixedUpdate()
	{
		// A mine still in the shop or already showing its balloon has nothing to update;
		// collecting clears the balloon and restarts the count.
		if(eState == State.STATE_SHOP)
			return;
		if(goMoneyBalloon.active)
			return;
		
		float finishTime = (float)(DinoDateTime.GetDinosaurPstTime() - cData.collectTime).TotalSeconds;
		
		if(finishTime >= capacityTime)
		{
			goMoneyBalloon.active = true;
			goProgressBar.SetActive(false);
		}
		else
		{
			if(!goProgressBar.active)
			{
				goProgressBar.SetActive(true);
			}

      // Example: 43200 of 172800 seconds gives 0.25.
      float percent = finishTime / capacityTime;

      cProgressBar._finishProgress = percent;
		}
	}
	
	/// <summary>
	/// Only STATE_SELECTED is handled. A full mine is collected and the selected object is put to
	/// sleep; otherwise the mine is selected. The stage director is stopped in both cases.
	/// </summary>
	public override void MSetStatus (State state)
	{
		switch(state)
		{
		    case State.STATE_SELECTED:
		    {
				if(goMoneyBalloon.active)
				{
					MCollect();
					ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
				}
				else
				{
					MSelectObject();
				}
				
				ObjectCollider.goStageDirector.SendMessage("StopStageDirector");
				break;
			}
		}
	}

	public void MCollect()
	{
		// With nothing selected, the mine itself stands in, so the state checks below read its own
		// state.
		if(!goSelectedObject)
		{
			goSelectedObject = gameObject;
		}
		
		if(ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_MOVE
		   && ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_SHOP
		   && ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState != ObjectCollider.State.STATE_MOVE_DINOSAUR
		   && StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT)
		{
			MakeSplash(ObjectCollider.RewardType.TYPE_JEWELS, cMaster.jewelCapacity);
			
			DApiReceiverData.playerData.statusInfo.jewels += cMaster.jewelCapacity;
			
			SoundManager.PlaySE(SoundManager.SE_TYPE.JACKPOT_HALF, false, 1f);
			
			// Resetting collectTime makes FixedUpdate count from zero again.
			cData.collectTime = DinoDateTime.GetDinosaurPstTime();
			
			goMoneyBalloon.active = false;
			goProgressBar.gameObject.SetActive(true);
			
      cProgressBar._finishProgress = 0;
		}
	}
	
	public void FinishBuilding()
	{
		if(goSelectedObject == null)
		{
			goSelectedObject = gameObject;
		}
		
		DApiReceiverData.playerData.totalExp += cMaster.exp;
		MakeSplash(ObjectCollider.RewardType.TYPE_EXP, cMaster.exp);
		
		// Marks the saved record as built; MDoneShopping calls this only after the record is in
		// jewelMineDataLists.
		cData.status = 2;
		
		MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectJewelMineObject(this));
	}

	protected override void NyOnMouseUp ()
	{
		// The release that ends a drag is consumed and does not select the mine.
		if(boIsDragged == true)
		{
			boIsDragged = false;
			return;
		}
		
		if(eState == State.STATE_MOVE || eState == State.STATE_SHOP || StageDirectorWithServer.eState == StageDirectorWithServer.State.STATE_PATH_EDIT)
		{
			boIsDragged = false;
			return;
		}
		
		
		// If another object is selected, the mine takes the tap only when that object is not being
		// moved, bought or used to move a dinosaur.
		if(goSelectedObject != gameObject)
		{
			if(goSelectedObject != null)
			{
				ObjectCollider cObject = goSelectedObject.GetComponent<ObjectCollider>();
				if(cObject.eState != State.STATE_MOVE
				   && cObject.eState != State.STATE_SHOP
				   && cObject.eState != ObjectCollider.State.STATE_MOVE_DINOSAUR
				   && StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT)
				{
					MSetStatus(State.STATE_SELECTED);
				}
			}
			else
			{
				MSetStatus(State.STATE_SELECTED);
			}
		}
		else
		{
			MSetStatus(State.STATE_SELECTED);		
		}
		boIsDragged = false;
	}
	
	public void MSellObject()
	{
		// The refund is half of coinsToBuy, rounded down by integer division. Example: 75 gives
		// 37.
		MakeSplash(ObjectCollider.RewardType.TYPE_COIN, cMaster.coinsToBuy / 2);
		
		DApiReceiverData.jewelMineDataLists.Remove(cData);
		GameObjectList.jewelMine.Remove(gameObject.transform.parent.gameObject);
		// Unity destroys objects at the end of the frame, so this.transform is still usable for
		// MappingObject below.
		Destroy(transform.parent.gameObject);
		
		goSelectedObject = null;
		
		// nowEraId is 1-based, so the refund goes into that era's coin slot.
		DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] += cMaster.coinsToBuy / 2;

		StageDirectorWithServer.MSelectedObject("map");
		
		// Clears the mine's cells on the map.
		MappingObject(this.transform, MapData.ObjectType.NONE);
	}
	
	public override void MDoneMove ()
	{
		MSelectObject();
		
		DeleteMovePlane();
		
		// Saves the parent's position, because the parent is what moves.
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;
		
		DestroyPath();
		
		MappingObject(this.transform, MapData.ObjectType.JEWEL_MINE);
		
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
	}
	
	public override void MDoneShopping ()
	{
		DeleteMovePlane();
		
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;
		
		cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		
		cData.no = 1;
		if(DApiReceiverData.jewelMineDataLists.Count != 0)
		{
			// The new number is one more than the highest existing one. Example: numbers 1, 2 and
			// 5 give 6.
			cData.no = DApiReceiverData.jewelMineDataLists.Select(e => e.no).Max() + 1;
		}

		DApiReceiverData.jewelMineDataLists.Add(cData);
		
		GameObjectList.jewelMine.Add(transform.parent.gameObject);
		
		FinishBuilding();
		
		MSelectObject();
		
    cProgressBar._finishProgress = 0;
		goProgressBar.SetActive(true);
		
		SetProgressBarSize(cMaster.squareSize);
		
		DApiReceiverData.playerData.statusInfo.jewels -= cMaster.jewelsToBuy;
		
		// Set here as well, since the timer needs it as soon as the mine is placed.
		capacityTime = cMaster.jewelCapacity * ONE_DAY_TOTAL_SECOND / cMaster.rate;
		
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUY_JEWEL_MINE, 0, 1);
		
		UnityGameCenter.CheckAchievement(
			GoalsDirector.GOAL_TYPE.NUM_BUY_JEWEL_MINE,
			0,
			1);
		
		EffectMeasureManager.AddUsedValueData( EnumEffectMeasureCategory1.JEWELMINE_BUILD, EnumEffectMeasureCategory2.BUY, EnumMasterDataParam.ERA_ID_2, cMaster.id, cMaster.jewelsToBuy, 0 );
		
		DestroyPath();
		
		MappingObject(this.transform, MapData.ObjectType.JEWEL_MINE);
		
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
	}

	/// <summary>
	/// Returns the seconds left until the mine is full, rounded toward zero; the value goes
	/// negative once capacityTime has passed.
	/// </summary>
	public int GetFinishTime()
	{
		int timeSpan = (int)(DinoDateTime.GetDinosaurPstTime() - cData.collectTime).TotalSeconds;
		
		return capacityTime - timeSpan;
	}
}
