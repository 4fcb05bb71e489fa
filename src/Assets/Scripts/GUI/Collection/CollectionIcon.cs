/*
 * One icon in the collection grid. SetNumber binds the icon to a dinosaur index, picks frame and
 * portrait sprites from the player's collection level at that index, and destroys the widgets that
 * level does not use. SetNewIcon removes the new-marker unless the view flag for the index is 1
 * and the viewer is the player. A click that neither ActionManager nor the current tutorial step
 * blocks plays the dinosaur's sound and, for the player, opens a detail page for the same index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DinosaurLib;


public class CollectionIcon : ButtonBase
{
	int _dinosaurNumber;
	
	public GameObject tutorialArrow;
	
	public UISprite _iconImage;
	public UISprite _dinoIcon;
	public UISprite _newIcon;
	public UISprite lockImage;
	public UILabel level;
	public UILabel no;
	
	private void OnClick()
	{
		if(ActionManager.action){
			return;
		}
		// During the evolution-stone step only index 0 responds, the animation-instruction step
		// blocks every icon, and the create-over-battle step lets only index 4 through.
		if(TutorialController.GetCurrentTutorialEvent()==TutorialController.TutorialEvent.EVENT_USE_EVOLSTONE && _dinosaurNumber!=0)
		{
			return;
		}
		
		if(TutorialController.GetCurrentTutorialEvent()==TutorialController.TutorialEvent.EVENT_ANIMATION_INSTRUCTION)
		{
			return;
		}
		
		if(TutorialController.GetCurrentTutorialEvent()==TutorialController.TutorialEvent.EVENT_CREATE_OVER_BATTLE && _dinosaurNumber!=4)
		{
			return;
		}
		// The clip path is Music/dinosaur followed by the master entry's sound field. Volume is 1
		// when sound effects are on and 0 when they are off, so the sound still plays, silently,
		// when muted.
		GameObject.Find("SEObject").GetComponent<AudioSource>().PlayOneShot(Resources.Load("Music/dinosaur"+DApiReceiverData.dinosaurMasters[_dinosaurNumber].sound) as AudioClip, ((Option.GetOption(Option.OPTION_TYPE.SE_ENABLED)==true)?1:0));
		if(CurrentPlayer.IsPlayer())
			StartCoroutine(MakeCollectionDetail());
	}
	
	///新着アイコン制御
	public void SetNewIcon()
	{
		if(DApiReceiverData.playerData.dinosaurCollectionViewManages[_dinosaurNumber]!=1)
		{
			Destroy(_newIcon);
		}else{
			if(!CurrentPlayer.IsPlayer())
			{
				Destroy(_newIcon);
			}
		}
	}
	
	public void SetNumber(int i)
	{
		_dinosaurNumber = i;
		// The tutorial arrow stays only on the icon the current step points at (index 0 for
		// evolution stones, 4 for create-over-battle); every other icon destroys it.
		if(TutorialController.GetCurrentTutorialEvent()==TutorialController.TutorialEvent.EVENT_USE_EVOLSTONE && _dinosaurNumber ==0)
		{	
		}else if(TutorialController.GetCurrentTutorialEvent()==TutorialController.TutorialEvent.EVENT_CREATE_OVER_BATTLE && _dinosaurNumber ==4)
		{
		}else{
			Destroy(tutorialArrow);
		}
		
		//図鑑レベル
		int collectionLevel = CurrentPlayer.playerData.dinosaurCollections[i];
		
		level.text = string.Format("Lv.{0:d2}",collectionLevel);
		// The index is zero-based, so index 0 shows No.001, and the same three-digit number names
		// the portrait sprites.
		no.text = "No." + string.Format("{0:d3}", i+1);
		
		switch (collectionLevel)
		{
			
			//非捕獲
		    case Collection.DINOSAUR_COLLECTION_LEVEL_0:
				// An uncaught non-NEO dinosaur shows an empty base with no portrait and no lock.
				// An uncaught NEO dinosaur keeps the lock and shows its second-stage portrait on
				// base 4. In both cases the level label is removed.
				if(DApiReceiverData.dinosaurMasters[i].neoFlag == 0){
					_iconImage.spriteName = "btn_cll_base0";
					Destroy(lockImage);
					_dinoIcon.enabled = false;
				} else {
					_iconImage.spriteName = "btn_cll_base4";
					_dinoIcon.spriteName = "icon_chr_" + string.Format("{0:d3}", i+1) + "_2nd";
				}
				
				
				Destroy(level);
				break;
			
			case Collection.DINOSAUR_COLLECTION_LEVEL_10:
				_iconImage.spriteName = "btn_cll_base3";
				_dinoIcon.enabled = true;
				_dinoIcon.spriteName = "icon_chr_" + string.Format("{0:d3}", i+1) + "_2nd";
				Destroy(lockImage);
				break;
				
			//1次進化	
			case Collection.DINOSAUR_COLLECTION_LEVEL_1:
			case Collection.DINOSAUR_COLLECTION_LEVEL_2:
			case Collection.DINOSAUR_COLLECTION_LEVEL_3:
				_iconImage.spriteName = "btn_cll_base1";
				_dinoIcon.enabled = true;
				_dinoIcon.spriteName = "icon_chr_" + string.Format("{0:d3}", i+1) + "_1st";
				Destroy(lockImage);
				break;	
				
			//2次進化
			default:
				_iconImage.spriteName = "btn_cll_base2";
				_dinoIcon.enabled = true;
				_dinoIcon.spriteName = "icon_chr_" + string.Format("{0:d3}", i+1) + "_2nd";
				Destroy(lockImage);
				break;
		}
		
		_dinoIcon.MakePixelPerfect();
		_iconImage.MakePixelPerfect();
	}
	
	IEnumerator MakeCollectionDetail()
	{
		yield return StartCoroutine(NowLoading.EnableNowLoading());
		// Resources are loaded only for caught entries. If the entry belongs to the player's
		// current era, its resources are removed and then set again. The ids passed are one-based.
		if(DApiReceiverData.playerData.dinosaurCollections[_dinosaurNumber]!=0)
		{
			if(DApiReceiverData.dinosaurMasters[_dinosaurNumber].eraId==DApiReceiverData.playerData.nowEraId){
				ResourcesSetting.RemoveDinosaurResources(_dinosaurNumber+1);
			}
			ResourcesSetting.SetDinosaurResources(_dinosaurNumber+1,true);
		}
		
		GameObject bornObject = Instantiate(Resources.Load("Prefab/Collection/CollectionDetail"),
		                                    new Vector3(0.0f,0.0f,0.0f), Quaternion.identity) as GameObject;
		// The detail prefab is shrunk to this scale and then placed under the parent of _root
		// before Init receives the same index.
		float iPhoneSize = 0.003125f;
		bornObject.transform.localScale = new Vector3(iPhoneSize,iPhoneSize,iPhoneSize);
		bornObject.transform.parent = _root.transform.parent;
		bornObject.GetComponent<CollectionDetailGUI>().Init(_dinosaurNumber, _root, CollectionDetailGUI.PageKind.COLLECTION_DETAIL);
	}
}
