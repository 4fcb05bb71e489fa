// Stand-in for the game's native iOS device bridge (IosBinding, an Objective-C plug-in).
// Plain: it records notifications; the Facebook access token is the sign-in stand-in's session.
using System.Collections.Generic;

public static class IosBinding
{
	/// <summary>Scheduled local notifications (key → message and seconds).</summary>
	public static readonly Dictionary<string, KeyValuePair<string, int>> localNotifications = new Dictionary<string, KeyValuePair<string, int>>();

	/// <summary>Whether the Facebook access token is valid.</summary>
	public static bool CheckValidAccessToken() { return FacebookAndroid.isSessionValid(); }

	public static void UnitySetLocalNotification(string message, int seconds, string key)
	{
		localNotifications[key] = new KeyValuePair<string, int>(message, seconds);
	}

	public static void UnityCancelLocalNotification(string key) { localNotifications.Remove(key); }
}
