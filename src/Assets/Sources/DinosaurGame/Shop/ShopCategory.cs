/*
 * Drives one category page of the shop. It picks card and info-dialog prefabs from the page's
 * category and the current era, fills a UIGrid with one card per item in sorted order, and shows
 * the coin and jewel totals. Cards and dialogs receive this page's GameObject so they can reach
 * it, and most outcomes go to the shop root through SendMessage. Buy screens an item through a
 * chain of checks and opens a dialog for the first one that applies; otherwise it runs
 * BuyCoroutine, which charges the player data, closes the shop and waits for Shop._closeFlag
 * before placing the result. Expansions are charged and timed here, and FinishCoroutine completes
 * them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;

public class ShopCategory : ShopPage
{
	/// <summary>
	/// Width passed to Shop.SetTextSize for both currency labels.
	/// </summary>
	public const int LABEL_SIZE_VALUES = 140;

	[SerializeField] private UISprite _sprite_title_era;
	[SerializeField] private UISprite _sprite_title_category;
	public UIPanel _uipanel;
	public UIDraggablePanel _uidraggablepanel;
	public UIGrid _uigrid;
	private ItemController _itemController;
	[SerializeField] private SortButtonController _sortButtonController;
    private string PREFAB_PATH_ITEMCARD;
    private string PREFAB_PATH_INFODIALOG;
	/// <summary>
	/// Item held between Buy and a later SkipBuy or NestUpgrade call; only Buy assigns it, and only
	/// on the nest-full-but-upgradable and expansion-kind-shortage paths.
	/// </summary>
	private ShopItem sItem;

	[SerializeField] private UILabel _coins;
	[SerializeField] private UILabel _jewels;
	
	/// <summary>
	/// Runs the normal purchase for the held sItem, so a Buy that stored one must come first.
	/// </summary>
	public void SkipBuy(){
		StartCoroutine(BuyCoroutine(sItem));
	}
     
     public void NestUpgrade(){
     	StartCoroutine(NestUpgradeClose());
     } 
     
     /// <summary>
     /// Charges for the held item and upgrades the nest once the shop is closed. The charge and egg
     /// placement run only when the item is not bought with jewels, or when the player has at least
     /// the nest's master jewelsToBuy plus the item's _jewelsToBuy; otherwise only the upgrade
     /// runs. Example: needValue 30 and _jewelsToBuy 5 pass with 40 jewels and fail with 34.
     /// </summary>
     public System.Collections.IEnumerator NestUpgradeClose(){
     // The Nest component sits on the nest object's child named Collider; its cData.masterId
     // indexes the master nest list.
     Nest nest = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();
     int needValue = DApiReceiverData.masterNestLists[nest.cData.masterId].jewelsToBuy;

     	if(sItem._buyKind!=(int)BuyKind.JEWEL || needValue + sItem._jewelsToBuy <= DApiReceiverData.playerData.statusInfo.jewels)///ダイナカードをスキップで買う時
			{
				sItem.CheckTutorial();	
      switch(sItem._buyKind){
      	case (int)BuyKind.COIN:
			  	// Coins are kept per era, so era 1 maps to index 0.
			  	DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId-1]-=sItem._price;
			  	break;
			  case (int)BuyKind.JEWEL:
		  		DApiReceiverData.playerData.statusInfo.jewels-=sItem._price;
		  		break;      	
      }
				// Asks the shop root to close, then yields one frame at a time until
				// Shop._closeFlag is set, so the nest changes below only happen after the shop has
				// closed.
				_root.SendMessage("ButtonMessageReceiver","Close");
				while(true)
				{
					yield return 0;
					if(Shop._closeFlag)
						break;
				}

        nest.Upgrade();
        
        nest.MSetEgg((uint)sItem._id, EnumDataStatus.DINOSAUR_NORMAL);
			}else{//ジュエルが足りないとき
			
				_root.SendMessage("ButtonMessageReceiver","Close");
				while(true)
				{
					yield return 0;
					if(Shop._closeFlag)
						break;
				}

				nest.Upgrade();

			}
     }
	
	private void InitCategoryPage()
	{
		string prefix = "";
		// Sprite names take the _en suffix for English and _jp for any other language.
		if( Localization.instance.currentLanguage == "English" ) prefix = "_en";
		else prefix = "_jp";
			
		// Era title sprites are indexed by nowEraId-1, category title sprites by the category's
		// enum value.
		_sprite_title_era.spriteName = STRING_SPRITE_NAME_TITLE_ERA[DApiReceiverData.playerData.nowEraId-1] + prefix;
		_sprite_title_era.MakePixelPerfect();

        _sprite_title_category.spriteName = STRING_SPRITE_NAME_TITLE_CATEGORY[(int)_property._category] + prefix;
		_sprite_title_category.MakePixelPerfect();


        // Card and info-dialog prefab paths come from the category; egg paths also depend on the
        // era, and for an era id other than 1 to 3 neither path is assigned here.
        switch (_property._category)
        {
            case Shop.PageProperty.Category.VALUES:
                PREFAB_PATH_ITEMCARD = "Prefab/Shop/ItemCardValues";
                PREFAB_PATH_INFODIALOG = "Prefab/Shop/ShopInfoDialogValues";
                break;
            case Shop.PageProperty.Category.EGGS:
                if (DApiReceiverData.playerData.nowEraId == 1)
                {
                    PREFAB_PATH_ITEMCARD = "Prefab/Shop/ItemCardTriassicEggs";
                    PREFAB_PATH_INFODIALOG = "Prefab/Shop/ShopInfoDialogTriassicEggs";
                }
                else if (DApiReceiverData.playerData.nowEraId == 2)
                {
                    PREFAB_PATH_ITEMCARD = "Prefab/Shop/ItemCardJurassicEggs";
                    PREFAB_PATH_INFODIALOG = "Prefab/Shop/ShopInfoDialogJurassicEggs";
                }
                else if (DApiReceiverData.playerData.nowEraId == 3)
                {
                    PREFAB_PATH_ITEMCARD = "Prefab/Shop/ItemCardCretaceousEggs";
                    PREFAB_PATH_INFODIALOG = "Prefab/Shop/ShopInfoDialogCretaceousEggs";
                }
                break;
            case Shop.PageProperty.Category.DECORATIONS:
                PREFAB_PATH_ITEMCARD = "Prefab/Shop/ItemCardDecorations";
                PREFAB_PATH_INFODIALOG = "Prefab/Shop/ShopInfoDialogDecorations";
                break;
            default:
                PREFAB_PATH_ITEMCARD = "Prefab/Shop/ItemCardOthers";
                PREFAB_PATH_INFODIALOG = "Prefab/Shop/ShopInfoDialogOthers";
                break;
        }

		// Built before InitSortButton and LineItem, because LineItem reads its sorted list.
		_itemController = new ItemController(_property._category);

		InitSortButton();
		
		LineItem();

        // The slide controller is optional; every use checks for it.
        var slider = GetComponent<ShopCategorySlideController>();
		if( slider != null ){
			slider.InitializeSlideSetting();
		}

		// The #,0 format adds digit grouping, e.g. 1234567 shows as 1,234,567 under an English
		// culture.
		_coins.text = string.Format("{0:#,0}", DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId-1]);
		_jewels.text = string.Format("{0:#,0}", DApiReceiverData.playerData.statusInfo.jewels);

		Shop.SetTextSize(_coins,LABEL_SIZE_VALUES);
		Shop.SetTextSize(_jewels,LABEL_SIZE_VALUES);
		
		// Hides the loading indicator once the page is built.
		StartCoroutine( DisableNowLoading() );
	}

	private IEnumerator DisableNowLoading()
	{
		yield return StartCoroutine (NowLoading.DisableNowLoading ());
	}

	/// <summary>
	/// Only VALUES, EGGS and HABITATS keep a sort button, which is set to the page's current sort.
	/// For other categories the button object is destroyed and the field is set to null, and
	/// SortButtonMessageReceiver checks for that.
	/// </summary>
	private void InitSortButton()
	{
		switch( _property._category )
        {
            case Shop.PageProperty.Category.VALUES:
            case Shop.PageProperty.Category.EGGS:
            case Shop.PageProperty.Category.HABITATS:
				_sortButtonController.Init( _property._category );
				_sortButtonController.SetState( _property._sort );
				return;
        }

		Destroy( _sortButtonController.gameObject );
		_sortButtonController = null;
	}

	/// <summary>
	/// Handles a sort button press, then rebuilds the grid with the cards in the new order and
	/// points the slider at the new grid.
	/// </summary>
	private void SortButtonMessageReceiver(Shop.PageProperty.Sort sort)
	{
		if( _sortButtonController == null )
			return;
		
		// Pressing the active sort clears it: if the sort is X and X is pressed, it becomes NONE;
		// if the sort is NONE and X is pressed, it becomes X.
		this._property._sort = ( this._property._sort == sort ) ? Shop.PageProperty.Sort.NONE : sort;
		this._sortButtonController.SetState( this._property._sort );

		{
			// The whole grid and its cards are destroyed, and a fresh Grid under the panel takes
			// over the old local position and cell width. Destroy only takes effect at the end of
			// the frame, so the old object briefly still exists.
			var localPosition = this._uigrid.transform.localPosition;
			var cellWidth = this._uigrid.cellWidth;
			Destroy( this._uigrid.gameObject );
			this._uigrid = new GameObject( "Grid" ).AddComponent<UIGrid>();
			this._uigrid.transform.parent = this._uipanel.transform;
			this._uigrid.transform.localScale = Vector3.one;
			this._uigrid.transform.localRotation = Quaternion.identity;
			this._uigrid.transform.localPosition = localPosition;
			this._uigrid.cellWidth = cellWidth;
		}

		LineItem();
		
		var slider = GetComponent<ShopCategorySlideController>();
		if( slider != null ){
			slider.InitializeSlideSetting( _uigrid );
		}
	}

	/// <summary>
	/// Creates one card per item, in sorted order, under the current grid. Each card's local
	/// transform is reset and the card gets the item plus this page's GameObject.
	/// </summary>
	private void LineItem()
	{
		List<ShopItem> itemList = _itemController.GetSortedList( _property._sort );

        foreach (ShopItem item in itemList)
        {
           GameObject itemCard = Instantiate(Resources.Load(PREFAB_PATH_ITEMCARD)) as GameObject;
            itemCard.transform.parent = _uigrid.transform;
            itemCard.transform.localPosition = Vector3.zero;
            itemCard.transform.localRotation = Quaternion.identity;
            itemCard.transform.localScale = Vector3.one;
			itemCard.GetComponent<ItemCard> ().Init (item, gameObject);
            //最新情報を見る
            item.UpdateViewManage();
        }
        
		// Makes UIGrid lay out the newly added cards.
		_uigrid.repositionNow = true;
	}

	/// <summary>
	/// A static flag on ShopInfoDialog allows only one info dialog at a time: if the flag is
	/// already set, nothing happens. The slider is switched off while the dialog is open and is
	/// switched back on in CloseInfoDialog.
	/// </summary>
	private void CreateInfoDialog (ShopItem sItem) {
		if(ShopInfoDialog.ALREADY_INSTANTIATED_FLAG){
			return;
		}
		ShopInfoDialog.ALREADY_INSTANTIATED_FLAG = true;

		var slider = GetComponent<ShopCategorySlideController>();
		if( slider != null ){
			slider.SlideOFF();
		}
		
        // Dialogs are parented beside the root anchor and placed at local x 10000 before their
        // Init call.
        GameObject dialog = Instantiate(Resources.Load(PREFAB_PATH_INFODIALOG)) as GameObject;
        dialog.transform.parent = _rootAnchor.transform.parent;
        dialog.transform.localPosition = new Vector3(10000,0,0);
        dialog.transform.localRotation = Quaternion.identity;
        dialog.transform.localScale = new Vector3(1f,1f,1f);
        dialog.GetComponent<ShopInfoDialog>().Init(sItem,gameObject);
	}

	private void CloseInfoDialog () {
		var slider = GetComponent<ShopCategorySlideController>();
		if( slider != null ){
			slider.SlideON();
		}
	}
	
	/// <summary>
	/// Builds the shortage dialog from the kind of value and the amount that is missing; the dialog
	/// receives this page's GameObject.
	/// </summary>
	public void CreateShortageDialog (ShopShortageDialog.Value val,int shortage) {
		GameObject shopDialog = Instantiate(Resources.Load(PREFAB_PATH_SHOP_DIALOG_SHORTAGE)) as GameObject;
        shopDialog.transform.parent = _rootAnchor.transform.parent;
        shopDialog.transform.localPosition = new Vector3(10000,0,0);
        shopDialog.transform.localRotation = Quaternion.identity;
        shopDialog.transform.localScale = new Vector3(1f,1f,1f);
		shopDialog.GetComponent<ShopShortageDialog>().Initalize(val,shortage,gameObject);
	}

	/// <summary>
	/// The string overload shows a custom message with the sorry icon and title; the int overload
	/// lets ShopOkDialog choose the message from a kind number (Buy passes 1 or 0).
	/// </summary>
	private void CreateOkDialog (string val) {
		GameObject shopDialog = Instantiate(Resources.Load(PREFAB_PATH_SHOP_DIALOG_OK)) as GameObject;
        shopDialog.transform.parent = _rootAnchor.transform.parent;
        shopDialog.transform.localPosition = new Vector3(10000,0,0);
        shopDialog.transform.localRotation = Quaternion.identity;
        shopDialog.transform.localScale = new Vector3(1f,1f,1f);
		shopDialog.GetComponent<ShopOkDialog>().Initalize("icon_dlg_sorry","Sorry",val);
	}

	private void CreateOkDialog (int dialogkind) {
		GameObject shopDialog = Instantiate(Resources.Load(PREFAB_PATH_SHOP_DIALOG_OK)) as GameObject;
        shopDialog.transform.parent = _rootAnchor.transform.parent;
        shopDialog.transform.localPosition = new Vector3(10000,0,0);
        shopDialog.transform.localRotation = Quaternion.identity;
        shopDialog.transform.localScale = new Vector3(1f,1f,1f);
		shopDialog.GetComponent<ShopOkDialog>().Initialize(dialogkind);
	}

	/// <summary>
	/// Offers a jewel-paid full-nest upgrade; Buy stores the item in sItem before calling this.
	/// </summary>
	private void CreateUpgradeDialog () {
		GameObject dialog = Instantiate(Resources.Load("Prefab/AlertDialog/UpgradeDialog")) as GameObject;
        dialog.transform.parent = _rootAnchor.transform.parent;
        dialog.transform.localPosition = new Vector3(10000,0,0);
        dialog.transform.localRotation = Quaternion.identity;
        dialog.transform.localScale = new Vector3(1f,1f,1f);
		dialog.GetComponent<UpgradeDialog>().Initalize(UpgradeDialog.ValueType.Jewel,0,gameObject,UpgradeDialog.UpgradeType.FullNest,Dialog.Page_Kind.SHOP);
	}
	
	/// <summary>
	/// Shows an expansion's remaining build time and its jewel skip cost. The remaining seconds are
	/// _expandTime minus the seconds since the build began: 7200 with a start 1800 s ago gives
	/// 5400, and the dialog raises a negative result to 0.
	/// </summary>
	private void CreateFinishDialog (ShopItem sitem) {
		GameObject shopDialog = Instantiate(Resources.Load(PREFAB_PATH_SHOP_DIALOG_FINISH)) as GameObject;
		
		DateTime now = DinoDateTime.GetDinosaurPstTime();
		DateTime start;
        // Flag 3 expansions keep a start time per item; others use the era's single expansion
        // record.
        if(sitem._expansionFlag == 3)
		{
			start = DApiReceiverData.playerData.expansionSpecialData[DApiReceiverData.playerData.nowEraId-1].items[sitem._no-1].buildBeginDateTime;
		}else{
			start = DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].buildBeginDateTime;
		}

		// The cast drops fractional seconds.
		int sTime = (int)(now - start).TotalSeconds;
		int time = sitem._expandTime - sTime;
		
        shopDialog.transform.parent = _rootAnchor.transform.parent;
        shopDialog.transform.localPosition = new Vector3(10000,0,0);
        shopDialog.transform.localRotation = new Quaternion(0f,0f,0f,0f);
        shopDialog.transform.localScale = new Vector3(1f,1f,1f);
		shopDialog.GetComponent<ShopFinishDialog>().Initalize(time,sitem,ShopFinishDialog.ObjectType.Expansion,gameObject);
	}


	/// <summary>
	/// Uses the finish dialog's skip form. Its first argument is 10 in era 1 and 50 in other eras,
	/// and the jewel cost is this item's expand-condition skipJewel.
	/// </summary>
	private void CreateNewEraImpossibleDialog (ShopItem sItem) {
		ExpandCondition ec = DApiReceiverData.masterExpands[DApiReceiverData.playerData.nowEraId-1].expandConditions[sItem._no-1];
		
		GameObject shopDialog = Instantiate(Resources.Load(PREFAB_PATH_SHOP_DIALOG_FINISH)) as GameObject;
        shopDialog.transform.parent = _rootAnchor.transform.parent;
        shopDialog.transform.localPosition = new Vector3(10000,0,0);
        shopDialog.transform.localRotation = new Quaternion(0f,0f,0f,0f);
        shopDialog.transform.localScale = new Vector3(1f,1f,1f);
		int skipJewel;
		if(DApiReceiverData.playerData.nowEraId == 1){
			skipJewel = 10;
		}else{
			skipJewel = 50;
		}
		shopDialog.GetComponent<ShopFinishDialog>().Initalize(skipJewel,ec.skipJewel,gameObject);
	}

	/// <summary>
	/// Checks run in a fixed order, and the first that applies opens a dialog and stops: an earlier
	/// expansion still unfinished, not enough currency, a dinosaur with a full nest (an upgrade
	/// offer, or a plain notice once the nest is at maximum), then a dinosaur-kind shortage for an
	/// expansion. Only coin and jewel purchases reach BuyCoroutine; any other buy kind is logged
	/// and dropped.
	/// </summary>
	private void Buy(ShopItem sItem)
	{
        if (sItem.IsExpand() && !sItem.IsPreviousExpansionFinished())
        {
            CreateOkDialog(1);
            return;
        }else if (sItem.IsShortage())
		{
			CreateShortageDialog(sItem.CurrentShortageValue(),(int)sItem.CurrentShortage());
			return;
		}else if (sItem.IsDinosaur() && sItem.IsNestFull())
		{
			if(!sItem.IsNestMaxUpgrade()){
				this.sItem = sItem;
				CreateUpgradeDialog();

			}else{
				CreateOkDialog(0);

			}
			return;
		}else if(sItem.IsExpansionDinosaurKindShortage()){
			this.sItem = sItem;
			CreateNewEraImpossibleDialog(this.sItem);
			return;
		
		}

        switch (sItem._buyKind)
        {
            case (int)BuyKind.COIN:
            case (int)BuyKind.JEWEL:
                break;
            default:
                DebugPlayMode.LogError("Unknown BuyKind : " + sItem._buyKind);
                return;
        }

		StartCoroutine(BuyCoroutine(sItem));
	}

	/// <summary>
	/// Applies a purchase in one of three ways. A dinosaur is charged, the shop is closed and
	/// awaited, then an egg goes into the nest. An expansion is charged and recorded as under
	/// construction starting at the current game time, and the shop is closed without waiting. Any
	/// other item closes the shop, waits, then is placed on the map at 0,0 through the
	/// StageDirector object.
	/// </summary>
	private IEnumerator BuyCoroutine(ShopItem sItem)
	{
		if(sItem.IsDinosaur())///ダイナカードを購入した時
		{
			sItem.CheckTutorial();	
			switch(sItem._buyKind)
			{
			  case (int)BuyKind.COIN:
			  	DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId-1]-=sItem._price;
			  	break;
			  case (int)BuyKind.JEWEL:
			  	DApiReceiverData.playerData.statusInfo.jewels-=sItem._price;
			  	break;
			}
			
			_root.SendMessage("ButtonMessageReceiver","Close");
			while(true)
			{
				yield return 0;
				if(Shop._closeFlag)
					break;
			}
			
			Nest nestObject = GameObjectList.nest.transform.Find("Collider").GetComponent<Nest>();
			nestObject.MSetEgg((uint)sItem._id, EnumDataStatus.DINOSAUR_NORMAL);
		}
		else if(sItem.IsExpand())///拡張を購入した時
		{
			// Flag 3 expansions write into a per-item slot for the item's own era and take coins
			// from that era; other expansions replace the current era's single expansion record.
			if(sItem._expansionFlag == 3)
			{
				ExpansionInfo info = DApiReceiverData.playerData.expansionSpecialData[sItem._eraId-1].items[sItem._no-1];
				info.no = sItem._id;
				info.status = (int)ExpansionProgress.UNDER_CONSTRUCTION;
				info.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
				
				DApiReceiverData.playerData.statusInfo.coins[sItem._eraId-1]-=sItem._coinsToBuy;
				
		        EffectMeasureManager.AddUsedValueData(
		        	EnumEffectMeasureCategory1.EXPANSION_SPECIAL,
		        	EnumEffectMeasureCategory2.BUY,
		            EnumMasterDataParam.ERA_ID_1,
		            sItem._id,
		            sItem._coinsToBuy,
		            0);
		            
				_root.SendMessage("ButtonMessageReceiver","Close");
			}else{
				ExpansionInfo exInfo = new ExpansionInfo();
				exInfo.no = sItem._no;
				exInfo.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
				exInfo.status = (int)ExpansionProgress.UNDER_CONSTRUCTION;
				DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1] = exInfo;
				DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId-1]-=sItem._coinsToBuy;
				
				EffectMeasureManager.AddUsedValueData(
					EnumEffectMeasureCategory1.EXPANSION,
					EnumEffectMeasureCategory2.BUY,
					EnumMasterDataParam.ERA_ID_1,
					sItem._id,
					sItem._coinsToBuy,
					0);

				// Only the ordinary expansion path calls CheckTutorial.
				sItem.CheckTutorial();
				_root.SendMessage("ButtonMessageReceiver","Close");
			}
		}
		else///アイテムを購入した時
		{

			_root.SendMessage("ButtonMessageReceiver","Close");
			while(true)
			{
				yield return 0;
				if(Shop._closeFlag)
					break;
			}
		
			
			GameObject tmp = GameObject.Find("StageDirector");
			tmp.GetComponent<StageDirectorWithServer>().MSetObject((MasterMapObject)sItem._item,0,0);
		}
	}

	private void Finish(ShopItem sItem)
	{
		StartCoroutine(FinishCoroutine(sItem));
	}

	/// <summary>
	/// Marks the expansion COMPLETE, adds its experience and closes the shop. After Shop._closeFlag
	/// is set, it reports the goal and builds the expansion through MSetExpansion.
	/// </summary>
	private IEnumerator FinishCoroutine(ShopItem sItem)
	{
		if(sItem._expansionFlag == 3){
			DApiReceiverData.playerData.expansionSpecialData[DApiReceiverData.playerData.nowEraId-1].items[sItem._no-1].status = (int)ExpansionProgress.COMPLETE;
			StageDirectorWithServer.expansionAnimation = true;
			DApiReceiverData.playerData.totalExp += sItem._exp;
			
			_root.SendMessage("ButtonMessageReceiver","Close");
			while(true)
			{
				yield return 0;
				if(Shop._closeFlag)
					break;
			}

			ExpandCondition ec;
			ec = DApiReceiverData.masterExpandSpecials[sItem._eraId-1].expandConditions[sItem._no-1];
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_EXPAND_SPECIAL, ec.no, 1);
			StageDirectorWithServer.stageDirectorWithServer.MSetExpansion(ec);
		}else{
			DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].status = (int)ExpansionProgress.COMPLETE;
			DApiReceiverData.playerData.totalExp += sItem._exp;
			// Flag 2 expansions get no animation, report goal number 4 in place of ec.no, and are
			// not passed to MSetExpansion.
			if(sItem._expansionFlag != 2) 
				StageDirectorWithServer.expansionAnimation = true;
			
			_root.SendMessage("ButtonMessageReceiver","Close");
			while(true)
			{
				yield return 0;
				if(Shop._closeFlag)
					break;
			}
			// If the tutorial is at step 17, this completion moves it to step 18.
			if(TutorialController.GetCurrentTutorialEvent() == 17){
						TutorialController.SetNextTutorialEvent(18);
					}
			ExpandCondition ec = DApiReceiverData.masterExpands[DApiReceiverData.playerData.nowEraId-1].expandConditions[sItem._no-1];
			
			GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_EXPAND, ec.expansionFlag != 2 ? ec.no : 4, 1);
			UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_EXPAND, ec.expansionFlag != 2 ? ec.no : 4, 1);
			if(sItem._expansionFlag != 2)
				StageDirectorWithServer.stageDirectorWithServer.MSetExpansion(ec);
		}
	}
	
	private void InitShopPage(Shop.PageProperty pageProp)
	{
		_root.SendMessage("InitPage",pageProp);
	}
	
	/// <summary>
	/// Hands the item to the shop root as StartCharging.
	/// </summary>
	private void Purchase(ShopItem sItem)
	{
		_root.SendMessage("StartCharging",sItem);

	}
	
	/// <summary>
	/// Button names go up to the shop root, but are dropped while a tutorial is running.
	/// </summary>
	private void ButtonMessageReceiver(string name)
	{
		if (!TutorialController.InTutorialNow())
			_root.SendMessage("ButtonMessageReceiver",name);
	}
}
