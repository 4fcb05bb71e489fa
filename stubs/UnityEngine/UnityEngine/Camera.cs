// Stand-in for Unity 4's Camera, Screen and Physics: an orthographic camera, the screen size from settings, and rays cast against the active BoxColliders.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width => Setting("SCREEN_WIDTH", 960);
		public static int height => Setting("SCREEN_HEIGHT", 640);
		static int Setting(string name, int value) => int.TryParse(Environment.GetEnvironmentVariable(name), out int v) ? v : value;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		/// <summary>the part of the screen drawn into, 0..1</summary>
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>the first enabled camera tagged MainCamera, else the first enabled camera</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in EngineHost.AllGameObjects)
				{
					if (!go.activeInHierarchy) continue;
					foreach (Camera c in go.transform.GetComponents<Camera>())
					{
						if (!c.enabled) continue;
						if (c.tag == "MainCamera") return c;
						first ??= c;
					}
				}
				return first;
			}
		}
		/// <summary>Unity 3's name of main</summary>
		public static Camera mainCamera => main;

		Rect PixelRect(out float halfWidth)
		{
			Rect r = new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
			halfWidth = orthographicSize * r.width / r.height;
			return r;
		}

		/// <summary>screen pixels (z = distance in front of the camera) to the world</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = PixelRect(out float hw);
			Vector3 v = new Vector3(((position.x - r.x) / r.width * 2f - 1f) * hw, ((position.y - r.y) / r.height * 2f - 1f) * orthographicSize, position.z);
			return transform.position + transform.rotation * v;
		}

		/// <summary>the world to screen pixels (z = distance in front of the camera)</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect r = PixelRect(out float hw);
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(r.x + (v.x / hw + 1f) / 2f * r.width, r.y + (v.y / orthographicSize + 1f) / 2f * r.height, v.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		/// <summary>the nearest enabled BoxCollider of an active object that the ray enters within distance</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default;
			bool found = false;
			foreach (GameObject go in EngineHost.AllGameObjects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (BoxCollider c in go.transform.GetComponents<BoxCollider>())
				{
					if (!c.enabled || !Enter(ray, c, out float t) || t > distance) continue;
					distance = t;
					found = true;
					hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * t, distance = t };
				}
			}
			return found;
		}

		/// <summary>where the ray enters the box (in its own frame, slab by slab); false if it misses or starts inside</summary>
		static bool Enter(Ray ray, BoxCollider box, out float enter)
		{
			Transform t = box.transform;
			Quaternion q = t.rotation, qi = Quaternion.Inverse(q);
			Vector3 scale = t.lossyScale;
			Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
			Vector3 o = qi * (ray.origin - (t.position + q * Vector3.Scale(box.center, scale))), d = qi * ray.direction;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
			enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1E-9f)
				{
					if (Math.Abs(os[i]) > hs[i]) return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return enter <= exit && enter >= 0f;
		}
	}
}
