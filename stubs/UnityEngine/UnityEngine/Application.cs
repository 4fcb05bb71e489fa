// Stand-in for Unity 4's application services: Application, SystemInfo, Debug, attributes, enums and the Android bridge (a plain device stand-in).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public static class Application
	{
		/// <summary>env UNITY_PLATFORM (a RuntimePlatform name), else Android</summary>
		public static RuntimePlatform platform =>
			Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;
		/// <summary>the device's network: the only address the game may reach is WWW_REDIRECT's, so it is reachable while that
		/// address takes a connection (a stopped server is a network that is down); reachable when no address is set</summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
				if (string.IsNullOrEmpty(redirect)) return NetworkReachability.ReachableViaLocalAreaNetwork;
				Uri u = new Uri(redirect);
				try
				{
					using var c = new System.Net.Sockets.TcpClient();
					if (u.IsLoopback && c.ConnectAsync(u.Host, u.Port).Wait(1000) && c.Connected) return NetworkReachability.ReachableViaLocalAreaNetwork;
				}
				catch (AggregateException) { }
				return NetworkReachability.NotReachable;
			}
		}
		/// <summary>the last address OpenURL was asked to show (nothing is opened)</summary>
		public static string openedURL;
		public static void OpenURL(string url) => openedURL = url;
		public static void Quit() => EngineHost.quitRequested = true;
	}

	public static class SystemInfo
	{
		/// <summary>env DEVICE_ID, else device-0001</summary>
		public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("DEVICE_ID") ?? "device-0001";
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public class MissingReferenceException : SystemException
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	/// <summary>no Java runs here: every call answers default(T)</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void CallStatic(string methodName, params object[] args) { }
		/// <summary>what the device answers to a static call, by method name (the host, as the device, fills it)</summary>
		public static readonly System.Collections.Generic.Dictionary<string, object> staticAnswers = new System.Collections.Generic.Dictionary<string, object>();
		public T CallStatic<T>(string methodName, params object[] args) => staticAnswers.TryGetValue(methodName, out object o) ? (T)o : default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>only named by a using; a type keeps the namespace in the assembly</summary>
	internal static class Namespace { }
}
