/*
 * Builds the list button for one dinosaur and reacts to clicks on it. Init takes the name label
 * and root from a base button, writes the upper-cased name, creates a badge sprite child, and then
 * calls SetDinosaurStatus to pick the badge from the dinosaur's status code. Only the LEVEL status
 * also gets a black number label showing the level computed from experience. A click is ignored
 * while ActionManager.action is set. Otherwise a breeding dinosaur selects the Lab, an exploring
 * one selects the ExploreCamp, and any other status asks the HabitatSelection on the root for a
 * dialog. The dinosaur's own sound is then played.
 */
using DinosaurLib;
using UnityEngine;
using System;

/// <summary>
/// 恐竜ボタン
/// </summary>
public class DinosaurButton : MainChoiseButton
{
		//------------------------------------------------------
		//メンバー
		//------------------------------------------------------
		#region メンバー

		public Dinosaur _dinosaur;		//親のDinosaurクラス
		/// <summary>
		/// Created once in Init and shared by SetDinosaurStatus; the label exists only when
		/// SetDinosaurStatus ran the LEVEL case.
		/// </summary>
		private UISprite _batchImage;
		private UILabel _batchLabel;

		/// <summary>
		/// Local offsets inside this button for the badge sprite and the level number.
		/// </summary>
		private readonly Vector3 BATCH_IMAGE_POSITION = new Vector3 (70f, 21f, 0f);
		private readonly Vector3 BATCH_TEXT_POSITION = new Vector3 (93f, 0f, 0f);

		/// <summary>
		/// Values compared against cData.status; any other status keeps the bare "icon_main_badge"
		/// sprite and gets no label.
		/// </summary>
		private const int LEVEL = 1;
		private const int PARENT = 2;
		private const int EXPLORATION = 3;

		#endregion

		//------------------------------------------------------
		//クリック判定処理関連
		//------------------------------------------------------
		#region クリック判定処理関連

		void OnClick ()
		{
			if (ActionManager.action)
				return;

				if(_dinosaur.cData.status == PARENT)//育成中
				{
					Lab lab = GameObjectList.lab.GetComponentInChildren<Lab>();
					lab.MSelectObject();
				}
				else if(_dinosaur.cData.status == EXPLORATION)//探検へ行っている
				{
					ExploreCamp camp = GameObjectList.exploreCamp.GetComponentInChildren<ExploreCamp>();
					camp.MSelectObject();
				}
				else
				{	
					// The root is taken from Init's base button; when it is missing, the button's
					// grandparent is used and cached.
					if(!_root)
					{
						_root = transform.parent.parent.gameObject;
					}
					_root.GetComponent<HabitatSelection>().MakeDinosaurDialog(this);
				}

				//SE
				GameObject obj = GameObject.Find("SEObject");
				AudioSource source = obj.GetComponent<AudioSource>();
				
				// The clip path is "Music/dinosaur" plus the master sound value, so a sound of 5
				// loads "Music/dinosaur5"; volume is 1 with SE enabled and 0 otherwise, so the
				// clip still plays, silently.
				source.PlayOneShot(Resources.Load("Music/dinosaur" + _dinosaur.cMaster.sound) as AudioClip,(Option.GetOption(Option.OPTION_TYPE.SE_ENABLED)?1:0));
		}

		#endregion
		//------------------------------------------------------
		//初期化処理関連
		//------------------------------------------------------
		#region 初期化処理関連

		/// <summary>
    	/// 初期化
    	/// </summary>
		/// <param name="selection">恐竜の情報</param>
		/// <param name="baseButton">元になるボタン</param>
    	public void Init(Dinosaur selection, MainChoiseButton baseButton)
    	{
			// The label and root come from the base button so that SettingDinosaurName below has a
			// label to write into.
			_buttonName = baseButton._buttonName;
    		_root =	baseButton._root;
			_dinosaur = selection;
			
			//恐竜名設定
			SettingDinosaurName(_dinosaur.cData.dinosaur_name.ToUpper());

			//バッチ画像
			GameObject image = new GameObject();
			image.name = "batchImage";
			image.transform.parent = transform;
			// The badge uses the button's layer so it is drawn by the same UI camera.
			image.layer = gameObject.layer;
			image.transform.localPosition = BATCH_IMAGE_POSITION;
			_batchImage = image.AddComponent<UISprite>();
			_batchImage.pivot = UIWidget.Pivot.TopLeft;

			// This must run after _batchImage is created, because it sets the badge's atlas and
			// sprite.
			SetDinosaurStatus();
		}

		/// <summary>
    	/// 恐竜状態設定
    	/// </summary>
    	private void SetDinosaurStatus()
    	{
			GameObject mainPage = Resources.Load("Atlas/MainPage/MainPage") as GameObject;
			_batchImage.atlas = mainPage.GetComponent<UIAtlas>();
			// The status suffix is appended below, so for example LEVEL produces
			// "icon_main_badgelevel".
			_batchImage.spriteName = "icon_main_badge";
			_batchImage.depth = 3;

			switch(_dinosaur.cData.status)
			{
			case LEVEL:
				_batchImage.spriteName += "level";
				GameObject batchText = new GameObject();
				batchText.name = "batchLabel";
				batchText.transform.parent = transform;
				batchText.layer = gameObject.layer;
				batchText.transform.localScale = new Vector3(18f,18f,1f);
				batchText.transform.localPosition = BATCH_TEXT_POSITION;
				batchText.transform.localRotation = Quaternion.identity;
				_batchLabel = batchText.AddComponent<UILabel>();
				GameObject font = Resources.Load("Atlas/Font/ArialBlackFont32") as GameObject;
				_batchLabel.font = font.GetComponent<UIFont>();
				// Shows the level derived from exp, the same number UpgradeIcon later writes.
				_batchLabel.text = "" + Dinosaur.CalcDinosaurLv(_dinosaur.cData.exp);
				_batchLabel.depth = 4;
				_batchLabel.color = Color.black;
				break;

			case PARENT:
				_batchImage.spriteName += "breed";
				// Removes a level label component left from an earlier LEVEL status, since
				// breeding and exploring badges show no number.
				if(_batchLabel)
					Destroy(_batchLabel);
				break;

			case EXPLORATION:
				_batchImage.spriteName += "explore";
				if(_batchLabel)
					Destroy(_batchLabel);
				break;

			default:
				break;
			}

			// Resizes the sprite to its pixel size only after the final sprite name is set.
			_batchImage.MakePixelPerfect();

		}
		

		/// <summary>
    	/// 恐竜の名前設定
    	/// </summary>
    	/// <param name="setName">設定する名前</param>
    	public  void SettingDinosaurName(string setName)
    	{
			_buttonName.text = setName.ToUpper();
			// Fits the label text to a width of 100.
			MainSelection.SetTextSize(_buttonName,100);
		}

		/// <summary>
    	/// アイコン選定
    	/// </summary>
		/// <param name="lv">恐竜のレベル情報</param>
    	public void UpgradeIcon(int lv)
    	{
    		// Only level 4 swaps the button icon to the second-generation icon; every level
    		// updates the number.
    		if(lv == 4)
    		{
				UISprite icon = transform.Find("buttonIcon").GetComponent<UISprite>();

				icon.spriteName = Dinosaur.DinosaurIconName(_dinosaur.cMaster.id,Dinosaur.Generation.GENERATION_2ND);
				icon.MakePixelPerfect();
    		}
			
			_batchLabel.text = "" + lv;
    	}

		#endregion


}
