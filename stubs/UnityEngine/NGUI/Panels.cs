// Stand-in for NGUI 2.x panels and scrolling: UIPanel (with the project's modified SetShader), UIDraggablePanel,
// UIDragPanelContents, SpringPanel and SpringPosition. Springs move the object over game time in Update.
// No NGUI event system runs (touches go to the map), so panels are not dragged by the host; they keep their state.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>Clipping area: x, y = centre offset, z, w = width, height.</summary>
	public Vector4 clipRange;

	Dictionary<UIWidget, Shader> mShaders = new Dictionary<UIWidget, Shader>();

	/// <summary>
	/// The project's own addition to NGUI, called with its Pair&lt;UIWidget, Shader&gt; (src/Editor/Pair.cs), a class this
	/// assembly cannot name: the pair's First (widget) and Second (shader) fields are read by reflection.
	/// The panel records the shader it draws that widget with (nothing is drawn here).
	/// </summary>
	public void SetShader(object pair)
	{
		Type t = pair.GetType();
		UIWidget widget = t.GetField("First").GetValue(pair) as UIWidget;
		Shader shader = t.GetField("Second").GetValue(pair) as Shader;
		if (widget != null) mShaders[widget] = shader;
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>Drag factor per axis (0 stops dragging along that axis).</summary>
	public Vector3 scale = Vector3.one;
	public Vector3 currentMomentum = Vector3.zero;

	/// <summary>Brings the contents back inside the clip area; the stand-in holds no content bounds, so nothing is moved.</summary>
	public bool RestrictWithinBounds(bool instant) { return false; }
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Spring.Step(before, target, strength);
		transform.localPosition = after;
		if (after == target) enabled = false;
	}
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Spring.Step(before, target, strength);
		transform.localPosition = after;
		Vector3 moved = after - before;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipRange = new Vector4(panel.clipRange.x - moved.x, panel.clipRange.y - moved.y, panel.clipRange.z, panel.clipRange.w);
		if (after == target) enabled = false;
	}
}

static class Spring
{
	/// <summary>One frame of NGUI's spring: the remaining distance shrinks by exp(-strength * dt); close enough snaps.</summary>
	public static Vector3 Step(Vector3 from, Vector3 to, float strength)
	{
		Vector3 next = from + (to - from) * (1f - (float)Math.Exp(-strength * Time.deltaTime));
		return (to - next).magnitude < 0.01f ? to : next;
	}
}
