// Stand-in for Unity's engine (UnityEngine): GameObject, its components, activation and lookups by name.
// Scene contents are not written, so GameObject.Find of a missing name and GetComponent<T>() of a concrete
// component type that the object lacks make the missing thing on the spot, standing in for what the scene file holds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform _transform;
		internal bool activeSelfFlag = true;
		internal bool isAsset;              // a prefab or asset-bundle object: not in the scene, gets no messages
		internal bool dontDestroyOnLoad;    // meaningful on root objects
		public int layer;
		public bool isStatic;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false, true) { }

		public GameObject(string name, params Type[] components) : this(name, false, true)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset, bool active)
		{
			this.name = name;
			isAsset = asset;
			activeSelfFlag = active;
			// Each object starts with a RectTransform here, whereas Unity gives a new GameObject a
			// plain Transform.
			_transform = new RectTransform();
			_transform.go = this;
			this.components.Add(_transform);
			if (!asset) EngineHost.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// This stub accepts any string as a tag, but Unity throws when the tag is not defined in
		/// the project's tag list, and its CompareTag logs an error for such a tag.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		public bool CompareTag(string tag) { return _tag == tag; }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfFlag) return false;
				Transform p = _transform._parent;
				return p == null || p.go.activeInHierarchy;
			}
		}

		internal bool IsLive { get { return !isAsset && activeInHierarchy; } }

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (destroyed || activeSelfFlag == value) return;
			bool was = IsLive;
			activeSelfFlag = value;
			bool now = IsLive;
			if (!was && now) EngineHost.Activate(this);
			else if (was && !now) EngineHost.Deactivate(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform c in _transform.children.ToArray()) c.go.SetActiveRecursively(state);
			SetActive(state);
		}

		// --- Components --------------------------------------------------------------------------------------------

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) { return AddComponent(componentType, false); }

		// sceneData: the component stands for one that the scene or prefab held (made on the spot by GetComponent or a
		// blank prefab), so its unset references to plain engine components are filled before Awake.
		internal Component AddComponent(Type componentType, bool sceneData)
		{
			if (destroyed) return null;
			if (typeof(Transform).IsAssignableFrom(componentType)) return _transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponentNoAdd(req) == null && CanAdd(req)) AddComponent(req);
			}
			Component c = EngineHost.CreateComponent(componentType);
			Attach(c);
			if (sceneData) Cloner.FillSceneReferences(c);
			if (c is MonoBehaviour && IsLive) EngineHost.Awaken((MonoBehaviour)c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour && !isAsset) EngineHost.behaviours.Add((MonoBehaviour)c);
		}

		// Types that GetComponent may make on the spot: concrete components (not the bare base classes).
		internal static bool CanAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
		}

		internal Component GetComponentNoAdd(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			if (destroyed) return null;
			Component c = GetComponentNoAdd(type);
			if (c == null && CanAdd(type)) c = AddComponent(type, true);
			return c;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public bool TryGetComponent<T>(out T component)
		{
			// Because GetComponent creates a missing concrete component, this returns true for any
			// such type in this stub, whereas Unity returns false and leaves the object unchanged.
			component = GetComponent<T>();
			return component != null;
		}

		public T[] GetComponents<T>() { return ToArray<T>(Collect(typeof(T), false, true, false)); }

		public Component[] GetComponents(Type type) { return Collect(type, false, true, false).ToArray(); }

		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<Component> list = Collect(typeof(T), true, includeInactive, true);
			return list.Count > 0 ? (T)(object)list[0] : default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> list = Collect(type, true, false, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ToArray<T>(Collect(typeof(T), true, includeInactive, false)); }

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren<T>(false, results); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, true, includeInactive, false).ToArray(); }

		public T GetComponentInParent<T>()
		{
			T[] all = GetComponentsInParent<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!includeInactive && !t.go.activeInHierarchy) continue;
				foreach (Component c in t.go.components)
					if (!c.destroyed && c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		internal List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
		{
			List<Component> list = new List<Component>();
			CollectInto(list, type, children, includeInactive, firstOnly);
			return list;
		}

		void CollectInto(List<Component> list, Type type, bool children, bool includeInactive, bool firstOnly)
		{
			if (destroyed) return;
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
			{
				if (firstOnly && list.Count > 0) return;
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			if (!children) return;
			foreach (Transform child in _transform.children.ToArray())
			{
				if (firstOnly && list.Count > 0) return;
				child.go.CollectInto(list, type, true, includeInactive, firstOnly);
			}
		}

		static T[] ToArray<T>(List<Component> list)
		{
			T[] a = new T[list.Count];
			for (int i = 0; i < a.Length; i++) a[i] = (T)(object)list[i];
			return a;
		}

		// --- Messages ----------------------------------------------------------------------------------------------

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineHost.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			List<GameObject> all = new List<GameObject>();
			EngineHost.Walk(this, all);
			foreach (GameObject g in all)
				if (g.activeInHierarchy) any |= EngineHost.SendMessageTo(g, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = _transform; t != null; t = t._parent) any |= EngineHost.SendMessageTo(t.go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver on " + name);
		}

		// --- Finding -----------------------------------------------------------------------------------------------

		// Finds an object by name or "a/b" path; active objects first, then inactive ones; a missing root or
		// missing children are created (scene data is not written). A missing root that the scene table names is
		// really absent (the host makes those roots), so it is not created.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
			string rest = parts.Length > 1 ? parts[1] : null;
			List<GameObject> candidates = new List<GameObject>();
			// Unity's Find returns only active objects, so the second pass here with wantActive
			// false, which lets inactive objects match, does not happen in Unity.
			foreach (bool wantActive in new[] { true, false })
			{
				foreach (GameObject g in EngineHost.objects)
				{
					if (g.destroyed || g.name != parts[0] || g.activeInHierarchy != wantActive) continue;
					if (rootOnly && g._transform._parent != null) continue;
					candidates.Add(g);
				}
			}
			GameObject first = null;
			foreach (GameObject g in candidates)
			{
				if (rest == null) return g;
				Transform t = g._transform.FindNoCreate(rest);
				if (t != null) return t.gameObject;
				if (first == null) first = g;
			}
			if (first == null && EngineHost.IsSceneRoot(parts[0])) return null;
			if (first == null) first = new GameObject(parts[0]);
			return rest == null ? first : first._transform.Find(rest).gameObject;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in EngineHost.objects)
				if (!g.destroyed && g.activeInHierarchy && g._tag == tag) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in EngineHost.objects)
				if (!g.destroyed && g.activeInHierarchy && g._tag == tag) list.Add(g);
			return list.ToArray();
		}

		/// <summary>
		/// This makes only an empty object named after the type, while Unity's primitive also has a
		/// mesh filter, a mesh renderer and a collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
	}
}
