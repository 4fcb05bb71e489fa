/*
 * Builds the action menu for the exploration base camp and carries out the chosen action.
 * Initalize stores the camp, sets the title to its master name and creates the buttons. A move
 * button is always added. A completed camp adds info, plus explore or check depending on whether
 * an exploration is running. A camp still being built adds finish instead. The names given to the
 * button objects are the strings ButtonMessageReceiver switches on.
 */
using UnityEngine;
using DinosaurLib;

/// <summary>
/// 探検隊ベースキャンプクラス
/// </summary>
public class ExploreCampSelection : MainSelection
{

    //------------------------------------------------------
    // メンバ
    //------------------------------------------------------
    #region メンバ

    private ExploreCamp _exploreCamp;

    /// <summary>
    /// Both equal 2 but are compared with different fields: build status and the exploring flag.
    /// </summary>
    private const int STATUS_COMPLETION = 2;
    private const int EXPLORATION_ON = 2;

    #endregion

    //------------------------------------------------------
    // 初期化
    //------------------------------------------------------
    #region 初期化

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initalize(ExploreCamp selection)
    {
        _exploreCamp = selection;
        SetTitle(_exploreCamp.cMaster.name);
        MakeButton();
    }

    #endregion

    //------------------------------------------------------
    // ボタン制作
    //------------------------------------------------------
    #region 制作

    private void MakeButton()
    {
        // Every button is cloned from this prefab; SetButtonPostion with _buttonNo lays them out
        // in the order they are made here.
        GameObject p = Resources.Load(buttonPrefabPath) as GameObject;
        GameObject obj;

        obj = Instantiate(p) as GameObject;
        SetButtonImage(obj, _prefab, "icon_main_move", false);
        obj.name = "move";
        SetButtonName(obj, Localization.instance.Get("MainPageMoveButton"));
        SetButtonPostion(obj, _buttonNo);


        // Only a completed camp offers info and exploring; otherwise the only extra button is
        // finish.
        if (_exploreCamp.cData.status == STATUS_COMPLETION)
        {
            //情報ボタン
            obj = Instantiate(p) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_info", false);
            obj.name = "info";
            SetButtonName(obj, Localization.instance.Get("MainPageInfoButton"));
            SetButtonPostion(obj, _buttonNo);

            //探索ボタン
            if (_exploreCamp.cData.exploring != EXPLORATION_ON)
            {
                obj = Instantiate(p) as GameObject;
                SetButtonImage(obj, _prefab, "icon_main_explore", false);
                obj.name = "explore";
                SetButtonName(obj, Localization.instance.Get("MainPageExploreButton"));
                SetButtonPostion(obj, _buttonNo);
            }
            else
            {
                obj = Instantiate(p) as GameObject;
                SetButtonImage(obj, _prefab, "icon_main_check", false);
                obj.name = "check";
                SetButtonName(obj, Localization.instance.Get("MainPageCheckButton"));
                SetButtonPostion(obj, _buttonNo);
            }
        }
        else
        {
            //完成ボタン
            obj = Instantiate(p) as GameObject;
            SetButtonImage(obj, _prefab, "icon_main_finish", false);
            obj.name = "finish";
            SetButtonName(obj, Localization.instance.Get("MainPageFinishButton"));
            SetButtonPostion(obj, _buttonNo);
        }
    }

    #endregion

    //------------------------------------------------------
    // 通信
    //------------------------------------------------------
    #region 通信

    private void ButtonMessageReceiver(string buttonName)
    {


        switch (buttonName)
        {
            case "move":
                // The follow-up coroutine runs on MainGUI's component, so it is tied to that
                // object rather than to this menu.
                _exploreCamp.MMoveObject(true);
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectExploreCampObject(_exploreCamp));
                break;
            case "info":
                MainGUI.GetMainGUI().SetInfoDialog(_exploreCamp.cMaster, 0);
                break;
            case "explore":
                MainGUI.GetMainGUI().SetExploreStartDialog();
                break;
            case "check":
                {
                    // An exploration is taken to last 24 hours: after 3600 s elapsed the dialog
                    // gets 86400 − 3600 = 82800 s; past a day the value is negative.
                    int progress = (int)(DinoDateTime.GetDinosaurPstTime() - _exploreCamp.cData.exploringBeginDateTime).TotalSeconds;
                    int remainingTime = 24 * 60 * 60 - progress;
                    MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Check, remainingTime, _exploreCamp.gameObject);
                } break;
            case "finish":
                {
                    // Remaining build time is buildTime minus elapsed seconds, e.g. 7200 − 1800 =
                    // 5400.
                    int progress = (int)(DinoDateTime.GetDinosaurPstTime() - _exploreCamp.cData.buildBeginDateTime).TotalSeconds;
                    int remainingTime = _exploreCamp.cMaster.buildTime - progress;
                    MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Building, remainingTime, _exploreCamp.gameObject);
                } break;

            default:
                // Unrecognised button names are only logged.
                DebugPlayMode.Log(buttonName);
                break;
        }
    }

    #endregion

}
