/*
 * Builds the action panel for when nothing on the map is selected and handles its presses. Buttons
 * are made in Start, with no Initalize call. On the current player's own map the panel offers
 * shop, friend, option and history; on another player's map it offers friend and go home.
 * ButtonMessageReceiver dispatches on the button name and gates most actions through
 * CheckTutorial. Inside the tutorial, CheckTutorial uses tutorialCount to allow the shop button
 * only at the expected step.
 */
using UnityEngine;
using P31;

public class NoneSelection : MainSelection
{	
	public NoneSelection(){
		return;
	}
	
	private void Start () {
		MakeButton();
		return;
	}
	
	private void MakeButton (){	
		var prefab = Resources.Load(buttonPrefabPath) as GameObject;

		GameObject button;
		if(CurrentPlayer.IsPlayer()){
		button = Instantiate(prefab) as GameObject;
		SetButtonImage(button, _prefab, "icon_main_shop" , false);
		button.name = "shop";
		SetButtonName(button, Localization.instance.Get("MainPageShopButton") );     
		SetButtonPostion(button,_buttonNo);
		
			button = Instantiate(prefab) as GameObject;
			SetButtonImage(button, _prefab, "icon_main_friends" , false);
			button.name = "friend" ;
			// The friend label is written straight onto the child UILabel instead of through
			// SetButtonName.
			button.GetComponentInChildren<UILabel>().text =  Localization.instance.Get("MainPageSocialButton");
			SetButtonPostion(button, _buttonNo);
		
			button = Instantiate(prefab) as GameObject;
			SetButtonImage(button,_prefab, "icon_main_options" , false);
			button.name = "option";
			SetButtonName(button, Localization.instance.Get("MainPageOptionButton") );		
			SetButtonPostion(button, _buttonNo);

			button = Instantiate(prefab) as GameObject;
			SetButtonImage(button,_prefab, "icon_main_history" , false);
			button.name = "history";
			SetButtonName(button, Localization.instance.Get("MainPageHistoryButton"));
			SetButtonPostion(button,_buttonNo);
		} else { 
			button = Instantiate(prefab) as GameObject;
			SetButtonImage(button, _prefab, "icon_main_friends" , false);
			button.name = "friend" ;
			button.GetComponentInChildren<UILabel>().text =  Localization.instance.Get("MainPageSocialButton");
			SetButtonPostion(button, _buttonNo);
			
			button = Instantiate(prefab) as GameObject;
			SetButtonImage(button,_prefab, "icon_main_gohome" , false);
			button.name = "gohome";
			SetButtonName(button, Localization.instance.Get("MainPageGoHomeButton"));
			SetButtonPostion(button,_buttonNo);
		}
		
		return;
	}
	
		
	/// <summary>
	/// Go home is not tutorial-gated. "beafriends" opens the friend invite when social is in use
	/// and the login dialog otherwise.
	/// </summary>
	private void ButtonMessageReceiver (string buttonName){
		switch (buttonName) {
		case "shop" :
			if (!CheckTutorial(MainSelection.Button_Kind.SHOP)){ return ;} 
			MainGUI.GetMainGUI().GoShopPage();
			break;
		case "friend" :
			if (!CheckTutorial(MainSelection.Button_Kind.FRIEND)){ return ;} 
			MainGUI.GetMainGUI().SetFriendDialog();
			break;
		case "option" :
			if (!CheckTutorial(MainSelection.Button_Kind.OPTION)){ return ;} 
			MainGUI.GetMainGUI().SetOptionDialog();
			break;
		case "history" :
			if (!CheckTutorial(MainSelection.Button_Kind.HISTORY)){ return ;} 
			MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().MakeHistoryPage());
			break;
		case "gohome" :
			MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().GoHome());
			break;
		case "beafriends" :
			if(PlatformManager.UsedSocial())
			{
				UnityGameCenter.ShowInviteFriends(CurrentPlayer.friendGameCenterID);
			}else{
				MainGUI.GetMainGUI().SetGCLoginDialog();
			}
			break;
	
		}	
		return ;
	}	
	/// <summary>
	/// Outside the tutorial everything passes. Inside it, option and friend are refused and only
	/// shop can pass. Each listed event needs a specific tutorialCount: event 1 needs 0; events 2,
	/// 14, 16, 28 and 32 need 1; event 30 needs 3; event 7 needs 5. On a match the arrow is hidden
	/// and the count goes up by one, so a second tap at the same step is refused. Kinds not listed,
	/// such as history, end up refused.
	/// </summary>
	private bool CheckTutorial ( MainSelection.Button_Kind kind ) {
		if (TutorialController.InTutorialNow())
		{
			int tutorialId = TutorialController.GetCurrentTutorialEvent();
			switch (kind)
			{
			case MainSelection.Button_Kind.OPTION:
				return false;
			case MainSelection.Button_Kind.FRIEND:
				return false;
			case MainSelection.Button_Kind.SHOP:
				switch (tutorialId)
				{
				case 1:
					if (TutorialController.tutorialCount == 0)
					{
						MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
						TutorialController.tutorialCount ++;
						return true;
					}
					return false;
				case 28:
				case 32:
				case 14:
				case 16:
				case 2:
					if (TutorialController.tutorialCount == 1)
					{
						MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
						TutorialController.tutorialCount ++;
						return true;
					}
					return false;
				case 30:
					if (TutorialController.tutorialCount == 3)
					{
						MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
						TutorialController.tutorialCount ++;
						return true;
					}
					return false;
				case 7:
					if (TutorialController.tutorialCount == 5)
					{
						MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
						TutorialController.tutorialCount ++;
						return true;
					}
					return false;
				default:
					return false;
				}
				break;
			}
			return false;
		}
		return true;
	}
}
