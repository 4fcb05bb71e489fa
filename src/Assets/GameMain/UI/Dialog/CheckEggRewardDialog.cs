/*
 * Shows a reward dinosaur's animation on the main page. Initialize copies the animation from the
 * dinosaur's second-generation prefab into the sprite, plays a sound, and starts the animation
 * once no action is running. Closing reloads that dinosaur's resources.
 */
using UnityEngine;
using System.Collections;

public class CheckEggRewardDialog : Dialog {

    public SsSprite dinosaur;

    int dinosaurId;

    public void Initialize(int dinosaurId)
    {
        SetAnchorCamera(Page_Kind.MAIN);
        this.dinosaurId = dinosaurId;

        string path = Dinosaur.DinosaurPath(dinosaurId, Dinosaur.Generation.GENERATION_2ND);
        SsSprite parent = (Resources.Load(path) as GameObject).GetComponent<SsSprite>();
        dinosaur.Animation = parent.Animation;

        StartCoroutine(StartAnimation());
        SoundManager.PlaySE(SoundManager.SE_TYPE.GOAL_COMPLETE, false, 1);
    }

    private IEnumerator StartAnimation()
    {
        while (ActionManager.action)
        {
            yield return 0;
        }
        dinosaur.Play();
    }

    private void CloseDialog()
    {
        // Uses the id stored by Initialize, so Initialize must have run before the dialog closes.
        ResourcesSetting.RemoveDinosaurResources(dinosaurId);
        ResourcesSetting.SetDinosaurResources(dinosaurId, false);
        base.CloseDialog();
    }
}
