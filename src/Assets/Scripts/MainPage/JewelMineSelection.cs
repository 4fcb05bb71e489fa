/*
 * Builds and handles the action menu for a selected jewel mine. Initalize stores the mine, sets
 * its title and creates move, sell, info and check buttons in that fixed order. Clicks arrive by
 * button name in ButtonMessageReceiver, which calls straight into the mine or MainGUI without any
 * tutorial check.
 */
using UnityEngine;

/// ================================================================================ ///
/// <summary>
/// ジュエルマイン選択メニュー管理クラス
/// </summary>
/// ================================================================================ ///
public class JewelMineSelection : MainSelection
{
    #region Field

    /// <summary>
    /// Set by Initalize; every action below reads it.
    /// </summary>
    JewelMine jewelMine;

    #endregion

    public void Initalize(JewelMine selection)
    {
        jewelMine = selection;
        SetTitle(jewelMine.cMaster.name);
        MakeButton();
    }

    /// <summary>
    /// Always four buttons, placed from right to left as _buttonNo advances.
    /// </summary>
    void MakeButton()
    {
        GameObject prefab = Resources.Load(buttonPrefabPath) as GameObject;

        GameObject button = Instantiate(prefab) as GameObject;
        SetButtonImage(button, _prefab, "icon_main_move");
        button.name = "move";
        SetButtonName(button, Localization.instance.Get("MainPageMoveButton"));
        SetButtonPostion(button, _buttonNo);

        button = Instantiate(prefab) as GameObject;
        SetButtonImage(button, _prefab, "icon_main_sell");
        button.name = "sell";
        SetButtonName(button, Localization.instance.Get("MainPageSellButton"));
        SetButtonPostion(button, _buttonNo);

        button = Instantiate(prefab) as GameObject;
        SetButtonImage(button, _prefab, "icon_main_info");
        button.name = "info";
        SetButtonName (button, Localization.instance.Get("MainPageInfoButton"));
        SetButtonPostion(button, _buttonNo);
        
        button = Instantiate(prefab) as GameObject;
        SetButtonImage(button, _prefab, "icon_main_check");
        button.name = "check";
        SetButtonName (button, Localization.instance.Get("MainPageCheckButton"));
        SetButtonPostion(button, _buttonNo);
    }

    #region Action

    void ButtonMessageReceiver(string buttonName)
    {
        switch (buttonName)
        {
            case "move":
                // Marks the mine as moving, then starts the selection coroutine on MainGUI's
                // object.
                jewelMine.MMoveObject(true);
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectJewelMineObject(jewelMine));
                break;

            case "sell":
                // The mine sells for half of coinsToBuy, rounded down by integer division, with no
                // occupancy check like the one habitats have.
                MainGUI.GetMainGUI().SetSellDialog(SellDialog.SellType.Building, jewelMine.cMaster.coinsToBuy / 2, jewelMine.gameObject);
                break;

            case "info":
                MainGUI.GetMainGUI().SetInfoDialog(jewelMine.cMaster);
                break;

            case "check":
                // The remaining time comes from the mine's own GetFinishTime, and unlike the other
                // finish dialogs, no GameObject is passed.
                MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.JewelMine, jewelMine.GetFinishTime());
                break;

            default:
                DebugPlayMode.Log(buttonName);
                break;
        }
    }

    #endregion
}
