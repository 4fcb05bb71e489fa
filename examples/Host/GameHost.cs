// The start: does the host's part of Unity's first scene (the scene itself was not kept) and reads typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// 最初のシーンの役目をするホスト。サーバーの代役を起こし、シーンのルートを作り、コマンドでゲームを進める。
/// </summary>
public class GameHost
{
	public const float FRAME = 0.05f;
	public DinosaurServer.GameServer server;
	readonly StringBuilder sbOut = new StringBuilder();

	/// <summary>サーバーの代役を起こし（WWW_REDIRECT が無ければ）、シーンのルートを作る。</summary>
	public void Boot()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_REDIRECT")))
		{
			server = new DinosaurServer.GameServer();
			Environment.SetEnvironmentVariable("WWW_REDIRECT", server.Start());
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")))
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", "playerprefs.json");

		// 端末（Android のプラグイン）の答え
		AndroidJavaObject.staticAnswers["GetIMEI"] = SystemInfo.deviceUniqueIdentifier;
		AndroidJavaObject.staticAnswers["GetPackageName"] = Environment.GetEnvironmentVariable("APP_VERSION") ?? "3.2.0";
		AndroidJavaObject.staticAnswers["GetLocalCountryCode"] = "US";
		AndroidJavaObject.staticAnswers["isAmazonStore"] = false;

		ShapePrefabs();
		SceneObject("UICamera", typeof(Camera), typeof(UICamera));
		SceneObject("CloudAnimation", typeof(CloudAnimation));
		SceneObject("Localization", typeof(Localization));
		SceneObject("BGMObject", typeof(AudioSource));
		SceneObject("SEObject", typeof(AudioSource));
		SceneObject("NetworkChecker", typeof(NetworkChecker));
		SceneObject("BillingManager", typeof(BillingManager));
		SceneObject("GiftManager", typeof(GiftManager));
		SceneObject("FacebookAccountManager", typeof(FacebookAccountManager));
		SceneObject("DinoDateTimeReceiver", typeof(DinoDateTime));
		SceneObject("AccountManager", typeof(AccountManager));
		// ロード画面：TipsGUI のカメラの下のアンカーにラベルとプログレスバー
		GameObject goTips = SceneObject("TipsGUI");
		GameObject goAnchor = goTips.transform.Find("Camera/Anchor").gameObject;
		goAnchor.transform.parent.gameObject.AddComponent<Camera>();
		goTips.AddComponent<TipsGUI>();
		foreach (string name in new[] { "tips", "loading", "progressBar" })
			goTips.transform.Find(name).parent = goAnchor.transform;
		Step(FRAME);
	}

	/// <summary>建物のプレハブ（残っていない）の、コードが読む形：ルートに種類のタグ、子 "Collider" にスクリプトと BoxCollider、子 "GraphicRoot"。</summary>
	static readonly string[,] BUILDINGS =
	{
		{ "Obstacle/ObstacleBase", "obstacle", "Obstacle" }, { "Decoration/DecorationBase", "decoration", "CDecoration" },
		{ "Decoration/PathBase", "path", "CPath" }, { "Habitat/HabitatBase", "habitat", "Habitat" },
		{ "Factory/FoodHouseBase", "foodHouse", "FoodHouse" }, { "Factory/CoinPotBase", "coinpot", "CoinPot" },
		{ "Factory/NestBase", "nest", "Nest" }, { "Factory/LabBase", "lab", "Lab" },
		{ "Factory/ExploreCampBase", "exploreCamp", "ExploreCamp" }, { "Factory/JewelMineBase", "jewelmine", "JewelMine" },
		{ "Factory/StorageBase", "storage", "Storage" }, { "Factory/SummonerBase", "summoner", "Summoner" },
	};

	/// <summary>残っていないプレハブのうち、コードがその形を前提にするもの：建物（友達のマップ用の Friend も）と、マップを映すメインカメラ。</summary>
	static void ShapePrefabs()
	{
		for (int i = 0; i < BUILDINGS.GetLength(0); i++)
			foreach (string friend in new[] { "", "Friend" })
			{
				string path = BUILDINGS[i, 0];
				GameObject go = (GameObject)Resources.Load("Prefab/" + path.Insert(path.IndexOf('/') + 1, friend));
				go.tag = BUILDINGS[i, 1];
				Transform graphicRoot = go.transform.Find("GraphicRoot");
				GameObject goCollider = go.transform.Find("Collider").gameObject;
				goCollider.AddComponent<BoxCollider>();
				ObjectCollider c = (ObjectCollider)goCollider.AddComponent(typeof(TipsGUI).Assembly.GetType(friend + BUILDINGS[i, 2]));
				// プレハブではスクリプト同士の参照（卵、台など）は Init が作る：空の仮の物は外す
				for (Type type = c.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Type ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
						if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly == type.Assembly && f.GetValue(c) != null) f.SetValue(c, null);
					}
				foreach (Transform t in goCollider.transform.Cast<Transform>().ToArray())
					if (t.GetComponents<MonoBehaviour>().Length > 0 || t == c.traGraphicsRoot) UnityEngine.Object.DestroyImmediate(t.gameObject);
				c.traGraphicsRoot = graphicRoot;
			}
		GameObject goMainGUICamera = (GameObject)Resources.Load("Prefab/MainPage/MainGUICamera");
		goMainGUICamera.AddComponent<Camera>();
		goMainGUICamera.tag = "MainCamera";
	}

	/// <summary>シーンに置かれていたオブジェクト（プレハブの無いものは仮の物）</summary>
	static GameObject SceneObject(string name, params Type[] types)
	{
		GameObject go = GameObject.CreatePlaceholder(name);
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	void Step(float seconds)
	{
		for (float t = 0; t < seconds - 0.0001f; t += FRAME)
		{
			EngineHost.Step(FRAME);
			System.Threading.Thread.Sleep(1);
		}
	}

	/// <summary>コマンド一行を実行し、表示した内容を返す。</summary>
	public string Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return "";
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "wait": Step(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "tap": Tap(arg); break;
			case "drag": Drag(arg); break;
			case "gui": GUI.Press(arg); Step(FRAME * 2); break;
			case "alert": if (!EtceteraAndroid.AnswerAlert(arg)) sbOut.AppendLine("no alert button: " + arg); Step(FRAME); break;
			case "spawn": Spawn(arg); break;
			case "pause": EngineHost.Pause(true); Step(FRAME); break;
			case "resume": EngineHost.Pause(false); Step(FRAME); break;
			case "show": Show(); break;
			case "quit": EngineHost.Quit(); break;
			default: sbOut.AppendLine("unknown command: " + words[0]); break;
		}
		string s = sbOut.ToString();
		sbOut.Clear();
		return s;
	}

	/// <summary>名前かパスで、いま動いているオブジェクトを探す（新しいもの優先）。</summary>
	public static GameObject FindActive(string path)
	{
		string[] parts = path.Split('/');
		return EngineHost.AllGameObjects.Where(go => go.activeInHierarchy && EndsWith(go, parts)).LastOrDefault();
	}

	static bool EndsWith(GameObject go, string[] parts)
	{
		Transform t = go.transform;
		for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.name != parts[i]) return false;
		return true;
	}

	void Tap(string path)
	{
		GameObject go = FindActive(path);
		if (go == null || (go.isPlaceholder && !OnMap(go) && !HasMethod(go, "OnClick"))) go = PlaceholderButton(path);
		if (go == null) { sbOut.AppendLine("no object: " + path); return; }
		if (OnMap(go))
		{
			Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
			Touch(new Vector2(p.x, p.y), TouchPhase.Began);
			Touch(new Vector2(p.x, p.y), TouchPhase.Ended);
		}
		else
		{
			// NGUI のクリック
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Step(FRAME);
		}
	}

	static bool OnMap(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.name == "StageDirector") return true;
		return false;
	}

	static bool HasMethod(GameObject go, string method)
	{
		return go.GetComponents<MonoBehaviour>().Any(mb => mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
	}

	/// <summary>プレハブにあったボタン：仮のオブジェクトの下に ButtonBase を作り、_root を ButtonMessageReceiver を持つ祖先にする。</summary>
	static GameObject PlaceholderButton(string path)
	{
		int cut = path.LastIndexOf('/');
		if (cut < 0) return null;
		GameObject goParent = FindActive(path.Substring(0, cut));
		if (goParent == null || !goParent.isPlaceholder) return null;
		GameObject go = goParent.transform.Find(path.Substring(cut + 1)).gameObject;
		ButtonBase button = go.GetComponent<ButtonBase>() ?? go.AddComponent<ButtonBase>();
		if (button._root != null && button._root.transform.parent == go.transform) UnityEngine.Object.DestroyImmediate(button._root);
		button._root = null;
		for (Transform t = goParent.transform; t != null && button._root == null; t = t.parent)
			if (HasMethod(t.gameObject, "ButtonMessageReceiver")) button._root = t.gameObject;
		return go;
	}

	void Touch(Vector2 pos, TouchPhase phase, Vector2 delta = default(Vector2))
	{
		Input.Feed(new UnityEngine.Touch { fingerId = 0, position = pos, deltaPosition = delta, phase = phase });
		Step(FRAME);
	}

	void Drag(string arg)
	{
		string[] a = arg.Split(' ');
		GameObject go = FindActive(a[0]);
		Vector3 p = go != null && OnMap(go) ? Camera.main.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2, Screen.height / 2, 0);
		float dx = float.Parse(a[1]) / 5f, dy = float.Parse(a[2]) / 5f;
		Touch(new Vector2(p.x, p.y), TouchPhase.Began);
		for (int i = 1; i <= 5; i++) Touch(new Vector2(p.x + dx * i, p.y + dy * i), TouchPhase.Moved, new Vector2(dx, dy));
		Touch(new Vector2(p.x + dx * 5, p.y + dy * 5), TouchPhase.Ended);
	}

	void Spawn(string name)
	{
		Type type = typeof(TipsGUI).Assembly.GetType(name);
		if (type == null) { sbOut.AppendLine("no class: " + name); return; }
		SceneObject(name, type);
		Step(FRAME);
	}

	/// <summary>動いているオブジェクトとラベルの文字を表示する。</summary>
	void Show()
	{
		foreach (GameObject go in EngineHost.AllGameObjects.Where(g => g.transform.parent == null && g.activeInHierarchy))
			ShowTree(go.transform, 0);
		foreach (string s in GUI.lastLabels) sbOut.AppendLine("[gui] " + s);
		EtceteraAndroid.Alert alert = EtceteraAndroid.lastAlert;
		if (alert != null) sbOut.AppendLine("[alert] " + alert.title + ": " + alert.message + " [" + string.Join("] [", alert.buttons) + "]");
	}

	void ShowTree(Transform t, int depth)
	{
		if (!t.gameObject.activeInHierarchy) return;
		UILabel label = t.GetComponents<UILabel>().FirstOrDefault();
		string text = label != null && label.enabled && !string.IsNullOrEmpty(label.text) ? " \"" + label.text.Replace("\n", "\\n") + "\"" : "";
		sbOut.AppendLine(new string(' ', depth * 2) + t.name + text);
		foreach (Transform c in t) ShowTree(c, depth + 1);
	}

	public bool quit { get { return EngineHost.quitRequested; } }
}
