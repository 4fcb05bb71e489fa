/*
 * Shows a read-only card for a dinosaur species, found by master id rather than by a placed
 * dinosaur. Init looks up the master record and fills the labels and egg image, reusing the static
 * helpers of DinosaurDetailDialog. It then sets the page anchor and records the word panel's start
 * values, after which Update clamps its scrolling the same way the detail dialog does.
 */
using UnityEngine;

public class DinosaurInfoDialog : Dialog
{
	private const int DINOSAUR_TYPE_WIDTH = 200;
	private const float _SLIDE_LIMIT = 30.0f;

	public UILabel _dinosaurType;
	public UILabel _coinRate;
	public UILabel _habitat;
	public UILabel _info;

	public UISprite _cardTop;
	public UISprite _cardIcon;
	public UISprite dinosaurImage;

	private DinosaurLib.MasterDinosaur cMaster;

	[SerializeField] private UILabel _word;
	[SerializeField] private UIPanel _word_uipanel;
	[SerializeField] private UIDraggablePanel _word_uidraggablepanel;
	private Vector3 _uipanel_initial_position;
	private Vector4 _uipanel_initial_cliprange;
	private float _SLIDE_LIMIT_UP;
	private float _SLIDE_LIMIT_DOWN;
	private bool _bUpdateFlag = false;

	void Update()
	{
		// Clamping waits until InitializeSlideSetting has stored the start values.
		if(!_bUpdateFlag) return;
		CheckSlideLimit();
	}

	public void Init( int dinosaurId, Page_Kind pageType)
	{
		// dinosaurId is 1-based, since it indexes dinosaurMasters with dinosaurId-1.
		cMaster = DinosaurLib.DApiReceiverData.dinosaurMasters[dinosaurId-1];

		_cardTop.spriteName = "card_tops_" + DinosaurDetailDialog.CheckAttribute( cMaster.dinosaurAttributeId);
		_cardIcon.spriteName = Dinosaur.AttributeIconName( cMaster.dinosaurAttributeId );
		SetDinosaurDetail();
		SetAnchorCamera(pageType);

		InitializeSlideSetting();
	}
	
	private void SetDinosaurDetail()
	{
		// Only the first-level coin rate is shown.
		_coinRate.text = string.Format( "{0:#,0}", cMaster.rateMinites[0] ) + Localization.instance.Get("/min");

		_dinosaurType.text = cMaster.name;
		_info.text = cMaster.info;

		// 孵化にかかる時間を表示
		dinosaurImage.spriteName = string.Format("card_eggs{0:d3}",cMaster.id);
		// The id is padded to three digits (id 7 gives card_eggs007), and the sprite is then
		// resized to the image's pixel size.
		dinosaurImage.MakePixelPerfect();
		// This appends to _info, so it must come after _info.text is set.
		DinosaurDetailDialog.AddHatchingTime(_info,cMaster.hatchingTime);

		DinosaurDetailDialog.SetTextSize(_dinosaurType, DINOSAUR_TYPE_WIDTH);

		// Attribute ids are taken as 1-based here.
		_habitat.text = DinosaurLib.DApiReceiverData.masterDinosaurAttributes[cMaster.dinosaurAttributeId-1].name;
	}

	private void InitializeSlideSetting()
	{
		_uipanel_initial_position = _word_uipanel.transform.localPosition;
		_uipanel_initial_cliprange = _word_uipanel.clipRange;
		_SLIDE_LIMIT_DOWN = _SLIDE_LIMIT;
		// This uses the same limit rule as the detail dialog: text height minus clip height plus
		// 30, and never below 0.
		_SLIDE_LIMIT_UP = Mathf.Max(0f, (_word.relativeSize.y * _word.transform.localScale.y) - _word_uipanel.clipRange.w + _SLIDE_LIMIT);

		_bUpdateFlag = true;
	}

	private void CheckSlideLimit()
	{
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
