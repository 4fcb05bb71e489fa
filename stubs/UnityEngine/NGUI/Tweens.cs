// Stand-in for NGUI 2.x tweens: UITweener, TweenPosition, TweenScale. A tween runs over game time in Update
// while enabled; at its end it disables itself and sends callWhenFinished to eventReceiver (with itself as argument).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;
	float mDirection = 1f;

	void Update()
	{
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		bool finished = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
		if (finished) mFactor = mDirection > 0f ? 1f : 0f;
		OnUpdate(mFactor);
		if (finished)
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Plays from the current point towards the end (forward) or the start (backward).</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction.</summary>
	public void Reset()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

/// <summary>The game only switches it on and off; its scales live in prefabs that are not held, so it changes nothing.</summary>
public class TweenScale : UITweener
{
	protected override void OnUpdate(float factor) { }
}
