/*
 * Builds and handles the action menu for a selected lab. Move is always offered. At status 2 the
 * lab also gets info, plus breed when breeding is 1 or finish otherwise; at any other status it
 * gets only finish. ButtonMessageReceiver acts on clicks by button name, and finish works out the
 * remaining time from either the breeding clock or the build clock, depending on status.
 */
using UnityEngine;

/// ================================================================================ ///
/// <summary>
/// ラボ選択メニュー管理クラス
/// </summary>
/// ================================================================================ ///
public class LabSelection : MainSelection
{
    #region Field

    Lab _lab;

    #endregion

    public void Initalize (Lab lab)
    {
        // The lab must be stored before MakeButton reads its status and breeding flags.
        _lab = lab;

        UIPanel[] panels = GetComponentsInChildren<UIPanel>();

        SetTitle(lab.cMaster.name);

        MakeButton();
    }

    void MakeButton()
    {
        GameObject prefab = Resources.Load(buttonPrefabPath) as GameObject;

        GameObject button = Instantiate(prefab) as GameObject;
        SetButtonImage(button, _prefab, "icon_main_move");
        button.name = "move";
        SetButtonName(button, Localization.instance.Get("MainPageMoveButton"));
        SetButtonPostion(button, _buttonNo);

        if (_lab.cData.status == 2)
        {
            button = Instantiate(prefab) as GameObject;
            SetButtonImage(button, _prefab, "icon_main_info" );
            button.name = "info";
            SetButtonName (button, Localization.instance.Get("MainPageInfoButton"));
            SetButtonPostion(button, _buttonNo);

            // Breed and finish never appear together: at status 2 the breeding flag picks exactly
            // one of them.
            if (_lab.cData.breeding == 1)
            {
                button = Instantiate(prefab) as GameObject;
                SetButtonImage(button, _prefab, "icon_main_breed");
                button.name = "breed";
                SetButtonName (button, Localization.instance.Get("MainPageBreedButton"));
                SetButtonPostion(button, _buttonNo);
            }
            else
            {
                button = Instantiate(prefab) as GameObject;
                SetButtonImage(button, _prefab, "icon_main_finish");
                button.name = "finish";
                SetButtonName (button, Localization.instance.Get("MainPageFinishButton"));
                SetButtonPostion(button, _buttonNo);
            }
        }
        else
        {
            button = Instantiate(prefab) as GameObject;
            SetButtonImage(button, _prefab, "icon_main_finish");
            button.name = "finish";
            SetButtonName (button, Localization.instance.Get("MainPageFinishButton"));
            SetButtonPostion(button, _buttonNo);
        }
    }

    #region Action

    void ButtonMessageReceiver(string buttonName)
    {
        switch (buttonName)
        {
            case "move":
                _lab.MMoveObject(true);
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectLabObject(_lab));
                break;

            case "info":
                MainGUI.GetMainGUI().SetInfoDialog(_lab.cMaster);
                break;

            case "breed":
                MainGUI.GetMainGUI().SetBreedDialog(_lab);
                break;

            case "finish":
                int sec;
                int finishSec;
                // At status 2, the remaining time is the result dinosaur's hatchingTime minus the
                // seconds since breeding began, looked up by the one-based resultDinosaurMasId.
                // For example, hatchingTime 1800 with 300 elapsed gives 1500.
                if (_lab.cData.status == 2)
                {
                    sec = (int)(DinoDateTime.GetDinosaurPstTime() - _lab.cData.breedingBeginDateTime).TotalSeconds;
                    finishSec = DinosaurLib.DApiReceiverData.dinosaurMasters[_lab.cData.resultDinosaurMasId - 1].hatchingTime;
                    MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Breed, finishSec - sec, _lab.gameObject);
                }
                else
                {
                    // At other statuses, the remaining time is the lab's buildTime minus the
                    // seconds since the build began, and the dialog is shown as a building.
                    sec = (int)(DinoDateTime.GetDinosaurPstTime() - _lab.cData.buildBeginDateTime).TotalSeconds;
                    finishSec = _lab.cMaster.buildTime;
                    MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Building, finishSec - sec, _lab.gameObject);
                }
                break;

            default:
                DebugPlayMode.Log(buttonName);
                break;
        }
    }

    #endregion
}
