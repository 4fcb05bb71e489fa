/*
 * Drives the dinosaur collection screen. Init hides the calling screen and builds the icon grid
 * through CreateCollectionIcon for the player's current era. One frame later it applies the filter
 * and recolours the era buttons. Button names that reach ButtonMessageReceiver change the era or
 * attribute filter, and every filter passes through SortIcons, which writes the caught/total label
 * and lays out the attribute buttons again. eraID is zero-based, with -1 for all eras; attributeID
 * is 0 for all, 1 to 8 for one attribute, or NEO_SORT_ID. Closing waits for the loading screen,
 * reactivates the stored main GUI and destroys this whole hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DinosaurLib;



public class CollectionGUI : MonoBehaviour
{
	/// <summary>
	/// Filter value for NEO dinosaurs: SortIcons sends it to SortNeo instead of Sort, and
	/// ChangeAttributeButtonsColor maps it to button index 9.
	/// </summary>
	public const int NEO_SORT_ID = 100;
	
	GameObject _mainGUI;
	public GameObject _animationIcon;
	public GameObject tutorialArrow;
	
	int eraID;
	int attributeID;
	
	[SerializeField] UILabel _complete;
	[SerializeField] CreateCollectionIcon iconManager;
	[SerializeField] UISprite[] eraImage;
	[SerializeField] UILabel[] eraLabel;
	[SerializeField] UISprite[] attributeButtons;
	
	static Dictionary<string, int> bbc;

	void OnEnable()
	{
		StartCoroutine(NowLoading.DisableNowLoading());
	}
	
	void OnDestroy()
	{
		ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.COLLECITON);
		
		// Removes the handler added at the end of Init, so the static event no longer calls into
		// this destroyed screen.
		AccountManager.returnTips-=ReturnTips;
	}
	
	public void Init(GameObject ma,int sortAttribute)
	{
		TipsGUI.SetRenderingRect(this.GetComponentInChildren<Camera>());
		
		// Only the collection tutorial step keeps the animation icon: touch input is turned off
		// while it plays, and FinishAnimation turns it back on. In every other case both tutorial
		// objects are destroyed.
		if(TutorialController.InTutorialNow()){
			if(TutorialController.GetCurrentTutorialEvent()==TutorialController.TutorialEvent.EVENT_DINOSAUR_COLLECTION)
			{
				this.GetComponent<UICamera>().enabled=false;
				_animationIcon.animation.Play();
				tutorialArrow.SetActive(false);
			}else{
				Destroy(_animationIcon);
				Destroy(tutorialArrow);
			}
		}else{
			Destroy(_animationIcon);
			Destroy(tutorialArrow);
		}
		
		_mainGUI=ma;
		_mainGUI.SetActive(false);
		// nowEraId is one-based and eraID is zero-based, so era 1 becomes index 0; Sort and
		// SortNeo add the one back before comparing with master data.
		eraID = DApiReceiverData.playerData.nowEraId-1;
		attributeID = sortAttribute;
		iconManager.Init(eraID,attributeID);		
		StartCoroutine(SetPage());
		
		AccountManager.returnTips += ReturnTips;
	}
	
	System.Collections.IEnumerator SetPage()
	{
		// Waits one frame after Init before the first filter and the era button colouring.
		yield return 0;
		SortIcons(attributeID);
		ChangeEraButtonsColor();
	}
	
	//属性ボタンの配置
	void SortAttributeButtons()
	{
		int numAttribute = 0;
		// The era decides how many attribute buttons go on the desk: 4 for index 0, 5 for index 1,
		// and 7 for index 2 or all eras (-1). Any other eraID leaves the count at 0.
		switch(eraID)
		{
		case 0:
			numAttribute = 4;
			break;
		case 1:
			numAttribute = 5;
			break;
		case -1:
		case 2:
			numAttribute = 7;
			break;
		}
		
		//デスクに配置
		for(int i= 0;i<numAttribute;i++)
		{
			attributeButtons[i].active = true;
			attributeButtons[i].transform.localPosition = new Vector3(80*i,0.0f,0.0f);
		}
		//デスク配置数以外は非表示に
		for(int i= numAttribute;i<7;i++)
		{
			attributeButtons[i].active = false;
			attributeButtons[i].transform.localPosition = Vector3.zero;
		}
		//EPIC、NEOボタンは固定位置に配置
		for(int i =0;i<2;i++)
		{
			// Buttons 7 and 8 always follow the visible ones at 80-unit steps; with 4 visible
			// buttons they land at x=320 and x=400.
			attributeButtons[i+7].transform.localPosition = new Vector3(80*(numAttribute+i),0.0f,0.0f);
		}
		
		ChangeAttributeButtonsColor();
		
		foreach(UISprite b in attributeButtons)
		{
			DebugPlayMode.Log("name: "+b.name+"  position: "+b.transform.localPosition);
		}
		DebugPlayMode.Log("----------------------------------------");
	}
	
	void ChangeAttributeButtonsColor()
	{
		int num;
		// Converts attributeID to the index of the selected button: attributes 1 to 8 become 0 to
		// 7, 0 (all) becomes 8 and NEO_SORT_ID becomes 9. The selected button gets
		// ChangeColor(false) and loses its collider, so it cannot be pressed again.
		if(attributeID==0)
		{
			num = 8;
		}else if(attributeID==NEO_SORT_ID)
		{
			num = 9;
		}else{
			num = attributeID-1;
		}
		for(int i=0;i<attributeButtons.Length;i++)
		{
			if(i!=num)
			{
				attributeButtons[i].SendMessage("ChangeColor",true,SendMessageOptions.DontRequireReceiver);
				attributeButtons[i].collider.enabled=true;
			}else{
				attributeButtons[i].SendMessage("ChangeColor",false,SendMessageOptions.DontRequireReceiver);
				attributeButtons[i].collider.enabled = false;
			}
		}
		
	}
	
	//時代ボタンの色替え
	void ChangeEraButtonsColor()
	{
		// Index 3 of the era arrays stands for all eras (-1). Unselected buttons take falling
		// depths starting at 6 (label 6, image 5, next label 4, image 3), while the selected one
		// sits on top at 10 and 9 with its collider off.
		int erahit = eraID != -1 ? eraID : 3;
		int labelDepth = 6;
		for(int i=0;i<eraImage.Length;i++)
		{
			if(i!=erahit)
			{
				eraImage[i].transform.parent.SendMessage("ChangeColor",true,SendMessageOptions.DontRequireReceiver);
				eraLabel[i].depth = labelDepth--;
				eraImage[i].depth = labelDepth--;
				eraImage[i].transform.parent.collider.enabled = true;
			}else{
				eraImage[i].transform.parent.SendMessage("ChangeColor",false,SendMessageOptions.DontRequireReceiver);
				eraLabel[i].depth = 10;
				eraImage[i].depth = 9;
				eraImage[i].transform.parent.collider.enabled = false;
			}
		}
	}
	
	//図鑑完成率の計算
	public void CalcCollectPercent()
	{
		// Counts the master entries with eraId 1 as the total and writes 1 caught out of that
		// total. It then refreshes the icon named 001dino through SetNumber(0), which reads the
		// level that CollectionAnimation just stored.
		int totalNum = 0;
		foreach(MasterDinosaur dinos in DApiReceiverData.dinosaurMasters)
		{
			if(dinos.eraId==1)
			{
				totalNum++;
			}
		}
		_complete.text = "1/"+totalNum;
		
		transform.Find("main-Anchor/dino/glid/"+string.Format("{0:d3}", 1)+"dino").GetComponent<CollectionIcon>().SetNumber(0);
	}
	
	public IEnumerator DestroyCollection()
	{
		// The main GUI is reactivated only after the loading screen is up, and then the root of
		// this hierarchy is destroyed.
		yield return StartCoroutine(NowLoading.EnableNowLoading());
		_mainGUI.SetActive(true);
		Destroy (transform.root.gameObject);
	}
	
	public void CloseAction()
	{
		// The object is made active first, because Unity cannot start a coroutine on an inactive
		// GameObject.
		gameObject.active = true;
		StartCoroutine(DestroyCollection());
	}
	
	public void ButtonMessageReceiver(string buttonName)
	{
		if(_animationIcon.gameObject)
		{
			Destroy(_animationIcon.gameObject);
		}
		// The evolution-stone and create-over-battle tutorial steps ignore every button here, and
		// the animation-instruction step accepts only close.
		if (TutorialController.GetCurrentTutorialEvent() == TutorialController.TutorialEvent.EVENT_USE_EVOLSTONE || TutorialController.GetCurrentTutorialEvent() == TutorialController.TutorialEvent.EVENT_CREATE_OVER_BATTLE){
			return;
		}
		if(TutorialController.GetCurrentTutorialEvent()==TutorialController.TutorialEvent.EVENT_ANIMATION_INSTRUCTION && buttonName!="close")
		{
			return;
		}
		switch(buttonName)
		{
		case "close":
			CloseAction();
			break;
		// Each era button also resets the attribute filter to 0 (all).
		case "triassic":
			eraID = 0;
			ChangeEraButtonsColor();
			SortIcons(0);
			break;
		case "jurassic":
			eraID = 1;
			ChangeEraButtonsColor();
			SortIcons(0);
			break;
		case "cretaceous":
			eraID = 2;
			ChangeEraButtonsColor();
			SortIcons(0);
			break;
		case "all_era":
			eraID = -1;
			ChangeEraButtonsColor();
			SortIcons(0);
			break;
		case "beast":
			SortIcons(1);
			break;
		case "longneck":
			SortIcons(2);
			break;
		case "sea":
			SortIcons(3);
			break;
		case "sky":
			SortIcons(4);
			break;
		case "armor":
			SortIcons(5);
			break;
		case "horn":
			SortIcons(6);
			break;
		case "hardhead":
			SortIcons(7);
			break;
		case "all":
			SortIcons(0);
			break;
		case "epic":
			SortIcons(8);
			break;
		case "neo":
			SortIcons(NEO_SORT_ID);
			break;
		default:
			DebugPlayMode.LogError("ERROR:buttonName"+buttonName);
			break;
		}
	}
	
	//図鑑から帰ってきた場合
	public void ReturnFromDetail()
	{
		// Applies the stored attributeID again with the current eraID.
		SortIcons(attributeID);
	}
	
	void SortIcons(int dinoAttribute)
	{
		// The filter is stored first, so SortAttributeButtons, which runs last, highlights the
		// matching button.
		attributeID = dinoAttribute;
		if(dinoAttribute!=NEO_SORT_ID)
		{
			_complete.text = iconManager.Sort(eraID,dinoAttribute);
		}else{
			_complete.text = iconManager.SortNeo(eraID);
		}
		SortAttributeButtons();
	}
	
	public void FinishAnimation()
	{
		// Turns input back on after the tutorial animation, then shows the tutorial dialog and the
		// arrow.
		this.GetComponent<UICamera>().enabled = true;
		MakeTutorialDialog();
		tutorialArrow.SetActive(true);
	}
	
	void ReturnTips()
	{
		// Runs when AccountManager raises returnTips (subscribed in Init). It destroys the whole
		// screen straight away, without the loading step that close uses.
		Destroy(transform.root.gameObject);
	}
	
	private void MakeTutorialDialog()
	{
		// The dialog is placed under this screen at z=100 with unit scale and receives a single
		// line of tutorial text.
		GameObject dialog = Instantiate(Resources.Load("Prefab/AlertDialog/TutorialDialog")) as GameObject;
		string[] texts = {TutorialController.GetTutorialWard(TutorialController.TutorialEvent.EVENT_DINOSAUR_COLLECTION, 0)};
		dialog.GetComponent<TutorialDialog>().Initalize(texts,true, false);
		dialog.transform.parent = this.gameObject.transform;
		dialog.transform.localPosition = new Vector3(0f,0f,100f);
		dialog.transform.localScale = new Vector3(1f,1f,1f);
	}
}
