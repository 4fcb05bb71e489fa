// Stand-in for the game's native Android device bridge (AndroidBinding, a Java plug-in reached through JNI).
// Plain: it only records what it was asked to do.
using System.Collections.Generic;

public static class AndroidBinding
{
	/// <summary>Scheduled local notifications (key → message and seconds).</summary>
	public static readonly Dictionary<string, KeyValuePair<string, int>> localNotifications = new Dictionary<string, KeyValuePair<string, int>>();
	/// <summary>Kind of GCM registration URL set.</summary>
	public static int registUrlKind;
	/// <summary>How many times GCM registration was asked for.</summary>
	public static int gcmRegistCount;

	public static void setRegistUrl(int kind) { registUrlKind = kind; }

	public static void gcmRegiste() { gcmRegistCount++; }

	public static void UnitySetLocalNotification(string message, int seconds, string key)
	{
		localNotifications[key] = new KeyValuePair<string, int>(message, seconds);
	}

	public static void UnityCancelLocalNotification(string key) { localNotifications.Remove(key); }
}
