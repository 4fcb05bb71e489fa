/*
 * Drives a drop-down era selector. Initalize maps the released era count and the player's current
 * era onto the enum, puts the current era's label on the main button and the other two eras'
 * labels on the two tweened entries, then collapses them. EraListSlider either opens the list by
 * starting downward position tweens or collapses it again. FinishSlid must run after each slide
 * ends: it starts the second stage of the three-era animation and enables the entry colliders once
 * sliding is complete.
 */
using System;
using UnityEngine;

public class MainEraList : MonoBehaviour
{
	public enum Era
	{
		TRIASSIC = 1,
		JURASSIC,
		CRETACEOUS
	}

	/// <summary>
	/// The tween offsets below are -86 for one step and -172 for two.
	/// </summary>
	private const int SLID_DISTANCE = 86;

	[SerializeField]
	private GameObject _list;

	[SerializeField]
	private TweenPosition[] _era;

	[SerializeField]
	private MainEraList.Era ERA = MainEraList.Era.CRETACEOUS;

	private MainEraList.Era _nowEra = MainEraList.Era.TRIASSIC;

	/// <summary>
	/// Set while the three-era list is in its first slide stage, so the next FinishSlid starts the
	/// second stage instead of finishing.
	/// </summary>
	private bool _first;

	/// <summary>
	/// Becomes true only after the last slide finishes. A later EraListSlider call then collapses
	/// the list.
	/// </summary>
	private bool open = false;

	private bool init = false;

	private void Start()
	{
		if (!this.init)
		{
			this.Initalize();
		}
	}

	public void Initalize()
	{
		this.init = true;
		// Any releaseEra other than 1 or 2 is treated as all three eras released.
		if (MainGUI.releaseEra == 1)
		{
			this.ERA = MainEraList.Era.TRIASSIC;
		}
		else if (MainGUI.releaseEra == 2)
		{
			this.ERA = MainEraList.Era.JURASSIC;
		}
		else
		{
			this.ERA = MainEraList.Era.CRETACEOUS;
		}
		switch (CurrentPlayer.playerData.nowEraId)
		{
		case 1:
			this._nowEra = MainEraList.Era.TRIASSIC;
			break;
		case 2:
			this._nowEra = MainEraList.Era.JURASSIC;
			break;
		case 3:
			this._nowEra = MainEraList.Era.CRETACEOUS;
			break;
		// Unknown era ids fall back to Triassic.
		default:
			this._nowEra = MainEraList.Era.TRIASSIC;
			break;
		}
		// With only Triassic released there is nothing to pick, so the main button's collider is
		// turned off and the list cannot be opened.
		if (this.ERA == MainEraList.Era.TRIASSIC)
		{
			this._list.collider.enabled = false;
		}
		else
		{
			this._list.collider.enabled = true;
		}
		this.SetList();
		this.ResetPosition();
	}

	private void SetList()
	{
		// _era[0] always gets the earlier of the two remaining eras and _era[1] the later one. The
		// GameObject names are set to match.
		switch (this._nowEra)
		{
		case MainEraList.Era.TRIASSIC:
			this._list.GetComponentInChildren<UILabel>().text = Localization.instance.Get("Triassic").ToUpper();
			this._era[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("Jurassic").ToUpper();
			this._era[1].GetComponentInChildren<UILabel>().text = Localization.instance.Get("Cretaceous").ToUpper();
			this._era[0].name = "JURASSIC";
			this._era[1].name = "CRETACEOUS";
			return;
		case MainEraList.Era.JURASSIC:
			this._list.GetComponentInChildren<UILabel>().text = Localization.instance.Get("Jurassic").ToUpper();
			this._era[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("Triassic").ToUpper();
			this._era[1].GetComponentInChildren<UILabel>().text = Localization.instance.Get("Cretaceous").ToUpper();
			this._era[0].name = "TRIASSIC";
			this._era[1].name = "CRETACEOUS";
			return;
		case MainEraList.Era.CRETACEOUS:
			this._list.GetComponentInChildren<UILabel>().text = Localization.instance.Get("Cretaceous").ToUpper();
			this._era[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("Triassic").ToUpper();
			this._era[1].GetComponentInChildren<UILabel>().text = Localization.instance.Get("Jurassic").ToUpper();
			this._era[0].name = "TRIASSIC";
			this._era[1].name = "JURASSIC";
			return;
		default:
			return;
		}
	}

	private void EraListSlider()
	{
		if (!CurrentPlayer.IsPlayer())
		{
			return;
		}
		if (TutorialController.InTutorialNow() && TutorialController.GetCurrentTutorialEvent() == 18)
		{
			TutorialController.tutorialCount++;
			MainGUI.GetMainGUI().CheckTutorialID();
		}
		if (!this.open)
		{
			this.ResetPosition();
			// With three eras, both entries start at 0 and only _era[1] moves to -86. FinishSlid
			// then moves it to -172 while _era[0] follows it to -86.
			if (this.ERA == MainEraList.Era.CRETACEOUS)
			{
				this._era[0].gameObject.SetActive(true);
				this._first = true;
				this._era[1].gameObject.SetActive(true);
				this._era[1].from = new Vector3(0f, 0f, 0f);
				this._era[1].to = new Vector3(0f, -86f, 0f);
				this._era[1].enabled = true;
				this._era[1].Reset();
				return;
			}
			// With two eras, only _era[0] slides, to -86.
			if (this.ERA == MainEraList.Era.JURASSIC)
			{
				this._era[0].gameObject.SetActive(true);
				this._era[0].from = new Vector3(0f, 0f, 0f);
				this._era[0].to = new Vector3(0f, -86f, 0f);
				this._era[0].enabled = true;
				this._era[0].Reset();
				return;
			}
			DebugPlayMode.Log("No Action");
			return;
		}
		else
		{
			this.ResetPosition();
		}
	}

	private void FinishSlid()
	{
		if (this.ERA == MainEraList.Era.CRETACEOUS)
		{
			if (this._first)
			{
				this._era[1].from = new Vector3(0f, -86f, 0f);
				this._era[1].to = new Vector3(0f, -172f, 0f);
				this._era[1].enabled = true;
				this._era[1].Reset();
				this._era[0].from = new Vector3(0f, 0f, 0f);
				this._era[0].to = new Vector3(0f, -86f, 0f);
				this._era[0].enabled = true;
				this._era[0].Reset();
				this._first = false;
			}
			else
			{
				this._era[1].collider.enabled = true;
				this._era[0].collider.enabled = true;
				this.open = true;
			}
		}
		else
		{
			// With two eras there is a single slide, so the first finish opens the list.
			this.open = true;
			this._era[0].collider.enabled = true;
		}
	}

	/// <summary>
	/// Disabling the colliders keeps the entries from being clicked while collapsed or while a new
	/// slide starts.
	/// </summary>
	private void ResetPosition()
	{
		this._era[0].transform.localPosition = new Vector3(0f, 0f, 0f);
		this._era[0].collider.enabled = false;
		this._era[1].transform.localPosition = new Vector3(0f, 0f, 0f);
		this._era[1].collider.enabled = false;
		this.open = false;
	}
}
