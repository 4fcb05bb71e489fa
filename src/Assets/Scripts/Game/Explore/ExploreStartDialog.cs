/*
 * Lists the player's dinosaurs so one can be chosen for exploring, then opens the lottery dialog
 * for that choice. Initalize runs a coroutine that clones the row exploreList once per entry in
 * DApiReceiverData.dinosaurDatas and destroys the original row. After a frame it asks the grid to
 * reposition, and then the slide controller is initialized. The current selection lives in
 * ExploreStartList's static state, which is read when "lottery" is pressed. Rows call back into
 * the Make…Dialog methods to explain why a dinosaur cannot be chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;


public class ExploreStartDialog : Dialog
{
    public ExploreStartList exploreList;

    public ExploreStartDialogSlideController _slideController;

    
    //----initialize

    public void Initalize()
    {
        StartCoroutine(InitializeExploreStartDialog());
    }

    private IEnumerator InitializeExploreStartDialog()
    {
        SetAnchorCamera(Page_Kind.MAIN);
        // The slide controller is initialized only after this finishes, so the rows already exist
        // when it starts.
        yield return StartCoroutine(MakeDinosaurList());

        _slideController.Initialize();
    }


    //----button action
    public void ButtonMessageReceiver(string buttonName)
    {
		switch(buttonName)
		{
			case "lottery":
				SelectLotteryButton();
				break;
			default :
				break;
		}
	}
    

	//----dialog action
	
    //----Dialog事前張出
    public void MakeBreedingDialog()
    {
        MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.SORRY,
                                         Localization.instance.Get("NotAvailableTitle"),
                                         Localization.instance.Get("DinosaurNowBreedingErrorText"), false);
    } 
    
    public void MakeLessLvDialog()
    {
        MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.SORRY,
                                         Localization.instance.Get("NotAvailableTitle"),
                                         Localization.instance.Get("LessLevel4Text"), false);
    } 
    
    public void MakeIncompatibleDialog()
    {
        MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.SORRY,
                                         Localization.instance.Get("NotAvailableTitle"),
                                         Localization.instance.Get("DinosaurIncompatibleText"), false);
    }  
	
	private void SelectLotteryButton()
	{
		// Returns null when no row is selected, which leads to the "no selection" message instead.
		DinosaurData selectDinosaur = ExploreStartList.GetChouseDinosaur();
		if (selectDinosaur != null)
		{
			StartLottery(selectDinosaur);
		}
		else
		{
			MakeNoSelectedDialog();
		}
	}
	
    private void MakeNoSelectedDialog()
    {
        MainGUI.GetMainGUI().SetOKDinalog(OKDialog.ICON_TYPE.SORRY,
                                         Localization.instance.Get("NoSelectTitle"),
                                         Localization.instance.Get("DinosaurNoSelectText"), false); 
    }
	
    //----coroutine
	private IEnumerator MakeDinosaurList()
	{
        if (DApiReceiverData.dinosaurDatas.Count != 0)
        {
            foreach (DinosaurData dinosaurData in DApiReceiverData.dinosaurDatas)
            {
                // Each clone is a copy of the row already in the grid, reparented to the same grid
                // and reset to zero position, identity rotation and unit scale.
                GameObject makeObject = Instantiate(exploreList.gameObject) as GameObject;
                ExploreStartList makeList = makeObject.GetComponent<ExploreStartList>();

                makeList.transform.parent = exploreList.transform.parent;
                makeList.transform.localPosition = Vector3.zero;
                makeList.transform.localRotation = Quaternion.identity;
                makeList.transform.localScale = Vector3.one;

                makeList.Initalize(dinosaurData);
            }

            UIGrid grid = exploreList.transform.parent.GetComponent<UIGrid>();
            // Destroy takes effect at the end of the frame, so the yield below lets the grid
            // reposition without the original row.
            Destroy(exploreList.gameObject);

            yield return 0;
            grid.repositionNow = true;
        }
        else
        {
            // With no dinosaurs, only the original row is removed and the grid is not
            // repositioned.
            Destroy(exploreList.gameObject);
            yield return 0;
        }
	}

	//----paramator setter
	void StartLottery(DinosaurData selectDinosaur)
	{
		// Passes this dialog's object so the lottery dialog can close it after exploring starts.
		MainGUI.GetMainGUI().SetExploreLotteryDialog(selectDinosaur, gameObject);
	}
}
