/*
 * Runs the breeding screen. Two LabSelectScript lists, left and right, each pick a dinosaur. Each
 * pick is marked STATE_SELECTED_THE_OTHER in the opposite list and drawn in the sprite for the
 * picking side. When both lists hold a pick, the breed button is enabled. Breed then passes both
 * dinosaur numbers to the Lab object, starts MainGUI's SelectLabObject coroutine and closes the
 * dialog. Init must run first, because it stores the Lab that Breed uses and builds both lists.
 */
using UnityEngine;

public class BreedDialog : Dialog {

	public enum DinosaurState{
		STATE_ACTIVE,
		STATE_DEACTIVE,
		STATE_SELECTED,
		STATE_SELECTED_THE_OTHER
	}

	public enum SelectListPosition{
		LEFT,
		RIGHT
	}


	[SerializeField]
	private LabSelectScript _leftSelectList;

	[SerializeField]
	private LabSelectScript _rightSelectList;

	[SerializeField]
	private BreedButtonScript _breedButtonScript;

	private Lab _labObject;

	[SerializeField]
	private UISprite _dinosaurLeft;
	[SerializeField]
	private UISprite _dinosaurRight;
	[SerializeField] private UILabel leftTitle;
	[SerializeField] private UILabel rightTitle;

	public void Init(Lab tmpL){
		_labObject = tmpL;
		SetAnchorCamera(Page_Kind.MAIN);
		// This only shows an alert when fewer than two dinosaurs reach level 4. Init continues
		// either way, so the lists are still built.
		Level4DinosaurCheckAlert();
		
		leftTitle.text = Localization.instance.Get( "LeftSelectDinosaur" );
		rightTitle.text = Localization.instance.Get( "RightSelectDinosaur" );
		DinosaurDetailDialog.SetTextSize(leftTitle, 260);
		DinosaurDetailDialog.SetTextSize(rightTitle, 260);
		
		// The button is reset to its disabled state before the lists create their rows.
		_breedButtonScript.Init();
		_leftSelectList.Init(SelectListPosition.LEFT);
		_rightSelectList.Init(SelectListPosition.RIGHT);
		
		_dinosaurLeft.enabled = false;
		_dinosaurRight.enabled = false;
	}

	/// <summary>
	/// Resets the list opposite slp by re-running InitState on each of its rows. A row that stays
	/// STATE_SELECTED keeps its pick.
	/// </summary>
	public void InitAnotherDinosaursState(SelectListPosition slp){
        if (slp == SelectListPosition.LEFT) {
			_rightSelectList.InitDinosaursState();
        }
        else{
        	_leftSelectList.InitDinosaursState();
    	}
	}



	/// <summary>
	/// Called by the list at slp after it picks las. The opposite list marks the same dinosaur and
	/// applies its exception rules. The icon on slp's side is built from level (from exp), then
	/// generation, then icon name for las's species.
	/// </summary>
	public void SetAnotherDinosaurState(SelectListPosition slp, LabAacScript las, DinosaurState ds){

        if (slp == SelectListPosition.LEFT) {

			_rightSelectList.SetDinosaurState(las, ds);

			_dinosaurLeft.enabled = true;
			
			int dinosaurLv = Dinosaur.CalcDinosaurLv(las._dinosaurData.exp);
			Dinosaur.Generation gen = Dinosaur.CalcGeneration(dinosaurLv);

			_dinosaurLeft.spriteName = Dinosaur.DinosaurIconName(las._dinosaurData.dinosaurMasId, gen);
			_dinosaurLeft.MakePixelPerfect();
        }
        else{

			_leftSelectList.SetDinosaurState(las, ds);

			_dinosaurRight.enabled = true;

			int dinosaurLv = Dinosaur.CalcDinosaurLv(las._dinosaurData.exp);
			Dinosaur.Generation gen = Dinosaur.CalcGeneration(dinosaurLv);
			_dinosaurRight.spriteName = Dinosaur.DinosaurIconName(las._dinosaurData.dinosaurMasId, gen);
			_dinosaurRight.MakePixelPerfect();
    	}

		// The button is enabled only when both lists hold a pick. Nothing in this class disables
		// it again.
		if(_rightSelectList._selectedDinosaur != null && _leftSelectList._selectedDinosaur != null ){
			_breedButtonScript.SetActive();
		}
	}

    /// <summary>
    /// Reached only through the breed button after SetActive, so both picks are non-null here.
    /// _labObject must already have been stored by Init.
    /// </summary>
    public void Breed()
    {

        _labObject.MSetDragon(_leftSelectList._selectedDinosaur._dinosaurData.no,
                              _rightSelectList._selectedDinosaur._dinosaurData.no);

        MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectLabObject(_labObject));

        CloseDialog();
    }

	private void ButtonMessageReceiver(string buttonName){
		switch(buttonName){
		case "Hint":
			MainGUI.GetMainGUI().SendMessage("ButtonMessageReceiver","Hint");
			break;
		}
	}

	/// <summary>
	/// Returns the pick of the list opposite pos. LEFT gives the right list's pick, so a list
	/// asking with its own position learns what the other side chose.
	/// </summary>
	public LabAacScript GetSelectedDinosaurInfo(SelectListPosition pos){
		if(pos == SelectListPosition.LEFT){
			return _rightSelectList._selectedDinosaur;
		}else{
			return _leftSelectList._selectedDinosaur;
		}

	}

	/// <summary>
	/// Counts dinosaurs whose level from exp is 4 or more and stops at two. Example: one level-5
	/// and one level-3 dinosaur leave i at 1, so the 'not available' OK dialog is shown. The dialog
	/// itself stays open.
	/// </summary>
	public void Level4DinosaurCheckAlert(){
		int i = 0;
		foreach(var data in DinosaurLib.DApiReceiverData.dinosaurDatas){
			if(Dinosaur.CalcDinosaurLv(data.exp) >= 4){
				i++;
				if(i >= 2)break;
			}
		}
		if(i < 2){
			MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.EXCLAMATION, Localization.instance.Get("NotAvailableTitle"), Localization.instance.Get("LessLevel4Text"), false);
		}
	}

}
