/*
 * Builds the action menu for a food house and carries out the chosen action. Initalize stores the
 * house, sets the title and creates the buttons. MakeButton always adds move, sell and info. It
 * adds upgrade only when the next master entry exists, food making is on, the player's level is
 * high enough and CheckResearch reports no unfinished research. Unless the house is researching,
 * it also adds make foods or finish. ButtonMessageReceiver dispatches on the button names. Each
 * case first passes CheckTutorial, which during the tutorial blocks most actions and lets only
 * specific steps through.
 */
using UnityEngine;
using DinosaurLib;

/// <summary>
/// フードハウス詳細ウィンドウクラス
/// </summary>
public class FoodHouseSelection : MainSelection
{

    //------------------------------------------------------
    // メンバ
    //------------------------------------------------------
    #region メンバ

    public FoodHouse _foodHouse;					//親のフードハウスクラス

    /// <summary>
    /// Status 4 hides the make foods and finish buttons and marks the house counted as researching
    /// by the "research" case. making equal to 1 shows make foods instead of finish.
    /// </summary>
    private const int STATUS_RESEARCHING = 4;
    private const int FOOD_MAKING = 1;

    #endregion

    //------------------------------------------------------
    // 初期化
    //------------------------------------------------------
    #region 初期化

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initalize(FoodHouse selection)
    {

        _foodHouse = selection;
        SetTitle(_foodHouse.cMaster.name);
        MakeButton();
    }

    #endregion

    //------------------------------------------------------
    // ボタン制作
    //------------------------------------------------------
    #region 制作

    private void MakeButton()
    {
        GameObject p = Resources.Load(buttonPrefabPath) as GameObject;
        GameObject obj;

        obj = Instantiate(p) as GameObject;
        SetButtonImage(obj, _prefab, "icon_main_move", false);
        obj.name = "move";
        SetButtonName(obj, Localization.instance.Get("MainPageMoveButton"));
        SetButtonPostion(obj, _buttonNo);

        obj = Instantiate(p) as GameObject;
        SetButtonImage(obj, _prefab, "icon_main_sell", false);
        obj.name = "sell";
        SetButtonName(obj, Localization.instance.Get("MainPageSellButton"));
        SetButtonPostion(obj, _buttonNo);

        //研究機関が上位
        if (_foodHouse.cMaster.id < DApiReceiverData.masterFoodHouseLists.Length &&
            _foodHouse.cData.making == 1 &&
            CalcPlayerLv.CalcLv() >= DApiReceiverData.masterFoodHouseLists[_foodHouse.cMaster.id].level && 
            CheckResearch() == false)
        {
            obj = Instantiate(p) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_upgrade", false);
            obj.name = "upgrade";
            SetButtonName(obj, Localization.instance.Get("MainPageUpgradeButton"));
            SetButtonPostion(obj, _buttonNo);
        }

        obj = Instantiate(p) as GameObject;
        SetButtonImage(obj, _prefab, "icon_main_info", false);
        obj.name = "info";
        SetButtonName(obj, Localization.instance.Get("MainPageInfoButton"));
        SetButtonPostion(obj, _buttonNo);

        // A researching house gets neither a make foods nor a finish button.
        if (_foodHouse.cData.status != STATUS_RESEARCHING)
        {
            if (_foodHouse.cData.making == FOOD_MAKING)
            {
                obj = Instantiate(p) as GameObject;
                SetButtonImage(obj, _prefab, "icon_main_makefoods", false);
                obj.name = "make foods";
                SetButtonName(obj, Localization.instance.Get("MainPageMakeFoodsButton"));
                SetButtonPostion(obj, _buttonNo);
            }
            else
            {
                obj = Instantiate(p) as GameObject;
                SetButtonImage(obj, _prefab, "icon_main_finish", false);
                obj.name = "finish";
                SetButtonName(obj, Localization.instance.Get("MainPageFinishButton"));
                SetButtonPostion(obj, _buttonNo);
            }
        }
    }

    #endregion

    //------------------------------------------------------
    // 通信
    //------------------------------------------------------
    #region
    private void ButtonMessageReceiver(string buttonName)
    {
        switch (buttonName)
        {
            case "move":
                // Each case returns without acting when the tutorial forbids that button.
                if (!CheckTutorial(Button_Kind.MOVE))
                {
                    return;
                }
                _foodHouse.MMoveObject(true);
                // The selection coroutine runs on MainGUI's component, not on this menu.
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectFoodHouseObject(_foodHouse));
                break;
            case "sell":
                if (!CheckTutorial(Button_Kind.SELL))
                {
                    return;
                }                
                // The sell price is half the purchase price in integer division, e.g. 75 coins
                // sells for 37.
                MainGUI.GetMainGUI().SetSellDialog(SellDialog.SellType.Building, _foodHouse.cMaster.coinsToBuy / 2, _foodHouse.gameObject);
                break;
            case "info":
                if (!CheckTutorial(Button_Kind.INFO))
                {
                    return;
                }   
                MainGUI.GetMainGUI().SetInfoDialog(_foodHouse.cMaster, _foodHouse.cData.research);
                break;
            case "upgrade":
                if (!CheckTutorial(Button_Kind.UPGRADE))
                {
                    return;
                }   
                // The cost comes from the same master entry, index cMaster.id, whose level
                // MakeButton checked.
                int n = DApiReceiverData.masterFoodHouseLists[_foodHouse.cMaster.id].coinsToBuy;
                MainGUI.GetMainGUI().SetUpgradeDialog(UpgradeDialog.ValueType.Coin, n, _foodHouse.gameObject, UpgradeDialog.UpgradeType.Normal);
                break;
            case "finish":
                if (!CheckTutorial(Button_Kind.FINISH))
                {
                    return;
                }   
                {
                    // Remaining time is fGrowthTime minus elapsed seconds. With 300 and 320
                    // elapsed, r is −20, so the house is set to selected directly instead of
                    // showing the finish dialog.
                    int t = (int)(DinoDateTime.GetDinosaurPstTime() - _foodHouse.cData.makingBeginDateTime).TotalSeconds;
                    int r = (int)_foodHouse.fGrowthTime - t;
                    if (r > 0) {
                        MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Food, r, _foodHouse.gameObject);
                    } else {
                        _foodHouse.MSetStatus(ObjectCollider.State.STATE_SELECTED);
                    }
                } break;
            case "make foods":
                if (!CheckTutorial(Button_Kind.MAKE_FOOD))
                {
                    return;
                }
                MainGUI.GetMainGUI().SetMakeFoodDialog(_foodHouse);
                break;
            case "research":
                {   
                    // Only one house may research at a time: any other house data with status 4
                    // blocks this. This house's own entry is excluded by reference.
                    if (DApiReceiverData.foodHouseDataLists.Exists(fdd => { return fdd.status == STATUS_RESEARCHING && fdd != _foodHouse.cData; }))
                    {
                        MainGUI.GetMainGUI().SetOKDinalog (OKDialog.ICON_TYPE.SORRY, "Sorry",
                                                          "Other food is already undergoing in Research Center. Complete its  research to make room for the next research.",
                                                          false);
                    }
                    else
                    {
                        // Uses the same remaining-time formula as the finish case.
                        int t = (int)(DinoDateTime.GetDinosaurPstTime() - _foodHouse.cData.makingBeginDateTime).TotalSeconds;
                        int r = (int)_foodHouse.fGrowthTime - t;
                        if(r > 0)
                        {
                            MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Research, r, _foodHouse.gameObject);
                        }
                        else
                        {
                            // When the time is up, a house already researching opens the research
                            // page, otherwise the research dialog. This coroutine is started on
                            // this component, so it stops if this menu object is disabled.
                            if (_foodHouse.cData.status == STATUS_RESEARCHING) {
                                StartCoroutine( MainGUI.GetMainGUI().MakeResearchPage(_foodHouse) );
                            } else {
                                MainGUI.GetMainGUI().SetResearchDialog(_foodHouse);
                            }
                        }
                    }
                }
                break;

            default:
                // Unrecognised button names are only logged.
                DebugPlayMode.Log(buttonName);
                break;
        }
    }
    #endregion
    
    #region 汎用メソッド
    
    /// <summary>
    /// 研究可能かチェックする
    /// </summary>
    /// <returns></returns>
    private bool CheckResearch()
    {
        //マスタの研究データを全部捜査する
        
        //最高位は何もしない
        if(_foodHouse.cMaster.id == 1)
        {
            // House id 1 never counts as having research left, so it alone skips the food scan
            // below.
            return false;
        }
        
        //研究を行っているフードハウスの最高研究階
        int myMaxResearch = 0;
        
        //マスターフードを参照し研究を行っているフードハウスの最高研究を調べる
        foreach(MasterFood mfd in DApiReceiverData.masterFoods)
        {
            //研究対象のフードハウスIDは研究を行っているフードハウスのIDより小さいか
            //同等のものであることを確認する
            if(mfd.upgrade <= _foodHouse.cMaster.id)
            {
                //マスターフードIDが最大かどうか
                myMaxResearch = (myMaxResearch < mfd.id) ? mfd.id : myMaxResearch;
            }
        }
        
        // True while the house's research is below that maximum. In the example, research 4 gives
        // true and hides upgrade, and research 5 gives false.
        return (myMaxResearch > _foodHouse.cData.research);
    }

    #endregion

    #region チュートリアル
    /// <summary>
    /// チュートリアル用ボタン別関数
    /// </summary>
    /// <param name="kind"></param>
    private bool CheckTutorial(Button_Kind kind)
    {
        // Outside the tutorial every button is allowed.
        if (TutorialController.InTutorialNow())
        {
            int tutorialEvent = TutorialController.GetCurrentTutorialEvent();
            switch (kind)
            {
                // These buttons are always refused during the tutorial.
                case Button_Kind.INFO:
                case Button_Kind.SELL:
                case Button_Kind.MOVE:
                case Button_Kind.UPGRADE:
                case Button_Kind.CANCEL:
                    return false;
                case Button_Kind.MAKE_FOOD:
                    switch (tutorialEvent)
                    {
                        case (int)TutorialController.EVENT_TYPE.TUTORIAL_FOODHOUSE:
                            // Make foods passes only at count 2 of the food house event. The count
                            // then moves to 3 and the arrow moves to the food list, so a repeated
                            // tap is refused.
                            if (TutorialController.tutorialCount == 2)
                            {
                                TutorialController.tutorialCount++;
                                MainGUI.GetMainGUI().SetTutorialArrow(MainGUI.MAKE_FOODLIST_ARROW_POSITION, 0);
                                return true;
                            }
                            break;
                        default:
                            break;
                    }
                    return false;
                case Button_Kind.FINISH:
                    switch (tutorialEvent)
                    {
                        case (int)TutorialController.EVENT_TYPE.TUTORIAL_FOOD_FINISH:
                            // Finish passes throughout the food-finish event and hides the
                            // tutorial arrow.
                            MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
                            return true;
                        default:
                            break;
                    }
                    return false;
                   
                default:
                    return false;
            }
        }
        return true;
    }
    #endregion
}
