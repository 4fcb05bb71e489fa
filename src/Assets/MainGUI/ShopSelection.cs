/*
 * Shows a confirm/cancel bar for a shopping action on a selected object and routes the two button
 * clicks to that object's ObjectCollider. Every frame, CheckTouched enables the OK button only
 * while the collider's boNoTouchOther flag is set. During tutorial events 2, 7 and 30, the
 * tutorial arrow is shown and hidden along with OK, and pressing OK moves the tutorial to its next
 * step. Initalize must run before the first Update, because CheckTouched reads _ok and
 * _selectScript, which are set there.
 */
using UnityEngine;

public class ShopSelection : MainSelection
{
	GameObject 				_select;
    ObjectCollider			_selectScript;
	MainChoiseButton		_ok;
	////////////////////////////////////////////////////////
	void Update(){
		CheckTouched();
	}
	////////////////////////////////////////////////////////
	public void Initalize(GameObject selection){
		_select = selection;
		_selectScript = _select.GetComponent<ObjectCollider>();
		SetTitle(Localization.instance.Get("MainPageMoveTitle"));
		MakeButton();
	}
	////////////////////////////////////////////////////////
	private void MakeButton(){
		GameObject prefab = Resources.Load(buttonPrefabPath) as GameObject;
		GameObject btn;
		
		btn = Instantiate(prefab) as GameObject;
		SetButtonImage(btn,_prefab,"icon_main_cancel",false);
		btn.name = "cancel";
		SetButtonName(btn, Localization.instance.Get("MainPageCancelButton"));
		SetButtonPostion(btn,_buttonNo);

		btn = Instantiate(prefab) as GameObject;
		SetButtonImage(btn,_prefab,"icon_main_check",false);
		btn.name = "ok";
		SetButtonName(btn, Localization.instance.Get("MainPageOkButton"));
		SetButtonPostion(btn,_buttonNo);

		// _ok keeps the second button so CheckTouched can switch its collider and color.
		_ok = btn.GetComponent<MainChoiseButton>();
	}
	////////////////////////////////////
	public void ButtonMessageReceiver(string buttonName){
		switch(buttonName){
		case "ok":
			// Inside a tutorial, CheakTutorial advances the tutorial step before the shopping
			// action completes.
			if (!CheakTutorial(Button_Kind.OK)) return;
			ObjectCollider o = _select.GetComponent<ObjectCollider>();			
			o.MDoneShopping();
			break;
		case "cancel":
			// Cancel does nothing during a tutorial, because CheakTutorial returns false for every
			// non-OK button.
			if(CheakTutorial(Button_Kind.CANCEL))
				_select.GetComponent<ObjectCollider>().MCancelShopping();
			break;
		default:
			DebugPlayMode.LogError("Can't action!");
			break;
		}
	}
	////////////////////////////////
	private void CheckTouched(){
		// The collider's enabled state serves as the remembered button state, so the color and
		// arrow change only when the flag flips, not every frame.
		if(!_ok.collider.enabled){
			if(_selectScript.boNoTouchOther){
				_ok.MoveChnageButtonColor(false);
				//////
				if(TutorialController.InTutorialNow()){
					switch(TutorialController.GetCurrentTutorialEvent()){
					case 2:
					case 7:
					case 30:
						MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(true);
						break;
					}
				}
				//////			
				_ok.collider.enabled = true;
			}
		}
		else{
			if(!_selectScript.boNoTouchOther){				
				_ok.MoveChnageButtonColor(true);
				//////
				if(TutorialController.InTutorialNow()){
					switch(TutorialController.GetCurrentTutorialEvent()){
					case 2:
					case 7:
					case 30:
						MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
						break;
					}
				}
				//////
				_ok.collider.enabled = false;				
			}
		}
	}
	////////////////////////////
	bool CheakTutorial(Button_Kind type){
		// Outside a tutorial, any button passes. Inside one, only OK passes, and at event 2, 7 or
		// 30 it also sets the following event and hides the arrow. For example, at event 7 OK sets
		// the next event to 8.
		if(TutorialController.InTutorialNow()){
			if(type == Button_Kind.OK){
				int currentTutorial = TutorialController.GetCurrentTutorialEvent();
				switch(currentTutorial){
				case 2:
					TutorialController.SetNextTutorialEvent(3);
					MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
					break;
				case 7:
					TutorialController.SetNextTutorialEvent(8);
					MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
					break;
				case 30:
					TutorialController.SetNextTutorialEvent(31);
					MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
					break;
				}
				// OK is allowed even at tutorial events other than these three; they are simply
				// not advanced.
				return true;
			}
			else {
				return false;
			}
		}
		else {
			return true;
		}
	}
}
