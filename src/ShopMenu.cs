/*
 * Builds the shop's main menu screen. Start picks the localized title and era sprites, turns each
 * category's "new" badge on or off, places or removes the tutorial arrow, and then hides the
 * loading overlay. Button clicks from child objects are forwarded to the page's _root object.
 * During the tutorial, only the button that matches the current tutorial step gets through. Every
 * badge check reads the DApiReceiverData master tables against the player's view records and runs
 * only from Start, so badges stay as they were when the menu opened.
 */
using UnityEngine;
using System.Collections;
using DinosaurLib;
using System.Collections.Generic;

public class ShopMenu : ShopPage
{
	/// <summary>
	/// Local positions of the tutorial arrow over each of the four category buttons; z of -5 keeps
	/// the same depth for every spot.
	/// </summary>
	private Vector3 POSITION_ARROW_EGGS = new Vector3(0f, 0f, -5f);
	private Vector3 POSITION_ARROW_HABITATS = new Vector3(304f, 0f, -5f);
	private Vector3 POSITION_ARROW_FACTORY = new Vector3(0f, -239f, -5f);
	private Vector3 POSITION_ARROW_EXPANSIONS = new Vector3(304f, -239f, -5f);

	/// <summary>
	/// After Start this arrow has either been moved to one of the positions above or destroyed.
	/// </summary>
	[SerializeField]
	private GameObject _go_arrow;
	public GameObject eggNewIcon;
	public GameObject habitatNewIcon;
	public GameObject decorationNewIcon;
	public GameObject factoryNewIcon;
	public GameObject expansionNewIcon;
	public UISprite titleImage;
	public UISprite eraImage;
	

	/// <summary>
	/// Era-dependent sprites and badges read DApiReceiverData.playerData, so that data must be
	/// loaded before this menu starts.
	/// </summary>
	private void Start()
	{
		SetLocalizeImage();
		TipsGUI.SetRenderingRect(GetComponentInChildren<Camera>());
		SetNewIcon();
		CheckTutorial();
		StartCoroutine(DisableNowLoading());
	}

	private IEnumerator DisableNowLoading()
	{
		yield return StartCoroutine(NowLoading.DisableNowLoading());
	}

	/// <summary>
	/// Outside the tutorial, or on a step not listed here, the arrow is destroyed instead of
	/// hidden.
	/// </summary>
	private void CheckTutorial()
	{
		if (TutorialController.InTutorialNow())
		{
			switch(TutorialController.GetCurrentTutorialEvent())
			{
			case TutorialEvent.SHOP_MENU_EGGS:
			case TutorialEvent.SHOP_MENU_EGGS_2:
				_go_arrow.transform.localPosition = POSITION_ARROW_EGGS;
				break;
			case TutorialEvent.SHOP_MENU_HABITEATS:
			case TutorialEvent.SHOP_MENU_HABITEATS_2:
				_go_arrow.transform.localPosition = POSITION_ARROW_HABITATS;
				break;
			case TutorialEvent.SHOP_MENU_FACTORY:
				_go_arrow.transform.localPosition = POSITION_ARROW_FACTORY;
				break;
			case TutorialEvent.SHOP_MENU_EXPANSIONS:
			case TutorialEvent.SHOP_MENU_EXPANSIONS_2:
			// These two lab events also point at the Expansions button; CanClick lists the same
			// five events, so the two lists must change together.
			case TutorialEvent.LAB_MENU_ALLFUNCTIONS:
			case TutorialEvent.LAB_MENU_EXPANSIONS_3:
			case TutorialEvent.SHOP_MENU_EXPANSIONS_3:
				_go_arrow.transform.localPosition = POSITION_ARROW_EXPANSIONS;
				break;
			default:
				Destroy(_go_arrow);
				break;
			}
		}
		else
		{
			Destroy(_go_arrow);
		}
	}

	/// <summary>
	/// Relies on _root having been set by ShopPage.Init before any click arrives.
	/// </summary>
	private void ButtonMessageReceiver(string name)
	{
		if (TutorialController.InTutorialNow())
		{
			if (CanClick(name))
			{
				_root.SendMessage("ButtonMessageReceiver", name);
			}
		}
		else
		{
			_root.SendMessage("ButtonMessageReceiver", name);
		}
	}

	/// <summary>
	/// Any button name not listed returns false, so those buttons do nothing while a tutorial is
	/// running.
	/// </summary>
	private bool CanClick(string buttonName)
	{
		switch(buttonName)
		{
		case "Eggs":
			return TutorialController.GetCurrentTutorialEvent() == TutorialEvent.SHOP_MENU_EGGS || 
				TutorialController.GetCurrentTutorialEvent() == TutorialEvent.SHOP_MENU_EGGS_2 ? true : false;
		case "Habitats":
			return TutorialController.GetCurrentTutorialEvent() == TutorialEvent.SHOP_MENU_HABITEATS || 
				TutorialController.GetCurrentTutorialEvent() == TutorialEvent.SHOP_MENU_HABITEATS_2 ? true : false;
		case "Factory":
			return TutorialController.GetCurrentTutorialEvent() == TutorialEvent.SHOP_MENU_FACTORY ? true : false;
		case "Expansions":
			return TutorialController.GetCurrentTutorialEvent() == TutorialEvent.SHOP_MENU_EXPANSIONS || 
				TutorialController.GetCurrentTutorialEvent() == TutorialEvent.SHOP_MENU_EXPANSIONS_2 || 
				TutorialController.GetCurrentTutorialEvent() == TutorialEvent.LAB_MENU_ALLFUNCTIONS || 
				TutorialController.GetCurrentTutorialEvent() == TutorialEvent.LAB_MENU_EXPANSIONS_3 || 
				TutorialController.GetCurrentTutorialEvent() == TutorialEvent.SHOP_MENU_EXPANSIONS_3 ? true : false;
		default:
			return false;
		}
	}

	/// <summary>
	/// Any language other than "English" gets the "jp" sprites. Example: English in era 2 gives
	/// "icon_shop_jurassic_en" from STRING_SPRITE_NAME_TITLE_ERA[1]. nowEraId is 1-based and must
	/// be 1 to 3 for the index to exist.
	/// </summary>
	private void SetLocalizeImage()
	{
		string languageLabel;
		if (Localization.instance.currentLanguage == "English")
		{
			languageLabel = "en";
		}
		else
		{
			languageLabel = "jp";
		}
		titleImage.spriteName = "icon_shop_" + languageLabel;
		eraImage.spriteName = STRING_SPRITE_NAME_TITLE_ERA[DApiReceiverData.playerData.nowEraId - 1] + "_" + languageLabel;
		// MakePixelPerfect resizes each sprite to its new image after the name change.
		titleImage.MakePixelPerfect();
		eraImage.MakePixelPerfect();
	}

	private void SetNewIcon()
	{
		bool active = false;
		active = CheckEggsNewIcon();
		eggNewIcon.SetActive(active);
		active = CheckHabitatsNewIcon();
		habitatNewIcon.SetActive(active);
		active = CheckDecorationsNewIcon();
		decorationNewIcon.SetActive(active);
		active = CheckFactorysNewIcon();
		factoryNewIcon.SetActive(active);
		active = CheckExpansionNewIcon();
		expansionNewIcon.SetActive(active);
	}

	/// <summary>
	/// Eggs count only in the current era (equality, not &gt;=). eggs[i] is read in step with
	/// dinosaurMasters[i], so both lists need the same order and at least the same length. Returns
	/// on the first unseen match.
	/// </summary>
	static private bool CheckEggsNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.dinosaurMasters.Length; i++)
		{
			if(DApiReceiverData.playerData.nowEraId == DApiReceiverData.dinosaurMasters[i].eraId &&
				DApiReceiverData.dinosaurMasters[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.dinosaurMasters[i].level)
			{
				if(DApiReceiverData.playerData.playerViewManege.eggs[i].referCount < 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Uses &gt;= on era, so habitats from earlier eras can still raise the badge.
	/// </summary>
	static private bool CheckHabitatsNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.masterHabitatLists.Length; i++)
		{
			if (DApiReceiverData.playerData.nowEraId >= DApiReceiverData.masterHabitatLists[i].eraId &&
				DApiReceiverData.masterHabitatLists[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.masterHabitatLists[i].level)
			{
				if (DApiReceiverData.playerData.playerViewManege.habitats[i].referCount < 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	static private bool CheckDecorationsNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.masterDecorationLists.Length; i++)
		{
			if (DApiReceiverData.playerData.nowEraId >= DApiReceiverData.masterDecorationLists[i].eraId &&
				DApiReceiverData.masterDecorationLists[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.masterDecorationLists[i].level)
			{
				if (DApiReceiverData.playerData.playerViewManege.decorations[i].referCount < 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks both normal and special expansions of the current era only. View records are found by
	/// condition id minus one: id 3 reads expansion[2].
	/// </summary>
	static private bool CheckExpansionNewIcon()
	{
		ExpandCondition[] conditionList = DApiReceiverData.masterExpands[DApiReceiverData.playerData.nowEraId - 1].expandConditions;
		for (int i = 0; i < conditionList.Length; i++)
		{
			if (conditionList[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= conditionList[i].level)
			{
				if (DApiReceiverData.playerData.playerViewManege.expansion[conditionList[i].id - 1].referCount < 1)
				{
					return true;
				}
			}
		}

		conditionList = DApiReceiverData.masterExpandSpecials[DApiReceiverData.playerData.nowEraId - 1].expandConditions;
		for (int i = 0; i < conditionList.Length; i++)
		{
			if (conditionList[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= conditionList[i].level)
			{
				if (DApiReceiverData.playerData.playerViewManege.expansionSpecial[conditionList[i].id - 1].referCount < 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Factory view slots are plain counts: 0 lab, 1 explore camp, 2-4 food houses, 5-6 coin pots,
	/// 7 jewel mine. The OR stops at the first check that returns true.
	/// </summary>
	static private bool CheckFactorysNewIcon()
	{
		return (CheckFoodHouseNewIcon() ||
				CheckCoinPotNewIcon() ||
				CheckStorageNewIcon() ||
				CheckSummonerNewIcon() ||
				CheckJewelMineNewIcon() ||
				CheckLabNewIcon() ||
				CheckExploreCampNewIcon());
	}

	/// <summary>
	/// Master entries 0, 1 and 2 map to factory slots 2, 3 and 4; any further entries never raise
	/// the badge.
	/// </summary>
	static private bool CheckFoodHouseNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.masterFoodHouseLists.Length; i++)
		{
			if (DApiReceiverData.playerData.nowEraId >= DApiReceiverData.masterFoodHouseLists[i].eraId &&
				DApiReceiverData.masterFoodHouseLists[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.masterFoodHouseLists[i].level)
			{
				if (i == 0 && DApiReceiverData.playerData.playerViewManege.factory[2] < 1)
				{
					return true;
				}
				else if(i == 1 && DApiReceiverData.playerData.playerViewManege.factory[3] < 1)
				{
					return true;
				}
				else if (i == 2 && DApiReceiverData.playerData.playerViewManege.factory[4] < 1)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Entries 0 and 1 map to factory slots 5 and 6.
	/// </summary>
	static private bool CheckCoinPotNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.masterCoinPotLists.Length; i++)
		{
			if (DApiReceiverData.playerData.nowEraId >= DApiReceiverData.masterCoinPotLists[i].eraId &&
				DApiReceiverData.masterCoinPotLists[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.masterCoinPotLists[i].level)
			{
				if (i == 0 && DApiReceiverData.playerData.playerViewManege.factory[5] < 1)
				{
					return true;
				}
				else if (i == 1 && DApiReceiverData.playerData.playerViewManege.factory[6] < 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only entry 0 counts, against slot 7, and only in the exact current era.
	/// </summary>
	static private bool CheckJewelMineNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.masterJewelMineLists.Length; i++)
		{
			if (DApiReceiverData.playerData.nowEraId == DApiReceiverData.masterJewelMineLists[i].eraId &&
				DApiReceiverData.masterJewelMineLists[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.masterJewelMineLists[i].level)
			{
				if (i == 0 && DApiReceiverData.playerData.playerViewManege.factory[7] < 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only entry 0 counts, against factory slot 0.
	/// </summary>
	static private bool CheckLabNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.masterLabLists.Length; i++)
		{
			if (DApiReceiverData.playerData.nowEraId >= DApiReceiverData.masterLabLists[i].eraId &&
				DApiReceiverData.masterLabLists[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.masterLabLists[i].level)
			{
				if (i == 0 && DApiReceiverData.playerData.playerViewManege.factory[0] < 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only entry 0 counts, against factory slot 1.
	/// </summary>
	static private bool CheckExploreCampNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.masterExploreCampLists.Length; i++)
		{
			if (DApiReceiverData.playerData.nowEraId >= DApiReceiverData.masterExploreCampLists[i].eraId &&
				DApiReceiverData.masterExploreCampLists[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.masterExploreCampLists[i].level)
			{
				if (i == 0 && DApiReceiverData.playerData.playerViewManege.factory[1] < 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// storages[i] is read in step with masterStorages[i].
	/// </summary>
	static private bool CheckStorageNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.masterStorages.Length; i++)
		{
			if (DApiReceiverData.playerData.nowEraId >= DApiReceiverData.masterStorages[i].eraId &&
				DApiReceiverData.masterStorages[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.masterStorages[i].level)
			{
				if (DApiReceiverData.playerData.playerViewManege.storages[i].referCount < 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// summoneres[i] is read in step with masterSummonerObjectLists[i].
	/// </summary>
	static private bool CheckSummonerNewIcon()
	{
		for (int i = 0; i < DApiReceiverData.masterSummonerObjectLists.Length; i++)
		{
			if (DApiReceiverData.playerData.nowEraId != DApiReceiverData.masterSummonerObjectLists[i].eraId &&
				DApiReceiverData.masterSummonerObjectLists[i].sellFlag == 1 &&
				CalcPlayerLv.CalcLv() >= DApiReceiverData.masterSummonerObjectLists[i].level)
			{
				if (DApiReceiverData.playerData.playerViewManege.summoneres[i].referCount < 1)
				{
					return true;
				}
			}
		}
		return false;
	}
}
