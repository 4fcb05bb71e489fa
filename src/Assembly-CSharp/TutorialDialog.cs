/*
 * Tutorial text box that pages through an array of lines and, on the last page, advances the
 * tutorial according to the current event. Set shows one line per call and relabels the button
 * "NEXT" or "OK", and ButtonMessageReceiver reads that label back to choose between paging and
 * finishing. Finishing may switch events, bump TutorialController.tutorialCount, or point an arrow
 * and the camera at a habitat, food house, obstacle or nest. It then sleeps any selected object,
 * clears the selection and closes. In jackpot mode one localized line shows with a different
 * portrait, and the button only closes.
 */
using UnityEngine;
using DinosaurLib;

public class TutorialDialog : Dialog {
    /// <summary>
    /// One-based obstacle number; the lookup subtracts one, so 16 reads
    /// GameObjectList.obstacle[15].
    /// </summary>
    public const int TUTORIAL_OBSTACLE_NO = 16;

    public bool jackPot;
    public string[] wardList;
    public int wardCount;
    public UISprite monica;
    public UILabel button;
    public UILabel ward;

    public void Initalize(string[] setWard, bool collectionPage = false, bool jackPot = false)
    {
        // The collection page skips anchoring to the main page camera.
        if (!collectionPage) SetAnchorCamera(Page_Kind.MAIN);
        
        wardList = setWard;
        wardCount = 0;
        this.jackPot = jackPot;
        if (jackPot)
        {
            // Jackpot mode discards the passed lines and shows a single localized one.
            wardList = new string[] { Localization.instance.Get("JackPotWord") };
            monica.spriteName = "icon_dlg_monica02";
            monica.MakePixelPerfect();
        }
        Set();
	}

    void Set()
    {
        ward.text = wardList[wardCount];
        wardCount++;

        if (wardList.Length > wardCount)
        {
            button.text = "NEXT";
        }
        else
        {
            button.text = "OK";
        }
    }

    public void ButtonMessageReceiver(string buttonName)
    {
        if (!jackPot)
        {
            // The button label doubles as the paging state, so these strings must match the ones
            // Set writes.
            if (button.text == "NEXT")
            {
                Set();
            }
            else
            {
                switch (TutorialController.GetCurrentTutorialEvent())
                {
                    case TutorialController.EVENT_TUTORIAL_INTRO:
                        TutorialController.SetNextTutorialEvent(30);
                        break;

                    case TutorialController.EVENT_TUTORIAL_START:
                        TutorialController.SetNextTutorialEvent(TutorialController.EVENT_TUTORIAL_FEED);
                        break;

                    case TutorialController.EVENT_TUTORIAL_FEED:           

                        // Feed only increments tutorialCount; the event itself is not changed
                        // here.
                        TutorialController.tutorialCount++;

                        break;


                    case TutorialController.EVENT_TUTORIAL_COIN:
                    case TutorialController.EVENT_TUTORIAL_AFTER_FEED:

                        // Highlights the first habitat only on the press where the count is 1,
                        // then moves the count to 2, so later finishes skip the highlight.
                        if (TutorialController.tutorialCount == 1)
                        {

                            Habitat h = GameObjectList.habitats[0].GetComponentInChildren<Habitat>();
                            h.MEnableAllowObject();
                            h.StartCoroutine(h.FocusOn());

                            TutorialController.tutorialCount++;

                        }

                        break;

                    case TutorialController.EVENT_TUTORIAL_AFTER_COIN:

                        break;

                    case TutorialController.EVENT_TUTORIAL_STARTER_EGG:
                        TutorialController.SetNextTutorialEvent(TutorialController.EVENT_TUTORIAL_CONVERT_EGG);
                        // Returns straight after closing, so for this event the selected object is
                        // not slept and no deselect coroutine starts.
                        CloseDialog();
                        return;


                    case TutorialController.EVENT_TUTORIAL_AFTER_STARTER_EGG:

                        // A count of 1 steps to 2, and a separate check at count 5 focuses the
                        // first habitat. Each finish therefore either bumps the count or
                        // highlights, never both in one press.
                        if (TutorialController.tutorialCount == 1)
                        {

                            TutorialController.tutorialCount++;

                        }

                        if (TutorialController.tutorialCount == 5)
                        {

                            Habitat h = GameObjectList.habitats[0].GetComponentInChildren<Habitat>();
                            h.MEnableAllowObject();
                            h.StartCoroutine(h.FocusOn());

                        }

                        break;

                    case TutorialController.EVENT_TUTORIAL_CONVERT_EGG:

                        TutorialController.tutorialCount++;

                        break;

                    case TutorialController.EVENT_TUTORIAL_AFTER_CONVERT_EGG:

                        TutorialController.tutorialCount++;

                        break;

                    case TutorialController.EVENT_TUTORIAL_KIDS:

                        FoodHouse fh = GameObjectList.foodhouse[0].GetComponentInChildren<FoodHouse>();
                        fh.goArrowAlert.SetActive(true);
                        fh.StartCoroutine(fh.FocusOn());

                        break;

                    case TutorialController.EVENT_TUTORIAL_AFTER_KIDS:

                        // Count 1 highlights the habitat with its money object shown, count 2
                        // advances to the habitat event, and other counts do nothing.
                        if (TutorialController.tutorialCount == 1)
                        {
                            Habitat h = GameObjectList.habitats[0].GetComponentInChildren<Habitat>();
                            h.MEnableAllowObject();
                            h.goMoneyObject.SetActive(true);
                            h.StartCoroutine(h.FocusOn());
                        }

                        else if (TutorialController.tutorialCount == 2)
                        {
                            TutorialController.SetNextTutorialEvent(TutorialController.EVENT_TUTORIAL_HABITAT);
                        }

                        break;

                    case TutorialController.EVENT_TUTORIAL_HABITAT:
                    case TutorialController.EVENT_TUTORIAL_AFTER_HABITAT:

                        FoodHouse fh1 = GameObjectList.foodhouse[0].GetComponentInChildren<FoodHouse>();
                        fh1.goArrowAlert.SetActive(true);
                        fh1.StartCoroutine(fh1.FocusOn());

                        break;

                    case TutorialController.EVENT_TUTORIAL_NEST:

                        Habitat h1 = GameObjectList.habitats[0].GetComponentInChildren<Habitat>();
                        h1.MEnableAllowObject();
                        h1.StartCoroutine(h1.FocusOn());

                        break;

                    case TutorialController.EVENT_TUTORIAL_AFTER_NEST:
                        TutorialController.tutorialCount++;

                        break;

                    case TutorialController.EVENT_TUTORIAL_NEST_OBSTACLE:
                    case TutorialController.EVENT_TUTORIAL_AFTER_NEST_OBSTACLE:
                    case TutorialController.EVENT_TUTORIAL_AFTER_OBSTACLE:

                        // All three obstacle-related events point at the same tutorial obstacle.
                        Obstacle tObstacle = GameObjectList.obstacle[TUTORIAL_OBSTACLE_NO - 1].GetComponentInChildren<Obstacle>();
                        tObstacle.goArrowAlert.active = true;
                        tObstacle.StartCoroutine(tObstacle.FocusOn());

                        break;

                    case TutorialController.EVENT_TUTORIAL_OBSTACLE_GOAL:

                        TutorialController.SetNextTutorialEvent(TutorialController.EVENT_TUTORIAL_EXPLORE);
                        LimitedTimeManager.EnableLimitedIcon();
                        // Leaving the obstacle goal starts exploration and turns on the
                        // limited-time icon and the goal start arrow.
                        MainGUI.GetMainGUI().goalStartArrow.enabled = true;
                        break;

                    case TutorialController.EVENT_TUTORIAL_UPGRADE_NEST:

                        // Count 1 points at the nest; any other count skips ahead to exploration.
                        // UpgradeDialog raises the count while this event is active.
                        if (TutorialController.tutorialCount == 1)
                        {
                            Nest n = GameObjectList.nest.GetComponentInChildren<Nest>();
                            n.goAllowObject.SetActive(true);
                            n.StartCoroutine(n.FocusOn());

                        }
                        else
                        {
                            TutorialController.SetNextTutorialEvent(TutorialController.EVENT_TUTORIAL_EXPLORE);
                        }
                        break;

                    case TutorialController.EVENT_TUTORIAL_AFTER_GOAL:

                        // Only a count of -1 moves on to the collection event; any other value
                        // leaves the event unchanged.
                        if (TutorialController.tutorialCount == -1)
                        {
                            TutorialController.SetNextTutorialEvent(TutorialController.EVENT_TUTORIAL_COLLECTION);
                        }

                        break;

                    case TutorialController.EVENT_TUTORIAL_COLLECTION_DIALOG:

                        DinosaurLib.DApiReceiverData.playerData.collectionExclamationMark = 1;
                        MainGUI.GetMainGUI().collectionExclamation.SetActive(true);

                        // Marks every owned dinosaur as waiting to be viewed in the collection and
                        // records its hatch as finished. Master ids minus one are the indexes, so
                        // dinosaurMasId 1 fills slot 0.
                        if (DinosaurLib.DApiReceiverData.dinosaurDatas != null)
                        {
                            foreach (DinosaurData d in DinosaurLib.DApiReceiverData.dinosaurDatas)
                            {
                                DApiReceiverData.playerData.dinosaurCollectionViewManages[d.dinosaurMasId - 1] = ConstValue.COLLECTION_STANDBY;
                                DApiReceiverData.playerData.dinosaurCollections[d.dinosaurMasId - 1] = Dinosaur.CalcDinosaurLv(d.exp); // 初めて獲得した時のレベル
                                EggGoalManager.SetFinishHatch(d.dinosaurMasId);
                            }
                        }
                        
                        TutorialController.SetNextTutorialEvent(TutorialController.EVENT_TUTORIAL_METEO_INTRO);

                        break;

                    case TutorialController.EVENT_TUTORIAL_METEO_INTRO:

                        TutorialController.SetNextTutorialEvent(TutorialController.EVENT_TUTORIAL_END);
                        break;

                    case TutorialController.EVENT_TUTORIAL_AFTER_COLLECTION:
                        TutorialController.tutorialCount++;
                        break;

                    case TutorialController.EVENT_TUTORIAL_AFTER_FINISH_HABITAT:

                        if (TutorialController.tutorialCount == 1)
                        {
                            Habitat h = GameObjectList.habitats[0].GetComponentInChildren<Habitat>();
                            h.MEnableAllowObject();
                            h.goMoneyObject.SetActive(true);
                            h.StartCoroutine(h.FocusOn());
                        }

                        else if (TutorialController.tutorialCount == 2)
                        {
                            TutorialController.SetNextTutorialEvent(TutorialController.EVENT_TUTORIAL_FINISH_HABITAT);
                        }

                        break;
                }

                // Every finishing path except the starter egg ends here: the selected object is
                // put to sleep, the main GUI clears the selection, and the dialog closes.
                if (ObjectCollider.goSelectedObject)
                {
                    ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
                }

                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().NonSelectObject());
                CloseDialog();
            }
        }
        else
        {
            // In jackpot mode any press closes the dialog without touching tutorial state.
            CloseDialog();
        }
    }
}
