/*
 * Formats a number of seconds as its two largest time units for countdown labels.
 */
using UnityEngine;
using System;

/// <summary>
/// 残り時間・所要時間の表示文字列を作るクラスです。
/// </summary>
public static class CalcDateTime
{
	/// <summary>
	/// 秒数を「1d 2h」「3h 5m」「5m 30s」「30s」の形にします (大きい方の2単位、0の単位は省く)
	/// </summary>
	public static string IntToString(int seconds)
	{
		// Negative input is clamped to 0, which gives "0s".
		TimeSpan t = TimeSpan.FromSeconds(Math.Max(seconds, 0));
		// Only the two largest units are shown. For example, 90061 s is 1 day 1 h 1 m 1 s and
		// shows "1d 1h". 86460 s shows "1d", because the zero hours are dropped and the minutes
		// are never reached.
		if (t.Days > 0) return Join(t.Days + "d", t.Hours, "h");
		if (t.Hours > 0) return Join(t.Hours + "h", t.Minutes, "m");
		if (t.Minutes > 0) return Join(t.Minutes + "m", t.Seconds, "s");
		return t.Seconds + "s";
	}

	private static string Join(string first, int second, string unit)
	{
		return (second > 0) ? first + " " + second + unit : first;
	}
}
