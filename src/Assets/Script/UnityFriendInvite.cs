/*
 * Records invite requests in static fields without opening any device screen; each Show method
 * overwrites lastOpened.
 */
using UnityEngine;

/// <summary>
/// 友達招待(SMS・メール)の端末機能との橋渡しクラスです。
/// 端末の機能はここには無いため、開こうとした画面を記録するだけです。
/// </summary>
public static class UnityFriendInvite
{
	/// <summary>招待の準備ができているか</summary>
	public static bool boInitialized;
	/// <summary>最後に開こうとした招待画面</summary>
	public static string lastOpened;

	public static void InitFriendInvite() { boInitialized = true; }

	public static void ShowSMS() { lastOpened = "SMS"; }

	public static void ShowEmail() { lastOpened = "Email"; }
}
