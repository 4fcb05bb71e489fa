/*
 * Sets up the shop's sort buttons for one category and keeps the list of those still in use. It
 * translates between button names and Shop.PageProperty.Sort values so clicks reach _root and the
 * selected state can be redrawn.
 */
using UnityEngine;
using DinosaurLib;
using System.Collections.Generic;

public class SortButtonController : MonoBehaviour
{
	/// <summary>
	/// Order must match the integer values of Shop.PageProperty.Sort, since
	/// ConvertSortValue2SortButtonName indexes this array by them.
	/// </summary>
	public readonly string[] SORT_BUTTON_NAME =
	{
		"btn_shop_sortcoins", 
		"btn_shop_sortjewels", 
		"btn_shop_sortfoods", 
		"btn_shop_sortbeast", 
		"btn_shop_sortlongneck", 
		"btn_shop_sortsea", 
		"btn_shop_sortsky", 
		"btn_shop_sortarmor", 
		"btn_shop_sorthorn", 
		"btn_shop_sorthardhead", 
		"btn_shop_sortepic"
	};

	public GameObject _root;
	private Shop.PageProperty.Category _category;
	private List<SortButton> _sortButtonList = new List<SortButton>();
	public GameObject _values;
	public GameObject _eggshabitats;
	[SerializeField]
	private SortButton _coins;
	[SerializeField]
	private SortButton _jewels;
	[SerializeField]
	private SortButton _foods;
	[SerializeField]
	private SortButton _beast;
	[SerializeField]
	private SortButton _longneck;
	[SerializeField]
	private SortButton _sea;
	[SerializeField]
	private SortButton _sky;
	[SerializeField]
	private SortButton _armor;
	[SerializeField]
	private SortButton _horn;
	[SerializeField]
	private SortButton _hardhead;
	[SerializeField]
	private SortButton _epic;

	/// <summary>
	/// VALUES keeps the coin, jewel and food group and destroys the egg/habitat group; EGGS and
	/// HABITATS do the reverse. Any other category logs an error and keeps both groups with an
	/// empty list.
	/// </summary>
	public void Init(Shop.PageProperty.Category category)
	{
		_category = category;
		switch (_category)
		{
		case Shop.PageProperty.Category.VALUES:
			InitSortButtonValues();
			Destroy(_eggshabitats);
			break;
		case Shop.PageProperty.Category.EGGS:
		case Shop.PageProperty.Category.HABITATS:
			InitSortButtonEggsHabitats();
			Destroy(_values);
			break;
		default:
			DebugPlayMode.LogError("Error: SortButtons are not neeeded in this category : " + _category);
			break;
		}
	}

	private void InitSortButtonValues()
	{
		_sortButtonList.Add(_coins);
		_sortButtonList.Add(_jewels);
		_sortButtonList.Add(_foods);
	}

	private void InitSortButtonEggsHabitats()
	{
		_sortButtonList.Add(_beast);
		_sortButtonList.Add(_longneck);
		_sortButtonList.Add(_sea);
		_sortButtonList.Add(_sky);
		_sortButtonList.Add(_epic);
		// Era 1 moves Epic into Armor's spot and drops three buttons; era 2 moves Epic into Horn's
		// spot and keeps Armor; era 3 and any other value keep all of them.
		switch (DApiReceiverData.playerData.nowEraId)
		{
		case 1:
			_epic.gameObject.transform.localPosition = _armor.transform.localPosition;
			Destroy(_armor.gameObject);
			Destroy(_horn.gameObject);
			Destroy(_hardhead.gameObject);
			break;
		case 2:
			_epic.gameObject.transform.localPosition = _horn.transform.localPosition;
			Destroy(_horn.gameObject);
			Destroy(_hardhead.gameObject);
			_sortButtonList.Add(_armor);
			break;
		case 3:
			_sortButtonList.Add(_armor);
			_sortButtonList.Add(_horn);
			_sortButtonList.Add(_hardhead);
			break;
		default:
			_sortButtonList.Add(_armor);
			_sortButtonList.Add(_horn);
			_sortButtonList.Add(_hardhead);
			break;
		}
	}

	/// <summary>
	/// A Sort whose integer is past the last name yields null, which shows every listed button as
	/// off.
	/// </summary>
	public void SetState(Shop.PageProperty.Sort sort = Shop.PageProperty.Sort.NOATTRIBUTE)
	{
		foreach (SortButton button in _sortButtonList)
		{
			button.Init(ConvertSortValue2SortButtonName(sort));
		}
	}

	/// <summary>
	/// Sorting is ignored entirely while a tutorial is running.
	/// </summary>
	private void ButtonMessageReceiver(string val)
	{
		if (!TutorialController.InTutorialNow())
		{
			_root.SendMessage("SortButtonMessageReceiver", ConvertSortButtonName2SortValue(val));
		}
	}

	/// <summary>
	/// Unknown names fall through to NOATTRIBUTE.
	/// </summary>
	private Shop.PageProperty.Sort ConvertSortButtonName2SortValue(string val)
	{
		switch (val)
		{
		case "btn_shop_sortcoins":
			return Shop.PageProperty.Sort.COIN;
		case "btn_shop_sortjewels":
			return Shop.PageProperty.Sort.JEWEL;
		case "btn_shop_sortfoods":
			return Shop.PageProperty.Sort.FOOD;

		case "btn_shop_sortbeast":
			return Shop.PageProperty.Sort.BEAST;
		case "btn_shop_sortlongneck":
			return Shop.PageProperty.Sort.LONGNECK;
		case "btn_shop_sortsea":
			return Shop.PageProperty.Sort.SEA;
		case "btn_shop_sortsky":
			return Shop.PageProperty.Sort.SKY;

		case "btn_shop_sortarmor":
			return Shop.PageProperty.Sort.ARMOR;
		case "btn_shop_sorthorn":
			return Shop.PageProperty.Sort.HORN;
		case "btn_shop_sorthardhead":
			return Shop.PageProperty.Sort.HARDHEAD;

		case "btn_shop_sortepic":
			return Shop.PageProperty.Sort.EPIC;
		}
		return Shop.PageProperty.Sort.NOATTRIBUTE;
	}

	private string ConvertSortValue2SortButtonName(Shop.PageProperty.Sort val)
	{
		if ((int)val <= SORT_BUTTON_NAME.Length - 1)
		{
			return SORT_BUTTON_NAME[(int)val];
		}
		return null;
	}
}
