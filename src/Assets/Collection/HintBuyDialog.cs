/*
 * Confirm dialog for buying a hint with jewels: it shows the localized text with the dinosaur name
 * and price, and any button press starts the purchase through the collection detail screen.
 */
using UnityEngine;

public class HintBuyDialog : Dialog {

	public UILabel word;
	
	private int jewel;
    private CollectionDetailGUI collectionDetail;

	public void Initalize(int value, string dinosaurName,CollectionDetailGUI collection){
        SetAnchorCamera(Page_Kind.COLLECTION_DETAIL);
        jewel = value;
        collectionDetail = collection;
		word.text = string.Format(Localization.instance.Get("EasyHintDialogText"),dinosaurName,jewel);
	}
	
	public void ButtonMessageReceiver(string buttonName) {
		BuyHint();
	}

	private void BuyHint(){
        // With 30 jewels and a price of 50, the shortage dialog is requested and this dialog stays
        // open; only a successful purchase closes it.
        if (DinosaurLib.DApiReceiverData.playerData.statusInfo.jewels < jewel)
        {
            collectionDetail.SetShortageDialog(jewel, gameObject);
        }
        else
        {
            collectionDetail.BuyHint(jewel);
            CloseDialog();
        }
	}
	
}
