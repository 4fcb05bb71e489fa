// Stand-in for Unity 4's engine: UnityEngine.Resources (text assets from src/**/Resources, blank placeholders for the rest), TextAsset, AsyncOperation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };
		static string srcFolder;
		static string[] folders = new string[0];

		/// <summary>The same path gives the same object. Text files are read from any folder named Resources under src/;
		/// anything else the project does not hold comes back blank: a placeholder prefab (GameObject), or by its folder
		/// an AudioClip (Music/), Texture2D (Image/), Material (Material/, *Material), Shader (Shaders/) or empty TextAsset (Files/).</summary>
		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object o) && o) return o;
			return cache[path] = LoadText(path) ?? Blank(path);
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray()) cache.Remove(key);
		}

		internal static void Reset() { cache.Clear(); }

		static Object LoadText(string path)
		{
			foreach (string folder in Folders())
				foreach (string ext in textExtensions)
				{
					string file = Path.Combine(folder, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				}
			return null;
		}

		static Object Blank(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string top = path.Split('/')[0];
			Type type = top == "Music" ? typeof(AudioClip)
				: top == "Image" ? typeof(Texture2D)
				: top == "Material" || name.EndsWith("Material") ? typeof(Material)
				: top == "Shaders" ? typeof(Shader)
				: top == "Files" ? typeof(TextAsset)
				: typeof(GameObject);
			if (type == typeof(GameObject)) return new GameObject(name) { asset = true, ownPlaceholder = true };
			if (type == typeof(TextAsset)) return new TextAsset("", new byte[0]) { name = name };
			Object blank;
			try { blank = (Object)Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { blank = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
			blank.name = name;
			return blank;
		}

		/// <summary>The folders named Resources under UNITY_SRC, or under the src/ found beside Assembly-CSharp.csproj walking up.</summary>
		static string[] Folders()
		{
			string src = Environment.GetEnvironmentVariable("UNITY_SRC");
			if (string.IsNullOrEmpty(src))
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				{
					for (DirectoryInfo d = new DirectoryInfo(start); d != null && src == null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "src")) && File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj")))
							src = Path.Combine(d.FullName, "src");
					if (src != null) break;
				}
			if (src != srcFolder)
			{
				srcFolder = src;
				folders = src != null && Directory.Exists(src) ? Directory.GetDirectories(src, "Resources", SearchOption.AllDirectories) : new string[0];
			}
			return folders;
		}
	}

	public class TextAsset : Object
	{
		readonly string _text;
		readonly byte[] _bytes;
		internal TextAsset(string text, byte[] bytes) { _text = text; _bytes = bytes; }
		public string text { get { return _text; } }
		public byte[] bytes { get { return _bytes; } }
	}

	/// <summary>What Resources.UnloadUnusedAssets returns; it is over at once.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}
}
