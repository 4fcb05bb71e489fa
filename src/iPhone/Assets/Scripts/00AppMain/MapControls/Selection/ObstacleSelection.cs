/*
 * Builds the panel for a selected obstacle and handles its presses. Initalize stores the obstacle,
 * titles the panel and makes one button: eliminate with a coin-cost label when cData.canceling is
 * 1, otherwise finish. Every press passes CheckTutorial first. Eliminate then checks the player's
 * level and the coins of the current era. Finish recomputes the time left before opening the
 * finish dialog.
 */
using UnityEngine;
using System;
using P31;
using DinosaurLib;

public class ObstacleSelection : MainSelection
{
	private Obstacle _obstacle;
	
	public ObstacleSelection(){
		return;
	}
	
	public void Initalize(Obstacle obstacle){
		 _obstacle = obstacle;
		SetTitle (_obstacle.cMaster.name);
		MakeButton();
		return;
	}
	
	
	private void MakeButton (){
		var prefab = Resources.Load(buttonPrefabPath) as GameObject;
		GameObject button ;
		if (_obstacle.cData.canceling == 1){
		button = Instantiate(prefab) as GameObject;
		SetButtonImage(button,_prefab, "icon_main_eliminate" , false);
		button.name = "eliminate" ;
		SetButtonName(button, Localization.instance.Get("MainPageEliminateButton"));
		// Extra child label that shows the coin cost, placed 50 units right of the button centre
		// on the panel's layer and drawn at depth 3.
		GameObject label = new GameObject ();
		label.name = "batchLabel";
		label.layer = gameObject.layer;
		label.transform.parent = button.transform;
		label.transform.localScale = BUTTON_TEXT_SCALE;
		label.transform.localPosition = new Vector3 (50,0,0);
		label.transform.localRotation = Quaternion.identity;
		UILabel myLabel = label.AddComponent<UILabel>();
		
		GameObject ArialFont = Resources.Load ("Atlas/Font/ArialBlackFont32") as GameObject;
		myLabel.font = ArialFont.GetComponent<UIFont> ();
		myLabel.effectStyle = UILabel.Effect.Outline;
		myLabel.effectColor = Color.black;
		myLabel.color = Color.white;
		//Coin式表現
		myLabel.text = "-$" + CoinDigit  (_obstacle.cMaster.coinsToBuy) ;
		
		myLabel.depth = 3;
		SetButtonPostion(button,_buttonNo);
		}else{
		button = Instantiate(prefab) as GameObject;
		SetButtonImage(button,_prefab, "icon_main_finish" , false);
		button.name = "finish";
		SetButtonName(button, Localization.instance.Get("MainPageFinishButton") );
		SetButtonPostion(button,_buttonNo);
		}
		return;
	}
	
	private void ButtonMessageReceiver (string buttonName) {
		if(!CheckTutorial()) {return ;}

		switch (buttonName) {
		case "eliminate" :
			if ( CalcPlayerLv.CalcLv() >= _obstacle.cMaster.level) {
				// Coins are kept per era and nowEraId is 1-based, so era 1 reads index 0. A
				// shortfall opens the shortage dialog; a level too low opens the sorry dialog with
				// the required level.
				if (_obstacle.cMaster.coinsToBuy <= DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1]) {
					_obstacle.MEliminateObstacle();
					MainGUI.GetMainGUI().	StartCoroutine(MainGUI.GetMainGUI().SelectObstacleObject(_obstacle));
				} else {
					MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.coin , _obstacle.cMaster.coinsToBuy, null);
				}
			} else {
				MainGUI.GetMainGUI ().SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry") , string.Format (Localization.instance.Get("NoLevelObstacleText"), _obstacle.cMaster.level), false);
			}
			break;
		case "finish" :
			// 現在の時刻を取得
			DateTime now = DinoDateTime.GetDinosaurPstTime();
			// 残り時間を再計算
			int diffTime = (int)(now - _obstacle.cData.cancelingBeginDateTime).TotalSeconds;
			// Remaining seconds are the elimination time minus the seconds since canceling began,
			// e.g. 600 − 250 = 350. Once more than fEliminateTime seconds have passed, the value
			// is negative.
			int remainingTime = (int)_obstacle.fEliminateTime - diffTime;
			MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Eliminate,
			                                     (int)remainingTime, _obstacle.gameObject);
			break;
		default:
			break;
		}
		return;
	}
	/// <summary>
	/// Outside the tutorial everything passes. Event 23 passes only at tutorialCount 2, and moves
	/// the tutorial on to event 24. Event 24 always passes, and if the count is still 2 it advances
	/// it to 3. Every other event is refused.
	/// </summary>
	private bool CheckTutorial () {
		if (TutorialController.InTutorialNow())
		{
			int tutorialId = TutorialController.GetCurrentTutorialEvent();
			switch (tutorialId)
			{
			case 23:
				if (TutorialController.tutorialCount == 2)
				{
					TutorialController.SetNextTutorialEvent(24);
					MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
					return true;
				}
				return false;
			case 24:
				if (TutorialController.tutorialCount == 2)
				{
					TutorialController.tutorialCount ++;
					MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
				}
				
				return true; 
			default:
				return false;
			}
		}
		return true;
	}
}
