/*
 * Shows the detail card for one placed dinosaur and handles feeding, moving, selling and renaming
 * it. Init must run first with the tapped DinosaurButton: it caches the dinosaur's data, fills the
 * labels, loads the model for its generation, fits it inside the icon box and records where the
 * word panel starts. Update needs mainValue, which Init sets, and only clamps the word panel's
 * scrolling after Init has finished. Button names go through ButtonMessageReceiver, and each
 * action is first checked by CheckTutorial. Each feed adds one exp, and every fourth feed runs
 * DinosaurLvUp. Renaming uses a keyboard that KeyboardCheck polls every frame.
 */
using UnityEngine;

public class DinosaurDetailDialog : Dialog
{
	/// <summary>
	/// These two limits bound the fitted model in SetDinosaurSize; ICON_MAX_WIDTH is also the width
	/// limit for the name label.
	/// </summary>
	private const int ICON_MAX_WIDTH = 205;
	private const int ICON_MAX_HEIGHT = 250;
	private const int DINOSAUR_NAME_WITDH = 205;
	private const int DINOSAUR_TYPE_WIDTH = 200;
	private const int TUTORIAL_FEED_COUNT = 4;
	/// <summary>
	/// The scroll slack, in panel units, that lets the word panel move past its resting position
	/// before it is clamped.
	/// </summary>
	private const float _SLIDE_LIMIT = 30.0f;

	public const string NEO_NAME_PREFIX = "Neo ";

	public UILabel _dinosaurName;
	public UILabel _dinosaurType;
	public UILabel _dinosaurLv;
	public UILabel _coinRate;
	public UILabel _habitat;
	public UILabel _info;
	public UILabel _needFood;
	public UISprite _cardTop;
	public UISprite _cardIcon;
	public UnityEngine.Transform _feedButton;
	public UnityEngine.Transform _cardCenter;
	public SsSprite _dinosaur;

	private DinosaurAnimation _dinosaurAnimation;
	private Dinosaur _dinosaurStatus;
	private DinosaurButton _dinosaurButton;
	private KeyBoardController _keyboard;
	private string _berforeKeyboard;
	[SerializeField]private DinosaurProgressBar _progressBar;
	private Vector2 _progressBarSize = new Vector2( 390, 21 );
	/// <summary>
	/// Counts name taps during the tutorial, so only the first tap is accepted.
	/// </summary>
	private int tutorialActionCount;

	[SerializeField] private UILabel _word;
	[SerializeField] private UIPanel _word_uipanel;
	[SerializeField] private UIDraggablePanel _word_uidraggablepanel;
	private Vector3 _uipanel_initial_position;
	private Vector4 _uipanel_initial_cliprange;
	private float _SLIDE_LIMIT_UP;
	private float _SLIDE_LIMIT_DOWN;
	/// <summary>
	/// Set last in InitializeSlideSetting, so CheckSlideLimit never clamps against start values
	/// that were never recorded.
	/// </summary>
	private bool _bUpdateFlag = false;

	private MainValue mainValue;

	void Update()
	{
		KeyboardCheck();
		mainValue.SetValue();

		if(!_bUpdateFlag) return;
		CheckSlideLimit();
	}
	
	public void Init( DinosaurButton selection )
	{
		mainValue = GameObject.Find("Value").GetComponent<MainValue>();

		_keyboard = null;
		_dinosaurButton = selection;
		_dinosaurStatus = selection._dinosaur;
		_dinosaurAnimation = _dinosaur.GetComponent<DinosaurAnimation>();

		// CheckAttribute returns null for ids outside 0–8, and the sprite name is then just the
		// prefix.
		_cardTop.spriteName = "card_tops_" + CheckAttribute( _dinosaurStatus.cMaster.dinosaurAttributeId);
		_cardIcon.spriteName = Dinosaur.AttributeIconName( _dinosaurStatus.cMaster.dinosaurAttributeId );
		SetDinosaurDetail();
		SetAnchorCamera(Page_Kind.MAIN);

		InitializeSlideSetting();
	}

	private void SetDinosaurSize()
	{
		// Both axes are divided by the dialog's x lossy scale. The model is only ever shrunk,
		// uniformly, to fit 205x250. For a 410x300 sprite the aspect 1.37 is above 0.82, so it is
		// limited by width: x = 2 and it becomes 205x150. For a 100x500 sprite it is limited by
		// height and becomes 50x250.
		float DINOSAUR_SPRITES_WIDTH = ( _dinosaur.renderer.bounds.size.x / gameObject.transform.lossyScale.x);
		float DINOSAUR_SPRITES_HEIGHT = ( _dinosaur.renderer.bounds.size.y / gameObject.transform.lossyScale.x);
		float scale = DINOSAUR_SPRITES_WIDTH / DINOSAUR_SPRITES_HEIGHT;

		float s = (float)ICON_MAX_WIDTH / ICON_MAX_HEIGHT;
		if( scale > s )
		{
			if( DINOSAUR_SPRITES_WIDTH > ICON_MAX_WIDTH )
			{
				float x = DINOSAUR_SPRITES_WIDTH / ICON_MAX_WIDTH;
				_dinosaur.transform.localScale = new Vector3(_dinosaur.transform.localScale.x / x, _dinosaur.transform.localScale.y / x, 1.0f );
			}
		}
		else
		{
			if( DINOSAUR_SPRITES_HEIGHT > ICON_MAX_HEIGHT )
			{
				float y = DINOSAUR_SPRITES_HEIGHT / ICON_MAX_HEIGHT;
				_dinosaur.transform.localScale = new Vector3(_dinosaur.transform.localScale.x / y, _dinosaur.transform.localScale.y / y, 1.0f );
			}
		}

		if( _dinosaurStatus.cMaster.dinosaurAttributeId  == 3 )
		{
			_dinosaur.transform.localPosition = new Vector3(126,-200,-10); //雨竜の登場位置を調整
		}
	}

	private void SetDinosaurDetail()
	{
		// rateMinites is indexed with lv-1, so the level must run from 1 up to rateMinites.Length.
		int lv = Dinosaur.CalcDinosaurLv( _dinosaurStatus.cData.exp );
		_dinosaurLv.text = "LV." + lv;
		_coinRate.text = string.Format( "{0:#,0}", _dinosaurStatus.cMaster.rateMinites[lv-1] ) + Localization.instance.Get("/min");

		_dinosaurType.text = _dinosaurStatus.cMaster.name;
		_info.text = _dinosaurStatus.cMaster.info;
		AddHatchingTime(_info,_dinosaurStatus.cMaster.hatchingTime);

		_dinosaurName.text = _dinosaurStatus.cData.dinosaur_name;
		SetTextSize(_dinosaurName, ICON_MAX_WIDTH);
		SetTextSize(_dinosaurType, DINOSAUR_TYPE_WIDTH);

		_habitat.text = DinosaurLib.DApiReceiverData.masterDinosaurAttributes[_dinosaurStatus.cMaster.dinosaurAttributeId-1].name;

		// The bar shows progress within the current level: exp 6 gives 6 % 4 = 2, which is 0.5
		// filled.
		_progressBar.Init(_progressBarSize, (_dinosaurStatus.cData.exp % 4 ) * ( 1.0f /4.0f), DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN );

		// The cost is 5 * 2^(lv + eraId - 2). For lv 3 in era 1 that is 5 * 4 = 20. At the last
		// level, exp is overwritten with 36 and feeding is disabled instead.
		if( lv != _dinosaurStatus.cMaster.rateMinites.Length )
			_needFood.text = string.Format( "{0:#,0}", 5*(int)Mathf.Pow(2, (lv + _dinosaurStatus.cMaster.eraId - 1) - 1 ) );
		else
		{
			_dinosaurStatus.cData.exp = 36; 
			NonActiveFeedButton();
		}

		Dinosaur.Generation generation = Dinosaur.CalcGeneration( lv );
		string dinosaurpath = Dinosaur.DinosaurPath( _dinosaurStatus.cMaster.id, generation );
		// The scale is reset to the generation size before SetDinosaurSize measures the bounds, so
		// each fit starts from that size and not from an earlier shrink.
		_dinosaur.transform.localScale = Dinosaur.CheckGenerationSize( _dinosaurStatus.cData );

		GameObject go =  Resources.Load( dinosaurpath ) as GameObject;
		_dinosaur.Animation = go.GetComponent<SsSprite>().Animation;

		SetDinosaurSize();

		// The animation component takes the prefab's name before Initalize runs.
		_dinosaurAnimation.name = go.name;
		_dinosaurAnimation.Initalize( _dinosaurStatus.cMaster.id );
	}

	private void ButtonMessageReceiver( string buttonName )
	{
		// Any name not listed is ignored. A button the tutorial rejects does nothing.
		switch( buttonName )
		{
		case "feed":
			if( !CheckTutorial(Button_Kind.FEED ) )	return;
			FeedDinosaur();
			break;
		case "move":
			if( !CheckTutorial(Button_Kind.MOVE ) )	return;
			MoveDinosaur();
			break;
		case "sell":
			if( !CheckTutorial(Button_Kind.SELL ) )	return;
			MakeSellDialog();
			break;
		case "name":
			if( !CheckTutorial(Button_Kind.NAME ) )	return;
			CreateKeyboard();
			break;
		default:
			break;
		}
	}

	private void ChangeDinosaurName( string changeName )
	{
		// The label, the stored data and the field button are all updated, so the three names stay
		// the same.
		_dinosaurName.text = changeName;
		_dinosaurStatus.cData.dinosaur_name = changeName;
		_dinosaurButton.SettingDinosaurName( changeName );
	}

	private void MoveDinosaur()
	{
		CloseDialog();
		ObjectCollider.goSelectedObject.GetComponent<Habitat>().MStartMoveDinosaur(_dinosaurStatus);
	}

	private void MakeSellDialog()
	{
		// The price is half of coinsToBuy, using integer division: 25 gives 12.
		MainGUI.GetMainGUI().SetSellDialog(SellDialog.SellType.Dinosaur, _dinosaurStatus.cMaster.coinsToBuy / 2, this.gameObject);
	}
	
	private void SellDinosaur()
	{
		CloseDialog();
		ObjectCollider.goSelectedObject.GetComponent<Habitat>().MSellDragon( ref _dinosaurStatus );
	}
	
	private void FeedDinosaur()
	{
		int lv = Dinosaur.CalcDinosaurLv( _dinosaurStatus.cData.exp );
		// The cost uses the level from before this feed, so the feed that causes a level-up is
		// charged at the old level's price.
		int needFood =  5*(int)Mathf.Pow(2, (lv + _dinosaurStatus.cMaster.eraId - 1) - 1 );
		// Only the food of the player's current era (nowEraId, 1-based) is checked and spent.
		if( needFood <= DinosaurLib.DApiReceiverData.playerData.statusInfo.foods[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1 ] )
		{ 
			GameObject feedAnime = Instantiate( Resources.Load( "Prefab/Item/feedAnimation" ) ) as GameObject;
			Transform feedAnimeTransform = feedAnime.transform;
			// The feed animation is attached to the feed button's grandparent, at the origin with
			// unit scale.
			feedAnimeTransform.parent = _feedButton.parent.parent;
			feedAnimeTransform.localPosition = Vector3.zero;
			feedAnimeTransform.localRotation = Quaternion.identity;
			feedAnimeTransform.localScale = new Vector3(1,1,1);
			SoundManager.PlaySE(SoundManager.SE_TYPE.FEED_BUTTON, false, 1.0f);
			_dinosaurStatus.cData.exp += 1;

			// Each feed adds a quarter to the bar, which matches exp % 4 / 4 in SetDinosaurDetail.
			// A level-up then resets the bar to 0.
			_progressBar._finishProgress += 0.25f;
			if( _dinosaurStatus.cData.exp % 4 == 0  )
			{
				DinosaurLvUp();
			}
			else
			{
				_dinosaurAnimation.SetMotionData( DinosaurAnimation.MotionType.EAT );
			}

			// Food is taken and totalExp is raised only after the animation and the level check.
			DinosaurLib.DApiReceiverData.playerData.statusInfo.foods[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1 ] -= needFood;
			DinosaurLib.DApiReceiverData.playerData.totalExp += needFood;

			GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_FEED_DINOSAUR_ATTRIBUTE, _dinosaurStatus.cMaster.dinosaurAttributeId, 1 );
			UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_FEED_DINOSAUR_ATTRIBUTE, _dinosaurStatus.cMaster.dinosaurAttributeId, 1 );
		}
		else
		{
			// When food runs short, nothing changes except the shortage dialog, which shows the
			// required amount.
			MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.food, needFood, null);
		}
	}

	private void DinosaurLvUp()
	{
		_progressBar._finishProgress = 0;
		int lv = Dinosaur.CalcDinosaurLv( _dinosaurStatus.cData.exp );
		// The labels are refreshed for the new level.
		_dinosaurLv.text = "Lv." + lv  ;
		_coinRate.text = string.Format( "{0:#,0}", _dinosaurStatus.cMaster.rateMinites[lv-1] ) + Localization.instance.Get("/min");
		_needFood.text = string.Format( "{0:#,0}", 5*(int)Mathf.Pow(2, (lv + _dinosaurStatus.cMaster.eraId - 1) - 1 ) );

		// This comes after the needFood text is set, so at the last level the cost label is
		// cleared again.
		if( lv >= _dinosaurStatus.cMaster.rateMinites.Length ) NonActiveFeedButton();

		// The collection keeps the highest level ever reached for this dinosaur id (1-based).
		if( lv > DinosaurLib.DApiReceiverData.playerData.dinosaurCollections[_dinosaurStatus.cMaster.id-1] )
			DinosaurLib.DApiReceiverData.playerData.dinosaurCollections[_dinosaurStatus.cMaster.id-1] = lv;

		// Level 4 loads the second-generation model and refits it. Level 7 keeps the model but
		// reapplies the generation scale. Both then call ChangeGeneration.
		if( lv == 4) // 2次進化時にモデル切りかえ
		{
			string dinosaurpath = Dinosaur.DinosaurPath( _dinosaurStatus.cMaster.id, Dinosaur.Generation.GENERATION_2ND );
			GameObject go =  Resources.Load( dinosaurpath ) as GameObject;
			_dinosaur.Animation = go.GetComponent<SsSprite>().Animation;
			SetDinosaurSize();
			_dinosaurStatus.ChangeGeneration();
		}
		if( lv == 7 ) // 3次進化時に体を大きくする
		{
			_dinosaur.transform.localScale = Dinosaur.CheckGenerationSize( _dinosaurStatus.cData );
			SetDinosaurSize();
			_dinosaurStatus.ChangeGeneration();
		}

		if( lv == 10 )
		{
			GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_LV10_DINOSUAR, _dinosaurStatus.cMaster.dinosaurAttributeId, 1 );
			UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_LV10_DINOSUAR, _dinosaurStatus.cMaster.dinosaurAttributeId, 1 );
		}
			if( lv == 4 )
			{
			GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_OVER_LV4_SPECIFIC_DINOSUAR, _dinosaurStatus.cMaster.id, 1 );
			UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_OVER_LV4_SPECIFIC_DINOSUAR, _dinosaurStatus.cMaster.id, 1 );
			}

		_dinosaurAnimation.SetMotionData( DinosaurAnimation.MotionType.PECULIAR );
		// The coin rate has changed, so the selected habitat recalculates its production.
		ObjectCollider.goSelectedObject.GetComponent<Habitat>().MCalcCoinProduction();
		_dinosaurButton.UpgradeIcon( lv );

		LvUpEffect( _dinosaurStatus.cMaster.dinosaurAttributeId, lv );

		// The tutorial moves on only when a feed produces a level-up.
		CheckFeedTutorial();
	}

	private void LvUpEffect( int attriId, int lv  )
	{
		// Levels 4 and 7 use an effect for the attribute, padded to two digits (attribute 3 gives
		// eff_lvup03_ssa). All other levels use eff_lvup00_ssa.
		string effName = "Prefab/SpriteStudioPrefabs/eff_lvup";
		if( lv == 4 || lv == 7 )
			effName = effName + string.Format( "{0:d2}", attriId );
		else
			effName = effName + "00";
		effName = effName + "_ssa";
		GameObject go = Resources.Load( effName ) as GameObject;
		GameObject effectobj = Instantiate( go, new Vector3(0,0,0), Quaternion.identity ) as GameObject;
		effectobj.transform.parent = _cardCenter;
		effectobj.transform.localScale = new Vector3(1,1,1);
		effectobj.transform.localPosition = new Vector3(0,0,-100);
		effectobj.transform.localRotation = Quaternion.identity;
		// The effect plays once and then destroys itself, so nothing here needs to clean it up.
		effectobj.GetComponent<SsSprite>().PlayCount = 1;
		effectobj.GetComponent<SsSprite>().DestroyAtEnd = true;
	}

	private void NonActiveFeedButton()
	{
		// Turning off the collider stops taps on the button. ChangeColor is sent so the button's
		// look can change.
		_feedButton.collider.enabled = false;
		_needFood.text = string.Empty;
		_feedButton.SendMessage( "ChangeColor", true );
	}

	/// <summary>
	/// Maps an attribute id to the suffix of the card-top sprite and returns null for unknown ids.
	/// Both dialogs use it.
	/// </summary>
	public static string CheckAttribute( int id )
	{
		switch( id )
		{
		case 0:
			return "noattribute";
		case 1:
			return "beast";
		case 2:
			return "longneck";
		case 3:
			return "sea";
		case 4:
			return "sky";
		case 5:
			return "armor";
		case 6:
			return "horn";
		case 7:
			return "hardhead";
		case 8:
			return "epic";
		}
		return null;
	}

	private void KeyboardCheck()
	{
		if( _keyboard != null )
		{
			if( _keyboard.active )
			{
				// While the keyboard is open, any change is uppercased and applied at once, so the
				// name updates as the user types.
				if( _dinosaurName.text != _keyboard.text )
				{
					_keyboard.text = _keyboard.text.ToUpper();
					ChangeDinosaurName( _keyboard.text );
				}
			}
			else
			{
				// When the keyboard has closed and NoneWardCheck is true, the name saved before
				// opening is restored. The reference is then dropped, which stops polling.
				if( _keyboard.NoneWardCheck() )
				{
					_dinosaurName.text = _berforeKeyboard;
					ChangeDinosaurName( _dinosaurName.text );
				}
			   _keyboard = null;
			}
		}
	}

	private void CreateKeyboard()
	{
		// The current name is saved first so KeyboardCheck can restore it.
		_berforeKeyboard = _dinosaurName.text;
		_keyboard = KeyBoardController.Open(string.Empty, 9, false);
		// The rename goal is counted when the keyboard opens, whether or not the name ends up
		// changing.
		GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_CHANGE_NAME, _dinosaurStatus.cMaster.id, 1 );
		UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_CHANGE_NAME, _dinosaurStatus.cMaster.id, 1 );
	}

	private bool CheckTutorial( Button_Kind kind )
	{
		// Outside the tutorial every action is allowed. Inside it, feed works only during the feed
		// event, sell and move never work, and name works once during the open-detail event, which
		// also moves the tutorial on. Close works only during the close-keyboard or close-detail
		// events.
		if( TutorialController.InTutorialNow() )
		{
			int now_event = TutorialController.GetCurrentTutorialEvent();

			switch( kind )
			{
			case Button_Kind.FEED:
				if( now_event == TutorialController.ID_OF_FEED )
				{
					return true;
				}
				else
				{
					return false;
				}
			case Button_Kind.SELL:
				return false;
			case Button_Kind.NAME:
				if( now_event == TutorialController.ID_OF_OPEN_DINOSAUR_DETAIL )
				{
					if( tutorialActionCount == 0 )
					{
						tutorialActionCount ++;
						MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive( false );
						TutorialController.SetNextTutorialEvent( TutorialController.ID_OF_CLOSE_KEYBOARD );
						return true;
					}
					return false;
				}
				else
				{
					return false;
				}
			case Button_Kind.CLOSE:
				if( now_event == TutorialController.ID_OF_CLOSE_KEYBOARD ||
				    now_event == TutorialController.ID_OF_CLOSE_BUTTON_OF_DETAIL
				)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			return false;
		}
		return true;
	}

	private void CheckFeedTutorial()
	{
		if( TutorialController.GetCurrentTutorialEvent() == TutorialController.ID_OF_FEED )
		{
			MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive( false );
			TutorialController.SetNextTutorialEvent( TutorialController.ID_OF_CLOSE_BUTTON_OF_DETAIL );
		}
	}

	private void CloseDialog()
	{
		// When the tutorial blocks closing, the resources stay as they are and the dialog stays
		// open.
		if( !CheckTutorial(Button_Kind.CLOSE) )	return;
		SetDinosaurTexturePVRTC();
	}

	private void SetDinosaurTexturePVRTC()
	{
		// This dinosaur's resources are removed and set again with false before the base dialog
		// closes.
		ResourcesSetting.RemoveDinosaurResources(_dinosaurStatus.cMaster.id);
		ResourcesSetting.SetDinosaurResources(_dinosaurStatus.cMaster.id, false);
		base.CloseDialog();
	}

	public static void SetTextSize( UILabel text, int textWidth )
	{
		// The label is only ever squeezed horizontally. With relativeSize.x 50 and scale.x 5 the
		// width is 250, which is over 200, so x = 1.25 and the new scale.x is 4.
		if( text.relativeSize.x * text.transform.localScale.x > textWidth )
		{
			float x = ( text.relativeSize.x * text.transform.localScale.x ) / textWidth ;
			text.transform.localScale = new Vector3(text.transform.localScale.x / x, text.transform.localScale.y, text.transform.localScale.z );
		}
	}

	public static void AddHatchingTime(UILabel text,int hatchingTime)
	{
		string additionalText = Localization.instance.Get("AddHatchTime");

		// The time is added to the label's existing text, so the info text must be set before this
		// call. 45 is shown in seconds, 90 as 1.5 minutes and 5400 as 1.5 hours, each through its
		// localized format.
		if(hatchingTime < 60)				// 60秒以下
			additionalText += string.Format(Localization.instance.Get("SecondsTimeFormat"),hatchingTime);
		else if(hatchingTime < 60 * 60)		// 1時間以下
			additionalText += string.Format(Localization.instance.Get("MinutesTimeFormat"),(float)hatchingTime / 60);
		else
			additionalText += string.Format(Localization.instance.Get("HourTimeFormat"),(float)hatchingTime / 3600);

		text.text += additionalText;
	}

	private void InitializeSlideSetting()
	{
		_uipanel_initial_position = _word_uipanel.transform.localPosition;
		_uipanel_initial_cliprange = _word_uipanel.clipRange;
		_SLIDE_LIMIT_DOWN = _SLIDE_LIMIT;
		// The upward limit is the text height minus the visible clip height plus the slack, and
		// never below 0. A 400-high text in a 300 clip gives 130. A 200-high text gives -70, which
		// becomes 0.
		_SLIDE_LIMIT_UP = Mathf.Max(0f, (_word.relativeSize.y * _word.transform.localScale.y) - _word_uipanel.clipRange.w + _SLIDE_LIMIT);

		_bUpdateFlag = true;
	}

	private void CheckSlideLimit()
	{
		// Position and clip range are each checked in both directions against the stored start
		// values, and the clip checks use the opposite sign to the position checks. When a limit
		// is crossed, momentum is zeroed so the drag stops pushing, and the value is set back to
		// exactly the limit.
		if(_word_uipanel.transform.localPosition.y < _uipanel_initial_position.y - _SLIDE_LIMIT_DOWN)
		{
			_word_uidraggablepanel.currentMomentum = Vector3.zero;
			Vector3 position = _uipanel_initial_position;
			position.y -= _SLIDE_LIMIT_DOWN;
			_word_uipanel.transform.localPosition = position;
		}

		if(_uipanel_initial_cliprange.y + _SLIDE_LIMIT_DOWN < _word_uipanel.clipRange.y)
		{
			_word_uidraggablepanel.currentMomentum = Vector3.zero;
			Vector4 cliprange = _uipanel_initial_cliprange;
			cliprange.y += _SLIDE_LIMIT_DOWN;
			_word_uipanel.clipRange = cliprange;
		}

		if(_uipanel_initial_position.y + _SLIDE_LIMIT_UP < _word_uipanel.transform.localPosition.y)
		{
			_word_uidraggablepanel.currentMomentum = Vector3.zero;
			Vector3 position = _uipanel_initial_position;
			position.y += _SLIDE_LIMIT_UP;
			_word_uipanel.transform.localPosition = position;
		}

		if(_word_uipanel.clipRange.y < _uipanel_initial_cliprange.y - _SLIDE_LIMIT_UP)
		{
			_word_uidraggablepanel.currentMomentum = Vector3.zero;
			Vector4 cliprange = _uipanel_initial_cliprange;
			cliprange.y -= _SLIDE_LIMIT_UP;
			_word_uipanel.clipRange = cliprange;
		}
	}
}
