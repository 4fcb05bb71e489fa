// Stand-in for Unity 4's engine: UnityEngine.GameObject (hierarchy node holding components, active state, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds one node of the scene tree: its components, an own active flag whose effective value
	/// also needs every parent active, and registration with EngineHost so the player loop reaches
	/// its scripts. Activation changes and destruction walk the tree to notify scripts before the
	/// node and its descendants are flagged destroyed and dropped from the live list.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform _transform;
		internal bool activeSelfRaw = true;
		internal bool ownPlaceholder;
		/// <summary>Loaded asset (prefab template): not in the scene, never updated.</summary>
		internal bool asset;
		bool dying;

		/// <summary>
		/// Any string is accepted here, whereas Unity throws for a tag that is not defined in its
		/// tag manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		internal GameObject(string name, Transform parent)
		{
			this.name = name;
			_transform = new Transform();
			Attach(_transform);
			if (parent != null) _transform.SetParentRaw(parent);
			EngineHost.objects.Add(this);
		}

		/// <summary>For the host: a scene object standing in for one whose prefab was not kept (see Placeholder.cs).</summary>
		public static GameObject CreatePlaceholder(string name) { return new GameObject(name) { ownPlaceholder = true }; }

		/// <summary>A placeholder, or a child of one.</summary>
		public bool isPlaceholder
		{
			get { return ownPlaceholder || (_transform.parent != null && _transform.parent.gameObject.isPlaceholder); }
			set { ownPlaceholder = value; }
		}

		public Transform transform { get { Check(); return _transform; } }
		public GameObject gameObject { get { return this; } }

		internal bool inScene { get { return !_transform.root.gameObject.asset; } }
		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy
		{
			get { return activeSelfRaw && (_transform.parent != null ? _transform.parent.gameObject.activeInHierarchy : !asset); }
		}
		/// <summary>Unity 3 API: reads activeInHierarchy, writes activeSelf.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			Check();
			if (activeSelfRaw == value) return;
			activeSelfRaw = value;
			RefreshTree();
		}

		void Check() { if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it."); }

		#region components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Check();
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (isPlaceholder) Placeholder.FillFields(c);
			if (c is MonoBehaviour mb && !c.destroyed) mb.Refresh();
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
		}

		internal Component FindOwn(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		internal Component GetComponent(Type type)
		{
			Check();
			// Where Unity returns null for a missing component, this stub passes the request on to
			// Placeholder.Provide.
			return FindOwn(type) ?? Placeholder.Provide(this, type);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			Check();
			Component found = FindInChildren(typeof(T), true);
			if (found != null || !isPlaceholder) return (T)found;
			// a placeholder whose children already carry game scripts (a shaped prefab) gains none when probed for another
			bool scriptBelow = typeof(T).Assembly != typeof(GameObject).Assembly && System.Linq.Enumerable.Any(GetComponentsInChildren<MonoBehaviour>(), m => m.GetType().Assembly != typeof(GameObject).Assembly);
			return scriptBelow ? null : (T)Placeholder.Provide(this, typeof(T));
		}
		Component FindInChildren(Type type, bool self)
		{
			if (!self && !activeSelfRaw) return null;
			Component c = FindOwn(type);
			if (c != null) return c;
			foreach (Transform t in _transform.children)
				if ((c = t.gameObject.FindInChildren(type, false)) != null) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			Check();
			var list = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			Check();
			var list = new List<T>();
			CollectInChildren(list, true);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list, bool self) where T : Component
		{
			if (!self && !activeSelfRaw) return;
			foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
			foreach (Transform t in _transform.children) t.gameObject.CollectInChildren(list, false);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		#endregion

		/// <summary>First active object in the scene with that name, or at that path from a root ("a/b/c").</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in EngineHost.objects.ToArray())
					if (go.inScene && go._transform.parent == null && go.name == parts[0] && !go.destroyed)
					{
						Transform t = parts.Length > 1 ? go._transform.FindPath(parts[1], false) : go._transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in EngineHost.objects)
				if (go.name == name && !go.destroyed && go.inScene && go.activeInHierarchy) return go;
			return null;
		}

		#region messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options, false); }
		public void BroadcastMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, true); }
		#endregion

		#region lifecycle
		/// <summary>Sends Awake/OnEnable/OnDisable to the tree as its active state now says.</summary>
		internal void RefreshTree()
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) mb.Refresh();
			foreach (Transform t in _transform.children.ToArray()) t.gameObject.RefreshTree();
		}

		internal void DestroyTree()
		{
			if (destroyed || dying) return;
			dying = true;
			bool was = activeSelfRaw;
			activeSelfRaw = false;
			RefreshTree();
			activeSelfRaw = was;
			Dying();
			Kill();
			if (_transform.parent != null) _transform.parent.children.Remove(_transform);
		}
		void Dying()
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) mb.Dying();
			foreach (Transform t in _transform.children.ToArray()) t.gameObject.Dying();
		}
		void Kill()
		{
			foreach (Transform t in _transform.children.ToArray()) t.gameObject.Kill();
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			EngineHost.objects.Remove(this);
		}

		internal void DestroyComponent(Component c)
		{
			if (c.destroyed || c is MonoBehaviour m && m.dying) return;
			if (c is MonoBehaviour mb)
			{
				bool was = mb.enabledRaw;
				mb.enabledRaw = false;
				mb.Refresh();
				mb.enabledRaw = was;
				mb.Dying();
			}
			c.destroyed = true;
			components.Remove(c);
		}
		#endregion
	}
}
