/*
 * Runs a roulette over three SlotItems. StartSlot walks a highlight round them, getting slower,
 * then settles on resultNum, flashes it and slides it to x = 0 while the other two fade out and
 * are hidden. Results 1 and 2 then show a splash, and receiver is told by SendMessage before the
 * BGM fades back in. Each step waits for the lit item's AlphaAnimationBack, so that coroutine's
 * speed argument sets the pace. resultNum must be 0, 1 or 2 to index the three slots.
 */
using UnityEngine;
using System.Collections;
using DinosaurLib;

public class SlotManager : MonoBehaviour
{
	/// <summary>
	/// The three arrays are index-matched: slot i, its scale tween and its light.
	/// </summary>
	public SlotItem[]	slotItem		= new SlotItem[3];
	public TweenScale[]	itemTwens		= new TweenScale[3];
	public UISprite[]	slotLights	= new UISprite[3];

	public IEnumerator ResetFadeIn()
	{
		StartCoroutine(slotItem[0].ResetFadeIn(1.0f));
		StartCoroutine(slotItem[1].ResetFadeIn(1.0f));
		// Only the last fade is awaited; all three share a duration, so they end together.
		yield return StartCoroutine(slotItem[2].ResetFadeIn(1.0f));
	}

	private void ChangeAllItemColor(bool active)
	{
		for (int i = 0; i < 3; ++i)
		{
			slotItem[i].ChangeColor(active);
		}
	}

	/// <summary>
	/// Lights itemNum and dims the other two; passing false inverts that.
	/// </summary>
	private void XORItemColor(int itemNum, bool active = true)
	{
		for (int i = 0; i < 3; ++i)
		{
			if (i == itemNum)
			{
				slotItem[i].ChangeColor(active);
			}
			else
			{
				slotItem[i].ChangeColor(!active);
			}
		}
	}

	public IEnumerator StartSlot(GameObject receiver, string methodName, int resultNum)
	{
		for (int i = 0; i < 3; ++i)
		{
			slotLights[i].spriteName = "icon_slot_smalllight";
			slotLights[i].MakePixelPerfect();
		}

		// Fifteen fast steps are five full cycles; the later rounds of three each restart at slot
		// 0 with slower speeds.
		for (int i = 0; i < 15; ++i)
		{
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_STOP1);

			XORItemColor(i % 3);

			yield return StartCoroutine(slotItem[i % 3].AlphaAnimationBack(0.1f));
		}

		for (int i = 0; i < 3; ++i)
		{
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_STOP1);

			XORItemColor(i % 3);

			yield return StartCoroutine(slotItem[i % 3].AlphaAnimationBack(0.2f));
		}
		
		for (int i = 0; i < 3; ++i)
		{
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_STOP1);

			XORItemColor(i % 3);

			yield return StartCoroutine(slotItem[i % 3].AlphaAnimationBack(0.4f));
		}
		
		for (int i = 0; i < 3; ++i)
		{
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_STOP1);

			XORItemColor(i % 3);

			yield return StartCoroutine(slotItem[i % 3].AlphaAnimationBack(0.8f));
		}

		for (int i = 0; i < 3; ++i)
		{
			slotLights[i].spriteName = "icon_slot_biglight";
			slotLights[i].MakePixelPerfect();
		}

		for (int i = 0; i < 3; ++i)
		{
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_STOP2);

			XORItemColor(i % 3);
			StartCoroutine(StartTween(i % 3, 1.2f));
			
			yield return StartCoroutine(slotItem[i % 3].AlphaAnimationBack(1.0f));
		}

		// Walks slots 0 to resultNum-1 so the highlight reaches the winner in order; e.g.
		// resultNum 2 lights 0, 1, then 2 below.
		for (int i = 0; i < resultNum; ++i)
		{
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_STOP2);

			XORItemColor(i % 3);
			StartCoroutine(StartTween(i % 3, 1.2f));

			yield return StartCoroutine(slotItem[i % 3].AlphaAnimationBack(1.2f));
		}

		XORItemColor(resultNum);
		StartCoroutine(StartTween(resultNum, 1.2f));
		// Not awaited; the 1.2 second wait below covers it.
		StartCoroutine(slotItem[resultNum].AlphaAnimationBack(1.2f));

		SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_STOP2);

		// エフェクトの位置を後ろに下げる
		Vector3	vecTemp = slotItem[resultNum].transform.parent.localPosition;
		vecTemp.z -= 50.0f;
		slotItem[resultNum].transform.parent.localPosition = vecTemp;

		yield return new WaitForSeconds(1.2f);

		switch (resultNum)
		{
		case 0:
			SoundManager.PlaySE(SoundManager.SE_TYPE.JACKPOT_30);
			break;
		case 1:
			SoundManager.PlaySE(SoundManager.SE_TYPE.GOAL_COMPLETE);
			break;
		case 2:
			SoundManager.PlaySE(SoundManager.SE_TYPE.LEVEL_UP);
			break;
		}

		for (int i = 0; i < 3; ++i)
		{
			yield return StartCoroutine(slotItem[resultNum].FlashAnimation(0.3f));
		}

		XORItemColor(resultNum);

		float	alpha	= 1.0f;

		// The winner slides to x = 0 at |initPos.x| per second, about one second from its home
		// position, while the others fade at 2 per second; the loop ends once both targets are
		// reached.
		while (slotItem[resultNum].transform.parent.localPosition.x != 0.0f || alpha != 0.0f)
		{
			Vector3	pos		= slotItem[resultNum].transform.parent.localPosition;
			pos.x			= Mathf.MoveTowards(pos.x, 0.0f, Mathf.Abs(slotItem[resultNum].initPos.x) * Time.deltaTime);
			slotItem[resultNum].transform.parent.localPosition	= pos;

			for (int i = 0; i < 3; ++i)
			{
				if (i != resultNum)
				{
					slotItem[i].ChangeAlpha(alpha);
				}
			}

			alpha		= Mathf.MoveTowards(alpha, 0.0f, 2.0f * Time.deltaTime);

			yield return 0;
		}

		// Hides the two losing groups, one per frame.
		for (int i = 0; i < 3; ++i)
		{
			if (i != resultNum)
			{
				slotItem[i].transform.parent.gameObject.SetActive(false);

				yield return 0;
			}
		}

		if (resultNum == 1)
		{
			yield return new WaitForSeconds(0.5f);
		}

		// スプラッシュ画像の表示
		GameObject stars	= null;

		switch (resultNum)
		{
		case 1:
			stars	= Instantiate(Resources.Load("Prefab/SplashStar1"), new Vector3(0, 0, 1.5f), Quaternion.identity) as GameObject;
			break;
		case 2:
			stars	= Instantiate(Resources.Load("Prefab/SplashStar2"), new Vector3(0, 0, 1.5f), Quaternion.identity) as GameObject;
			break;
		}

		// 演出発生をレシーバに伝える
		receiver.SendMessage(methodName);

		// The splash stays one second after the receiver is notified; result 0 has none, so stars
		// stays null.
		yield return new WaitForSeconds(1.0f);

		if (stars != null)
		{
			Destroy(stars);
		}

		StartCoroutine(SoundManager.FadeInBGM());
	}

	private IEnumerator StartTween(int itemNum, float duration)
	{
		// Enables the scale tween for duration seconds, then switches it off without resetting it.
		itemTwens[itemNum].enabled = true;
		yield return new WaitForSeconds(duration);
		itemTwens[itemNum].enabled = false;
	}
}
