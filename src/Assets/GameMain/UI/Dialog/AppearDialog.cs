/*
 * Celebration dialog on the main page. It plays a sound at once and starts its firework and
 * dinosaur animations only after ActionManager.action clears. On close it moves the tutorial count
 * from 1 to 2 and reloads dinosaur 1's resources.
 */
using UnityEngine;
using System.Collections;

public class AppearDialog : Dialog {
	
	public SsSprite dinosaur;
	public SsSprite firework;
	
	public void Initialize() {
		SetAnchorCamera(Page_Kind.MAIN);
		StartCoroutine(StartAnimation());
		SoundManager.PlaySE(SoundManager.SE_TYPE.GOAL_COMPLETE,false,1);
	}
	
	private IEnumerator StartAnimation() {
		while (ActionManager.action) {
			yield return 0;
		}
		firework.Play();
		dinosaur.Play();
	}
	
	private void CloseDialog() {
        if(TutorialController.tutorialCount == 1)
            ++ TutorialController.tutorialCount;
		ResourcesSetting.RemoveDinosaurResources(1);
		ResourcesSetting.SetDinosaurResources(1, false);
		base.CloseDialog();
	}
}
