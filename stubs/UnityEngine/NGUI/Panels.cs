// Stand-in for NGUI 2.x panels and scrolling: UIPanel (with the project's modified SetShader), UIDraggablePanel,
// UIDragPanelContents and SpringPanel. The spring moves the panel over game time in Update.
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

	/// <summary>the panel's clip area moves the other way, so the contents slide under it</summary>
	void Update()
	{
		Vector3 moved = Move();
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipRange = new Vector4(panel.clipRange.x - moved.x, panel.clipRange.y - moved.y, panel.clipRange.z, panel.clipRange.w);
	}

	/// <summary>One frame of NGUI's spring: the remaining distance shrinks by exp(-strength * dt); close enough snaps
	/// and stops. Returns how far it moved.</summary>
	Vector3 Move()
	{
		Vector3 from = transform.localPosition;
		Vector3 next = from + (target - from) * (1f - (float)Math.Exp(-strength * Time.deltaTime));
		if ((target - next).magnitude < 0.01f) next = target;
		transform.localPosition = next;
		if (next == target) enabled = false;
		return next - from;
	}
}
