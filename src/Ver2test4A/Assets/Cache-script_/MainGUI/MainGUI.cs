/*
 * Runs the main-screen HUD. Every frame it shows coins, jewels, food, level and experience, and
 * raises the level-up dialog when the computed level goes up. It also works out the highest
 * unlocked era and moves the tutorial guide forward. Pages are built from prefabs under Resources:
 * shop, slot, summoner, research, history and collection. When a map object is tapped, the
 * bottom-right selection menu is swapped for that object's menu. Changing era or visiting a park
 * saves the player's own park first, then rebuilds everything through the Tips screen. A static
 * depth counter, anchor, drops below 0 as dialogs open. The gift and tutorial checks in Update run
 * only when it is 0 and no action is running.
 */
using UnityEngine;
using System.Collections;
using DinosaurLib;

/// <summary>
/// 情報ダイアログの表示位置
/// </summary>
public enum POS_TYPE_DIALOG {
	INFO_PAGE_Nest,
}

/// ================================================================================ ///
/// <summary>
/// メイン画面(MainGUICamera)のGUI
/// 所持値の表示、選択メニュー、各ページと各ダイアログを出す
/// </summary>
/// ================================================================================ ///
public class MainGUI : MonoBehaviour {

	#region Const
	/// <summary>
	/// A selection prefab path is this folder plus the selection class name, for example
	/// Prefab/MainPage/Selection/NestSelection.
	/// </summary>
	private const string SELECTION_PATH = "Prefab/MainPage/Selection/";
	/// <summary>
	/// Dialog prefabs load from this folder plus the dialog name, unless MakeDialog is given
	/// another path.
	/// </summary>
	private const string DIALOG_PATH = "Prefab/AlertDialog/";
	/// <summary>
	/// Used as a full path: MakeDialog gets an empty name with this as its path.
	/// </summary>
	private const string DINOSAUR_DIALOG_PATH = "Prefab/Dialog/DinosaurDetailDialog";
	private const string TIPS_PATH = "Prefab/MainPage/Tips";
	private const string SHOP_PATH = "Prefab/Shop/Shop";
	private const string SLOT_PATH = "Prefab/Slot/Slot";
	private const string SUMMONER_PATH = "Prefab/Summoner/Summoner";
	private const string RESEARCH_PATH = "Prefab/ResearchPage/ResearchPage";
	private const string HISTORY_PATH = "Prefab/History/History";
	private const string COLLECTION_PATH = "Prefab/Collection/Collection";
	/// <summary>図鑑の「すべて」の属性(100 は NEO)</summary>
	private const int ALL_ATTRIBUTE = 0;

	/// <summary>メニューボタン(左から2,3,4番目)を指す矢印の位置</summary>
	public static readonly Vector3 OBJECT_BUTTON_ARROW_POSITION2 = new Vector3(-185f, 150f, 0f);
	/// <summary>
	/// The menu-button arrows sit 118 units apart on X: -185, -303 and -421.
	/// </summary>
	public static readonly Vector3 OBJECT_BUTTON_ARROW_POSITION3 = new Vector3(-303f, 150f, 0f);
	public static readonly Vector3 OBJECT_BUTTON_ARROW_POSITION4 = new Vector3(-421f, 150f, 0f);
	public static readonly Vector3 MAKE_FOODLIST_ARROW_POSITION = new Vector3(-300f, 80f, 0f);
	public static readonly Vector3 FEED_BUTTON_ARROW_POSITION = new Vector3(-150f, -120f, 0f);
	public static readonly Vector3 NAME_BUTTON_ARROW_POSITON = new Vector3(-150f, 120f, 0f);
	public static readonly Vector3 PLACE_IN_HABITAT_ARROW_POSITION = new Vector3(0f, 60f, 0f);
	/// <summary>
	/// Shown by tutorial steps once their count reaches the value at which the shop button can be
	/// pressed.
	/// </summary>
	private static readonly Vector3 SHOP_BUTTON_ARROW_POSITION = new Vector3(-67f, 150f, 0f);
	/// <summary>
	/// Event 18 moves this 86 units lower once the step count is above 0.
	/// </summary>
	private static readonly Vector3 ERA_LIST_ARROW_POSITION = new Vector3(200f, -60f, 0f);
	private static readonly Vector3 GOAL_BUTTON_ARROW_POSITION = new Vector3(-400f, 250f, 0f);
	private static readonly Vector3 COLLECTION_BUTTON_ARROW_POSITION = new Vector3(-400f, 160f, 0f);
	#endregion

	#region Field
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only if it still points at this instance, so a newer
	/// MainGUI is not unset.
	/// </summary>
	private static MainGUI mainGUI;
	/// <summary>
	/// Dialog depth: 0 means no dialog. CreateDialog decrements it and DeleteDialog increments it,
	/// clamped at 0.
	/// </summary>
	private static int anchor = 0;
	/// <summary>解放済みの時代</summary>
	public static int releaseEra = 1;

	[SerializeField] private UILabel _coinLabel;
	[SerializeField] private UILabel _jewelLabel;
	[SerializeField] private UILabel _foodLabel;
	[SerializeField] private UILabel _levelLabel;
	[SerializeField] private UILabel _expLabel;
	[SerializeField] private UILabel _announceLabel;
	/// <summary>ダイアログを置くUIカメラ</summary>
	[SerializeField] private Camera _uiCamera;
	/// <summary>選択メニューを置く右下アンカー</summary>
	[SerializeField] private Transform bottomRightAnchor;

	/// <summary>
	/// Shown in Start when the player data flag is 1, and hidden when the collection button is
	/// pressed.
	/// </summary>
	public GameObject collectionExclamation;
	public GameObject goalsExclamation;
	public TweenPosition goalStartArrow;
	public TutorialArrow tutorialArrow;

	/// <summary>
	/// The menu on screen now. MakeSelection nulls it before the exit animation so an overlapping
	/// call does not animate or destroy the same menu.
	/// </summary>
	private MainSelection _selection;
	/// <summary>
	/// A request ticket: each SelectObject and MakeSelection call raises it. After waiting, a
	/// coroutine that sees a larger value knows a newer request has replaced it.
	/// </summary>
	private int nSelectionCount;
	/// <summary>表示しているプレイヤーレベル(上がったらレベルアップダイアログ)</summary>
	private int nPlayerLv;
	/// <summary>最後に案内したチュートリアルのイベントと手順カウント</summary>
	private int nTutorialEvent = -2;
	/// <summary>
	/// Both start at -2, so the first CheckTutorialID call with any other event or count goes
	/// ahead.
	/// </summary>
	private int nTutorialCount = -2;
	#endregion

	#region Unity
	/// <summary>
	/// メインGUIを取得する(MainGUICameraプレファブが持つスクリプト)
	/// </summary>
	public static MainGUI GetMainGUI()
	{
		// Looks up MainGUICamera only when no instance is registered. Returns null if that object
		// cannot be found.
		if (mainGUI == null)
		{
			GameObject go = GameObject.Find("MainGUICamera");
			if (go != null) mainGUI = go.GetComponentInChildren<MainGUI>();
		}
		return mainGUI;
	}

	void Awake()
	{
		// Registering in Awake makes GetMainGUI return this instance to code that runs in Start.
		mainGUI = this;
		// Static state outlives an earlier MainGUI, so depth left over from dialogs open when it
		// was destroyed is cleared here.
		anchor = 0;
		// 所持値表示(MainValue)の"Value"。恐竜詳細ダイアログが GameObject.Find("Value") で探す
		transform.Find("Value");
		// OnDestroy removes this handler again, so a destroyed MainGUI stops getting ReturnTips
		// calls.
		AccountManager.returnTips += ReturnTips;
	}

	void Start()
	{
		// Hidden first; CheckTutorialID shows it again only for steps that point somewhere.
		tutorialArrow.gameObject.SetActive(false);
		CheckStatus();
		CheckGoalsExclamation();
		collectionExclamation.SetActive(CurrentPlayer.playerData.collectionExclamationMark == 1);
		SetAnnounce();
		CheckTutorialID();
		StartCoroutine(NonSelectObject());
		// プレイ時間の目標(総プレイ時間・連続プレイ時間)を数える
		StartCoroutine(DinoDateTime.CheckTimeGoal());
	}

	void OnEnable()
	{
		// Runs each time the root becomes active again, for example after a page that hid it
		// closes.
		StartCoroutine(NowLoading.DisableNowLoading());
		// ショップから戻った時(Shop.Close)も操作できるようにする
		ActionManager.Finish();
	}

	void Update()
	{
		CheckStatus();
		// Gift notices appear only at depth 0, with no action running and on the player's own
		// park.
		if (anchor == 0 && !ActionManager.action && CurrentPlayer.IsPlayer())
		{
			GiftManager.NotificationMainGUI();
		}
		// ダイアログが閉じている時に、進んだチュートリアルの手順を案内する
		if (anchor == 0 && !ActionManager.action) CheckTutorialID();
	}

	void OnDestroy()
	{
		AccountManager.returnTips -= ReturnTips;
		if (mainGUI == this) mainGUI = null;
	}
	#endregion

	#region Status
	/// <summary>
	/// 所持コイン・ジュエル・えさ・レベル・経験値を表示する
	/// </summary>
	public void CheckStatus()
	{
		PlayerData player = DApiReceiverData.playerData;
		// Waits until status data exists and the era is at least 1, because era - 1 indexes the
		// per-era arrays.
		if (player == null || player.statusInfo == null || player.nowEraId < 1) return;
		int era = player.nowEraId - 1;
		_coinLabel.text = string.Format("{0:#,0}", player.statusInfo.coins[era]);
		_jewelLabel.text = string.Format("{0:#,0}", player.statusInfo.jewels);
		_foodLabel.text = string.Format("{0:#,0}", player.statusInfo.foods[era]);
		int lv = CalcPlayerLv.CalcLv();
		_levelLabel.text = lv.ToString();
		// The shown level is 0 only before the first pass, so the starting level never opens the
		// dialog. For example, shown 4 and computed 5 opens the level-5 dialog once, because
		// nPlayerLv becomes 5. On another park the level is updated without a dialog.
		int nShownLv = nPlayerLv;
		nPlayerLv = lv;
		if (nShownLv > 0 && lv > nShownLv && CurrentPlayer.IsPlayer()) SetLevelUpDialog(lv);
		_expLabel.text = string.Format("{0:#,0}", player.totalExp);
		// 時代 e は、前の時代の新時代の拡張(expansionFlag 2)が完了していれば解放済み
		releaseEra = player.nowEraId;
		// Checks at most eras 1 and 2, and fewer if masterExpands is shorter. For example,
		// expansionInfo[0] with no 3, status COMPLETE and condition index 2 flagged 2 unlocks era
		// 2. Starting from nowEraId and only raising the value keeps releaseEra at or above the
		// current era here.
		for (int e = 1; e < 3 && e < DApiReceiverData.masterExpands.Length; e++)
		{
			ExpansionInfo info = player.expansionInfo[e - 1];
			if (info.no > 0 && info.status == (int)ExpansionProgress.COMPLETE && DApiReceiverData.masterExpands[e - 1].expandConditions[info.no - 1].expansionFlag == 2 && releaseEra < e + 1)
				releaseEra = e + 1;
		}
	}

	/// <summary>
	/// 受け取れる目標報酬があれば「！」を出す
	/// </summary>
	public void CheckGoalsExclamation()
	{
		goalsExclamation.SetActive(CurrentPlayer.IsPlayer() && GoalsDirector.rewardNumber > 0);
	}

	/// <summary>
	/// この時代のお知らせを表示する
	/// </summary>
	public void SetAnnounce()
	{
		// Announcements with eraId 0 show in every era. Visible matches are joined with newlines
		// in array order.
		string text = string.Empty;
		if (DApiReceiverData.masterAnnouncements != null)
		{
			foreach (MasterAnnouncement a in DApiReceiverData.masterAnnouncements)
			{
				if (a.visible == 1 && (a.eraId == 0 || a.eraId == CurrentPlayer.playerData.nowEraId))
				{
					text += (text.Length > 0 ? "\n" : string.Empty) + a.announce;
				}
			}
		}
		_announceLabel.text = text;
	}

	/// <summary>
	/// チュートリアルの手順(イベント, 手順カウント)が変わったら、その手順のモニカの案内・矢印を出す。
	/// 案内のOK(TutorialDialog)で手順カウントが進む手順と、案内を閉じたらこちらで次のイベントへ進める手順がある。
	///  0, 6, 10, 11, 12, 19, 26 … 案内1つ(OKで進む)　30 … 案内3つ → ショップへの矢印
	///  4 … 案内 → 恐竜登場(AppearDialog) → 巣　5, 21, 22 … 案内を閉じたら 6, 33, 23 へ
	///  31, 33, 8, 23, 24, 25 … 案内を閉じたら建物・お邪魔物をタップ(カウント1)　32, 7, 14, 28, 16 … 案内 → ショップへの矢印
	///  15, 29 … 案内 → 拡張のページを開く(17 はすぐ開く)　27 … 案内 → 目標ダイアログで報酬を受け取るまで閉じられない(カウント3)　18 … 時代リストへの矢印、新しい時代に着いたら案内(カウント-1, OKで34)
	///  34 … 図鑑ボタンへの矢印(図鑑ページで案内)
	/// </summary>
	public void CheckTutorialID()
	{
		// Outside the tutorial only the arrow is hidden; the cached event and count stay as they
		// are.
		if (!TutorialController.InTutorialNow())
		{
			tutorialArrow.gameObject.SetActive(false);
			return;
		}
		int nEvent = TutorialController.GetCurrentTutorialEvent();
		int nCount = TutorialController.tutorialCount;
		// Acts only when the event or count has changed since the last call, so calling it every
		// frame from Update does not reopen the same guide.
		if (nEvent == nTutorialEvent && nCount == nTutorialCount) return;
		nTutorialEvent = nEvent;
		nTutorialCount = nCount;
		switch (nEvent)
		{
			case TutorialController.EVENT_TUTORIAL_INTRO:
			case 6:
			case 10:
			case 11:
			case 12:
			case 19:
			case 26:
				if (nCount == 0) SetTutorialStepDialog(nEvent, 0);
				break;
			case 15:
			case 17:
			case 29:
				// 買った拡張の完了(SPEED UP / FINISH)はショップの拡張のページで(ショップボタンはこの間押せない)
				if (nCount == 0 && nEvent != 17) SetTutorialStepDialog(nEvent, 0, 1);
				else if (nCount < 2)
				{
					// Count is set to 2 before opening, so the next call does not open the page
					// again. Event 15: count 0 shows the guide and sets 1, then count 1 opens the
					// expansions page. Event 17 skips the guide and opens at once.
					TutorialController.tutorialCount = 2;
					StartCoroutine(MakeShopPage(Shop.PageProperty.Category.EXPANSIONS, Shop.PageProperty.Sort.NOATTRIBUTE));
				}
				break;
			case 30:
				// Counts 0 to 2 each show the guide line with that index, and count 3 points at
				// the shop button.
				if (nCount < 3) SetTutorialStepDialog(nEvent, nCount);
				else if (nCount == 3) SetTutorialArrow(SHOP_BUTTON_ARROW_POSITION, TutorialArrow.DIRECTION_DOWN);
				break;
			case 4:
				// Count 0 shows the guide, and count 1 opens AppearDialog.
				if (nCount == 0) SetTutorialStepDialog(nEvent, 0);
				else if (nCount == 1) MakeDialog<AppearDialog>("AppearDialog").Initialize();
				break;
			case 5:
			case 21:
			case 22:
				// Event 22 sets count 1 after its guide and moves on at count 2. Events 5 and 21
				// leave the count as it is and move on at 1. The next events are 5 to 6, 21 to 33
				// and 22 to 23.
				if (nCount == 0) SetTutorialStepDialog(nEvent, 0, nEvent == 22 ? 1 : 0);
				else if (nCount == (nEvent == 22 ? 2 : 1)) TutorialController.SetNextTutorialEvent(nEvent == 5 ? 6 : nEvent == 21 ? 33 : 23);
				break;
			case 31:
			case 33:
			case 8:
			case 23:
			case 24:
			case 25:
				// The guide sets count 1 and the tap on the target is handled elsewhere. Only
				// EVENT_TUTORIAL_COIN moves on here, to event 7, at count 3. SetTutorialDialog
				// raises that count from 2 to 3.
				if (nCount == 0) SetTutorialStepDialog(nEvent, 0, 1);
				else if (nEvent == TutorialController.EVENT_TUTORIAL_COIN && nCount == 3) TutorialController.SetNextTutorialEvent(7);
				break;
			// Event 7 sets count 5 after its guide and the others set 1. The shop arrow appears
			// when the count equals that value.
			case 7:
			case 14:
			case 16:
			case 28:
			case 32:
				// ショップボタンが押せるカウント(NoneSelection)まで進めて矢印
				if (nCount == 0) SetTutorialStepDialog(nEvent, 0, nEvent == 7 ? 5 : 1);
				else if (nCount == (nEvent == 7 ? 5 : 1)) SetTutorialArrow(SHOP_BUTTON_ARROW_POSITION, TutorialArrow.DIRECTION_DOWN);
				break;
			case 27:
				// The guide sets count 3, so the next call shows the goal-button arrow.
				if (nCount == 0) SetTutorialStepDialog(nEvent, 0, 3);
				else if (nCount == 3) SetTutorialArrow(GOAL_BUTTON_ARROW_POSITION, TutorialArrow.DIRECTION_DOWN);
				break;
			case 18:
				// In a later era the guide shows once and sets count -1, after which nothing
				// happens. Still in era 1, the arrow points at the era list, 86 units lower when
				// the count is above 0.
				if (CurrentPlayer.playerData.nowEraId > 1)
				{
					if (nCount != -1) SetTutorialStepDialog(nEvent, 0, -1);
				}
				else SetTutorialArrow(ERA_LIST_ARROW_POSITION + (nCount > 0 ? Vector3.down * 86f : Vector3.zero), TutorialArrow.DIRECTION_DOWN);
				break;
			case 34:
				SetTutorialArrow(COLLECTION_BUTTON_ARROW_POSITION, TutorialArrow.DIRECTION_DOWN);
				break;
		}
	}

	/// <summary>
	/// 手順のモニカの案内(文言 TutorialWard_イベント_番号)を出す。nextCountが0以外なら、案内を閉じた後の手順カウントにする
	/// </summary>
	private void SetTutorialStepDialog(int nEvent, int index, int nextCount = 0)
	{
		// nextCount 0 means the count is left unchanged, so no step can set count 0 through this
		// method.
		tutorialArrow.gameObject.SetActive(false);
		SetTutorialDialog(new string[] { TutorialController.GetTutorialWard(nEvent, index) });
		if (nextCount != 0) TutorialController.tutorialCount = nextCount;
	}

	/// <summary>
	/// チュートリアルの矢印を出す
	/// </summary>
	public void SetTutorialArrow(Vector3 position, int direction = TutorialArrow.DIRECTION_RIGHT)
	{
		tutorialArrow.gameObject.SetActive(true);
		tutorialArrow.SetArrow(position, direction);
	}
	#endregion

	#region Page
	/// <summary>
	/// メイン画面を隠す準備(ローディング表示)
	/// </summary>
	public IEnumerator MainPageDisabled()
	{
		yield return StartCoroutine(NowLoading.EnableNowLoading());
	}

	/// <summary>
	/// メイン画面を表示して操作できるようにする
	/// </summary>
	public IEnumerator MainPageEnabled()
	{
		// Reactivates the root that pages hid, refreshes the status, and only releases input after
		// loading ends.
		transform.root.gameObject.SetActive(true);
		CheckStatus();
		CheckGoalsExclamation();
		yield return StartCoroutine(NowLoading.DisableNowLoading());
		ActionManager.Finish();
	}

	/// <summary>
	/// ショップのメニューページへ
	/// </summary>
	public void GoShopPage()
	{
		StartCoroutine(MakeShopPage(Shop.PageProperty.Category.MENU, Shop.PageProperty.Sort.NOATTRIBUTE));
	}

	/// <summary>
	/// ショップページを作る(ショップがメイン画面を隠す)
	/// </summary>
	public IEnumerator MakeShopPage(Shop.PageProperty.Category category, Shop.PageProperty.Sort sort)
	{
		// Not available on another park; the coroutine ends before the loading screen appears.
		if (!CurrentPlayer.IsPlayer()) yield break;
		yield return StartCoroutine(NowLoading.EnableNowLoading());

		Shop.PageProperty prop = new Shop.PageProperty();
		prop._category = category;
		prop._sort = sort;
		// The shop gets the main root so it can hide and restore the main screen itself.
		MakePage(SHOP_PATH).GetComponent<Shop>().Init(transform.root.gameObject, prop);
	}

	/// <summary>
	/// スロットページを作る
	/// </summary>
	public IEnumerator MakeSlotPage(bool fromOtherPage)
	{
		// The loading screen and texture set are used only when coming from another page.
		if (fromOtherPage)
		{
			yield return StartCoroutine(NowLoading.EnableNowLoading());
			ResourcesSetting.SetResources(ResourcesSetting.TextureType.PAGE1);
		}
		MakePage(SLOT_PATH).GetComponent<SlotGUI>().Init();
		// The root is hidden after the page exists. MainPageEnabled reactivates it.
		transform.root.gameObject.SetActive(false);
	}

	/// <summary>
	/// 召喚屋さんページを作る
	/// </summary>
	public IEnumerator MakeSummonerPage(int eraId)
	{
		yield return StartCoroutine(NowLoading.EnableNowLoading());
		MakePage(SUMMONER_PATH).GetComponentInChildren<SummonerGUI>().Initalize(eraId);
		transform.root.gameObject.SetActive(false);
	}

	/// <summary>
	/// えさの研究(スロット)ページを作る
	/// </summary>
	public IEnumerator MakeResearchPage(FoodHouse foodHouse, GameObject otherPage = null)
	{
		yield return StartCoroutine(NowLoading.EnableNowLoading());
		if (otherPage != null)
		{
			// DeleteDialog gives back one depth step together with destroying the page passed in.
			DeleteDialog();
			Destroy(otherPage);
		}
		ResourcesSetting.SetResources(ResourcesSetting.TextureType.PAGE1);
		MakePage(RESEARCH_PATH).GetComponent<ReelManager>().Init(foodHouse);
		transform.root.gameObject.SetActive(false);
	}

	/// <summary>
	/// 歴史ページを作る
	/// </summary>
	public IEnumerator MakeHistoryPage()
	{
		yield return StartCoroutine(NowLoading.EnableNowLoading());
		ResourcesSetting.SetResources(ResourcesSetting.TextureType.HISTORY);
		MakePage(HISTORY_PATH).GetComponent<HistoryGUI>();
		transform.root.gameObject.SetActive(false);
	}

	/// <summary>
	/// 図鑑ページを作る(図鑑がメイン画面を隠す)
	/// </summary>
	private IEnumerator MakeCollectionPage()
	{
		yield return StartCoroutine(NowLoading.EnableNowLoading());
		ResourcesSetting.SetResources(ResourcesSetting.TextureType.COLLECITON);
		MakePage(COLLECTION_PATH).GetComponentInChildren<CollectionGUI>().Init(transform.root.gameObject, ALL_ATTRIBUTE);
	}

	private GameObject MakePage(string path)
	{
		// Instantiated with no parent, so these local values are world values.
		GameObject go = Instantiate(Resources.Load(path)) as GameObject;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
	#endregion

	#region Visit
	/// <summary>
	/// フレンドのパークへ(FriendListから)
	/// </summary>
	private void VisitFriendPlayer(int friendId)
	{
		StartCoroutine(ChangePark(CurrentPlayer.PlayerKind.FRIEND, friendId, null));
	}

	/// <summary>
	/// ランダムなプレイヤーのパークへ(FriendDialogから)
	/// </summary>
	private void VisitRandomPlayer()
	{
		// Input is blocked until RandomVisitReceiver runs, and that method unblocks it first
		// whatever the result.
		ActionManager.Start();
		DApiAccess access = new DApiAccess(gameObject, "RandomVisitReceiver");
		StartCoroutine(access.GetRamdomVisitPlayerId(DApiReceiverData.playerData.playerNo, DApiReceiverData.playerData.totalExp));
	}

	private void RandomVisitReceiver(DApiAccessResult result)
	{
		ActionManager.Finish();
		RandomVisitData data = result.apiObjData as RandomVisitData;
		// Travels only on RECEV_OK with RandomVisitData; anything else shows the server message.
		if (result.code == DApiAccessResult.EnumResult.RECEV_OK && data != null)
		{
			StartCoroutine(ChangePark(CurrentPlayer.PlayerKind.RANDOM_PLAYER, data.playerId, data.gameCenterId));
		}
		else
		{
			SetOKDinalog(OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), result.msg);
		}
	}

	/// <summary>
	/// 自分のパークへ帰る
	/// </summary>
	public IEnumerator GoHome()
	{
		yield return StartCoroutine(ChangePark(CurrentPlayer.PlayerKind.PLAYER, 0, null));
	}

	/// <summary>
	/// 見るパークを変えてマップを作り直す
	/// </summary>
	private IEnumerator ChangePark(CurrentPlayer.PlayerKind kind, int friendId, string gameCenterId)
	{
		// Saved before playerKind changes, because SaveStorage only writes while the current
		// player is the owner.
		SaveStorage();
		CurrentPlayer.playerKind = kind;
		CurrentPlayer.friendID = friendId;
		CurrentPlayer.friendGameCenterID = gameCenterId;
		yield return StartCoroutine(ReloadMap(TipsGUI.InitMode.FRIEND_MODE));
	}

	/// <summary>
	/// 時代を変えてマップを作り直す
	/// </summary>
	private IEnumerator ChangeEra(int eraId)
	{
		// Ignored on another park, for the current era, or above releaseEra. For example,
		// releaseEra 2 blocks CRETACEOUS (3).
		if (!CurrentPlayer.IsPlayer() || eraId == DApiReceiverData.playerData.nowEraId || eraId > releaseEra) yield break;
		// Saved before nowEraId changes, so the map is stored under the era it belongs to.
		SaveStorage();
		DApiReceiverData.playerData.nowEraId = eraId;
		yield return StartCoroutine(ReloadMap(TipsGUI.InitMode.CHANGE_ERA_MODE));
	}

	/// <summary>
	/// 雲で覆ってからローディング画面(Tips)でマップを作り直す
	/// </summary>
	private IEnumerator ReloadMap(TipsGUI.InitMode mode)
	{
		// Clouds cover the screen first. The Tips object, placed at y 1000, then rebuilds the map
		// for the given mode and the current root is destroyed.
		yield return StartCoroutine(CloudAnimation.Close());
		GameObject tipsObj = Instantiate(Resources.Load(TIPS_PATH), new Vector3(0, 1000), Quaternion.identity) as GameObject;
		tipsObj.GetComponent<TipsGUI>().Init(mode);
		Destroy(transform.root.gameObject);
	}

	/// <summary>
	/// 自分のパークを端末に保存する
	/// </summary>
	private static void SaveStorage()
	{
		// Skipped on another park and while TipsGUI.transactionDataLoad is set.
		if (CurrentPlayer.IsPlayer() && !TipsGUI.transactionDataLoad)
		{
			DinoDateTime.SetLastPlayTime(DApiReceiverData.playerData.nowEraId);
			DinoStorageDataAccess.DinosaurPlayerStatusDataSaveToDevice();
			DinoStorageDataAccess.DinosaurMapDataSaveToDevice(DApiReceiverData.playerData.nowEraId);
			// Writes PlayerPrefs changes to storage now instead of waiting for the app to quit.
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// タイトル(Tips)へ戻る
	/// </summary>
	private void ReturnTips()
	{
		Destroy(transform.root.gameObject);
		GameObject tipsObj = Instantiate(Resources.Load(TIPS_PATH), new Vector3(0, 1000), Quaternion.identity) as GameObject;
		tipsObj.GetComponent<TipsGUI>().Init(TipsGUI.InitMode.INIT_MODE);
	}
	#endregion

	#region Button
	/// <summary>
	/// メイン画面のボタン
	/// </summary>
	public void ButtonMessageReceiver(string buttonName)
	{
		// Every main button is ignored while an action runs.
		if (ActionManager.action) return;
		switch (buttonName)
		{
			case "Goal":
				SoundManager.PlaySE(SoundManager.SE_TYPE.GOAL_BUTTON);
				MakeDialog<GoalDialog>("GoalDialog").Initalize();
				break;
			case "Collection":
				SoundManager.PlaySE(SoundManager.SE_TYPE.COLLECTION_BUTTON);
				collectionExclamation.SetActive(false);
				StartCoroutine(MakeCollectionPage());
				break;
			case "Hint":
				SetHintDialog();
				break;
			case "Coin":
			case "Jewel":
			case "Food":
				// Coin, Jewel and Food each open the values page sorted to that currency.
				StartCoroutine(MakeShopPage(Shop.PageProperty.Category.VALUES,
					buttonName == "Coin" ? Shop.PageProperty.Sort.COIN : buttonName == "Jewel" ? Shop.PageProperty.Sort.JEWEL : Shop.PageProperty.Sort.FOOD));
				break;
			case "TRIASSIC":
				// Era ids 1 to 3 map to these buttons; ChangeEra turns away locked or current
				// eras.
				StartCoroutine(ChangeEra(1));
				break;
			case "JURASSIC":
				StartCoroutine(ChangeEra(2));
				break;
			case "CRETACEOUS":
				StartCoroutine(ChangeEra(3));
				break;
		}
	}
	#endregion

	#region Selection
	/// <summary>
	/// 何も選んでいない時のメニュー
	/// </summary>
	public IEnumerator NonSelectObject()
	{
		return MakeSelection<NoneSelection>(s => { });
	}

	/// <summary>
	/// パスのメニュー(true: パス編集中)
	/// </summary>
	public IEnumerator SelectPathObject(bool select)
	{
		return MakeSelection<PathSelection>(s => s.Initalize(select));
	}

	public IEnumerator SelectHabitatObject(Habitat obj)
	{
		return SelectObject<HabitatSelection>(obj, MoveSelection.BuildType.HABITAT, s => s.Initalize(obj));
	}

	public IEnumerator SelectNestObject(Nest obj)
	{
		return SelectObject<NestSelection>(obj, MoveSelection.BuildType.NEST, s => s.Initalize(obj));
	}

	public IEnumerator SelectLabObject(Lab obj)
	{
		return SelectObject<LabSelection>(obj, MoveSelection.BuildType.LAB, s => s.Initalize(obj));
	}

	public IEnumerator SelectExploreCampObject(ExploreCamp obj)
	{
		return SelectObject<ExploreCampSelection>(obj, MoveSelection.BuildType.EXPLORE_CAMP, s => s.Initalize(obj));
	}

	public IEnumerator SelectFoodHouseObject(FoodHouse obj)
	{
		return SelectObject<FoodHouseSelection>(obj, MoveSelection.BuildType.FOODHOUSE, s => s.Initalize(obj));
	}

	public IEnumerator SelectCoinPotObject(CoinPot obj)
	{
		return SelectObject<CoinPotSelection>(obj, MoveSelection.BuildType.COINPOT, s => s.Initalize(obj));
	}

	public IEnumerator SelectJewelMineObject(JewelMine obj)
	{
		return SelectObject<JewelMineSelection>(obj, MoveSelection.BuildType.JEWEL_MINE, s => s.Initalize(obj));
	}

	public IEnumerator SelectStorageObject(Storage obj)
	{
		return SelectObject<StorageSelection>(obj, MoveSelection.BuildType.STORAGE, s => s.Initalize(obj));
	}

	public IEnumerator SelectSummonerObject(Summoner obj)
	{
		return SelectObject<SummonerSelection>(obj, MoveSelection.BuildType.SUMMONER, s => s.Initalize(obj));
	}

	public IEnumerator SelectObstacleObject(Obstacle obj)
	{
		// Obstacles reuse the DECORATION build type for the move menu.
		return SelectObject<ObstacleSelection>(obj, MoveSelection.BuildType.DECORATION, s => s.Initalize(obj));
	}

	public IEnumerator SelectDecorationObject(CDecoration obj)
	{
		return SelectObject<DecorationSelection>(obj, MoveSelection.BuildType.DECORATION, s => s.Initalize(obj));
	}

	/// <summary>
	/// 選んだ施設のメニュー。移動中は移動メニュー、ショップから置く時は購入メニュー
	/// </summary>
	private IEnumerator SelectObject<T>(ObjectCollider obj, MoveSelection.BuildType type, System.Action<T> init) where T : MainSelection
	{
		// 呼んだ側(MSelectObject)が状態を変え終わってから選ぶ：購入・移動を確定した施設は FocusOn で STATE_CENTERING になっている
		int no = ++nSelectionCount;
		// Waits one frame. If another request arrived in that time, this one stops, so two taps in
		// one frame leave only the second menu.
		yield return 0;
		if (no != nSelectionCount) yield break;
		// Another park gets the empty menu, a shop placement gets the buy menu and a moving object
		// gets the move menu. Otherwise the object's own menu appears.
		if (!CurrentPlayer.IsPlayer()) yield return StartCoroutine(MakeSelection<NoneSelection>(s => { }));
		else if (obj.eState == ObjectCollider.State.STATE_SHOP) yield return StartCoroutine(MakeSelection<ShopSelection>(s => s.Initalize(obj.gameObject)));
		else if (obj.eState == ObjectCollider.State.STATE_MOVE) yield return StartCoroutine(MakeSelection<MoveSelection>(s => s.Initalize(obj.gameObject, type)));
		else yield return StartCoroutine(MakeSelection<T>(init));
	}

	/// <summary>
	/// 前のメニューを下げてから新しいメニューを出す
	/// </summary>
	private IEnumerator MakeSelection<T>(System.Action<T> init) where T : MainSelection
	{
		// Takes its own ticket, which is checked after the old menu's exit animation.
		int no = ++nSelectionCount;
		if (_selection != null)
		{
			MainSelection old = _selection;
			// Cleared before the animation, so an overlapping call finds no menu to remove.
			_selection = null;
			yield return StartCoroutine(old.SpawnAnimation(false));
			Destroy(old.gameObject);
		}
		// A newer request during the exit animation wins, and this one ends without building a
		// menu.
		if (no != nSelectionCount) yield break;

		// The prefab name must match the selection class name, for example NoneSelection.
		GameObject go = Instantiate(Resources.Load(SELECTION_PATH + typeof(T).Name)) as GameObject;
		go.transform.parent = bottomRightAnchor;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		T selection = go.GetComponent<T>();
		_selection = selection;
		// init runs after the menu is registered and placed, before it animates in.
		init(selection);
		yield return StartCoroutine(selection.SpawnAnimation(true));
	}
	#endregion

	#region Dialog
	/// <summary>
	/// ダイアログを出す深さを取る
	/// </summary>
	public static int CreateDialog()
	{
		// Depth goes -1, -2 and so on as dialogs stack; the new depth is returned.
		anchor--;
		return anchor;
	}

	/// <summary>
	/// ダイアログを閉じた時に深さを戻す
	/// </summary>
	public static void DeleteDialog()
	{
		// Clamped so an extra close cannot push depth above 0.
		anchor++;
		if (anchor > 0) anchor = 0;
	}

	/// <summary>
	/// ダイアログのプレファブを作りUIカメラの下に置く
	/// </summary>
	private T MakeDialog<T>(string name, string path = DIALOG_PATH) where T : Dialog
	{
		// Dialogs are made children of the UI camera and reset to its origin and scale.
		GameObject go = Instantiate(Resources.Load(path + name)) as GameObject;
		go.transform.parent = _uiCamera.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go.GetComponent<T>();
	}

	public void SetOKDinalog(OKDialog.ICON_TYPE type, string title, string ward, bool fireworks = false)
	{
		MakeDialog<OKDialog>("OKDialog").Initalize(type, title, ward, Dialog.Page_Kind.MAIN, fireworks);
	}

	public void SetFinishDialog(FinishDialog.ObjectType type, int remainedTime, GameObject target = null)
	{
		MakeDialog<FinishDialog>("FinishDialog").Initalize(remainedTime, target, type);
	}

	public void SetShortageDialog(ShortageDialog.Value type, int value, GameObject otherDialog = null)
	{
		MakeDialog<ShortageDialog>("ShortageDialog").Initalize(type, value, otherDialog);
	}

	public void SetInfoDialog(MasterMapObject master, int level = 0)
	{
		MakeDialog<InfoDialog>("InfoDialog").Initalize(master, level);
	}

	public void SetInfoDialog(MasterNest master, POS_TYPE_DIALOG pos)
	{
		SetInfoDialog((MasterMapObject)master, 0);
	}

	public void SetSellDialog(SellDialog.SellType type, int value, GameObject target)
	{
		MakeDialog<SellDialog>("SellDialog").Initalize(type, value, target);
	}

	public void SetUpgradeDialog(UpgradeDialog.ValueType valueType, int value, GameObject target, UpgradeDialog.UpgradeType upgradeType)
	{
		MakeDialog<UpgradeDialog>("UpgradeDialog").Initalize(valueType, value, target, upgradeType, Dialog.Page_Kind.MAIN);
	}

	public void SetStorageUpgradeDialog(Storage storage)
	{
		MakeDialog<StorageUpgradeDialog>("StorageUpgradeDialog").Initalize(storage);
	}

	public void SetMakeFoodDialog(FoodHouse foodHouse)
	{
		MakeDialog<MakeFoodDialog>("MakeFoodDialog").Initalize(foodHouse);
	}

	public void SetResearchDialog(FoodHouse foodHouse, GameObject otherPage = null)
	{
		MakeDialog<ResearchDialog>("ResearchDialog").InitDialog(foodHouse, otherPage);
	}

	public void SetBreedDialog(Lab lab)
	{
		MakeDialog<BreedDialog>("BreedDialog").Init(lab);
	}

	public void SetPlaceDialog(int index, Nest nest)
	{
		MakeDialog<PlaceDialog>("PlaceDialog").Initalize(index, nest);
	}

	public IEnumerator SetDinosaurDetailDaialog(DinosaurButton button)
	{
		// Builds the dialog one frame later.
		yield return 0;
		MakeDialog<DinosaurDetailDialog>(string.Empty, DINOSAUR_DIALOG_PATH).Init(button);
	}

	public void SetExploreStartDialog()
	{
		MakeDialog<ExploreStartDialog>("ExploreStartDialog").Initalize();
	}

	public void SetExploreLotteryDialog(DinosaurData dinosaur, GameObject parent)
	{
		MakeDialog<ExploreLotteryDialog>("ExploreLotteryDialog").Initalize(dinosaur, parent);
	}

	/// <summary>探索から帰った時の報酬</summary>
	public void SetExploreRewardDialog(int rewardKind)
	{
		MakeDialog<MonicaDialog>("MonicaDialog").Initalize(rewardKind);
	}

	/// <summary>拡張用地の解放完了</summary>
	public void SetExpansionFinishDialog(ExpandCondition condition)
	{
		MakeDialog<MonicaDialog>("MonicaDialog").Initalize(condition);
	}

	/// <summary>目標達成の報酬</summary>
	public void SetGoalRewardDialog(MasterGoal goal)
	{
		MakeDialog<MonicaDialog>("MonicaDialog").Initalize(goal);
	}

	public void SetCheckEggRewardDialog(int acqEgg)
	{
		MakeDialog<CheckEggRewardDialog>("CheckEggRewardDialog").Initialize(acqEgg);
	}

	public void SetHabitatBuyDialog(int dinosaurAttributeId, bool canceledOperation)
	{
		MakeDialog<HabitatBuyDialog>("HabitatBuyDialog").Initalize(dinosaurAttributeId, canceledOperation);
	}

	public IEnumerator SetJackPotDialog()
	{
		yield return 0;
		MakeDialog<TutorialDialog>("TutorialDialog").Initalize(null, false, true);
	}

	public IEnumerator SetLimitedDialog(int limitTimeSeconds)
	{
		yield return 0;
		MakeDialog<LimitedDialog>("LimitedDialog").Initalize(limitTimeSeconds);
	}

	public IEnumerator SetLogoutDialog()
	{
		yield return 0;
		MakeDialog<LogoutDialog>("LogoutDialog").Initalize();
	}

	/// <summary>ログアウト完了(閉じるとアプリ終了)</summary>
	public IEnumerator SetLogoutFinishDialog(string title, string message)
	{
		yield return 0;
		MakeDialog<OKDialog>("OKDialog").ApplicationQuitinit(title, message);
	}

	public void SetOptionDialog()
	{
		MakeDialog<OptionDialog>("OptionDialog").Initalize();
	}

	public void SetFriendDialog()
	{
		MakeDialog<FriendDialog>("FriendDialog").Initalize();
	}

	public void SetGCLoginDialog()
	{
		MakeDialog<GCLoginDialog>("GCLoginDialog").Initalize();
	}

	public void SetTutorialDialog(string[] texts)
	{
		MakeDialog<TutorialDialog>("TutorialDialog").Initalize(texts);
		// コイン回収の案内(Habitat)を閉じたらフードハウスの手順へ
		if (TutorialController.GetCurrentTutorialEvent() == TutorialController.EVENT_TUTORIAL_COIN && TutorialController.tutorialCount == 2) TutorialController.tutorialCount++;
	}

	/// <summary>
	/// レベルアップ：上がった日時を記録してダイアログを出す
	/// </summary>
	public void SetLevelUpDialog(int level)
	{
		// Level 5 writes levelUpTime[4].
		DApiReceiverData.playerData.levelUpTime[level - 1] = DinoDateTime.GetDinosaurPstTime();
		MakeDialog<LevelUpDialog>("LevelUpDialog").Initalize(level);
	}

	public void SetGiftDialog(GiftReceiveData gift)
	{
		MakeDialog<GiftDialog>("GiftDialog").Initialize(gift);
	}

	/// <summary>
	/// まだ持っていないこの時代の恐竜のヒント
	/// </summary>
	private void SetHintDialog()
	{
		// The first match in master order wins. Collection level 0 means not yet caught. If every
		// dinosaur of the era is owned, no dialog opens.
		foreach (MasterDinosaur md in DApiReceiverData.dinosaurMasters)
		{
			if (md.eraId == DApiReceiverData.playerData.nowEraId && DApiReceiverData.playerData.dinosaurCollections[md.id - 1] == 0)
			{
				MakeDialog<HintDialog>("HintDialog").Initalize(md.id);
				return;
			}
		}
	}
	#endregion
}
