/*
 * Tracks achievement progress and records, in static fields, what would go to the platform,
 * without calling any platform API. CheckAchievement finds the master and player entries by
 * goal-type index and updates the player's current and best counts. It then adds the achievement
 * id of each newly reached step to reportedAchievements and advances item.no, so each step is
 * reported once. The other methods only write reportedScore, friendsJson or lastOpenedPage.
 */
using UnityEngine;
using System.Collections.Generic;
using DinosaurLib;

/// <summary>
/// Game Center (Google Play) の実績・リーダーボードとの橋渡しクラスです。
/// 実績の進捗は目標と同じ種類(GoalsDirector.GOAL_TYPE)で、実績マスタ(masterAchievements)と
/// 同じ並びのプレイヤー実績データ(playerData.playerAchievements)に数えます。
/// masterAchievements[種類].attributes[id].items … 段階ごとの実績IDと必要数 (attributesが1つなら全てのidが対象)
/// playerAchievements[種類].attributes[id].item   … nowCount:現在値 maxCount:最高値 no:報告済みの段階数
/// 端末のプラットフォームはここには無いため、報告した内容を記録するだけです。
/// </summary>
public static class UnityGameCenter
{
	#region 定義
	/// <summary>
	/// 開くGame Centerのページ
	/// </summary>
	public enum OPEN_PAGE
	{
		ACCOUNT,
		FRIENDS,
		GAME,
	}
	#endregion

	#region 変数
	/// <summary>プラットフォームに報告した実績ID</summary>
	public static readonly List<string> reportedAchievements = new List<string>();
	/// <summary>最後に報告したスコア(総経験値)</summary>
	public static long reportedScore;
	/// <summary>Game Centerの友達一覧(JSON)</summary>
	public static string friendsJson;
	/// <summary>最後に開こうとした画面</summary>
	public static string lastOpenedPage;
	#endregion

	#region 実績
	/// <summary>
	/// 実績の進捗を数え、必要数に届いた段階をプラットフォームに報告します。
	/// </summary>
	public static void CheckAchievement(GoalsDirector.GOAL_TYPE type, int id, long count = 1)
	{
		MasterAchievementJsonFormat[] masters = DApiReceiverData.masterAchievements;
		PlayerData p = DApiReceiverData.playerData;
		int t = (int)type;
		if (masters == null || p == null || p.playerAchievements == null) return;
		if (t >= masters.Length || t >= p.playerAchievements.Length || masters[t] == null || p.playerAchievements[t] == null) return;

		MasterAchievementAttribute[] mAttrs = masters[t].attributes;
		AchievementAttribute[] pAttrs = p.playerAchievements[t].attributes;
		if (mAttrs == null || pAttrs == null) return;
		// With a single master attribute, every id maps to index 0. Otherwise id is the index, so
		// id 2 uses attributes[2], and an out-of-range id returns without counting.
		int a = (mAttrs.Length == 1) ? 0 : id;
		if (a < 0 || a >= mAttrs.Length || a >= pAttrs.Length || mAttrs[a] == null || mAttrs[a].items == null || pAttrs[a] == null) return;

		AchievementItem item = pAttrs[a].item;
		if (item == null) pAttrs[a].item = item = new AchievementItem();
		// Cumulative goal types add count; the others replace the value, so nowCount can drop
		// while maxCount keeps the best value.
		item.nowCount = GoalsDirector.CountIsAchievedNumber(t) ? item.nowCount + count : count;
		if (item.maxCount < item.nowCount) item.maxCount = item.nowCount;

		MasterAchievementItem[] steps = mAttrs[a].items;
		// Example: with step counts 10, 50 and 100, no at 0 and maxCount 60, steps 0 and 1 are
		// reported and no ends at 2. A null step stops the loop.
		while (item.no < steps.Length && steps[item.no] != null && steps[item.no].count <= item.maxCount) {
			reportedAchievements.Add(steps[item.no].achievementId);
			item.no++;
		}
	}

	/// <summary>
	/// 実績画面を開く
	/// </summary>
	public static void ShowAchievement() { lastOpenedPage = "Achievement"; }
	#endregion

	#region スコア・友達
	/// <summary>
	/// 総経験値をリーダーボードに報告します。
	/// </summary>
	public static void ReportScore()
	{
		if (DApiReceiverData.playerData != null) reportedScore = DApiReceiverData.playerData.totalExp;
	}

	/// <summary>
	/// リーダーボードを開く
	/// </summary>
	public static void ShowLeaderBoard() { lastOpenedPage = "LeaderBoard"; }

	/// <summary>
	/// Game Centerの友達一覧を初期化します (ここには友達がいないので空)
	/// </summary>
	public static void InitFriendsJson() { friendsJson = "[]"; }

	/// <summary>
	/// Game Centerの友達を招待する
	/// </summary>
	public static void ShowInviteFriends(string message) { lastOpenedPage = "InviteFriends:" + message; }

	/// <summary>
	/// チャレンジ機能が使えるか (Game Centerの無い端末では使えない)
	/// </summary>
	public static bool UnityCheckChallengeSupport() { return false; }

	/// <summary>
	/// 友達全員にチャレンジを送る
	/// </summary>
	public static void SendChallengeAllFriends() { lastOpenedPage = "Challenge"; }

	/// <summary>
	/// Game Centerの画面を開く
	/// </summary>
	public static void OpenGameCenterPage(OPEN_PAGE page) { lastOpenedPage = page.ToString(); }
	#endregion
}
