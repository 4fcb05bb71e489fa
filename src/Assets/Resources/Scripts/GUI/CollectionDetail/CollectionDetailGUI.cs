/*
 * Drives the detail page for one dinosaur in the collection and keeps its labels, sprite, hint
 * button and reward controls in step with the player data. Init hides the calling collection page
 * and fills the page through SetCommonInfo, which every later refresh also goes through. Button
 * presses arrive by object name at ButtonMessageReceiver and are routed to paging, hint, reward
 * and navigation handlers. The static _selectNumber is the zero-based index shared by every
 * handler, while textures and sprite ids use that index plus one. Each way off the page shows the
 * loading screen, releases the current dinosaur's textures and then destroys page objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;
using UnityEngine;

public class CollectionDetailGUI : MonoBehaviour
{
    private const int DINOSAUR_MAX_WIDTH = 158;

    private const int DINOSAUR_MAX_HEIGHT = 158;

    /// <summary>
    /// SetDinosaurSize picks this spot for attribute id 3, which AttributeIconName maps to the sea
    /// icon. It sits 62 units above the normal spot (y 21 against -41).
    /// </summary>
    public readonly Vector3 SEA_DINOSAUR_POSITION = new Vector3(-230f, 21f, -2f);

    public readonly Vector3 NORMAL_DINOSAUR_POSITION = new Vector3(-230f, -41f, -2f);

    /// <summary>
    /// Zero-based index into dinosaurMasters and the player's per-dinosaur arrays. It is static, so
    /// OnEnable can redraw the same entry, and it must be set before any helper that reads it runs.
    /// </summary>
    private static int _selectNumber;

    /// <summary>
    /// The collection page that opened this one. It is hidden in Init and shown again on the ways
    /// back that do not return to the main GUI.
    /// </summary>
    private GameObject _collection;

    public UILabel _habitat;

    public UILabel _era;

    public UILabel _region;

    public UILabel _length;

    public UILabel _habits;

    public UILabel _info;

    public UILabel _tips;

    public UILabel _lv;

    public UILabel _no;

    public UILabel _name;

    public UILabel hintJewel;

    public UILabel easyHintLabel;

    public UILabel rewardlabel;

    public SsSprite _dinosaur;

    public UISprite[] rarityStares;

    public UISprite _silhouette;

    public UISprite _attributeIcon;

    public UISprite purchaseButton;

    public UISprite dinosaurFlame;

    public UISprite neoIcon;

    public UISprite collectionBg;

    public UISprite bgInfo;

    public ButtonBase _change;

    public GameObject infoRoot;

    public GameObject _left;

    public GameObject _right;

    /// <summary>
    /// Reward slots filled by SetRewardConditionIcon; any slot without a condition gets (0, 0).
    /// </summary>
    public CollectionRewardIcon[] rewardButton;

    private DinosaurAnimation _dinosaurAnimation;

    /// <summary>
    /// True while _tips shows the detailed hint rather than the basic one. The "switch" button
    /// flips it.
    /// </summary>
    private bool viewDetailHint;

    [SerializeField]
    private GameObject claimRewardButton;

    [SerializeField]
    private GameObject gotoSlotButton;

    /// <summary>
    /// Guards ColorRegister on the change button so it runs once per page instance.
    /// </summary>
    private bool changeButtonInit;

    private PageKind _pageKind;

    /// <summary>
    /// Records which sprite generation is shown. ChangeDinosaurAnimation reads it to decide which
    /// generation to load next.
    /// </summary>
    private DINOSAUR_STATE dState;

    private static Dictionary<string, int> bbo;

    /// <summary>
    /// Shared dialog counter. CreateDialog lowers it and DeleteDialog raises it, clamped so it
    /// never goes above zero: two creates give -2, and three deletes then return it to 0.
    /// </summary>
    public static int anchor = 0;

    /// <summary>
    /// Unit scale restored before every measurement in SetDinosaurSize, so earlier shrinking is not
    /// compounded.
    /// </summary>
    private static readonly Vector3 DINOSAUR_SIZE = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// The order matters: _dinosaurAnimation must be fetched before SetCommonInfo, because
    /// MakeDinosaur calls Initalize on it for owned entries. Also, _collection must be stored
    /// before it is hidden.
    /// </summary>
    public void Init(int number, GameObject collection, PageKind kind = PageKind.COLLECTION_DETAIL)
    {
        _collection = collection;
        _pageKind = kind;
        BgSetLocalizeation();
        // Only hint-mode pages subscribe. Every hint-mode way off the page (back, close, claim,
        // slot) removes this handler again.
        if (_pageKind == PageKind.HINT)
        {
            AccountManager.returnTips += ReturnTips;
        }
        _dinosaurAnimation = _dinosaur.GetComponent<DinosaurAnimation>();
        // Names the sprite object after the one-based number padded to three digits, so index 0
        // gives "chr001".
        _dinosaur.name = "chr" + string.Format("{0:d3}", number + 1);
        _collection.SetActive(false);
        SetCommonInfo(number);
        // A view flag of 1 is advanced to 2 once the entry has been shown; other values are left
        // alone. ChangeDinosaur repeats this for each entry paged to.
        if (DApiReceiverData.playerData.dinosaurCollectionViewManages[number] == 1)
        {
            DApiReceiverData.playerData.dinosaurCollectionViewManages[number] = 2;
        }
        StartSlideControl();
        TipsGUI.SetRenderingRect(GetComponentInChildren<Camera>());
    }

    /// <summary>
    /// _dinosaurAnimation is still null until Init has run, so the first enable only hides the
    /// loading screen. Later re-enables redraw the entry held in the static _selectNumber.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(NowLoading.DisableNowLoading());
        if (_dinosaurAnimation != null)
        {
            SetCommonInfo(_selectNumber);
        }
    }

    /// <summary>
    /// While the selected entry is not owned (level 0), the sprite is paused on every frame it is
    /// found playing. This keeps the previews loaded for unowned entries frozen.
    /// </summary>
    private void Update()
    {
        if (DApiReceiverData.playerData.dinosaurCollections[_selectNumber] == 0 && _dinosaur.IsPlaying())
        {
            _dinosaur.Pause();
        }
    }

    /// <summary>
    /// The loading screen is awaited before anything is torn down. In hint mode the whole root is
    /// destroyed and the main GUI returns; otherwise the collection page is reactivated, told about
    /// the return, and only this object is destroyed.
    /// </summary>
    private IEnumerator CallBackButton()
    {
        yield return StartCoroutine(NowLoading.EnableNowLoading());
        RemoveDinosaurRGBA(_selectNumber);
        if (_pageKind == PageKind.HINT)
        {
            ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.COLLECITON);
            AccountManager.returnTips -= ReturnTips;
            UnityEngine.Object.Destroy(base.transform.root.gameObject);
            MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);
        }
        else
        {
            _collection.SetActive(true);
            _collection.GetComponent<CollectionGUI>().ReturnFromDetail();
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    /// <summary>
    /// From a normal detail page, close destroys the whole root, collection page included, and
    /// shows the main GUI. In hint mode it releases the collection textures and returns to
    /// _collection, destroying only this object.
    /// </summary>
    private IEnumerator CallCloseButton()
    {
        if (_pageKind == PageKind.COLLECTION_DETAIL)
        {
            yield return StartCoroutine(NowLoading.EnableNowLoading());
            RemoveDinosaurRGBA(_selectNumber);
            MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);
            UnityEngine.Object.Destroy(base.transform.root.gameObject);
        }
        else
        {
            yield return StartCoroutine(NowLoading.EnableNowLoading());
            RemoveDinosaurRGBA(_selectNumber);
            ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.COLLECITON);
            AccountManager.returnTips -= ReturnTips;
            _collection.SetActive(true);
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// The master entry is read before teardown. The nest calls after Destroy still run because
    /// Unity defers object destruction to the end of the frame. The reward flag is set to 1 only
    /// after the egg has been placed in the nest.
    /// </summary>
    private IEnumerator GetClaimReward(bool upgradeNest)
    {
        MasterDinosaur md = DApiReceiverData.dinosaurMasters[_selectNumber];
        yield return StartCoroutine(NowLoading.EnableNowLoading());
        RemoveDinosaurRGBA(_selectNumber);
        if (_pageKind == PageKind.HINT)
        {
            ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.COLLECITON);
            AccountManager.returnTips -= ReturnTips;
        }
        MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);
        UnityEngine.Object.Destroy(base.transform.root.gameObject);
        Nest nest = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();
        if (upgradeNest)
        {
            nest.Upgrade();
        }
        nest.MSetEgg((uint)md.id, EnumDataStatus.PLAYER_VIEW_FACTORY_COINPOT_LARGE_INDEX);
        DApiReceiverData.playerData.collectionReward[_selectNumber] = 1;
    }

    /// <summary>
    /// Only owned entries (level nonzero) have their texture entry removed and registered again
    /// with false. ChangeDinosaur registers entered entries with true. Ids passed on are one-based.
    /// </summary>
    private void RemoveDinosaurRGBA(int dinosaurId)
    {
        if (DApiReceiverData.playerData.dinosaurCollections[dinosaurId] != 0)
        {
            ResourcesSetting.RemoveDinosaurResources(dinosaurId + 1);
            ResourcesSetting.SetDinosaurResources(dinosaurId + 1, false);
        }
    }

    /// <summary>
    /// There is no range check here. SetCommonInfo hides the left arrow at index 0 and the right
    /// arrow at the last index, which keeps the step inside the arrays.
    /// </summary>
    private void ChangeDinosaur(bool next)
    {
        ActionManager.Start();
        int number = _selectNumber;
        _selectNumber += (next ? 1 : (-1));
        // When both entries share a texture, it is only swapped when ownership differs. Going from
        // owned to unowned releases the old one; going from unowned to owned reloads the new one
        // with true. Two owned entries sharing a texture reload nothing.
        bool flag = ResourcesSetting.DinosaurIdSameTextureCheck(_selectNumber + 1, number + 1);
        if (flag)
        {
            if (DApiReceiverData.playerData.dinosaurCollections[_selectNumber] == 0 && DApiReceiverData.playerData.dinosaurCollections[number] != 0)
            {
                RemoveDinosaurRGBA(number);
            }
            else if (DApiReceiverData.playerData.dinosaurCollections[_selectNumber] != 0 && DApiReceiverData.playerData.dinosaurCollections[number] == 0)
            {
                ResourcesSetting.RemoveDinosaurResources(_selectNumber + 1);
                ResourcesSetting.SetDinosaurResources(_selectNumber + 1, true);
            }
        }
        else
        {
            // When the textures differ, the old one is released if it was owned and the new one is
            // loaded if it is owned. Unowned entries touch no dinosaur texture here.
            if (DApiReceiverData.playerData.dinosaurCollections[number] != 0)
            {
                RemoveDinosaurRGBA(number);
            }
            if (DApiReceiverData.playerData.dinosaurCollections[_selectNumber] != 0)
            {
                ResourcesSetting.RemoveDinosaurResources(_selectNumber + 1);
                ResourcesSetting.SetDinosaurResources(_selectNumber + 1, true);
            }
        }
        SetCommonInfo(_selectNumber);
        if (DApiReceiverData.playerData.dinosaurCollectionViewManages[_selectNumber] == 1)
        {
            DApiReceiverData.playerData.dinosaurCollectionViewManages[_selectNumber] = 2;
        }
        // Stopping and restarting makes every slide controller reinitialise its settings for the
        // newly shown entry.
        StopSlideControl();
        StartSlideControl();
        ActionManager.Finish();
    }

    /// <summary>
    /// Button names come from the pressed objects' names. SetCommonInfo and BuyHint rename the hint
    /// button's parent between "purchase" and "switch", so the same button sends either message.
    /// During tutorial events 30 and 34 every button except close is ignored.
    /// </summary>
    public void ButtonMessageReceiver(string buttonName)
    {
        if (TutorialController.GetCurrentTutorialEvent() == 30 || TutorialController.GetCurrentTutorialEvent() == 34)
        {
            if (buttonName != "close")
            {
                return;
            }
        }
        switch (buttonName)
        {
            case "close":
                StartCoroutine(CallCloseButton());
                break;
            case "back":
                StartCoroutine(CallBackButton());
                break;
            case "change":
                ChangeDinosaurAnimation();
                break;
            case "left":
                ChangeDinosaur(false);
                break;
            case "right":
                ChangeDinosaur(true);
                break;
            case "purchase":
                if (TutorialController.InTutorialNow())
                {
                    return;
                }
                SetHintBuyDialog();
                break;
            case "switch":
                SetHint(!viewDetailHint, DApiReceiverData.dinosaurMasters[_selectNumber]);
                break;
            case "claimReward":
                if (TutorialController.InTutorialNow())
                {
                    return;
                }
                // Rewards are claimed only for dinosaurs of the player's current era, and only
                // into the first nest. The master nest row is indexed by masterId - 1, and its
                // upgrade value is compared with the nest's dinosaur count. For example, a value
                // of 5 with 4 dinosaurs claims at once. If there is no room and the nest is at the
                // last master entry, a full-nest message is shown; otherwise an upgrade dialog is
                // offered.
                int eraId = DApiReceiverData.dinosaurMasters[_selectNumber].eraId;
                if (eraId == DApiReceiverData.playerData.nowEraId)
                {
                    if (DApiReceiverData.masterNestLists[DApiReceiverData.nestDataLists[0].masterId - 1].upgrade > DApiReceiverData.nestDataLists[0].dinosaurDatas.Count)
                    {
                        StartCoroutine(GetClaimReward(false));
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
                else
                {
                    // Era ids 1, 2 and 3 each get their own message; any other era id shows no
                    // dialog.
                    if (eraId == 1)
                    {
                        SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("RewardNotTriassicDinosaurText"));
                    }
                    if (eraId == 2)
                    {
                        SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("RewardNotJurassicDinosaurText"));
                    }
                    if (eraId == 3)
                    {
                        SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("RewardNotCretaceousDinosaurText"));
                    }
                }
                break;
            case "goToSlot":
                if (TutorialController.InTutorialNow())
                {
                    return;
                }
                StartCoroutine(GoSlotPage());
                break;
        }
    }

    /// <summary>
    /// NONE and COMPLETE share the normal layout with the reward slots cleared, and COMPLETE on a
    /// neo entry replaces the tips with the lucky slot text. Both NO_ACHIEVE statuses and
    /// NO_HAVE_CONDITION_ACHIECE show the reward slots.
    /// </summary>
    private void SetPageByStatus(MasterDinosaur md)
    {
        CollectionRewardManager.DINOSAUR_STATUS dinosaurRewardCondition = CollectionRewardManager.GetDinosaurRewardCondition(md.id);
        switch (dinosaurRewardCondition)
        {
            case CollectionRewardManager.DINOSAUR_STATUS.NONE:
                NormalSetting(md);
                SetRewardConditionIcon(false);
                break;
            case CollectionRewardManager.DINOSAUR_STATUS.COMPLETE:
                NormalSetting(md);
                SetRewardConditionIcon(false);
                if (md.neoFlag == 1)
                {
                    _tips.text = Localization.instance.Get("CollectionLuckySlot");
                }
                break;
            case CollectionRewardManager.DINOSAUR_STATUS.HAVE_CONDITION_ACHIEVE:
                HaveAndAchieveSetting(md);
                SetRewardConditionIcon(false);
                break;
            case CollectionRewardManager.DINOSAUR_STATUS.HAVE_CONDITION_NO_ACHIEVE:
                HaveAndNoAchieveSetting(md);
                SetRewardConditionIcon(true);
                break;
            case CollectionRewardManager.DINOSAUR_STATUS.NO_HAVE_CONDITION_ACHIECE:
                NoHaveAndAchieveSetting(md);
                SetRewardConditionIcon(true);
                break;
            case CollectionRewardManager.DINOSAUR_STATUS.NO_HAVE_CONDITION_NO_ACHIEVE:
                NoHaveAndNoAchieveSetting(md);
                SetRewardConditionIcon(true);
                break;
            default:
                DebugPlayMode.LogError("Reward Type Error");
                break;
        }
    }

    /// <summary>
    /// Each slot receives a collect id and that dinosaur's level, read at collectId - 1. For
    /// example, ids {12, 40} with six slots fill slots 0 and 1 and clear the other four. A list
    /// longer than six clears every slot.
    /// </summary>
    private void SetRewardConditionIcon(bool appear)
    {
        MasterDinosaur masterDinosaur = DApiReceiverData.dinosaurMasters[_selectNumber];
        for (int i = 0; i < rewardButton.Length; i++)
        {
            if (!appear || i >= masterDinosaur.collectId.Length || masterDinosaur.collectId.Length > 6)
            {
                rewardButton[i].Initalize(0, 0);
            }
            else
            {
                rewardButton[i].Initalize(masterDinosaur.collectId[i], DApiReceiverData.playerData.dinosaurCollections[masterDinosaur.collectId[i] - 1]);
            }
        }
    }

    /// <summary>
    /// Shows the info panel and hides the reward label and buttons. A neo entry (neoFlag 1) that is
    /// not owned shows its third-generation sprite, paused, in place of the silhouette.
    /// </summary>
    private void NormalSetting(MasterDinosaur md)
    {
        rewardlabel.enabled = false;
        claimRewardButton.SetActive(false);
        gotoSlotButton.SetActive(false);
        infoRoot.SetActive(true);
        bgInfo.enabled = true;
        if (md.neoFlag == 1 && DApiReceiverData.playerData.dinosaurCollections[md.id - 1] == 0)
        {
            _silhouette.gameObject.SetActive(false);
            _dinosaur.gameObject.SetActive(true);
            string path = Dinosaur.DinosaurPath(_selectNumber + 1, Dinosaur.Generation.GENERATION_3RD);
            dState = DINOSAUR_STATE.STATE_2nd;
            ResourcesSetting.SetDinosaurResources(_selectNumber + 1, true);
            _dinosaur.Pause();
            GameObject gameObject = Resources.Load(path) as GameObject;
            _dinosaur.Animation = gameObject.GetComponent<SsSprite>().Animation;
            _dinosaur.PlayAtStart = false;
            SetDinosaurSize();
            _dinosaur.Pause();
        }
    }

    /// <summary>
    /// Public entry point that claims the reward after first upgrading the nest.
    /// </summary>
    public void NestUpgrade()
    {
        StartCoroutine(GetClaimReward(true));
    }

    private void HaveAndAchieveSetting(MasterDinosaur md)
    {
        rewardlabel.enabled = false;
        claimRewardButton.SetActive(true);
        gotoSlotButton.SetActive(false);
        infoRoot.SetActive(true);
        bgInfo.enabled = true;
    }

    /// <summary>
    /// The info panel is hidden. The slot button appears only when the entry's era is the player's
    /// current era.
    /// </summary>
    private void HaveAndNoAchieveSetting(MasterDinosaur md)
    {
        rewardlabel.enabled = false;
        claimRewardButton.SetActive(false);
        gotoSlotButton.SetActive(md.eraId == DApiReceiverData.playerData.nowEraId);
        infoRoot.SetActive(false);
        bgInfo.enabled = false;
    }

    /// <summary>
    /// The reward label and claim button are shown, and the unowned dinosaur is previewed as its
    /// paused third-generation sprite.
    /// </summary>
    private void NoHaveAndAchieveSetting(MasterDinosaur md)
    {
        rewardlabel.enabled = true;
        claimRewardButton.SetActive(true);
        gotoSlotButton.SetActive(false);
        infoRoot.SetActive(false);
        bgInfo.enabled = false;
        _silhouette.gameObject.SetActive(false);
        _dinosaur.gameObject.SetActive(true);
        string path = Dinosaur.DinosaurPath(_selectNumber + 1, Dinosaur.Generation.GENERATION_3RD);
        dState = DINOSAUR_STATE.STATE_2nd;
        ResourcesSetting.SetDinosaurResources(_selectNumber + 1, true);
        _dinosaur.Pause();
        GameObject gameObject = Resources.Load(path) as GameObject;
        _dinosaur.Animation = gameObject.GetComponent<SsSprite>().Animation;
        _dinosaur.PlayAtStart = false;
        SetDinosaurSize();
        _dinosaur.Pause();
    }

    /// <summary>
    /// "en" sprites are chosen only when the language is exactly "English"; every other language
    /// gets the "jp" variants.
    /// </summary>
    private void BgSetLocalizeation()
    {
        string text = ((!(Localization.instance.currentLanguage == "English")) ? "jp" : "en");
        bgInfo.spriteName = "bg_cll_info_" + text;
        collectionBg.spriteName = "bg_cll_datail_" + text;
    }

    /// <summary>
    /// Same preview as the achieved case, but without a claim button. The slot button is tied to
    /// the current era.
    /// </summary>
    private void NoHaveAndNoAchieveSetting(MasterDinosaur md)
    {
        rewardlabel.enabled = true;
        claimRewardButton.SetActive(false);
        gotoSlotButton.SetActive(md.eraId == DApiReceiverData.playerData.nowEraId);
        infoRoot.SetActive(false);
        bgInfo.enabled = false;
        _silhouette.gameObject.SetActive(false);
        _dinosaur.gameObject.SetActive(true);
        string path = Dinosaur.DinosaurPath(_selectNumber + 1, Dinosaur.Generation.GENERATION_3RD);
        dState = DINOSAUR_STATE.STATE_2nd;
        ResourcesSetting.SetDinosaurResources(_selectNumber + 1, true);
        _dinosaur.Pause();
        GameObject gameObject = Resources.Load(path) as GameObject;
        _dinosaur.Animation = gameObject.GetComponent<SsSprite>().Animation;
        SetDinosaurSize();
        _dinosaur.Pause();
    }

    /// <summary>
    /// The path is chosen from the state before it is toggled. From STATE_1ST the second generation
    /// is loaded; from any other state the first generation is loaded. The state is then flipped,
    /// with STATE_2nd going to STATE_1ST and every other state going to STATE_2nd. Resizing happens
    /// before the animation is reinitialised.
    /// </summary>
    private void ChangeDinosaurAnimation()
    {
        string path = Dinosaur.DinosaurPath(_selectNumber + 1, (dState != DINOSAUR_STATE.STATE_1ST) ? Dinosaur.Generation.GENERATION_1ST : Dinosaur.Generation.GENERATION_2ND);
        if (dState == DINOSAUR_STATE.STATE_2nd)
        {
            dState = DINOSAUR_STATE.STATE_1ST;
        }
        else
        {
            dState = DINOSAUR_STATE.STATE_2nd;
        }
        GameObject gameObject = Resources.Load(path) as GameObject;
        _dinosaur.Animation = gameObject.GetComponent<SsSprite>().Animation;
        SetDinosaurSize();
        _dinosaurAnimation.Initalize(_selectNumber + 1);
    }

    /// <summary>
    /// The central refresh, called by Init, OnEnable and ChangeDinosaur. _selectNumber is written
    /// first because every helper below reads it.
    /// </summary>
    private void SetCommonInfo(int no)
    {
        _selectNumber = no;
        MasterDinosaur masterDinosaur = DApiReceiverData.dinosaurMasters[no];
        _no.text = "No." + string.Format("{0:d3}", no + 1);
        _name.text = masterDinosaur.name.ToUpper();
        _attributeIcon.spriteName = AttributeIconName(masterDinosaur.dinosaurAttributeId);
        _habitat.text = DApiReceiverData.masterDinosaurAttributes[masterDinosaur.dinosaurAttributeId - 1].name.ToUpper();
        SetRarityStarIcon(masterDinosaur.rarity);
        // A level above zero counts as owned. Owned entries get the animated sprite and real data;
        // others get the silhouette and "???" fields.
        if (CurrentPlayer.playerData.dinosaurCollections[no] > 0)
        {
            _silhouette.gameObject.SetActive(false);
            _dinosaur.gameObject.SetActive(true);
            _dinosaur.Play();
            MakeDinosaur(no);
            StartCoroutine(SetChangeButton(true));
            // The level is padded to two digits, so 7 shows as "Lv.07".
            _lv.text = "Lv." + string.Format("{0:d2}", CurrentPlayer.playerData.dinosaurCollections[no]);
            _era.text = DApiReceiverData.masterEras[masterDinosaur.eraId - 1].name.ToUpper();
            _region.text = masterDinosaur.region.ToUpper();
            // Length is divided by 100 and followed by the localized unit, so 1250 shows as "12.5"
            // and the unit.
            _length.text = masterDinosaur.totalLength / 100f + " " + Localization.instance.Get("CollectionDetailMater");
            _info.text = masterDinosaur.info;
            DinosaurDetailDialog.AddHatchingTime(_info, masterDinosaur.hatchingTime);
            _habits.text = masterDinosaur.habits.ToUpper();
        }
        else
        {
            dState = DINOSAUR_STATE.STATE_UNDISCOVERED;
            _silhouette.gameObject.SetActive(true);
            _dinosaur.gameObject.SetActive(false);
            StartCoroutine(SetChangeButton(false));
            _lv.text = "Lv.00";
            _era.text = "???";
            _region.text = "???";
            _length.text = "???";
            _habits.text = "???";
            _info.text = "???";
            // Once the era is unlocked, the hatching time is appended even to the "???" text of an
            // undiscovered entry.
            if (CheckTipsUnlock(masterDinosaur.eraId))
            {
                DinosaurDetailDialog.AddHatchingTime(_info, masterDinosaur.hatchingTime);
            }
        }
        if (CheckTipsUnlock(masterDinosaur.eraId))
        {
            // A purchase flag of 1 means the detailed hint was bought. The button then becomes
            // "switch" with no price, and the detailed hint is shown first.
            if (DApiReceiverData.playerData.hintPurchase[masterDinosaur.id - 1] == 1)
            {
                purchaseButton.transform.parent.gameObject.SetActive(true);
                purchaseButton.spriteName = "btn_cll_switchhint";
                purchaseButton.transform.parent.name = "switch";
                hintJewel.transform.parent.gameObject.SetActive(false);
                easyHintLabel.text = Localization.instance.Get("SwitchHint");
                easyHintLabel.transform.localPosition = new Vector3(81f, -33f, 0f);
                SetHint(true, masterDinosaur);
            }
            else
            {
                // Without detailed hint text the button is hidden entirely, but the basic hint is
                // still shown below.
                if (masterDinosaur.hintDetail == null || masterDinosaur.hintDetail.Length == 0)
                {
                    purchaseButton.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    purchaseButton.transform.parent.gameObject.SetActive(true);
                    purchaseButton.spriteName = "btn_cll_easyhint";
                    purchaseButton.transform.parent.name = "purchase";
                    hintJewel.transform.parent.gameObject.SetActive(true);
                    hintJewel.text = masterDinosaur.hintDetailJewel.ToString();
                    SetHintJewelPosition();
                    easyHintLabel.text = Localization.instance.Get("CollectionDetailEasyHintText");
                    easyHintLabel.transform.localPosition = new Vector3(81f, -21f, 0f);
                }
                SetHint(false, masterDinosaur);
            }
            SetPageByStatus(masterDinosaur);
        }
        else
        {
            NormalSetting(masterDinosaur);
            SetRewardConditionIcon(false);
            // Era 1 never reaches this branch, because CheckTipsUnlock always unlocks it. Era 2
            // gets the Jurassic lock text and any other era gets the Cretaceous text.
            if (masterDinosaur.eraId == 2)
            {
                _tips.text = Localization.instance.Get("CollectionDetailJurassicLockText");
            }
            else
            {
                _tips.text = Localization.instance.Get("CollectionDetailCretaceousLockText");
            }
            purchaseButton.transform.parent.gameObject.SetActive(false);
        }
        if (masterDinosaur.neoFlag == 1)
        {
            dinosaurFlame.spriteName = "bg_cll_dinosaurframeneo";
            neoIcon.enabled = true;
        }
        else
        {
            dinosaurFlame.spriteName = "bg_cll_dinosaurframe";
            neoIcon.enabled = false;
        }
        // The arrows are hidden at the first and last index, which is what keeps ChangeDinosaur
        // within range.
        if (no == 0)
        {
            _left.SetActive(false);
        }
        else
        {
            _left.SetActive(true);
        }
        if (no == CurrentPlayer.playerData.dinosaurCollections.Length - 1)
        {
            _right.SetActive(false);
        }
        else
        {
            _right.SetActive(true);
        }
    }

    /// <summary>
    /// Centres the price group on x 81. The width is the label's relative width times its scale,
    /// plus a fixed 35.2. For example, a width of 40 gives 75.2, so the group starts at 81 - 37.6 =
    /// 43.4.
    /// </summary>
    private void SetHintJewelPosition()
    {
        float num = hintJewel.relativeSize.x * hintJewel.transform.localScale.x;
        float num2 = 35.2f + num;
        float num3 = 81f - num2 / 2f;
        hintJewel.transform.parent.localPosition = new Vector3(num3, -33f, 0f);
    }

    private void SetHint(bool detail, MasterDinosaur md)
    {
        viewDetailHint = detail;
        if (detail)
        {
            _tips.text = md.hintDetail;
        }
        else
        {
            _tips.text = md.hint;
        }
    }

    /// <summary>
    /// On the first activation, colours are registered and one frame passes before ChangeColor is
    /// applied; later calls act at once. Levels below 4 get ChangeColor(true) and a disabled
    /// collider, so level 3 cannot press it and level 4 can.
    /// </summary>
    private IEnumerator SetChangeButton(bool active)
    {
        if (active)
        {
            _change.gameObject.SetActive(true);
            if (!changeButtonInit)
            {
                _change.ColorRegister();
                changeButtonInit = true;
                yield return 0;
            }
            if (CurrentPlayer.playerData.dinosaurCollections[_selectNumber] < 4)
            {
                _change.ChangeColor(true);
                _change.collider.enabled = false;
            }
            else
            {
                _change.ChangeColor(false);
                _change.collider.enabled = true;
            }
        }
        else
        {
            _change.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The generation comes from the owned level. The first generation maps to STATE_1ST and any
    /// other generation to STATE_2nd, matching what ChangeDinosaurAnimation expects.
    /// </summary>
    private void MakeDinosaur(int no)
    {
        int num = CurrentPlayer.playerData.dinosaurCollections[no];
        Dinosaur.Generation generation = Dinosaur.CalcGeneration(num);
        string path = Dinosaur.DinosaurPath(no + 1, generation);
        if (generation == Dinosaur.Generation.GENERATION_1ST)
        {
            dState = DINOSAUR_STATE.STATE_1ST;
        }
        else
        {
            dState = DINOSAUR_STATE.STATE_2nd;
        }
        GameObject gameObject = Resources.Load(path) as GameObject;
        _dinosaur.Animation = gameObject.GetComponent<SsSprite>().Animation;
        SetDinosaurSize();
        _dinosaurAnimation.Initalize(no + 1);
    }

    /// <summary>
    /// Scale and position are reset before the bounds are measured. Both bounds are divided by the
    /// page's x scale to get page units. A sprite wider than tall is limited to width 158;
    /// otherwise (including a square one) it is limited to height 158. For example, 316 by 200
    /// gives a ratio of 1.58 and a factor of 2, so the scale becomes 0.5.
    /// </summary>
    private void SetDinosaurSize()
    {
        _dinosaur.transform.localScale = DINOSAUR_SIZE;
        if (DApiReceiverData.dinosaurMasters[_selectNumber].dinosaurAttributeId == 3)
        {
            _dinosaur.transform.localPosition = SEA_DINOSAUR_POSITION;
        }
        else
        {
            _dinosaur.transform.localPosition = NORMAL_DINOSAUR_POSITION;
        }
        float num = _dinosaur.renderer.bounds.size.x / base.transform.lossyScale.x;
        float num2 = _dinosaur.renderer.bounds.size.y / base.transform.lossyScale.x;
        float num3 = num / num2;
        float num4 = 1f;
        if (num3 > num4)
        {
            if (num > 158f)
            {
                float num5 = num / 158f;
                _dinosaur.transform.localScale = new Vector3(_dinosaur.transform.localScale.x / num5, _dinosaur.transform.localScale.y / num5, 1f);
            }
        }
        else if (num2 > 158f)
        {
            float num6 = num2 / 158f;
            _dinosaur.transform.localScale = new Vector3(_dinosaur.transform.localScale.x / num6, _dinosaur.transform.localScale.y / num6, 1f);
        }
    }

    /// <summary>
    /// Ids 0 to 8 have icons; any other id returns null.
    /// </summary>
    private string AttributeIconName(int id)
    {
        switch (id)
        {
            case 0:
                return "card_icon_noattribute";
            case 1:
                return "card_icon_beast";
            case 2:
                return "card_icon_longneck";
            case 3:
                return "card_icon_sea";
            case 4:
                return "card_icon_sky";
            case 5:
                return "card_icon_armor";
            case 6:
                return "card_icon_horn";
            case 7:
                return "card_icon_hardhead";
            case 8:
                return "card_icon_epic";
            default:
                return null;
        }
    }

    /// <summary>
    /// Every slide controller on this object is reinitialised and then enabled.
    /// </summary>
    private void StartSlideControl()
    {
        CollectionDetailSlideController[] components = GetComponents<CollectionDetailSlideController>();
        foreach (CollectionDetailSlideController collectionDetailSlideController in components)
        {
            collectionDetailSlideController.InitializeSlideSetting();
            collectionDetailSlideController.enabled = true;
        }
    }

    private void StopSlideControl()
    {
        CollectionDetailSlideController[] components = GetComponents<CollectionDetailSlideController>();
        foreach (CollectionDetailSlideController collectionDetailSlideController in components)
        {
            collectionDetailSlideController.StopSlideControl();
        }
    }

    /// <summary>
    /// Era 1 is always unlocked and era 2 needs the Jurassic tutorial finished. Any other id needs
    /// the Cretaceous tutorial finished.
    /// </summary>
    private bool CheckTipsUnlock(int eraId)
    {
        if (eraId == 1)
        {
            return true;
        }
        if (eraId == 2)
        {
            return TutorialController.FinishJurassicTutorial();
        }
        return TutorialController.FinishCretaceousTutorial();
    }

    /// <summary>
    /// Values outside 1 to 7 are treated as 1. There is one full star per whole unit, a half star
    /// for any fraction, and the remaining stars are hidden. For example, 3.5 gives stars 0 to 2
    /// full, star 3 half, and the rest disabled.
    /// </summary>
    private void SetRarityStarIcon(double rarity)
    {
        if (rarity < 1.0 || rarity > 7.0)
        {
            rarity = 1.0;
        }
        int num = (int)Math.Floor(rarity);
        for (int i = 0; i < num; i++)
        {
            rarityStares[i].enabled = true;
            rarityStares[i].spriteName = "icon_cll_star";
            rarityStares[i].MakePixelPerfect();
        }
        if (rarity - (double)num > 0.0)
        {
            rarityStares[num].enabled = true;
            rarityStares[num].spriteName = "icon_cll_starhalf";
            rarityStares[num].MakePixelPerfect();
            num++;
        }
        for (int j = num; j < rarityStares.Length; j++)
        {
            rarityStares[j].enabled = false;
        }
    }

    /// <summary>
    /// Marks the hint bought and deducts the jewels from the local player data. It then turns the
    /// button into "switch", shows the detailed hint, and reports the purchase with the one-based
    /// dinosaur number.
    /// </summary>
    public void BuyHint(int jewel)
    {
        DApiReceiverData.playerData.hintPurchase[_selectNumber] = 1;
        DApiReceiverData.playerData.statusInfo.jewels -= jewel;
        purchaseButton.transform.parent.gameObject.SetActive(true);
        purchaseButton.spriteName = "btn_cll_switchhint";
        purchaseButton.transform.parent.name = "switch";
        hintJewel.transform.parent.gameObject.SetActive(false);
        SetHint(true, DApiReceiverData.dinosaurMasters[_selectNumber]);
        easyHintLabel.text = Localization.instance.Get("SwitchHint");
        easyHintLabel.transform.localPosition = new Vector3(81f, -33f, 0f);
        EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.HINT, EnumEffectMeasureCategory2.BUY, EnumMasterDataParam.ERA_ID_2, _selectNumber + 1, jewel, 0);
        GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUY_HINT, _selectNumber + 1, 1L);
        UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_BUY_HINT, _selectNumber + 1, 1L);
    }

    /// <summary>
    /// Parents the dialog under this page's camera with unit scale, at local x 10000.
    /// </summary>
    private void SetDialogPostion(GameObject setObject)
    {
        setObject.transform.parent = base.transform.GetComponent<Camera>().transform;
        setObject.transform.localScale = new Vector3(1f, 1f, 1f);
        setObject.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
        setObject.transform.localPosition = new Vector3(10000f, 0f, 0f);
    }

    /// <summary>
    /// Passes the price, the dinosaur name and this page to the hint purchase dialog.
    /// </summary>
    public void SetHintBuyDialog()
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/AlertDialog/HintBuyDialog")) as GameObject;
        SetDialogPostion(gameObject);
        MasterDinosaur masterDinosaur = DApiReceiverData.dinosaurMasters[_selectNumber];
        gameObject.GetComponent<HintBuyDialog>().Initalize(masterDinosaur.hintDetailJewel, masterDinosaur.name, this);
    }

    /// <summary>
    /// Opens the full-nest upgrade dialog for jewels, giving it this page's object.
    /// </summary>
    private void SetNestUpgradeDialog()
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/AlertDialog/UpgradeDialog")) as GameObject;
        SetDialogPostion(gameObject);
        gameObject.GetComponent<UpgradeDialog>().Initalize(UpgradeDialog.ValueType.Jewel, 0, base.gameObject, UpgradeDialog.UpgradeType.FullNest, Dialog.Page_Kind.COLLECTION_DETAIL);
    }

    private void SetOKDinalog(OKDialog.ICON_TYPE type, string title, string ward)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/AlertDialog/OKDialog")) as GameObject;
        SetDialogPostion(gameObject);
        gameObject.GetComponent<OKDialog>().Initalize(type, title, ward, Dialog.Page_Kind.COLLECTION_DETAIL, false);
    }

    /// <summary>
    /// Public so other dialogs can report a jewel shortage. The dialog receives the missing amount,
    /// the dialog that asked and this page's object.
    /// </summary>
    public void SetShortageDialog(int values, GameObject otherDialog)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/AlertDialog/ShortageDialog")) as GameObject;
        SetDialogPostion(gameObject);
        gameObject.GetComponent<ShortageDialog>().Initalize(ShortageDialog.Value.jewel, values, otherDialog, Dialog.Page_Kind.COLLECTION_DETAIL, base.gameObject);
    }

    public void MakeShopPage()
    {
        StartCoroutine(GoJewelSortShopPage());
    }

    /// <summary>
    /// Opens the shop on its value category sorted by jewels, handing it this page's object. This
    /// page is not destroyed.
    /// </summary>
    private IEnumerator GoJewelSortShopPage()
    {
        yield return StartCoroutine(NowLoading.EnableNowLoading());
        Shop.PageProperty prop = new Shop.PageProperty();
        prop._category = Shop.PageProperty.Category.VALUES;
        prop._sort = Shop.PageProperty.Sort.JEWEL;
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Shop/Shop")) as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.GetComponent<Shop>().Init(base.transform.gameObject, prop);
    }

    /// <summary>
    /// The slot page's textures are loaded and the page is built before this page releases its own
    /// resources. Its root is destroyed last.
    /// </summary>
    private IEnumerator GoSlotPage()
    {
        yield return StartCoroutine(NowLoading.EnableNowLoading());
        ResourcesSetting.SetResources(ResourcesSetting.TextureType.PAGE1);
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Slot/Slot")) as GameObject;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.GetComponent<SlotGUI>().Init();
        RemoveDinosaurRGBA(_selectNumber);
        if (_pageKind == PageKind.HINT)
        {
            ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.COLLECITON);
            AccountManager.returnTips -= ReturnTips;
        }
        UnityEngine.Object.Destroy(base.transform.root.gameObject);
    }

    public static int CreateDialog()
    {
        anchor--;
        return anchor;
    }

    public static void DeleteDialog()
    {
        anchor++;
        if (anchor > 0)
        {
            anchor = 0;
        }
    }

    /// <summary>
    /// Hint-mode handler for AccountManager.returnTips. It destroys only this object.
    /// </summary>
    private void ReturnTips()
    {
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// Which sprite generation is shown. STATE_UNDISCOVERED is set whenever the entry is not owned.
    /// </summary>
    private enum DINOSAUR_STATE
    {
        STATE_1ST = 0,
        STATE_2nd = 1,
        STATE_UNDISCOVERED = 2
    }

    /// <summary>
    /// COLLECTION_DETAIL is opened from the collection list; HINT changes subscriptions, texture
    /// release and where back and close lead.
    /// </summary>
    public enum PageKind
    {
        COLLECTION_DETAIL = 0,
        HINT = 1
    }
}
