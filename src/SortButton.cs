/*
 * Sort toggle button that sets its collider to a shared size and shows an on or off sprite by
 * comparing its GameObject name with the selected button name.
 */
using UnityEngine;

public class SortButton : ButtonBase
{
	public static float _sortButtonX = 1.15f;
	public static float _sortButtonY = 1.5f;

	private void Start()
	{
		ColorRegister();
		BoxCollider boxc = gameObject.GetComponent<BoxCollider>();
		if (boxc != null)
		{
			boxc.size = new Vector3(_sortButtonX, _sortButtonY, 0f);
			_buttonSize = boxc.size;
		}
	}

	/// <summary>
	/// The sprite is the object name plus "on" or "off". With "btn_shop_sortsea" selected, that
	/// button shows "btn_shop_sortseaon". A null value turns every button off.
	/// </summary>
	public void Init(string val)
	{
		if (val == null)
		{
			this.gameObject.GetComponent<UISprite>().spriteName = name + "off";
		}
		else
		{
			this.gameObject.GetComponent<UISprite>().spriteName = name + (val == name ? "on" : "off");
		}
	}
}
