// Stand-in for NGUI 2.x layout helpers: UIGrid (lays out its children), UIAnchor, UICamera and NGUIMath.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Cells per row; 0 = one row.</summary>
	public int maxPerLine;
	/// <summary>Set to lay the children out at the next Update.</summary>
	public bool repositionNow;

	bool mStarted;

	void Start() { mStarted = true; Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	/// <summary>Puts the active children, sorted by name, in rows of maxPerLine cells (x right, y down), keeping their z.</summary>
	public void Reposition()
	{
		if (!mStarted) { repositionNow = true; return; }
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform) if (t.gameObject.active) list.Add(t);
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { Center }

	public Camera uiCamera;
	public Side side = Side.Center;
	public float depthOffset;
}

public class UICamera : MonoBehaviour { }

public static class NGUIMath
{
	/// <summary>Bounds of every widget under root (root included), in root's local space. Zero when there is none.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
		{
			Vector2 size = w.relativeSize;
			float x0 = w.pivot == UIWidget.Pivot.TopLeft ? 0f : -0.5f;
			float y0 = w.pivot == UIWidget.Pivot.Center ? -0.5f : -1f;
			foreach (Vector3 corner in new[] { new Vector3(x0 * size.x, y0 * size.y, 0f), new Vector3((x0 + 1f) * size.x, (y0 + 1f) * size.y, 0f) })
			{
				Vector3 p = corner;
				for (Transform t = w.transform; t != null && t != root; t = t.parent)
					p = new Vector3(p.x * t.localScale.x, p.y * t.localScale.y, p.z * t.localScale.z) + t.localPosition;
				if (!any) { min = p; max = p; any = true; }
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}
		return new Bounds((min + max) / 2f, max - min);
	}
}
