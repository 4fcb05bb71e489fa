/*
 * Menu shown while an object is being moved. Initalize stores the object and its ObjectCollider,
 * sets a localized title and creates cancel and ok buttons. Clicks route by name to MCancelMove or
 * MDoneMove on the object's ObjectCollider. Every frame, CheckTouched keeps the ok button's
 * collider and colour in step with the collider's boNoTouchOther flag, so ok can be pressed only
 * while that flag is true.
 */
using UnityEngine;

/// ================================================================================ ///
/// <summary>
/// 移動時の選択メニュー管理クラス
/// </summary>
/// ================================================================================ ///
public class MoveSelection : MainSelection
{
    #region Enum

    public enum BuildType
    {
        HABITAT,
        LAB,
        EXPLORE_CAMP,
        FOODHOUSE,
        DECORATION,
        NEST,
        COINPOT,
        JEWEL_MINE,
        STORAGE,
        SUMMONER
    };

    #endregion

    GameObject _select;
    ObjectCollider _selectScript;
    MainChoiseButton _ok;
    bool atfirst = true;
    BuildType _type;

	public void Initalize(GameObject selection , BuildType type) 
    {
        _select = selection;
        _selectScript = _select.GetComponent<ObjectCollider>();
        _type = type;
        SetTitle(Localization.instance.Get("MainPageMoveTitle"));
        MakeButton();
    }

    void Update()
    {
        CheckTouched();
    }

    void MakeButton()
    {
        GameObject prefab = Resources.Load(buttonPrefabPath) as GameObject;

        GameObject button = Instantiate(prefab) as GameObject;
        SetButtonImage(button, _prefab, "icon_main_cancel");
        button.name = "cancel";
        SetButtonName(button, Localization.instance.Get("MainPageCancelButton"));
        SetButtonPostion(button, _buttonNo);

        button = Instantiate(prefab) as GameObject;
        SetButtonImage(button, _prefab, "icon_main_check");
        button.name = "ok";
        SetButtonName(button, Localization.instance.Get("MainPageOkButton"));
        SetButtonPostion(button, _buttonNo);

        // _ok must be set here because Update calls CheckTouched every frame, and CheckTouched
        // reads it.
        _ok = button.GetComponent<MainChoiseButton>();
    }

    #region Action

    public void ButtonMessageReceiver(string buttonName)
    {
        switch (buttonName)
        {
            case "ok":
                _select.GetComponent<ObjectCollider>().MDoneMove();
                break;
            case "cancel":
                _select.GetComponent<ObjectCollider>().MCancelMove();
                break;
            default:
                DebugPlayMode.LogError ("Can't action!");
                break;
        }
    }

    #endregion

    /// <summary>
    /// Acts only on a mismatch. A disabled ok with the flag set is enabled and recoloured with
    /// false, and an enabled ok with the flag cleared is disabled and recoloured with true.
    /// </summary>
    void CheckTouched()
    {
        if (!_ok.collider.enabled)
        {
            if (_selectScript.boNoTouchOther)
            {
                _ok.MoveChnageButtonColor(false);
                _ok.collider.enabled = true;
            }
        }
        else
        { 
            if(!_selectScript.boNoTouchOther)
            {
                _ok.MoveChnageButtonColor(true);
                _ok.collider.enabled = false;
            }
        }
    }
}
