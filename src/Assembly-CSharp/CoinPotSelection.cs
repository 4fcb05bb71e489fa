/*
 * Builds the action menu for a selected coin pot and carries out the chosen action. Initalize
 * stores the pot, sets the title and creates buttons whose set depends on the pot's status. Each
 * button is named after its action, and that name comes back into ButtonMessageReceiver, which
 * opens the matching dialog or calls the pot. When a collect button exists, Update pushes the
 * pot's saved coin count into its label every frame.
 */
using Dino.Tween;
using UnityEngine;
using DinosaurLib;


public class CoinPotSelection : MainSelection
{
    private CoinPot _coinPot;

    private CollectButton collectButton;
	
	
	// Update is called once per frame
	void Update () 
    {
        if (collectButton)
        {
            // collectButton is only created for pots that are not building, so in the building
            // state this does nothing.
            collectButton.SettingSavingCoin(_coinPot.cData.savingCoin);
        }
	}

    public void Initalize(CoinPot selection)
    {
        _coinPot = selection;
        SetTitle(_coinPot.cMaster.name);
        MakeButton();
    }

    private void MakeButton()
    {
        GameObject prefab = Resources.Load(buttonPrefabPath) as GameObject;
        GameObject obj = Instantiate(prefab) as GameObject;
        SetButtonImage(obj, _prefab, "icon_main_move");
        obj.name = "move";
        SetButtonName(obj, Localization.instance.Get("MainPageMoveButton"));
        // Move is always offered; the remaining buttons depend on status and are handed to
        // SetButtonPostion in the order they are created.
        SetButtonPostion(obj, _buttonNo);

        if (_coinPot.cData.status != ConstValue.STATUS_BUILDING)
        {
            obj = Instantiate(prefab) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_sell");
            obj.name = "sell";
            SetButtonName(obj, Localization.instance.Get("MainPageSellButton"));
            SetButtonPostion(obj, _buttonNo);

            // Upgrade needs a finished pot, a nonzero upgradeId and a player level at least that
            // of the follow-up master entry. upgradeId minus one is the list index, so upgradeId 4
            // reads masterCoinPotLists[3].
            if (_coinPot.cData.status == ConstValue.STATUS_END && _coinPot.cMaster.upgradeId != 0 &&
                CalcPlayerLv.CalcLv() >= DApiReceiverData.masterCoinPotLists[_coinPot.cMaster.upgradeId - 1].level)
            {// upgradable
                obj = Instantiate(prefab) as GameObject;
                SetButtonImage(obj, _prefab, "icon_main_upgrade");
                obj.name = "upgrade";
                SetButtonName(obj, Localization.instance.Get("MainPageUpgradeButton"));
                SetButtonPostion(obj, _buttonNo);
            }
            if (_coinPot.cData.status == 3)
            {
                obj = Instantiate(prefab) as GameObject;
                SetButtonImage(obj, _prefab, "icon_main_finish");
                obj.name = "finish";
                SetButtonName(obj, Localization.instance.Get("MainPageFinishButton"));
                SetButtonPostion(obj, _buttonNo);
            }
            obj = Instantiate(prefab) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_info");
            obj.name = "info";
            SetButtonName(obj, Localization.instance.Get("MainPageInfoButton"));
            SetButtonPostion(obj, _buttonNo);


            // 通常の収穫
            obj = Instantiate(prefab) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_collect");
            obj.name = "collect";
            SetButtonName(obj, Localization.instance.Get("MainPageCollectButton"));
            SetButtonPostion(obj, _buttonNo);

            // Child label placed 50 units right of the collect icon. CollectButton.Initalize sets
            // it to $0, and Update then keeps it at the saved coin count.
            GameObject batchObject = new GameObject();
            batchObject.name = "batchLabel";
            batchObject.transform.parent = obj.transform;
            batchObject.layer = obj.layer;
            batchObject.transform.localScale = BUTTON_TEXT_SCALE;
            batchObject.transform.localPosition = new Vector3(50, 0,  0);
            batchObject.transform.localRotation = Quaternion.identity;
            UILabel label2 = batchObject.AddComponent<UILabel>();
            
            GameObject font = Resources.Load("Atlas/Font/ArialBlackFont32") as GameObject;
            
            label2.font = font.GetComponent<UIFont>();
            label2.depth = 1;
            label2.color = Color.white;
            label2.pivot = UIWidget.Pivot.Center;
            label2.effectStyle = UILabel.Effect.Outline;
            label2.effectColor = Color.black;

            collectButton = obj.AddComponent<CollectButton>();

            // Passing this selection's object makes the collect button's clicks arrive in this
            // class's ButtonMessageReceiver.
            collectButton.Initalize(gameObject, label2);
        }
        else
        {
            // While building, only move and finish are offered.
            obj = Instantiate(prefab) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_finish");
            obj.name = "finish";
            SetButtonName(obj, Localization.instance.Get("MainPageFinishButton"));
            SetButtonPostion(obj, _buttonNo);
        }
    }

    private void ButtonMessageReceiver(string buttonName)
    {
        switch (buttonName)
        {
            case "collect":
                _coinPot.MCollect();
                break;

            case "move":
                _coinPot.MMoveObject(true);
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectCoinPotObject(_coinPot));
                break;

            case "sell":
                // Sells for half the purchase price using integer division, so 75 coins gives 37.
                MainGUI.GetMainGUI().SetSellDialog(SellDialog.SellType.Building, _coinPot.cMaster.coinsToBuy / 2, _coinPot.gameObject);
                break;

            case "info":
                MainGUI.GetMainGUI().SetInfoDialog(_coinPot.cMaster, 0);
                break;

            case "upgrade":

                int value = DApiReceiverData.masterCoinPotLists[_coinPot.cMaster.upgradeId - 1].coinsToBuy;
                // Compares the price with the current era's coin balance, using nowEraId minus one
                // as the index. Enough coins opens the confirmation; otherwise the shortage dialog
                // shows the needed amount.
                if (DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] >= value)
                { // コイン足りている
                    MainGUI.GetMainGUI().SetUpgradeDialog(UpgradeDialog.ValueType.Coin, value, _coinPot.gameObject, UpgradeDialog.UpgradeType.Normal);
                }
                else
                {
                    MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.coin, value, null);
                }

                break;

            case "finish":
                FinishAction();
                break;

            default:
                DebugPlayMode.Log(buttonName);
                break;
        }
    }

    private void FinishAction()
    {
        // Whole seconds elapsed since buildBeginDateTime; the int cast drops fractions.
        int aftBuiltTime = (int)(DinoDateTime.GetDinosaurPstTime() - _coinPot.cData.buildBeginDateTime).TotalSeconds;
        int leftBuiltTime = 0;

        // Remaining time is build time minus elapsed, for example 3600 - 1000 = 2600 seconds. An
        // upgrade uses the next level's build time, and any other status leaves 0.
        if (_coinPot.cData.status == ConstValue.STATUS_BUILDING)
        {
            leftBuiltTime = _coinPot.cMaster.buildTime - aftBuiltTime;
        }
        else if (_coinPot.cData.status == ConstValue.STATUS_UPGRADE)
        {
            leftBuiltTime = DApiReceiverData.masterCoinPotLists[_coinPot.cMaster.upgradeId - 1].buildTime - aftBuiltTime;
        }

        MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Building, leftBuiltTime, _coinPot.gameObject);
    }
}
