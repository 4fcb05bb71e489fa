/*
 * Shows a message dialog with an icon, a title and text, and one close path. Initalize sets it up
 * for a chosen page and can fire the level-up sound and particles. ApplicationQuitinit sets it up
 * as a quit notice; after that, closing the dialog or pausing the application quits the
 * application instead of closing the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//　OKだけのダイアログクラス
public class OKDialog : Dialog
{
	// アイコン種類
	public enum ICON_TYPE
	{
		SORRY,
		EXCLAMATION,
		GIFT,
	}

	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _word;

	[SerializeField]
	private UISprite _icon;

	private bool applicationQuit = false;
	
	// アイコン設定
	private readonly string[] ICON_NAME = {
		"icon_dlg_sorry",
		"icon_dlg_exclamation",
		"icon_dlg_gift"
	};

	// パーティクル配置
	private static Vector3[] PARTICLE_POSITION = new Vector3[]{
		new Vector3(235f, -90f, -100f),
		new Vector3(-120f, 200f, -100f),
		new Vector3(306f, 116f, -100f)
	};


	// ダイアログの初期化
	public void Initalize(ICON_TYPE path, string title ,string word, Page_Kind pageType, bool fireworks = false)
	{
		// The enum value indexes ICON_NAME: SORRY 0, EXCLAMATION 1, GIFT 2.
		this._icon.spriteName = ICON_NAME[(int)path];
		this._icon.MakePixelPerfect();

		this._title.text = title;
		this._word.text = word;

		this.SetAnchorCamera(pageType);

		// 音とパーティクル。連結させたくないのでパーティクルのみ判定
		if( fireworks){
			this.StartCoroutine(this.EmitLevelUpParticle());
		}
	}

	// アプリケーション終了時に呼び出されるセット関数
	public void ApplicationQuitinit(string title ,string word)
	{
		applicationQuit = true;

		this._icon.spriteName = ICON_NAME[1];
		this._icon.MakePixelPerfect();
		
		this._title.text = title;
		this._word.text = word;
		this.SetAnchorCamera(Page_Kind.MAIN);
	}

	// アプリケーション終了のポーズ判定
	void OnApplicationPause(bool isPause)
	{
		if( applicationQuit){
			// Once the dialog is set up as a quit notice, sending the application to the
			// background also quits it.
			Application.Quit();
		}
	}

	// レベルアップのパーティクル発射処理
	private IEnumerator EmitLevelUpParticle()
	{
		SoundManager.PlaySE(SoundManager.SE_TYPE.LEVEL_UP);
		List<GameObject> effectList = new List<GameObject>();
		GameObject effect = Resources.Load( "Prefab/Particle/LevelUpEffect") as GameObject;
		// ポジションの数だけ配置
		foreach( var pos in OKDialog.PARTICLE_POSITION)
		{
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
			
			// Bursts fire half a second apart, at 0, 0.5 and 1 second.
			yield return new WaitForSeconds( 0.5f );
		}
	}

	// ダイアログを閉じる
	private void CloseDialog()
	{
		// アプリケーションかどうか
		if( applicationQuit){
			Application.Quit();
			return;
		}
		base.CloseDialog();
	}
}
