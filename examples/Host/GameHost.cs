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
	// 0.5 秒の動き（ObjectCollider.FocusOn が距離/0.5 の速さで寄る）が割り切れない刻み：割り切れると最後の一歩が丸めで目標を外し、止まらない
	public const float FRAME = 0.04f;
	/// <summary>
	/// Set only when Boot starts its own server because WWW_REDIRECT is absent; otherwise it stays
	/// null. Program stops it after the command loop only when it is non-null.
	/// </summary>
	public DinosaurServer.GameServer server;
	/// <summary>
	/// Collects everything a command prints. Run returns its contents and then clears it, so each
	/// call's result holds only that command's lines.
	/// </summary>
	readonly StringBuilder sbOut = new StringBuilder();

	/// <summary>サーバーの代役を起こし（WWW_REDIRECT が無ければ）、シーンのルートを作る。</summary>
	public void Boot()
	{
		// An existing WWW_REDIRECT wins: no local server is started and the variable is left
		// unchanged.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_REDIRECT")))
		{
			server = new DinosaurServer.GameServer();
			// The value returned by Start becomes WWW_REDIRECT for the rest of the process.
			Environment.SetEnvironmentVariable("WWW_REDIRECT", server.Start());
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")))
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", "playerprefs.json");

		// 端末（Android のプラグイン）の答え
		AndroidJavaObject.staticAnswers["GetIMEI"] = SystemInfo.deviceUniqueIdentifier;
		// APP_VERSION overrides the package-name answer; without it the fixed default is answered.
		AndroidJavaObject.staticAnswers["GetPackageName"] = Environment.GetEnvironmentVariable("APP_VERSION") ?? "3.2.0";
		AndroidJavaObject.staticAnswers["GetLocalCountryCode"] = "US";
		AndroidJavaObject.staticAnswers["isAmazonStore"] = false;

		// Runs before any scene object is created, so anything loaded from these prefabs
		// afterwards finds the reshaped form.
		ShapePrefabs();
		// Each call makes one placeholder object with the listed components. The names given here
		// are what FindActive and command paths match against.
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
		// ロード画面（タイトルへ戻るときに作り直すプレハブ Tips も同じ形）
		ShapeTips((GameObject)Resources.Load("Prefab/MainPage/Tips"));
		ShapeTips(SceneObject("TipsGUI"));
		// Advances one FRAME, so the boot objects have run a frame before Run handles the first
		// command.
		Step(FRAME);
	}

	/// <summary>ロード画面：TipsGUI のカメラの下のアンカーにラベルとプログレスバー（プロローグはアンカーの親の下に出る）</summary>
	static void ShapeTips(GameObject goTips)
	{
		// Find with a path goes from goTips to its child Camera and then to Camera's child Anchor.
		// The Camera component goes on Anchor's parent, which is that Camera object.
		GameObject goAnchor = goTips.transform.Find("Camera/Anchor").gameObject;
		goAnchor.transform.parent.gameObject.AddComponent<Camera>();
		goTips.AddComponent<TipsGUI>();
		// Each of the three loading-screen parts is looked up as a direct child of goTips and then
		// moved under the anchor.
		foreach (string name in new[] { "tips", "loading", "progressBar" })
			goTips.transform.Find(name).parent = goAnchor.transform;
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
		// Each building row is shaped twice. With "" the path and class stay unchanged; with
		// "Friend", "Factory/NestBase" becomes "Prefab/Factory/FriendNestBase" with class
		// FriendNest.
		for (int i = 0; i < BUILDINGS.GetLength(0); i++)
			foreach (string friend in new[] { "", "Friend" })
			{
				string path = BUILDINGS[i, 0];
				GameObject go = (GameObject)Resources.Load("Prefab/" + path.Insert(path.IndexOf('/') + 1, friend));
				// The tag comes from the second column and is the same for the plain prefab and
				// the Friend prefab.
				go.tag = BUILDINGS[i, 1];
				Transform graphicRoot = go.transform.Find("GraphicRoot");
				// Both GraphicRoot and Collider are direct children of the prefab root;
				// GraphicRoot is found first because the collider's old graphics root is removed
				// below.
				GameObject goCollider = go.transform.Find("Collider").gameObject;
				goCollider.AddComponent<BoxCollider>();
				// The script type is looked up by name in the assembly that holds TipsGUI and cast
				// to ObjectCollider, so every third-column class must derive from it, with or
				// without the Friend prefix.
				ObjectCollider c = (ObjectCollider)goCollider.AddComponent(typeof(TipsGUI).Assembly.GetType(friend + BUILDINGS[i, 2]));
				// プレハブではスクリプト同士の参照（卵、台など）は Init が作る：空の仮の物は外す
				for (Type type = c.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Walks each class from the concrete script up to MonoBehaviour, not
						// including it. Array fields are judged by their element type, so an array
						// of game scripts is cleared too.
						Type ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
						// Only references to the game's own scripts are cleared; engine components
						// and types from other assemblies are kept.
						if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly == type.Assembly && f.GetValue(c) != null) f.SetValue(c, null);
						// Unity が保存していた [Serializable] のクラスの公開フィールドは既定値の物（FoodHouse.Awake が cMaster.id を読む）
						else if (f.IsPublic && ft == f.FieldType && ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly == type.Assembly && f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(ft));
					}
				// ToArray snapshots the children before DestroyImmediate removes them from this
				// transform. Children that carry scripts, and the collider's old graphics root,
				// are destroyed.
				foreach (Transform t in goCollider.transform.Cast<Transform>().ToArray())
					if (t.GetComponents<MonoBehaviour>().Length > 0 || t == c.traGraphicsRoot) UnityEngine.Object.DestroyImmediate(t.gameObject);
				// From here on, traGraphicsRoot is the GraphicRoot beside Collider, which the
				// steps below add colliders and components to.
				c.traGraphicsRoot = graphicRoot;
				// 倉庫のプログレスバーはプレハブの部品（コードは作らず、Awake から使う）
				if (c is Storage storage) storage.cProgressBar = goCollider.transform.Find("cProgressBar").GetComponent<DinosaurProgressBar>();
				// 絵の当たり判定（MSetImageCollider が GraphicRoot の下に探す）：絵は無いので何にも当たらない大きさ0の箱。タップは "Collider" に届く
				graphicRoot.gameObject.AddComponent<BoxCollider>().size = Vector3.zero;
				// 恐竜が歩くライン（生息地・研究所・探検キャンプが traGraphicsRoot.GetComponentInChildren<MoveLineRoot>() で探す）
				if (c is Habitat || c is Lab || c is ExploreCamp) graphicRoot.gameObject.AddComponent<MoveLineRoot>();
				// 巣の卵台は一番大きな巣（卵6個）の分（アップグレードした巣は次の台に卵を置く）
				if (c is Nest)
				{
					// One NestEggPoint on GraphicRoot holds six egg slots, eggs0 to eggs5, and six
					// progress bars, progressBar0 to progressBar5, in index order.
					NestEggPoint stand = graphicRoot.gameObject.AddComponent<NestEggPoint>();
					stand.eggs = Enumerable.Range(0, 6).Select(n => graphicRoot.Find("eggs" + n)).ToArray();
					stand.progressBar = Enumerable.Range(0, 6).Select(n => graphicRoot.Find("progressBar" + n).GetComponent<DinosaurProgressBar>()).ToArray();
				}
			}
		// えさ作りダイアログの一覧は一行に一つ（MakeFoodDialog が行数を maxPerLine で割る）
		GameObject goMakeFood = (GameObject)Resources.Load("Prefab/AlertDialog/MakeFoodDialog");
		// The dialog script is added to the prefab root before its grid is adjusted.
		goMakeFood.AddComponent<MakeFoodDialog>();
		goMakeFood.transform.Find("_listGrid").GetComponent<UIGrid>().maxPerLine = 1;
		GameObject goMainGUICamera = (GameObject)Resources.Load("Prefab/MainPage/MainGUICamera");
		// The Camera component plus the MainCamera tag make this camera, once it is in the scene,
		// the one Camera.main returns in TouchPoint, ScrollIntoView and ShowTree.
		goMainGUICamera.AddComponent<Camera>();
		goMainGUICamera.tag = "MainCamera";
		// Facebook 招待：「もっと見る」ボタンは台の子（友達を並べ終えると MakeFriendList が台ごと消す）
		FacebookInviteDialog invite = ((GameObject)Resources.Load("Prefab/AlertDialog/FacebookInviteDialog")).AddComponent<FacebookInviteDialog>();
		// The stub moreButton is destroyed and the field is pointed at the button under the "more"
		// holder, so removing that holder removes the button too.
		UnityEngine.Object.DestroyImmediate(invite.moreButton);
		invite.moreButton = invite.transform.Find("more/moreButton").gameObject;
		// 恐竜のプレハブは SsSprite と DinosaurAnimation を持つ（MakeDinosaur が Dinosaur を足した後で探す）。マスターの恐竜 ID は 120 まで
		for (int id = 1; id <= 120; id++)
			foreach (Dinosaur.Generation g in new[] { Dinosaur.Generation.GENERATION_1ST, Dinosaur.Generation.GENERATION_2ND })
				((GameObject)Resources.Load(Dinosaur.DinosaurPath(id, g))).AddComponent<DinosaurAnimation>();
		// 交配：左右の一覧で選ばれた恐竜（LabSelectScript._selectedDinosaur）はプレハブでは空
		foreach (LabSelectScript list in ((GameObject)Resources.Load("Prefab/AlertDialog/BreedDialog")).AddComponent<BreedDialog>().GetComponentsInChildren<LabSelectScript>())
		{
			// Each list's selected-dinosaur stub is destroyed and the field cleared, so each list
			// starts with nothing selected.
			UnityEngine.Object.DestroyImmediate(list._selectedDinosaur.gameObject);
			list._selectedDinosaur = null;
		}
		// 伝説のスロット：値のカードの各行と回る三枚のカードはそれぞれ台の子（SetReward が値一種類のカードの二行目を、StartSlot が外れのカードを台ごと消す・隠す）
		SlotGUI slot = ((GameObject)Resources.Load("Prefab/Slot/Slot")).AddComponent<SlotGUI>();
		// For slots 0 to 2, the label and sprite of each good card and each amazing card, and each
		// spinning slot item, are moved under their numbered holder. The chained assignment gives
		// label and sprite the same parent.
		for (int i = 0; i < 3; i++)
		{
			slot.goodCardLabel[i].transform.parent = slot.goodCardSprite[i].transform.parent = slot.transform.Find("goodCard" + i);
			slot.amazingCardLabel[i].transform.parent = slot.amazingCardSprite[i].transform.parent = slot.transform.Find("amazingCard" + i);
			slot.slotManager.slotItem[i].transform.parent = slot.slotManager.transform.Find("item" + i);
		}
		// 選択メニューのボタン：MainChoiseButton の _root はプレハブでは空（押されるとメニュー transform.parent.parent へ送る）
		MainChoiseButton choiseButton = ((GameObject)Resources.Load("Prefab/MainPage/Button/MainSelectButton")).AddComponent<MainChoiseButton>();
		UnityEngine.Object.DestroyImmediate(choiseButton._root);
		choiseButton._root = null;
		// 目標ダイアログ：達成数のラベルはそれぞれバッジの下（GoalDialog がバッジごと出し入れする）
		GoalDialog goalDialog = ((GameObject)Resources.Load("Prefab/AlertDialog/GoalDialog")).GetComponent<GoalDialog>();
		// The badge is found by the label's own name plus "Badge": a label named X goes under
		// XBadge.
		foreach (UILabel label in new[] { goalDialog.allLabel, goalDialog.featureLabel })
			label.transform.parent = goalDialog.transform.Find(label.name + "Badge");
		// その目標一行の雛形 _goalList：GoalListMaker、dialogRoot はダイアログ
		GoalListMaker goalList = goalDialog.transform.Find("_goalList").gameObject.AddComponent<GoalListMaker>();
		// The row template's own dialogRoot stub is destroyed and replaced by the GoalDialog on
		// the prefab root.
		UnityEngine.Object.DestroyImmediate(goalList.dialogRoot.gameObject);
		goalList.dialogRoot = goalDialog;
		// 図鑑：アイコンを並べるグリッドは1行6個（CreateCollectionIcon が行数を割り出す）
		GameObject goCollection = (GameObject)Resources.Load("Prefab/Collection/Collection");
		CollectionGUI collectionGUI = goCollection.GetComponentInChildren<CollectionGUI>();
		goCollection.transform.Find("iconManager").GetComponent<UIGrid>().maxPerLine = 6;
		// 属性ボタンは10個（属性7つ、EPIC、NEO、すべて：CollectionGUI.ChangeAttributeButtonsColor が 9 番まで使う）
		typeof(CollectionGUI).GetField("attributeButtons", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(collectionGUI, Enumerable.Range(0, 10).Select(i => goCollection.transform.Find("attributeButtons" + i).GetComponent<UISprite>()).ToArray());
		// 図鑑の詳細：珍しさの星は7つ
		GameObject goDetail = (GameObject)Resources.Load("Prefab/Collection/CollectionDetail");
		CollectionDetailGUI detail = goDetail.GetComponent<CollectionDetailGUI>();
		// The objects rarityStares0 to rarityStares6 fill the array in index order.
		detail.rarityStares = Enumerable.Range(0, 7).Select(i => goDetail.transform.Find("rarityStares" + i).GetComponent<UISprite>()).ToArray();
		// ヒントのボタン "purchase"（名前を "switch" に変える）の絵と、その値段の札はボタンの下
		detail.purchaseButton.transform.parent = goDetail.transform.Find("purchase");
		// hintPrice is looked up under "purchase", the parent set on the line above, so these two
		// lines must stay in this order.
		detail.hintJewel.transform.parent = detail.purchaseButton.transform.parent.Find("hintPrice");
		// 図鑑のアイコン（雛形 _dinoButton）の _root は図鑑ページ：詳細ページはその隣に置かれ、閉じると図鑑へ戻る
		CollectionIcon icon = goCollection.transform.Find("iconManager").GetComponent<CreateCollectionIcon>()._dinoButton.GetComponent<CollectionIcon>();
		UnityEngine.Object.DestroyImmediate(icon._root);
		icon._root = goCollection;
		// チュートリアル 34 の演出 _animationIcon（CollectionGUI.Init が animation.Play()）：CollectionAnimation の root は図鑑ページ、
		// クリップのイベントは名前の順に音→図鑑に登録→終わり（時刻は曲線と共に失われた。FinishAnimation が CollectionGUI.FinishAnimation で台詞を出す）
		CollectionAnimation iconAnimation = collectionGUI._animationIcon.AddComponent<CollectionAnimation>();
		UnityEngine.Object.DestroyImmediate(iconAnimation.root.gameObject);
		iconAnimation.root = collectionGUI;
		AnimationClip clip = new AnimationClip();
		// The events fire at 0, 1 and 2 seconds of the clip, which keeps their call order. The
		// clip carries only these events and no curves.
		foreach (var (function, time) in new[] { ("StartAnimationSound", 0f), ("DinosaurInCollection", 1f), ("FinishAnimation", 2f) })
			clip.AddEvent(new AnimationEvent { functionName = function, time = time });
		collectionGUI._animationIcon.AddComponent<Animation>().clip = clip;
		// オプションの切り替え：OptionButton は自分の名前で設定を選び、_root の OptionDialog に知らせる
		GameObject goOption = (GameObject)Resources.Load("Prefab/AlertDialog/OptionDialog");
		// Each of the seven toggles is found by its object name and gets an OptionButton. Its stub
		// _root is destroyed and replaced by the dialog prefab root.
		foreach (string name in new[] { "Gift", "Explore", "Eggs", "Habitats", "Breed", "Music", "Sound effect" })
		{
			OptionButton optionButton = goOption.transform.Find(name).gameObject.AddComponent<OptionButton>();
			UnityEngine.Object.DestroyImmediate(optionButton._root);
			optionButton._root = goOption;
		}
		// 友達一覧の行：無料ギフトのボタンは FriendList が受ける名前 "freeGift"、_root はその行
		FriendList friendRow = ((GameObject)Resources.Load("Prefab/AlertDialog/FriendDialog")).AddComponent<FriendDialog>().transform.Find("_friendList").gameObject.AddComponent<FriendList>();
		UnityEngine.Object.DestroyImmediate(friendRow.freeGiftButton._root);
		friendRow.freeGiftButton._root = friendRow.gameObject;
		friendRow.freeGiftButton.gameObject.name = "freeGift";
		// フードハウスのメニュー：親のフードハウス _foodHouse は Initalize が入れる（プレハブでは空、仮の物に建物のスクリプトを動かさない）
		FoodHouseSelection foodHouseMenu = ((GameObject)Resources.Load("Prefab/MainPage/Selection/FoodHouseSelection")).GetComponent<FoodHouseSelection>();
		UnityEngine.Object.DestroyImmediate(foodHouseMenu._foodHouse.gameObject);
		foodHouseMenu._foodHouse = null;
		// 恐竜の詳細：えさのボタン _feedButton は DinosaurDetailDialog が受ける名前 "feed"、_root はダイアログ（NonActiveFeedButton がそのコライダーを切る）
		GameObject goDinoDetail = (GameObject)Resources.Load("Prefab/Dialog/DinosaurDetailDialog");
		Transform feedButton = goDinoDetail.AddComponent<DinosaurDetailDialog>()._feedButton;
		// The BoxCollider is the collider NonActiveFeedButton switches off. The ButtonBase's stub
		// _root is destroyed and replaced by the dialog root.
		feedButton.gameObject.AddComponent<BoxCollider>();
		ButtonBase feed = feedButton.gameObject.AddComponent<ButtonBase>();
		UnityEngine.Object.DestroyImmediate(feed._root);
		feed._root = goDinoDetail;
		feedButton.name = "feed";
		// 情報カード：ブースト値のラベルは枠の中（生息地以外は InfoDialog がその枠ごと消す）
		GameObject goInfo = (GameObject)Resources.Load("Prefab/AlertDialog/InfoDialog");
		// boostPlus is private, so it is read by reflection from the InfoDialog just added. Its
		// transform then moves under the "boost" frame.
		Component boostPlus = (Component)typeof(InfoDialog).GetField("boostPlus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(goInfo.AddComponent<InfoDialog>());
		boostPlus.transform.parent = goInfo.transform.Find("boost");
		// 時代のマップ：地面のコライダー "MapCollider"（StageCollider、建物の BoxCollider より下の薄い板）と、
		// コードの拡張演出の表（StageDirectorWithServer の vecAnimationFocusTarget / EXPANSION_SPECIAL_FINISH_FOCUS）にある数の霧
		foreach (var (era, fogs, fogSps) in new[] { ("MapTriassic", 2, 0), ("MapJurassic", 3, 1), ("MapCretaceous", 5, 2) })
		{
			GameObject goMap = (GameObject)Resources.Load("Prefab/Map/" + era);
			GameObject goGround = goMap.transform.Find("MapCollider").gameObject;
			BoxCollider ground = goGround.AddComponent<BoxCollider>();
			// A flat box of 1000 by 1000 with zero height, centred one unit below the map's
			// origin.
			ground.size = new Vector3(1000f, 0f, 1000f);
			ground.center = new Vector3(0f, -1f, 0f);	// 建物の Collider（y -0.45〜-0.35）より下
			goGround.AddComponent<StageCollider>();
			for (int n = 1; n <= fogs + fogSps; n++) goMap.transform.Find(n <= fogs ? "graphics/fog" + n + "/Image/bottom" : "graphics/fogSp" + (n - fogs) + "/Image/bottom");
		}
	}

	/// <summary>シーンに置かれていたオブジェクト（プレハブの無いものは仮の物）</summary>
	static GameObject SceneObject(string name, params Type[] types)
	{
		// Components are added in the given order to a new placeholder object called name.
		GameObject go = GameObject.CreatePlaceholder(name);
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Advances time in whole FRAME steps, and a remainder counts as a full frame. The 0.0001 slack
	/// absorbs float drift, so wait 0.2 runs 5 frames, wait 1 runs 25 and wait 0.05 runs 2.
	/// </summary>
	void Step(float seconds)
	{
		for (float t = 0; t < seconds - 0.0001f; t += FRAME)
		{
			// 通信の答えを待ってから時間を進める（遅い機械でもゲームの時間では同じ所に着く）
			for (int n = 0; n < 10000 && WWW.pendingCount > 0; n++) System.Threading.Thread.Sleep(1);
			EngineHost.Step(FRAME);
		}
	}

	/// <summary>コマンド一行を実行し、表示した内容を返す。</summary>
	public string Run(string line)
	{
		// Splits into the command and at most one argument string, so paths containing spaces
		// reach Tap, Drag and Spawn intact. Blank lines and lines starting with # print nothing.
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return "";
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			// Seconds are parsed in invariant culture. For example, wait 0.5 runs 13 frames,
			// because 0.48 is still below the limit.
			case "wait": Step(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "tap": Tap(arg); break;
			case "drag": Drag(arg); break;
			case "pinch": Pinch(arg); break;
			// A GUI press is followed by two frames, where most other commands run one.
			case "gui": GUI.Press(arg); Step(FRAME * 2); break;
			// AnswerAlert is given the button text. When no button matches, the miss is reported,
			// but a frame still runs.
			case "alert": if (!EtceteraAndroid.AnswerAlert(arg)) sbOut.AppendLine("no alert button: " + arg); Step(FRAME); break;
			case "spawn": Spawn(arg); break;
			case "pause": EngineHost.Pause(true); Step(FRAME); break;
			case "resume": EngineHost.Pause(false); Step(FRAME); break;
			case "show": Show(); break;
			// 終了：OnApplicationQuit が送り始めた保存とログアウトが届くまで少し待つ（フレームはもう進めない）
			case "quit": EngineHost.Quit(); Application.Quit(); System.Threading.Thread.Sleep(500); break;
			default: sbOut.AppendLine("unknown command: " + words[0]); break;
		}
		// Output from every branch, including unknown commands, is returned here and the buffer
		// emptied for the next call.
		string s = sbOut.ToString();
		sbOut.Clear();
		return s;
	}

	/// <summary>名前かパスで、いま動いているオブジェクトを探す（新しいもの優先）。</summary>
	public static GameObject FindActive(string path)
	{
		// "PATH#N": the N-th (from 0, oldest first) of several objects on the same path, e.g. the first shop card
		int n = path.LastIndexOf('#');
		// A # before the last slash is not an index. "Shop/card#1" asks for the second match of
		// Shop/card, while "A#0/B" is kept whole.
		if (n < path.LastIndexOf('/')) n = -1;	// "PATH#N/CHILD": a child of that one (PlaceholderButton finds it)
		string[] parts = (n < 0 ? path : path.Substring(0, n)).Split('/');
		// Matches by name suffix: "card" matches every active object named card, and "Shop/card"
		// only those whose parent is named Shop.
		var found = EngineHost.AllGameObjects.Where(go => go.activeInHierarchy && EndsWith(go, parts));
		// Without an index, the last match in AllGameObjects order is returned. With one, the
		// match at that position is returned, or null when there are fewer matches.
		return n < 0 ? found.LastOrDefault() : found.ElementAtOrDefault(int.Parse(path.Substring(n + 1)));
	}

	static bool EndsWith(GameObject go, string[] parts)
	{
		Transform t = go.transform;
		// Compares names from the leaf upwards, one parent per part. Running out of parents fails,
		// so a path longer than the object's depth never matches.
		for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.name != parts[i]) return false;
		return true;
	}

	void Tap(string path)
	{
		GameObject go = FindActive(path);
		// Falls back to a built button when nothing is found, or when the match is a placeholder
		// off the map with no OnClick method on any of its scripts.
		if (go == null || (go.isPlaceholder && !OnMap(go) && !HasMethod(go, "OnClick"))) go = PlaceholderButton(path);
		if (go == null) { sbOut.AppendLine("no object: " + path); return; }
		if (OnMap(go))
		{
			// Map objects get a real touch: Began and then Ended at one screen point, with each
			// touch running a frame.
			Vector3 p = TouchPoint(go);
			Touch(new Vector2(p.x, p.y), TouchPhase.Began);
			Touch(new Vector2(p.x, p.y), TouchPhase.Ended);
		}
		else
		{
			// NGUI のクリック（コライダーが切られたボタンには届かない）
			if (go.GetComponents<Collider>().Any(c => !c.enabled)) { sbOut.AppendLine("collider off: " + path); return; }
			// Sends press, release and click in that order; objects without receivers ignore them.
			// One frame runs afterwards.
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Step(FRAME);
		}
	}

	/// <summary>
	/// An object is on the map when it, or any of its ancestors, is named StageDirector.
	/// </summary>
	static bool OnMap(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.name == "StageDirector") return true;
		return false;
	}

	static bool HasMethod(GameObject go, string method)
	{
		// Any instance method with that name counts, public or not, on any script of the object;
		// its parameters are not checked.
		return go.GetComponents<MonoBehaviour>().Any(mb => mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
	}

	/// <summary>プレハブにあったボタン：仮のオブジェクトの下に ButtonBase を作り、_root を ButtonMessageReceiver を持つ祖先にする。</summary>
	static GameObject PlaceholderButton(string path)
	{
		// Needs at least one slash. The part before the last slash must resolve through FindActive
		// to an active placeholder, and the part after it names a direct child of that
		// placeholder.
		int cut = path.LastIndexOf('/');
		if (cut < 0) return null;
		GameObject goParent = FindActive(path.Substring(0, cut));
		if (goParent == null || !goParent.isPlaceholder) return null;
		GameObject go = goParent.transform.Find(path.Substring(cut + 1)).gameObject;
		// a button named "CloseDialog" is the game's CloseDialog button: it sends "CloseDialog" to the dialog
		string receiver = go.name == "CloseDialog" ? "CloseDialog" : "ButtonMessageReceiver";
		// An existing ButtonBase is reused. Otherwise a CloseDialog or a plain ButtonBase is
		// added, depending on the receiver name.
		ButtonBase button = go.GetComponent<ButtonBase>() ?? (receiver == "CloseDialog" ? go.AddComponent<CloseDialog>() : go.AddComponent<ButtonBase>());
		// A _root that is a direct child of the button is a leftover stub and is destroyed; any
		// other _root is only unlinked.
		if (button._root != null && button._root.transform.parent == go.transform) UnityEngine.Object.DestroyImmediate(button._root);
		button._root = null;
		// The search starts at the placeholder parent and stops at the first ancestor with a
		// receiver method. If none is found, _root stays null.
		for (Transform t = goParent.transform; t != null && button._root == null; t = t.parent)
			if (HasMethod(t.gameObject, receiver)) button._root = t.gameObject;
		return go;
	}

	void Touch(Vector2 pos, TouchPhase phase, Vector2 delta = default(Vector2))
	{
		// Always uses finger 0 with one touch per call, and each call is followed by one frame.
		Input.Feed(new UnityEngine.Touch { fingerId = 0, position = pos, deltaPosition = delta, phase = phase });
		Step(FRAME);
	}

	void Drag(string arg)
	{
		// The argument is "PATH DX DY". The last two words are pixel deltas, and everything before
		// them, rejoined with spaces, is the path.
		string[] a = arg.Split(' ');
		GameObject go = FindActive(string.Join(" ", a.Take(a.Length - 2)));
		Vector2 d = new Vector2(float.Parse(a[a.Length - 2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(a[a.Length - 1], System.Globalization.CultureInfo.InvariantCulture));
		// 地面（マップのスクロール）は画面の中ほどを、物はその位置からなぞる。指は止めてから離す
		Vector3 p = go != null && OnMap(go) && go.name != "MapCollider" ? ScrollIntoView(go) : new Vector3(Screen.width / 2 - d.x / 2, Screen.height / 2 - d.y / 2, 0);
		// An off-map or ground drag starts half the delta before the centre, so the stroke is
		// centred. For example, a delta of 200,0 on an 800-wide screen runs from x 300 to x 500.
		Swipe(new Vector2(p.x, p.y), d, true);
	}

	/// <summary>`pinch D`：二本指を画面の中ほどで D ピクセル広げる（負なら狭める）</summary>
	void Pinch(string arg)
	{
		// d is half the requested change, because each finger moves by d; cx and cy are the screen
		// centre.
		float d = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) / 2f, cx = Screen.width / 2, cy = Screen.height / 2;
		for (int i = 0; i <= 5; i++)
		{
			// Each finger starts max(100, 50 - d) from the centre and moves d over five steps. So
			// pinch 200 goes from 200 to 400 px apart, and pinch -200 goes from 300 to 100 px
			// apart.
			float r = Math.Max(100f, 50f - d) + d * i / 5f;
			TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
			// Both fingers are fed together, once per frame, for six frames in all.
			Input.Feed(new UnityEngine.Touch { fingerId = 0, position = new Vector2(cx - r, cy), phase = phase }, new UnityEngine.Touch { fingerId = 1, position = new Vector2(cx + r, cy), phase = phase });
			Step(FRAME);
		}
	}

	/// <summary>一本指でなぞる（hold: 離す前に止めて、マップの慣性を残さない）</summary>
	void Swipe(Vector2 p, Vector2 d, bool hold)
	{
		Touch(p, TouchPhase.Began);
		// Each of the five Moved touches covers one fifth of d and reports that fifth as
		// deltaPosition. With hold, one more Moved touch at the end point carries zero delta, so
		// the swipe takes seven frames.
		for (int i = 1; i <= 5; i++) Touch(new Vector2(p.x + d.x * i / 5f, p.y + d.y * i / 5f), TouchPhase.Moved, new Vector2(d.x / 5f, d.y / 5f));
		if (hold) Touch(new Vector2(p.x + d.x, p.y + d.y), TouchPhase.Moved);
		Touch(new Vector2(p.x + d.x, p.y + d.y), TouchPhase.Ended);
	}

	/// <summary>マップ上の物に触れる画面の位置：物の位置、他の物が重なる（地面なら建物がある）時は、画面の格子点のうち InputDirector の光線がその物に当たる所</summary>
	Vector3 TouchPoint(GameObject go)
	{
		// The ground is tried from the screen centre; any other object is first scrolled into
		// view.
		Vector3 p = go.name == "MapCollider" ? new Vector3(Screen.width / 2, Screen.height / 2, 0) : ScrollIntoView(go);
		// Candidate -1 is the object's own point. Candidates 0 to 47 are cell centres of an 8-by-6
		// grid, so i = 9 is column 1, row 1, at 1.5/8 of the width and 1.5/6 of the height.
		for (int i = -1; i < 48; i++)
		{
			Vector3 q = i < 0 ? p : new Vector3(Screen.width * (i % 8 + 0.5f) / 8, Screen.height * (i / 8 + 0.5f) / 6, 0);
			RaycastHit hit;
			// The ray starts at the world point for that screen position and runs 100 units along
			// (0, -1, √3). A hit counts when it lands on the object or on any of its children.
			if (!Physics.Raycast(new Ray(Camera.main.ScreenToWorldPoint(q), new Vector3(0, -1, Mathf.Sqrt(3))), out hit, 100)) continue;
			for (Transform t = hit.transform; t != null; t = t.parent) if (t == go.transform) return q;
		}
		// When no candidate hits the object, its own screen point is used anyway.
		return p;
	}

	/// <summary>画面の外にあるマップ上の物は、プレイヤーのように地面をなぞって画面に入れる。その画面上の位置を返す。</summary>
	Vector3 ScrollIntoView(GameObject go)
	{
		const float MARGIN = 60f;
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		Vector2 c = new Vector2(Screen.width / 2, Screen.height / 2);
		// At most ten swipes are made, while the object lies within MARGIN of a screen edge or
		// beyond it.
		for (int i = 0; i < 10 && (Math.Abs(p.x - c.x) > c.x - MARGIN || Math.Abs(p.y - c.y) > c.y - MARGIN); i++)
		{
			// Each swipe starts at the centre and moves opposite to the object's offset, clamped
			// to at most MARGIN short of an edge. On an 800 by 600 screen, an object at x 1000
			// gives a swipe of -340 in x.
			Swipe(c, new Vector2(Math.Clamp(c.x - p.x, MARGIN - c.x, c.x - MARGIN), Math.Clamp(c.y - p.y, MARGIN - c.y, c.y - MARGIN)), true);
			p = Camera.main.WorldToScreenPoint(go.transform.position);
		}
		return p;
	}

	/// <summary>`spawn CLASS [field=value ...]`：シーンに置かれていたサンプルやツール。値はインスペクターで設定されていたもの（Vector3 は x,y,z）。</summary>
	void Spawn(string arg)
	{
		string[] words = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// The class is looked up by its full name in the game assembly; for an unknown name
		// nothing is created.
		Type type = typeof(TipsGUI).Assembly.GetType(words[0]);
		if (type == null) { sbOut.AppendLine("no class: " + words[0]); return; }
		Component c = GameObject.CreatePlaceholder(words[0]).AddComponent(type);
		// Each word after the class is field=value, split at the first =, for example "spawn CLASS
		// speed=1.5 offset=0,1,2". Private fields are found as well.
		foreach (string[] kv in words.Skip(1).Select(w => w.Split(new[] { '=' }, 2)))
		{
			FieldInfo f = type.GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Vector3 fields take three comma-separated numbers. Every other field type goes
			// through Convert.ChangeType in invariant culture.
			float[] v = f.FieldType == typeof(Vector3) ? kv[1].Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray() : null;
			f.SetValue(c, v != null ? new Vector3(v[0], v[1], v[2]) : Convert.ChangeType(kv[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
		}
		Step(FRAME);
	}

	/// <summary>動いているオブジェクトとラベルの文字を表示する。</summary>
	void Show()
	{
		// Walks each active root object's tree. It then appends the GUI labels, the device
		// notifications and the Etcetera notifications, and the last alert with its buttons in
		// brackets.
		foreach (GameObject go in EngineHost.AllGameObjects.Where(g => g.transform.parent == null && g.activeInHierarchy))
			ShowTree(go.transform, 0);
		foreach (string s in GUI.lastLabels) sbOut.AppendLine("[gui] " + s);
		// Each device entry prints its key, then the inner pair's Value as seconds and the inner
		// pair's Key as the text.
		foreach (var n in AndroidBinding.localNotifications.Concat(IosBinding.localNotifications)) sbOut.AppendLine("[device notification] " + n.Key + " in " + n.Value.Value + "s: " + n.Value.Key);
		foreach (var n in EtceteraAndroid.notifications) sbOut.AppendLine("[notification] " + n.id + " in " + n.secondsFromNow + "s: " + n.subtitle);
		EtceteraAndroid.Alert alert = EtceteraAndroid.lastAlert;
		if (alert != null) sbOut.AppendLine("[alert] " + alert.title + ": " + alert.message + " [" + string.Join("] [", alert.buttons) + "]");
	}

	void ShowTree(Transform t, int depth)
	{
		// An inactive object is skipped together with its whole subtree.
		if (!t.gameObject.activeInHierarchy) return;
		UILabel label = t.GetComponents<UILabel>().FirstOrDefault();
		// Only the first UILabel counts, and only when it is enabled and has text. Newlines print
		// as \n so that each object stays on one line.
		string text = label != null && label.enabled && !string.IsNullOrEmpty(label.text) ? " \"" + label.text.Replace("\n", "\\n") + "\"" : "";
		foreach (AudioSource a in t.GetComponents<AudioSource>())
			if (a.clip != null) text += " (" + (a.mute ? "muted " : "") + (a.isPlaying ? "playing " : "") + a.clip.name + ")";
		// マップとその上の物の位置（マップの座標 x,z）、メインカメラのズーム
		if (t.name == "StageDirector" || (t.parent != null && t.parent.name == "StageDirector" && t.name != "map"))
			text += string.Format(System.Globalization.CultureInfo.InvariantCulture, " @{0:0.0},{1:0.0}", t.localPosition.x, t.localPosition.z);
		Camera cam = t.GetComponents<Camera>().FirstOrDefault();
		// Only the camera that Camera.main returns shows its orthographicSize as zoom.
		if (cam != null && cam == Camera.main) text += string.Format(System.Globalization.CultureInfo.InvariantCulture, " zoom {0:0.0}", cam.orthographicSize);
		// Indents two spaces per level of depth.
		sbOut.AppendLine(new string(' ', depth * 2) + t.name + text);
		foreach (Transform c in t) ShowTree(c, depth + 1);
	}

	/// <summary>
	/// True once EngineHost reports a quit request; Program checks it before reading each line.
	/// </summary>
	public bool quit { get { return EngineHost.quitRequested; } }
}
