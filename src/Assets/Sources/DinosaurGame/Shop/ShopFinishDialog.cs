/*
 * Shows a dialog that offers to pay jewels to skip a wait, in one of two modes chosen by which
 * Initalize overload runs. In the expansion mode, the remaining seconds become a jewel cost, and
 * pressing yes charges it and sends Finish with the item to the root. In the new-era mode, the
 * cost is given directly, and yes charges it and calls ShopCategory.SkipBuy on the root. In either
 * mode, too few jewels opens a shortage dialog instead.
 */
using UnityEngine;
using DinosaurLib;

public class ShopFinishDialog : Dialog {

    public enum ObjectType{
        Expansion,
		NewEraImpossible,
    }

	[SerializeField]
	private UISprite _icon;
	[SerializeField]
	private UILabel _title;
	[SerializeField]
	private UILabel _word;
	[SerializeField]
	private GameObject _yes;
	[SerializeField]
	private GameObject _no;
	
    private GameObject _root;
	/// <summary>
	/// Jewel cost, computed from the time or passed in directly depending on the mode.
	/// </summary>
	private int _needJewel;
	private ShopItem _shopItem;
    /// <summary>
    /// Set by both Initalize overloads; it decides which branch the yes button takes.
    /// </summary>
    ShopFinishDialog.ObjectType type = ShopFinishDialog.ObjectType.Expansion;

	//seconds = 秒
	public void Initalize(int time,ShopItem sitem,ShopFinishDialog.ObjectType selectType,GameObject root)
	{
		SetAnchorCamera(Page_Kind.SHOP);
		
		// Negative remaining time counts as 0, so the cost is never negative.
		if(time < 0)
			time = 0;

        this._root = root;
		this._shopItem = sitem;

		type = selectType;
        // The cost is the number of started hours: 3700 s gives 1 + 1 = 2, 3600 s gives 0 + 1 = 1,
        // and 0 s gives 0.
        _needJewel = (time%3600>0) ? 1 : 0;
        _needJewel += (time / 3600);
		
		_title.text = Localization.instance.Get("FinishDialogCommonTitle");

		switch(selectType){
			case ObjectType.Expansion:
				_word.text = string.Format(Localization.instance.Get("FinishDialogExpansionFormat"), CalcDateTime.IntToString(time));
				break;
			default:
				break;
		}

        _needJewel = (time % 3600 > 0) ? 1 : 0;
		_needJewel += (time / 3600);
		
		// A cost of 0 or 1 uses the first suffix format; 2 or more uses the second.
		if ( _needJewel < 2 ){
			_word.text += string.Format(Localization.instance.Get("FinishDialogSuffixFormat1"),_needJewel);
		}else{
			_word.text += string.Format(Localization.instance.Get("FinishDialogSuffixFormat2"),_needJewel);
		}


	}
    
	//新規恐竜のジュエルのスキップボタン
	public void Initalize(int dinosaurNo,int needJewel,GameObject root){
		// This mode does not set _shopItem; the yes branch uses only the cost and the root's
		// ShopCategory.
		SetAnchorCamera(Page_Kind.SHOP);
		
        this._root = root;

        type = ObjectType.NewEraImpossible;

        _needJewel = needJewel;
		_title.text = Localization.instance.Get("NewEraNotReleaseAlertTitle");

        _word.text = string.Format(Localization.instance.Get("NewEraSkipJewelText"), dinosaurNo, needJewel);
    }

    private void ButtonMessageReceiver(string buttonName)
    {
        // Only the yes button is handled; any other name does nothing here.
        if (buttonName == "yes")
        {
			
			if(type == ObjectType.NewEraImpossible){
				//ジュエルがあった時
				if (_needJewel <= DApiReceiverData.playerData.statusInfo.jewels)
				{
					// Jewels are deducted here before SkipBuy runs the purchase, and tutorial step
					// 16 then advances to 17.
					ShopCategory shopCategory = _root.GetComponent<ShopCategory>();
					DApiReceiverData.playerData.statusInfo.jewels -= _needJewel;
					shopCategory.SkipBuy();
					if(TutorialController.GetCurrentTutorialEvent() == 16){
						TutorialController.SetNextTutorialEvent(17);
					}
					
					EffectMeasureManager.AddUsedValueData(
							EnumEffectMeasureCategory1.EXPANSION,
							EnumEffectMeasureCategory2.NEW_ERA_RELEASE,
							EnumMasterDataParam.ERA_ID_2,
							DApiReceiverData.playerData.nowEraId,
							_needJewel,
							0);
				}else{
					// The shortage dialog gets the full cost and the page root rather than this
					// dialog.
					GameObject shopDialog = Instantiate(Resources.Load("Prefab/Shop/ShopShortageDialog")) as GameObject;
			        shopDialog.transform.parent = this.transform.parent;
			        shopDialog.transform.localPosition = new Vector3(10000,0,0);
			        shopDialog.transform.localRotation = Quaternion.identity;
			        shopDialog.transform.localScale = new Vector3(1f,1f,1f);
					shopDialog.GetComponent<ShopShortageDialog>().Initalize(ShopShortageDialog.Value.jewel,_needJewel,_root);


				}
			}else{///拡張のジュエルスキップの時
				if (_needJewel <= DApiReceiverData.playerData.statusInfo.jewels)
				{
					DApiReceiverData.playerData.statusInfo.jewels -= _needJewel;
					// Finish on the root starts the completion coroutine for the stored item.
					_root.SendMessage("Finish",_shopItem);
					if(_shopItem._expansionFlag == 3){
						EffectMeasureManager.AddUsedValueData(
							EnumEffectMeasureCategory1.EXPANSION_SPECIAL,
							EnumEffectMeasureCategory2.SPEEDUP,
							EnumMasterDataParam.ERA_ID_2,
							_shopItem._id,
							_needJewel,
							0);
					}else{
						EffectMeasureManager.AddUsedValueData(
							EnumEffectMeasureCategory1.EXPANSION,
							EnumEffectMeasureCategory2.SPEEDUP,
							EnumMasterDataParam.ERA_ID_2,
							_shopItem._id,
							_needJewel,
							0);
					}
				}else{
					GameObject shopDialog = Instantiate(Resources.Load("Prefab/Shop/ShopShortageDialog")) as GameObject;
			        shopDialog.transform.parent = this.transform.parent;
			        shopDialog.transform.localPosition = new Vector3(10000,0,0);
			        shopDialog.transform.localRotation = Quaternion.identity;
			        shopDialog.transform.localScale = new Vector3(1f,1f,1f);
					shopDialog.GetComponent<ShopShortageDialog>().Initalize(ShopShortageDialog.Value.jewel,_needJewel,_root);
				}
			}
       }
    }

}
