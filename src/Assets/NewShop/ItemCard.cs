/*
 * Builds and runs one shop card for a ShopItem. Init copies the item's sprites, labels and price
 * onto the card, then destroys the child widgets that the item's state does not use, so later code
 * null-checks objects that may be gone. While the item is an expansion, Update refreshes the build
 * progress bar or swaps it for a FINISH label. Taps go through ButtonMessageReceiver, which holds
 * Shop._pool and starts ActionManager before sending a message to the root object.
 * StartDialogAnimation and SetDialogFlag move a card into and out of the info dialog.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;

public class ItemCard : MonoBehaviour
{
	/// <summary>
	/// Text for the expansion action label; UpdateProgressBar compares against FINISH so it
	/// switches only once.
	/// </summary>
	public const string	EXPANSION_LABEL_SPEEDUP		= "SPEED UP";
	public const string	EXPANSION_LABEL_FINISH		= "FINISH";

	public const int	LABEL_SIZE_NAME				= 200;
	public const int	LABEL_SIZE_PRICE    		= 120;

	private ShopItem	_shopItem;
	private GameObject	_root;
	/// <summary>
	/// Set by SetDialogFlag; it blocks taps and skips the tutorial arrow step in Init.
	/// </summary>
	private bool		_dialogFlag;

	public GameObject	_go_item;
	public GameObject	_go_arrow;
	public GameObject	_go_price;

	public GameObject	_go_progressbar;
	public GameObject	_go_speedup_or_finish;

	public UISprite		_sprite_item;
	public UISprite		_sprite_card_tops;
	public UISprite		_sprite_card_bottom;
	public UISprite		_sprite_card_complete;
	public UISprite		_sprite_card_icon_attribute;
	public UISprite		_sprite_icon_new;
	public UISprite		_sprite_icon_deal;
	public UISprite		_sprite_needframe;
	public UISprite		_sprite_card_lock;
	public UISprite		_sprite_btn_dlg_green;
	public UISprite		_sprite_valueType;


	public UILabel		_label_name;
	public UILabel		_label_price;
	public UILabel		_label_unlock_level;
	public UILabel		_label_finish_or_speedup;
	public UILabel		_label_sale_limit;
	public UILabel		_label_Value_Price;

	void Update()
	{
		// Only expansion cards do work each frame.
		if (!_shopItem.IsExpand())
		{
			return;
		}

		UpdateProgressBar();
	}

	private void UpdateProgressBar()
	{
		if (_shopItem.IsExpandProgress())
		{
			float diffSec = 0f;
			DateTime nowTime   = DinoDateTime.GetDinosaurPstTime();
			// expansionInfo is indexed by nowEraId - 1, so era ids are 1-based; era 2 reads entry
			// 1.
			DateTime startTime = DApiReceiverData.playerData.expansionInfo[ DApiReceiverData.playerData.nowEraId - 1].buildBeginDateTime;
			TimeSpan diffTimeSpan = nowTime - startTime;

			// Elapsed time is cut to whole seconds. rate is elapsed over _expandTime, so 90 s of a
			// 360 s build gives 0.25.
			diffSec = (int)diffTimeSpan.TotalSeconds;

			float rate = diffSec / _shopItem._expandTime;

			// Once rate passes 1.0 the bar is left as it was rather than overfilled.
			if (rate <= 1.0f && _go_progressbar != null )
			{
				_go_progressbar.GetComponent<DinosaurProgressBar> ().Init (rate, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
			}
		}
		//FINISH
		else if (_shopItem.IsExpandFinish())
		{
			// These guards make the switch to FINISH happen once; after it runs, the name and
			// label match and the bar is gone, so later frames return early.
			if (_go_speedup_or_finish.name == "Finish")
			{
				return;
			}

			if (_label_finish_or_speedup.text == EXPANSION_LABEL_FINISH)
			{
				return;
			}

			if (_go_progressbar == null)
			{
				return;
			}

			UnityEngine.Object.Destroy(_go_progressbar);

			// These names match the cases that ButtonMessageReceiver switches on.
			_go_speedup_or_finish.name = "Finish";
			_label_finish_or_speedup.text = EXPANSION_LABEL_FINISH;
		}
	}

	/// <summary>
	/// Must run before the first Update, which dereferences _shopItem. Properties are filled before
	/// any widget is destroyed. When _dialogFlag is already set, the tutorial arrow step is
	/// skipped.
	/// </summary>
	public void Init(ShopItem item, GameObject root)
	{
		_shopItem = item;
		_root     = root;

		InitProperties();
		InitGameObjects();

		if (_dialogFlag)
		{
			return;
		}

		// During the tutorial, CheckTutorial keeps the arrow only on the card that the current
		// event targets.
		if (TutorialController.InTutorialNow())
		{
			CheckTutorial();
		}
		else
		{
			UnityEngine.Object.Destroy(_go_arrow);
		}
	}

	private void InitProperties()
	{
		_sprite_item.spriteName = _shopItem._spritename_item;
		_sprite_item.MakePixelPerfect();

		_label_name.text = _shopItem._labeltext_name;

		_sprite_card_tops.spriteName = _shopItem._spritename_card_tops;
		_sprite_card_icon_attribute.spriteName = _shopItem._spritename_card_icon;
		_sprite_needframe.spriteName = _shopItem._spritename_needframe;

		// {0:#,0} groups thousands with no decimals, so 12500 becomes 12,500 under the current
		// culture's separator.
		_label_price.text = string.Format("{0:#,0}", _shopItem._price);

		_label_unlock_level.text = "Unlock Lv. " + _shopItem._labeltext_level;

		_label_sale_limit.text = _shopItem._labeltext_salelimit;

		Shop.SetTextSize(_label_name, LABEL_SIZE_NAME);
		Shop.SetTextSize(_label_price, LABEL_SIZE_PRICE);

		_go_item.transform.localScale = new Vector3(1.3f, 1.3f, 0);
		_sprite_item.MakePixelPerfect();
	}

	private void InitGameObjects()
	{
		if (!TutorialController.InTutorialNow())
		{
			Destroy(_go_arrow);
		}

		//NEW
		if (!_shopItem.IsStateNew())
		{
			Destroy(_sprite_icon_new);
		}

		//BEST/GREAT DEAL
		if (_shopItem.IsStateBestDeal())
		{
			_sprite_icon_deal.spriteName = "card_bestdeal";
		}
		else if (_shopItem.IsStateGreatDeal())
		{
			_sprite_icon_deal.spriteName = "card_greatdeal";
		}
		else
		{
			Destroy(_sprite_icon_deal);
		}

		if (!_shopItem.IsStateLock())
		{
			Destroy(_sprite_card_lock);
			Destroy(_label_unlock_level);
		}

		// Locked items, and habitats or factories at their sale limit, are dimmed; TapControl
		// rejects the same cases.
		if (_shopItem.IsStateLock() || ((_shopItem.IsHabitat() || _shopItem.IsFactory()) && _shopItem.IsSaleLimit()))
		{
			MakeDarkChange();
		}

		// These kinds show no attribute icon; decorations keep it only when _attributeId is
		// nonzero.
		if (_shopItem.IsPurchase()
		||  _shopItem.IsLab()
		||  _shopItem.IsExploreCamp()
		||  _shopItem.IsFoodHouse()
		||  _shopItem.IsExpand() 
		||	_shopItem.IsCoinPot()
		||	_shopItem.IsJewelMine()
		||	_shopItem.IsSummoner()
		||  (_shopItem.IsDecoration() && _shopItem._attributeId == 0))
		{
			Destroy(_sprite_card_icon_attribute);
		}

		if (!_shopItem.IsExpand())
		{
			Destroy(_go_progressbar);
			Destroy(_go_speedup_or_finish);
			Destroy(_label_finish_or_speedup);
			Destroy(_sprite_card_complete);
		}
		else
		{
			// Each state keeps only its own widgets. NORMAL keeps the price, PROGRESS keeps the
			// bar and the SPEED UP button, FINISH keeps the FINISH button, and COMPLETE keeps the
			// complete sprite.
			switch (_shopItem.GetCurrentExpandState())
			{	
				case ShopItem.ExpansionState.NORMAL:
					Destroy(_go_progressbar);
					Destroy(_go_speedup_or_finish);
					Destroy(_label_finish_or_speedup);
					Destroy(_sprite_card_complete);

					break;
				case ShopItem.ExpansionState.PROGRESS:
					Destroy(_sprite_card_complete);

					_label_finish_or_speedup.text = EXPANSION_LABEL_SPEEDUP;
					_go_speedup_or_finish.name = "Speedup";

					break;
				case ShopItem.ExpansionState.FINISH:
					Destroy(_sprite_card_complete);
					Destroy(_go_progressbar);

					_label_finish_or_speedup.text = EXPANSION_LABEL_FINISH;
					_go_speedup_or_finish.name = "Finish";

					break;
				case ShopItem.ExpansionState.COMPLETE:
					Destroy(_go_progressbar);
					Destroy(_go_speedup_or_finish);
					Destroy(_label_finish_or_speedup);
					Destroy(_go_price);

					break;
			}
		}

		// Sale-limit text stays only for kinds not listed here.
		if (_shopItem.IsPurchase() || _shopItem.IsDinosaur() || _shopItem.IsDecoration() || _shopItem.IsExpand())
		{
			Destroy(_label_sale_limit);
		}

		// The local price shows only for purchase items whose era list matches localValues in
		// length and whose value is nonzero. Short-circuiting keeps other items from indexing
		// localValues. The index assumes 24 items per era, so _id 27 in era 2 gives 27 - 24 - 1 =
		// 2.
		if (!_shopItem.IsPurchase() || DApiReceiverData.masterPurchaseLists[_shopItem._eraId - 1].items.Length != BillingManager.localValues.Length || BillingManager.localValues[_shopItem._id - ((_shopItem._eraId - 1) * 24) - 1] == 0)
		{
			Destroy(_label_Value_Price);
			Destroy(_sprite_valueType);
		}
		else
		{
			_label_Value_Price.text = BillingManager.GetLocalCurrencyText(BillingManager.localValues[_shopItem._id - ((_shopItem._eraId - 1) * 24) - 1]);
			// _buyKind is a 1-based index into VALUES_SPRITE_NAME.
			_sprite_valueType.spriteName = SlotGUI.VALUES_SPRITE_NAME[_shopItem._buyKind - 1];
			_sprite_valueType.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Coroutine: removes the new badge and arrow and marks this card. It then waits one frame
	/// before hiding the tapped card that TapControl stored in _itemCard.
	/// </summary>
	public IEnumerator SetDialogFlag()
	{
		Destroy(_sprite_icon_new);
		Destroy(_go_arrow);

		_dialogFlag = true;

		yield return 0;

		_shopItem._itemCard.SetActive(false);
	}

	private void MakeDarkChange()
	{
		// Multiplying by this darkens RGB to 40% and keeps alpha, so white (1,1,1,1) becomes
		// (0.4,0.4,0.4,1).
		Vector4 changeColor = new Vector4(0.4f, 0.4f, 0.4f, 1.0f);
		Color	sprite_card_lock_color    = Color.black;
		Color	label_unlock_level_color = Color.black;
	
		// The lock sprite and unlock label colors are saved here and restored after the loop, so
		// they stay undimmed; the null checks cover the case where they are missing.
		if (_sprite_card_lock != null)
		{
			sprite_card_lock_color = _sprite_card_lock.color;
		}
	
		if (_label_unlock_level != null)
		{
			label_unlock_level_color = _label_unlock_level.color;
		}
	
		UIWidget[] uiWidgets = GetComponentsInChildren<UIWidget>();
		foreach (UIWidget target in uiWidgets)
		{
			target.color *= changeColor;
		}
	
		if (_sprite_card_lock != null)
		{
			_sprite_card_lock.color = sprite_card_lock_color;
		}
	
		if (_label_unlock_level != null)
		{
			_label_unlock_level.color = label_unlock_level_color;
		}
	}

	public void StartDialogAnimation(bool playBool)
	{
		// The tween is built once, from the card's shop position to the fixed dialog spot, and
		// then reused. Play(false) runs it in reverse.
		TweenPosition tweenPosition = gameObject.GetComponent<TweenPosition>();

		if (tweenPosition == null)
		{
			tweenPosition = gameObject.AddComponent<TweenPosition>();

			Vector3 from = new Vector3(_shopItem._dialogItemCardPosition.x, _shopItem._dialogItemCardPosition.y, gameObject.transform.localPosition.z);
			Vector3 to   = new Vector3(-402, 238, gameObject.transform.localPosition.z);

			tweenPosition.from     = from;
			tweenPosition.to       = to;
			tweenPosition.duration = 0.3f;
		}

		// Only a reverse play on a dialog card calls DialogAnimationFinished when it ends, which
		// tears the dialog down.
		if (_dialogFlag && !playBool)
		{
			tweenPosition.eventReceiver = gameObject;
			tweenPosition.callWhenFinished = "DialogAnimationFinished";
		}

		tweenPosition.Play(playBool);

		if (_go_price != null)
		{
			TweenPosition tweenPositionPrice = _go_price.GetComponent<TweenPosition>();

			// The price moves only for expansions in the NORMAL state.
			if (_shopItem.IsExpandNormal())
			{
				if (tweenPositionPrice == null)
				{
					tweenPositionPrice = _go_price.AddComponent<TweenPosition>();
					Vector3 from = new Vector3(0, 0, 0);
					Vector3 to   = new Vector3(312, -122, 0);

					tweenPositionPrice.from     = from;
					tweenPositionPrice.to       = to;
					tweenPositionPrice.duration = 0.3f;
				}

				tweenPositionPrice.Play(playBool);
			}
		}
	}

	public void DialogAnimationFinished()
	{
		StartCoroutine(InDialogAnimationFinished());
	}

	/// <summary>
	/// Shows the original card again, waits a frame, then closes the dialog through the root and
	/// destroys this card's parent.
	/// </summary>
	private IEnumerator InDialogAnimationFinished()
	{
		_shopItem._itemCard.SetActive(true);

		yield return 0;

		_root.SendMessage("CloseInfoDialog");

		Destroy(transform.parent.gameObject);
	}

	/// <summary>
	/// Clicks during a running action are ignored; an empty string falls to the default case,
	/// TapControl.
	/// </summary>
	private void OnClick()
	{
		if (ActionManager.action)
		{
			return;
		}

		ButtonMessageReceiver(string.Empty);
	}

	private void TapControl()
	{
		if (_dialogFlag)
		{
			return;
		}

		if (TutorialController.InTutorialNow() && !_shopItem.IsTutorialItem())
		{
			return;
		}

		if (_shopItem.IsStateLock())
		{
			return;
		}

		if (_shopItem.IsExpandProgress() || _shopItem.IsExpandFinish())
		{
			return;
		}

		if (_shopItem.IsHabitat() || _shopItem.IsFactory())
		{
			if (_shopItem.IsSaleLimit())
			{
				return;
			}
		}

		if (ActionManager.action)
		{
			return;
		}
		ActionManager.Start();

		// Sums the card's, parent's and grandparent's local positions so the dialog tween starts
		// where the card sits.
		_shopItem._itemCard = gameObject;
		Vector3 itemLocalPosition		  = gameObject.transform.localPosition;
		Vector3 parentItemLocalPosition   = gameObject.transform.parent.localPosition;
		Vector3 parentScrollLocalPosition = gameObject.transform.parent.parent.localPosition;
		_shopItem._dialogItemCardPosition = itemLocalPosition + parentItemLocalPosition + parentScrollLocalPosition;

		// The root handler is chosen by the item's GetMethodName.
		_root.SendMessage(_shopItem.GetMethodName(), _shopItem);
	}

	private void CheckTutorial()
	{
		// Each event number picks the card that keeps the arrow, and pairs such as 32/1 and 30/2
		// share a target. Events 15 and 29 also move the arrow to y -360. Event 16 matches on
		// _expansionFlag instead of _id.
		int currentEvent = TutorialController.GetCurrentTutorialEvent();

		switch (currentEvent)
		{
			case 32:
			case 1:

				if (!_shopItem.IsDinosaur() || _shopItem._id != 1)
				{
					Destroy(_go_arrow);
				}

				break;
			case 30:
			case 2:

				if (!_shopItem.IsHabitat() || _shopItem._id != 1)
				{
					Destroy(_go_arrow);
				}

				break;

			case 7:
				if (!_shopItem.IsFoodHouse() || _shopItem._id != 1)
				{
					Destroy(_go_arrow);
				}
				
				break;
			case 14:

				if (!_shopItem.IsExpand() || _shopItem._id != 1)
				{
					Destroy(_go_arrow);
				}

				break;
			case 15:

				if (!_shopItem.IsExpand() || _shopItem._id != 1)
				{
					Destroy(_go_arrow);
				}
				else
				{
					_go_arrow.transform.localPosition = new Vector3(_go_arrow.transform.localPosition.x, -360f, _go_arrow.transform.localPosition.z);
				}
				
				break;
			case 28:

				if (!_shopItem.IsExpand() || _shopItem._id != 2)
				{
					Destroy(_go_arrow);
				}
				
				break;
			case 29:

				if (!_shopItem.IsExpand() || _shopItem._id != 2)
				{
					Destroy(_go_arrow);
				}
				else
				{
					_go_arrow.transform.localPosition = new Vector3(_go_arrow.transform.localPosition.x, -360f, _go_arrow.transform.localPosition.z);
				}

				break;
			case 16:

				if (!_shopItem.IsExpand() || _shopItem._expansionFlag != 2)
				{
					Destroy(_go_arrow);
				}

				break;
			default:

				Destroy(_go_arrow);

				break;
		}
	}

	private void ButtonMessageReceiver(string val)
	{
		// Shop._pool guards the action check and start, and every exit releases it. Speedup and
		// Finish leave the action running for the root handler. The default case ends it so that
		// TapControl can start its own.
		Shop._pool.WaitOne();

		if (ActionManager.action)
		{
			Shop._pool.Release();
			return;
		}

		ActionManager.Start();

		switch (val)
		{
			case "Speedup":
				_root.SendMessage("CreateFinishDialog", _shopItem);
				break;
			case "Finish":
				_root.SendMessage("Finish", _shopItem);
				break;
			default:
				ActionManager.Finish();
				TapControl();
				break;
		}

		Shop._pool.Release();
	}
}
