/*
 * Tutorial overlay on the collection detail screen, shown for only two tutorial events; for any
 * other event the object destroys itself in Awake. It sets the event's text and keeps the OK
 * button disabled while an action runs. It then plays the arrow animation, re-enables the button
 * and shows the OK arrow. Any button press removes two overlay objects and shows the close arrow,
 * and only in the NO5 event does it advance the tutorial count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectionDetailTutorialController : MonoBehaviour {

    private const string NO1_TUTORIAL_WORD = "\"FINDING GUIDE\" give you a hint to find dinosaurs."
                                             + "Let's go to shop to collect \"COELOPHYSIS\" !";

    private const string NO5_TUTORIAL_WORD = "Next dinosaur is Thecodontosaurus!"
                                             + "You can get him at shop,too.As we proceed,hint become more challenging!";
    

    public Animation arrowAnimation;
    public GameObject closeArrow;
    public GameObject okArrow;
    public GameObject monica;

    public UILabel word;
    
    public ButtonBase okButton;
    
	void Awake () {
        switch (TutorialController.GetCurrentTutorialEvent())
        {
            case TutorialController.TUTORIAL_EVENT.NO1_EVENT_POPUP_COLLECTION_DETAIL:
                word.text = NO1_TUTORIAL_WORD;
                StartCoroutine(ArrowAnimation());
                break;

            case TutorialController.TUTORIAL_EVENT.NO5_EVENT_DINOSAUR_COLLECTION:
                word.text = NO5_TUTORIAL_WORD;
                StartCoroutine(ArrowAnimation());
                break;

            default:
                Destroy(gameObject);
                break;
        }
	}

    IEnumerator ArrowAnimation()
    {
        okButton.ColorRegister();
        closeArrow.SetActive(false);
        okArrow.SetActive(false);

        // The button is greyed and its collider disabled inside this loop, after the first yield,
        // so this happens only when an action is running at the time the coroutine starts.
        while (ActionManager.action)
        {
            yield return 0;
            okButton.ChangeColor(true);
            okButton.collider.enabled = false;
        }

        arrowAnimation.Play();

        // Waits until the arrow animation ends before removing its object and re-enabling the OK
        // button.
        while (arrowAnimation.isPlaying)
            yield return 0;

        Destroy(arrowAnimation.gameObject);
        okButton.ChangeColor(false);
        okButton.collider.enabled = true;
        okArrow.SetActive(true);
    }

    void ButtonMessageReceiver(string buttonName)
    {
        Destroy(monica);
        Destroy(okArrow);
        closeArrow.SetActive(true);

        if (TutorialController.GetCurrentTutorialEvent() == TutorialController.TUTORIAL_EVENT.NO5_EVENT_DINOSAUR_COLLECTION) {
            ++TutorialController.tutorialCount;
        }
    }

}
