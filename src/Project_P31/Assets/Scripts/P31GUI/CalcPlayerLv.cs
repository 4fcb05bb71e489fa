/*
 * Turns total experience into a player level. It takes the highest table level whose required
 * total has been reached, with a minimum of 1. With no player data, experience counts as 0.
 */
using UnityEngine;
using DinosaurLib;

/// <summary>
/// プレイヤーレベルを総経験値から算出するクラスです。
/// レベルアップ必要経験値マスタ(masterPlayerLvUpTotalExpeLists)の各行は、そのレベルに必要な総経験値を持ちます。
/// </summary>
public static class CalcPlayerLv
{
	/// <summary>
	/// 自分のプレイヤーレベル
	/// </summary>
	public static int CalcLv()
	{
		return CalcLv((DApiReceiverData.playerData != null) ? DApiReceiverData.playerData.totalExp : 0);
	}

	/// <summary>
	/// 総経験値からプレイヤーレベルを求める (最低1、マスタの最大レベルまで)
	/// </summary>
	public static int CalcLv(int exp)
	{
		int nLv = 1;
		MasterPlayerLvUpTotalExp[] table = DApiReceiverData.masterPlayerLvUpTotalExpeLists;
		if (table == null) return nLv;
		foreach (MasterPlayerLvUpTotalExp row in table) {
			// Keeping the maximum makes row order irrelevant. For example, rows (2, 100) and (3,
			// 250) give level 2 for 249 exp and level 3 for 250.
			if (row != null && row.nesExp <= exp && row.level > nLv) nLv = row.level;
		}
		return nLv;
	}
}
