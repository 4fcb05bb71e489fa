/*
 * Fills a shop notice dialog with an icon, a title and body text and anchors it to the shop
 * camera. The content comes either from a preset chosen by an integer kind or straight from
 * strings the caller passes in.
 */
using UnityEngine;
using DinosaurLib;

public class ShopOkDialog : Dialog
{
	[SerializeField]
	private UILabel _title;
	[SerializeField]
	private UILabel _word;
	[SerializeField]
	private UISprite _icon;

	public enum DialogKind
	{
		FULL_NEST,
		EXPANSION_NOT_FINISHED_YET,
		EXPANSION_DINOSAUR_KIND_SHORTAGE
	};

	/// <summary>
	/// 0, 1 and 2 follow DialogKind's order. Any other value leaves the labels untouched, though
	/// the camera is still anchored.
	/// </summary>
	public void Initialize(int dialogKind)
	{
		SetAnchorCamera(Page_Kind.SHOP);
		switch (dialogKind)
		{
		case 0:
			_icon.spriteName = "icon_dlg_sorry";
			_title.text = Localization.instance.Get("Sorry");
			_word.text = Localization.instance.Get("OKDialogFullNestText");
			break;
		case 1:
			_icon.spriteName = "icon_dlg_sorry";
			_title.text = Localization.instance.Get("Sorry");
			_word.text = Localization.instance.Get("ExpansionNotFinishAlertText");
			break;
		case 2:
			_icon.spriteName = "icon_dlg_sorry";
			_title.text = Localization.instance.Get("NewEraNotReleaseAlertTitle");
			_word.text = Localization.instance.Get("NewEraNotReleaseAlertText");
			break;
		}
	}

	/// <summary>
	/// path is used directly as the icon's sprite name.
	/// </summary>
	public void Initalize(string path, string title, string word)
	{
		_icon.spriteName = path;
		_title.text = title;
		_word.text = word;
		SetAnchorCamera(Page_Kind.SHOP);
	}

	/// <summary>
	/// Sprite names other than the two listed keep their position but are still resized.
	/// </summary>
	private void SetIconPosition()
	{
		switch (_icon.spriteName)
		{
		case "icon_dlg_sorry":
			_icon.transform.localPosition = new Vector3(412f, -28f, 0f);
			break;
		case "icon_dlg_exclamation":
			_icon.transform.localPosition = new Vector3(427f, -28f, 0f);
			break;
		}
		_icon.MakePixelPerfect();
	}
}
