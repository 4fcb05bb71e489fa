// Stand-in for NGUI 2.x (Tasharen) widgets: UIWidget, UILabel, UISprite, UISlicedSprite, UITexture, UIAtlas, UIFont.
// Nothing is drawn: a widget keeps the state the game gives it (text, sprite name, colour, depth, pivot, atlas, font).
using System;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { Center, TopLeft, Top }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public Material material;

	/// <summary>Size in local units before the transform's scale (NGUI: 1x1 for sprites and textures).</summary>
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

	/// <summary>NGUI sizes the widget from its image; no images are held, so the size stays as it is.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline }

	public string text = "";
	public UIFont font;
	public Color effectColor = Color.black;
	public Effect effectStyle;

	/// <summary>Measured from the text: x = characters of the longest line, y = number of lines.</summary>
	public override Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(text)) return new Vector2(0f, 0f);
			string[] lines = text.Split('\n');
			int width = 0;
			foreach (string line in lines) width = Math.Max(width, line.TrimEnd('\r').Length);
			return new Vector2(width, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UITexture : UIWidget { }

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }
