/*
 * Sets up and runs a shop detail dialog for one ShopItem. Init must be called first: it stores the
 * item and root, removes child objects the item does not use, fills the labels from the item's
 * label texts, and starts the item card's opening animation. Buttons report presses as string
 * messages. "Buy" passes the item to the root object's Buy handler, and "Close" plays the card's
 * closing animation and then closes the dialog. Destroying the component clears the static flag.
 */
using DinosaurLib;
using UnityEngine;

[AddComponentMenu("Scripts/MonoBehaviour/ShopInfoDialog")]
public class ShopInfoDialog : Dialog {

	private GameObject _root;
	public UIAnchor _itemCardAnchor;
	public GameObject _itemCard;
	public GameObject _dialog;
	public GameObject _arrow;
	public GameObject _outline;
	public GameObject _buyButton;
	public GameObject _rateOrCapacityObject;
	public GameObject _habitatsOrCashObject;
	public GameObject _infoObject;
	public GameObject _infoBackground;
	public GameObject _rateOrCapacityBackground;
	public GameObject _habitatOrCashBackground;
	public UILabel _info;
	public UILabel _rateOrCapacityTitle;
	public UILabel _habitatOrCashTitle;
	public UILabel _rateOrCapacityValue;
	public UILabel _habitatOrCashValue;
	public UISprite star;

	ShopItem _shopItem;
	public static bool ALREADY_INSTANTIATED_FLAG = false;

	public void Init(ShopItem item, GameObject root) {
		// The guide arrow is kept only while the tutorial is running.
		if (!TutorialController.InTutorialNow ()) {
			Destroy (_arrow);
		}

		// Items whose expansion is complete lose their buy button and outline.
		if (item.IsExpandComplete ()) {
			Destroy (_buyButton);
			Destroy (_outline);
		}

		this._root = root;
		this._shopItem = item;

		// SetItemCard reads _shopItem and _root, so it must run after they are assigned.
		SetItemCard();
		SetAnchorCamera (Dialog.Page_Kind.SHOP);

		if( _shopItem.IsDinosaur() ||
		    _shopItem.IsHabitat() ||
		    _shopItem.IsCoinPot() ||
		    _shopItem.IsJewelMine() ||
		    _shopItem.IsStorage() ) {
			this._rateOrCapacityTitle.text = _shopItem._labeltext_rateOrCapacityTitle;
			this._habitatOrCashTitle.text = _shopItem._labeltext_habitatOrCashTitle;
			this._rateOrCapacityValue.text = _shopItem._labeltext_rateOrCapacityValue;
			this._habitatOrCashValue.text = _shopItem._labeltext_habitatOrCashValue;

			// Storage items show a level star in place of the rate value. masterStorages is
			// indexed by _id - 1, so id 1 maps to entry 0.
			if(_shopItem.IsStorage()){
				Destroy(_rateOrCapacityValue);
				var storage = DApiReceiverData.masterStorages[_shopItem._id - 1];
				MakeStorageLevelStar (storage, 1, star, true);
			}
		}else{
			// Other items have no stat rows, so the info block moves up to the rate row's height
			// and its background follows it.
			var rateLocalPosition = _rateOrCapacityObject.transform.localPosition;
			var infoLocalPosition = _infoObject.transform.localPosition;

			_infoObject.transform.localPosition = 
				new Vector3(infoLocalPosition.x, rateLocalPosition.y, infoLocalPosition.z);
			_infoBackground.transform.localPosition = _infoObject.transform.localPosition;

			Destroy(_habitatsOrCashObject);
			Destroy(_rateOrCapacityObject);
			Destroy(_rateOrCapacityBackground);
			Destroy(_habitatOrCashBackground);
		}

		// The star is destroyed for every item kind, after MakeStorageLevelStar has used it for
		// storage items.
		Destroy (star);

		this._info.text = _shopItem._labeltext_info;
		if (_shopItem.IsDinosaur ()) {
			DinosaurDetailDialog.AddHatchingTime (this._info, _shopItem._hatchingTime);
		}

		_itemCard.SendMessage("StartDialogAnimation", true);

		ShopInfoDialogSlideController slideController = GetComponent<ShopInfoDialogSlideController>();
		if (slideController != null) {
			slideController.InitializeSlideSetting();
		}
	}

	void SetItemCard() {
		// The card copies the dialog anchor's settings and is moved to the dialog's parent, so it
		// is positioned like the dialog without being its child.
		_itemCardAnchor.depthOffset = _anchor.depthOffset;
		_itemCardAnchor.uiCamera = _anchor.uiCamera;
		_itemCardAnchor.side = _anchor.side;

		_itemCardAnchor.transform.parent = this.gameObject.transform.parent;
		_itemCardAnchor.transform.localScale = Vector3.one;
		_itemCard.GetComponent<ItemCard>().Init(_shopItem, _root);

		StartCoroutine(_itemCard.GetComponent<ItemCard>().SetDialogFlag());
	}

	void ButtonMessageReceiver(string val) {
		switch( val ) {
		case "Close":
			// Close presses are ignored during the tutorial.
			if( !TutorialController.InTutorialNow() ) {
				CloseShopDialog();
			}
			break;

		case "Buy":
			Shopping();
			break;
		}
	}

	void CloseShopDialog() {
		_itemCard.SendMessage("StartDialogAnimation", false);
		CloseDialog();
	}

	void Shopping() {
		_root.SendMessage("Buy", _shopItem);
	}

	void OnDestroy() {
		ALREADY_INSTANTIATED_FLAG = false;
	}
}
