// Stand-in for Unity 4's engine: UnityEngine.Object (names, null semantics of destroyed objects, Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Gives engine objects Unity's null test, where a destroyed object equals null, and builds
	/// Instantiate copies by cloning the tree, then copying fields with references into the source
	/// redirected to the copies.
	/// </summary>
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && Dead(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroyed at the end of the current frame (EngineHost.Step).</summary>
		public static void Destroy(Object obj) { if (!Dead(obj)) EngineHost.pendingDestroy.Add(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj)
		{
			if (Dead(obj)) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Transform t) EngineHost.LogError("Can't destroy Transform component of '" + t.name + "'.");
			else if (obj is Component c) c.gameObject.DestroyComponent(c);
			else obj.destroyed = true;
		}
		/// <summary>No scene is ever loaded again, so every object already survives.</summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Clone(go, null);
			if (original is Component c)
			{
				var map = new Dictionary<Object, Object>();
				Clone(c.gameObject, map);
				return map[c];
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}

		/// <summary>Copies the tree, then every component's fields; references into the source tree point at the copies.</summary>
		static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			map = map ?? new Dictionary<Object, Object>();
			Transform st = src.transform;
			GameObject root = CloneTree(st, null, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = st.position;
			root.transform.localRotation = st.rotation;
			foreach (var pair in map)
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
			root.RefreshTree();
			return root;
		}

		static GameObject CloneTree(Transform st, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject s = st.gameObject;
			GameObject g = new GameObject(s.name, parent);
			g.tag = s.tag; g.layer = s.layer; g.ownPlaceholder = parent == null ? s.isPlaceholder : s.ownPlaceholder; g.activeSelfRaw = s.activeSelfRaw;
			Transform t = g.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[s] = g; map[st] = t;
			foreach (Component sc in s.components)
			{
				if (sc is Transform) continue;
				Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
				if (c is Behaviour b) b.enabledRaw = ((Behaviour)sc).enabledRaw;
				g.Attach(c);
				map[sc] = c;
			}
			foreach (Transform child in st.children.ToArray()) CloneTree(child, t, map);
			return g;
		}

		/// <summary>
		/// Every instance field is copied, private unserialized ones included, whereas Unity copies
		/// only serialized fields and leaves the rest at their defaults.
		/// </summary>
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type type = src.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		/// <summary>
		/// Values other than engine objects, arrays and List&lt;T&gt; stay shared by reference,
		/// whereas Unity's serializer makes fresh copies of serializable class fields.
		/// </summary>
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				if (a.Rank == 1) for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(CopyValue(e, map));
				return n;
			}
			return v;
		}
	}
}
