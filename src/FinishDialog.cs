/*
 * Offers to finish a timed job at once in exchange for jewels. Initalize writes the text for the
 * object type from the remaining seconds and sets the price. Most types cost one jewel per started
 * hour, SlotAgain costs a fixed 5, and Goal takes the time argument itself as the price. Check and
 * JewelMine become OK-only notices. On "yes", the jewels are deducted if the player has enough, a
 * speedup goal and achievement are recorded, and SendFinishMessage tells the selected object to
 * finish and logs the use; otherwise a shortage dialog is opened. Tutorial state can refuse the
 * buttons and adjusts the tutorial count when the dialog closes.
 */
using UnityEngine;
using DinosaurLib;

public class FinishDialog : Dialog {
	public enum ObjectType{
		Building,
		Egg,
		Food,
		Research,
		Breed,
		Expansion,
		Check,
		Eliminate,
	    JewelMine,
		SlotAgain,
		Goal,
	}
	[SerializeField]
	private UISprite _icon;
	[SerializeField]
	private UILabel _title;
	[SerializeField]
	private UILabel _word;
	[SerializeField]
	private GameObject _yes;
	[SerializeField]
	private GameObject _no;
	
	/// <summary>
	/// Object whose job gets finished; SendFinishMessage looks up a component on it according to
	/// _type.
	/// </summary>
	private GameObject _selectObject;
	
	/// <summary>
	/// Price set in Initalize; it stays 0 for Check and JewelMine, since those return before
	/// pricing.
	/// </summary>
	private int _needJewel;
	
	private ObjectType _type;
	
	/// <summary>
	/// Where the lone OK button is placed after "yes" is destroyed.
	/// </summary>
	static Vector3 _position_ok = new Vector3(-112,-168,0);
	
	public void Initalize(int time,GameObject selectObject, ObjectType selectType){
		_type = selectType;
		// Negative remaining time is clamped to 0, which gives a price of 0 for the hourly types.
		if(time < 0)
			time = 0;
		SetAnchorCamera(Page_Kind.MAIN);
		_selectObject = selectObject;
		_title.text = Localization.instance.Get("FinishDialogCommonTitle");
		switch(selectType){
			case ObjectType.Building :
				_word.text = string.Format(Localization.instance.Get("FinishDialogBilldingFormat"),CalcDateTime.IntToString(time));
				break;
			case ObjectType.Expansion:
				_word.text = string.Format(Localization.instance.Get("FinishDialogExpansionFormat"),CalcDateTime.IntToString(time));
				_icon.spriteName = "icon_dlg_explorefinish";
				break;
			case ObjectType.Food :
				_word.text = string.Format(Localization.instance.Get("FinishDialogFoodFormat"),CalcDateTime.IntToString(time));
				break;
			case ObjectType.Research :
				_word.text = "Research must be done when food house is empty. The food  will finish growing in " + CalcDateTime.IntToString(time) + ".\n ";
				break;
			case ObjectType.Breed :
				_word.text = string.Format(Localization.instance.Get("FinishDialogBreedFormat"),CalcDateTime.IntToString(time));
				break;
			case ObjectType.Egg :
				_word.text = string.Format(Localization.instance.Get("FinishDialogEggFormat"),CalcDateTime.IntToString(time));
				break;
			case ObjectType.Eliminate :
				_word.text = string.Format(Localization.instance.Get("FinishDialogObstacleFormat"),CalcDateTime.IntToString(time));
				break;
			case ObjectType.Check :
				_title.text = Localization.instance.Get("FinishDialogCheckTitle");
				_word.text = string.Format(Localization.instance.Get("FinishDialogExploreFormat"),CalcDateTime.IntToString(time));
				// Notice only: "yes" is removed and "no" becomes a green OK button.
				Destroy(_yes);
				_no.GetComponentInChildren<UISprite>().spriteName = "btn_dlg_green";
				_no.GetComponentInChildren<UILabel>().text = "OK";
				_no.transform.localPosition = _position_ok;
				return;
			case ObjectType.SlotAgain :
				_title.text = Localization.instance.Get("FinishDialogSlotAgainTitle");
				_word.text =  Localization.instance.Get("FinishDialogSlotAgainText");
				// Fixed price that does not depend on time.
				_needJewel = 5;
				_icon.MakePixelPerfect();
				return;
			case ObjectType.JewelMine:
				_title.text = Localization.instance.Get("FinishDialogJewelMineTitle");
				_word.text = string.Format(Localization.instance.Get("FinishDialogJewelMineFormat"),CalcDateTime.IntToString(time));
				Destroy(_yes);
				_no.GetComponentInChildren<UISprite>().spriteName = "btn_dlg_green";
				_no.GetComponentInChildren<UILabel>().text = "OK";
				_no.transform.localPosition = _position_ok;
				return;
			case ObjectType.Goal:
				// For goals, the time argument is the jewel price itself, not seconds.
				_needJewel = time;
				_word.text = string.Format(Localization.instance.Get("FinishDialogGoalFormat"),_needJewel);
				_icon.MakePixelPerfect();
				return;
		}
		// Rounds up to whole hours: 3601 s gives 1 + 1 = 2, 3600 s gives 0 + 1 = 1, and 0 s gives
		// 0.
		_needJewel = ((time)%3600 > 0) ? 1 : 0;
		_needJewel +=  (time)/3600;
		// Prices of 0 or 1 use the first suffix format, and 2 or more use the second.
		if(_needJewel < 2){
			_word.text +=  string.Format(Localization.instance.Get("FinishDialogSuffixFormat1"),_needJewel);
		}else{
			_word.text +=  string.Format(Localization.instance.Get("FinishDialogSuffixFormat2"),_needJewel);
		}
		_icon.MakePixelPerfect();
	}
	
	private void ButtonMessageReceiver(string buttonName){
		// Input is ignored while an action is running; ActionManager.Start below marks a new one.
		if(ActionManager.action)
			return;
		if(buttonName == "yes"){
			if(!CheckTutorial(Button_Kind.YES))
				return;
			ActionManager.Start();
			// The price is checked against the local jewel count and deducted there.
			if(_needJewel <= DApiReceiverData.playerData.statusInfo.jewels){
				GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_SPEEDUP, 0, 1);
				UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_SPEEDUP, 0, 1);
				DApiReceiverData.playerData.statusInfo.jewels -= _needJewel;
				SendFinishMessage();
				CloseDialog();
			}else{
				// On a shortage the dialog stays open and the shortage dialog gets the needed
				// amount and this object.
				MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.jewel,_needJewel,this.gameObject);
			}
		}
	}
	
	private void SendFinishMessage(){
		switch(_type){
			case ObjectType.Building:
				// The components are checked in the order habitat, camp, coin pot, storage; for
				// each, status 1 logs a build and any other status logs an upgrade.
				Habitat habitat = _selectObject.GetComponent<Habitat>();
				ExploreCamp camp = _selectObject.GetComponent<ExploreCamp>();
				CoinPot cp = _selectObject.GetComponent<CoinPot>();
				Storage storage = _selectObject.GetComponent<Storage>();
				if(habitat){
					if(habitat.cData.status == 1)
						EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.HABITATS_BUILD,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,habitat.cMaster.id,_needJewel);
					else
						EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.HABITATS_UPGRADE,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,habitat.cMaster.id,_needJewel);
				}else if(camp){
					EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.EXPLORE_BUILD,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,camp.cMaster.id,_needJewel);
				}else if(cp){
					if(cp.cData.status == 1)
						EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.COINPOT_BUILD,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,cp.cMaster.id,_needJewel);
					else
						EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.COINPOT_UPGRADE,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,cp.cMaster.id,_needJewel);
				}else if(storage){
					if(storage.cData.status == 1)
						EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.STORAGE_BUILD,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,storage.cMaster.id,_needJewel);
					else
						EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.STORAGE_UPGRADE,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,storage.cMaster.id,_needJewel);
				}
				
				// FinishBuilding is sent even if none of the four components was found.
				_selectObject.SendMessage("FinishBuilding");
				break;
			case ObjectType.Expansion:
				break;
			case ObjectType.Research:
			// Research falls through to Food, so both finish the food house.
			case ObjectType.Food:
				FoodHouse fh = _selectObject.GetComponent<FoodHouse>();
				fh.FinishAction();
				EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.MAKE_FOODS,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,fh.cMaster.id,_needJewel);
				break;
			case ObjectType.Breed:
				Lab lab = _selectObject.GetComponent<Lab>();
				lab.FinishBreeding();
				// Logs the breeding result's dinosaur master id rather than the lab's id.
				EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.BREED,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,lab.cData.resultDinosaurMasId,_needJewel);
				break;
			case ObjectType.Egg:
				Egg egg = _selectObject.GetComponent<Egg>();
				// The speedup hatch is recorded before the hatch is finished.
				EggGoalManager.SetSpeedUpHatch(egg.cMaster.id);
				egg.FinishHatch();
				EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.HATCH,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,egg.cMaster.id,_needJewel);
				break;
			case ObjectType.Eliminate:
				Obstacle obs = _selectObject.GetComponent<Obstacle>();
				obs.MFinishEliminate();
				EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.OBSTACLE,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,obs.cMaster.id,_needJewel);
				break;
			
			case ObjectType.SlotAgain:
				ExploreLotteryDialog lottery = _selectObject.GetComponent<ExploreLotteryDialog>();
				lottery.SlotAgainAction();
				EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.EXPLORE,EnumEffectMeasureCategory2.SLOT_AGAIN,EnumMasterDataParam.ERA_ID_2,0,_needJewel);
				break;
			case ObjectType.Goal:
				GoalListMaker goal = _selectObject.GetComponent<GoalListMaker>();
				goal.SkipFinish();
				EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.GOAL,EnumEffectMeasureCategory2.SPEEDUP,EnumMasterDataParam.ERA_ID_2,0,_needJewel);
				break;
		}
	}
	
	private bool CheckTutorial(Button_Kind kind){
		// Outside a tutorial every button passes. Inside one, CLOSE and unknown kinds are refused,
		// while YES and NO pass. During events 3 and 31, YES moves tutorialCount from 3 to 4, and
		// NO moves it from 4 back to 3 and shows the arrow again.
		if(TutorialController.InTutorialNow()){
			switch(kind){
				case Button_Kind.CLOSE :
					return false;
				case Button_Kind.YES :
					switch(TutorialController.GetCurrentTutorialEvent()){
						case 3:
						case 31:
							if(TutorialController.tutorialCount == 3)
								TutorialController.tutorialCount++;
							break;
					}
					return true;
				case Button_Kind.NO :
					switch(TutorialController.GetCurrentTutorialEvent()){
						case 3:
						case 31:
							if(TutorialController.tutorialCount == 4){
								TutorialController.tutorialCount--;
								MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(true);
							}
							break;
					}
					return true;
				default :
					return false;
			}
		}else{
			return true;
		}
	}
	
	/// <summary>
	/// Hides the base close, so every close runs the NO tutorial check, including the close after a
	/// successful "yes".
	/// </summary>
	private new void CloseDialog(){
		if(!CheckTutorial(Button_Kind.NO))
			return;
		base.CloseDialog();
	}
	
}
