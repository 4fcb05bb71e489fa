/*
 * Builds and handles the action menu for a selected habitat. Initalize stores the habitat, sets
 * the title and lays out buttons. Which buttons appear depends on the habitat's state, its status,
 * whether an upgrade is available, its dinosaurs and its free capacity. Each button is named, and
 * MainChoiseButton sends that name back to ButtonMessageReceiver, which checks most actions with
 * CheckTutorial before opening the matching MainGUI dialog or coroutine. The collect button gets a
 * CollectButton and a label, and Update refreshes that label every frame from the habitat's saved
 * coins once the button exists.
 */
using UnityEngine;

/// ================================================================================ ///
/// <summary>
/// ハビタット選択メニュー管理クラス
/// </summary>
/// ================================================================================ ///
public class HabitatSelection : MainSelection
{
    #region Field

    /// <summary>
    /// Set by Initalize and read by the button builder, Update and every action, so those all
    /// assume Initalize has already run.
    /// </summary>
    Habitat _habitat;
    /// <summary>
    /// Stays null unless MakeButton reached the collect button, so Update does nothing in the
    /// move-dinosaur state or when status is 1.
    /// </summary>
    CollectButton collectButton;

    #endregion

    #region Unity function

    // Update is called once per frame
    private void Update()
    {
        // Pushes the current savingCoin every frame, so the label follows the value for as long as
        // the menu is open.
        if (collectButton)
            collectButton.SettingSavingCoin(_habitat.cData.savingCoin);
    }

    #endregion

    /// <summary>
    /// The habitat must be stored first, because SetTitle and MakeButton both read its master data
    /// and state.
    /// </summary>
    public void Initalize(Habitat selection)
    {
        _habitat = selection;
        SetTitle(_habitat.cMaster.name);
        MakeButton();
    }

    void MakeButton()
    {
        // Every button below comes from this one prefab and gets an icon, a name and a localized
        // label. SetButtonPostion advances _buttonNo on each call, so buttons line up from right
        // to left in the order they are created.
        GameObject prefab = Resources.Load(buttonPrefabPath) as GameObject;

        // Outside the move-dinosaur state the normal menu is built; in that state the else branch
        // shows only a cancel button.
        if (_habitat.eState != ObjectCollider.State.STATE_MOVE_DINOSAUR)
        {
            GameObject button = Instantiate(prefab) as GameObject;
            SetButtonImage(button, _prefab, "icon_main_move");
            button.name = "move";
            SetButtonName(button, Localization.instance.Get("MainPageMoveButton"));
            SetButtonPostion(button, _buttonNo);

            // Status 1 gets only move and finish (the else branch); every other status gets the
            // full set below.
            if (_habitat.cData.status != 1)
            {
                button = Instantiate(prefab) as GameObject;
                SetButtonImage(button, _prefab, "icon_main_sell");
                button.name = "sell";
                SetButtonName(button, Localization.instance.Get("MainPageSellButton"));
                SetButtonPostion(button, _buttonNo);

                if (_habitat)
                {
                    // One detail button per non-null dinosaur. The icon's generation comes from
                    // the level computed from that dinosaur's exp.
                    foreach (Dinosaur d in _habitat.cDinosaur)
                    {
                        if (d == null) continue;

                        button = Instantiate(prefab) as GameObject;
                        SetButtonImage(button, _prefab, Dinosaur.DinosaurIconName(d.cMaster.id, Dinosaur.CalcGeneration(Dinosaur.CalcDinosaurLv(d.cData.exp))));
                        UISprite sprite = button.transform.FindChild("buttonIcon").GetComponent<UISprite>();

                        button.name = "dinoDetail";
                        // Binds a DinosaurButton to this dinosaur and to the button's
                        // MainChoiseButton; MakeDinosaurDialog accepts such a DinosaurButton.
                        DinosaurButton dinoB = button.AddComponent<DinosaurButton>();
                        dinoB.Init(d, button.GetComponent<MainChoiseButton>());
                        SetButtonPostion(button, _buttonNo);
                    }
                }

                // Upgrade is offered only at status 2, and only when upgradeId is non-zero and the
                // player level reaches the target's level; status 3 shows finish instead.
                if (_habitat.cData.status == 2)
                {
                    if (_habitat.cMaster.upgradeId != 0)
                    {
                        // upgradeId is one-based, so id 5 reads masterHabitatLists[4].
                        if (CalcPlayerLv.CalcLv() >= DinosaurLib.DApiReceiverData.masterHabitatLists[_habitat.cMaster.upgradeId - 1].level)
                        {
                            button = Instantiate(prefab) as GameObject;
                            SetButtonImage(button, _prefab, "icon_main_upgrade");
                            button.name = "upgrade";
                            SetButtonName(button, Localization.instance.Get("MainPageUpgradeButton"));
                            SetButtonPostion(button, _buttonNo);
                        }
                    }
                }
                else if (_habitat.cData.status == 3)
                {
                    button = Instantiate(prefab) as GameObject;
                    SetButtonImage(button, _prefab, "icon_main_finish");
                    button.name = "finish";
                    SetButtonName(button, Localization.instance.Get("MainPageFinishButton"));
                    SetButtonPostion(button, _buttonNo);
                }

                // Info and collect are always added once status is not 1.
                button = Instantiate(prefab) as GameObject;
                SetButtonImage(button, _prefab, "icon_main_info");
                button.name = "info";
                SetButtonName(button, Localization.instance.Get("MainPageInfoButton"));
                SetButtonPostion(button, _buttonNo);

                button = Instantiate(prefab) as GameObject;
                SetButtonImage(button, _prefab, "icon_main_collect");
                button.name = "collect";
                SetButtonName(button, Localization.instance.Get("MainPageCollectButton"));
                SetButtonPostion(button, _buttonNo);

                // A child label placed 50 units right on the collect button shows the savings. Its
                // depth is 1, below the icon sprite, which SetButtonImage draws at depth 2.
                GameObject batchLabel = new GameObject();
                batchLabel.name = "batchLabel";
                batchLabel.transform.parent = button.transform;
                batchLabel.layer = button.layer;
                batchLabel.transform.localScale = BUTTON_TEXT_SCALE;
                batchLabel.transform.localPosition = new Vector3(50, 0, 0);
                batchLabel.transform.localRotation = Quaternion.identity;

                UILabel costLabel = batchLabel.AddComponent<UILabel>();
                // The font is loaded from Resources every time the menu is built.
                GameObject fontObject = Resources.Load("Atlas/Font/ArialBlackFont32") as GameObject;
                UIFont atlasFont = fontObject.GetComponent<UIFont>();
                costLabel.font = atlasFont;
                costLabel.depth = 1;
                costLabel.color = Color.white;
                costLabel.pivot = UIWidget.Pivot.Center;
                costLabel.effectStyle = UILabel.Effect.Outline;
                costLabel.effectColor = Color.black;

                // CollectButton receives this menu's GameObject and the label; assigning
                // collectButton here is what switches on the refresh in Update.
                collectButton = button.AddComponent<CollectButton>();
                collectButton.Initalize(this.gameObject, costLabel);

                // Buy egg appears only while capacity exceeds the dinosaur count. For example,
                // capacity 4 with 3 dinosaurs gives 1 and shows it, while 4 with 4 gives 0 and
                // hides it.
                if ((_habitat.cMaster.dinosaurCapacity - _habitat.iNumDragon) > 0)
                {
                    button = Instantiate(prefab) as GameObject;
                    SetButtonImage(button, _prefab, "icon_main_buyegg");
                    button.name = "buy egg";
                    SetButtonName(button, Localization.instance.Get("MainPageBuyEggButton"));
                    SetButtonPostion(button, _buttonNo);
                }
            }
            else
            {
                button = Instantiate(prefab) as GameObject;
                SetButtonImage(button, _prefab, "icon_main_finish");
                button.name = "finish";
                SetButtonName(button, Localization.instance.Get("MainPageFinishButton"));
                SetButtonPostion(button, _buttonNo);
            }
        }
        else
        {
            // The title becomes a fixed English prompt, and the lone cancel button ends the move
            // through DinosaurMoveCancel.
            SetTitle("select a habitat");

            GameObject button = Instantiate(prefab) as GameObject;
            SetButtonImage(button, _prefab, "icon_main_cancel");
            button.name = "cancel";
            SetButtonName(button, Localization.instance.Get("MainPageCancelButton"));
            SetButtonPostion(button, _buttonNo);
        }
    }

    #region Action

    /// <summary>
    /// Receives the clicked button's GameObject name through SendMessage from MainChoiseButton.
    /// Names must exactly match those set in MakeButton; any other name is only logged.
    /// </summary>
    void ButtonMessageReceiver(string buttonName)
    {
        switch (buttonName)
        {
            // Collect skips CheckTutorial, so it works during the tutorial as well.
            case "collect":
                _habitat.MCollect();
                break;

            case "move":
                if (!CheckTutorial(Button_Kind.MOVE)) return;
                _habitat.MMoveObject(true);
                // The habitat is switched to moving first. The selection coroutine then runs on
                // MainGUI's object rather than on this menu.
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectHabitatObject(_habitat));
                break;

            case "sell":
                if (!CheckTutorial(Button_Kind.SELL)) return;
                // Selling is allowed only when the habitat holds no dinosaurs, for half of
                // coinsToBuy with integer division (25 gives 12); otherwise a sorry dialog
                // explains why.
                if (_habitat.iNumDragon == 0)
                    MainGUI.GetMainGUI().SetSellDialog(SellDialog.SellType.Building, _habitat.cMaster.coinsToBuy / 2, _habitat.gameObject);
                else
                    MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("HabitatHaveDinosaurErrorText"), false);
                break;

            case "info":
                if (!CheckTutorial(Button_Kind.INFO)) return;
                MainGUI.GetMainGUI().SetInfoDialog(_habitat.cMaster);
                break;

            case "upgrade":
                if (!CheckTutorial(Button_Kind.UPGRADE)) return;
                // Reads the upgrade target by its one-based upgradeId. A non-zero jewelsToBuy
                // makes it a jewel purchase; otherwise it costs coins.
                DinosaurLib.MasterHabitat master = DinosaurLib.DApiReceiverData.masterHabitatLists[_habitat.cMaster.upgradeId - 1];
                if (master.jewelsToBuy == 0)
                {
                    int cost = master.coinsToBuy;
                    // Coins are kept per era, and nowEraId is one-based, so era 1 reads coins[0].
                    // When the balance falls short, the shortage dialog opens with the cost.
                    if (DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] >= cost)
                        MainGUI.GetMainGUI().SetUpgradeDialog(UpgradeDialog.ValueType.Coin, cost, _habitat.gameObject, UpgradeDialog.UpgradeType.Normal);
                    else
                        MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.coin, cost);
                }
                else
                {
                    int cost = master.jewelsToBuy;
                    if (DinosaurLib.DApiReceiverData.playerData.statusInfo.jewels >= cost)
                        MainGUI.GetMainGUI().SetUpgradeDialog(UpgradeDialog.ValueType.Jewel, cost, _habitat.gameObject, UpgradeDialog.UpgradeType.Normal);
                    else
                        MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.jewel, cost);
                }
                break;

            case "buy egg":
                if (!CheckTutorial(Button_Kind.BUY_EGG)) return;

                Shop.PageProperty.Sort category;
                // Maps allowed attribute ids 1 to 8 to a shop sort so the egg shop opens filtered;
                // any other id falls back to NOATTRIBUTE.
                switch (_habitat.cMaster.allowDinosaurAttributeId)
                {
                    case 1: category = Shop.PageProperty.Sort.BEAST; break;
                    case 2: category = Shop.PageProperty.Sort.LONGNECK; break;
                    case 3: category = Shop.PageProperty.Sort.SEA; break;
                    case 4: category = Shop.PageProperty.Sort.SKY; break;
                    case 5: category = Shop.PageProperty.Sort.ARMOR; break;
                    case 6: category = Shop.PageProperty.Sort.HORN; break;
                    case 7: category = Shop.PageProperty.Sort.HARDHEAD; break;
                    case 8: category = Shop.PageProperty.Sort.EPIC; break;
                    default: category = Shop.PageProperty.Sort.NOATTRIBUTE; break;
                }
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().MakeShopPage(Shop.PageProperty.Category.EGGS, category));
                break;

            case "finish":
                if (!CheckTutorial(Button_Kind.FINISH)) return;
                FinishAction();
                break;

            case "cancel":
                if (!CheckTutorial(Button_Kind.CANCEL)) return;
                DinosaurMoveCancel();
                break;

            default:
                DebugPlayMode.Log(buttonName);
                break;
        }
    }

    /// <summary>
    /// Public entry for the dinosaur detail buttons. The dialog opens only when CheckTutorial
    /// allows it, and that check may also move the tutorial arrow.
    /// </summary>
    public void MakeDinosaurDialog(DinosaurButton db)
    {
        if (!CheckTutorial(Button_Kind.DINOSAUR)) return;
        MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SetDinosaurDetailDaialog(db));
    }

    #endregion

    #region Action_Subfunctions

    void FinishAction()
    {
        // Remaining time is the total build time minus the seconds elapsed on the game clock since
        // the build began. For example, buildTime 3600 with 600 elapsed gives 3000. Status 1 uses
        // this habitat's buildTime and status 3 uses the upgrade target's; any other status passes
        // 0.
        int sec = (int)(DinoDateTime.GetDinosaurPstTime() - _habitat.cData.buildBeginDateTime).TotalSeconds;
        int finishSec = 0;
        if (_habitat.cData.status == 1)
            finishSec = _habitat.cMaster.buildTime - sec;
        else if (_habitat.cData.status == 3)
            finishSec = DinosaurLib.DApiReceiverData.masterHabitatLists[_habitat.cMaster.upgradeId - 1].buildTime - sec;

        MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Building, finishSec, _habitat.gameObject);
    }

    public void DinosaurMoveCancel()
    {
        // Turns off the allow marker on every habitat in GameObjectList.habitats, then puts this
        // habitat back to sleep. Each entry needs a Habitat in its children.
        foreach (GameObject g in GameObjectList.habitats) {
            Habitat h = g.GetComponentInChildren<Habitat>();
            h.MDisableAllowObject();
        }
        _habitat.MSleepObject();
    }



    bool CheckTutorial(Button_Kind kind)
    {
        // Outside the tutorial every action passes. During it, finish, collect and OK always pass,
        // and dinosaur passes only at events 6 and 12, where it also places the tutorial arrow;
        // every other kind is blocked.
        if (TutorialController.InTutorialNow())
        {
            int currentEvent = TutorialController.GetCurrentTutorialEvent();
            switch (kind)
            {
                case Button_Kind.INFO:
                    return false;

                case Button_Kind.HISTORY:
                    return false;

                case Button_Kind.SELL:
                    return false;

                case Button_Kind.MOVE:
                    return false;

                case Button_Kind.FINISH:
                    switch (currentEvent)
                    {
                        // At events 3 and 31 a finish press also hides the arrow and advances
                        // tutorialCount before being allowed.
                        case 3:
                        case 31:
                            MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
                            TutorialController.tutorialCount++;
                            return true;
                        default:
                            return true;
                    }

                case Button_Kind.UPGRADE:
                    return false;

                case Button_Kind.DINOSAUR:
                    switch (currentEvent)
                    {
                        case 6:
                            MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.NAME_BUTTON_ARROW_POSITON, 0);
                            return true;
                        case 12:
                            MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.FEED_BUTTON_ARROW_POSITION, 0);
                            return true;
                        default:
                            return false;
                    }

                case Button_Kind.BUY_EGG:
                    return false;

                case Button_Kind.COLLECT:
                    return true;

                case Button_Kind.OK:
                    return true;

                case Button_Kind.CANCEL:
                    return false;

                default:
                    return false;
            }
        }
        return true;
    }
    #endregion


}
