/*
 * Slot item showing two icon-and-count pairs. Init picks each icon sprite from its ValueType and
 * writes each count as "x N".
 */
using UnityEngine;

public class SlotItemValues : SlotItem
{
	public UISprite[]	usIcons	= new UISprite[2];
	public UILabel[]	ulLabels	= new UILabel[2];

	public enum ValueType
	{
		COIN,
		JEWELS,
		FOOD,
	}

	private string GetString(ValueType type)
	{
		// A type outside the switch leaves an empty sprite name.
		string str = string.Empty;

		switch (type)
		{
		case ValueType.COIN: 
			str = "icon_main_coins";
			break;
		case ValueType.JEWELS:
			str = "icon_main_jewels";
			break;
		case ValueType.FOOD:
			str = "icon_main_makefoods";
			break;
		}

		return str;
	}

	public void Init(ValueType type1, int value1, ValueType type2, int value2)
	{
		usIcons[0].spriteName = GetString(type1);
		usIcons[1].spriteName = GetString(type2);
		ulLabels[0].text = "x " + value1.ToString();
		ulLabels[1].text = "x " + value2.ToString();
	}

}
