/*
 * Fades and tints a slot item's whole parent group. Start caches every UIWidget under the parent
 * and its original color, so it must run before any color method. Each tint then scales those
 * cached colors. ResetFadeIn drives fAlpha itself, while the animation coroutines copy fAlpha into
 * the widgets each frame for as long as the attached Animation plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlotItem : MonoBehaviour
{
	public UISprite goBack;
	public float	fAlpha			= 0.0f;

	/// <summary>
	/// Original colors, index-matched to itemWidgets; tints multiply these, so repeated dimming
	/// does not stack.
	/// </summary>
	private List<Color>	imageColors;
	private UIWidget[]	itemWidgets;

	public Vector3	initPos;

	void Start()
	{
		imageColors = new List<Color>();
		itemWidgets = gameObject.transform.parent.GetComponentsInChildren<UIWidget>();

		if (itemWidgets.Length != 0)
		{
			foreach (UIWidget uiItem in itemWidgets)
			{
				imageColors.Add(uiItem.color);
			}
		}

		initPos = gameObject.transform.parent.localPosition;
	}

	public IEnumerator ResetFadeIn(float fadeInTime)
	{
		gameObject.transform.parent.gameObject.SetActive(true);
		gameObject.transform.parent.localPosition = initPos;
		gameObject.transform.parent.localScale = Vector3.one;
		ChangeColor(true);

		fAlpha = 0.0f;
		// Rate per second that covers 0 to 1 in fadeInTime seconds; e.g. 0.5 gives 2 per second.
		float delta = 1.0f / fadeInTime;

		// MoveTowards lands exactly on 1.0, so the equality test ends the loop.
		while (fAlpha != 1.0f)
		{
			fAlpha = Mathf.MoveTowards(fAlpha, 1.0f, delta * Time.deltaTime);
			
			ChangeAlpha(fAlpha);
			
			yield return 0;
		}

		if (transform.parent.collider)
		{
			transform.parent.collider.enabled = true;
		}
	}

	public void ChangeColor(bool active)
	{
		int i = 0;
		foreach (UIWidget uiItem in itemWidgets)
		{
			if (active)
			{
				uiItem.color = imageColors[i++] * Vector4.one;
			}
			else
			{
				uiItem.color = imageColors[i++] * new Vector4(0.4f, 0.4f, 0.4f, 1.0f);
			}
		}
	}

	public void ChangeAlpha(float alpha)
	{
		int i = 0;
		foreach (UIWidget uiItem in itemWidgets)
		{
			Color imageColor = uiItem.color;
			// Current rgb stays a factor and alpha is replaced; e.g. a white widget dimmed to 0.4,
			// with alpha 0.5, gives (0.4, 0.4, 0.4, 0.5).
			uiItem.color = imageColors[i++] * new Vector4(imageColor.r, imageColor.g, imageColor.b, alpha);
		}
	}

	private void ChangeColor(float rgb)
	{
		int i = 0;
		foreach (UIWidget uiItem in itemWidgets)
		{
			uiItem.color = imageColors[i++] * new Vector4(rgb, rgb, rgb, 1.0f);
		}
	}

	public IEnumerator AlphaAnimationAll(float animSpeed = 1.0f)
	{
		// The argument acts as a duration factor: 0.1 plays every clip ten times faster.
		animSpeed = 1.0f / animSpeed;

		foreach (AnimationState state in animation)
		{
			state.speed = animSpeed;
		}

		animation.Play();

		while (animation.isPlaying)
		{
			ChangeAlpha(fAlpha);

			yield return 0;
		}
	}

	public IEnumerator FlashAnimation(float animSpeed = 1.0f)
	{
		animSpeed = 1.0f / animSpeed;
		
		foreach (AnimationState state in animation)
		{
			state.speed = animSpeed;
		}
		
		animation.Play();
		
		while (animation.isPlaying)
		{
			// Maps fAlpha 0..1 onto brightness 0.4..1.0, from the dimmed tint to the full color.
			ChangeColor(0.4f + 0.6f * fAlpha);
			
			yield return 0;
		}
	}
	
	public IEnumerator AlphaAnimationBack(float animSpeed = 1.0f)
	{
		animSpeed = 1.0f / animSpeed;
		
		foreach (AnimationState state in animation)
		{
			state.speed = animSpeed;
		}
		
		animation.Play();

		// Only goBack's alpha follows fAlpha; its rgb is read once here.
		Color color = goBack.color;
		while (animation.isPlaying)
		{
			color.a = fAlpha;
			goBack.color = color;
			
			yield return 0;
		}
	}
}
