// Stand-in for Prime31's Etcetera plug-in for Android: EtceteraAndroid and EtceteraAndroidManager.
// An alert is recorded in lastAlert until the host answers it with AnswerAlert(button), which fires
// alertButtonClickedEvent(button). Local notifications are recorded in notifications until cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	public class Alert
	{
		public string title;
		public string message;
		public string[] buttons;
	}

	public class Notification
	{
		public int id;
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		public string extraData;
	}

	/// <summary>The alert on screen, or null when none is waiting for an answer.</summary>
	public static Alert lastAlert;
	/// <summary>Scheduled local notifications not cancelled yet.</summary>
	public static readonly List<Notification> notifications = new List<Notification>();
	static int mLastId;

	public static void showAlert(string title, string message, string positiveButton)
	{
		lastAlert = new Alert { title = title, message = message, buttons = new[] { positiveButton } };
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		lastAlert = new Alert { title = title, message = message, buttons = new[] { positiveButton, negativeButton } };
	}

	/// <summary>Host: presses a button of the waiting alert. False (and nothing fired) when there is no such button.</summary>
	public static bool AnswerAlert(string button)
	{
		if (lastAlert == null || Array.IndexOf(lastAlert.buttons, button) < 0) return false;
		lastAlert = null;
		EtceteraAndroidManager.ButtonClicked(button);
		return true;
	}

	/// <summary>Records the notification; returns its id (requestCode, or a new id from 1 up when it is -1).</summary>
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
	{
		int id = requestCode != -1 ? requestCode : ++mLastId;
		notifications.Add(new Notification { id = id, secondsFromNow = secondsFromNow, title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData });
		return id;
	}

	public static void cancelNotification(int notificationId)
	{
		notifications.RemoveAll(n => n.id == notificationId);
	}
}

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void ButtonClicked(string button) { alertButtonClickedEvent?.Invoke(button); }
}
