/*
 * Friend dialog whose friends tab lists friends, sends gifts and opens platform pages. With social
 * enabled, Initalize starts a coroutine that clones a template row into the grid for each friend
 * with status 2. It then waits one frame, counts the gifts sent today, and disables every row's
 * gift button once three have been sent. Without social, the friend list is destroyed and only the
 * friend tab frame is shown. The static friendDialog and grid reference let FriendList rows call
 * CheckGiftCount after a gift succeeds, so Initalize must have run first.
 */
using UnityEngine;
using System;
using System.Collections;
using DinosaurLib;

public class FriendDialog : Dialog
{
    public const float TIME_OUT_LIMIT = 10f;

    /// <summary>
    /// Set in Initalize; FriendList uses it after a successful gift to recount and lock the gift
    /// buttons.
    /// </summary>
    public static FriendDialog friendDialog;

    private float _timeOutCount = 0;
    private bool  _timeOutFlag  = false;

    /// <summary>
    /// Enumeration of children
    /// </summary>
	public enum EnumTabFrame : int {
		FRIEND = 0,
		INVITE
	}

    [SerializeField]
    private FriendDialogSlideController _friendSlideController;

    [SerializeField]
    private FriendTab[] _tabs;
    [SerializeField]
    private GameObject[] _tabFrame;

    [SerializeField]
    private GameObject _loginLabelPanel;
    [SerializeField]
    private GameObject _noFriendLabelPanel;

    [SerializeField]
    private GameObject _friendList;
    [SerializeField]
    private Transform _friendGrid;
    /// <summary>
    /// Static copy of the grid so CheckGiftCount can walk the rows; it is set only on the social
    /// path.
    /// </summary>
    private static Transform _friendGridReference;

    /// <summary>
    /// Number of gifts sent today, rebuilt from the player's sent list by CheckGiftCount and also
    /// incremented by FriendList; FriendList enables a gift button only while this is below 3.
    /// </summary>
    private static int _sendGiftCount;
    public static int sendGiftCount
    {
        get
        {
            return _sendGiftCount;
        }
        set
        {
            _sendGiftCount = value;
            DebugPlayMode.Log("SendGiftCount = " + _sendGiftCount);
        }
    }

    // Use this for initialization
    void Start ()
    {
        // The template row stays hidden, because it is only a source for Instantiate and is
        // destroyed once the copies exist.
        this._friendList.SetActive(false);

        // set black bg color
        if (this._bgBlack)
        {
            // Alpha 175/255 is about 0.69, so the scene stays faintly visible behind the dialog;
            // the large scale stretches the backdrop across the screen.
            this._bgBlack.color = new Color(1f, 1f, 1f, 175f / 255f);
            this._bgBlack.transform.localScale = new Vector3(2000,950,0);
        }
    }

    public void Initalize()
    {
        //set anchor camera
        this.SetAnchorCamera(Dialog.Page_Kind.MAIN);
        friendDialog = this;

		if (PlatformManager.UsedSocial())
		{
            this.StartCoroutine(InitializeFriendDialog());
        }
		else
		{
            // Without social, the list template and the no-friend label are removed, but the login
            // label is kept.
            Destroy(this._friendList);
            Destroy(this._noFriendLabelPanel);
			UnityFriendInvite.InitFriendInvite();

			this._tabFrame[(int)EnumTabFrame.FRIEND].SetActive(true);
			this._tabFrame[(int)EnumTabFrame.INVITE].SetActive(false);
		}
	}

    private IEnumerator InitializeFriendDialog()
    {
		this._tabFrame[(int)EnumTabFrame.FRIEND].SetActive(true);
		this._tabFrame[(int)EnumTabFrame.INVITE].SetActive(false);

        Destroy(this._loginLabelPanel);
        // This must be set before CheckGiftCount, which iterates this grid's children.
        FriendDialog._friendGridReference = this._friendGrid;

		MakeFriendList();

        // Destroy is deferred until the end of the frame, so waiting one frame lets the template
        // and label removals finish before CheckGiftCount walks the grid.
        yield return 0;

		CheckGiftCount();

        this._friendSlideController.Initialize();
		UnityFriendInvite.InitFriendInvite();
    }

    /// <summary>
    /// ボタンはここを通ってイベントを呼ぶ
    /// </summary>
    void ButtonMessageReceiver(string buttonName)
    {
        switch (buttonName)
        {
            case "friends":
                this.SetTab(FriendTab.Tab.Friends);
                this._tabFrame[(int)EnumTabFrame.FRIEND].SetActive(true);
                this._tabFrame[(int)EnumTabFrame.INVITE].SetActive(false);
                break;
            case "invite":
                this.SetTab(FriendTab.Tab.Invite);
                this._tabFrame[(int)EnumTabFrame.INVITE].SetActive(true);
                this._tabFrame[(int)EnumTabFrame.FRIEND].SetActive(false);
                break;
            case "achievement":
                // With social, the native achievement view is shown; otherwise the game page is
                // opened instead. The "score" case follows the same pattern.
                if (PlatformManager.UsedSocial())
                {
                    UnityGameCenter.ShowAchievement();
                }
                else
                {
                    UnityGameCenter.OpenGameCenterPage(UnityGameCenter.OPEN_PAGE.GAME);
                }
                break;
            case "score":
                if (PlatformManager.UsedSocial())
                {
                    UnityGameCenter.ShowLeaderBoard();
                }
                else
                {
                    UnityGameCenter.OpenGameCenterPage(UnityGameCenter.OPEN_PAGE.GAME);
                }
                break;
            case "sms":
                UnityFriendInvite.ShowSMS();
                break;
            case "email":
                UnityFriendInvite.ShowEmail();
                break;
            case "facebook":
                // FBで友達を招待
                PlatformManager.FBSendAppRequest(null, null);
                break;
            case "accept":
                UnityGameCenter.OpenGameCenterPage(UnityGameCenter.OPEN_PAGE.FRIENDS);
                break;
            case "decline":
                UnityGameCenter.OpenGameCenterPage(UnityGameCenter.OPEN_PAGE.FRIENDS);
                break;
            case "visitRandomPlayer":
                // Visit random player
                this.VisitRandomPlayer();
                break;
            case "usegamecenter":
                PlatformManager.FBLogin(null);
                break;
            default:
                break;
        }
    }

    private void SetTab(FriendTab.Tab select)
    {
        // The selection is a static shared by all tabs, so it is set first and then every tab
        // redraws against it.
        FriendTab._selectTab = select;
        
        foreach (FriendTab tab in _tabs)
        {
            tab.SetTab();
        }
    }

    /// <summary>
    /// 友達一覧作成
    /// </summary>
    private void MakeFriendList()
    {
        // The null check comes first so that Count is never read on a missing list.
        if (null != DApiReceiverData.playerFriendDatas && 0 < DApiReceiverData.playerFriendDatas.Count)
        {
            GameObject list;
            int count = 0;
            foreach (PlayerFriendData friend in DApiReceiverData.playerFriendDatas)
            {
                // Only friends with status 2 get a row. Rows are named list0, list1 and so on by a
                // counter that skips the excluded friends.
                if (friend.status != 2)
                {
                    continue;
                }
                list = Instantiate(this._friendList) as GameObject;
                list.GetComponent<FriendList>().Initalize(friend);
                list.transform.parent = this._friendGrid;
                list.name = "list" + count;
                // Assigning transform.parent keeps the world transform, so the local position,
                // scale and rotation are reset to sit cleanly in the grid.
                list.transform.localPosition = Vector3.zero;
                list.transform.localScale = Vector3.one;
                list.transform.localRotation = Quaternion.identity;
                count++;
            }
            // If friends exist but none has status 2, the no-friend label is still destroyed and
            // the grid is left empty.
            Destroy(this._friendList);
            Destroy(this._noFriendLabelPanel);
            // repositionNow asks UIGrid to lay out the new rows on its next update.
            this._friendGrid.GetComponent<UIGrid>().repositionNow = true;
        }
        else
        {
            // With no friend data, only the template goes and the no-friend label stays visible.
            Destroy(this._friendList);
        }
    }

    private void VisitRandomPlayer()
    {
        MainGUI.GetMainGUI().SendMessage("VisitRandomPlayer");
    }

    public void CheckGiftCount()
    {
        DateTime pstTime = DinoDateTime.GetDinosaurPstTime();
        sendGiftCount = 0;

        // Counts entries whose last send falls on the same day as the current time. For example,
        // three entries dated today give sendGiftCount 3, which locks all buttons.
        foreach (PlayerFriendData friend in DApiReceiverData.playerData.friendGiftSendList)
        {
            if (friend == null)
            {
                continue;
            }

            if (DinoDateTime.DayChange(pstTime, friend.giftLastSendDateTime) == false)
            {
                sendGiftCount++;
            }
        }

        if (3 <= sendGiftCount)
        {
            // Assumes every child of the grid carries a FriendList with its freeGiftButton
            // assigned.
            foreach (Transform t in _friendGridReference)
            {
                t.GetComponent<FriendList>().freeGiftButton.SetButton(false);
            }
        }
    }
}
