/*
 * Tells the player that habitats for a dinosaur attribute are full or missing, and on "yes" opens
 * the shop's habitat page filtered by that attribute.
 */
using UnityEngine;
using DinosaurLib;

public class HabitatBuyDialog : Dialog {
	
	[SerializeField]
	private UILabel _word;
	
	public Shop.PageProperty.Sort attribute;
	
	public void Initalize(int attributeId,bool full){
		SetAnchorCamera(Page_Kind.MAIN);
		SetAttribute(attributeId);
		// attributeId is 1-based, so 1 reads element 0 of the master attribute list.
		string attrName = DApiReceiverData.masterDinosaurAttributes[attributeId-1].name;
		_word.text = string.Format(full?Localization.instance.Get("HabitatBuyFullAttributeText"):Localization.instance.Get("HabitatBuyNoAttributeText"),attrName);
	}
	
	private void SetAttribute(int id){
		// Ids 1–8 map to shop sort values; any other id gets NOATTRIBUTE.
		switch(id){
			case 1 :
				attribute = Shop.PageProperty.Sort.BEAST;
				break;
			case 2 :
				attribute = Shop.PageProperty.Sort.LONGNECK;
				break;
			case 3 :
				attribute = Shop.PageProperty.Sort.SEA;
				break;
			case 4 :
				attribute = Shop.PageProperty.Sort.SKY;
				break;
			case 5 :
				attribute = Shop.PageProperty.Sort.ARMOR;
				break;
			case 6 :
				attribute = Shop.PageProperty.Sort.HORN;
				break;
			case 7 :
				attribute = Shop.PageProperty.Sort.HARDHEAD;
				break;
			case 8 :
				attribute = Shop.PageProperty.Sort.EPIC;
				break;
			default :
				attribute = Shop.PageProperty.Sort.NOATTRIBUTE;
				break;
		}
	}
	
	private void ButtonMessageReceiver(string buttonName){
		if(ActionManager.action){
			return;
		}
		if(buttonName == "yes"){
			// The coroutine runs on MainGUI rather than this dialog, so it is not tied to this
			// dialog's lifetime.
			MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().MakeShopPage(Shop.PageProperty.Category.HABITATS,attribute));
			CloseDialog();
		}
	}
}
