/*
 * Login prompt dialog. Initalize anchors it to the main page and fills in the localized title and
 * text, and a 'yes' button message calls PlatformManager.FBLogin with null.
 */
using UnityEngine;

public class GCLoginDialog : Dialog {

	[SerializeField] private UILabel _title;
	[SerializeField] private UILabel _word;

	public void Initalize(){
		SetAnchorCamera( Page_Kind.MAIN );
		
		_title.text = Localization.instance.Get("GCLoginDialogTitle");
		_word.text = Localization.instance.Get("GCLoginDialogAndroidText");
	}

	private void ButtonMessageReceiver(string buttonName){
		if(buttonName == "yes"){
			PlatformManager.FBLogin(null);
		}
	}
}
