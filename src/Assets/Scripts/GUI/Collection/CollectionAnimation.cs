/*
 * Hides the new-marker object and the level label on start; its other methods set the first
 * dinosaur's collection level and view flag in player data, refresh the parent screen's count,
 * show both widgets and return control to the parent GUI.
 */
using UnityEngine;
using DinosaurLib;

public class CollectionAnimation : MonoBehaviour
{
	public CollectionGUI root;
	public GameObject newIcon;
	public UILabel level;
	
	// Use this for initialization
	void Start ()
	{
		newIcon.SetActive(false);
		level.enabled = false;
	}
	
	void FinishAnimation()
	{
		newIcon.SetActive(true);
		level.enabled = true;
		level.text = string.Format("Lv.{0:d2}", Collection.DINOSAUR_COLLECTION_LEVEL_1);
		DApiReceiverData.playerData.dinosaurCollectionViewManages[0] = 1;
		root.FinishAnimation();
	}
	
	void DinosaurInCollection()
	{
		DApiReceiverData.playerData.dinosaurCollections[0] = Collection.DINOSAUR_COLLECTION_LEVEL_1;
		root.CalcCollectPercent();
	}
	
	void StartAnimationSound()
	{
		SoundManager.PlaySE(SoundManager.SE_TYPE.NEW_COLLECTION, false, 1f);
	}
}
