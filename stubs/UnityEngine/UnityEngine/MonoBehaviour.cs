// Stand-in for Unity 4's engine: UnityEngine.Behaviour and MonoBehaviour (enabled, lifecycle state, coroutines, Invoke).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledRaw = true;

		/// <summary>A MonoBehaviour gets OnEnable/OnDisable when this changes on an active object.</summary>
		public bool enabled
		{
			get { return enabledRaw; }
			set
			{
				if (enabledRaw == value) return;
				enabledRaw = value;
				if (this is MonoBehaviour mb && go != null) mb.Refresh();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableSent, dying;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal bool live { get { return !destroyed && go.activeInHierarchy; } }
		internal bool running { get { return started && enabledRaw && live; } }

		/// <summary>Awake once and OnEnable/OnDisable as the object's active state and enabled now say.</summary>
		internal void Refresh()
		{
			if (destroyed) return;
			if (go.activeInHierarchy && !awoken)
			{
				awoken = true;
				Messages.Call(this, "Awake");
				if (destroyed) return;
			}
			bool on = enabledRaw && go.activeInHierarchy;
			if (on && !enableSent) { enableSent = true; Messages.Call(this, "OnEnable"); }
			else if (!on && enableSent) { enableSent = false; Messages.Call(this, "OnDisable"); }
			if (!go.activeInHierarchy) StopAllCoroutines();
		}

		internal void Dying()
		{
			if (dying) return;
			dying = true;
			if (awoken) Messages.Call(this, "OnDestroy");
			StopAllCoroutines();
			EngineHost.invokes.RemoveAll(i => i.target == this);
			EngineHost.behaviours.Remove(this);
		}

		public static void print(object message) { Debug.Log(message); }

		#region coroutines
		/// <summary>Runs the routine to its first yield at once; the player loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Pick(GetType(), methodName, value, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				EngineHost.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null || destroyed) return null;
			if (!go.activeInHierarchy)
			{
				EngineHost.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			coroutines.Add(c);
			EngineHost.coroutines.Add(c);
			c.Resume();
			return c;
		}
		/// <summary>Stops only the coroutines started by that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}
		#endregion

		#region invoke
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new Invocation { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
		#endregion
	}

	/// <summary>A pending Invoke/InvokeRepeating.</summary>
	internal class Invocation
	{
		public MonoBehaviour target;
		public string method;
		public float due, rate;
	}
}
