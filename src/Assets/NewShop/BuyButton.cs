/*
 * Handles the Buy button. Pressing recolors both sub-targets and grows the collider by
 * _buttonBairitsu. Releasing restores the size saved in Awake.
 */
using UnityEngine;
using DinosaurLib;

public class BuyButton : ButtonBase
{
	[SerializeField]
	private ButtonBase
		_subTarget1;

	[SerializeField]
	private ButtonBase
		_subTarget2;

	[SerializeField]
	private BoxCollider
		_boxCollider;

	private void Awake()
	{
		gameObject.name = "Buy";
		if (_boxCollider != null)
		{
			_buttonSize = _boxCollider.size;
		}
	}

	private void OnPress(bool isDown)
	{
		press = isDown;
		_subTarget1.SendMessage("ChangeColor", isDown);
		_subTarget2.SendMessage("ChangeColor", isDown);

		if (isDown)
		{
			_boxCollider.size = _buttonSize * _buttonBairitsu;
		}
		else
		{
			_boxCollider.size = _buttonSize;
		}
	}

	private void OnHover(bool hover)
	{
		// Hover recolors the sub-targets only while the button is held down.
		if (press)
		{
			_subTarget1.SendMessage("ChangeColor", hover);
			_subTarget2.SendMessage("ChangeColor", hover);
		}
	}
}
