/*
 * Breed button for the breeding screen. Init disables it with ChangeColor(true), BreedDialog calls
 * SetActive once both lists hold a pick, and after that a click calls BreedDialog.Breed unless
 * ActionManager.action is set.
 */
using UnityEngine;

public class BreedButtonScript : ButtonBase {

	public bool _breedEnable;
	
	[SerializeField]
	private BreedDialog _breedDialog; 

	private void Start () {

	}

	public void Init(){
		_breedEnable = false;
		ColorRegister();
		ChangeColor(true);
	}

	private void OnClick(){
		
		if(ActionManager.action) return;


		if(_breedEnable)_breedDialog.Breed();
		
	}

	public void SetActive(){
		_breedEnable = true;
		ChangeColor(false);
	}

	private void OnPress(bool isPress){
		if(_breedEnable)ChangeColor(isPress);
	}

}
