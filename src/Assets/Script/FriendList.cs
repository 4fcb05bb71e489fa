/*
 * One row of the friend list: it shows the friend's level and name and decides whether the gift
 * button starts enabled. Tapping gift disables the button at once and sends a request through
 * DApiAccess, which reports back by name to SendFreeGiftCallback. On success the friend is added
 * to the player's sent list with the current time and the dialog recounts today's gifts; on
 * failure the button is enabled again. CanSendGift reads that same list and removes entries from
 * an earlier day as it finds them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;

public class FriendList : MonoBehaviour
{
    /// <summary>
    /// リストが持つプレイヤーデータ
    /// </summary>
    private PlayerFriendData _friend;
    public PlayerFriendData friendData { get{return this._friend;} }

    [SerializeField]
    private FriendDialogSlideController _slideController;

    [SerializeField]
    private UILabel _lv;
    [SerializeField]
    private UILabel _name;

    public FreeGiftButton freeGiftButton;

    /// <summary>
    /// フレンドリストの初期化
    /// </summary>
    public void Initalize(PlayerFriendData select)
    {
        this._friend = select;

        // The level shown is computed from the friend's total experience.
        this._lv.text = "Lv." + CalcPlayerLv.CalcLv(this._friend.friendTotalExp);
        this._name.text = this._friend.friendName;

        var now = DinoDateTime.GetDinosaurPstTime();
        var debugString = string.Format("Name:{0}, DateDay:{1}, SystemDay:{2}", select.friendName, select.giftLastSendDateTime.Day, now.Day);

        // The button is enabled only if this friend has not had a gift today and fewer than 3
        // gifts have gone out today.
        if (this.CanSendGift())
        {
            freeGiftButton.Initalize(FriendDialog.sendGiftCount < 3);
        }
        else
        {
            freeGiftButton.Initalize(false);
        }
    }

    void ButtonMessageReceiver(string buttonName)
    {
        // Taps are ignored while ActionManager.action is set.
        if (ActionManager.action) return;

        switch (buttonName)
        {
            case "freeGift":
                this.StartCoroutine(this.SendFreeGift());
                break;
            case "visit":
                this.VisitFriend();
                break;
            default:
                break;
        }
    }

    IEnumerator SendFreeGift()
    {
		// Disabling before the request starts keeps a second tap from sending again while the
		// first is pending.
		this.freeGiftButton.GetComponent<FreeGiftButton>().SetButton(false);

        // DAPI通信開始
        ActionManager.Start();
        // The callback is named by string and is delivered to SendFreeGiftCallback on this row's
        // GameObject.
        DApiAccess act = new DApiAccess(base.gameObject, "SendFreeGiftCallback");
        yield return StartCoroutine(act.SetSendGift(DApiReceiverData.playerData.playerNo, this._friend.friendId));
        // DAPI通信終了
        ActionManager.Finish();
    }


    /// <summary>
    /// 送信結果
    /// </summary>
    private void SendFreeGiftCallback(DApiAccessResult p)
    {
        string debug = "MFailReceiver code:" + p.code + " p:" + p.msg;

        switch (p.code)
        {
            case DApiAccessResult.EnumResult.SUCCESS:
                {
                    DateTime date = DinoDateTime.GetDinosaurPstTime();
                    // friend refers to the same object as _friend, so the row's own data also gets
                    // today's send time.
                    var friend = this._friend;
                    friend.giftLastSendDateTime = date;

                    // The new entry dated now makes both CanSendGift and CheckGiftCount treat this
                    // friend as gifted today.
                    DApiReceiverData.playerData.friendGiftSendList.Add(friend);

                    GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.SEND_A_GIFT_FOR_FRIEND, 0, 1);
                    UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.SEND_A_GIFT_FOR_FRIEND, 0, 1);

                    FriendDialog.sendGiftCount++;
                    // CheckGiftCount resets the count and rebuilds it from the sent list, so the
                    // increment above is replaced; on the third gift of the day every row's button
                    // is disabled.
                    FriendDialog.friendDialog.CheckGiftCount();
                }
                break;
            default:
                // Any result other than SUCCESS enables the button again so the player can retry.
                this.freeGiftButton.GetComponent<FreeGiftButton>().SetButton(true);
                break;
        }

        DebugPlayMode.Log(debug);
    }

    private void VisitFriend()
    {
        // DAPI通信開始
        ActionManager.Start();

        DebugPlayMode.Log("Visit! PlayerID = " + this._friend.friendId);

        // call VisitFriendPlayer in MainGUI
        MainGUI.GetMainGUI().SendMessage("VisitFriendPlayer", this._friend.friendId);
        
        // DAPI通信終了
        ActionManager.Finish();
    }

    /// <summary>
    /// A null list is replaced with an empty one, and an empty list means true. Otherwise the first
    /// entry with this friend's id decides: if it is dated today the result is false, and if not it
    /// is removed from the list and the result is true. For example, an entry from yesterday is
    /// dropped and the gift is allowed. Removing inside the foreach is followed at once by a
    /// return.
    /// </summary>
    private bool CanSendGift()
    {
        if (DApiReceiverData.playerData.friendGiftSendList == null)
        {
            DApiReceiverData.playerData.friendGiftSendList = new List<PlayerFriendData>();
        }

        if (DApiReceiverData.playerData.friendGiftSendList.Count == 0)
        {
            return true;
        }

        DateTime pstTime = DinoDateTime.GetDinosaurPstTime();

        foreach (PlayerFriendData friend in DApiReceiverData.playerData.friendGiftSendList)
        {
            if (friend == null)
            {
                continue;
            }

            if (this.friendData.friendId == friend.friendId)
            {
                if (DinoDateTime.DayChange(pstTime, friend.giftLastSendDateTime) == false)
                {
                    return false;
                }
                else
                {
                    DApiReceiverData.playerData.friendGiftSendList.Remove(friend);
                    return true;
                }
            }
        }

        return true;
    }
}
