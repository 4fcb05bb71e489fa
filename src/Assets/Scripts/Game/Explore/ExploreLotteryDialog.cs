/*
 * Runs the slot-style lottery for an explore trip. A four-id combination is fetched for the chosen
 * dinosaur: the first three ids fill the result icons and the reward labels of the three tiers,
 * and the fourth decides which tier is awarded. Initalize starts the SetRewardList coroutine.
 * SlotAgainAction logs a cancel and reruns that coroutine with particle effects. ExploreAction
 * logs the final result, hands the dinosaur, reward id and tier to the explore camp, and closes
 * this dialog and the one that opened it. dinosaurList, _rewardDinosaurID and _rewardKind are
 * written by the coroutine and read by both actions. During a slot-again run, a button press can
 * see a new list while the reward fields still hold the old values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;

public class ExploreLotteryDialog : Dialog
{
    //----privates

    //Selected dinosaur
	private DinosaurData selectDinosaur;
    /// <summary>
    /// Set by SlotAgainAction and not reset anywhere here, so ExploreAction logs SLOT_AGAIN if at
    /// least one reroll happened before exploring.
    /// </summary>
    private bool slotAgainAction = false; // スロット「もう一度」を押したかどうか

    /// <summary>
    /// These three arrays run parallel to slots 0–2 of dinosaurList: one container, one icon sprite
    /// and one "unknown" overlay per slot.
    /// </summary>
    [SerializeField]
    private GameObject[] _resultGameObject;
    [SerializeField]
    private UISprite[] _dinosaurResultSprite;
    [SerializeField]
    private UISprite[] _unknownSprite;

    /// <summary>
    /// Each tier's labels are read as [0] coins, [1] experience and [2] jewels.
    /// </summary>
    [SerializeField]
    private UILabel[] _resultGood;
    [SerializeField]
    private UILabel[] _resultGrate;
    [SerializeField]
    private UILabel[] _resultAwesome;

	private int _rewardDinosaurID;
	private EnumRewardKind _rewardKind;

	/// <summary>
	/// Holds at least four ids, because indexes 0–3 are read directly. Slots 0–2 are shown, and
	/// slot 3 is the reward dinosaur whose match picks the tier.
	/// </summary>
	private int[] dinosaurList;

    private GameObject _anotherDialog = null;
	
	//----static readonly

    //Icon UI
    public enum IconKind
    {
		DINOSAUR,
        EGG
    };

    /// <summary>
    /// Indexed by casting IconKind to int: DINOSAUR is 0 and EGG is 1.
    /// </summary>
    private Vector3[] POSITION_ICON = {

        new Vector3(11.0f, -11.0f, 0.0f),
        new Vector3(18.0f, -18.0f, 0.0f)
        
    };

    //Reward
    public static readonly int[] EXPLORE_REWARD_BASE_LEVEL = new int[] {
        10,
        20
    };

    /// <summary>
    /// The per-era tables are indexed by tier: [0] is used for AWESOME, [1] for GREAT and [2] for
    /// GOOD. Experience is shown as stored, and only coins are scaled by level.
    /// </summary>
    public static readonly int[] EXPLORE_ERA2_REWARD_EXP = new int[] {
		250000,
		200000,
		150000
	};
	public static readonly int[] EXPLORE_ERA3_REWARD_EXP = new int[] {
		500000,
		400000,
		300000
	};
	public static readonly int[] EXPLORE_ERA2_REWARD_COIN = new int[] {
		2000,
		1500,
		1000
	};
	public static readonly int[] EXPLORE_ERA3_REWARD_COIN = new int[] {
		5000,
		3000,
		1000
	};

    /// <summary>
    /// Coin multiplier of 1.25 per level above the era base level (10 for era 2, 20 for era 3). For
    /// GOOD in era 2 at level 12 this gives 1000 × 1.25² = 1562.5, shown as "1,562". At level 8 the
    /// power is -2, giving 640.
    /// </summary>
    public const float EXPLORE_REWARD_RATE_INCREASE = (float)5/(float)4;
    
    /// <summary>
    /// Uses the same tier order as the tables above, so AWESOME gives 3 jewels and GOOD gives 1.
    /// </summary>
    public static readonly int[] EXPLORE_REWARD_JEWEL = new int[] {
        3,
        2,
        1
    };

    //Resources
    public const string PREFAB_PATH_SLOTAGAIN_EFFECT = "Prefab/Particle/SlotAgainEffect";
    /// <summary>
    /// One offset per slot 0–2, relative to the icon's parent.
    /// </summary>
    public Vector3[] SLOT_AGAIN_EFFECT_LOCATION = {

        new Vector3(30f, -60f, -50f),
        new Vector3(30f, -60f, -50f),
        new Vector3(30f, -60f, -50f)

    };

	//----initialize
    public void Initalize(DinosaurData select, GameObject dialog)
    {
        SetAnchorCamera(Page_Kind.MAIN);
        selectDinosaur = select;
        _anotherDialog = dialog;

        // With slotAgain false the coroutine has no yield until its last line, so the list, the
        // labels and the reward fields are all set before Initalize returns.
        StartCoroutine(SetRewardList());
    }
	
	//----button action
    public void ButtonMessageReceiver(string buttonName)
    {
        // While ActionManager.action is set, every button is ignored. "slotAgain" sets it through
        // ActionManager.Start before opening its confirmation.
        if (ActionManager.action) {
            return;
        }

		switch(buttonName)
		{
			case "slotAgain":
				ActionManager.Start();
				MainGUI.GetMainGUI().SetFinishDialog(FinishDialog.ObjectType.SlotAgain, 0, gameObject);
				break;
			case "explore":
                ExploreAction();
				break;
			default :
				break;
		}
	}
	
	//----dialog action
	public void SlotAgainAction()
	{
        // スロット「もう一度」を押した記録
        EffectMeasureManager.AddExploreData(EnumEffectMeasureExplore.CANCEL,
                                            selectDinosaur.dinosaurMasId,
                                            dinosaurList[0],
                                            dinosaurList[1],
                                            dinosaurList[2],
                                            dinosaurList[3]);
        // スロットをもう一度 フラグ立てる
        slotAgainAction = true;

        // The CANCEL record above still holds the combination being discarded. With true, each
        // slot waits one frame, emits particles and waits about 1 s in all, so the new result
        // appears over roughly 3 s.
        StartCoroutine(SetRewardList(true));
	}
	
	//----paramator setter

    //Coroutine
    private IEnumerator SetRewardList(bool slotAgain = false)
    {
		// Replaces the whole combination on every call, so a reroll can change the reward id as
		// well as the three shown slots.
		dinosaurList = DinosaurCombination.DinosaurExploreCamp(selectDinosaur.dinosaurMasId);

        for(int i = 0; i < dinosaurList.Length; i++)
		{
			DebugPlayMode.Log("["+i+"] = ["+dinosaurList[i]+"]");
			switch(i)
			{
				case 0:
				case 1:
				case 2:
					if(slotAgain) {
						// A fresh effect is loaded and instantiated for each slot on each reroll,
						// under the icon's parent, so it sits beside that icon.
						GameObject effect = Resources.Load(PREFAB_PATH_SLOTAGAIN_EFFECT) as GameObject;
						GameObject tmpObj = Instantiate(effect) as GameObject;
						tmpObj.transform.parent = _dinosaurResultSprite[i].transform.parent;
						tmpObj.transform.localScale = Vector3.one;
						tmpObj.transform.localPosition = SLOT_AGAIN_EFFECT_LOCATION[i];

						// Yielding a plain number waits one frame, giving the new object a frame
						// before its emitter is triggered.
						yield return 2;
						tmpObj.GetComponentInChildren<ParticleEmitter>().Emit();
                        SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_AGAIN);
						
						yield return new WaitForSeconds(0.5f);
                    }

                    // Collection flags are indexed by id − 1, and 0 means not yet collected. For
                    // example, id 7 uncollected shows sprite "egg007" at the egg offset with the
                    // unknown overlay on.
                    if (DApiReceiverData.playerData.dinosaurCollections[dinosaurList[i] - 1] == 0)
                    {
                        _dinosaurResultSprite[i].spriteName = string.Format("egg{0:d3}", dinosaurList[i]);
                        _resultGameObject[i].transform.localPosition = POSITION_ICON[(int)IconKind.EGG];
                        _unknownSprite[i].enabled = true;
                    }
                    else
                    {
                        _dinosaurResultSprite[i].spriteName = Dinosaur.DinosaurIconName(dinosaurList[i], Dinosaur.Generation.GENERATION_1ST);
                        _resultGameObject[i].transform.localPosition = POSITION_ICON[(int)IconKind.DINOSAUR];
                        _unknownSprite[i].enabled = false;
                    }
                    _dinosaurResultSprite[i].MakePixelPerfect();
        
					// Slot index doubles as tier: slot 0 fills GOOD, slot 1 GREAT and slot 2
					// AWESOME.
					SetRewards(i);
					if(slotAgain) {
						yield return new WaitForSeconds(0.5f);
					}
					break;
				case 3:
					_rewardDinosaurID = dinosaurList[i];
					break;
				
			}
		}
		
		// The first slot matching the reward id wins. For example, {5, 9, 5, 5} gives GOOD even
		// though slot 2 also matches. If no slot matches, _rewardKind keeps the value it already
		// had.
		if(dinosaurList[3] == dinosaurList[0])
		{
			_rewardKind = EnumRewardKind.GOOD;
		}
		else if(dinosaurList[3] == dinosaurList[1])
		{
			_rewardKind = EnumRewardKind.GREAT;
		}
		else if(dinosaurList[3] == dinosaurList[2])
		{
			_rewardKind = EnumRewardKind.AWESOME;
		}

		DebugPlayMode.Log("REWARD = "+(int)_rewardKind);
		yield return 0;
    }

    // Rewardsの表記
    private void SetRewards(int grade)
    {
        // Any grade outside 0–2 leaves every label unchanged.
        switch (grade)
        {
            default:
                break;

            case 0:
                SetGoodRewards();
                break;

            case 1:
                SetGreatRewards();
                break;

            case 2:
                SetAwesomeRewards();
                break;
        }
    }

    void SetGoodRewards()
    {
        // Only eras 2 and 3 fill the labels; in any other era they keep their current text.
        int playerLv = CalcPlayerLv.CalcLv();

        if(DApiReceiverData.playerData.nowEraId == 2) {
            // Negative when the player is below the base level, which shrinks the coin reward
            // instead of raising it.
            int bonusPower = playerLv - EXPLORE_REWARD_BASE_LEVEL[0];
            _resultGood[0].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA2_REWARD_COIN[2] * Mathf.Pow(EXPLORE_REWARD_RATE_INCREASE, bonusPower)));
            _resultGood[1].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA2_REWARD_EXP[2]));
            _resultGood[2].text = "" + EXPLORE_REWARD_JEWEL[2];
        }
        else if(DApiReceiverData.playerData.nowEraId == 3) {
            int bonusPower = playerLv - EXPLORE_REWARD_BASE_LEVEL[1];
            _resultGood[0].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA3_REWARD_COIN[2] * Mathf.Pow(EXPLORE_REWARD_RATE_INCREASE, bonusPower)));
            _resultGood[1].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA3_REWARD_EXP[2]));
            _resultGood[2].text = "" + EXPLORE_REWARD_JEWEL[2];
        }
    }

    void SetGreatRewards()
    {
        int playerLv = CalcPlayerLv.CalcLv();
        
        if(DApiReceiverData.playerData.nowEraId == 2) {
            int bonusPower = playerLv - EXPLORE_REWARD_BASE_LEVEL[0];
            // The float cast gives the same result as the implicit conversion used in the other
            // tiers.
            _resultGrate[0].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA2_REWARD_COIN[1] * Mathf.Pow(EXPLORE_REWARD_RATE_INCREASE, (float)bonusPower)));
            _resultGrate[1].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA2_REWARD_EXP[1]));
            _resultGrate[2].text = "" + EXPLORE_REWARD_JEWEL[1];
        }
        else if(DApiReceiverData.playerData.nowEraId == 3) {
            int bonusPower = playerLv - EXPLORE_REWARD_BASE_LEVEL[1];
            _resultGrate[0].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA3_REWARD_COIN[1] * Mathf.Pow(EXPLORE_REWARD_RATE_INCREASE, (float)bonusPower)));
            _resultGrate[1].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA3_REWARD_EXP[1]));
            _resultGrate[2].text = "" + EXPLORE_REWARD_JEWEL[1];
        }
    }

    void SetAwesomeRewards()
    {
        int playerLv = CalcPlayerLv.CalcLv();
        
        if(DApiReceiverData.playerData.nowEraId == 2) {
            int bonusPower = playerLv - EXPLORE_REWARD_BASE_LEVEL[0];
            _resultAwesome[0].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA2_REWARD_COIN[0] * Mathf.Pow(EXPLORE_REWARD_RATE_INCREASE, bonusPower)));
            _resultAwesome[1].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA2_REWARD_EXP[0]));
            _resultAwesome[2].text = "" + EXPLORE_REWARD_JEWEL[0];
        }
        else if(DApiReceiverData.playerData.nowEraId == 3) {
            int bonusPower = playerLv - EXPLORE_REWARD_BASE_LEVEL[1];
            _resultAwesome[0].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA3_REWARD_COIN[0] * Mathf.Pow(EXPLORE_REWARD_RATE_INCREASE, bonusPower)));
            _resultAwesome[1].text = "" + string.Format("{0:#,0}", (int)(EXPLORE_ERA3_REWARD_EXP[0]));
            _resultAwesome[2].text = "" + EXPLORE_REWARD_JEWEL[0];
        }

    }
    
    /// <summary>
    /// Commits the current result. The log type depends on whether any reroll happened.
    /// </summary>
    private void ExploreAction()
    {
        // スロットを呼んだか呼ばないか
        if (slotAgainAction)
        {
            EffectMeasureManager.AddExploreData(EnumEffectMeasureExplore.SLOT_AGAIN,
                                                selectDinosaur.dinosaurMasId,
                                                dinosaurList[0],
                                                dinosaurList[1],
                                                dinosaurList[2],
                                                dinosaurList[3]);
        }
        else
        {
            EffectMeasureManager.AddExploreData(EnumEffectMeasureExplore.NORMAL,
                                                selectDinosaur.dinosaurMasId,
                                                dinosaurList[0],
                                                dinosaurList[1],
                                                dinosaurList[2],
                                                dinosaurList[3]);
        }

		string tmpString = string.Format("no:{0}, id:{1}, kind:{2}", selectDinosaur.no, _rewardDinosaurID, (int)_rewardKind);
		
		DebugPlayMode.Log(tmpString);

		ExploreCamp tmpCamp = GameObjectList.exploreCamp.GetComponentInChildren<ExploreCamp>();
		
        // Passes the selected dinosaur's no, the fourth slot's id and the tier decided in
        // SetRewardList.
        tmpCamp.MSetDragon(selectDinosaur.no, _rewardDinosaurID, _rewardKind);
		// Started on MainGUI rather than on this dialog, so the coroutine is not tied to this
		// dialog, which closes on the next line.
		MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectExploreCampObject(tmpCamp));
		CloseDialog();

        // The start dialog passed to Initalize is closed through a message, so it needs a
        // CloseDialog method.
        if (_anotherDialog != null)
        {
            _anotherDialog.SendMessage("CloseDialog");
        }
    }
}
