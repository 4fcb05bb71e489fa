/*
 * Shows or hides this object's UISprite by growing stage: hidden for none, fixed sprite names for
 * the first two stages, and the master food's prefabPath as the sprite for the third and finished
 * stages.
 */
using UnityEngine;
using DinosaurLib;

public class Crop : MonoBehaviour
{
	private void Awake()
	{
		this.crop = base.gameObject.GetComponent<UISprite>();
	}

	public void ChangeCrops(FoodHouse.GrowingStagte stage, int masterID = 1)
	{
		switch (stage)
		{
		case FoodHouse.GrowingStagte.STATE_NONE:
			this.crop.enabled = false;
			break;
		case FoodHouse.GrowingStagte.STATE_1ST:
			this.crop.enabled = true;
			this.crop.spriteName = "foods_00grownup0";
			break;
		case FoodHouse.GrowingStagte.STATE_2ND:
			this.crop.enabled = true;
			this.crop.spriteName = "foods_00grownup1";
			break;
		case FoodHouse.GrowingStagte.STATE_3RD:
		case FoodHouse.GrowingStagte.STATE_FINISHED:
			this.crop.enabled = true;
			// masterID is 1-based, so the default of 1 reads masterFoods[0].
			this.crop.spriteName = DApiReceiverData.masterFoods[masterID - 1].prefabPath;
			break;
		}
		// Runs for every stage, including the hidden one, so the sprite is resized to its new
		// image's native size.
		this.crop.MakePixelPerfect();
	}

	private const string CROP_NAME = "foods_00grownup";

	private UISprite crop;
}
