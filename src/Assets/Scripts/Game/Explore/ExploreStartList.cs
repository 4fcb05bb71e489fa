/*
 * Represents one selectable row in the explore start list: it shows a dinosaur's icon, attribute,
 * level, name and type, and is marked with ChangeColor when the dinosaur cannot explore. At most
 * one row is selected at a time through the static exSelectedList, which SelectedList and
 * CancelList swap and GetChouseDinosaur reads. A click runs the checks in a fixed order (era and
 * neo, then status, then level) and either opens the matching refusal on the root
 * ExploreStartDialog or selects the row.
 */
using UnityEngine;
using DinosaurLib;

public class ExploreStartList : ButtonBase
{
	const string SELECTED_LIST_NAME = "btn_brd_selected";
	const string NORMAL_LIST_NAME = "btn_brd_listitem";
    /// <summary>
    /// Minimum dinosaur level to explore: level 3 is refused and level 4 passes.
    /// </summary>
    const int CAN_EXPLORE_LV = 4;
    
    public UISprite uiDinosaurIcon;
    public UISprite uiAttributeIcon;
    public UISprite uiListBase;
    public UILabel uiName;
    public UILabel uiLevel;
    public UILabel uiType;
    
	
	/// <summary>
	/// Shared by every row, so selecting one row replaces any row selected before.
	/// </summary>
	private static ExploreStartList exSelectedList;
	
	private DinosaurData dinosaurData;

    //----initialize
    private static int testid = 1;
    public void Initalize(DinosaurData data)
    {
        SetDinosaurStatus(data);
    }

	//----list action
	//select
	public void SelectedList()
	{
		if (exSelectedList)
		{
			// Clicking the row that is already selected changes nothing.
			if (exSelectedList != this)
			{
				// The previous row resets its own sprite before this row takes over.
				exSelectedList.CancelList();
				exSelectedList = this;
				uiListBase.spriteName = SELECTED_LIST_NAME;
			}
		}
		else 
		{
            exSelectedList = this;
            uiListBase.spriteName = SELECTED_LIST_NAME;
		}
	}
	
	public void CancelList()
	{
		if (exSelectedList)
		{
			// Only the selected row can clear the selection; any other call just logs an error.
			if (exSelectedList == this)
			{
				exSelectedList = null;
				uiListBase.spriteName = NORMAL_LIST_NAME;
			}
			else 
			{
                DebugPlayMode.LogError("otherObject Selected!!");
			}
		}
		else 
		{
			DebugPlayMode.LogError("not selected!!");
		}
	}
	
    public static DinosaurData GetChouseDinosaur()
    {
        return exSelectedList != null ? exSelectedList.dinosaurData : null;
    }
	
    //----click action
	private void OnClick()
	{
		// Check order decides the message. A neo dinosaur that is also breeding gets the
		// incompatible message, not the breeding one.
		if (!CheckEra() || CheckNeo())
        {
            _root.GetComponent<ExploreStartDialog>().MakeIncompatibleDialog();
        }
        else if (!CheckDinosaurAction())
        {
            _root.GetComponent<ExploreStartDialog>().MakeBreedingDialog();
        }
        else if (!CheckCanExploreLv(Dinosaur.CalcDinosaurLv(dinosaurData.exp)))
        {
            _root.GetComponent<ExploreStartDialog>().MakeLessLvDialog();
        }
       else
        {
            SelectedList();
        }
	}

	
	private void OnPress()
	{
	}
	
    //----paramator setter
    private void SetDinosaurStatus(DinosaurData listData)
    {
        dinosaurData = listData;
		// Master data is indexed by master id − 1.
		MasterDinosaur masterData = DApiReceiverData.dinosaurMasters[dinosaurData.dinosaurMasId - 1];
        int lv = Dinosaur.CalcDinosaurLv(dinosaurData.exp);

        uiLevel.text = lv.ToString();
        uiAttributeIcon.spriteName = Dinosaur.AttributeIconName(masterData.dinosaurAttributeId);
        uiDinosaurIcon.spriteName = Dinosaur.DinosaurIconName(masterData.id, Dinosaur.CalcGeneration(lv));
        uiDinosaurIcon.MakePixelPerfect();

        uiName.text = dinosaurData.dinosaur_name;
        uiType.text = masterData.name;
        // For master id 12, level 5 and name "Rex", the object is named "01294Rex". A higher level
        // gives smaller middle digits.
        name = SetObjectName(dinosaurData);

        // Uses the same checks as OnClick, so the marked rows are the ones a click would refuse.
        if (!CheckCanExploreLv(lv) || !CheckDinosaurAction() || !CheckEra() || CheckNeo())
        {
            ChangeColor(true);
        }
    }

    private string SetObjectName(DinosaurData listData)
    {
        int lv = Dinosaur.CalcDinosaurLv(listData.exp);

        return string.Format("{0:d3}{1:d2}{2}", listData.dinosaurMasId, 99 - lv, listData.dinosaur_name);
    }

    private bool CheckCanExploreLv(int lv)
    {
        return lv < CAN_EXPLORE_LV ? false : true;
    }

	// 恐竜時代チェック
	private bool CheckEra()
	{
		return DApiReceiverData.dinosaurMasters[dinosaurData.dinosaurMasId - 1].eraId ==
				DApiReceiverData.playerData.nowEraId;
	}
	
	// Neoチェック
	private bool CheckNeo()
	{
		return DApiReceiverData.dinosaurMasters[dinosaurData.dinosaurMasId - 1].neoFlag == 1;
	}

    private bool CheckDinosaurAction()
    {
        // Only status 1 may explore. Status 3 also logs an error, and unknown values are refused.
        switch (dinosaurData.status)
        {
            case 1: //PlayerDinosaur.STATUS_CAMP, awake, 
                return true;
            
            case 2: //PlayerDinosaur.STATUS_NEST, breeding
                return false;

            case 3: //PlayerDinosaur.STATUS_EXPLORE, 
                DebugPlayMode.LogError("Already start explore");
                return false;
            
            default:
                return false;
        }
        
    }

	/// <summary>
	/// Each call builds data for the next id, with exp cycling through 0–39.
	/// </summary>
	private static DinosaurData testData()
	{
		DinosaurData test = new DinosaurData();
		
		test.dinosaurMasId = testid;
        test.dinosaur_name = testid + "name";
        test.exp = testid % 40;
		testid++;
		
		return test;
	}
}
