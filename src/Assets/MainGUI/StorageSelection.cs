/*
 * Builds the action menu for a selected storage building and sends its button clicks either to the
 * storage or to MainGUI dialogs. Which buttons appear depends on cData.status and upgradeLevel.
 * Initalize must set the storage before MakeButton reads it.
 */
using UnityEngine;

public class StorageSelection : MainSelection
{
	Storage	storage;

	public void Initalize(Storage selection){
		storage = selection;
		SetTitle(storage.cMaster.name);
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

		// Sell and info are both left out when status is 1.
		if(storage.cData.status != 1){
			btn = Instantiate(prefab) as GameObject;
			SetButtonImage(btn,_prefab,"icon_main_sell",false);
			btn.name = "sell";
			SetButtonName(btn, Localization.instance.Get("MainPageSellButton"));
			SetButtonPostion(btn,_buttonNo);
		}
		// Finish appears for every status except 2. At status 2, upgrade is offered instead, but
		// only while upgradeLevel is below the number of masterStorageStatus entries. For example,
		// with 3 entries, levels 0 to 2 show upgrade and level 3 shows neither button.
		if(storage.cData.status != 2){
			btn = Instantiate(prefab) as GameObject;
			SetButtonImage(btn,_prefab,"icon_main_finish",false);
			btn.name = "finish";
			SetButtonName(btn, Localization.instance.Get("MainPageFinishButton"));
			SetButtonPostion(btn,_buttonNo);
		}
		else if(storage.cData.upgradeLevel < storage.cMaster.masterStorageStatus.Length){
			btn = Instantiate(prefab) as GameObject;
			SetButtonImage(btn,_prefab,"icon_main_upgrade",false);
			btn.name = "upgrade";
			SetButtonName(btn, Localization.instance.Get("MainPageUpgradeButton"));
			SetButtonPostion(btn,_buttonNo);
		}

		if(storage.cData.status != 1){
			btn = Instantiate(prefab) as GameObject;
			SetButtonImage(btn,_prefab,"icon_main_info",false);
			btn.name = "info";
			SetButtonName(btn, Localization.instance.Get("MainPageInfoButton"));
			SetButtonPostion(btn,_buttonNo);
		}
	}
	////////////////////////////////////
	private void ButtonMessageReceiver(string buttonName){
		switch(buttonName){
		case "move":
			storage.MMoveObject(true);
			// The coroutine is started on MainGUI's object rather than on this menu.
			MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectStorageObject(storage));
			break;
		case "sell":
			// The sell value is half of coinsToBuy, so 100 gives 50.
			MainGUI.GetMainGUI().SetSellDialog(SellDialog.SellType.Building,storage.cMaster.coinsToBuy/2,storage.gameObject);
			break;
		case "info":
			MainGUI.GetMainGUI().SetInfoDialog(storage.cMaster,storage.cData.upgradeLevel);
			break;
		case "finish":
			// ss is the number of whole seconds since building began. The dialog receives the
			// remaining time, which is the required time minus ss; for example, 600 required with
			// 150 elapsed passes 450.
			int ss = (int)(DinoDateTime.GetDinosaurPstTime() - storage.cData.buildBeginDateTime).TotalSeconds;
			MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Building,storage.GetRequiredTime() - ss, storage.gameObject);
			break;
		case "upgrade":
			MainGUI.GetMainGUI().SetStorageUpgradeDialog(storage);
			break;
		default:
			DebugPlayMode.Log(buttonName);
			break;
		}
	}
}
