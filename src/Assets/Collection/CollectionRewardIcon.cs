/*
 * Shows one dinosaur in a collection reward slot. The sprite comes from the id and a generation
 * derived from the level. Level 0 turns it into a black silhouette with a question label, and
 * level 10 adds a badge.
 */
using UnityEngine;

public class CollectionRewardIcon : MonoBehaviour {

    public UISprite dinosaurIcon;

    public UISprite lv10Icon;

    public UILabel quesitonLabel;

    public void Initalize(int id,int lv){
	
		SetDinosaurIcon(id,lv);
		
    }
	
	void SetDinosaurIcon(int id,int lv){

		// Hides the whole icon when id is 0 or negative, but the sprite, badge and colour are
		// still assigned below.
		gameObject.SetActive(id > 0);
		
		dinosaurIcon.spriteName = Dinosaur.DinosaurIconName(id, Dinosaur.CalcGeneration(lv));
        dinosaurIcon.MakePixelPerfect();
        lv10Icon.enabled = (lv == 10);

        if (lv == 0)
        {
            SetDinosaurColor(false);
            quesitonLabel.enabled = true;
        }
        else
        {
            SetDinosaurColor(true);
            quesitonLabel.enabled = false;
        }
		
	}

    private void SetDinosaurColor(bool possession)
    {
        if (possession)
        {
            dinosaurIcon.color = Color.white;
        }
        else
        {
            dinosaurIcon.color = Color.black;
        }

    }

}
