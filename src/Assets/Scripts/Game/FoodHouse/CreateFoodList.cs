/*
 * Represents one row of a food house's food list, showing name, quantity, build time, cost and
 * unlock state. On click it starts production, starts or continues research of the next food, or
 * warns. The row's state comes from comparing its food id with foodhouse.cData.research: ids up to
 * research are available, research + 1 is the single researchable food, and higher ids are locked.
 * InitList must run first, because it sets _root, _foodId and foodhouse, which OnClick and OnPress
 * read.
 */
using UnityEngine;
using DinosaurLib;



public class CreateFoodList : ButtonBase
{
    public static string ICON_PREFIX = "icon_";
    private const int ICON_MAX_WIDTH = 102;
    private const int ICON_MAX_HEIGHT = 90;
    public const string FOOD_SPRITENAME_FORMAT = "icon_make_foods{0:d2}";
    
    [SerializeField]
    private UISprite _foodIcon;
    [SerializeField]
    private UISprite researchIcon;

    [SerializeField]
    private UILabel _foodName;
    [SerializeField]
    private UILabel _quantity;
    [SerializeField]
    private UILabel _time;
    [SerializeField]
    private UILabel unlockCost;
    [SerializeField]
    private UILabel _cost;

    public FoodHouse foodhouse
    {
        private get;
        set;
    }

    private int _foodId;

    #region list text size
    
    private int _frame_size;
    private const int NAME_FRAME = 225;
    private const int FOODS_FRAME = 60;
    private const int COINS_FRAME = 70;

    #endregion
    

    //----listener
	private void OnClick()
    {
        if (ActionManager.action) {
            return;
        }

        // With research 3, ids 1–3 start production, id 4 goes to research and ids 5 and above
        // only warn.
        if (_foodId < foodhouse.cData.research + 1) {
            _root.GetComponent<MakeFoodDialog>().StartMakeFood(_foodId);
        }
        else if (_foodId == foodhouse.cData.research + 1) {
            
            // Any other food house with status 4 blocks this one, so only one research runs at a
            // time across houses.
            if (DApiReceiverData.foodHouseDataLists.Exists(fdd => fdd.status == 4 && fdd != foodhouse.cData)) {
                MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.SORRY, "Sorry", "Other food is already undergoing in Research Center. Complete its  research to make room for the next research.", false);
                return;
            }
            
            // Seconds since making began. While fGrowthTime has not fully passed, the remaining
            // seconds go to the finish dialog instead.
            int elapsedTime = (int)(DinoDateTime.GetDinosaurPstTime() - foodhouse.cData.makingBeginDateTime).TotalSeconds;
            int remainedTime = (int)foodhouse.fGrowthTime - elapsedTime;
            if (remainedTime > 0) {
                MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.Research, remainedTime, foodhouse.gameObject);
                return;
            }

            // Status 4 is the same value the check above treats as researching, so here the
            // research page for this house opens.
            if (foodhouse.cData.status == 4) {
                StartCoroutine(MainGUI.GetMainGUI().MakeResearchPage(foodhouse, _root));
            }
            else if (DApiReceiverData.masterFoods[foodhouse.cData.research].unlockCost <= DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1]) {
                // The unlock cost is compared with the coins of the current era, which are indexed
                // by era − 1.
                MainGUI.GetMainGUI().SetResearchDialog(foodhouse, _root);
            }
            else {
                MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.coin, DApiReceiverData.masterFoods[foodhouse.cData.research].unlockCost, _root);
            }
        }
        else {
            MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.EXCLAMATION, Localization.instance.Get("OverUnlockAlertTitle"), Localization.instance.Get("OverUnlockAlertText"), false);
        }
	}
	
	//----paramators setter
	public void InitList(GameObject root, MasterFood mf, UIDraggablePanel sliderPanel, FoodHouse foodhouse)
	{
		_root = root;
        _foodId = mf.id;
        name = "" + _foodId;
        UIDragPanelContents contents = GetComponent<UIDragPanelContents>();
        this.foodhouse = foodhouse;
        contents.draggablePanel = sliderPanel;


		_foodName.text = mf.name;
        // SetNameTextSize reads _frame_size, so the width must be set before each call.
        _frame_size = NAME_FRAME;
		SetNameTextSize(_foodName);

        _quantity.text = string.Format("{0:#,0}", mf.foodQuantity);
        _frame_size = FOODS_FRAME;
        SetNameTextSize(_quantity);

		_time.text = CalcDateTime.IntToString(mf.buildTime);
        _cost.text = string.Format("{0:#,0}", mf.coinsToBuy);
        _frame_size = COINS_FRAME;
        SetNameTextSize(_cost);

		_foodIcon.spriteName = string.Format(FOOD_SPRITENAME_FORMAT, mf.id);
        _foodIcon.MakePixelPerfect();

        // Locked rows keep 40% of their red, green and blue with alpha unchanged. Unlocked rows
        // hide the research icon and unlock cost.
        if (_foodId > foodhouse.cData.research) {
            foreach (UIWidget widget in GetComponentsInChildren<UIWidget>()) {
                widget.color *= new Vector4(0.4f, 0.4f, 0.4f, 1.0f);
            }
        }
        else {
            researchIcon.enabled = false;
            unlockCost.enabled = false;
        }

        if (_foodId == foodhouse.cData.research + 1) {
            // Restores the research icon and unlock cost of the next researchable food to full
            // colour after the dimming above.
            researchIcon.color = Vector4.one;
            unlockCost.color = Vector4.one;
            unlockCost.text = string.Format(Localization.instance.Get("UnlockValueText"), mf.unlockCost);
        }
        else {
            unlockCost.enabled = false;
        }
	}
	
	private void SetNameTextSize(UILabel text)
	{
		// Only horizontal scale shrinks. A label 300 wide in the 225 frame gets zoom 300 / 225 ≈
		// 1.33, and x-scale divided by that brings it to 225.
		if ((text.relativeSize.x * text.transform.localScale.x) > _frame_size)
		{
			float zoomFactor = ((text.relativeSize.x * text.transform.localScale.x) / _frame_size);
			
			text.transform.localScale = new Vector3(text.transform.localScale.x / zoomFactor,
													text.transform.localScale.y,
													text.transform.localScale.z);
		}
	}

	private void OnPress(bool isDown)
	{
		// Presses are passed to the dialog's slider as well as used to recolour the row.
		_root.GetComponent<MakeFoodDialog>().SlideOnRelease(isDown);
		ChangeColor(isDown);
	}
}
