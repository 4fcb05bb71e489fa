/*
 * Click handler for the menu buttons: it plays a sound chosen by the button's name, then forwards
 * that name to the menu root's ButtonMessageReceiver through SendMessage.
 */
using UnityEngine;

/// ================================================================================ ///
/// <summary>
/// メインの選択ボタン
/// </summary>
/// ================================================================================ ///
public class MainChoiseButton : ButtonBase
{
    #region Field

    public UILabel _buttonName;

    #endregion

    void OnClick()
    {
        // Clicks are ignored while ActionManager.action is set.
        if (ActionManager.action) return;
        SendButtonMessage();
    }

    void SendButtonMessage()
    {
        // When _root is not already set, it defaults to the button's grandparent and is kept for
        // later clicks.
        if (!_root) _root = transform.parent.parent.gameObject;

        // A sound plays only when exactly one MainChoiseButton sits on the object; the message is
        // sent either way.
        if (GetComponents<MainChoiseButton>().Length == 1)
        {
            if (name == "sell")
                SoundManager.PlaySE(SoundManager.SE_TYPE.SELL_BUTTON);
            else if (name == "goal")
                SoundManager.PlaySE(SoundManager.SE_TYPE.GOAL_BUTTON);
            else if (name == "Collection")
                SoundManager.PlaySE(SoundManager.SE_TYPE.COLLECTION_BUTTON);
            else
                SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_SELECT);
        }

        _root.SendMessage("ButtonMessageReceiver", name);
    }
    
    public void MoveChnageButtonColor(bool apply)
    {
        ChangeColor(apply);
    }
}
