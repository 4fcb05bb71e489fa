/*
 * Asks the player to confirm selling a dinosaur, building, habitat or egg. Initalize stores the
 * kind and target object, anchors the dialog to the main page camera, and fills in localized title
 * and body text. A "yes" button message then closes the dialog and sends the target a sell message
 * chosen by kind, so Initalize must run first.
 */
using UnityEngine;

public class SellDialog : Dialog 
{
	public enum SellType
	{
		Dinosaur,
		Building,
		Habitat,
		Egg,
	}

	[SerializeField] private UISprite _icon;	
	[SerializeField] private UILabel _title;
	[SerializeField] private UILabel _word;

	private int _coinValue;
	private GameObject _selectObject;
	private SellType _type;
	private GameObject _dialog;

// system ==============================================================
	
	public void Initalize(SellType type, int coinValue, GameObject selectObject)
	{
		_type = type;
		_selectObject = selectObject;
		_coinValue = coinValue;
		SetAnchorCamera(Page_Kind.MAIN);

		// The coin value goes into the body text through string.Format, so with coinValue 150 any
		// {0} in the localized text reads "150".
		switch (type)
		{
			case SellType.Building:
				_title.text = Localization.instance.Get("SellDialogBuildingTitle");
				_word.text = string.Format( Localization.instance.Get("SellDialogBuildingText"), coinValue);
			break;

			case SellType.Dinosaur:
				_title.text = Localization.instance.Get("SellDialogDinosaurTitle");
				_word.text = string.Format( Localization.instance.Get("SellDialogDinosaurText"), coinValue);
			break;

			case SellType.Habitat:
				_title.text = Localization.instance.Get("SellDialogHabitatTitle");
				_word.text = string.Format( Localization.instance.Get("SellDialogHabitatText"), coinValue);
			break;

			case SellType.Egg:
				_title.text = Localization.instance.Get("SellDialogEggTitle");
				_word.text = string.Format( Localization.instance.Get("SellDialogEggText"), coinValue);
			break;

			default:
				DebugPlayMode.LogError("No Type");
			break;
		}
	}
	
	private void ButtonMessageReceiver(string buttonName)
	{
		// A destroyed or null target tests false here, so no message is sent to it; other button
		// names do nothing.
		if (buttonName == "yes" && _selectObject)
		{
			switch (_type)
			{
				case SellType.Building:
				case SellType.Habitat:
					SellObject();
				break;

				case SellType.Dinosaur:
				case SellType.Egg:
					SellDinosaur();
				break;

				default:
					DebugPlayMode.LogError("No Type");
				break;
			}
		}
	}

	// function ======================================================================
	private void SellObject()
	{
		// SendMessage calls the named method on the target's components, and by default logs an
		// error if none has it.
		CloseDialog();
		_selectObject.SendMessage("MSellObject");
	}

	private void SellDinosaur()
	{
		CloseDialog();
		_selectObject.SendMessage("SellDinosaur");
	}
}
