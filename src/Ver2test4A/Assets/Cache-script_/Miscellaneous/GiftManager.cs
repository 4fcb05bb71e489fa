/*
 * Fetches gifts from the server and queues them for display. Start registers the static instance,
 * subscribes to Google Cloud Messaging notifications and creates the stack. InitGiftCheckTime
 * stores a first check date in PlayerPrefs once DinoDateTime is ready. A notification sets the
 * NOTIFICATION_ENABLED flag and, when playerNo is not 0, runs CheckGift, whose callback pushes the
 * received gifts onto a static stack. NotificationMainGUI later pops one gift at a time into
 * MainGUI's gift dialog.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DinosaurLib;

public class GiftManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the last check date, stored as a long date string from
    /// DinoDateTime.GetDinosaurPstTime.
    /// </summary>
    private const string GIFT_KEY = "GIFTCHECKTIME";

    public const int GIFT_LIMIT_PER_DAY = 3;

    /// <summary>
    /// Inspector switch. When set, Start deletes the stored date, so InitGiftCheckTime writes a new
    /// one.
    /// </summary>
    [SerializeField] private bool DeleteCheckTime;

    private static bool _isCheckTimeInitialized = false;
    private static Stack<DinosaurLib.GiftReceiveData> _giftStack;
    private static bool _CHECKING_GIFT_NOW = false;

    private static GiftManager _giftManager = null;

    public static GiftManager giftManager
    {
        get { return GiftManager._giftManager; }
    }

    public static GiftManager GetGiftManager()
    {
        return giftManager;
    }

    public static bool isCheckTimeInitialized
    {
        get { return GiftManager._isCheckTimeInitialized; }
    }

    private void Start()
    {
        // The static accessor stays null until Start runs, and notificationReceivedEvent relies on
        // it.
        GiftManager._giftManager = this;
        GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceivedEvent;
        _giftStack = new Stack<GiftReceiveData>();

    	//GIFT基準時間を初期化
        if (this.DeleteCheckTime) PlayerPrefs.DeleteKey(GIFT_KEY);
        else DebugPlayMode.Log("Not Delete!");

		StartCoroutine(InitGiftCheckTime());


    }

    /// <summary>
    /// Read-once flag: it returns true and clears itself, so a second call returns false. A
    /// successful gift check also clears it.
    /// </summary>
    public static bool NotificationCheck()
    {
        if (PlayerPrefs.GetInt("NOTIFICATION_ENABLED", 0) == 1)
        {
            PlayerPrefs.SetInt("NOTIFICATION_ENABLED", 0);
            return true;
        }
        return false;
    }

    private IEnumerator InitGiftCheckTime()
    {
        // Only when no date is stored, it waits frame by frame for DinoDateTime.getFlag before
        // reading the time. Either way, _isCheckTimeInitialized ends true.
        if( !PlayerPrefs.HasKey(GIFT_KEY) )
        {
            while (!DinoDateTime.getFlag) yield return 0;
            //ローカルのDateTime.Nowを使わずに、APIからPST時刻を取得していると仮定して
            DateTime dt = DinoDateTime.GetDinosaurPstTime();
            string str = string.Format("INIT GIFT_KEY = {0}", dt.ToLongDateString());
            DebugPlayMode.Log(str);
            PlayerPrefs.SetString(GIFT_KEY, dt.ToLongDateString());
            _isCheckTimeInitialized = true;
        }
        else
        {
            _isCheckTimeInitialized = true;
        }
    }

    public static bool CHECKING_GIFT_NOW
    {
        get { return _CHECKING_GIFT_NOW; }
    }

    public static bool isGiftCheckedToday
    {
        get {
			return false; // 参照元がないのでそのまま。
        }
    }

    public void CheckGiftNow()
    {
        StartCoroutine(CheckGift());
    }

    private IEnumerator CheckGift()
    {
        _CHECKING_GIFT_NOW = true;

        // _giftStack is created in Start. This wait covers a call made before Start has run.
        while(_giftStack == null)
        {
            yield return 0;
        }

        DateTime dt = DinoDateTime.GetDinosaurPstTime();
        // The date is overwritten before the request is sent, so it changes even if the request
        // fails.
        PlayerPrefs.SetString(GIFT_KEY, dt.ToLongDateString());

        // The callback is named by string, so renaming CheckGiftCallback breaks the link.
        DApiAccess act = new DApiAccess(gameObject, "CheckGiftCallback");
        yield return StartCoroutine(act.GetReceiveGift(DApiReceiverData.playerData.playerNo));
    }


    void notificationReceivedEvent(Dictionary<string, object> dict)
    {
        DebugPlayMode.Log("notificationReceivedEvent");


        //もし、現在起動しているプレイヤー以外のGCに通知が来てしまっていた場合は
        //一旦飼育小屋とかに戻るべきじゃないかと思われるが
        //そのへんはGCの過去バージョンの不具合で
        //ローカル側の通知すら無いと思われるので
        //サーバー側でのDB情報生成時に
        //適切な時期に適切な通知を行うようにすることで
        //この場は正しいものを受け取っているだろう前提で処理を書くことにする
        PlayerPrefs.SetInt("NOTIFICATION_ENABLED", 1);

        // With playerNo 0 the flag is still set but no request is made, so NotificationCheck can
        // report it later.
        if (DApiReceiverData.playerData.playerNo != 0)
        {
            //ゲーム起動しているので、ビジー判定を行いつつ通信を行う
            giftManager.CheckGiftNow();
        }


        //ここでGCの未読情報を完全に破棄しちゃう
        GoogleCloudMessaging.cancelAll();
    }

    void CheckGiftCallback(DApiAccessResult p)
    {
        DebugPlayMode.Log(string.Format("CheckGiftCallback code:{0} p:{1}", p.code, p.msg));

        switch (p.code)
        {
            case DApiAccessResult.EnumResult.Success:

                //プレゼントを確認できたので、受け取ったプレゼントをスタックに積む。

                if (DApiReceiverData.giftReceiveDatas != null
                    && 1 <= DApiReceiverData.giftReceiveDatas.Count)
                {
                    // Pushing reverses the order, so the last entry of giftReceiveDatas is popped
                    // first.
                    foreach (GiftReceiveData gd in DApiReceiverData.giftReceiveDatas)
                    {
                        _giftStack.Push(gd);
                    }
                    StartCoroutine(new DApiAccess().GetReceiveGift(DApiReceiverData.playerData.playerNo));
                }

                // Clearing the flag after a success means NotificationCheck returns false for this
                // notification.
                PlayerPrefs.SetInt("NOTIFICATION_ENABLED", 0);

                _CHECKING_GIFT_NOW = false;
                break;
            // On any other code, no gifts are pushed. The busy flag is cleared, the DB error alert
            // is shown and control returns through AccountManager.ActionReturnTips.
            default:
                _CHECKING_GIFT_NOW = false;
                PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
                TipsGUI.dbError = true;
                AccountManager.ActionReturnTips();
                break;
        }

    }

    /// <summary>
    /// Returns null when the stack is empty. Start must have created the stack before this is
    /// called.
    /// </summary>
    public static GiftReceiveData Pop()
    {
        if (_giftStack.Count != 0)
        {
            GiftReceiveData outData = _giftStack.Pop();
            return outData;
        }
        return null;
    }

    /// <summary>
    /// Shows at most one gift per call and returns false when none is queued.
    /// </summary>
    public static bool NotificationMainGUI()
    {
        GiftReceiveData outData = Pop();
        if (outData != null)
        {
            MainGUI mg = MainGUI.GetMainGUI();//MainScriptへの参照を、インスタンス生成時は未定義なので遅延評価
            mg.SetGiftDialog(outData);
            return true;
        }
        return false;
    }
}
