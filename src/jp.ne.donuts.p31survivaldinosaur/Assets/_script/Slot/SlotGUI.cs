/*
 * Runs a slot-machine screen. A spin costs coins, jewels or food, draws a reward tier from per-era
 * rates and pays currency; on the top tier it places a drawn dinosaur egg in the first nest.
 * Button presses arrive as strings in ButtonMessageReceiver, which moves a private state from
 * selecting to playing, and then to play-again or claim-prize. When the slot animation ends,
 * MAnimationFinished pays the reward and shows the next button. SetReward rolls and displays
 * amounts before a spin, and GetReward later pays those same stored amounts. Per-era tables are
 * indexed with nowEraId - 1, so era ids start at 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SlotGUI : MonoBehaviour {
  /// <summary>
  /// Local y given to the first reward line's parent when a card has only one reward parameter and
  /// its second line has been removed.
  /// </summary>
  private const int VALUE_ONE_TYPE_CARD_HEIGHT = -104;
  private const int TRUNCATION = 10;
  
  //=========================================================
  // [ States ]
  //=========================================================
  public enum BUTTON_KIND {
    /// <summary>
    /// Values double as indices into _buttons: ChangeButton activates the entry whose index equals
    /// the cast kind, so the inspector order must match PLAY, PLAY_AGAIN, CLAIM_PRIZE.
    /// </summary>
    PLAY = 0,
    PLAY_AGAIN = 1,
    CLAIM_PRIZE = 2,
  }
  
  /// <summary>
  /// Values double as indices into _pages in the same way as BUTTON_KIND does for _buttons.
  /// </summary>
  public enum PAGE_KIND {
    SLOT = 0,    
    PRIZE = 1,
  }
  
  /// <summary>
  /// SELECTIING accepts a spin, PLAYING makes ButtonMessageReceiver ignore every message,
  /// PLAY_AGAIN follows a good or amazing result, and CLAIM_PRIZE follows a legendary result.
  /// </summary>
  private enum STATE {
    SELECTIING = 0,
    PLAYING = 1,
    CLAIM_PRIZE = 2,
    PLAY_AGAIN = 3
  }
  
  private STATE state;
  /// <summary>
  /// Briefly holds the raw 0–99 roll, then the tier: 0 good, 1 amazing, 2 legendary. OnEnable and
  /// NextAction read the tier.
  /// </summary>
  private int resultNum;
  
  //=========================================================
  // [ Components ]
  //=========================================================
  public SlotManager slotManager;
  
  public GameObject[] _pages;
  public GameObject[] _buttons;
  public PrizeItem[] prizeItem;
  
  public GameObject _uipanel;
  public GameObject _uidraggablepanel;
  public GameObject _uigrid;
  public GameObject _itemcard;
  
  public GameObject getFree;
  public UILabel _slotAmount;
  public UISprite _slotKind;
  
  public UIAnchor _uianchor;
  
  /// <summary>
  /// Set by ChooseLegendaryDinosaur only when the tier is 2, and read by PlaceEggAction when the
  /// egg is placed.
  /// </summary>
  private uint _legendaryDinosaurId;
  
  private long tmpValue;
  private ShortageDialog.Value tmpKind;
  
  public UILabel[] goodCardLabel;
  public UISprite[] goodCardSprite;
  public UILabel[] amazingCardLabel;
  public UISprite[] amazingCardSprite;
  
  /// <summary>
  /// Amounts rolled by SetReward for each reward line of a card and paid by GetReward; the size of
  /// 2 caps a card at two parameters.
  /// </summary>
  private int[] goodReward = new int[2];
  private int[] amazingReward = new int[2];
  
  public GameObject legendaryCard;
  
  //=========================================================
  // [ Constant ]
  //=========================================================
  public static int DEPTH_OFF_SET = 0;

  /// <summary>
  /// Indexed by parameter kind minus one, so kind 1 shows coins, 2 jewels and 3 foods, matching the
  /// currency switches elsewhere.
  /// </summary>
  public static readonly string[] VALUES_SPRITE_NAME = { "icon_main_coins", "icon_main_jewels", "icon_main_foods" };
  
  //=========================================================
  // [ Logic ]
  //=========================================================
	void Start () {
    // The handler added here is removed in OnDestroy, so an AccountManager.returnTips event cannot
    // reach this component after it is destroyed.
    TipsGUI.SetRenderingRect(GetComponentInChildren<Camera>());
    AccountManager.returnTips += ReturnTips;
	}

  void OnDestroy() {
    ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.PAGE1);
    AccountManager.returnTips -= ReturnTips;
  }

  /// <summary>
  /// Resets the shared dialog depth counter, removes the free-dinosaur button when the current era
  /// has no reward dinosaur, and rolls the first reward amounts. SetReward must run before any
  /// spin, because GetReward pays the stored amounts.
  /// </summary>
  public void Init() {
    DEPTH_OFF_SET = 0;
    _uianchor.depthOffset = 1f;
    
    if (!CollectionRewardManager.CheckNowEraRewardDinosaur()) Destroy(getFree);
    
    ChangePage(PAGE_KIND.SLOT);
    ChangeButton(BUTTON_KIND.PLAY);
    StartCoroutine(NowLoading.DisableNowLoading());
    state = STATE.SELECTIING;
    
    SetReward();
  }
  
  /// <summary>
  /// Restores the button that matches the saved state when the object is re-enabled.
  /// ChangePage(SLOT) always shows PLAY first, so each case below overrides it.
  /// </summary>
  void OnEnable() {
    ChangePage(PAGE_KIND.SLOT);
    
    switch (state) {
      case STATE.SELECTIING:
        ChangeButton(BUTTON_KIND.PLAY);
        break;

      case STATE.PLAYING:
        break;

      case STATE.PLAY_AGAIN:
        ChangeButton(BUTTON_KIND.PLAY_AGAIN);
        
        // After a good or amazing result, only the parent of the winning slot item (index
        // resultNum) stays visible.
        for (int i = 0; i < slotManager.slotItem.Length; i++) {
          if (i == resultNum) {
            slotManager.slotItem[i].transform.parent.gameObject.SetActive(true);
          }
          else {
            slotManager.slotItem[i].transform.parent.gameObject.SetActive(false);
          }
        }
        break;

      case STATE.CLAIM_PRIZE:
        ChangeButton(BUTTON_KIND.CLAIM_PRIZE);
        break;
    }

    StartCoroutine(NowLoading.DisableNowLoading());
  }
  
  /// <summary>
  /// Shows only the page whose index equals the kind. Showing the slot page also resets the button
  /// to PLAY, whatever the state.
  /// </summary>
  private void ChangePage(PAGE_KIND pKind) {
    for (int i = 0; i < _pages.Length; i++) {
      if (pKind == (PAGE_KIND)i)
        _pages[i].SetActive(true);
      else
        _pages[i].SetActive(false);
    }
    
    if (pKind == PAGE_KIND.SLOT) {
      ChangeButton(BUTTON_KIND.PLAY);
    } else {
      // The prize page fills prizeItem[i] for each legendary dinosaur of the current era, so
      // prizeItem needs at least that many entries.
      for (int i = 0; i < DinosaurLib.DApiReceiverData.slotLegendaryDinosaurs[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].parameters.Length; i++) {
        prizeItem[i].Initalize(DinosaurLib.DApiReceiverData.slotLegendaryDinosaurs[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].parameters[i].dinosaurMasterId);
      }
    }
  }
  
  private void ChangeButton(BUTTON_KIND bKind) {
    for (int i = 0; i < _buttons.Length; i++) {
      if (bKind == (BUTTON_KIND)i)
        _buttons[i].SetActive(true);
      else
        _buttons[i].SetActive(false);
    }
  }
  
  private void ButtonMessageReceiver(string name) {
    // While a spin is running, every message is dropped, including Close and getFree.
    if (state == STATE.PLAYING) return;
    
    switch (name) {
      case "coin":
      case "jewel":
      case "food":
        SelectValueButton(name);
        break;
        
      case "getFree":
          if (state == STATE.CLAIM_PRIZE) {
            // 恐竜を獲得し終わってから遷移すること
            return;
          }
            
          StartCoroutine(MakeCollectionPageSortNeo());
        break;
        
      case "Close":
        // During a claim, Close only opens a confirmation dialog. "DialogClose" closes with no
        // state check.
        if (state == STATE.CLAIM_PRIZE) {
          CreateAlertDialog(SlotAlertDialog.DIALOG_KIND.CLOSE_IN_CLAIM_PRIZE);
        } else {
          StartCoroutine(CloseAction());
        }
        break;
        
      case "DialogClose":
        StartCoroutine(CloseAction());
        break;

      case "Back":
        ChangePage(PAGE_KIND.SLOT);
        break;
        
      case "Item3":
        ChangePage(PAGE_KIND.PRIZE);
        break;
        
      case "Play":
        if (state == STATE.SELECTIING ||
            state == STATE.PLAY_AGAIN) {
              
          long tmpHavingValue;
          ShortageDialog.Value tmpShortageValue;
          
          // Play cost kinds: 1 is coins for the current era, 2 is the single jewel total, 3 is
          // food for the current era. Any other kind logs an error and aborts the spin.
          switch (DinosaurLib.DApiReceiverData.slotPlayParameters.kind) {
            case 1:
              tmpHavingValue = DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1];
              tmpShortageValue = ShortageDialog.Value.coin;
              break;
              
            case 2:
              tmpHavingValue = DinosaurLib.DApiReceiverData.playerData.statusInfo.jewels;
              tmpShortageValue = ShortageDialog.Value.jewel;
              break;

            case 3:
              tmpHavingValue = DinosaurLib.DApiReceiverData.playerData.statusInfo.foods[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1];
              tmpShortageValue = ShortageDialog.Value.food;
              break;

            default:
              DebugPlayMode.LogError("Wrong Kind!");
              tmpHavingValue = 0;
              tmpShortageValue = ShortageDialog.Value.coin;
              return;
          }

          
          // Compares against the full play cost; when short, the shortage dialog receives that
          // cost and the spin does not start.
          if (tmpHavingValue < DinosaurLib.DApiReceiverData.slotPlayParameters.value) {
            SetShortageDialog(tmpShortageValue, DinosaurLib.DApiReceiverData.slotPlayParameters.value);
            return;
          }
          
          //もし最初のネストがふかしてる状態でLv4にグレードアップしたいのにログボを消化する様子を見せたいが為にスロットを回して0~Lv3へのグレードアップネストにしてしまうのを阻止する
          if (
            DinosaurLib.DApiReceiverData.masterNestLists[DinosaurLib.DApiReceiverData.nestDataLists[0].masterId - 1].upgrade <=
            DinosaurLib.DApiReceiverData.nestDataLists[0].dinosaurDatas.Count &&
            GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>().cData.masterId >= 5
            ) {
              // The spin is blocked only when both hold: the first nest holds at least its
              // master's upgrade count, and the scene nest's masterId is 5 or more.
              CreateAlertDialog(SlotAlertDialog.DIALOG_KIND.PLAY_CANT_UPGRADE_NEST);
              return;
            }
          
          // Re-enters this method, so the cost deduction and the spin run through the same path
          // that confirmation dialogs use.
          ButtonMessageReceiver("DialogPlay");
        }
        break;

      case "DialogPlay":
        // 二重タップ防止
        if (state == STATE.SELECTIING ||
            state == STATE.PLAY_AGAIN)
        {
          
          StartCoroutine(SoundManager.FadeOutBGM(1f, 0f));
          // The cost is deducted from local player data before the roll and before the animation
          // starts.
          UsedValue();
          legendaryCard.collider.enabled = false;
          // PLAYING is set before any coroutine yields, so a second tap arriving during this spin
          // is ignored by the check at the top.
          state = STATE.PLAYING;
          
          // ---------- [ ゲーム内ゴール。スロット回した回数を加算 ] ----------
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT, 0, 1);
          // Each of the eleven jewel-slot goal types and matching achievements gets the same +1
          // for every spin, whatever currency paid for it.
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT2, 0, 1);
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT3, 0, 1);
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT4, 0, 1);
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT5, 0, 1);
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT6, 0, 1);
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT7, 0, 1);
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT8, 0, 1);
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT9, 0, 1);
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT10, 0, 1);
          GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT11, 0, 1);

          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT2, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT3, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT4, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT5, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT6, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT7, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT8, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT9, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT10, 0, 1);
          UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT11, 0, 1);
          // -------------------------------------------------------------

          _buttons[0].GetComponent<ButtonBase>().SendMessage("ChangeColor", true);
          _buttons[0].collider.enabled = false;

          // Random.Range with int bounds excludes the maximum, so the roll is 0 to 99.
          resultNum = Random.Range(0, 100);
          
          //　当選確率から当選種別抽選を行う
          int rateForGood = DinosaurLib.DApiReceiverData.slotProbabilities[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].rate[0];
          int rateForAmazing = DinosaurLib.DApiReceiverData.slotProbabilities[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].rate[1];
          int rateForLegendary = DinosaurLib.DApiReceiverData.slotProbabilities[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].rate[2];
          
          // A bad rate sum is only logged and the draw still runs; if the sum is under 100, the
          // leftover share falls to legendary.
          if(rateForGood + rateForAmazing + rateForLegendary != 100) DebugPlayMode.LogError("Slot Rate Error! : " + (rateForGood + rateForAmazing + rateForLegendary));
          
          // Cumulative thresholds: with rates 70/25/5, a roll of 0–69 is good, 70–94 is amazing
          // and 95–99 is legendary.
          if (resultNum < rateForGood) {
            resultNum = 0;
          } else if (resultNum < rateForGood + rateForAmazing) {
            resultNum = 1;
          } else {
            resultNum = 2;
          }

          //最初のEraの最初のプレイでは必ずLegendaryを抽選し、最初のネストにタマゴをセットする
          if(DinosaurLib.DApiReceiverData.playerData.nowEraId == 1 && DinosaurLib.DApiReceiverData.playerData.slotStatus == 0) {
            resultNum = 2;
            // Setting slotStatus to 1 makes the forced legendary apply only to the first spin.
            DinosaurLib.DApiReceiverData.playerData.slotStatus = 1;
          }
          
          // The dinosaur is drawn before the animation starts, so the prize is fixed before the
          // result is shown.
          if (resultNum == 2) ChooseLegendaryDinosaur();
          
          // Passes this object, the callback name MAnimationFinished and the tier to the slot
          // manager. The reward is paid only in that callback.
          StartCoroutine(slotManager.StartSlot(this.gameObject, "MAnimationFinished", resultNum));
        }
        break;

      case "PlayAgain":
        if (state == STATE.PLAY_AGAIN) {
          // Only accepted after a good or amazing result.
          StartCoroutine(PlayAgain());
        }
        break;
        
      case "ClaimPrize":
        // No state check here; ClaimPrize decides between an upgrade offer, a full-nest notice and
        // placing the egg.
        ClaimPrize();
        break;
        
      case "DialogUpgrade":
        Nest nestByUpgrade = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();
        // The nest is upgraded before PlaceEggAction, so the egg goes into the enlarged nest.
        nestByUpgrade.Upgrade();
        
        StartCoroutine(PlaceEggAction());
        
        break;

      case "DialogShortage":
        // Uses the same lookup as ClaimPrize, so this dialog asks for the same jewel amount that
        // the upgrade offer showed.
        int jewelNeedForUpgrade = DinosaurLib.DApiReceiverData.masterNestLists[GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>().cMaster.id].jewelsToBuy;
        SetShortageDialog(ShortageDialog.Value.jewel, jewelNeedForUpgrade);
        break;
        
      default:
        break;
    }
  }

  /// <summary>
  /// Locks the play-again button, rolls fresh reward amounts, and waits for the slot reset fade.
  /// Only then does it return to SELECTIING and swap back to the play button.
  /// </summary>
  private IEnumerator PlayAgain() {
    _buttons[1].GetComponent<ButtonBase>().SendMessage("ChangeColor", true);
    _buttons[1].collider.enabled = false;

    SetReward();
    yield return StartCoroutine(slotManager.ResetFadeIn());

    state = STATE.SELECTIING;
    _buttons[1].SetActive(false);
    _buttons[0].SetActive(true);
  }
  
  /// <summary>
  /// Shows the loading screen first, then re-enables the main GUI and destroys this screen.
  /// OnDestroy then releases the PAGE1 textures.
  /// </summary>
  private IEnumerator CloseAction() {
    yield return StartCoroutine(NowLoading.EnableNowLoading());
    MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);
    Destroy(this.gameObject);
  }
  
  /// <summary>
  /// Alert dialogs go under the anchor's parent; needs carries a jewel cost where the dialog kind
  /// shows one.
  /// </summary>
  private void CreateAlertDialog (SlotAlertDialog.DIALOG_KIND dKind, int needs = 0) {
    GameObject obj = Instantiate(Resources.Load("Prefab/AlertDialog/SlotAlertDialog")) as GameObject;
    obj.transform.parent = _uianchor.transform.parent;
    obj.transform.localPosition = new Vector3(10000, 0, 0);
    obj.transform.localRotation = Quaternion.identity;
    obj.transform.localScale = new Vector3(1, 1, 1);
    obj.GetComponent<SlotAlertDialog>().Initalize(this.gameObject, dKind, needs);
  }
  
  /// <summary>
  /// Returns the current offset and then decrements it, so successive dialogs get 0, -1, -2. A
  /// positive value is reset to 0 first.
  /// </summary>
  public static int CreateDialog() {
    if (1 <= DEPTH_OFF_SET) DEPTH_OFF_SET = 0;
    return DEPTH_OFF_SET--;
  }
  
  public static void DeleteDialog() {
    // Undoes one CreateDialog: after two creates the counter is -2, and one delete brings it back
    // to -1 for the next dialog.
    DEPTH_OFF_SET++;
  }
  
  /// <summary>
  /// Maps a currency button name to a shop sort. The unknown-name branch only logs and falls back
  /// to NOATTRIBUTE.
  /// </summary>
  private void SelectValueButton(string sort) {
    Shop.PageProperty.Category cate = Shop.PageProperty.Category.VALUES;
    Shop.PageProperty.Sort ssort;
    
    if(sort == "coin") {
      ssort = Shop.PageProperty.Sort.COIN;
    }
    else if(sort == "jewel") {
      ssort = Shop.PageProperty.Sort.JEWEL;
    }
    else if (sort == "food") {
      ssort = Shop.PageProperty.Sort.FOOD;
    }
    else {
      DebugPlayMode.LogError("ソート条件を入力できませんでした。");
      ssort = Shop.PageProperty.Sort.NOATTRIBUTE;
    }
    StartCoroutine(MakeShopPage(cate, ssort));
  }
  
  /// <summary>
  /// The loading screen is raised before the shop is built. This screen stays alive and its root
  /// object is handed to the shop.
  /// </summary>
  public IEnumerator MakeShopPage (Shop.PageProperty.Category shopCategory = Shop.PageProperty.Category.MENU,
                                   Shop.PageProperty.Sort sortType = Shop.PageProperty.Sort.NOATTRIBUTE) {
    yield return StartCoroutine(NowLoading.EnableNowLoading());
    
    Shop.PageProperty prop = new Shop.PageProperty();
    prop._category = shopCategory;
    prop._sort     = sortType;
    
    GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/Shop/Shop"));
    go.transform.localPosition = Vector3.zero;
    go.transform.localRotation = Quaternion.identity;
    go.transform.localScale = Vector3.one;
    go.GetComponent<Shop>().Init(this.transform.root.gameObject, prop);
  }
  
  private IEnumerator MakeCollectionPageSortNeo() {
    yield return StartCoroutine(NowLoading.EnableNowLoading());
    // Collection textures are loaded before the collection prefab is instantiated; this screen is
    // then destroyed.
    ResourcesSetting.SetResources(ResourcesSetting.TextureType.COLLECITON);
    GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/Collection/Collection"));
    go.transform.localPosition = Vector3.zero;
    go.transform.localRotation = Quaternion.identity;
    go.transform.localScale = Vector3.one;
    go.GetComponentInChildren<CollectionGUI>().Init(MainGUI.GetMainGUI().transform.root.gameObject, 100);

    Destroy(this.gameObject);
  }
  
  /// <summary>
  /// Deducts the play cost from the store that matches the kind. The measurement's third argument
  /// follows the currency kind (1 to ERA_ID_1, 2 to ERA_ID_2, 3 to ERA_ID_3), not nowEraId.
  /// </summary>
  private void UsedValue()
  {
    int value = DinosaurLib.DApiReceiverData.slotPlayParameters.value;
    
    switch (DinosaurLib.DApiReceiverData.slotPlayParameters.kind)
		{
			case 1:
				DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId-1] -= value;
				EffectMeasureManager.AddUsedValueData(
                                              DinosaurLib.EnumEffectMeasureCategory1.SLOT,
                                              DinosaurLib.EnumEffectMeasureCategory2.START,
                                              DinosaurLib.EnumMasterDataParam.ERA_ID_1,
                                              0,
                                              value);
				break;
			case 2:
				DinosaurLib.DApiReceiverData.playerData.statusInfo.jewels -= value;
				EffectMeasureManager.AddUsedValueData(
                                              DinosaurLib.EnumEffectMeasureCategory1.SLOT,
                                              DinosaurLib.EnumEffectMeasureCategory2.START,
                                              DinosaurLib.EnumMasterDataParam.ERA_ID_2,
                                              0,
                                              value);
				break;
			case 3:
				DinosaurLib.DApiReceiverData.playerData.statusInfo.foods[DinosaurLib.DApiReceiverData.playerData.nowEraId-1] -= value;
				EffectMeasureManager.AddUsedValueData(
                                              DinosaurLib.EnumEffectMeasureCategory1.SLOT,
                                              DinosaurLib.EnumEffectMeasureCategory2.START,
                                              DinosaurLib.EnumMasterDataParam.ERA_ID_3,
                                              0,
                                              value);
				break;
		  default:
				DebugPlayMode.LogError("VALUE KIND ERROR");
				break;
		}
  }
  
  /// <summary>
  /// Opens the shortage dialog under the anchor's parent with the needed amount and this screen as
  /// its owner. subDialog defaults to null.
  /// </summary>
  private void SetShortageDialog(ShortageDialog.Value type, int needValue, GameObject subDialog=null) {
    GameObject shortageDialog = Instantiate(Resources.Load("Prefab/AlertDialog/ShortageDialog")) as GameObject;
    shortageDialog.transform.parent = _uianchor.transform.parent;
    shortageDialog.transform.localPosition = new Vector3(10000, 0, 0);
    shortageDialog.transform.localRotation = Quaternion.identity;
    shortageDialog.transform.localScale = new Vector3(1, 1, 1);
    shortageDialog.GetComponent<ShortageDialog>().Initalize(type, needValue, subDialog, Dialog.Page_Kind.SLOTPAGE, this.gameObject);
  }
  
  private void SetOKDinalog(OKDialog.ICON_TYPE type, string title, string ward) {
    GameObject obj = Instantiate(Resources.Load("Prefab/AlertDialog/OKDialog")) as GameObject;
    obj.transform.parent = _uianchor.transform.parent;
    obj.transform.localPosition = new Vector3(10000, 0, 0);
    obj.transform.localRotation = Quaternion.identity;
    obj.transform.localScale = new Vector3(1, 1, 1);
    obj.GetComponent<OKDialog>().Initalize(type, title, ward, Dialog.Page_Kind.SLOTPAGE, false);
  }
  
  /// <summary>
  /// Pays the tier's currency first, then hands over to NextAction. A legendary result pays nothing
  /// here; its prize comes through ClaimPrize.
  /// </summary>
  private void MAnimationFinished() {
    GetReward(resultNum);
    StartCoroutine(NextAction());
  }
  
  /// <summary>
  /// State stays PLAYING for this one-second wait, so no button message is handled until the switch
  /// below.
  /// </summary>
  private IEnumerator NextAction() {
    yield return new WaitForSeconds(1f);

    _buttons[0].GetComponent<ButtonBase>().SendMessage("ChangeColor", false);
    // The play button is hidden but its collider is re-enabled, ready for PlayAgain to show it
    // again.
    _buttons[0].SetActive(false);
    _buttons[0].collider.enabled = true;

    switch (resultNum) {
      case 0:
      case 1:
        state = STATE.PLAY_AGAIN;
        _buttons[1].SetActive(true);
        _buttons[1].GetComponent<ButtonBase>().SendMessage("ChangeColor", false);
        _buttons[1].collider.enabled = true;
        break;

      case 2:
        state = STATE.CLAIM_PRIZE;
        _buttons[2].SetActive(true);
        break;

      default:
        DebugPlayMode.LogError("ERROR: SlogGUI.cs (this.resultNumに不正な値)");
        break;
    }
  }

  /// <summary>
  /// Rolls and displays the good card (slotItemCards[0]) and the amazing card (slotItemCards[1])
  /// for the current era.
  /// </summary>
  private void SetReward() {
    
    DinosaurLib.SlotItemCardParameter[] arr = DinosaurLib.DApiReceiverData.slotPages[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].slotItemCards[0].parameters;

    if (arr.Length == 1) {
      // The second reward line is destroyed once and its label set to null, so later calls skip
      // this step and only move the first line.
      if (goodCardLabel[1]) {
        Destroy(goodCardLabel[1].transform.parent.gameObject);
        goodCardLabel[1] = null;
      }
      
      // Keeps x and sets y to VALUE_ONE_TYPE_CARD_HEIGHT; the two-argument Vector3 constructor
      // also sets z to 0.
      goodCardLabel[0].transform.parent.localPosition = new Vector3(goodCardLabel[0].transform.parent.localPosition.x, VALUE_ONE_TYPE_CARD_HEIGHT);
    }
    
    for (int i = 0; i < arr.Length; i++) {
      goodCardSprite[i].spriteName = VALUES_SPRITE_NAME[arr[i].kind - 1];
      goodReward[i] = GetAmount(arr[i]);
      // The format adds group separators and no decimals; for example, 12345 shows as 12,345 under
      // an English culture.
      goodCardLabel[i].text = string.Format("{0:#,0}", goodReward[i]);
    }
    
    arr = DinosaurLib.DApiReceiverData.slotPages[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].slotItemCards[1].parameters;
    
    if (arr.Length == 1) {
      if (amazingCardLabel[1]) {
        Destroy(amazingCardLabel[1].transform.parent.gameObject);
        amazingCardLabel[1] = null;
      }
      amazingCardLabel[0].transform.parent.localPosition = new Vector3(amazingCardLabel[0].transform.parent.localPosition.x, VALUE_ONE_TYPE_CARD_HEIGHT);
    }
    
    for (int i = 0; i < arr.Length; i++) {
      amazingCardSprite[i].spriteName = VALUES_SPRITE_NAME[arr[i].kind - 1];
      amazingReward[i] = GetAmount(arr[i]);
      amazingCardLabel[i].text = string.Format("{0:#,0}", amazingReward[i]);
    }
  }
  
  /// <summary>
  /// Pays the amounts stored by SetReward, not fresh rolls, so the player receives exactly what the
  /// card showed. Tier 2 matches neither branch.
  /// </summary>
  private void GetReward(int rewardId) {
    if (rewardId == 0) {
      DinosaurLib.SlotItemCardParameter[] arr = DinosaurLib.DApiReceiverData.slotPages[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].slotItemCards[0].parameters;
      
      for (int i = 0; i < arr.Length; i++) {
        if (arr[i].kind == 1) DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] += goodReward[i];
        if (arr[i].kind == 3) DinosaurLib.DApiReceiverData.playerData.statusInfo.foods[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] += goodReward[i];
        if (arr[i].kind == 2) DinosaurLib.DApiReceiverData.playerData.statusInfo.jewels += goodReward[i];
      }
    }
    
    if (rewardId == 1) {
      DinosaurLib.SlotItemCardParameter[] arr = DinosaurLib.DApiReceiverData.slotPages[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].slotItemCards[1].parameters;
      
      for (int i = 0; i < arr.Length; i++) {
        if (arr[i].kind == 1) DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] += amazingReward[i];
        if (arr[i].kind == 3) DinosaurLib.DApiReceiverData.playerData.statusInfo.foods[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] += amazingReward[i];
        if (arr[i].kind == 2) DinosaurLib.DApiReceiverData.playerData.statusInfo.jewels += amazingReward[i];
      }
    }
  }
  
  /// <summary>
  /// Checks whether the first nest is already full. If so, a nest with masterId under 5 gets an
  /// upgrade offer with its jewel cost, and any other nest gets a sorry notice. A nest with room
  /// goes straight to placing the egg. State stays CLAIM_PRIZE on every path, so the player can
  /// retry.
  /// </summary>
  private void ClaimPrize() {
    if (DinosaurLib.DApiReceiverData.masterNestLists[DinosaurLib.DApiReceiverData.nestDataLists[0].masterId - 1].upgrade <=
          DinosaurLib.DApiReceiverData.nestDataLists[0].dinosaurDatas.Count) {
      
      if (GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>().cData.masterId < 5) {
        int jewelNeedForUpgrade = DinosaurLib.DApiReceiverData.masterNestLists[GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>().cMaster.id].jewelsToBuy;
        CreateAlertDialog(SlotAlertDialog.DIALOG_KIND.NEST_IS_FULL_CAN_UPGRADE_IN_CLAIM_PRIZE, jewelNeedForUpgrade);
      } else {
        SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("OKDialogFullNestText"));
      }
    } else {
      StartCoroutine(PlaceEggAction());
    }
  }
  
  private int GetAmount(DinosaurLib.SlotItemCardParameter param) {
    // rateMin and rateMax are percentages: 80 and 120 give a multiplier between 0.8 and 1.2, with
    // both ends possible for float Random.Range.
    float rate = Random.Range(param.rateMin / 100f, param.rateMax / 100f);
    
    if (param.kind == 2) {
      // Jewels use the base value directly and round down to tens: base 55 at rate 1.0 gives 5.5,
      // floored to 5, then 50.
      return (int)System.Math.Floor(param.baseValue * rate / 10) * 10;
    }
    else if (param.kind == 1) {
      // Coins scale the base with ShopItem.ValueFromPlayerLv using 100, and food uses 10. Every
      // kind other than 1 or 2 takes the food path.
      long value = ShopItem.ValueFromPlayerLv(param.baseValue, 100);
      return (int)System.Math.Floor(value * rate / 10) * 10;
    }

    long foodValue = ShopItem.ValueFromPlayerLv(param.baseValue, 10);
    return (int)System.Math.Floor(foodValue * rate / 10) * 10;
  }
  
  /// <summary>
  /// Walks the era's legendary dinosaurs with cumulative rates: with rates 50/30/20, rolls 0–49
  /// pick the first, 50–79 the second and 80–99 the third.
  /// </summary>
  private void ChooseLegendaryDinosaur() {
    int percent = Random.Range(0, 100);
    int sum = 0;
    bool flag = false;

    foreach (DinosaurLib.LegendaryDinosaurParameter param in DinosaurLib.DApiReceiverData.slotLegendaryDinosaurs[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].parameters) {
      sum += param.rate;
      
      if (percent < sum) {
        _legendaryDinosaurId = (uint)param.dinosaurMasterId;
        flag = true;
        break;
      }
    }
    
    // If the rates sum to less than the roll, no entry matches and the last dinosaur in the list
    // is used.
    if (!flag) {
      int length =  DinosaurLib.DApiReceiverData.slotLegendaryDinosaurs[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].parameters.Length;
      _legendaryDinosaurId = (uint)DinosaurLib.DApiReceiverData.slotLegendaryDinosaurs[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].parameters[length - 1].dinosaurMasterId;
    }
  }
  
  /// <summary>
  /// Raises the loading screen and re-enables the main GUI before setting the egg in the scene nest
  /// with the drawn id. This screen is then destroyed.
  /// </summary>
  private IEnumerator PlaceEggAction() {
    yield return StartCoroutine(NowLoading.EnableNowLoading());
    MainGUI.GetMainGUI().transform.root.gameObject.SetActive(true);
    
    GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>().MSetEgg(_legendaryDinosaurId, DinosaurLib.EnumDataStatus.PLAYER_VIEW_FACTORY_COINPOT_INDEX);
    Destroy(this.gameObject);
  }
  
  /// <summary>
  /// Called through AccountManager.returnTips and closes this screen without the loading screen
  /// that CloseAction shows.
  /// </summary>
  private void ReturnTips() {
    Destroy(this.gameObject);
  }
}
