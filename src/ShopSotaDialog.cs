/*
 * Shows a shortage notice for coins, jewels or food with the localized amount. On "yes" it sends
 * the resource name to a root object, then closes on any button.
 */
using UnityEngine;

public class ShopShortageDialog : Dialog
{
	public enum Value
	{
		coin = 0,
		jewel = 1,
		food = 2,
	};

	[SerializeField]
	private UISprite _icon;
	[SerializeField]
	private UILabel _title;
	[SerializeField]
	private UILabel _word;
	private GameObject _root;
	private Value _value;

	/// <summary>
	/// A null root keeps whatever _root already held. num fills the {0} slot of the localized text.
	/// </summary>
	public void Initalize(Value id, int num, GameObject root)
	{
		if (root)
		{
			_root = root;
		}
		SetAnchorCamera(Page_Kind.SHOP);
		_value = id;
		switch (id)
		{
		case Value.coin:
			_icon.spriteName = "icon_dlg_notcoins";
			_title.text = Localization.instance.Get("CoinShortageTitle");
			_word.text = string.Format(Localization.instance.Get("CoinShortageText"), num);
			break;
		case Value.jewel:
			_icon.spriteName = "icon_dlg_notjewels";
			_title.text = Localization.instance.Get("JewelShortageTitle");
			_word.text = string.Format(Localization.instance.Get("JewelShortageText"), num);
			break;
		case Value.food:
			_icon.spriteName = "icon_dlg_notfoods";
			_title.text = Localization.instance.Get("FoodShortageTitle");
			_word.text = string.Format(Localization.instance.Get("FoodShortageText"), num);
			break;
		default:
			break;
		}
	}
	
	public void Initalize(Value id, int num)
	{
		Initalize(id, num, null);
	}

	/// <summary>
	/// Only "yes" with a root set sends "Coin", "Jewel" or "Food"; every button, "yes" included,
	/// closes the dialog.
	/// </summary>
	private void ButtonMessageReceiver(string buttonName)
	{
		string val = string.Empty;
		if (buttonName == "yes")
		{
			switch (_value)
			{
			case Value.coin:
				val = "Coin";
				break;
			case Value.jewel:
				val = "Jewel";
				break;
			case Value.food:
				val = "Food";
				break;
			default:
				break;
			}
			if (_root)
			{
				_root.SendMessage("ButtonMessageReceiver", val);
			}
		}
		CloseDialog();
	}
}
