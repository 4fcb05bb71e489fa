// Stand-in for Unity 4's engine: the player loop the host steps, and message dispatch by reflection (SendMessage, Awake, Update...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>For the host: steps frames, pauses, quits and clears the engine.</summary>
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Animation> animations = new List<Animation>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		/// <summary>What the device does before the next frame (another app in front taking the player away and giving it back).</summary>
		internal static readonly List<Action> betweenFrames = new List<Action>();

		/// <summary>Set by Application.Quit().</summary>
		public static bool quitRequested;
		/// <summary>Errors the engine reported since Reset (exceptions thrown by game code it called, missing receivers).</summary>
		public static readonly List<string> errors = new List<string>();

		/// <summary>Live objects in the scene (loaded prefab templates excluded), oldest first.</summary>
		public static IEnumerable<GameObject> AllGameObjects { get { return objects.Where(g => !g.destroyed && g.inScene).ToArray(); } }

		/// <summary>One frame: Start, FixedUpdate, Update, coroutines, Invoke, animation events, LateUpdate, OnGUI, then the frame's Destroy calls.</summary>
		public static void Step(float deltaTime)
		{
			Action[] device = betweenFrames.ToArray();
			betweenFrames.Clear();
			foreach (Action a in device) a();
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			for (int i = 0; i < 10 && RunStarts(); i++) { }
			Each("FixedUpdate");
			Each("Update");
			foreach (Coroutine c in coroutines.ToArray()) if (c.ready) c.Resume();
			foreach (Invocation v in invokes.ToArray())
			{
				if (v.due > Time.time || !invokes.Contains(v)) continue;
				if (v.rate > 0) v.due += v.rate; else invokes.Remove(v);
				if (!Messages.SendTo(v.target, v.method, null, false)) LogError("Trying to Invoke method: " + v.target.GetType().Name + "." + v.method + " couldn't be called.");
			}
			foreach (Animation a in animations.ToArray()) a.Step();
			Each("LateUpdate");
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.awoken && mb.enabledRaw && mb.live) Messages.Call(mb, "OnGUI");
			GUI.EndFrame();
			for (int i = 0; i < 10 && pendingDestroy.Count > 0; i++)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) Object.DestroyImmediate(o);
			}
			Input.EndFrame();
		}

		static bool RunStarts()
		{
			bool any = false;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.awoken && mb.enabledRaw && mb.live)
				{
					mb.started = true;
					any = true;
					Messages.Call(mb, "Start");
				}
			return any;
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.running) Messages.Call(mb, method);
		}

		/// <summary>Steps frames of the given length until the seconds have passed.</summary>
		public static void Advance(float seconds, float frame = 0.05f)
		{
			for (float t = 0; t < seconds - 0.0001f; t += frame) Step(Math.Min(frame, seconds - t));
		}

		/// <summary>OnApplicationPause(paused) to every script on an active object.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.live) Messages.SendTo(mb, "OnApplicationPause", paused, true);
		}

		/// <summary>OnApplicationQuit to every script on an active object.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.live) Messages.SendTo(mb, "OnApplicationQuit", null, false);
		}

		/// <summary>Destroys every object and clears time, input, GUI presses, loaded resources and errors.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) go.DestroyTree();
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); animations.Clear(); pendingDestroy.Clear(); betweenFrames.Clear();
			Time.Reset(); Input.Reset(); GUI.Reset(); Resources.Reset();
			quitRequested = false;
			errors.Clear();
		}

		/// <summary>Records the error; the same error again (an Update failing every frame) is written out once.</summary>
		internal static void LogError(string message)
		{
			if (!errors.Contains(message)) Console.Error.WriteLine(message);
			errors.Add(message);
		}
		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}

	/// <summary>Calls a script's methods by name (any access level, declared in its class or bases, 0 or 1 parameter).</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] ms)) return ms;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}

		/// <summary>The method a message with (or without) that argument reaches.</summary>
		internal static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo[] ms = Methods(type, name);
			if (hasArg)
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
				}
			foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
			if (!hasArg) foreach (MethodInfo m in ms) return m;
			return null;
		}

		/// <summary>A lifecycle call (Awake, Start, Update...); an IEnumerator Start runs as a coroutine.</summary>
		internal static void Call(MonoBehaviour mb, string name)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), name))
				if (m.GetParameters().Length == 0) { Invoke(mb, m, null); return; }
		}

		internal static bool SendTo(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo m = Pick(mb.GetType(), name, arg, hasArg);
			if (m == null) return false;
			Invoke(mb, m, arg);
			return true;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator e) mb.StartCoroutine(e);
			}
			catch (Exception e) { EngineHost.LogException(e); }
		}

		/// <summary>SendMessage/BroadcastMessage: every script on the object (and, broadcast, its active children); none on inactive objects.</summary>
		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
		{
			if (!go.activeInHierarchy) return;
			if (!SendTree(go, name, arg, hasArg, broadcast) && options == SendMessageOptions.RequireReceiver)
				EngineHost.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
		}
		static bool SendTree(GameObject go, string name, object arg, bool hasArg, bool broadcast)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && SendTo(mb, name, arg, hasArg)) found = true;
			if (broadcast)
				foreach (Transform t in go.transform.children.ToArray())
					if (t.gameObject.activeInHierarchy && SendTree(t.gameObject, name, arg, hasArg, true)) found = true;
			return found;
		}
	}
}
