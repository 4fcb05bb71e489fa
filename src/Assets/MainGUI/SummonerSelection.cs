/*
 * Builds the action menu for a selected summoner and sends its clicks either to the summoner or to
 * MainGUI. Move and summon are always added. Status 1 adds finish, and any other status adds info,
 * so exactly one of these two appears.
 */
using UnityEngine;

public class SummonerSelection : MainSelection
{
	Summoner	summoner;

	public void Initalize(Summoner selection){
		summoner = selection;
		SetTitle(summoner.cMaster.name);
		MakeButton();
	}
	
	private void MakeButton(){
		GameObject prefab = Resources.Load(buttonPrefabPath) as GameObject;
		GameObject btn;
		
		btn = Instantiate(prefab) as GameObject;
		SetButtonImage(btn,_prefab,"icon_main_move",false);
		btn.name = "move";
		SetButtonName(btn, Localization.instance.Get("MainPageMoveButton"));
		SetButtonPostion(btn,_buttonNo);

		// Finish exists only while status is 1, which is also the only status that hides info.
		if(summoner.cData.status == 1){
			btn = Instantiate(prefab) as GameObject;
			SetButtonImage(btn,_prefab,"icon_main_finish",false);
			btn.name = "finish";
			SetButtonName(btn, Localization.instance.Get("MainPageFinishButton"));
			SetButtonPostion(btn,_buttonNo);
		}

		if(summoner.cData.status != 1){
			btn = Instantiate(prefab) as GameObject;
			SetButtonImage(btn,_prefab,"icon_main_info",false);
			btn.name = "info";
			SetButtonName(btn, Localization.instance.Get("MainPageInfoButton"));
			SetButtonPostion(btn,_buttonNo);
		}

		btn = Instantiate(prefab) as GameObject;
		SetButtonImage(btn,_prefab,"icon_main_summon",false);
		btn.name = "summoner";
		SetButtonName(btn, Localization.instance.Get("MainPageSummonerButton"));
		SetButtonPostion(btn,_buttonNo);
	}
	////////////////////////////////////
	private void ButtonMessageReceiver(string buttonName){
		switch(buttonName){
		case "move":
			summoner.MMoveObject(true);
			// The selection coroutine runs on MainGUI's object, not on this menu.
			MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectSummonerObject(summoner));
			break;
		case "info":
			// Info is always opened with level 0 for a summoner.
			MainGUI.GetMainGUI().SetInfoDialog(summoner.cMaster,0);
			break;
		case "finish":
			int ss = (int)(DinoDateTime.GetDinosaurPstTime() - summoner.cData.buildBeginDateTime).TotalSeconds;
			// Remaining time comes straight from cMaster.buildTime minus the elapsed seconds; for
			// example, buildTime 300 with 100 seconds elapsed passes 200.
			MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Building,summoner.cMaster.buildTime - ss, summoner.gameObject);
			break;
		case "summoner":
			// The summon page is built for the summoner's eraId.
			MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().MakeSummonerPage(summoner.cMaster.eraId));
			break;
		default:
			DebugPlayMode.Log(buttonName);
			break;
		}
	}
}
