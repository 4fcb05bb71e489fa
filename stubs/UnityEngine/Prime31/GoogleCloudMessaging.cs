// Stand-in for Prime31's Google Cloud Messaging plug-in for Android. There is no push service: register only
// records the sender id (no registration event fires, as on a device without Google services answering), and
// no notification ever arrives.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleCloudMessaging
{
	/// <summary>Sender id of the last register call, or null.</summary>
	public static string registeredSenderId;

	public static void register(string gcmSenderId) { registeredSenderId = gcmSenderId; }

	public static void cancelAll() { }
}

public class GoogleCloudMessagingManager : MonoBehaviour
{
	public static event Action<Dictionary<string, object>> notificationReceivedEvent;
	public static event Action<string> registrationSucceededEvent;
	public static event Action<string> registrationFailedEvent;
}
