/*
 * Gift button that takes taps only while its collider is enabled, with ChangeColor given the
 * inverted flag.
 */
using UnityEngine;

public class FreeGiftButton : ButtonBase
{
	// Use this for initialization
	void Start ()
    {
        
	}

    public void Initalize(bool push)
    {
        ColorRegister();

        SetButton(push);
    }

    public void SetButton(bool push)
    {
        this.collider.enabled = push;
        ChangeColor(!push);
    }
}
