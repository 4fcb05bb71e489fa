// Stand-in for Unity 4's engine: UnityEngine.GUI (immediate-mode buttons pressed by the host, labels recorded).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static readonly List<string> pressed = new List<string>();
		static List<string> drawing = new List<string>();

		public static Color color = Color.white;
		/// <summary>Texts of the labels and buttons drawn during the last frame.</summary>
		public static List<string> lastLabels = new List<string>();

		/// <summary>For the host: the next Button drawn with that label returns true once.</summary>
		public static void Press(string label) { pressed.Add(label); }

		public static bool Button(Rect position, string text)
		{
			drawing.Add(text);
			return pressed.Remove(text);
		}
		public static void Label(Rect position, string text) { drawing.Add(text); }

		internal static void BeginFrame() { drawing = new List<string>(); }
		internal static void EndFrame() { lastLabels = drawing; }
		internal static void Reset() { pressed.Clear(); drawing = new List<string>(); lastLabels = new List<string>(); color = Color.white; }
	}
}
