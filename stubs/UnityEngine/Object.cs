// Stand-in for the engine (UnityEngine): Object (names, destroyed-equals-null, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool _destroyed;

		public string name
		{
			get { return this is Component c && (object)c.gameObject != null ? c.gameObject.name : _name; }
			set { if (this is Component c && (object)c.gameObject != null) c.gameObject.name = value; else _name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Dead(Object o) { return (object)o == null || o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !Dead(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!Dead(obj)) PlayerLoop.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if ((object)go != null) go.transform.root.gameObject._keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in PlayerLoop.objects) {
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go._components)
					if (!c._destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject g) return PlayerLoop.CopyTree(g, null);
			if (original is Component c) {
				Dictionary<Object, Object> map = new Dictionary<Object, Object>();
				PlayerLoop.CopyTree(c.gameObject, map);
				return map[c];
			}
			// Other objects are copied member by member here, so reference members such as a
			// material's property tables stay shared with the original; Unity's copy is
			// independent.
			Object o = (Object)original.MemberwiseClone();
			o._destroyed = false;
			o.name = original.name + "(Clone)";
			return o;
		}
	}
}
