// Stand-in for Unity 4's engine: UnityEngine.Input, Touch, TouchPhase (touches fed by the host).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly List<Touch> fed = new List<Touch>();
		static Touch[] current = new Touch[0];

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		/// <summary>Follows the first touch.</summary>
		public static Vector3 mousePosition { get; private set; }

		/// <summary>For the host: touches seen during the next frame only.</summary>
		public static void Feed(params Touch[] touches) { fed.AddRange(touches); }

		internal static void BeginFrame()
		{
			current = fed.ToArray();
			fed.Clear();
			if (current.Length > 0) mousePosition = new Vector3(current[0].position.x, current[0].position.y, 0);
		}
		internal static void EndFrame() { current = new Touch[0]; }
		internal static void Reset() { fed.Clear(); current = new Touch[0]; mousePosition = new Vector3(0, 0, 0); }
	}
}
