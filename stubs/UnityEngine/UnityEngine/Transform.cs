// Stand-in for Unity 4's engine: UnityEngine.Transform (parent/children, local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>Setting it keeps the world position, rotation and scale, as Unity does.</summary>
		public Transform parent
		{
			get { return parentRaw; }
			set
			{
				if (ReferenceEquals(value, parentRaw)) return;
				for (Transform t = value; t != null; t = t.parentRaw) if (t == this) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				bool was = go.activeInHierarchy;
				SetParentRaw(value);
				position = p; rotation = r;
				localScale = value == null ? s : Div(s, value.lossyScale);
				if (was != go.activeInHierarchy) go.RefreshTree();
			}
		}
		internal void SetParentRaw(Transform value)
		{
			if (parentRaw != null) parentRaw.children.Remove(this);
			parentRaw = value;
			if (value != null) value.children.Add(this);
		}

		public Vector3 position
		{
			get { return parentRaw == null ? localPosition : parentRaw.ToWorld(localPosition); }
			set { localPosition = parentRaw == null ? value : parentRaw.FromWorld(value); }
		}
		public Quaternion rotation
		{
			get { return parentRaw == null ? localRotation : parentRaw.rotation * localRotation; }
			set { localRotation = parentRaw == null ? value : Inverse(parentRaw.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentRaw == null ? localScale : Mul(parentRaw.lossyScale, localScale); } }

		Vector3 ToWorld(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Mul(localScale, p);
			return parentRaw == null ? v : parentRaw.ToWorld(v);
		}
		Vector3 FromWorld(Vector3 w)
		{
			Vector3 v = parentRaw == null ? w : parentRaw.FromWorld(w);
			return Div(Inverse(localRotation) * (v - localPosition), localScale);
		}
		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z)); }
		static float D(float a, float b) { return b == 0 ? 0 : a / b; }
		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		/// <summary>Moves along its own axes.</summary>
		public void Translate(Vector3 translation) { position = position + rotation * translation; }

		public Transform root { get { Transform t = this; while (t.parentRaw != null) t = t.parentRaw; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>Child by name or path "a/b/c"; under a placeholder a missing one is created.</summary>
		public Transform Find(string name) { return FindPath(name, go.isPlaceholder); }
		public Transform FindChild(string name) { return Find(name); }

		/// <summary>
		/// Here a missing part is created when create is set, whereas Unity's Transform.Find
		/// returns null for any missing child.
		/// </summary>
		internal Transform FindPath(string path, bool create)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
				if (next == null)
				{
					if (!create) return null;
					next = new GameObject(part, t).transform;
				}
				t = next;
			}
			return t;
		}
	}
}
