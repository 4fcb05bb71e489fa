/*
 * Builds the action menu for a selected decoration and performs the chosen action. Decorations of
 * mode 1 get a single edit-path button, and all others get move, sell, buy-another with a price
 * label, and info. ButtonMessageReceiver switches on each button's object name, so the names set
 * here and the case labels must match.
 */
using UnityEngine;
using DinosaurLib;

public class DecorationSelection : MainSelection
{
    private CDecoration _decoration;

    public void Initalize(CDecoration decoration)
    {
        _decoration = decoration;
        SetTitle(_decoration.cMaster.name);
        MakeButton();
    }

    private void MakeButton()
    {
        GameObject prefab = Resources.Load(buttonPrefabPath) as GameObject;
        GameObject obj;

        if (_decoration.cMaster.mode != 1)
        {
            obj = Instantiate(prefab) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_move");
            obj.name = "move";
            SetButtonName(obj, Localization.instance.Get("MainPageMoveButton"));
            SetButtonPostion(obj, _buttonNo);

            obj = Instantiate(prefab) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_sell");
            obj.name = "sell";
            SetButtonName(obj, Localization.instance.Get("MainPageSellButton"));
            SetButtonPostion(obj, _buttonNo);


            //半分プレハブ、半分中身を生成したかった...
            obj = Instantiate(prefab) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_buyanother");
            obj.name = "buy another";
            SetButtonName(obj, Localization.instance.Get("MainPageBuyAnotherButton"));

            // The price label is attached before the button is positioned. It shows the purchase
            // cost as "-$" plus CoinDigit, 50 units right of the icon.
            GameObject batchObject = new GameObject();
            batchObject.name = "batchLabel";
            batchObject.layer = gameObject.layer;
            batchObject.transform.parent = obj.transform;
            batchObject.transform.localScale = BUTTON_TEXT_SCALE;
            batchObject.transform.localPosition = new Vector3(50, 0);
            UILabel label2 = batchObject.AddComponent<UILabel>();
            GameObject font = Resources.Load("Atlas/Font/ArialBlackFont32") as GameObject;
            label2.font = font.GetComponent<UIFont>();
            label2.text = "-$";
            label2.color = Color.white;
            label2.effectColor = Color.black;
            label2.effectStyle = UILabel.Effect.Outline;
            // Replaces the placeholder "-$" set above, so only the full price text is shown.
            label2.text = "-$" + MainSelection.CoinDigit(_decoration.cMaster.coinsToBuy);
            label2.depth = 3;
            label2.color = Color.white;
            label2.pivot = UIWidget.Pivot.Top;

            SetButtonPostion(obj, _buttonNo);

            
            obj = Instantiate(prefab) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_info");
            obj.name = "info";
            SetButtonName(obj, Localization.instance.Get("MainPageInfoButton"));
            SetButtonPostion(obj, _buttonNo);
        }
        else
        {
            obj = Instantiate(prefab) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_editpaths");
            obj.name = "edit path";
            SetButtonName(obj, Localization.instance.Get("MainPageEditPathButton"));
            SetButtonPostion(obj, _buttonNo);
        }
    }

    private void ButtonMessageReceiver(string buttonName)
    {

        switch (buttonName)
        {
            case "move":
                _decoration.MMoveObject(true);
                // The decoration is first put into move mode, then the main GUI switches to
                // selecting it.
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectDecorationObject(_decoration));
                break;

            case "sell":
                // Half the purchase price using integer division, so 75 gives 37.
                MainGUI.GetMainGUI().SetSellDialog(SellDialog.SellType.Building, _decoration.cMaster.coinsToBuy / 2, _decoration.gameObject);
                break;

            case "buy another":
                // Compares the current era's coins (index nowEraId - 1) with the full price before
                // sending MBuyAnother to the decoration; otherwise the shortage dialog shows the
                // needed amount.
                if (DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] >= _decoration.cMaster.coinsToBuy)
                {
                    _decoration.SendMessage("MBuyAnother");
                }
                else
                {
                    MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.coin, _decoration.cMaster.coinsToBuy, null);
                }

                break;

            case "info":
                MainGUI.GetMainGUI().SetInfoDialog(_decoration.cMaster, 0);
                break;

            case "edit path":
                // Edit path goes straight to path selection without a confirmation dialog.
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectPathObject(true));
                break;

            default:
                DebugPlayMode.Log(buttonName);
                break;
        }
    }
}
