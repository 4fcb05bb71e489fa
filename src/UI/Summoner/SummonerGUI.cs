/*
 * Runs the summoner page for one era. Initalize loads the player's progress and the master entry
 * for that era, resets the progress when a newer master applies, and fills the dinosaur slots.
 * Each frame the page shows the time left until the master's end time. When that time runs out,
 * the slots lose their buttons and a wait panel appears. Facebook login, invite and friend data
 * feed the invite flow. Claiming a reward checks the first nest's capacity before placing an egg.
 * Leaving the page shows the loading screen, destroys the page root and reactivates the main GUI.
 */
using DinosaurLib;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SummonerGUI : MonoBehaviour
{
    private void OnEnable()
    {
        // OnEnable runs before Initalize, so timeRemaing is still true here and the wait panel
        // starts hidden. It only reappears once SetTime sees the countdown reach zero.
        StartCoroutine(NowLoading.DisableNowLoading());
        if(timeRemaing)
        {
            updateWait.SetActive(false);
        }
    }


    public UILabel timeLabel;
    public SummonerDinosaur[] dinosaur = new SummonerDinosaur[3];
    public UILabel infoLabel;
    public GameObject updateWait;
    /// <summary>
    /// Counts open dialogs as a negative number. CreateDialog moves it down and DeleteDialog moves
    /// it back up, never above zero.
    /// </summary>
    public static int anchor = 0;

    /// <summary>
    /// Stays true while the countdown runs. SetTime sets it to false once, so the expiry branch
    /// runs a single time.
    /// </summary>
    private bool timeRemaing = true;

    private SummonerData cData = null;
    private SummonerEraData cEraData = null;
    private MasterSummoner cMaster = null;
    private int summonerEraId;
    private System.TimeSpan remaingTime;
    private SummonerDinosaurData rewardData;
    private MasterSummonerDinosaur rewardMaster;
    public static SummonerGUI summonerGUI = null;

    private FacebookJsonParser.MyData myAccountData;

    /// <summary>
    /// Friend list shown by the invite dialog. getFrinedData tells whether it has been filled yet.
    /// </summary>
    public static List<FacebookInviteDialog.FacebookStatus> frinedDataList;

    public static bool getFrinedData = false;

    public void Initalize(int summonerEraId)
    {
        // The static instance must be set before anything calls CheckFirstLogin, which reads cData
        // through it.
        summonerGUI = this;
        this.summonerEraId = summonerEraId;
        // This is removed again in OnDestroy, so the static event does not call back into a
        // destroyed page.
        AccountManager.returnTips += this.ReturnTips;
        TipsGUI.SetRenderingRect(this.GetComponentInChildren<Camera>());
        cData = DApiReceiverData.playerData.summonerData;
        // Era ids start at 1, so era 1 reads index 0 of both the player data and the master list.
        cEraData = cData.summonerEraData[this.summonerEraId-1];
        cMaster = DApiReceiverData.masterSummonerLists[this.summonerEraId - 1];
        // SetUpdate must run before the loop below, because it may replace the
        // summonerDinosaurData entries that the loop hands to each slot.
        SetUpdate();
        remaingTime = cMaster.limitedEndTime - DinoDateTime.GetDinosaurPstTime();
        // The loop length comes from the master items, so items must not outnumber the dinosaur
        // slots or the era's summonerDinosaurData entries.
        for(int i = 0; i < cMaster.items.Length; i++)
        {
            dinosaur[i].Initalize(cEraData.summonerDinosaurData[i], cMaster.items[i]);
        }
        if (IosBinding.CheckValidAccessToken())
        {
            RequestFacebookAccountData();
        }
    }

    public void ButtonMessageReceiver(string buttonName)
    {
        switch(buttonName)
        {
            case "close":
                StartCoroutine(DestoryPage());
                break;
            default:
                DebugPlayMode.LogError("Non Button Action");
                StartCoroutine(DestoryPage());
                break;
        }
    }

    private void RequestFacebookAccountData()
    {
        // The flag and list are cleared and then set at once from the account manager's list, so
        // the invite dialog sees them as ready.
        getFrinedData = false;

        frinedDataList = null;
        getFrinedData = true;
        frinedDataList = FacebookAccountManager.friendsList;
    }

    private void SetFacebookUnusedAppList()
    {
        // Takes the manager's Facebook id only when the player has none stored, so an id already
        // stored is kept.
        if(FacebookAccountManager.facebookId != null && cData.facebookId == null)
        {
            cData.facebookId = FacebookAccountManager.facebookId;
        }
        foreach (FacebookInviteDialog.FacebookStatus friend in FacebookAccountManager.friendsList)
        {
            // A friend is added only if no player friend has the same id. This leaves the friends
            // who are not yet connected in the game.
            if (DApiReceiverData.playerFriendDatas.Find((PlayerFriendData fri) => { return fri.friendPlayerId == friend.Id; }) == null)
            {
                if (frinedDataList == null)
                {
                    frinedDataList = new List<FacebookInviteDialog.FacebookStatus>();
                }
                    frinedDataList.Add(friend);
            }
        }
    }

    private void SetUpdate()
    {
        // A stored progressId below the current master id means the era was renewed. The three
        // slot entries are replaced with fresh data and progress moves up to the new master.
        if(cEraData.progressId < cMaster.id)
        {
            cEraData.summonerDinosaurData = new SummonerDinosaurData[3];
            cEraData.summonerDinosaurData[0] = new SummonerDinosaurData();
            cEraData.summonerDinosaurData[1] = new SummonerDinosaurData();
            cEraData.summonerDinosaurData[2] = new SummonerDinosaurData();
            cEraData.progressId = cMaster.id;
        }
    }

	// Update is called once per frame
	void Update () {
        SetTime();
	}

    void OnDestroy()
    {
        summonerGUI = null;
        // The textures loaded for this page are released with it.
        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_CRETACEOUS_EGGS_ITEM);
        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.PAGE1);
        AccountManager.returnTips -= this.ReturnTips;
    }

    private void SetDialogPostion(GameObject setObject)
    {
        // Each dialog becomes a child of the page's camera, at local x 10000 with unit scale.
        setObject.transform.parent = this.transform.GetComponentInChildren<Camera>().transform;
        setObject.transform.localScale = new Vector3(1, 1, 1);
        setObject.transform.localRotation = new Quaternion(0, 0, 0, 0);
        setObject.transform.localPosition = new Vector3(10000, 0, 0);
    }

    private IEnumerator DestoryPage()
    {
        // The loading screen is shown first, then the page root is destroyed and the main GUI is
        // turned back on.
        yield return StartCoroutine(NowLoading.EnableNowLoading());
        Destroy(this.transform.root.gameObject);
        MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);
    }

    public void FacebookAccountReceiver(string jsonData)
    {
        DebugPlayMode.Log("Unity Facebook Json:" + jsonData);

        myAccountData = FacebookJsonParser.GetMyFacebookData(jsonData);

        // The parsed account id becomes the stored Facebook id. This is the value CheckFirstLogin
        // tests for null.
        cData.facebookId = myAccountData.id;
        SetFriendData();
    }

    private void SetFriendData()
    {
        
        foreach(FacebookJsonParser.FriendItemData item in myAccountData.friends.data)
        {
            FacebookInviteDialog.FacebookStatus temp = new FacebookInviteDialog.FacebookStatus();
            temp.Id = item.id;
            temp.name = item.name;
            // The picture URL is kept only for a real photo. Silhouette avatars leave pictureUrl
            // unset and isPicture false.
            temp.isPicture = !item.picture.data.is_silhouette;
            if (!item.picture.data.is_silhouette)
            {
                temp.pictureUrl = item.picture.data.url;                
            }
            if (frinedDataList == null)
            {
                frinedDataList = new List<FacebookInviteDialog.FacebookStatus>();
            }
            frinedDataList.Add(temp);
        }
        // Friends are sorted by name after every entry is added, and only then is the list marked
        // ready.
        frinedDataList.Sort((a, b) => string.Compare(a.name, b.name));
        getFrinedData = true;
    }

    public void MInviteFriend(SummonerDinosaur item)
    {
        // With a valid token the invite dialog opens. Without one, the login dialog offers
        // cMaster.fbRegistJewel as its reward.
        if (PlatformManager.CheckValidAccessToken())
        {
            MakeFacebookInviteDialog(item);
        }
        else
        {
            MakeFacebookLoginDialog();
        }
    }

    public void SetFacebookStatus(string id)
    {
        // The first-login check must come before cData.facebookId is set below. Otherwise the id
        // would already be non-null and the jewel bonus would never be paid.
        if(CheckFirstLogin())
        {
            DApiReceiverData.playerData.statusInfo.jewels += cMaster.fbRegistJewel;
        }
        RequestFacebookAccountData();
        cData.facebookId = id;
    }

    public void NestUpgrade()
    {
        StartCoroutine(UpgradeNestReward());
    }

    public void MReward(SummonerDinosaurData data, MasterSummonerDinosaur master)
    {
        // The pending reward is stored for GetReward or UpgradeNestReward, so MReward must run
        // before either of them.
        rewardData = data;
        rewardMaster = master;
        MakeGetRewardDialog();
    }

    public void MGetReward()
    {
        // Checks whether the first nest has room, using its 1-based master level. For example,
        // with upgrade 5 and 4 dinosaurs the reward is placed at once. With 5 and 5 at the last
        // nest level, the full-nest notice appears. Otherwise the upgrade dialog is offered.
        if (DApiReceiverData.masterNestLists[DApiReceiverData.nestDataLists[0].masterId - 1].upgrade > DApiReceiverData.nestDataLists[0].dinosaurDatas.Count)
        {
            StartCoroutine(GetReward());
        }
        else if (DApiReceiverData.nestDataLists[0].masterId == DApiReceiverData.masterNestLists.Length)
        {
            SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("OKDialogFullNestText"));
        }
        else
        {
            SetNestUpgradeDialog();
        }
    }

    IEnumerator GetReward()
    {
        // The nest is looked up before the loading screen is awaited.
        Nest nest = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();

        yield return StartCoroutine(NowLoading.EnableNowLoading());

        MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);
        // Destroy only takes effect at the end of the frame, so the rest of this coroutine still
        // runs.
        Destroy(this.transform.root.gameObject);

        nest.MSetEgg((uint)rewardMaster.dinosaurMasId, EnumDataStatus.PLAYER_VIEW_FACTORY_JEWELMINE_INDEX);

        // A status of 1 marks this slot's reward as claimed.
        rewardData.status = 1;

        EffectMeasureManager.AddSummonDinosaurData(rewardMaster.dinosaurMasId);

        GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_SUMMON, rewardMaster.dinosaurMasId, 1);
        UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_SUMMON, rewardMaster.dinosaurMasId, 1);
    }

    public IEnumerator UpgradeNestReward()
    {
        Nest nest = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();

        yield return StartCoroutine(NowLoading.EnableNowLoading());

        MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);

        Destroy(this.transform.root.gameObject);

        // The upgrade comes first, so the nest has room for the egg that is placed next.
        nest.Upgrade();
        
        nest.MSetEgg((uint)rewardMaster.dinosaurMasId, EnumDataStatus.PLAYER_VIEW_FACTORY_JEWELMINE_INDEX);

        rewardData.status = 1;

        EffectMeasureManager.AddSummonDinosaurData(rewardMaster.dinosaurMasId);

        GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_SUMMON, rewardMaster.dinosaurMasId, 1);
        UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_SUMMON, rewardMaster.dinosaurMasId, 1);
    }

    private void MakeFacebookLoginDialog()
    {
        GameObject Dialog = Instantiate(Resources.Load("Prefab/AlertDialog/FacebookLoginDialog")) as GameObject;

        this.SetDialogPostion(Dialog);

        Dialog.GetComponent<FacebookLoginDialog>().Initialize(cMaster.fbRegistJewel);
    }

   private void MakeFacebookInviteDialog(SummonerDinosaur item)
    {
        if (!getFrinedData)
        {
            // If friend data is not ready yet, the platform loading indicator starts while the
            // invite dialog opens.
            PlatformManager.StartLoading();
        }
        GameObject Dialog = Instantiate(Resources.Load("Prefab/AlertDialog/FacebookInviteDialog")) as GameObject;

        this.SetDialogPostion(Dialog);

        Dialog.GetComponent<FacebookInviteDialog>().Initialize(item);
    }

    public void MakeSummonerBuyDialog(SummonerDinosaur item)
    {
        GameObject Dialog = Instantiate(Resources.Load("Prefab/AlertDialog/SummonerBuyDialog")) as GameObject;

        this.SetDialogPostion(Dialog);

        Dialog.GetComponent<SummonerBuyDialog>().Initialize(item);
    }

    public void SetOKDinalog(OKDialog.ICON_TYPE type, string title, string ward)
    {
        
        GameObject dialogObject = Instantiate(Resources.Load("Prefab/AlertDialog/OKDialog")) as GameObject;
        this.SetDialogPostion(dialogObject);
        dialogObject.GetComponent<OKDialog>().Initalize(type, title, ward, Dialog.Page_Kind.SUMMONER,false);
    }

    private void SetNestUpgradeDialog()
    {
        GameObject dialogObject = Instantiate(Resources.Load("Prefab/AlertDialog/UpgradeDialog")) as GameObject;
        this.SetDialogPostion(dialogObject);
        // The upgrade dialog is given a jewel value type with value 0 and the full-nest upgrade
        // type. This page's object is passed in as its owner.
        dialogObject.GetComponent<UpgradeDialog>().Initalize(UpgradeDialog.ValueType.Jewel, 0, this.gameObject, UpgradeDialog.UpgradeType.FullNest, Dialog.Page_Kind.SUMMONER);
    }

    public void SetShortageDialog(int values, GameObject otherDialog, ShortageDialog.Value type)
    {
        GameObject dialogObject = Instantiate(Resources.Load("Prefab/AlertDialog/ShortageDialog")) as GameObject;
        this.SetDialogPostion(dialogObject);
        dialogObject.GetComponent<ShortageDialog>().Initalize(type, values, otherDialog, Dialog.Page_Kind.SUMMONER,this.gameObject);
    }

    public void SetDinosaurInfoDialog(int dinosaurId)
    {
        GameObject dialogObject = Instantiate(Resources.Load("Prefab/Dialog/DinosaurInfoDialog")) as GameObject;
        SetDialogPostion(dialogObject);
        dialogObject.GetComponent<DinosaurInfoDialog>().Init(dinosaurId, Dialog.Page_Kind.SUMMONER);
    }

    public void MakeGetRewardDialog()
    {
        GameObject Dialog = Instantiate(Resources.Load("Prefab/AlertDialog/SummonerGetDialog")) as GameObject;

        this.SetDialogPostion(Dialog);

        Dialog.GetComponent<SummonerGetDialog>().Initialize();
    }

    public void MakeShopPage(Shop.PageProperty.Sort type)
    {
        StartCoroutine(GoJewelSortShopPage(type));
    }

    private IEnumerator GoJewelSortShopPage(Shop.PageProperty.Sort type)
    {
        yield return StartCoroutine(NowLoading.EnableNowLoading());

        // After the loading screen appears there is a short pause before the shop is built.
        yield return new WaitForSeconds(0.15f);

        Shop.PageProperty prop = new Shop.PageProperty();
        prop._category = Shop.PageProperty.Category.VALUES;
        prop._sort = type;

        GameObject go = Instantiate(Resources.Load("Prefab/Shop/Shop")) as GameObject;

        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        // The shop receives this page's root object. Unlike DestoryPage, this path does not
        // destroy the page.
        go.GetComponent<Shop>().Init(this.transform.root.gameObject, prop);
    }

    private void SetTime()
    {
        if (timeRemaing)
        {
            // The remaining time is recomputed from the master end time every frame, not counted
            // down from a stored value.
            remaingTime = GetTime();
            if (remaingTime.TotalSeconds > 0)
            {
                timeLabel.text = string.Format(Localization.instance.Get("LeftTime"), GetRemaingTimeString());
            }
            else
            {
                // Hides the timer's parent, shows the wait panel and removes every slot's button,
                // so nothing can be claimed after expiry.
                timeLabel.transform.parent.gameObject.SetActive(false);
                updateWait.SetActive(true);
                timeRemaing = false;
                for (int i = 0; i < dinosaur.Length; i++)
                {
                    dinosaur[i].RemoveButton();
                }
            }
        }
    }

    TimeSpan GetTime()
    {
        return cMaster.limitedEndTime - DinoDateTime.GetDinosaurPstTime();
    }

    string GetRemaingTimeString()
    {
        // Over one hour the time shows days and hours, so 1 day 3 hours 20 minutes gives "01d
        // 03h". Otherwise it shows minutes and seconds, so 45 minutes 10 seconds gives "45m 10s".
        if (remaingTime.TotalHours > 1)
        {
            return string.Format("{0:d2}d {1:d2}h", remaingTime.Days , remaingTime.Hours);
        }
        else
        {
            return string.Format("{0:d2}m {1:d2}s", remaingTime.Minutes, remaingTime.Seconds);
        }
    }

    private void ReturnTips()
    {
        // Only this component's object is destroyed here, not the page root.
        Destroy(this.gameObject);
    }

    public static int CreateDialog()
    {
        anchor--;
        return anchor;
    }

    public static void DeleteDialog()
    {
        anchor++;

        // The count is clamped at zero, so extra deletes cannot push it positive. For example, two
        // creates give -2, and three deletes then give 0.
        if(anchor > 0)
        {
            anchor = 0;
        }
    }

    public static void SetSendFrinedList(string id)
    {
        // Add does not check for duplicates, so the same id can be stored twice unless
        // CheckSendFriendId is consulted first.
        DApiReceiverData.playerData.summonerData.sendFrinedIdList.Add(id);
    }

    public static bool CheckSendFriendId(string id)
    {
        return DApiReceiverData.playerData.summonerData.sendFrinedIdList.Contains(id);
    }

    public static bool CheckFirstLogin()
    {
        // Reads through the static instance, so it needs a live page that has been initialized. A
        // null stored id counts as a first login.
        return summonerGUI.cData.facebookId == null;
    }

    public TextAsset textJson;
}
