// Stand-in for Unity 4's engine: UnityEngine.Time, driven by EngineHost.Step.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();

		/// <summary>Length of the current frame (the host's step).</summary>
		public static float deltaTime { get; private set; }
		/// <summary>Game time at the start of this frame.</summary>
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void BeginFrame(float dt) { deltaTime = dt; time += dt; frameCount++; }
		internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; }
	}
}
