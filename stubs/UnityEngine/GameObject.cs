// Stand-in for the engine (UnityEngine): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active = true;
		internal bool _asset;   // a loaded asset (prefab): in no scene
		internal bool _blank;   // a placeholder: GetComponent adds, added components get their fields filled
		internal bool _fill;    // a host scene object: added components get their fields filled
		internal bool _keep;    // DontDestroyOnLoad
		internal int _depth;
		internal string _prefab; // a copy of a prefab: the prefab's name (the code may rename the copy)

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform._go = this;
			_components.Add(transform);
			PlayerLoop.objects.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf { get { return _active; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t._parent) {
					if (!t._go._active) return false;
					if ((object)t._parent == null) return !t._go._asset;
				}
				return false;
			}
		}

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			if (was != activeInHierarchy) PlayerLoop.Activate(this, !was);
		}

		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			foreach (GameObject go in PlayerLoop.objects) {
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (slash < 0) { if (go.name == path) return go; continue; }
				if ((object)go.transform._parent != null || go.name != path.Substring(0, slash)) continue;
				Transform t = go.transform.Find(path.Substring(slash + 1));
				if ((object)t != null && t._go.activeInHierarchy) return t._go;
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) {
				Debug.LogError("AddComponent: can't add " + type + " to " + name);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (need != null && (object)GetComponent(need) == null && !need.IsAbstract) AddComponent(need);
			Component c = Attach(type);
			if (_blank || _fill) PlayerLoop.Fill(c);
			if (c is MonoBehaviour b && activeInHierarchy) PlayerLoop.Wake(b);
			return c;
		}

		internal Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c._go = this;
			_components.Add(c);
			if (c is MonoBehaviour b) PlayerLoop.behaviours.Add(b);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			// a placeholder stands in for a prefab, which has the components that are asked of it
			if (_blank && type != typeof(Transform) && typeof(Component).IsAssignableFrom(type)) {
				Type pick = typeof(MonoBehaviour).IsAssignableFrom(type) ? PlayerLoop.PrefabType(name, type) : type;
				if (pick == type && _prefab != null) pick = PlayerLoop.PrefabType(_prefab, type);
				if (pick.IsAbstract) return null;
				Component added = AddComponent(pick);
				if (added is Renderer r) r.sharedMaterial = new Material((Shader)null) { name = name };
				return added;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in _components)
				if (!c._destroyed && c is T t) list.Add(t);
			// a copy of a prefab holds as many of a kind as its .prefab file names (a cell's three buttons)
			string[] named;
			if (_blank && _prefab != null && PlayerLoop.prefabComponents.TryGetValue(_prefab, out named))
				while (list.Count < Array.FindAll(named, l => l.Trim() == typeof(T).Name).Length) list.Add((T)AddComponent(typeof(T)));
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>(false);
			if (all.Length > 0) return all[0];
			return _blank ? (T)GetComponent(typeof(T)) : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			Collect(transform, includeInactive, list);
			if (list.Count == 0 && _blank && GetComponent(typeof(T)) is T added) list.Add(added);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list) where T : Component
		{
			if (!includeInactive && !t._go.activeInHierarchy) return;
			foreach (Component c in t._go._components)
				if (!c._destroyed && c is T x) list.Add(x);
			foreach (Transform child in t._children.ToArray()) Collect(child, includeInactive, list);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			PlayerLoop.Require(PlayerLoop.Send(this, methodName, value), methodName, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool got = false;
			foreach (Transform t in GetComponentsInChildren<Transform>()) got |= PlayerLoop.Send(t._go, methodName, value);
			PlayerLoop.Require(got, methodName, options);
		}
	}
}
