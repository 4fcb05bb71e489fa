/*
 * Drives the era history screen, which tracks progress toward each era's reward egg across three
 * eras indexed by eraId - 1. Awake sets up the bars and starts on the player's current era.
 * OnEnable and the arrow buttons call SetEra, which either locks the page by player level or fills
 * dinosaur, obstacle and expansion bars from [target, now] pairs. When all three are full and
 * unclaimed, Get checks the egg's era and nest space, then places the egg through a coroutine that
 * closes the screen, or opens a sorry or upgrade dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HistoryGUI : MonoBehaviour {
    private const string REWARD_ICON_NAME = "icon_hst_reward";
    /// <summary>
    /// Each per-era table below holds three entries read with eraId - 1; SetButton and
    /// RightButtonAction take the era count from TITLE_ICON_NAME.Length.
    /// </summary>
    private readonly string[] TITLE_ICON_NAME = new string[]{
	"icon_hst_triassictitle",
	"icon_hst_jurassictitle",
	"icon_hst_cretaceoustitle"
    };

    private readonly string[] ERAIMAGE_ICON_NAME = new string[]{
	"bg_hst_trassic",
	"bg_hst_jurassic",
	"bg_hst_cretaceous"
    };

    /// <summary>
    /// Minimum player level per era; a level 9 player sees eraId 2 locked because 9 &lt; 10.
    /// </summary>
    private readonly int[] ERA_RELEASE_LEVEL = new int[]{
	1,10,20
    };

    private readonly int[] ERA_RELEASE_DINOSAUR_NO = new int[]{
	17,33,50
    };

    /// <summary>
    /// Obstacle totals per era; CheckObstacle counts cleared obstacles as this total minus those
    /// still on the map.
    /// </summary>
    private static readonly int[] TOTAL_OBSTACLE_NUMBER = new int[]{
	79,118,139
    };

    private static readonly Color[] PAGE_ERA_COLOR = new Color[]{
	new Color(1f,1f,1f),
	new Color(1f,233f/255f,179f/255f),
	new Color(198f/255f,161f/255f,96f/255f)
    };

    private static readonly string[] REWARD_COMPLETE_ICON_NAME = new string[]{
	"icon_hst_triassiccomplete",
	"icon_hst_jurassiccomplete",
	"icon_hst_cretaceouscomplete"
    };

    private static readonly string[] LOCK_ICON_NAME = new string[]{
	string.Empty,
	"icon_hst_jurassicunlock",
	"icon_hst_cretaceousunlock"
    };

    private static readonly Vector2 PROGRESSBER_SIZE = new Vector2(324,21);

    /// <summary>
    /// Dinosaur id of each era's reward egg; GetButtonAction reads that dinosaur's master entry at
    /// id - 1 to learn its era.
    /// </summary>
    private static readonly  int[] REWARD_EGG_NUMBER = new int[]{
	49,68,120
    };

    private const string COMPLETE_WORD = "COMPLETE";
    private const string PROGRESS_WORD = "{0}/{1}";

    public GameObject leftButton;
    public GameObject rightButton;
    public GameObject getButton;
    public GameObject missionRoot;
    public GameObject[] dinosaurRoot;

    public DinosaurProgressBar dinosaurProgressBar;
    public DinosaurProgressBar expansionProgressBar;
    public DinosaurProgressBar obstacleProgressBar;

    public UILabel dinosaurLabel;
    public UILabel expansionLabel;
    public UILabel lockLabel;
    public UILabel obstacleLabel;

    public UISprite background;
    public UISprite eraImage;
    public UISprite rewardImage;
    public UISprite title;

    /// <summary>
    /// Era page being shown, 1 to 3; starts at the player's current era and changes only through
    /// the arrow buttons.
    /// </summary>
    private int viewEraId;
    //0 targetNo 1 nowNo
    private int[] dinosaurStatus;
    /// <summary>
    /// Same [target, now] layout as dinosaurStatus.
    /// </summary>
    private int[] expansionStatus;
    private int[] obstacleStatus;
    
    /// <summary>
    /// Shared counter: CreateDialog decrements and returns it, DeleteDialog increments it without
    /// passing 0, and Awake resets it to 0.
    /// </summary>
    public static int anchor = 0;

    private static Dictionary<string, int> bcr;

    void Awake()
    {
        anchor = 0;
        expansionProgressBar.Init(PROGRESSBER_SIZE, 0, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
        obstacleProgressBar.Init(PROGRESSBER_SIZE, 0, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
        dinosaurProgressBar.Init(PROGRESSBER_SIZE, 0, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
        // Subscribed here and removed in OnDestroy, so the event does not go on calling a
        // destroyed screen.
        AccountManager.returnTips += ReturnTips;
        viewEraId = DinosaurLib.DApiReceiverData.playerData.nowEraId;

        TipsGUI.SetRenderingRect(GetComponentInChildren<Camera>());
    }

    void OnEnable()
    {
        StartCoroutine(NowLoading.DisableNowLoading());
        // Redraws on every enable, so coming back to the screen shows fresh progress for the last
        // viewed era.
        SetEra(viewEraId);
    }

    void OnDestroy()
    {
        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.HISTORY);
        AccountManager.returnTips -= ReturnTips;
    }

    public void ButtonMessageReceiver(string buttonName){
        switch (buttonName)
        {
            case "Get":
                GetButtonAction();
                break;
            case "Left":
                LeftButtonAction();
                break;
            case "Close":
                StartCoroutine(CloseButtonAction());
                break;
            case "Right":
                RightButtonAction();
                break;
            default:
                break;
        }
    }

    private void SetDialogPostion(GameObject setObject)
    {
        // Parents the dialog under this screen's child camera and sets its local scale, rotation
        // and position so it is laid out in that camera's space.
        setObject.transform.parent = transform.GetComponentInChildren<Camera>().transform;
        setObject.transform.localScale = new Vector3(1f, 1f, 1f);
        setObject.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
        setObject.transform.localPosition = new Vector3(10000f, 0f, 0);
    }

    private void SetOKDinalog(OKDialog.ICON_TYPE type,string title ,string ward )
    {

        GameObject okPrefab = Instantiate(Resources.Load("Prefab/AlertDialog/OKDialog")) as GameObject;

        SetDialogPostion(okPrefab);

        okPrefab.GetComponent<OKDialog>().Initalize(type, title, ward, Dialog.Page_Kind.HISTORY, false);
    }

    private void SetNestUpgradeDialog()
    {
        GameObject upgradePrefab = Instantiate(Resources.Load("Prefab/AlertDialog/UpgradeDialog")) as GameObject;
        SetDialogPostion(upgradePrefab);
        upgradePrefab.GetComponent<UpgradeDialog>().Initalize(UpgradeDialog.ValueType.Jewel, 0, 
            gameObject, UpgradeDialog.UpgradeType.FullNest, Dialog.Page_Kind.HISTORY);
    }

    public void SetShortageDialog(int values, GameObject otherDialog)
    {
        GameObject shortage = Instantiate(Resources.Load("Prefab/AlertDialog/ShortageDialog")) as GameObject;
        SetDialogPostion(shortage);
        shortage.GetComponent<ShortageDialog>().Initalize(ShortageDialog.Value.jewel, values, otherDialog, Dialog.Page_Kind.HISTORY, gameObject);
    }

    private void SetEra(int eraId)
    {
        // Background, title, era image and dinosaur art are set for locked and unlocked eras
        // alike; only the mission area depends on the lock.
        SetBackgroundImage(eraId);

        if (CheckUnlockEra(eraId))
        {
            SetHistory(eraId);
        }
        else
        {
            SetLock(eraId);
            // Locked pages keep the arrow buttons but never show the Get button.
            SetButton(eraId, false);
        }
    }

    private bool CheckUnlockEra(int eraId)
    {
        return CalcPlayerLv.CalcLv() >= ERA_RELEASE_LEVEL[eraId - 1];
    }

    private int[] CheckDinosaur(int eraId)
    {
        int now = 0;

        foreach (DinosaurLib.MasterDinosaur dinosaur in DinosaurLib.DApiReceiverData.dinosaurMasters)
        {
            if (dinosaur.eraId == eraId && DinosaurLib.DApiReceiverData.playerData.dinosaurCollections[dinosaur.id - 1] != 0)
                now++;
        }

        // Counts owned dinosaurs of this era (nonzero collection value); for eraId 1 the result is
        // {17, now}.
        return new int[] { ERA_RELEASE_DINOSAUR_NO[eraId - 1], now };
    }

    private int[] CheckExpansion(int eraId)
    {
        int target = 0;
        int now = 0;

        DinosaurLib.MasterExpand master = DinosaurLib.DApiReceiverData.masterExpands[eraId - 1];
        target = master.expandConditions.Length;

        DinosaurLib.ExpansionInfo info = DinosaurLib.DApiReceiverData.playerData.expansionInfo[eraId - 1];
        // When status is 2 the current expansion number counts as done, otherwise only those
        // before it: no = 3 gives 3 or 2.
        now = info.status == 2 ? info.no : info.no - 1;

        return new int[] { target, now };
    }

    private int[] CheckObstacle(int eraId)
    {
        int target = 0;
        int now = 0;

        target = TOTAL_OBSTACLE_NUMBER[eraId - 1];

        // The current era's obstacles are already in memory; other eras are read from saved map
        // data on the device. With 79 total and 12 left, now is 67.
        if (eraId == DinosaurLib.DApiReceiverData.playerData.nowEraId)
        {
            now = target - DinosaurLib.DApiReceiverData.obstacleDataLists.Count;
        }
        else
        {
            DinosaurLib.PlayerMapUnifyInfo eraData = DinosaurLib.DinoStorageDataAccess.DinosaurMapDataReadFromDevice(eraId);
            now = target - eraData.obstacleDataLists.Count;
        }

        return new int[] { target, now };
    }

    private bool SetProgressBar(DinosaurProgressBar progressBar, int[] status, UILabel label)
    {
        // Fill ratio is now / target; the bar counts as complete once now reaches target and then
        // shows COMPLETE instead of a text such as 5/17.
        progressBar._finishProgress = (float)status[1] / (float)status[0];

        bool comp = status[0] <= status[1];

        if (comp)
        {
            label.text = COMPLETE_WORD;
        }
        else
        {
            label.text = string.Format(PROGRESS_WORD, status[1], status[0]);
        }

        return comp;
    }

    private void SetBackgroundImage(int eraId){

        Color c = PAGE_ERA_COLOR[eraId-1];

        title.color = c;
        background.color = c;

        title.spriteName = TITLE_ICON_NAME[eraId-1];
        title.MakePixelPerfect();

        eraImage.spriteName = ERAIMAGE_ICON_NAME[eraId-1];
        eraImage.MakePixelPerfect();

        SetDinosaurImage(eraId);

    }

    private void SetHistory(int eraId)
    {
        lockLabel.enabled = false;
        missionRoot.SetActive(true);

        dinosaurStatus = CheckDinosaur(eraId);
        obstacleStatus = CheckObstacle(eraId);
        expansionStatus = CheckExpansion(eraId);

        DebugPlayMode.Log(string.Format("totalDino={0},haveDino={1}\ntotalObstacle={2},eliminateObstcle={3}\ntotalExpansion={4},finishExpansion={5}",
            dinosaurStatus[0], dinosaurStatus[1], obstacleStatus[0], obstacleStatus[1], expansionStatus[0], expansionStatus[1]));

        bool dinosaurClear = SetProgressBar(dinosaurProgressBar, dinosaurStatus, dinosaurLabel);
        bool obstacleClear = SetProgressBar(obstacleProgressBar, obstacleStatus, obstacleLabel);
        bool expansionClear = SetProgressBar(expansionProgressBar, expansionStatus, expansionLabel);

        // Get needs all three bars complete and the era's rewardGetFlag still 0; once claimed, the
        // era's complete icon is tinted with the page colour and the button stays hidden.
        bool complete = dinosaurClear && obstacleClear && expansionClear;

        if (DinosaurLib.DApiReceiverData.playerData.rewardGetFlag[eraId - 1] == 0)
        {
            rewardImage.spriteName = REWARD_ICON_NAME;
            rewardImage.color = Color.white;
            rewardImage.MakePixelPerfect();
            SetButton(eraId, complete);
        }
        else
        {
            DebugPlayMode.Log("Complete");

            rewardImage.spriteName = REWARD_COMPLETE_ICON_NAME[eraId - 1];
            rewardImage.color = PAGE_ERA_COLOR[eraId - 1];
            rewardImage.MakePixelPerfect();
            SetButton(eraId, false);
        }

    }

    private void SetLock(int eraId)
    {
        lockLabel.text = string.Format(Localization.instance.Get("UnlockHistory"), ERA_RELEASE_LEVEL[eraId - 1]);
        missionRoot.SetActive(false);
        lockLabel.enabled = true;
    }

    private void SetDinosaurImage(int eraId)
    {
        // Only the dinosaur art of the shown era is active.
        for (int i = 0; i < dinosaurRoot.Length; i++)
            dinosaurRoot[i].SetActive(i == eraId - 1 ? true : false);
    }

    private void SetButton(int eraId, bool complete)
    {
        // Arrows hide at the ends: no left arrow on era 1 and no right arrow on the last era.
        leftButton.SetActive(eraId == 1 ? false : true);
        rightButton.SetActive(eraId == TITLE_ICON_NAME.Length ? false : true);
        getButton.SetActive(complete ? true : false);
    }

    private void LeftButtonAction()
    {
        if (viewEraId > 1)
        {
            viewEraId--;
            SetEra(viewEraId);
        }
    }


    private void RightButtonAction()
    {
        if (viewEraId < TITLE_ICON_NAME.Length)
        {
            viewEraId++;
            SetEra(viewEraId);
        }
    }

    private void GetButtonAction()
    {
        // ActionManager.action blocks repeated taps while an action is running; Start marks a new
        // one as begun before the checks below.
        if (ActionManager.action)
            return;

        ActionManager.Start();

        // The egg's era comes from its master entry: on era page 2, REWARD_EGG_NUMBER gives 68, so
        // dinosaurMasters[67].eraId is used. The egg is placed only while the player is in that
        // era.
        int nowEraId = DinosaurLib.DApiReceiverData.dinosaurMasters[REWARD_EGG_NUMBER[viewEraId -1] -1].eraId;

        if ( nowEraId  == DinosaurLib.DApiReceiverData.playerData.nowEraId)
        {
   
            // Only the first nest is checked; the egg fits when that nest's master upgrade value
            // exceeds the dinosaurs already in it. A full nest at the last master entry gets a
            // sorry message, otherwise a nest upgrade is offered.
            if (DinosaurLib.DApiReceiverData.masterNestLists[DinosaurLib.DApiReceiverData.nestDataLists[0].masterId - 1].upgrade >
                DinosaurLib.DApiReceiverData.nestDataLists[0].dinosaurDatas.Count)
            {
                DebugPlayMode.Log("set Egg");
                StartCoroutine(GetReward());
            }
            else
            {
                DebugPlayMode.Log("nest full");
                if(DinosaurLib.DApiReceiverData.nestDataLists[0].masterId == DinosaurLib.DApiReceiverData.masterNestLists.Length)
                {
                    SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("OKDialogFullNestText"));
                }
                else {
                    SetNestUpgradeDialog();
                }
            
            }
            
        }
        else
        {
            
            // Outside the egg's era, eras 2 and 3 get a sorry message naming the Jurassic or the
            // Cretaceous; any other value shows no dialog.
            switch (nowEraId)
            {
                case 2:
                    DebugPlayMode.Log("other era error");
                    SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("RewardNotJurassicDinosaurText"));
                    break;
                case 3:
                    DebugPlayMode.Log("other era error");
                    SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("RewardNotCretaceousDinosaurText"));
                    break;
            }
        }

    }

    public void NestUpgrade(){
        StartCoroutine(UpgradeNestReward());
    }

    public void MakeShopPage(){
        StartCoroutine(GoJewelSortShopPage());
    }

    /// <summary>
    /// Shows the loading screen, then opens the shop on the values category sorted by jewels and
    /// passes this screen's root object to it.
    /// </summary>
    IEnumerator GoJewelSortShopPage(){
        yield return StartCoroutine(NowLoading.EnableNowLoading());

        Shop.PageProperty prop = new Shop.PageProperty();
        prop._category = Shop.PageProperty.Category.VALUES;
        prop._sort = Shop.PageProperty.Sort.JEWEL;

        GameObject go = Instantiate(Resources.Load("Prefab/Shop/Shop"))as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        go.GetComponent<Shop>().Init(transform.root.gameObject, prop);

    }

    /// <summary>
    /// The nest is upgraded before the egg is placed so that it has room. Unity defers Destroy to
    /// the end of the frame, so the lines after it still run in this call.
    /// </summary>
    public IEnumerator UpgradeNestReward() {
        Nest nest = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();

        yield return StartCoroutine(NowLoading.EnableNowLoading());

        //キャラクター表示
        MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);

        Destroy(gameObject);

        nest.Upgrade();
        nest.MSetEgg((uint)REWARD_EGG_NUMBER[viewEraId - 1], DinosaurLib.EnumDataStatus.MAPOBJECT_STATUS_RESEARCH);
		// Marks the era's reward as claimed, so SetHistory shows the complete icon and hides Get
		// on the next visit.
		DinosaurLib.DApiReceiverData.playerData.rewardGetFlag[viewEraId - 1] = 1;

    }

    private IEnumerator GetReward() {
        Nest nest = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();

        yield return StartCoroutine(NowLoading.EnableNowLoading());

        //キャラクター表示
        MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);

        Destroy(gameObject);

        // Same steps as UpgradeNestReward without the nest upgrade, used when the first nest still
        // has room.
        nest.MSetEgg((uint)REWARD_EGG_NUMBER[viewEraId - 1], DinosaurLib.EnumDataStatus.MAPOBJECT_STATUS_RESEARCH);
		DinosaurLib.DApiReceiverData.playerData.rewardGetFlag[viewEraId - 1] = 1;
    }

    /// <summary>
    /// Close, GetReward and UpgradeNestReward share one order: show loading, reactivate the main
    /// GUI root, then destroy this screen.
    /// </summary>
    private IEnumerator CloseButtonAction() {
        yield return StartCoroutine(NowLoading.EnableNowLoading());

        //キャラクター表示
        MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);

        Destroy(gameObject);
    }

    private void ReturnTips()
    {
        // Closes this screen when AccountManager raises returnTips.
        Destroy(gameObject);
    }

    public static int CreateDialog()
    {
        // Each call returns the next lower value: 0 becomes -1, then -2.
        anchor--;

        return anchor;
    }

    public static void DeleteDialog()
    {
        // Clamped so that extra deletes never push the counter above 0.
        anchor++;

        if (anchor > 0)
            anchor = 0;
    }
}
