// Stand-in for NGUI 2.x Localization: Get(key) looks the key up in the current language's text asset
// ("key = value" lines, loaded from Resources under the language's name); with no such file held it returns the key.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInst;
	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	/// <summary>The scene's Localization, or a new one on "_Localization" if the host added none.</summary>
	public static Localization instance
	{
		get
		{
			if (mInst == null)
			{
				GameObject go = new GameObject("_Localization");
				DontDestroyOnLoad(go);
				mInst = go.AddComponent<Localization>();
			}
			return mInst;
		}
	}

	void Awake()
	{
		if (mInst == null) mInst = this;
	}

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			mLanguage = value;
			mDictionary.Clear();
			TextAsset asset = string.IsNullOrEmpty(value) ? null : Resources.Load(value) as TextAsset;
			if (asset == null) return;
			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			}
		}
	}

	public string Get(string key)
	{
		string value;
		return key != null && mDictionary.TryGetValue(key, out value) ? value : key;
	}
}
