/*
 * Shows a dinosaur's numbered name and its hint, and its icon only when the player owns one.
 */
using UnityEngine;
using DinosaurLib;

public class HintDialog : Dialog {
	
	/// <summary>
	/// Pads the id to three digits: id 7 gives "No.007" followed by the name, and the whole string
	/// is then uppercased.
	/// </summary>
	private const string DINOSAUR_NAME_FORMAT = "No.{0:d3} {1}";
	
	[SerializeField]
	private UILabel dinosaurName;
	[SerializeField]
	private UILabel hint;
	[SerializeField]
	private UISprite dinosaurIcon;
	[SerializeField]
	private UISprite noHaveBase;
	
	public void Initalize(int dinosaurNo){
		SetAnchorCamera(Page_Kind.MAIN);
		SetDinsoaur(dinosaurNo);
	}
	
	private void SetDinsoaur(int dinosaurNo){
		// dinosaurNo is 1-based into the master list.
		MasterDinosaur masterDinosaur = DApiReceiverData.dinosaurMasters[dinosaurNo-1];
		SetDinosaurName(masterDinosaur);
		SetDinosaurIcon(masterDinosaur);
		SetDinosaurHint(masterDinosaur);
	}
	
	private void SetDinosaurName(MasterDinosaur md){
		dinosaurName.text = (string.Format(DINOSAUR_NAME_FORMAT,md.id,md.name)).ToUpper();
		DinosaurDetailDialog.SetTextSize(dinosaurName,340);
	}
	
	private void SetDinosaurIcon(MasterDinosaur md){
		// A collection count above 0 means the dinosaur is owned: the placeholder base is removed,
		// and the icon is chosen by the generation derived from that count; otherwise both stay as
		// they are.
		if(DApiReceiverData.playerData.dinosaurCollections[md.id-1] > 0){
			Destroy(noHaveBase.gameObject);
			Dinosaur.Generation generation = Dinosaur.CalcGeneration(DApiReceiverData.playerData.dinosaurCollections[md.id-1]);
			dinosaurIcon.spriteName = Dinosaur.DinosaurIconName(md.id,generation);
			dinosaurIcon.MakePixelPerfect();
		}
	}
	
	private void SetDinosaurHint(MasterDinosaur md){
		hint.text = md.hint;
	}
}
