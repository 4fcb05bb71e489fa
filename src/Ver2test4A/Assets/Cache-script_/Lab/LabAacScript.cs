/*
 * One row in a breed selection list. Init fills in name, species type, level, attribute icon and
 * character icon from the dinosaur data and the master table. InitState then derives the row's
 * BreedDialog.DinosaurState, and SetState applies the matching background sprite and ButtonBase
 * color. Clicking an active row makes the owning LabSelectScript pick it, while clicking an
 * inactive row or one picked on the other side explains why in an OK dialog. Releasing a press
 * tells the owning list, so it can spring its panel back.
 */
using UnityEngine;

public class LabAacScript : ButtonBase {

	public enum DinosaurStatus{
		STATE_NORMAL  = 0,
		STATE_LAB = 1,
		STATE_CAMP = 2
	}

	public const string SPRITE_LISTITEM_SELECTED = "btn_brd_selected";
	public const string SPRITE_LISTITEM_NORMAL   = "btn_brd_listitem";

	public const string SPRITE_ATTRIBUTE_BEAST     = "beast";
	public const string SPRITE_ATTRIBUTE_LONGNECK  = "longneck";
	public const string SPRITE_ATTRIBUTE_SEA	   = "sea";
	public const string SPRITE_ATTRIBUTE_SKY	   = "sky";
	public const string SPRITE_ATTRIBUTE_ARMOR	   = "armor";
	public const string SPRITE_ATTRIBUTE_HORN	   = "horn";
	public const string SPRITE_ATTRIBUTE_HARDHEAD  = "hardhead";
	public const string SPRITE_ATTRIBUTE_EPIC	   = "epic";
	public const string PREFIX_ATTRIBUTE  = "card_icon_";
	public const string PREFIX_CHARACTER  = "icon_chr_";

	[SerializeField]
	private UILabel _name;
	[SerializeField]
	private UILabel _type;
	[SerializeField]
	private UILabel _level;
	[SerializeField]
	private UISprite _background;
	[SerializeField]
	private UISprite _attribute;
	[SerializeField]
	private UISprite _chr_icon;

	private LabSelectScript _labSelectScript;

	//status
	private BreedDialog.DinosaurState _dinosaurState; 

	public DinosaurLib.DinosaurData _dinosaurData { get; set; }

	// Use this for initialization
	private void Start () {

	}

	public void Init(DinosaurLib.DinosaurData dd, LabSelectScript lss){

		ColorRegister();

		this._dinosaurData = dd;
		this._labSelectScript = lss;

		// dinosaurMasId is 1-based against dinosaurMasters, so id 3 reads index 2. An id of 0, or
		// one past the table, is out of range.
		_type.text = DinosaurLib.DApiReceiverData.dinosaurMasters[dd.dinosaurMasId -1 ].name;
		_name.text = dd.dinosaur_name;

		int dinosaurAttributeId = DinosaurLib.DApiReceiverData.dinosaurMasters[_dinosaurData.dinosaurMasId - 1 ].dinosaurAttributeId;
		int dinosaurExp = _dinosaurData.exp;
		int dinosaurLv = Dinosaur.CalcDinosaurLv(dinosaurExp);
		Dinosaur.Generation generation = Dinosaur.CalcGeneration(dinosaurLv);
		string dinosaurAttributeIconName = Dinosaur.AttributeIconName(dinosaurAttributeId);
		string dinosaurIconName = Dinosaur.DinosaurIconName(_dinosaurData.dinosaurMasId, generation);


		_level.text = "" + dinosaurLv;
		_attribute.spriteName = dinosaurAttributeIconName;
		_chr_icon.spriteName = dinosaurIconName;
		_chr_icon.MakePixelPerfect();

		//status注意
		//非入植状態の絶滅も有りとなったので、CheckNeo()ははずしました。
		InitState();
    }

	/// <summary>
	/// The checks run in this order: era must equal the player's nowEraId, level from exp must be
	/// at least 4, and status must be 1. Failing any of them gives STATE_DEACTIVE. Otherwise a row
	/// already STATE_SELECTED stays selected and all others become STATE_ACTIVE. Re-running it, as
	/// InitDinosaursState does, therefore clears STATE_SELECTED_THE_OTHER and the changes
	/// HandleBreedException made, but keeps this list's own pick.
	/// </summary>
	public void InitState(){

		if(!CheckEra()){
			SetState(BreedDialog.DinosaurState.STATE_DEACTIVE);
		}else if(Dinosaur.CalcDinosaurLv(this._dinosaurData.exp) < 4){
			SetState(BreedDialog.DinosaurState.STATE_DEACTIVE);
		}else if( _dinosaurData.status != 1){
			SetState(BreedDialog.DinosaurState.STATE_DEACTIVE);
		}else if((BreedDialog.DinosaurState)_dinosaurState == BreedDialog.DinosaurState.STATE_SELECTED ){
			SetState(BreedDialog.DinosaurState.STATE_SELECTED);
		}else{
			SetState(BreedDialog.DinosaurState.STATE_ACTIVE);
		}
		
	}

	public BreedDialog.DinosaurState GetState(){
		return this._dinosaurState;
	}

	/// <summary>
	/// Only STATE_ACTIVE rows can be picked. A click on STATE_SELECTED falls to default and does
	/// nothing.
	/// </summary>
	private void OnClick(){
		
		if(ActionManager.action) return;

		switch (this._dinosaurState) {
		case BreedDialog.DinosaurState.STATE_ACTIVE:
			_labSelectScript.SetSelectedDinosaur(this);
			break;
		case BreedDialog.DinosaurState.STATE_DEACTIVE:
			MakeAlertDialog();
			break;
		case BreedDialog.DinosaurState.STATE_SELECTED_THE_OTHER:
			MakeAlertDialog();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Takes the first reason that matches, in this order: status not 1, then level under 4, then
	/// picked on the other side. A row that passes all three gets the incompatible text. That
	/// covers rows from another era and rows turned off by HandleBreedException.
	/// </summary>
	private void MakeAlertDialog(){
		string desc;
		if(_dinosaurData.status != 1){
			desc = Localization.instance.Get("DinosaurNowExploringErrorText");
		}else if(Dinosaur.CalcDinosaurLv(this._dinosaurData.exp) < 4){
			desc = Localization.instance.Get("LessLevel4Text");
		}else if((BreedDialog.DinosaurState)this._dinosaurState == BreedDialog.DinosaurState.STATE_SELECTED_THE_OTHER){
			desc = Localization.instance.Get("DinosaurSelectedErrorText");
		}else{
			desc = Localization.instance.Get("DinosaurIncompatibleText");
		}
		MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.EXCLAMATION, Localization.instance.Get("NotAvailableTitle"), desc, false);

	}

	
    // Era
    public bool CheckEra()
    {
        return DinosaurLib.DApiReceiverData.dinosaurMasters[_dinosaurData.dinosaurMasId - 1].eraId == DinosaurLib.DApiReceiverData.playerData.nowEraId;
    }

    // 絶滅済みかどうか
    public bool CheckNeo()
    {
        return DinosaurLib.DApiReceiverData.dinosaurMasters[_dinosaurData.dinosaurMasId - 1].neoFlag == 1;
    }

	
    /// <summary>
    /// Stores the state read by OnClick, GetState and MakeAlertDialog, then maps it to visuals.
    /// Only STATE_SELECTED swaps in the selected background. ChangeColor(true) is used for exactly
    /// the two states that OnClick answers with an alert.
    /// </summary>
    public void SetState(BreedDialog.DinosaurState ds){
		
		this._dinosaurState = ds;

		if(this._dinosaurState == BreedDialog.DinosaurState.STATE_DEACTIVE || this._dinosaurState == BreedDialog.DinosaurState.STATE_SELECTED_THE_OTHER){
			this._background.spriteName = SPRITE_LISTITEM_NORMAL;
			ChangeColor(true);
		}else if(this._dinosaurState == BreedDialog.DinosaurState.STATE_ACTIVE){
			this._background.spriteName = SPRITE_LISTITEM_NORMAL;
			ChangeColor(false);
		}else if(this._dinosaurState == BreedDialog.DinosaurState.STATE_SELECTED){
			this._background.spriteName = SPRITE_LISTITEM_SELECTED;
			ChangeColor(false);
		}
	}

	/// <summary>
	/// Sent on release only. LabSelectScript.ItemOnPressEnded sets a flag, so its next Update may
	/// spring a short list back.
	/// </summary>
	private void OnPress(bool isDown){
		if(!isDown){
			this._labSelectScript.SendMessage("ItemOnPressEnded");
		}
	}

}
