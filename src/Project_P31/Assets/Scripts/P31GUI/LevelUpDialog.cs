/*
 * Shows the level-up dialog: it plays the level-up sound, shows the new level, fires particle
 * bursts, loads the flavour text for the level, lays out one or two text boxes, and may ask the
 * player for a store review. Initalize drives all of it. The particle and review steps run as
 * coroutines, and the text is set before either of them yields. Layout values are fixed per mode:
 * at level 10 or below one box is used and the second is hidden, and above it both are used with
 * smaller boxes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//　レベルアップ時にでるダイアログクラス
[ExecuteInEditMode]
public class LevelUpDialog : Dialog {

	/// <summary>
	/// Levels above this value use the two-box layout; level 10 itself still gets one box.
	/// </summary>
	private const int ERA2_LEVEL = 10;

	// パーティクルのパス
	private static string PREFAB_PATH_LEVELUP_EFFECT = "Prefab/Particle/LevelUpEffect";

	// パーティクル配置
	private static Vector3[] PARTICLE_POSITION = new Vector3[]{
		new Vector3(235f, -90f, -100f),
		new Vector3(-120f, 200f, -100f),
		new Vector3(306f, 116f, -100f)
	};

	// 開発途中でゲーム内容が更新のたびにダイアログの配置を変更しているため、
	// 最終調整用配置想定値で、一時的に管理しています

	//水色ダイアログの場合の位置保持
	private static readonly Vector3 LEVELUP_ONE_WORD_ROOT_POSITION = new Vector3(-100f, 74f, 0f);
	private static readonly Vector3 LEVELUP_ONE_WORD_ROOT_SIZE = new Vector3(446f, 248f, 0f);
	private static readonly Vector3 LEVELUP_ONE_WORD_TITLE_POSITION = new Vector3(223f, -31f, 0f);
	private static readonly Vector3 LEVELUP_ONE_WORD_POSITION = new Vector3(16f, -70f, 0f);

	private static readonly Vector3 LEVELUP_ONE_ICON_POSITION = new Vector3(122f, 285f, 0f);
	private static readonly Vector3 LEVELUP_ONE_TITLE_POSITION = new Vector3(-338f, 245f, 0f);
	private static readonly Vector3 LEVELUP_ONE_BUTTON_POSITION = new Vector3(12f, -201f, 0f);
	private static readonly Vector3 LEVELUP_ONE_BG_POSITION = new Vector3(-404f, 205f, 0f);
	private static readonly Vector3 LEVELUP_ONE_BG_SIZE = new Vector3(808f, 459f, 0f);
	private static readonly Vector3 LEVELUP_ONE_MONICA_POSITION = new Vector3(-402f, 144f, 0f);

	// 白ダイアログの場合の位置保持
	private static readonly Vector3[] LEVELUP_TWO_WORD_ROOT_POSITION = new Vector3[]{
		new Vector3(-100f, 134f, 0f),
	 	new Vector3(-100f, -50f, 0f)
	};
	private static readonly Vector3 LEVELUP_TWO_WORD_ROOT_SIZE = new Vector3(446f, 178f, 0f);
	private static readonly Vector3 LEVELUP_TWO_WORD_TITLE_POSITION = new Vector3(223f, -25f, 0f);
	private static readonly Vector3 LEVELUP_TWO_WORD_POSITION = new Vector3(16f, -44f, 0f);

	private static readonly Vector3 LEVELUP_TWO_ICON_POSITION = new Vector3(122f, 320f, 0f);
	private static readonly Vector3 LEVELUP_TWO_TITLE_POSITION = new Vector3(-338f, 281f, 0f);
	private static readonly Vector3 LEVELUP_TWO_BUTTON_POSITION = new Vector3(12f, -236f, 0f);
	private static readonly Vector3 LEVELUP_TWO_BG_POSITION = new Vector3(-404f, 241f, 0f);
	private static readonly Vector3 LEVELUP_TWO_BG_SIZE = new Vector3(808f, 530f, 0f);
	private static readonly Vector3 LEVELUP_TWO_MONICA_POSITION = new Vector3(-402f, 109f, 0f);

	private const string LEVELUP_ONE_BG_SPRITE_NAME = "bg_dlg_richframebig";
	private const string LEVELUP_TWO_BG_SPRITE_NAME = "bg_dlg_richframesmall";

	// レビューレベル計算用変数
	private static readonly int[] REVIEW_LEVEL = new int[] {6, 9, 12, 15, 18};
	// レビューセーブキー
	private const string REVIEW_SAVE_KEY = "reviewFlag";
	// レビュー時の戻り関数名
	private const string REVIEW_METHOD_NAME = "ReviewAction";
	// レビュー表示前の待ち時間
	private const float REVIEW_WAIT_TIME = 1f;

	public UILabel playerLevelText;	// 画面表示レベル
	public UILabel[] levelUpText;	// レベルアップ文字
	public UILabel[] levelUpTitle;	// 紫ダイアログタイトル文字

	public UnityEngine.TextAsset[] lvupWardList = new UnityEngine.TextAsset[2]; //テキストファイル;
	public GameObject bgRich;
	public GameObject[] textEreaRootObject = new GameObject[2]; //表示するテキストを持つルートオブジェクト
	public GameObject levelUpIconRoot;
	public GameObject levelUpTitleRoot;
	public GameObject okButtonRoot;
	public GameObject monicaRoot;

	// 初期化
	public void Initalize(int level)
	{
		this.SetAnchorCamera(Page_Kind.MAIN);

		SoundManager.PlaySE(SoundManager.SE_TYPE.LEVEL_UP);
		// プレイヤーレベル表示
		this.playerLevelText.text = level.ToString ();
		this.StartCoroutine(this.EmitLevelUpParticle());
		// レビュー判定
		StartCoroutine(this.Review());
		// テキスト表示
		SetLevelUpText (level);
	}

	/// <summary>
	/// ダイアログのテキストを変更する
	/// エラー率減少のため 恐竜追加１０回避けは直書きの可能性アリ
	/// </summary>
	/// <param name="level">Level.</param>
	public void SetLevelUpText(int level){

		string strTop = "Files/dinosaurLvup_top";
		string strUnder = "Files/dinosaurLvup_under";

		// Japanese picks the "_jp" variants of both text files; any other language uses the base
		// files.
		if( Localization.instance.currentLanguage == "Japanese"){
			strTop += "_jp";
			strUnder += "_jp";
		}

		UnityEngine.TextAsset[] textList = new UnityEngine.TextAsset[2];

		textList[0] = Resources.Load(strTop) as UnityEngine.TextAsset;
		textList[1] = Resources.Load(strUnder) as UnityEngine.TextAsset;

		// Each file is a list of entries separated by a comma and newline, and entry level-1 is
		// the text for that level. Both files therefore need at least as many entries as the
		// highest level shown.
		string[] LifeWard = SeparateStringLevelUpWard(textList[0].text);
		string[] HistoryWard = SeparateStringLevelUpWard(textList[1].text);

		// For example, level 11 takes the two-box branch and shows entry 10 from each file, while
		// level 10 takes the one-box branch and shows only entry 9 of the top file.
		if( level > ERA2_LEVEL ){
			this.monicaRoot.transform.localPosition = LEVELUP_TWO_MONICA_POSITION;
			this.okButtonRoot.transform.localPosition = LEVELUP_TWO_BUTTON_POSITION;

			this.levelUpIconRoot.transform.localPosition = LEVELUP_TWO_ICON_POSITION;
			this.levelUpTitleRoot.transform.localPosition = LEVELUP_TWO_TITLE_POSITION;

			this.bgRich.transform.localPosition = LEVELUP_TWO_BG_POSITION;
			this.bgRich.transform.localScale = LEVELUP_TWO_BG_SIZE;

			this.textEreaRootObject[0].transform.localPosition = LEVELUP_TWO_WORD_ROOT_POSITION[0];
			this.textEreaRootObject[1].transform.localPosition = LEVELUP_TWO_WORD_ROOT_POSITION[1];
			this.textEreaRootObject[0].GetComponentInChildren<UISprite>().transform.localScale = LEVELUP_TWO_WORD_ROOT_SIZE;
			this.textEreaRootObject[1].GetComponentInChildren<UISprite>().transform.localScale = LEVELUP_TWO_WORD_ROOT_SIZE;

			this.textEreaRootObject[0].GetComponentInChildren<UISprite>().spriteName = LEVELUP_TWO_BG_SPRITE_NAME;
			this.textEreaRootObject[1].GetComponentInChildren<UISprite>().spriteName = LEVELUP_TWO_BG_SPRITE_NAME;

			levelUpTitle[0].transform.localPosition = levelUpTitle[1].transform.localPosition = LEVELUP_TWO_WORD_TITLE_POSITION;

			levelUpText[0].text = LifeWard[level - 1];
			levelUpText[1].text = HistoryWard[level - 1];
			levelUpText[0].transform.localPosition = levelUpText[1].transform.localPosition = LEVELUP_TWO_WORD_POSITION;
		}
		else{
			this.monicaRoot.transform.localPosition = LEVELUP_ONE_MONICA_POSITION;
			this.okButtonRoot.transform.localPosition = LEVELUP_ONE_BUTTON_POSITION;
			this.levelUpIconRoot.transform.localPosition = LEVELUP_ONE_ICON_POSITION;
			this.levelUpTitleRoot.transform.localPosition = LEVELUP_ONE_TITLE_POSITION;

			this.bgRich.transform.localPosition = LEVELUP_ONE_BG_POSITION;
			this.bgRich.transform.localScale = LEVELUP_ONE_BG_SIZE;

			this.textEreaRootObject[0].transform.localPosition = LEVELUP_ONE_WORD_ROOT_POSITION;
			this.textEreaRootObject[0].GetComponentInChildren<UISprite>().transform.localScale = LEVELUP_ONE_WORD_ROOT_SIZE;
			this.textEreaRootObject[0].GetComponentInChildren<UISprite>().spriteName = LEVELUP_ONE_BG_SPRITE_NAME;

			levelUpTitle[0].transform.localPosition = LEVELUP_ONE_WORD_TITLE_POSITION;

			levelUpText[0].text = LifeWard[level - 1];
			levelUpText[0].transform.localPosition = LEVELUP_ONE_WORD_POSITION;

			//もう一つ潰す
			textEreaRootObject[1].SetActive(false);
		}

	}

	// テキスト分割
	private static string[] SeparateStringLevelUpWard(string ward)
	{
		// The separator is the two characters comma plus newline, so a comma followed by "\r\n" is
		// not split there.
		string[] tmp = {",\n"};
		
		// StringSplitOptions.None keeps empty entries, so a trailing separator yields an empty
		// last element and the indexes stay aligned with levels.
		string[] newString = ward.Split(tmp, System.StringSplitOptions.None );

		return newString;
	}

	// レビュー表示判定
	public IEnumerator Review(){

		// 待ち時間
		yield return new WaitForSeconds(REVIEW_WAIT_TIME);



		// The current level comes from CalcPlayerLv, not from the level passed to Initalize. The
		// loop does not exit early, but at most one value in the list can match in a pass.
		foreach( var i in REVIEW_LEVEL){

			// 条件が合っているか判定
			if(CalcPlayerLv.CalcLv () == i && PlayerPrefs.HasKey(REVIEW_SAVE_KEY) == false){

				// This call passes this object's name and the string "ReviewAction", which names
				// the public method below, so the two must stay in step.
				PlatformManager.MoveReviewPage(gameObject.name, REVIEW_METHOD_NAME);

				// レビュー実行処理
				EtceteraAndroidManager.alertButtonClickedEvent += ReviewButtonAction;
			}
		}
	}

	// レビュー
	public void ReviewAction(){

		// 送りに行ったことを保存
		DebugPlayMode.Log("receive");
		// Saving the key makes the HasKey check fail on later level-ups, so the prompt is not
		// offered again.
		PlayerPrefs.SetInt(REVIEW_SAVE_KEY, 1);
	}
	
	// レビュー後の処理
	public void ReviewButtonAction(string buttonName){
		switch( buttonName ){
			// "Yes" records the review, calls the static GoToAppPage method on the Android
			// activity class, then quits the application.
			case "Yes":
			{
				ReviewAction();
				AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
				cls_UnityPlayer.CallStatic("GoToAppPage");
				Application.Quit();
				break;
			}

			default:
			{
				break;
			}
		}



		// 今だけ
		EtceteraAndroidManager.alertButtonClickedEvent -= ReviewButtonAction;
		
	}

	// レベルアップのパーティクル発射処理
	private IEnumerator EmitLevelUpParticle()
	{
		List<GameObject> effectList = new List<GameObject>();
		GameObject effect = Resources.Load( PREFAB_PATH_LEVELUP_EFFECT) as GameObject;
		// ポジションの数だけ配置
		foreach( var pos in PARTICLE_POSITION)
		{
			// Unity keeps the world transform when reparenting, so the scale is reset to make each
			// effect unit-sized under the anchor.
			GameObject tmpObj = GameObject.Instantiate(effect) as GameObject;
			tmpObj.transform.parent = this._anchor.transform;
			tmpObj.transform.localScale = Vector3.one;
			tmpObj.transform.localPosition = pos;
			effectList.Add(tmpObj);
		}
		// 個数分だけ再生
		foreach( var obj in effectList)
		{
			var particles = obj.GetComponentsInChildren<ParticleEmitter>();
			foreach( var particle in particles)
			{
				particle.Emit();
			}

			// The wait follows each effect, so the three bursts fire at 0, 0.5 and 1 second and
			// the coroutine ends 1.5 seconds after it starts.
			yield return new WaitForSeconds( 0.5f );
		}
	}
}
