/*
 * Forwards a click to _root as ButtonMessageReceiver with this object's name, and darkens the
 * button while it is pressed. Start records the original colour of each child label, sprite and
 * sliced sprite. ChangeColor multiplies each by pushColor when pressed and by white when released,
 * which restores the recorded colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChoiceButton : MonoBehaviour {
	// ボタン押下時の変化色
	private static Vector4 pushColor = new Vector4(0.4f, 0.4f, 0.4f, 1.0f);
	
	private static Vector4 normalColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

	[SerializeField]
	protected GameObject _root;

	private List<Color> labelColor = new List<Color>();
	private List<Color> spriteColor = new List<Color>();
	private List<Color> slicedColor = new List<Color>();

	void Start() {
		Init();
	}

	void Init() {
		UILabel[] labels = this.GetComponentsInChildren<UILabel>();
		UISprite[] sprites = this.GetComponentsInChildren<UISprite>();
		UISlicedSprite[] slices = this.GetComponentsInChildren<UISlicedSprite>();

		if (labels.Length > 0) {
			foreach (UILabel l in labels) {
				labelColor.Add(l.color);
			}
		}

		if (sprites.Length > 0) {
			foreach (UISprite sp in sprites) {
				spriteColor.Add(sp.color);
			}
		}

		if (slices.Length > 0) {
			foreach (UISlicedSprite ss in slices) {
				slicedColor.Add(ss.color);
			}
		}
	}

	void OnClick() {
		_root.SendMessage("ButtonMessageReceiver", name);
	}

	void OnPress(bool isDown) {	
		//(色)
		ChangeColor(isDown);
	}

	void ChangeColor(bool isDown) {
		UILabel[] labels = this.GetComponentsInChildren<UILabel>();
		UISprite[] sprites = this.GetComponentsInChildren<UISprite>();
		UISlicedSprite[] slices = this.GetComponentsInChildren<UISlicedSprite>();

		int i = 0;

		foreach (UILabel l in labels) {
			if (isDown) {
				// Colours are matched by position, so the children must be the same, and in the
				// same order, as when Init ran. Pressing scales RGB to 40% and keeps alpha
				// unchanged.
				l.color = labelColor[i] * pushColor;
			} else {
				l.color = labelColor[i] * normalColor;
			}

			i++;
		}

		i = 0;

		foreach (UISprite sp in sprites) {
			if (isDown) {
				sp.color = spriteColor[i] * pushColor;
			} else {
				sp.color = spriteColor[i] * normalColor;
			}

			i++;
		}

		i = 0;

		foreach (UISlicedSprite ss in slices) {
			if (isDown) {
				ss.color = slicedColor[i] * pushColor;
			} else {
				ss.color = slicedColor[i] * normalColor;
			}

			i++;
		}
	}
}
