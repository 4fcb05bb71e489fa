/*
 * Builds the action panel shown when the nest is selected and routes its button presses. Initalize
 * stores the nest, sets the title from its master name and then creates the buttons.
 * ButtonMessageReceiver later dispatches on the name each button was given at creation. Every
 * action first passes CheckTutorial, which during the tutorial refuses all but the step being
 * taught. Egg slots get their own buttons, and each carries the slot index that HatchAction
 * expects.
 */
using UnityEngine;
using P31;
using DinosaurLib ;

public class NestSelection : MainSelection
{
	 /// <summary>
	 /// Set by Initalize and read by every other method, so Initalize must run before any button is
	 /// built or pressed.
	 /// </summary>
	 private Nest _nest;
	
	public NestSelection(){
		return;
	}
	
	public void Initalize(Nest selection){
		_nest = selection;
			
		SetTitle (_nest.cMaster.name);
		MakeButton();
		return;
	}
	
	private void MakeButton (){
		 var prefab = Resources.Load(buttonPrefabPath) as GameObject;
		
		GameObject button;
		// While the nest is being moved, only a cancel button is offered and the title switches to
		// the move title; otherwise the normal set is built.
		if (_nest.eState != ObjectCollider.State.STATE_MOVE_DINOSAUR) {
		button = Instantiate(prefab) as GameObject;
		SetButtonImage(button,_prefab, "icon_main_move" , false);
		// This name is the key ButtonMessageReceiver switches on, so it has to match a case label
		// there.
		button.name = "move" ;
		SetButtonName(button, Localization.instance.Get("MainPageMoveButton") );     
		SetButtonPostion(button, _buttonNo);
		// Upgrade is offered only while masterId is below 5, e.g. 4 shows it and 5 hides it.
		if (_nest.cData.masterId < 5) {
			button = Instantiate(prefab) as GameObject;
			SetButtonImage(button,_prefab, "icon_main_upgrade" , false);
			button.name = "upgrade" ;
			SetButtonName(button, Localization.instance.Get("MainPageUpgradeButton") );
			SetButtonPostion(button, _buttonNo);
		}

		button = Instantiate(prefab) as GameObject;
		SetButtonImage(button,_prefab, "icon_main_info" , false);
		button.name = "info" ;
		SetButtonName(button, Localization.instance.Get("MainPageInfoButton") );     
		SetButtonPostion(button, _buttonNo);
		
		// One hatch button per filled egg slot. Empty slots are skipped, but i still tracks the
		// slot position, so eggs in slots 0 and 2 give buttons for indices 0 and 2.
		for (int i = 0; i < _nest.cEggs.Length; i++) {
			if (_nest.cEggs[i] != null) {
				button = Instantiate(prefab) as GameObject;
				SetButtonImage(button,_prefab, string.Format("egg{0:d3}", _nest.cEggs[i].cMaster.id )  , true);
				button.name = "hatch" ;
				SetButtonName(button, Localization.instance.Get("MainPageHatchButton") );
				SetButtonPostion(button, _buttonNo);
				// The generic button component is replaced by EggsButton, which receives the slot
				// index and egg; that is why the "hatch" case in ButtonMessageReceiver does
				// nothing itself.
				Destroy (button.GetComponent<MainChoiseButton>());
				button.AddComponent<EggsButton>().Init(i , _nest.cEggs[i]);
			}
		}
		
		// Buy egg appears only while fewer eggs are counted than there are slots, e.g. 2 of 3.
		if (_nest.iNumEggs < _nest.cEggs.Length) {
			button = Instantiate(prefab) as GameObject;
			SetButtonImage(button,_prefab, "icon_main_buyegg" , false);
			button.name = "buy egg";
			SetButtonName(button, Localization.instance.Get("MainPageBuyEggButton") );
			SetButtonPostion(button,_buttonNo);
		}
		
		} else {
				SetTitle(Localization.instance.Get("DinosaurMoveTitle"));   
				button = Instantiate(prefab) as GameObject;
				SetButtonImage(button,_prefab, "icon_main_cancel" , false);
				button.name = "cancel" ;
				SetButtonName(button, Localization.instance.Get("MainPageCancelButton") );     
				SetButtonPostion(button, _buttonNo);
			}
		return;
	}
	
	private void ButtonMessageReceiver (string buttonName){
		switch (buttonName) {
		case "move" :
			if (!CheckTutorial(MainSelection.Button_Kind.MOVE)){ return ;} 
			_nest.MMoveObject(true);
			MainGUI.GetMainGUI().	StartCoroutine(MainGUI.GetMainGUI().SelectNestObject(_nest));
			break;
		case "info" :
			if (!CheckTutorial(MainSelection.Button_Kind.INFO)){ return ;} 
			MainGUI.GetMainGUI ().SetInfoDialog(_nest.cMaster,POS_TYPE_DIALOG.INFO_PAGE_Nest);
			break;
		case "upgrade":
			if (!CheckTutorial(MainSelection.Button_Kind.UPGRADE)){ return ;} 
			// The upgrade price is looked up in the nest master list by the nest's current master
			// id.
			int jewelToBuyOfNext = DinosaurLib.DApiReceiverData.masterNestLists[_nest.cMaster.id].jewelsToBuy;
			MainGUI.GetMainGUI().SetUpgradeDialog(UpgradeDialog.ValueType.Jewel , jewelToBuyOfNext , _nest.gameObject ,UpgradeDialog.UpgradeType.Normal);
			break;
		case "buy egg":
			if (!CheckTutorial(MainSelection.Button_Kind.BUY_EGG)){ return ;} 
			StartCoroutine(MainGUI.GetMainGUI().MakeShopPage(Shop.PageProperty.Category.EGGS,Shop.PageProperty.Sort.NOATTRIBUTE));
			break;
		case "hatch":
			break;
		case "cancel":
			if (!CheckTutorial(MainSelection.Button_Kind.CANCEL)){ return ;} 
			DinosaurMoveCancel();
			break;
		default:
			DebugPlayMode.Log(buttonName);
			break;
		}
		return;
		
	}
	
	public void HatchAction (int id) {
		if (!CheckTutorial(MainSelection.Button_Kind.HATCH)){ return ;} 
		// An egg whose hatching flag is 1 opens the finish dialog with its remaining time; any
		// other egg opens the place dialog for that slot.
		if (_nest.cEggs[id].cData.hatching == 1) {
				MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Egg,
				                                     _nest.cEggs[id].MGetRemainingTime(), _nest.cEggs[id].gameObject);
		}else{
			MainGUI.GetMainGUI().SetPlaceDialog(id , _nest);
		}
	}
	
	/// <summary>
	/// Leaves move mode by withdrawing move permission through Habitat and putting the nest back to
	/// rest.
	/// </summary>
	public void DinosaurMoveCancel () {
		Habitat.MDisableMoveAllowAll();
		_nest.MSleepObject();
	}
	
	/// <summary>
	/// Returns true outside the tutorial. Inside it, upgrade passes only at event 13, where the
	/// arrow is hidden and tutorialCount is advanced. Hatch passes only at event 4, where the arrow
	/// is pointed at the habitat placement spot. Every other kind is refused.
	/// </summary>
	private bool CheckTutorial ( MainSelection.Button_Kind kind ) {
		if (TutorialController.InTutorialNow())
		{
			int tutorialId = TutorialController.GetCurrentTutorialEvent();
			switch (kind)
			{
			case MainSelection.Button_Kind.INFO:
			case MainSelection.Button_Kind.MOVE:
			case MainSelection.Button_Kind.FINISH:
			case MainSelection.Button_Kind.BUY_EGG:
			case MainSelection.Button_Kind.CANCEL:
				return false;
			case MainSelection.Button_Kind.UPGRADE:
				if (tutorialId == 13)
				{
					MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
					TutorialController.tutorialCount ++;
					return true;
				}
				return false;
			case MainSelection.Button_Kind.HATCH:
				if (tutorialId == 4)
				{
					MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.PLACE_IN_HABITAT_ARROW_POSITION, TutorialArrow.DIRECTION_DOWN);
				}
				else
				{
					return false;
				}
				break;
			default:
				return false;
			}
		}
		return true;
	}
}
