// Stand-in for Unity 4's engine: coroutines (YieldInstruction, WaitForSeconds, Coroutine) resumed by the player loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>Waits the given seconds of game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		int resumeFrame;
		float resumeTime = -1;
		WWW www;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner; this.routine = routine; this.methodName = methodName;
		}

		internal bool ready
		{
			get
			{
				if (done) return false;
				if (waitFor != null) return waitFor.done;
				if (www != null) return www.isDone;
				if (resumeTime >= 0) return Time.time >= resumeTime;
				return Time.frameCount >= resumeFrame;
			}
		}

		/// <summary>Runs to the next yield and notes what it waits for.</summary>
		internal void Resume()
		{
			waitFor = null; www = null; resumeTime = -1;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { EngineHost.LogException(e); more = false; }
			if (done) return;
			if (!more) { Finish(); return; }
			switch (routine.Current)
			{
				case WaitForSeconds w: resumeTime = Time.time + w.seconds; break;
				case WWW w: www = w; break;
				case Coroutine c: waitFor = c; break;
				case IEnumerator e: waitFor = owner.StartCoroutine(e); if (waitFor == null) resumeFrame = Time.frameCount + 1; break;
				// next frame, in the order the coroutines yielded (a loop waiting on another's flag sees it set that frame)
				default: resumeFrame = Time.frameCount + 1; EngineHost.coroutines.Remove(this); EngineHost.coroutines.Add(this); break;
			}
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
			EngineHost.coroutines.Remove(this);
		}

		void Finish()
		{
			Stop();
			foreach (Coroutine c in EngineHost.coroutines.ToArray())
				if (c.waitFor == this && !c.done) c.Resume();
		}
	}
}
