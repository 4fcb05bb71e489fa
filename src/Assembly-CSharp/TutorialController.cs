/*
 * Keeps the first-play tutorial's current event ID in one static field, which starts as
 * EVENT_TUTORIAL_END, so nothing counts as in tutorial until an Init runs. Init() reads the saved
 * ID from the player data. Init(startEvent) and SetNextTutorialEvent set the ID, write it back to
 * the player data when present, and reset the per-event step counter. The era checks combine the
 * finished state with the player's era data. The nested classes and the enum group event IDs by
 * screen, and several names share one value.
 */
using UnityEngine;
using DinosaurLib;

/// <summary>
/// 初回プレイのチュートリアル進行管理クラス
/// 進行はイベントIDの並びで、現在のIDはプレイヤーデータ(tutorialClearId)に保存される。
/// 
/// 本編(新規プレイヤー)の流れ:
///  0 → 30(ハビタット購入・配置) → 31(建設完了) → 32(卵購入) → 4(孵化・配置) → 5 → 6(名前付け) → 21(詳細を閉じる)
///  → 33(コイン回収) → 7(フードハウス購入・配置) → 8(フード生産) → 10(完了) → 11(収穫) → 12(餌やり) → 22(詳細を閉じる)
///  → 23(お邪魔物選択) → 24(撤去中) → 25(撤去) → 26 → 27(目標) → 14(領域拡張) → 15 → 28 → 29 → 16(新時代)
///  → 17 → 18(時代選択) → 34(図鑑) → 19 → 20(終了)
/// 1, 2, 3, 9, 13 は旧版の流れ(卵購入 → ハビタット → 建設完了 → … → 巣のアップグレード → 27)のID。
/// </summary>
public static class TutorialController
{
	#region イベントID
	/// <summary>
	/// The numbers do not follow play order: 30, 31 and 32 come before 4. A numeric comparison
	/// therefore says nothing about how far the player has got.
	/// </summary>
	public const int EVENT_TUTORIAL_INTRO					= 0;
	public const int EVENT_TUTORIAL_STARTER_EGG				= 1;
	public const int EVENT_TUTORIAL_FINISH_HABITAT			= 3;
	public const int EVENT_TUTORIAL_CONVERT_EGG				= 4;
	public const int EVENT_TUTORIAL_AFTER_CONVERT_EGG		= 5;
	public const int EVENT_TUTORIAL_NEST					= 6;
	public const int EVENT_TUTORIAL_AFTER_COIN				= 7;
	public const int EVENT_TUTORIAL_KIDS					= 8;
	public const int EVENT_TUTORIAL_AFTER_KIDS				= 9;
	public const int EVENT_TUTORIAL_HABITAT					= 10;
	public const int EVENT_TUTORIAL_AFTER_HABITAT			= 11;
	public const int EVENT_TUTORIAL_FEED					= 12;
	public const int EVENT_TUTORIAL_UPGRADE_NEST			= 13;
	public const int EVENT_TUTORIAL_AFTER_GOAL				= 18;
	public const int EVENT_TUTORIAL_METEO_INTRO				= 19;
	/// <summary>チュートリアル終了</summary>
	public const int EVENT_TUTORIAL_END						= 20;
	public const int EVENT_TUTORIAL_AFTER_NEST				= 21;
	public const int EVENT_TUTORIAL_AFTER_FEED				= 22;
	public const int EVENT_TUTORIAL_NEST_OBSTACLE			= 23;
	public const int EVENT_TUTORIAL_AFTER_NEST_OBSTACLE		= 24;
	public const int EVENT_TUTORIAL_AFTER_OBSTACLE			= 25;
	public const int EVENT_TUTORIAL_OBSTACLE_GOAL			= 26;
	public const int EVENT_TUTORIAL_EXPLORE					= 27;
	public const int EVENT_TUTORIAL_AFTER_COLLECTION		= 30;
	public const int EVENT_TUTORIAL_AFTER_STARTER_EGG		= 31;
	public const int EVENT_TUTORIAL_COIN					= 33;
	public const int EVENT_TUTORIAL_COLLECTION				= 34;
	/// <summary>
	/// Shares 34 with EVENT_TUTORIAL_COLLECTION, so either name matches the same current event.
	/// </summary>
	public const int EVENT_TUTORIAL_COLLECTION_DIALOG		= 34;
	// 本編の流れでは通らない旧版のID
	public const int EVENT_TUTORIAL_START					= 40;
	public const int EVENT_TUTORIAL_AFTER_FINISH_HABITAT	= 41;

	/// <summary>恐竜詳細ダイアログ用のID</summary>
	public const int ID_OF_OPEN_DINOSAUR_DETAIL				= 6;
	public const int ID_OF_FEED								= 12;
	public const int ID_OF_CLOSE_KEYBOARD					= 21;
	public const int ID_OF_CLOSE_BUTTON_OF_DETAIL			= 22;

	/// <summary>
	/// 建物・図鑑のチュートリアルイベント
	/// </summary>
	public static class TutorialEvent
	{
		/// <summary>
		/// Inside TutorialController, this nested class hides the top-level TutorialEvent, so an
		/// unqualified TutorialEvent there means these constants.
		/// </summary>
		public const int EVENT_BUILD_HABITAT				= 3;
		public const int EVENT_PLACE_DINOSAUR				= 4;
		public const int EVENT_6_5_A						= 6;
		public const int EVENT_COLLECT_COINS				= 9;
		public const int EVENT_BUY_FOOD						= 12;
		public const int EVENT_UPGRADE_NEST					= 13;
		public const int VER3_2_2_EVENT_6					= 31;
		public const int VER3_2_2_EVENT_7					= 32;
		public const int VER3_2_2_EVENT_COLLECT_COIN		= 33;
		public const int EVENT_DINOSAUR_COLLECTION			= 34;
		// 本編の流れでは通らない旧版のID
		public const int EVENT_USE_EVOLSTONE				= 43;
		public const int EVENT_CREATE_OVER_BATTLE			= 44;
		public const int EVENT_ANIMATION_INSTRUCTION		= 45;
	}

	/// <summary>
	/// 図鑑詳細のチュートリアルイベント
	/// </summary>
	public static class TUTORIAL_EVENT
	{
		public const int NO1_EVENT_POPUP_COLLECTION_DETAIL	= 30;
		public const int NO5_EVENT_DINOSAUR_COLLECTION		= 34;
	}

	/// <summary>
	/// フードハウスのチュートリアルイベント
	/// </summary>
	public enum EVENT_TYPE
	{
		/// <summary>
		/// The enum values are the event IDs themselves, so (int)TUTORIAL_FOODHOUSE is 8 and
		/// compares directly with GetCurrentTutorialEvent.
		/// </summary>
		TUTORIAL_FOODHOUSE		= 8,
		TUTORIAL_FOOD_FINISH	= 10,
	}
	#endregion

	#region 変数
	/// <summary>現在のイベント内での手順カウント (イベントが進むと0に戻る)</summary>
	public static int tutorialCount;

	/// <summary>
	/// Starts as END, so InTutorialNow is false before any Init.
	/// </summary>
	private static int nCurrentEvent = EVENT_TUTORIAL_END;
	#endregion

	#region 初期化
	/// <summary>
	/// プレイヤーデータに保存された進行から再開する
	/// </summary>
	public static void Init()
	{
		// Missing player data also counts as finished; tutorialCount restarts at 0 either way.
		nCurrentEvent = (DApiReceiverData.playerData != null) ? DApiReceiverData.playerData.tutorialClearId : EVENT_TUTORIAL_END;
		tutorialCount = 0;
	}

	/// <summary>
	/// 指定のイベントからチュートリアルを始める (新規プレイヤーは0)
	/// </summary>
	public static void Init(int startEvent)
	{
		// Goes through SetNextTutorialEvent, so the start event is also saved to the player data
		// when it exists.
		SetNextTutorialEvent(startEvent);
	}
	#endregion

	#region 進行
	/// <summary>
	/// チュートリアル中かどうか
	/// </summary>
	public static bool InTutorialNow()
	{
		// Any ID other than 20 means the tutorial is running.
		return nCurrentEvent != EVENT_TUTORIAL_END;
	}

	/// <summary>
	/// 現在のイベントID
	/// </summary>
	public static int GetCurrentTutorialEvent()
	{
		return nCurrentEvent;
	}

	/// <summary>
	/// 次のイベントへ進め、プレイヤーデータに保存する
	/// </summary>
	public static void SetNextTutorialEvent(int nextEvent)
	{
		nCurrentEvent = nextEvent;
		tutorialCount = 0;
		if (DApiReceiverData.playerData != null) {
			// Without player data only the static field changes, and a later Init() falls back to
			// END.
			DApiReceiverData.playerData.tutorialClearId = nextEvent;
		}
	}

	/// <summary>
	/// 最初のチュートリアルを終えたか
	/// </summary>
	public static bool FinishFirstTutorial()
	{
		return !InTutorialNow();
	}

	/// <summary>
	/// ジュラ紀に到達してチュートリアルを終えたか
	/// </summary>
	public static bool FinishJurassicTutorial()
	{
		return FinishFirstTutorial() && ReachedEra(2);
	}

	/// <summary>
	/// 白亜紀に到達してチュートリアルを終えたか
	/// </summary>
	public static bool FinishCretaceousTutorial()
	{
		return FinishFirstTutorial() && ReachedEra(3);
	}

	private static bool ReachedEra(int eraId)
	{
		PlayerData p = DApiReceiverData.playerData;
		if (p == null) return false;
		if (p.nowEraId >= eraId) return true;
		// An era counts as reached when nowEraId is at least eraId, or when its time at index
		// eraId - 1 is set. For eraId 3, entry 2 is checked; a default DateTime gives ToBinary 0
		// and counts as not reached.
		return p.achieveEraTime != null && p.achieveEraTime.Length >= eraId && p.achieveEraTime[eraId - 1].ToBinary() != 0;
	}
	#endregion

	#region 文言
	/// <summary>
	/// モニカのチュートリアル文言 (ローカライズキー "TutorialWard_イベント_番号")
	/// </summary>
	public static string GetTutorialWard(int tutorialEvent, int index)
	{
		// The key is built from both numbers: event 4, index 2 gives "TutorialWard_4_2".
		// Localization.instance must already exist.
		return Localization.instance.Get(string.Format("TutorialWard_{0}_{1}", tutorialEvent, index));
	}
	#endregion
}

/// <summary>
/// ショップメニューと目標ダイアログのチュートリアルイベント
/// </summary>
public static class TutorialEvent
{
	/// <summary>
	/// SHOP_MENU_EXPANSIONS, TIME and GOAL all equal 14, so a check against any of them is true at
	/// the same event.
	/// </summary>
	public const int SHOP_MENU_EGGS				= 1;
	public const int SHOP_MENU_HABITEATS		= 2;
	public const int SHOP_MENU_FACTORY			= 7;
	public const int SHOP_MENU_EXPANSIONS		= 14;
	public const int TIME						= 14;
	public const int GOAL						= 14;
	public const int LAB_MENU_ALLFUNCTIONS		= 15;
	public const int SHOP_MENU_EXPANSIONS_3		= 16;
	public const int COMPLETE_GOAL_20			= 27;
	public const int SHOP_MENU_EXPANSIONS_2		= 28;
	public const int LAB_MENU_EXPANSIONS_3		= 29;
	public const int SHOP_MENU_HABITEATS_2		= 30;
	public const int SHOP_MENU_EGGS_2			= 32;
	// 本編の流れでは通らない旧版のID
	public const int SECOND_GOAL				= 35;
	public const int COMPLETE_GOAL_10			= 36;
	public const int COMPLETE_GOAL_30			= 37;
}
