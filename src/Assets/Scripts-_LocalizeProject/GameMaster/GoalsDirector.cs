/*
 * Counts goal progress and decides which goals are open. It uses the static goal-master array and
 * the player's goal array, both indexed by goal type and then by position, so entry i of a master
 * list pairs with entry i of the player list. Init aligns the player arrays with the masters;
 * until then, CheckGoal skips types whose player entries are missing. CheckGoal raises counts,
 * marks goals finished and increments rewardNumber. The release and failure checks combine parent
 * ids, level, era, per-goal timers kept in viewTime and event date ranges. The find helpers also
 * start timers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DinosaurLib;

/// <summary>
/// 目標の進捗を管理するクラスです。
/// 目標マスタ(DApiReceiverData.masterGoals)と、同じ並びのプレイヤー目標データ(playerData.playerGoals)を
/// 目標の種類(GOAL_TYPE)ごとの添字で対応させ、進捗数を数えて達成を判定します。
/// 
/// PlayerGoalInfo.finish … 0:未達成　2:達成(報酬未受取)　1:報酬受取済み
/// MasterGoal.attribute  … 0:全て対象　それ以外:CheckGoalに渡されたid(属性・マスタID等)が一致したときのみ数える
/// MasterGoal.parentId   … 正の値:その目標の達成で解放　負の値:その目標(-id)の失敗で解放
/// </summary>
public static class GoalsDirector
{
	#region 目標の種類
	/// <summary>
	/// 目標の種類 (目標マスタの添字・MasterGoal.typeと一致)
	/// 75, 76, 78 は進捗を数えない表示用の種類のため使わない
	/// </summary>
	public enum GOAL_TYPE
	{
		NUM_BUILD_HABITAT = 1,
		NUM_BUILD_A_SPECIFIC_HABITAT,
		NUM_BUILD_FOOD_HOUSE,
		NUM_BUILD_LAB,
		NUM_BUILD_EXPLORE_CAMP,
		NUM_BUILD_COINPOT,
		NUM_BUILD_SUMMONER,
		NUM_BUY_JEWEL_MINE,
		NUM_BUY_DECORATION,
		NUM_BUY_EGG_ATTRIBUTE,
		NUM_BUY_EGG_INDIVIDUAL,
		NUM_BUY_HINT,
		NUM_HATCH_NEW_EGG,
		NUM_HATCH_EGG_ATTRIBUTE,
		NUM_HATCH_A_SPECIFIC_EGG,
		HATCH_TWO_DINOSAURS_ATTRIBUTE,
		HATCH_TWO_DINOSAURS_INDIVIDUAL,
		NUM_PLACE_DINOSAUR_ATTRIBUTE,
		NUM_PLACE_A_SPECIFIC_DINOSAUR,
		NUM_SELL_DINOSAUR_ATTRIBUTE,
		NUM_SELL_DINOSAUR_INDIVIDUAL,
		NUM_FEED_DINOSAUR_ATTRIBUTE,
		NUM_LV10_DINOSUAR,
		NUM_OVER_LV4_SPECIFIC_DINOSUAR,
		NUM_CHANGE_NAME,
		COLLECT_ALL_ATTRIBUTE_DINOSAUR,
		COLLECT_DIFFERENT_DINOSAUR_A_HABITAT,
		FILL_A_HABITAT_WITH_SAME_DINOSAURS_HABITAT,
		FILL_A_HABITAT_WITH_SAME_DINOSAURS_INDIVIDUAL,
		NUM_HABITAT_COLLECT,
		NUM_COLLECT_FULL_COIN_FROM_HABITAT,
		COLLECT_JUST_COIN_FROM_HABITAT,
		NUM_COLLECT_COIN_FROM_ATTRIBUTE_HABITAT,
		NUM_COINPOT_COLLECT,
		COLLECT_JUST_COIN_FROM_COINPOT,
		NUM_MAKE_FOOD,
		NUM_UNLOCK_FOOD,
		NUM_RESEARCH_SLOT_EQUAL,
		NUM_JACKPOT,
		NUM_DESTROY_OBSTACLE,
		NUM_EXPAND,
		NUM_EXPAND_SPECIAL,
		NEST_UPGRADE,
		STORAGE_LEVEL,
		NUM_SPEEDUP,
		NUM_EXPLORE_ATTRIBUTE,
		NUM_EXPLORE_INDIVIDUAL,
		NUM_EXPLORE_REWARD_AWESOME,
		CHECK_A_EXPLORE_IN_AN_HOUR,
		NUM_SUMMON,
		NUM_TOTAL_PLAYTIME,
		NUM_PLAYTIME_CONTINUTY,
		RECEIVE_A_GIFT_FROM_FRIEND,
		SEND_A_GIFT_FOR_FRIEND,
		NUM_BREED,
		NUM_BREED2,
		NUM_BREED3,
		NUM_BREED4,
		NUM_BREED5,
		NUM_BREED6,
		NUM_BREED7,
		NUM_BREED8,
		NUM_BREED9,
		NUM_BREED10,
		NUM_BREED11,
		NUM_JEWEL_SLOT,
		NUM_JEWEL_SLOT2,
		NUM_JEWEL_SLOT3,
		NUM_JEWEL_SLOT4,
		NUM_JEWEL_SLOT5,
		NUM_JEWEL_SLOT6,
		NUM_JEWEL_SLOT7,
		NUM_JEWEL_SLOT8,
		NUM_JEWEL_SLOT9,
		/// <summary>
		/// The explicit 77 and 79 skip 75, 76 and 78 (NUM_JEWEL_SLOT9 is 74), which keeps the
		/// display-only types out of this enum.
		/// </summary>
		NUM_JEWEL_SLOT10 = 77,
		NUM_JEWEL_SLOT11 = 79,
	}
	#endregion

	#region 変数
	/// <summary>
	/// 達成して報酬を受け取っていない目標の数
	/// </summary>
	public static int rewardNumber;
	#endregion

	#region 初期化
	/// <summary>
	/// プレイヤー目標データを目標マスタの並びに揃え、解放済みの期間限定目標の開始時刻を記録します。
	/// </summary>
	public static void Init()
	{
		MasterGoalJsonFormat[] masters = DApiReceiverData.masterGoals;
		PlayerData p = DApiReceiverData.playerData;
		if (masters == null || p == null) return;

		// The player array only grows. With 40 saved entries and 80 masters, a new 80-slot array
		// gets the first 40 copied, and the loop fills the rest.
		if (p.playerGoals == null || p.playerGoals.Length < masters.Length) {
			PlayerGoalJsonFormat[] goals = new PlayerGoalJsonFormat[masters.Length];
			if (p.playerGoals != null) Array.Copy(p.playerGoals, goals, p.playerGoals.Length);
			p.playerGoals = goals;
		}
		for (int i = 0; i < masters.Length; i++) {
			if (masters[i] == null) continue;
			if (p.playerGoals[i] == null) {
				p.playerGoals[i] = new PlayerGoalJsonFormat();
				p.playerGoals[i].Type = masters[i].Type;
			}
			int num = (masters[i].items == null) ? 0 : masters[i].items.Length;
			PlayerGoalInfo[] items = p.playerGoals[i].items;
			if (items == null || items.Length < num) {
				// Array.Resize also creates the array when items is null. Existing progress keeps
				// its index, so the pairing depends on the master list keeping its order.
				Array.Resize(ref items, num);
				p.playerGoals[i].items = items;
			}
			for (int j = 0; j < num; j++) {
				if (masters[i].items[j] == null) continue;
				if (items[j] == null) {
					items[j] = new PlayerGoalInfo();
					items[j].id = masters[i].items[j].id;
				}
				// Runs for every goal, so an open limited-time goal with no start time gets one at
				// initialization.
				StartLimitedTime(masters[i].items[j], items[j]);
			}
		}
	}

	/// <summary>
	/// 達成して報酬を受け取っていない目標の数を数え直します。
	/// </summary>
	public static void SetRewardNumber()
	{
		// Recounts every goal with finish 2 from scratch, replacing the running total that
		// CheckGoal keeps.
		rewardNumber = 0;
		ForEachGoal(delegate(MasterGoal mg, PlayerGoalInfo pg) {
			if (pg.finish == 2) rewardNumber++;
		});
	}
	#endregion

	#region 進捗
	/// <summary>
	/// 目標の進捗を数えます。
	/// </summary>
	/// <param name="type">目標の種類</param>
	/// <param name="id">属性・マスタIDなど、目標の対象を絞る値 (目標側のattributeが0なら何でも対象)</param>
	/// <param name="count">加算する数 (「～ちょうど」「レベル」などの目標では到達した値)</param>
	public static void CheckGoal(GOAL_TYPE type, int id = 0, long count = 1)
	{
		MasterGoal[] masters = GetMasterGoals((int)type);
		PlayerGoalInfo[] goals = GetPlayerGoals((int)type);
		if (masters == null || goals == null) return;

		// この回の達成で解放される目標は数えないよう、先に対象を決める
		List<int> targets = new List<int>();
		// Only unfinished goals qualify. Attribute 0 accepts any id, while attribute 3 counts only
		// when id is 3; IsActiveGoal then checks era, level, release and deadlines.
		for (int i = 0; i < masters.Length && i < goals.Length; i++) {
			MasterGoal mg = masters[i];
			PlayerGoalInfo pg = goals[i];
			if (mg == null || pg == null || pg.finish != 0) continue;
			if (mg.attribute != 0 && mg.attribute != id) continue;
			if (IsActiveGoal(mg)) targets.Add(i);
		}

		bool boCounter = CountIsAchievedNumber((int)type);
		bool boAchieved = false;
		foreach (int i in targets) {
			MasterGoal mg = masters[i];
			PlayerGoalInfo pg = goals[i];
			// For cumulative types, 3 plus 1 gives 4. Otherwise the best value wins: a stored 3
			// with a reported 2 stays 3, and a reported 5 becomes 5.
			pg.count = boCounter ? pg.count + count : Math.Max(pg.count, count);
			// Reaching mg.count sets finish to 2 and adds one to rewardNumber; targets holds only
			// finish-0 goals, so each goal is counted once.
			if (pg.count >= mg.count) {
				pg.finish = 2;
				rewardNumber++;
				boAchieved = true;
			}
		}
		// Called at most once per call, however many goals were achieved.
		if (boAchieved) ExclamationAppear();
	}

	/// <summary>
	/// 進捗数が積み上げ式(「～を何回」)の目標の種類かどうか。
	/// それ以外(「一度に～」「レベル～」「連続～」)は到達した値で判定します。
	/// </summary>
	public static bool CountIsAchievedNumber(int goalType)
	{
		switch ((GOAL_TYPE)goalType) {
		case GOAL_TYPE.COLLECT_JUST_COIN_FROM_HABITAT:
		case GOAL_TYPE.COLLECT_JUST_COIN_FROM_COINPOT:
		case GOAL_TYPE.STORAGE_LEVEL:
		case GOAL_TYPE.CHECK_A_EXPLORE_IN_AN_HOUR:
		case GOAL_TYPE.NUM_PLAYTIME_CONTINUTY:
			return false;
		default:
			// Besides the five value-reaching types, any number not in GOAL_TYPE, such as 75 or
			// 100, also returns false.
			return Enum.IsDefined(typeof(GOAL_TYPE), goalType);
		}
	}
	#endregion

	#region 解放
	/// <summary>
	/// 親目標の条件を満たして解放されているか (親が無ければ解放済み)
	/// </summary>
	public static bool CheckReleaseGoal(int[] releaseGoalIds)
	{
		if (releaseGoalIds == null) return true;
		foreach (int parentId in releaseGoalIds) {
			if (parentId == 0) continue;
			MasterGoal mg;
			PlayerGoalInfo pg;
			if (!FindGoal(Math.Abs(parentId), out mg, out pg)) continue;
			// An id of 0 is ignored, and an unknown id does not block. A positive parent blocks
			// while it is unfinished; a negative one blocks while CheckFailGoal still reports it
			// as not failed. So {12, -30} opens only once goal 12 is finished and goal 30 has
			// expired unfinished.
			if (parentId > 0 ? pg.finish == 0 : CheckFailGoal(mg)) return false;
		}
		return true;
	}

	/// <summary>
	/// 期限切れで失敗していないか (失敗していなければtrue)
	/// </summary>
	public static bool CheckFailGoal(MasterGoal goal)
	{
		PlayerGoalInfo pg = GetPlayerGoal(goal);
		// A finished goal is never failed; an unfinished one fails when its own timer has run out
		// or its event end has passed.
		if (pg != null && pg.finish != 0) return true;
		if (CheckLimitedGoal(goal) && !LimitedTimeAppear(goal)) return false;
		if (CheckEventLimitedGoal(goal) && DinoDateTime.GetDinosaurPstTime() >= goal.termGoalEndDate) return false;
		return true;
	}

	/// <summary>
	/// レベルが上がって新しく出てくる目標
	/// </summary>
	public static List<MasterGoal> GetNewLevelGoal(int playerLv)
	{
		return FindGoals(delegate(MasterGoal mg, PlayerGoalInfo pg) {
			// Matches the exact level only, so goals below the current level are not returned
			// again.
			return mg.level == playerLv && CheckReleaseGoal(mg.parentId);
		});
	}

	/// <summary>
	/// 目標goalIdの達成で新しく解放された目標
	/// </summary>
	public static List<MasterGoal> GetNewReleaseGoal(int goalId)
	{
		return FindGoals(delegate(MasterGoal mg, PlayerGoalInfo pg) {
			return mg.parentId != null && Array.IndexOf(mg.parentId, goalId) >= 0 && CheckReleaseGoal(mg.parentId);
		});
	}

	/// <summary>
	/// 目標goalIdの失敗(期限切れ)で新しく解放された目標
	/// </summary>
	public static List<MasterGoal> FailReleaseGoalList(int goalId)
	{
		return FindGoals(delegate(MasterGoal mg, PlayerGoalInfo pg) {
			return mg.parentId != null && Array.IndexOf(mg.parentId, -goalId) >= 0 && CheckReleaseGoal(mg.parentId);
		});
	}

	/// <summary>
	/// 目標IDから目標マスタを探します。
	/// </summary>
	public static MasterGoal GetMasterGoalFromId(int goalId)
	{
		MasterGoal mg;
		PlayerGoalInfo pg;
		return FindGoal(goalId, out mg, out pg) ? mg : null;
	}

	/// <summary>
	/// 新しい目標・達成した目標を目標ボタンの「！」で知らせます。
	/// </summary>
	public static void ExclamationAppear()
	{
		MainGUI mainGUI = MainGUI.GetMainGUI();
		if (mainGUI != null) mainGUI.CheckGoalsExclamation();
	}
	#endregion

	#region 期間限定
	/// <summary>
	/// 出現してから制限時間のある目標か
	/// </summary>
	public static bool CheckLimitedGoal(MasterGoal goal)
	{
		return goal.limitGoal != 0 && goal.limitGoalTime > 0;
	}

	/// <summary>
	/// 制限時間のある目標がまだ時間内か
	/// </summary>
	public static bool LimitedTimeAppear(MasterGoal goal)
	{
		return GetGoalRemainingTime(goal).TotalSeconds > 0.0d;
	}

	/// <summary>
	/// 制限時間の残り (出現した時刻から数える)
	/// </summary>
	public static TimeSpan GetGoalRemainingTime(MasterGoal goal)
	{
		PlayerGoalInfo pg = GetPlayerGoal(goal);
		TimeSpan limit = TimeSpan.FromSeconds(goal.limitGoalTime);
		// A viewTime with a binary form of 0 means the timer never started, so the full limit is
		// returned. Example: limitGoalTime 3600, first seen 20 minutes ago, leaves 40 minutes;
		// after an hour the span is negative.
		if (pg == null || pg.viewTime.ToBinary() == 0) return limit;
		return limit - (DinoDateTime.GetDinosaurPstTime() - pg.viewTime);
	}

	/// <summary>
	/// 開催期間の決まったイベント目標か
	/// </summary>
	public static bool CheckEventLimitedGoal(MasterGoal goal)
	{
		// Equal begin and end dates, including both unset, mean the goal is not an event.
		return goal.termGoalEndDate > goal.termGoalBeginDate;
	}

	/// <summary>
	/// イベント目標の開催期間中か
	/// </summary>
	public static bool EventLimitedTimeAppear(MasterGoal goal)
	{
		DateTime now = DinoDateTime.GetDinosaurPstTime();
		// Begin is inclusive and end is exclusive, matching CheckFailGoal, which fails the goal at
		// exactly the end time.
		return goal.termGoalBeginDate <= now && now < goal.termGoalEndDate;
	}

	/// <summary>
	/// イベント目標の終了までの残り時間
	/// </summary>
	public static TimeSpan GetEventGoalRemainingTime(MasterGoal goal)
	{
		return goal.termGoalEndDate - DinoDateTime.GetDinosaurPstTime();
	}
	#endregion

	#region 内部処理
	private delegate void GoalAction(MasterGoal mg, PlayerGoalInfo pg);
	private delegate bool GoalFilter(MasterGoal mg, PlayerGoalInfo pg);

	private static MasterGoal[] GetMasterGoals(int type)
	{
		MasterGoalJsonFormat[] masters = DApiReceiverData.masterGoals;
		// The type number is used directly as the array index.
		if (masters == null || type < 0 || type >= masters.Length || masters[type] == null) return null;
		return masters[type].items;
	}

	private static PlayerGoalInfo[] GetPlayerGoals(int type)
	{
		PlayerData p = DApiReceiverData.playerData;
		if (p == null || p.playerGoals == null || type < 0 || type >= p.playerGoals.Length || p.playerGoals[type] == null) return null;
		return p.playerGoals[type].items;
	}

	private static void ForEachGoal(GoalAction action)
	{
		if (DApiReceiverData.masterGoals == null) return;
		for (int i = 0; i < DApiReceiverData.masterGoals.Length; i++) {
			MasterGoal[] masters = GetMasterGoals(i);
			PlayerGoalInfo[] goals = GetPlayerGoals(i);
			if (masters == null || goals == null) continue;
			for (int j = 0; j < masters.Length && j < goals.Length; j++) {
				if (masters[j] != null && goals[j] != null) action(masters[j], goals[j]);
			}
		}
	}

	private static List<MasterGoal> FindGoals(GoalFilter filter)
	{
		List<MasterGoal> l = new List<MasterGoal>();
		ForEachGoal(delegate(MasterGoal mg, PlayerGoalInfo pg) {
			if (pg.finish == 0 && filter(mg, pg)) {
				// Each goal returned is also passed to StartLimitedTime, so just asking for new
				// goals starts their timers.
				StartLimitedTime(mg, pg);
				l.Add(mg);
			}
		});
		return l;
	}

	private static bool FindGoal(int goalId, out MasterGoal master, out PlayerGoalInfo player)
	{
		MasterGoal m = null;
		PlayerGoalInfo p = null;
		ForEachGoal(delegate(MasterGoal mg, PlayerGoalInfo pg) {
			// Scans every type and keeps the first goal with the id; later duplicates are ignored.
			if (m == null && mg.id == goalId) { m = mg; p = pg; }
		});
		master = m;
		player = p;
		return m != null;
	}

	private static PlayerGoalInfo GetPlayerGoal(MasterGoal goal)
	{
		MasterGoal[] masters = GetMasterGoals(goal.type);
		PlayerGoalInfo[] goals = GetPlayerGoals(goal.type);
		if (masters != null && goals != null) {
			// First looks up the goal's position within its own type; if that fails, it searches
			// by id across all types.
			int i = Array.IndexOf(masters, goal);
			if (i >= 0 && i < goals.Length) return goals[i];
		}
		MasterGoal mg;
		PlayerGoalInfo pg;
		return FindGoal(goal.id, out mg, out pg) ? pg : null;
	}

	/// <summary>
	/// 解放された制限時間付き目標の開始時刻を記録する
	/// </summary>
	private static void StartLimitedTime(MasterGoal mg, PlayerGoalInfo pg)
	{
		// Sets viewTime once, and only for an unfinished limited goal whose level and parents
		// allow it; an unreleased goal keeps an unstarted timer.
		if (CheckLimitedGoal(mg) && pg.finish == 0 && pg.viewTime.ToBinary() == 0
			&& CalcPlayerLv.CalcLv() >= mg.level && CheckReleaseGoal(mg.parentId)) {
			pg.viewTime = DinoDateTime.GetDinosaurPstTime();
		}
	}

	/// <summary>
	/// 進捗を数えてよい目標か (この時代・レベル・解放・期限)
	/// </summary>
	private static bool IsActiveGoal(MasterGoal mg)
	{
		// eraId 0 means any era. This needs a loaded playerData; CheckGoal reaches here only after
		// GetPlayerGoals has found it.
		if (mg.eraId != 0 && mg.eraId != DApiReceiverData.playerData.nowEraId) return false;
		if (CalcPlayerLv.CalcLv() < mg.level) return false;
		if (!CheckReleaseGoal(mg.parentId) || !CheckFailGoal(mg)) return false;
		if (CheckEventLimitedGoal(mg) && !EventLimitedTimeAppear(mg)) return false;
		return true;
	}
	#endregion
}
