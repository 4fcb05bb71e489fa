// Stand-in for Unity 4's engine: placeholders for prefabs and scene objects the project does not hold
// (components asked for are added, serialized object fields are filled with placeholder children).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholder
	{
		static readonly Assembly engine = typeof(GameObject).Assembly;
		const int ArrayLength = 3;
		static readonly List<Component> filling = new List<Component>();

		/// <summary>GetComponent on a placeholder: a concrete type from the engine assembly (engine, NGUI...) is added;
		/// a game script too while the object carries no game script yet (the subclass the object is named after, if any).</summary>
		internal static Component Provide(GameObject go, Type type)
		{
			if (go.destroyed || !go.isPlaceholder || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)
				|| type == typeof(Transform) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
			if (type.Assembly != engine)
			{
				if (!typeof(MonoBehaviour).IsAssignableFrom(type)) return null;
				foreach (Component c in go.components) if (c.GetType().Assembly != engine) return null;
				// a prefab is named after its script: "ShopMenu" asked for its ShopPage carries a ShopMenu
				Type named = type.Assembly.GetType(go.name.Replace("(Clone)", ""));
				if (named != null && !named.IsAbstract && type.IsAssignableFrom(named)) type = named;
			}
			return go.AddComponent(type);
		}

		/// <summary>A component added to a placeholder: its null GameObject/Component fields (public or [SerializeField],
		/// declared in the game script and its bases) get placeholder children named after the field; a null array of them gets 3, the empty elements of a sized one are filled.</summary>
		internal static void FillFields(Component c)
		{
			// a game script added beside another is the game's own AddComponent at run time (EggsButton on a menu button), not the prefab's
			foreach (Component o in c.gameObject.components) if (o != c && o.GetType().Assembly != engine && c.GetType().Assembly != engine) return;
			filling.Add(c);
			try
			{
				for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
						Type ft = f.FieldType;
						object v = f.GetValue(c);
						if (v == null && Fillable(ft)) f.SetValue(c, Make(c.gameObject, f.Name, ft));
						else if (ft.IsArray && ft.GetArrayRank() == 1 && Fillable(ft.GetElementType()))
						{
							// an array the script sizes itself (new GameObject[2]) keeps its length: the prefab filled its elements
							Array a = (Array)v ?? Array.CreateInstance(ft.GetElementType(), ArrayLength);
							for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(Make(c.gameObject, f.Name + i, ft.GetElementType()), i);
							f.SetValue(c, a);
						}
					}
			}
			finally { filling.Remove(c); }
		}

		static bool Fillable(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		static object Make(GameObject owner, string name, Type type)
		{
			// a script type already being filled up the chain: the prefab's reference back to it
			if (type.Assembly != engine)
				for (int i = filling.Count - 1; i >= 0; i--) if (type.IsInstanceOfType(filling[i])) return filling[i];
			GameObject child = owner.transform.FindPath(name, true).gameObject;
			if (type == typeof(GameObject)) return child;
			return child.GetComponent(type);
		}
	}
}
