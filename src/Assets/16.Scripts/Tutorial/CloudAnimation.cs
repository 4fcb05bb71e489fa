/*
 * Moves four objects between a closed state, where all sit at their parent's origin, and an open
 * state at the local positions they had when Start ran. Start stores those positions and itself in
 * a static instance, so Open and Close drive the most recent instance and must not run before
 * Start. Both coroutines move each object with MoveTowards at a speed chosen so it covers its
 * whole distance in the configured time, and they loop until all four arrive. Open begins with
 * ActionManager.Start and turns uiCollider off at the end; Close turns it on and ends with
 * ActionManager.Finish.
 */
using UnityEngine;
using System.Collections;

public class CloudAnimation : MonoBehaviour {

	public GameObject go1;
	public GameObject go2;
	public GameObject go11;
	public GameObject go22;

    /// <summary>
    /// Travel times in seconds: the 1 values are for go1 and go2, the 2 values for go11 and go22.
    /// fDelay_open2 holds go11 and go22 still at the start of Open.
    /// </summary>
    public float fTime_open1;
    public float fTime_close1;
    public float fTime_open2;
    public float fTime_close2;
    public float fDelay_open2;
    public BoxCollider uiCollider;
    public Camera CloudCamera;

    /// <summary>
    /// Open positions, captured in Start.
    /// </summary>
    private Vector3 pos1;
    private Vector3 pos2;
    private Vector3 pos11;
    private Vector3 pos22;

    private static CloudAnimation instance;

    void Start()
    {
        instance = this;
        instance.pos1 = go1.transform.localPosition;
        instance.pos2 = go2.transform.localPosition;
        instance.pos11 = go11.transform.localPosition;
        instance.pos22 = go22.transform.localPosition;
        instance.uiCollider.enabled = false;

        TipsGUI.SetRenderingRect(CloudCamera);
    }

    public static IEnumerator Open()
    {
        ActionManager.Start();
        // Every object is snapped to the origin first, so Open always starts from the closed
        // state.
        SetPosition(false);
        // Speed is distance over time: a stored position 5 units from the origin with fTime_open1
        // 0.5 gives 10 units per second, about 0.17 units a frame at 60 frames per second, so the
        // object arrives in about 30 frames.
        float speed1 = instance.pos1.magnitude / instance.fTime_open1;
        float speed2 = instance.pos2.magnitude / instance.fTime_open1;
        float speed11 = instance.pos11.magnitude / instance.fTime_open2;
        float speed22 = instance.pos22.magnitude / instance.fTime_open2;
        float delayTime = 0;

        while (instance.go1.transform.localPosition != instance.pos1 ||
                instance.go2.transform.localPosition != instance.pos2 ||
                instance.go11.transform.localPosition != instance.pos11 ||
                instance.go22.transform.localPosition != instance.pos22)
        {
            instance.go1.transform.localPosition = Vector3.MoveTowards(instance.go1.transform.localPosition, instance.pos1, speed1 * Time.deltaTime);
            instance.go2.transform.localPosition = Vector3.MoveTowards(instance.go2.transform.localPosition, instance.pos2, speed2 * Time.deltaTime);
            // go11 and go22 wait until fDelay_open2 seconds of loop time have passed; the loop
            // runs on after go1 and go2 arrive, since it exits only when all four match.
            if (delayTime >= instance.fDelay_open2)
            {
                instance.go11.transform.localPosition = Vector3.MoveTowards(instance.go11.transform.localPosition, instance.pos11, speed11 * Time.deltaTime);
                instance.go22.transform.localPosition = Vector3.MoveTowards(instance.go22.transform.localPosition, instance.pos22, speed22 * Time.deltaTime);
            }

            delayTime += Time.deltaTime;

            // Yields one frame per step; MoveTowards returns the target exactly once it is within
            // reach, so the exact comparisons end the loop.
            yield return 0;
        }
        instance.uiCollider.enabled = false;
    }


    public static IEnumerator Close()
    {
        // uiCollider stays on through the whole close. The objects are snapped to their open
        // positions and then all four move to the origin together, with no delay.
        instance.uiCollider.enabled = true;
        SetPosition(true);
        float speed1 = instance.pos1.magnitude / instance.fTime_close1;
        float speed2 = instance.pos2.magnitude / instance.fTime_close1;
        float speed11 = instance.pos11.magnitude / instance.fTime_close2;
        float speed22 = instance.pos22.magnitude / instance.fTime_close2;

        while (instance.go1.transform.localPosition != Vector3.zero ||
                instance.go2.transform.localPosition != Vector3.zero ||
                instance.go11.transform.localPosition != Vector3.zero ||
                instance.go22.transform.localPosition != Vector3.zero)
        {
            instance.go1.transform.localPosition = Vector3.MoveTowards(instance.go1.transform.localPosition, Vector3.zero, speed1 * Time.deltaTime);
            instance.go2.transform.localPosition = Vector3.MoveTowards(instance.go2.transform.localPosition, Vector3.zero, speed2 * Time.deltaTime);
            instance.go11.transform.localPosition = Vector3.MoveTowards(instance.go11.transform.localPosition, Vector3.zero, speed11 * Time.deltaTime);
            instance.go22.transform.localPosition = Vector3.MoveTowards(instance.go22.transform.localPosition, Vector3.zero, speed22 * Time.deltaTime);

            yield return 0;
        }

        ActionManager.Finish();
    }

    /// <summary>
    /// true places every object at its stored position and false at the origin; each coroutine
    /// passes the state it starts from.
    /// </summary>
    static void SetPosition(bool open)
    {
        if(open){
	        instance.go2.transform.localPosition = instance.pos2;
        	instance.go1.transform.localPosition = instance.pos1;
        	instance.go11.transform.localPosition = instance.pos11;
        	instance.go22.transform.localPosition = instance.pos22;
        }
        else
        {
        	instance.go22.transform.localPosition = instance.go11.transform.localPosition = instance.go2.transform.localPosition 
        	= instance.go1.transform.localPosition = Vector3.zero;
        }
    }
}
