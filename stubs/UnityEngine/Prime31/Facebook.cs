// Stand-in for Prime31's Facebook plug-in for Android: FacebookAndroid, FacebookManager's events and
// FacebookSessionLoginBehavior. Sign-in: login() opens a session only when the setting FACEBOOK_USER names a user
// (sessionOpenedEvent); otherwise loginFailedEvent fires with "User canceled log in.", as when nobody signs in.
// The refusal comes at once; a sign-in, as the sign-in screen on a device, answers before the next frame between
// OnApplicationPause(true) and (false).
// showDialog records the dialog (FacebookAndroid.dialogs) and, with a session, completes it at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

public enum FacebookSessionLoginBehavior { UseSystemAccountIfPresent }

public static class FacebookAndroid
{
	/// <summary>Dialogs shown, in order: the dialog type and its parameters.</summary>
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> dialogs = new List<KeyValuePair<string, Dictionary<string, string>>>();

	internal static string sessionUser;

	public static void init(bool printDebugOutput) { }

	public static void setSessionLoginBehavior(FacebookSessionLoginBehavior behavior) { }

	public static bool isSessionValid() { return sessionUser != null; }

	public static string getAccessToken() { return sessionUser == null ? "" : "stand-in-token:" + sessionUser; }

	/// <summary>Nobody signing in is refused at once; a sign-in takes the app away after this frame: paused, answered, resumed.</summary>
	public static void login()
	{
		string user = Environment.GetEnvironmentVariable("FACEBOOK_USER");
		if (string.IsNullOrEmpty(user))
		{
			FacebookManager.LoginFailed(new P31Error { message = "User canceled log in.", domain = "com.facebook.sdk", code = 2 });
			return;
		}
		EngineHost.betweenFrames.Add(() =>
		{
			EngineHost.Pause(true);
			sessionUser = user;
			FacebookManager.SessionOpened();
			EngineHost.Pause(false);
		});
	}

	public static void logout()
	{
		sessionUser = null;
		Facebook.instance.accessToken = null;
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		dialogs.Add(new KeyValuePair<string, Dictionary<string, string>>(dialogType, parameters));
		if (sessionUser == null)
		{
			FacebookManager.DialogFailed(new P31Error { message = "No open session", domain = "com.facebook.sdk", code = 1 });
			return;
		}
		string query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
		FacebookManager.DialogCompleted("fbconnect://success?" + query);
	}
}

public class FacebookManager : MonoBehaviour
{
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<P31Error> dialogFailedEvent;

	internal static void SessionOpened() { sessionOpenedEvent?.Invoke(); }
	internal static void LoginFailed(P31Error error) { loginFailedEvent?.Invoke(error); }
	internal static void DialogCompleted(string url) { dialogCompletedWithUrlEvent?.Invoke(url); }
	internal static void DialogFailed(P31Error error) { dialogFailedEvent?.Invoke(error); }
}
