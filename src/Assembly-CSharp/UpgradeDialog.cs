/*
 * Confirmation dialog for paying coins, jewels or food to upgrade the selected object, with a
 * full-nest variant that offers a jewel-priced nest upgrade. Initalize stores the arguments and
 * builds the text. On "yes" a tutorial gate runs first, then the balance for the chosen currency
 * is compared with the price. Either the selected object receives an upgrade message and the
 * dialog closes, or a shortage dialog for the current page opens. Closing always runs the
 * tutorial's NO step before the base close.
 */
using UnityEngine;
using DinosaurLib;

public class UpgradeDialog : Dialog {
    public enum ValueType
    {
        Coin,
        Jewel,
        food
    }

    public enum UpgradeType
    {
        Normal,
        FullNest
    }

    [SerializeField]
    UISprite _icon;

    [SerializeField]
    UILabel _word;

    [SerializeField]
    UILabel _title;

    GameObject _selectObject;
    int _value;
    ValueType _updateType;
    UpgradeType upgradeType;
	// Use this for initialization
	public void Initalize (ValueType type, int value, GameObject selectObject, UpgradeType dialogType, Page_Kind pageType)
    {
        SetAnchorCamera(pageType);
        _selectObject = selectObject;
        upgradeType = dialogType;
        _value = value;
        _updateType = type;
        SetDialog();
	}

    void SetDialog()
    {
        // Only the Normal type picks text by currency; FullNest below sets its own title, icon,
        // price and text.
        if(upgradeType==UpgradeType.Normal)
        {
            _title.text = Localization.instance.Get("UpgradeNormalTitle");
            switch (_updateType)
            {
                case ValueType.Coin:
                    _word.text = string.Format(Localization.instance.Get("UpgradeCoinText"), _value);
                    break;

                case ValueType.Jewel:
                    _word.text = string.Format(Localization.instance.Get("UpgradeJewelText"), _value);
                    break;
                case ValueType.food:
                    _word.text = string.Format(Localization.instance.Get("UpgradeFoodText"), _value);
                    break;
            }

        }

        if (upgradeType==UpgradeType.FullNest)
        {
            _title.text = Localization.instance.Get("Sorry");
            _icon.spriteName = "icon_dlg_sorry";
            Nest nest = GameObjectList.nest.transform.FindChild("Collider").GetComponent<Nest>();
            //次のネストアップグレードに必要なジュエル数をもってきます
            int value = DinosaurLib.DApiReceiverData.masterNestLists[nest.cMaster.id].jewelsToBuy;
            // Indexes with the current nest id rather than id - 1 as the other master lookups do,
            // so it reads the entry after id - 1. Storing it in _value makes the yes check use
            // this price.
            _value = value;
            _word.text = string.Format(Localization.instance.Get("UpgradeFullNestText"), value);
        }
    }

    void ButtonMessageReceiver(string buttonName)
    {
        if( buttonName == "yes")
        {

            // During the tutorial only the nest-upgrade event lets yes through; outside the
            // tutorial it always passes.
            if (!CheckTutorial(Button_Kind.YES))
            {
                return;
            }

            if(_updateType == ValueType.Coin)
            {
                if(DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId-1] >= _value)
                {
                    if (upgradeType == UpgradeType.Normal)
                    {
                        // A FullNest dialog paying in coins only closes, without sending anything.
                        _selectObject.SendMessage("Upgrade");
                    }

                    CloseDialog();
                }
                else
                {
                    // Off the main page, a coin shortage leaves the dialog open with no further
                    // message.
                    if(_pageKind == Page_Kind.MAIN)
                        MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.coin, _value, gameObject);
                }
            }
            else if (_updateType == ValueType.Jewel)
            {
                
                if (DinosaurLib.DApiReceiverData.playerData.statusInfo.jewels >= _value)
                {
                    if (upgradeType == UpgradeType.Normal)
                    {
                        _selectObject.SendMessage("Upgrade");
                    }
                    if(upgradeType==UpgradeType.FullNest)
                    {
                        _selectObject.SendMessage("NestUpgrade");
                    }

                    CloseDialog();
                }
                else
                {
                    // Jewel shortages are routed by page kind: to the main GUI, to a component on
                    // the selected object for history, shop and collection detail pages, or to the
                    // summoner GUI.
                    if (_pageKind == Page_Kind.MAIN)
                        MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.jewel, _value, gameObject);

                    if (_pageKind == Page_Kind.HISTORY)
                        _selectObject.GetComponent<HistoryGUI>().SetShortageDialog(_value, gameObject);

                    if (_pageKind == Page_Kind.SHOP)
                        _selectObject.GetComponent<ShopCategory>().CreateShortageDialog(ShopShortageDialog.Value.jewel, _value);

                    if (_pageKind == Page_Kind.COLLECTION_DETAIL)
                        _selectObject.GetComponent<CollectionDetailGUI>().SetShortageDialog(_value, gameObject);

                    if (_pageKind == Page_Kind.SUMMONER)
                        SummonerGUI.summonerGUI.SetShortageDialog(_value, gameObject, ShortageDialog.Value.jewel);
                }
            }

            else
            {
                if (DinosaurLib.DApiReceiverData.playerData.statusInfo.foods[DinosaurLib.DApiReceiverData.playerData.nowEraId-1] >= _value)
                {
                    // Food upgrades send Upgrade regardless of the dialog type.
                    _selectObject.SendMessage("Upgrade");
                    CloseDialog();
                }
                else
                {
                    if (_pageKind == Page_Kind.MAIN)
                        MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.food, _value, gameObject);
                }
            }
        }
    }

    bool CheckTutorial(Button_Kind kind)
    {

        if (TutorialController.InTutorialNow())
        {

            int nowEvent = TutorialController.GetCurrentTutorialEvent();
            switch (kind)
            {

                case Button_Kind.YES:

                    // Yes in the nest-upgrade event adds one to tutorialCount and shows tutorial
                    // text 1. For example, count 1 becomes 2 here; the close that follows runs the
                    // NO branch with count 2, raising it to 3 and showing text 2.
                    if (nowEvent == TutorialController.EVENT_TUTORIAL_UPGRADE_NEST)
                    {

                        TutorialController.tutorialCount++;
                        string[] ward = { TutorialController.GetTutorialWard(TutorialController.TutorialEvent.EVENT_UPGRADE_NEST, 1) };
                        MainGUI.GetMainGUI().SetTutorialDialog(ward);

                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case Button_Kind.NO:

                    if (nowEvent == TutorialController.EVENT_TUTORIAL_UPGRADE_NEST)
                    {

                        if (TutorialController.tutorialCount == 2)
                        {

                            TutorialController.tutorialCount++;
                            string[] ward = { TutorialController.GetTutorialWard(TutorialController.TutorialEvent.EVENT_UPGRADE_NEST, 2) };
                            MainGUI.GetMainGUI().SetTutorialDialog(ward);

                        }

                        // Returns true for any count in the nest-upgrade event; its only caller,
                        // CloseDialog, ignores the result.
                        return true;
                    }
                    else
                    {
                        return false;
                    }
            }

            return false;

        }

        return true;

    }

    /// <summary>
    /// Hides the base CloseDialog, so every close from this class, including after a successful
    /// upgrade, first runs the tutorial NO step.
    /// </summary>
    void CloseDialog()
    {
        CheckTutorial(Button_Kind.NO);
        base.CloseDialog();
    }
}
