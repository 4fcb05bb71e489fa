/*
 * Runs a three-reel slot machine that researches the next food of a food house. Init derives the
 * food's master ID from the house's research level, builds per-food transition tables from the
 * server slot data, and relights a ten-step meter from the player's saved progress. A start press
 * charges coins and draws all three outcomes in a chain, where each reel's odds depend on the reel
 * before it. It then spins and stops the reels left to right, and PatternDicision applies the
 * result. Three sevens complete the research, three OKs light one meter step, and three skulls
 * drain the meter and offer a paid undo. Failed middle or right reels can be redrawn for jewels,
 * and ActionManager.Start/Finish bracket each spin so button presses are ignored meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;

//スロットリールを管理
public class ReelManager : MonoBehaviour {
    public static readonly string PREFAB_PATH = "Prefab/ResearchPage/ResearchPage";
    /// <summary>
    /// Count of lit meter segments. The setter also writes the value into the player's
    /// researchProgress entry for the current era (index nowEraId - 1), so each change goes to the
    /// same slot that Init reads from.
    /// </summary>
    int numFlashIcon
    {
        get { return _numFlashIcon; }
        set { _numFlashIcon = DApiReceiverData.playerData.researchProgress[DApiReceiverData.playerData.nowEraId - 1] = value; }
    }
    int _numFlashIcon;


    [SerializeField]
    private UISprite prizeFood, door, infoButton, infoWord;
    [SerializeField]
    private UILabel label_startCost;
    [SerializeField]
    private ButtonBase startButton, completeButton;
    /// <summary>
    /// Init overwrites this with research + 1. GetResearchFood indexes the slot list with masterID
    /// - 4, so research 3 gives master ID 4 and list index 0.
    /// </summary>
    [SerializeField]
    private int masterID = 4;//仙人掌は 4
    [SerializeField]
    private float fSpeed = 3f;
    [SerializeField]
    private float waitTime = 0.3f;
    [SerializeField]
    private SlotReel[] slotReels = new SlotReel[3];
    [SerializeField]
    private UISprite[] flashIcons = new UISprite[NUM_METER];
    /// <summary>
    /// Slot 0 holds the retry button for the middle reel and slot 1 the one for the right reel.
    /// </summary>
    private GameObject[] retryButtons = new GameObject[2];
    /// <summary>
    /// Jewel cost of each retry. It is reset to 1 on every spin, raised by Retry while a seven
    /// shows, and capped at NUM_METER.
    /// </summary>
    private int[] retryNum = new int[2];
    [SerializeField]
    private Camera slotPageCam;
    /// <summary>
    /// Total time the meter drain is spread over, divided by the number of lit segments in
    /// DokuroAnim.
    /// </summary>
    public float DOKURO_MOTION_INTERVAL = 0.5f;
    /// <summary>
    /// Pause after the undo button appears, before input is released.
    /// </summary>
    public float DOKURO_CHALLENGE_INTERVAL = 0.8f;

    /// <summary>
    /// Jewels charged for one undo.
    /// </summary>
    const int UNDO_VALUE = 20;
    const int NUM_METER = 10;
    GameObject undoButton;
    FoodHouse foodhouse;
    /// <summary>
    /// Keyed by food master ID. In each 5x5 table the row is the previous reel's outcome and the
    /// column is the next outcome; the values are percentages that GetPattern compares against
    /// Random.Range(0, 100).
    /// </summary>
    Dictionary<int, int[,]> probabilities;
    /// <summary>
    /// The current three outcomes. They are written by the start press and by retries, and read by
    /// PatternDicision.
    /// </summary>
    EnumFoodResearchSlot[] patterns;
    /// <summary>
    /// Original colours of the start button widgets, in the same order as itemWidgets, so
    /// SetStartButtonColor can dim them and restore them.
    /// </summary>
    List<Color> imageColors;
    UIWidget[] itemWidgets;
    /// <summary>
    /// Once true, ButtonMessageReceiver handles only the complete button.
    /// </summary>
    bool isCompleted;

    public Camera cam;

    // ------------ 開発用
    public EnumFoodResearchSlot[] setPattern;
    // ------------ 開発用　終わり



    void Start()
    {
        // The returnTips subscription is removed again in OnDestroy, so a later event does not
        // reach a destroyed page.
        TipsGUI.SetRenderingRect(GetComponentInChildren<Camera>());
        AccountManager.returnTips += ReturnTips;
    }

    void OnDestroy()
    {
        // Releases the PAGE1 textures when the page is destroyed.
        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.PAGE1);

        AccountManager.returnTips -= ReturnTips;
    }

    /// <summary>
    /// Must run right after the page is created, because itemWidgets, probabilities, masterID and
    /// the meter count used by the other methods are all set here.
    /// </summary>
    public void Init(FoodHouse fdHouse)
    {
        foodhouse = fdHouse;
        //マシンの停止ボタンの色 　作成
        imageColors = new List<Color>();
        // Includes widgets on the start button itself as well as on its children.
        itemWidgets = startButton.GetComponentsInChildren<UIWidget>();
        if (itemWidgets.Length != 0)
        {
            //初期化
            foreach (UIWidget i in itemWidgets)
            {
                // Records each widget's original colour in the same order as itemWidgets.
                imageColors.Add(i.color);
            }
        }

        //パターンを取得
        DataConvert();

        // For example, research 3 gives master ID 4 and the sprite name suffix "04".
        masterID = foodhouse.cData.research + 1;
        prizeFood.spriteName = "icon_make_foods" + masterID.ToString("d2");
        prizeFood.MakePixelPerfect();

        // Reading progress and assigning it through the setter only loads the backing field, since
        // the same value is written back. The loop then relights the saved segments without sound.
        numFlashIcon = DApiReceiverData.playerData.researchProgress[DApiReceiverData.playerData.nowEraId - 1];
        for (int i = 0; i < numFlashIcon; i++)
        {
            FlashIcon(i, false);
        }

        // N0 adds group separators, so a cost of 1500 shows as "1,500" under an English culture.
        label_startCost.text = string.Format("{0:N0}", GetResearchFood().slotCoin);

        // Called directly because Unity's own OnEnable can run before Init has loaded the meter,
        // which would leave the wrong button showing.
        OnEnable();     //★link外し
    }

    FoodResearchSlot GetResearchFood()
    {
        // Assumes the slot list starts at master ID 4 and has no gaps.
        return DApiReceiverData.foodResearchSlots[masterID - 4];
    }

    /// <summary>
    /// サーバーから受け取ったデータを、リールパターンに変換し、保存
    /// </summary>
    void DataConvert()
    {
        // preReel and reel must lie in 0..4 or the array write throws. A repeated masterId throws
        // on Add, a repeated cell keeps its last rate, and cells with no item stay 0.
        probabilities = new Dictionary<int, int[,]>();
        foreach (FoodResearchSlot data in DApiReceiverData.foodResearchSlots)
        {
            probabilities.Add(data.masterId, new int[5, 5]);
            foreach (FoodResearchSlotItem item in data.foodResearchSlotItems)
            {
                probabilities[data.masterId][item.preReel, item.reel] = item.rate;
            }
        }
    }

    /// <summary>
    /// メーターを光らせる
    /// </summary>
    /// <param name="iconNum"></param>
    void FlashIcon(int iconNum, bool playSE = true)
    {
        // The sprite name uses the 1-based segment number in two digits, so index 0 uses suffix
        // "01".
        flashIcons[iconNum].spriteName = "icon_rsr_meteron" + (iconNum + 1).ToString("00");
        flashIcons[iconNum].MakePixelPerfect();

        if (playSE) SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_FLASH, false, 1f);
    }

    /// <summary>
    /// 残りのメータを全光りさせる
    /// </summary>
    IEnumerator FlashAllIcon()
    {
        // Lights the remaining segments from the current count up to the last one, 0.2 s apart,
        // then persists the full count.
        for (int i = numFlashIcon; i < NUM_METER; i++)
        {
            FlashIcon(i);
            yield return new WaitForSeconds(0.2f);
        }

        numFlashIcon = NUM_METER;
    }

    /// <summary>
    /// メーターを消す
    /// </summary>
    /// <param name="iconNum"></param>
    void UnFlashIcon(int iconNum)
    {
        flashIcons[iconNum].spriteName = "icon_rsr_meteroff" + (iconNum + 1).ToString("00");
        flashIcons[iconNum].MakePixelPerfect();
    }

    /// <summary>
    /// 　どくろアニメーション
    /// </summary>
    /// <returns></returns>
    IEnumerator DokuroAnim()
    {
        // Runs only when segments are lit; otherwise a skull result changes nothing. With 4 lit
        // segments each step waits 0.5 / 4 = 0.125 s.
        if (numFlashIcon > 0)
        {
            float interval = DOKURO_MOTION_INTERVAL / numFlashIcon;
            for (int i = numFlashIcon; i >= 0; i--)
            {
                UnFlashIcon(i);
                yield return new WaitForSeconds(interval);
            }
            // Only the saved progress is zeroed here; the field keeps the old count so that an
            // undo can relight the same number of segments.
            DApiReceiverData.playerData.researchProgress[DApiReceiverData.playerData.nowEraId - 1] = 0;

            SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_UNFLASH, false, 1f);

            // The undo button's _root points at this page and its name is "btn_undo", which
            // ButtonMessageReceiver matches.
            undoButton = Instantiate(Resources.Load("Prefab/ResearchPage/UndoButton")) as GameObject;
            undoButton.transform.parent = transform;
            undoButton.transform.localPosition = new Vector3(0, 150f, 0);
            undoButton.transform.localScale = Vector3.one;
            undoButton.name = "btn_undo";
            undoButton.GetComponent<ButtonBase>()._root = gameObject;

            yield return new WaitForSeconds(DOKURO_CHALLENGE_INTERVAL);
        }
    }



    //対応したリールを動かす
    IEnumerator StartAllReels(DinosaurLib.EnumFoodResearchSlot pat1, DinosaurLib.EnumFoodResearchSlot pat2, DinosaurLib.EnumFoodResearchSlot pat3)
    {
        // Marks an action as running and dims and disables the start button, so no input is taken
        // during the spin.
        ActionManager.Start();
        SetStartButtonColor(false);
        // If the undo button still exists, the player spun again instead of undoing. The meter
        // count is then dropped to 0, persisted through the setter, and the button is removed.
        if (undoButton)
        {
            numFlashIcon = 0;
            Destroy(undoButton);
        }



        // Retry buttons left from the previous spin are removed.
        foreach (GameObject obj in retryButtons)
        {
            if (obj) Destroy(obj);
        }

        // Every new spin restarts both retry costs at 1 jewel.
        retryNum[0] = retryNum[1] = 1;

        // All three reels start together; only their stops are staggered.
        StartCoroutine(slotReels[0].StartRotate(fSpeed, pat1, true));
        StartCoroutine(slotReels[1].StartRotate(fSpeed, pat2));
        StartCoroutine(slotReels[2].StartRotate(fSpeed, pat3, false, pat2 == EnumFoodResearchSlot.REEL_7, pat3 == EnumFoodResearchSlot.REEL_7, pat2 == EnumFoodResearchSlot.REEL_DOKURO));

        // The reels spin 0.8 s, then stop left to right. Each stop waits until the reel reports it
        // has stopped, then waits waitTime more.
        yield return new WaitForSeconds(0.8f);

        //左のリールを止める
        slotReels[0].StopRotate();
        while (slotReels[0].boIsRotate) yield return 0;

        yield return new WaitForSeconds(waitTime);

        //中のリールを止める
        slotReels[1].StopRotate();
        while (slotReels[1].boIsRotate) yield return 0;

        yield return new WaitForSeconds(waitTime);

        //77か　どくろだったら保留
        if (pat1 == EnumFoodResearchSlot.REEL_7 && pat2 == EnumFoodResearchSlot.REEL_7)
        {
            SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_77, false, 1f);
            slotReels[2].fRotateSpeed /= 3f;
            yield return new WaitForSeconds(1.5f);
        }
        else if (pat1 == EnumFoodResearchSlot.REEL_DOKURO && pat2 == EnumFoodResearchSlot.REEL_DOKURO)
        {
            SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_DOKURO_TEMPAI, false, 1f);
            slotReels[2].fRotateSpeed /= 3f;
            yield return new WaitForSeconds(1.5f);
        }

        //右のリールを止める
        slotReels[2].StopRotate();
        while (slotReels[2].boIsRotate) yield return 0;
        yield return new WaitForSeconds(1.2f);

        //リトライボタンの作成
        if (pat1 != EnumFoodResearchSlot.REEL_NG && pat1 != EnumFoodResearchSlot.REEL_DOKURO)
        {
            if (pat2 == EnumFoodResearchSlot.REEL_NG)
            {
                CreateRetryButton(0);
            }
            if (pat3 == EnumFoodResearchSlot.REEL_NG)
            {
                CreateRetryButton(1, pat2 != EnumFoodResearchSlot.REEL_NG);
            }
        }

        //パターンを割り出す
        StartCoroutine(PatternDicision());



        // サーバーへリザルトパターンの送信　計算結果を送る（サーバー処理とスルーしたときのダイアログ表示のため）
        DApiReceiverData.playerData.resultIsReflected = 1;
    }

    /// <summary>
    /// Acts only on three equal outcomes; a mixed result changes nothing and just releases input.
    /// complete becomes true on three sevens, or on three OKs that fill the last segment.
    /// </summary>
    IEnumerator PatternDicision()
    {
        //完成したかどうか（イベント発生用）
        bool complete = false;

        //77だったかの判定
        if (patterns[0] == EnumFoodResearchSlot.REEL_7 && patterns[1] == EnumFoodResearchSlot.REEL_7 && patterns[2] == EnumFoodResearchSlot.REEL_7)
        {
            complete = true;

            // 77
            GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_RESEARCH_SLOT_EQUAL, 1);
            UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_RESEARCH_SLOT_EQUAL, 1);
        }
        else if (patterns[0] == EnumFoodResearchSlot.REEL_OK && patterns[1] == EnumFoodResearchSlot.REEL_OK && patterns[2] == EnumFoodResearchSlot.REEL_OK)
        {
            // Lights the segment at the current count. The tenth segment (index 9) lights
            // silently, and Complete then plays its own sound.
            FlashIcon(numFlashIcon, numFlashIcon != 9);

            //フラッシュアイコンのカウント
            numFlashIcon++;

            // OK
            GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_RESEARCH_SLOT_EQUAL, 2);
            UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_RESEARCH_SLOT_EQUAL, 2);

            //完成していたら
            if (numFlashIcon == NUM_METER) complete = true;
        }
        else if (patterns[0] == EnumFoodResearchSlot.REEL_DOKURO && patterns[1] == EnumFoodResearchSlot.REEL_DOKURO && patterns[2] == EnumFoodResearchSlot.REEL_DOKURO)
        {
            // ドクロ
            GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_RESEARCH_SLOT_EQUAL, 4);
            UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_RESEARCH_SLOT_EQUAL, 4);

            // Input stays blocked until the drain animation and the undo button have finished.
            yield return StartCoroutine(DokuroAnim());
        }
        else if (patterns[0] == EnumFoodResearchSlot.REEL_NG && patterns[1] == EnumFoodResearchSlot.REEL_NG && patterns[2] == EnumFoodResearchSlot.REEL_NG)
        {
            // NG
            GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_RESEARCH_SLOT_EQUAL, 3);
            UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_RESEARCH_SLOT_EQUAL, 3);
        }

        // A completed slot skips releasing the action here, because Complete calls
        // ActionManager.Finish itself.
        if (!complete)
        {
            ActionManager.Finish();
            SetStartButtonColor(true);
        }
        else
        {
            //スロットマシンの色変更
            StartCoroutine(Complete());
        }
    }

    /// <summary>
    /// reelNum 0 places the button at x -135 and 1 places it at x 80, both at y -56. The name
    /// "btn_retry_0" or "btn_retry_1" matches the cases in ButtonMessageReceiver.
    /// </summary>
    void CreateRetryButton(int reelNum, bool playSE = true)
    {
        GameObject _retryButton = Instantiate(Resources.Load("Prefab/ResearchPage/RetryButton")) as GameObject;
        _retryButton.transform.parent = this.transform;
        _retryButton.transform.localScale = Vector3.one;
        switch (reelNum)
        {
            case 0:
                _retryButton.transform.localPosition = new Vector3(-135f, -56f, 0);
                retryButtons[0] = _retryButton;
                break;
            case 1:
                _retryButton.transform.localPosition = new Vector3(80f, -56f, 0);
                retryButtons[1] = _retryButton;
                break;
            default:
                DebugPlayMode.LogError("ERROR: CreateRetryButton() 引数が無効");
                break;
        }
        _retryButton.name = "btn_retry_" + reelNum;
        _retryButton.GetComponent<ButtonBase>()._root = this.gameObject;

        // The button's label shows the current jewel cost of that retry.
        _retryButton.transform.FindChild("label_num").GetComponent<UILabel>().text = retryNum[reelNum].ToString();

        if (playSE) SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_RETRY, false, 1f);
    }




    private static Dictionary<string, int> aus;

    /// <summary>
    /// Receives presses by button name from buttons whose _root is this page. Everything is ignored
    /// while ActionManager reports an action, and after completion only the complete button is
    /// handled.
    /// </summary>
    void ButtonMessageReceiver(string buttonName)
    {
        if (!ActionManager.action)
        {
            if (!isCompleted)
            {
                switch (buttonName)
                {
                    case "btn_start":
                        // Coins are per era, indexed nowEraId - 1.
                        long cCoins = CurrentPlayer.playerData.statusInfo.coins[CurrentPlayer.playerData.nowEraId - 1];

                        int needCoins = GetResearchFood().slotCoin;
                        if (cCoins >= needCoins)
                        {
                            //パターンを取得
                            patterns = GetPatterns(masterID);

                            for (int i = 0; i < 3; i++)
                            {
                                DApiReceiverData.playerData.researchResults[i] = (int)patterns[i];
                            }
                            DApiReceiverData.playerData.resultIsReflected = 0;  // =未反映 

                            //スロット開始
                            StartCoroutine(StartAllReels(patterns[0], patterns[1], patterns[2]));

                            //コインを減らす
                            CurrentPlayer.playerData.statusInfo.coins[CurrentPlayer.playerData.nowEraId - 1] -= GetResearchFood().slotCoin;

                            // Logs the coin spend for this food's master ID.
                            EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.RESEARCH, EnumEffectMeasureCategory2.START, EnumMasterDataParam.ERA_ID_1, masterID, GetResearchFood().slotCoin);
                        }
                        else
                        {
                            SetShortageDialog(ShortageDialog.Value.coin, needCoins);
                        }
                        break;


                    case "btn_retry_0":
                        if (CurrentPlayer.playerData.statusInfo.jewels >= retryNum[0])
                        {
                            CurrentPlayer.playerData.statusInfo.jewels -= retryNum[0];
                            // Redraws only the middle reel, using the left outcome as the previous
                            // one. The right reel keeps its earlier outcome, and is77 means the
                            // left and right reels both already show seven.
                            patterns[1] = GetPattern(masterID, patterns[0]);
                            StartCoroutine(Retry(0, patterns[1], patterns[0] == EnumFoodResearchSlot.REEL_7 && patterns[2] == EnumFoodResearchSlot.REEL_7));
                            Destroy(retryButtons[0].gameObject);
                        }
                        else
                        {
                            SetShortageDialog(ShortageDialog.Value.jewel, retryNum[0]);
                        }
                        break;


                    case "btn_retry_1":
                        if (CurrentPlayer.playerData.statusInfo.jewels >= retryNum[1])
                        {
                            CurrentPlayer.playerData.statusInfo.jewels -= retryNum[1];
                            // Redraws the right reel from the middle outcome; is77 means the left
                            // and middle reels both show seven.
                            patterns[2] = GetPattern(masterID, patterns[1]);
                            StartCoroutine(Retry(1, patterns[2], patterns[0] == EnumFoodResearchSlot.REEL_7 && patterns[1] == EnumFoodResearchSlot.REEL_7));
                            Destroy(retryButtons[1]);
                        }
                        else
                        {
                            SetShortageDialog(ShortageDialog.Value.jewel, retryNum[1]);
                        }
                        break;


                    case "btn_undo":
                        if (CurrentPlayer.playerData.statusInfo.jewels >= UNDO_VALUE)
                        {
                            Destroy(undoButton);
                            // The field still holds the count from before the skull, so, for
                            // example, 4 lit segments drop to 0 in saved progress and are restored
                            // to 4 here.
                            for (int i = 0; i < numFlashIcon; i++)
                            {
                                FlashIcon(i, false);
                            }
                            SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_UNDO, false, 1f);
                            CurrentPlayer.playerData.statusInfo.jewels -= UNDO_VALUE;
                            SetUndoEffect();

                            // Writes the restored count back, undoing the zeroing in DokuroAnim.
                            DApiReceiverData.playerData.researchProgress[DApiReceiverData.playerData.nowEraId - 1] = numFlashIcon;
                        }
                        else
                        {
                            SetShortageDialog(ShortageDialog.Value.jewel, UNDO_VALUE);
                        }
                        break;


                    case "btn_info":
                        // Toggles the info button sprite and swaps the info text between its two
                        // sprites.
                        infoButton.enabled = !infoButton.enabled;
                        ChangeInfoText();
                        break;


                    case "btn_coin":
                        // The shop opens only when CurrentPlayer.IsPlayer() is true.
                        if (!CurrentPlayer.IsPlayer()) return;
                        SelectValueButton(Shop.PageProperty.Sort.COIN);
                        break;


                    case "btn_jewel":
                        if (!CurrentPlayer.IsPlayer()) return;
                        SelectValueButton(Shop.PageProperty.Sort.JEWEL);
                        break;


                    case "btn_close":
                        StartCoroutine(ClosePage());
                        break;

                    default:
                        DebugPlayMode.LogError("ERROR: ButtonMessageReceiver() 登録されていないボタンです." + buttonName);
                        break;
                }
            }
            else
            {
                switch (buttonName)
                {
                    case "btn_complete":
                        StartCoroutine(CompleteClose());
                        break;
                }
            }
        }
    }

    void ChangeInfoText()
    {
        if (infoWord.spriteName == "btn_rsr_nextitem")
        {
            infoWord.spriteName = "btn_rsr_slotinfo";
        }
        else
        {
            infoWord.spriteName = "btn_rsr_nextitem";
        }
    }

    /// <summary>
    /// The dialog is parented to the slot page camera at local x 10000, and gets this page as its
    /// owner for the research page kind.
    /// </summary>
    void SetShortageDialog(ShortageDialog.Value type, int needValue, GameObject subDialog = null)
    {
        GameObject obj = Instantiate(Resources.Load("Prefab/AlertDialog/ShortageDialog")) as GameObject;
        obj.transform.parent = slotPageCam.transform;
        obj.transform.localPosition = new Vector3(10000f, 0f, 0f);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.GetComponent<ShortageDialog>().Initalize(type, needValue, subDialog, Dialog.Page_Kind.RESEARCH_PAGE, gameObject);
    }

    void SelectValueButton(Shop.PageProperty.Sort sort)
    {
        StartCoroutine(MakeShopPage(Shop.PageProperty.Category.VALUES, sort));
    }


    /// <summary>
    /// Shows the loading overlay first, then creates the shop and hands it the root object of this
    /// page.
    /// </summary>
    public IEnumerator MakeShopPage(Shop.PageProperty.Category shopCategory = Shop.PageProperty.Category.MENU, Shop.PageProperty.Sort sortType = Shop.PageProperty.Sort.NOATTRIBUTE)
    {
        yield return StartCoroutine(NowLoading.EnableNowLoading());

        //Shopに受け渡すプロパティ設定
        Shop.PageProperty prop = new Shop.PageProperty();
        prop._category = shopCategory;
        prop._sort = sortType;

        //オブジェクトを作成
        GameObject go = Instantiate(Resources.Load("Prefab/Shop/Shop")) as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        go.GetComponent<Shop>().Init(transform.root.gameObject, prop);
    }


    /// <summary>
    /// 開始時の状態にする
    /// </summary>
    void OnEnable()
    {
        // A full meter reopens the page in the completed state, with only the complete button
        // shown.
        if (numFlashIcon == NUM_METER)
        {
            isCompleted = true;
            startButton.gameObject.SetActive(false);
            completeButton.gameObject.SetActive(true);
        }
        else
        {
            isCompleted = false;
            startButton.gameObject.SetActive(true);
            completeButton.gameObject.SetActive(false);
        }

        StartCoroutine(NowLoading.DisableNowLoading());
    }

    IEnumerator ClosePage()
    {
        yield return StartCoroutine(NowLoading.EnableNowLoading());

        (MainGUI.GetMainGUI()).transform.root.gameObject.SetActive(true);
        StageDirectorWithServer.MSelectedObject("foodHouse");

        Destroy(gameObject);
    }



    /// <summary>
    /// 完了ボタンを押したときのクローズ
    /// </summary>
    /// <returns></returns>
    IEnumerator CompleteClose()
    {
        //開放状態を更新
        foodhouse.cData.research++;

        GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_UNLOCK_FOOD, foodhouse.cData.research);
        UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_UNLOCK_FOOD, foodhouse.cData.research);

        // Zeroing the progress lets the next research start from an empty meter.
        foodhouse.cData.status = 2;

        //ひらめきメーターを0に戻す
        DApiReceiverData.playerData.researchProgress[DApiReceiverData.playerData.nowEraId - 1] = 0;

        //メインの画面まで戻る
        yield return StartCoroutine(ClosePage());

        //作成成功をユーザーに知らせるダイアログ
        (MainGUI.GetMainGUI()).SetOKDinalog(OKDialog.ICON_TYPE.GIFT, "Congratulations!", string.Format("You have completed research of {0}. Try making them in food house.", DApiReceiverData.masterFoods[GetResearchFood().masterId - 1].name), true);
    }




    /// <summary>
    /// Charges nothing itself; the jewels were taken in ButtonMessageReceiver, and patterns already
    /// holds the redrawn outcome.
    /// </summary>
    IEnumerator Retry(int reelNum, EnumFoodResearchSlot pattern, bool is77)
    {
        SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_RETRYING, false, 1f);

        // The retry cost rises by 1 only while any reel, including the redrawn one, shows seven,
        // and is capped at NUM_METER; a cost of 1 becomes 2.
        if (patterns[0] == EnumFoodResearchSlot.REEL_7 || patterns[1] == EnumFoodResearchSlot.REEL_7 || patterns[2] == EnumFoodResearchSlot.REEL_7)
        {
            EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.RESEARCH, EnumEffectMeasureCategory2.RETRY_7, EnumMasterDataParam.ERA_ID_2, masterID, retryNum[reelNum]);
            retryNum[reelNum]++;
        }
        else
        {
            EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.RESEARCH, EnumEffectMeasureCategory2.RETRY_OK, EnumMasterDataParam.ERA_ID_2, masterID, retryNum[reelNum]);
        }

        retryNum[reelNum] = Mathf.Min(retryNum[reelNum], NUM_METER);
            
        ActionManager.Start();
        SetStartButtonColor(true);
        // Respins only reel reelNum + 1. The last flag is set only when the redrawn outcome
        // completes a triple seven.
        StartCoroutine(slotReels[reelNum + 1].StartRotate(fSpeed, pattern, false, is77, is77 && pattern == EnumFoodResearchSlot.REEL_7));

        yield return new WaitForSeconds(0.8f);

        if (is77)
        {
            SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_77, false, 1f);
            slotReels[reelNum + 1].fRotateSpeed /= 3f;
            yield return new WaitForSeconds(1.5f);
        }

        slotReels[reelNum + 1].StopRotate();
        while (slotReels[reelNum + 1].boIsRotate) yield return 0;

        // If the redraw fails again, a new retry button for the same reel shows the raised cost.
        if (pattern == EnumFoodResearchSlot.REEL_NG)
        {
            yield return new WaitForSeconds(1.2f);
            CreateRetryButton(reelNum);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        StartCoroutine(PatternDicision());
    }


    /// <summary>
    /// フォードマスターIDを指定して、その設定書によって スロットマシン作成
    /// </summary>
    /// <param name="foodMasterID"></param>
    /// <returns></returns>
    EnumFoodResearchSlot[] GetPatterns(int foodMasterID)
    {
        // The left reel draws from the REEL_NONE row, and each later reel draws from the row of
        // the outcome before it.
        EnumFoodResearchSlot[] _Patterns = new EnumFoodResearchSlot[3];

        _Patterns[0] = GetPattern(foodMasterID, EnumFoodResearchSlot.REEL_NONE);
        _Patterns[1] = GetPattern(foodMasterID, _Patterns[0]);
        _Patterns[2] = GetPattern(foodMasterID, _Patterns[1]);

        return _Patterns;
    }

    /// <summary>
    /// Picks an outcome by cumulative thresholds. With seven 5, OK 60 and NG 25, a roll of 0–4
    /// gives seven, 5–64 OK, 65–89 NG and 90–99 skull. Skull gets whatever part of 0–99 the three
    /// rates leave uncovered.
    /// </summary>
    EnumFoodResearchSlot GetPattern(int foodMasterID, EnumFoodResearchSlot prePattern)
    {
        EnumFoodResearchSlot _pattern;

        int _7Rate = probabilities[foodMasterID][(int)prePattern, (int)EnumFoodResearchSlot.REEL_7];
        int _okRate = probabilities[foodMasterID][(int)prePattern, (int)EnumFoodResearchSlot.REEL_OK];
        int _ngRate = probabilities[foodMasterID][(int)prePattern, (int)EnumFoodResearchSlot.REEL_NG];
        int _random = Random.Range(0, 100);

        if (_random < _7Rate)
        {
            _pattern = EnumFoodResearchSlot.REEL_7;
        }
        else if (_random < _7Rate + _okRate)
        {
            _pattern = EnumFoodResearchSlot.REEL_OK;
        }
        else if (_random < _7Rate + _okRate + _ngRate)
        {
            _pattern = EnumFoodResearchSlot.REEL_NG;
        }
        else
        {
            _pattern = EnumFoodResearchSlot.REEL_DOKURO;
        }

        return _pattern;
    }

    /// <summary>
    /// スタートボタンに使うコライダーの色を制御する 
    /// </summary>
    /// <param name="isActive"></param>
    public void SetStartButtonColor(bool isActive)
    {
        int num = 0;
        foreach (UIWidget i in itemWidgets)
        {
            if (isActive)
            {
                i.color = imageColors[num++] * Color.white;
            }
            else
            {
                i.color = imageColors[num++] * new Vector4(0.4f, 0.4f, 0.4f, 1f);
            }
        }

        //スタートボタンのBoxColliderを操作
        startButton.GetComponent<BoxCollider>().enabled = isActive;
    }





    /// <summary>
    /// スロットを完成させる演出
    /// </summary>
    /// <returns></returns>
    IEnumerator Complete()
    {
        // Set first so the page accepts only the complete button during the finishing animation.
        isCompleted = true;
        ActionManager.Finish();

        yield return StartCoroutine(FlashAllIcon());

        SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_COMPLETE, false, 1f);
        //完成ボタンへ切り替わる 
        yield return new WaitForSeconds(1f);
        // Removes the info button, plays the door animation and then the prize food animation,
        // waiting for each to end before swapping in the complete button.
        DestroyObject(infoButton.gameObject);

        SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_OPEN_DOOR, false, 1f);
        yield return new WaitForSeconds(.5f);
        door.animation.Play();
        while (door.animation.isPlaying)
        {
            yield return 0;
        }

        SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_FOOD_MOVE, false, 1f);
        prizeFood.transform.parent.animation.Play();
        while (prizeFood.transform.parent.animation.isPlaying)
        {
            yield return 0;
        }

        startButton.gameObject.SetActive(false);
        completeButton.gameObject.SetActive(true);
    }

    void ReturnTips()
    {
        // Closes the page when AccountManager raises returnTips.
        Destroy(gameObject);
    }

    /// <summary>
    /// Maps the restored segment count 1–9 to its undo category for logging; any other count logs
    /// an error and falls back to UNDO1.
    /// </summary>
    void SetUndoEffect()
    {
        EnumEffectMeasureCategory2 category2;

        switch (numFlashIcon)
        {
            case 1:
                category2 = EnumEffectMeasureCategory2.UNDO1;
                break;

            case 2:
                category2 = EnumEffectMeasureCategory2.UNDO2;
                break;

            case 3:
                category2 = EnumEffectMeasureCategory2.UNDO3;
                break;

            case 4:
                category2 = EnumEffectMeasureCategory2.UNDO4;
                break;

            case 5:
                category2 = EnumEffectMeasureCategory2.UNDO5;
                break;

            case 6:
                category2 = EnumEffectMeasureCategory2.UNDO6;
                break;

            case 7:
                category2 = EnumEffectMeasureCategory2.UNDO7;
                break;

            case 8:
                category2 = EnumEffectMeasureCategory2.UNDO8;
                break;

            case 9:
                category2 = EnumEffectMeasureCategory2.UNDO9;
                break;

            default:
                DebugPlayMode.LogError("No Meter Pattern = " + numFlashIcon);
                category2 = EnumEffectMeasureCategory2.UNDO1;
                break;
        }

        EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.RESEARCH, category2, EnumMasterDataParam.ERA_ID_2, masterID, UNDO_VALUE);
    }
}
