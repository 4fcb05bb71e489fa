/*
 * Dialog that lists the foods a given food house can make. Initalize clones a FoodList prefab for
 * each master food whose upgrade value is at most the house's master id, lays the rows out, and
 * then turns on a per-frame clamp of the scrolling panel. StartMakeFood applies the tutorial gate
 * and checks the coins for the current era. It then either starts growing the food or shows a
 * shortage dialog, and closes the dialog except during tutorial event 8.
 */
using UnityEngine;

public class MakeFoodDialog : Dialog
{
    [SerializeField]
    UIDraggablePanel _listPanel;
    [SerializeField]
    UIGrid _listGrid;

    FoodHouse _foodHouse;

    #region For sliding panel

    [SerializeField]
    UIPanel _uipanel;
    [SerializeField]
    UIDraggablePanel _uidraggablepanel;

    Vector3 _uipanel_initial_position;
    Vector4 _uipanel_initial_cliprange;

    int _childCount = 0;

    [SerializeField]
    float _SLIDE_LIMIT = 0;

    [SerializeField]
    float _SLIDE_LIMIT_UP = 0;
    [SerializeField]
    float _SLIDE_LIMIT_DOWN = 0;

    /// <summary>
    /// Update does nothing until InitializeSlideSetting has captured the starting position and
    /// limits.
    /// </summary>
    bool _bUpdateFlag = false;

    bool _bSlideOnRelease = false;

    /// <summary>
    /// Number of rows that fit without needing to scroll upward.
    /// </summary>
    int _max_number_of_objects = 2;

    #endregion

    void Update()
    {
        if (!_bUpdateFlag) return;
        CheckSlideLimit();
    }

    /// <summary>
    /// 餌作成ダイアログ作成
    /// </summary>
    public void Initalize(FoodHouse fh)
    {
        _foodHouse = fh;

        //set anchor camera
        SetAnchorCamera(Dialog.Page_Kind.MAIN);

        for (int i = 0; i < DinosaurLib.DApiReceiverData.masterFoods.Length; i++)
        {
            MakefoodList(i);
        }
        _listGrid.Reposition();

        InitializeSlideSetting();
    }

    /// <summary>
    /// 餌一覧作成
    /// </summary>
    void MakefoodList(int i)
    {
        DinosaurLib.MasterFood food = DinosaurLib.DApiReceiverData.masterFoods[i];

        // A food is listed only when the house's master id reaches the food's upgrade value.
        if (_foodHouse.cMaster.id >= food.upgrade)
        {
            GameObject resource = Resources.Load("Prefab/Item/FoodList") as GameObject;
            GameObject obj = MonoBehaviour.Instantiate(resource) as GameObject;
            obj.transform.parent = _listGrid.transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localPosition = Vector3.zero;

            CreateFoodList list = obj.GetComponent<CreateFoodList>();
            list.InitList(this.gameObject, food, _listPanel, _foodHouse);

            // Delete the list item's UIPanel
            UIPanel panel = obj.GetComponent<UIPanel>();
            if (panel)
            {
                Destroy(panel);
            }
        }
    }

    public void StartMakeFood(int id)
    {
        if(!CheckTutorial(id))
        {
            return;
        }

        // Coins are indexed by era minus one and foods by id minus one, so ids are 1-based; id 1
        // reads masterFoods[0].
        if (DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] >= DinosaurLib.DApiReceiverData.masterFoods[id - 1].coinsToBuy)
        {
            this._foodHouse.MStartGrowingTreat((uint)id);
            MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectFoodHouseObject(this._foodHouse));
        }
        else
        {
            MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.coin, DinosaurLib.DApiReceiverData.masterFoods[id - 1].coinsToBuy, null);
        }

        // The dialog closes whether growing started or the shortage dialog was shown.
        this.CloseDialog();
    }

    private bool CheckTutorial(int id)
    {
        // During the tutorial only event 8 with food id 1 is allowed through. That choice advances
        // the tutorial to event 10 and hides the arrow; every other event or id blocks the action.
        if(TutorialController.InTutorialNow())
        {
            int current_tutorial_event = TutorialController.GetCurrentTutorialEvent();
            switch (current_tutorial_event)
            {
                case 8:
                    {
                        if (id == 1)
                        {
                            TutorialController.SetNextTutorialEvent(10);
                            MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                default:
                    return false;
            }
        }
        
        return true;
    }

    private void CloseDialog()
    {
        // At tutorial event 8 the dialog stays open.
        if (TutorialController.InTutorialNow() &&
            TutorialController.GetCurrentTutorialEvent() == 8)
        {
            return;
        }

        base.CloseDialog();
    }

    #region Sliding FoodListPanel Related Methods

    void InitializeSlideSetting()
    {
        _childCount = _listGrid.transform.childCount;

        _SLIDE_LIMIT = _listGrid.cellHeight / 2;
        _uipanel_initial_position = _uipanel.transform.localPosition;
        _uipanel_initial_cliprange = _uipanel.clipRange;

		// The number of rows is the ceiling of children divided by maxPerLine. For example, 5
		// children at 2 per line give q 2 and r 1, so y is 3. With 2 visible rows, upward travel
		// is then 1 × cellHeight.
		int q = _childCount / _listGrid.maxPerLine;
        int r = (_childCount % _listGrid.maxPerLine) > 0 ? 1 : 0;
        int y = q + r;
        _SLIDE_LIMIT_DOWN = _SLIDE_LIMIT;

		if (_max_number_of_objects < y)
		{
			_SLIDE_LIMIT_UP = (y-_max_number_of_objects) * _listGrid.cellHeight;
		}
		else
		{
			// When every row fits, upward travel is also only half a cell.
			_SLIDE_LIMIT_UP = _SLIDE_LIMIT;
		}

        _bUpdateFlag = true;
    }

    void CheckSlideLimit()
    {
        // The panel position and its clipRange move in opposite directions. Each is clamped to its
        // own bound with momentum zeroed, so a drag or fling stops at the edge.
        if (_uipanel.transform.localPosition.y < _uipanel_initial_position.y - _SLIDE_LIMIT_DOWN)
        {
            _uidraggablepanel.currentMomentum = Vector3.zero;
            Vector3 slideBackPos = _uipanel_initial_position;
            slideBackPos.y = slideBackPos.y - _SLIDE_LIMIT_DOWN;
            _uipanel.transform.localPosition = slideBackPos;
        }

        if (_uipanel_initial_cliprange.y + _SLIDE_LIMIT_DOWN < _uipanel.clipRange.y)
        {
            _uidraggablepanel.currentMomentum = Vector3.zero;
            Vector4 slideBack= _uipanel_initial_cliprange;
            slideBack.y = slideBack.y + _SLIDE_LIMIT_DOWN;
            _uipanel.clipRange = slideBack;
        }

        if (_uipanel_initial_position.y + _SLIDE_LIMIT_UP < _uipanel.transform.localPosition.y)
        {
            _uidraggablepanel.currentMomentum = Vector3.zero;
            Vector3 slideBackPos = _uipanel_initial_position;
            slideBackPos.y = slideBackPos.y + _SLIDE_LIMIT_UP;
            _uipanel.transform.localPosition = slideBackPos;
        }

        if (_uipanel.clipRange.y < _uipanel_initial_cliprange.y - _SLIDE_LIMIT_UP)
        {
            _uidraggablepanel.currentMomentum = Vector3.zero;
            Vector4 slideBack = _uipanel_initial_cliprange;
            slideBack.y = slideBack.y - _SLIDE_LIMIT_UP;
            _uipanel.clipRange = slideBack;
        }
    }

    public void SlideOnRelease(bool isDown)
    {
        if(isDown) return;

        // Equal limits mean there is no row to scroll to, so on release the panel springs back to
        // where it started, with strength 13.
        if (_SLIDE_LIMIT_UP == _SLIDE_LIMIT)
        {
            SpringPanel.Begin(this._uipanel.gameObject, this._uipanel_initial_position, 13f);
        }
    }

    #endregion
}
