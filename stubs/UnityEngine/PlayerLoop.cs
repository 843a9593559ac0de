// Stand-in for the engine (UnityEngine): the player loop (life cycle, coroutines, invokes, destroy, level loads, copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float due, rate; public int frame; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static int pendingLevel = -1;
		internal static bool quitPending, quit;
		static float fixedTime;

		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// ---- one frame ----

		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.NextFrame();
			ForEach(b => Start(b));
			while (Time.fixedDeltaTime > 0f && fixedTime + Time.fixedDeltaTime <= Time.time) {
				fixedTime += Time.fixedDeltaTime;
				ForEach(b => { if (Start(b)) Call(b, "FixedUpdate", null, false); });
			}
			foreach (Invocation i in invokes.ToArray()) {
				if (i.frame >= Time.frameCount || Time.time < i.due || !invokes.Contains(i)) continue;
				if (i.rate >= 0f) i.due += Math.Max(i.rate, 0.0001f); else invokes.Remove(i);
				if (!i.owner._destroyed) Call(i.owner, i.method, null, false);
			}
			ForEach(b => { if (Start(b)) Call(b, "Update", null, false); });
			ResumeCoroutines(false);
			ForEach(b => { if (b._started) Call(b, "LateUpdate", null, false); });
			ResumeCoroutines(true);
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (d.Value <= Time.time) { destroys.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel >= 0) LoadLevel();
			if (quitPending) {
				quitPending = false;
				ForEach(b => Call(b, "OnApplicationQuit", null, false));
				PlayerPrefs.Save();
				quit = true;
			}
			objects.RemoveAll(o => o._destroyed);
			behaviours.RemoveAll(b => b._destroyed);
		}

		static void ForEach(Action<MonoBehaviour> a)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b._destroyed && b._onEnabled) a(b);
		}

		static bool Start(MonoBehaviour b)
		{
			if (!b._started && b._onEnabled && !b._destroyed) {
				b._started = true;
				if (Call(b, "Start", null, false) is IEnumerator e) b.StartCoroutine(e);
			}
			return b._started && b._onEnabled && !b._destroyed;
		}

		static void LoadLevel()
		{
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject go in objects.ToArray())
				if (!go._destroyed && (object)go.transform._parent == null && !go._keep && !go._asset) DestroyNow(go);
			Action build;
			if (!scenes.TryGetValue(level, out build)) {
				Debug.LogError("Level " + level + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Application.loadedLevel = level;
			build();
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go._destroyed && (object)go.transform._parent == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			scenes.Clear();
			prefab_arrays = null;
			pendingLevel = -1;
			quitPending = quit = false;
			fixedTime = 0f;
		}

		// ---- life cycle ----

		internal static void Wake(MonoBehaviour b)
		{
			if (!b._awake) {
				b._awake = true;
				Call(b, "Awake", null, false);
			}
			if (b.enabled && !b._onEnabled && !b._destroyed && b._go.activeInHierarchy) {
				b._onEnabled = true;
				Call(b, "OnEnable", null, false);
			}
		}

		static void Sleep(MonoBehaviour b)
		{
			if (!b._onEnabled) return;
			b._onEnabled = false;
			Call(b, "OnDisable", null, false);
		}

		internal static void EnableChanged(MonoBehaviour b)
		{
			if (!b._awake || !b._go.activeInHierarchy) return;
			if (b.enabled) Wake(b); else Sleep(b);
		}

		// The object's active-in-hierarchy state changed: wake or put to sleep its subtree.
		internal static void Activate(GameObject go, bool on)
		{
			if (go._destroyed || (on && !go._active)) return;
			foreach (Component c in go._components.ToArray()) {
				if (!(c is MonoBehaviour b) || b._destroyed) continue;
				if (on) {
					if (go.activeInHierarchy) Wake(b);
				} else {
					Sleep(b);
					StopCoroutines(b, r => true);
				}
			}
			foreach (Transform t in go.transform._children.ToArray())
				if (t._go._active) Activate(t._go, on);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj._destroyed) return;
			if (obj is GameObject go) {
				if (go.activeInHierarchy) Activate(go, false);
				Transform p = go.transform._parent;
				if ((object)p != null) p._children.Remove(go.transform);
				Kill(go);
			} else if (obj is Component c && !(c is Transform)) {
				if (c is MonoBehaviour b) {
					Sleep(b);
					if (b._awake) Call(b, "OnDestroy", null, false);
					Forget(b);
				}
				c._destroyed = true;
				c._go._components.Remove(c);
			} else if (!(obj is Component)) {
				obj._destroyed = true;
			}
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go._components.ToArray()) {
				if (c is MonoBehaviour b && b._awake && !b._destroyed) Call(b, "OnDestroy", null, false);
				if (c is MonoBehaviour m) Forget(m);
				c._destroyed = true;
			}
			go._destroyed = true;
			foreach (Transform t in go.transform._children.ToArray()) Kill(t._go);
		}

		static void Forget(MonoBehaviour b)
		{
			StopCoroutines(b, r => true);
			invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
		}

		// ---- calls by name ----

		static MethodInfo[] Methods(Type type, string name)
		{
			var key = (type, name);
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(All))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !m.IsAbstract) list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		internal static readonly object Missing = new object();

		// Calls the method named so: one that takes the value (when withValue), else one without
		// parameters. Returns its result, or Missing when there is none.
		internal static object Call(MonoBehaviour b, string name, object value, bool withValue)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(b.GetType(), name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (withValue && one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
			}
			MethodInfo pick = one ?? none;
			if (pick == null) return Missing;
			try {
				return pick.Invoke(b, pick == one ? new[] { value } : null);
			} catch (TargetInvocationException ex) {
				Debug.LogException(ex.InnerException ?? ex);
				return null;
			}
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool got = false;
			foreach (Component c in go._components.ToArray())
				if (c is MonoBehaviour b && !b._destroyed && Call(b, name, value, true) != Missing) got = true;
			return got;
		}

		internal static void Require(bool received, string name, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static Dictionary<string, Type> behaviourTypes;
		// the components of the prefabs whose .prefab file names them (Resources), by the prefab's name
		internal static readonly Dictionary<string, string[]> prefabComponents = new Dictionary<string, string[]>();
		static Dictionary<string, List<Type>> pathTypes;

		// A prefab's component of a kind is the one named like the prefab (longest such name first):
		// "Dialogs/SettingsDialogMobile(Clone)" asked for a BaseDialog gives SettingsDialog. Failing that, it is the
		// one whose static get_prefab_path names the prefab: "Dialogs/BuyUnitsDialog" gives UnitsShopDialog.
		internal static Type PrefabType(string name, Type asked)
		{
			if (behaviourTypes == null) {
				behaviourTypes = new Dictionary<string, Type>();
				pathTypes = new Dictionary<string, List<Type>>();
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(t)) {
							behaviourTypes[t.Name] = t;
							MethodInfo path = t.GetMethod("get_prefab_path", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
							if (path == null || path.ReturnType != typeof(string)) continue;
							string p = path.Invoke(null, null) as string;
							if (p == null) continue;
							p = p.Substring(p.LastIndexOf('/') + 1);
							if (!pathTypes.ContainsKey(p)) pathTypes[p] = new List<Type>();
							pathTypes[p].Add(t);
						}
				}
			}
			string n = name.Replace("(Clone)", "");
			n = n.Substring(n.LastIndexOf('/') + 1);
			string[] named;
			if (prefabComponents.TryGetValue(n, out named))
				foreach (string typeName in named) {
					Type t;
					if (behaviourTypes.TryGetValue(typeName.Trim(), out t) && asked.IsAssignableFrom(t)) return t;
				}
			for (int len = n.Length; len > 0; len--) {
				Type t;
				if (behaviourTypes.TryGetValue(n.Substring(0, len), out t) && asked.IsAssignableFrom(t)) return t;
			}
			List<Type> byPath;
			if (pathTypes.TryGetValue(n, out byPath))
				foreach (Type t in byPath)
					if (asked.IsAssignableFrom(t)) return t;
			return asked;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner._go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { _owner = owner, _routine = routine };
			c._stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (ReferenceEquals(c._owner, owner) && which(c)) { c._done = true; coroutines.Remove(c); }
		}

		static void Step(Coroutine c)
		{
			while (true) {
				IEnumerator top = c._stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					moved = false;
					c._stack.Clear();
				}
				if (c._done) return;
				if (!moved) {
					if (c._stack.Count > 0) c._stack.Pop();
					if (c._stack.Count > 0) continue;
					c._done = true;
					coroutines.Remove(c);
					return;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c._stack.Push(nested); continue; }
				c._wait = y;
				c._frame = Time.frameCount;
				if (y is WaitForSeconds w) c._until = Time.time + w._seconds;
				return;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c._done || (c._wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame && c._frame >= Time.frameCount) continue;
				bool ready;
				if (c._wait is WaitForSeconds) ready = Time.time >= c._until;
				else if (c._wait is WWW www) ready = www.isDone;
				else if (c._wait is AsyncOperation op) ready = op.isDone;
				else if (c._wait is Coroutine other) ready = other._done;
				else ready = true;
				if (ready) Step(c);
			}
		}

		// ---- placeholders ----

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		// Gives each null serialized field of a GameObject or Component type, declared by the game's own
		// classes, a blank child object named after it that carries that component.
		internal static void Fill(Component c)
		{
			GameObject go = c._go;
			if (go._depth >= 4) return;
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				if (t.Assembly.GetName().Name == "Plugins") continue;
				foreach (FieldInfo f in t.GetFields(All)) {
					Type ft = f.FieldType;
					if (Serialized(f) && ft.IsArray && f.GetValue(c) == null) { f.SetValue(c, FillArray(c, f)); continue; }
					if (!Serialized(f) || ft.IsAbstract || ft.IsAssignableFrom(c.GetType())) continue;
					if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
					if (f.GetValue(c) is Object o && !o._destroyed) continue;
					// a part that sits on another's object ("Class.field @otherfield" in prefab_arrays.txt: an input's own label)
					Component same = Linked(c, f.Name, ft == typeof(GameObject) ? typeof(Transform) : ft);
					if (same != null) { f.SetValue(c, ft == typeof(GameObject) ? (object)same.gameObject : same); continue; }
					// a part's field of one of the game's classes that an object above it or in its prefab carries points there (a panel's dialog)
					Component above = ft.Assembly == c.GetType().Assembly ? Above(go, ft) : null;
					if (above != null) { f.SetValue(c, above); continue; }
					GameObject child = new GameObject(f.Name) { _blank = true, _depth = go._depth + 1 };
					child.transform.SetParent(go.transform, false);
					object v = ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (object)child.AddComponent(FieldType(f.Name, ft));
					f.SetValue(c, v);
				}
			}
		}

		// the component of a type on the object of the field that prefab_arrays.txt names for c's field ("Class.field @otherfield";
		// "Class.field @": on c's own object)
		static Component Linked(Component c, string field, Type type)
		{
			string other;
			PrefabArrays();
			if (!same_object.TryGetValue(c.GetType().Name + "." + field, out other)) return null;
			FieldInfo of = null;
			for (Type ot = c.GetType(); of == null && ot != null && other != ""; ot = ot.BaseType) of = ot.GetField(other, All);
			// "@" alone: the part sits on the component's own object
			GameObject host = other == "" ? c.gameObject : of == null ? null : of.GetValue(c) is Component hc ? hc.gameObject : of.GetValue(c) as GameObject;
			if (host == null || host._destroyed) return null;
			return type == typeof(Transform) ? host.transform : (host.GetComponent(type) ?? host.AddComponent(type));
		}

		// the object above that carries one, else one in the same prefab (the root above at depth 0): a sibling panel
		static Component Above(GameObject go, Type type)
		{
			Transform root = go.transform;
			for (Transform t = go.transform.parent; t != null; t = t.parent) {
				foreach (Component c in t._go._components)
					if (!c._destroyed && type.IsInstanceOfType(c)) return c;
				if (root._go._depth > 0) root = t;
			}
			// only inside an instance of a prefab (a blank root), and not among the part's own children
			return root == go.transform || !root._go._blank ? null : Find(root, type, go.transform);
		}

		static Component Find(Transform t, Type type, Transform skip)
		{
			if (t == skip) return null;
			foreach (Component c in t._go._components)
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			foreach (Transform child in t._children) {
				Component found = Find(child, type, skip);
				if (found != null) return found;
			}
			return null;
		}

		// An array the prefab holds: as many elements as Resources/prefab_arrays.txt gives the field
		// ("Class.field count" a line; none when it is not listed), each a blank child named field_index.
		static Array FillArray(Component c, FieldInfo f)
		{
			Type et = f.FieldType.GetElementType();
			int length;
			// a prefab's mesh list holds a blank mesh (a wall's level meshes) unless the file says otherwise
			if (!PrefabArrays().TryGetValue(c.GetType().Name + "." + f.Name, out length) && et == typeof(Mesh)) length = 1;
			Array a = Array.CreateInstance(et, length);
			if (et == typeof(Mesh)) { for (int i = 0; i < length; i++) a.SetValue(new Mesh { name = f.Name }, i); return a; }
			if (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et)) return a;
			for (int i = 0; i < length; i++) {
				// an element that is another field's part ("Class.field0 @otherfield": a tab's panel is the panel's own)
				Component linked = Linked(c, f.Name + i, et);
				if (linked != null) { a.SetValue(et == typeof(GameObject) ? linked.gameObject : et == typeof(Transform) ? linked.transform : (object)linked, i); continue; }
				GameObject child = new GameObject(f.Name + "_" + i) { _blank = true, _depth = c._go._depth + 1 };
				child.transform.SetParent(c._go.transform, false);
				a.SetValue(et == typeof(GameObject) ? child : et == typeof(Transform) ? child.transform : (object)child.AddComponent(FieldType(f.Name, et)), i);
				// an element that carries more ("Class.field1 ComponentA ComponentB" a line: a tab panel's own panel class)
				string[] more;
				if (element_components.TryGetValue(c.GetType().Name + "." + f.Name + i, out more))
					foreach (string name in more) child.AddComponent(PrefabType(name, typeof(MonoBehaviour)));
			}
			return a;
		}

		static Dictionary<string, int> prefab_arrays;
		static readonly Dictionary<string, string[]> element_components = new Dictionary<string, string[]>();
		static readonly Dictionary<string, string> same_object = new Dictionary<string, string>();

		static Dictionary<string, int> PrefabArrays()
		{
			if (prefab_arrays != null) return prefab_arrays;
			prefab_arrays = new Dictionary<string, int>();
			element_components.Clear();
			same_object.Clear();
			string file = EngineHost.ResourcesFolder == null ? null : System.IO.Path.Combine(EngineHost.ResourcesFolder, "prefab_arrays.txt");
			if (file != null && System.IO.File.Exists(file))
				foreach (string line in System.IO.File.ReadAllLines(file)) {
					string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					if (line.StartsWith("#") || parts.Length < 2) continue;
					int n;
					if (parts.Length == 2 && int.TryParse(parts[1], out n)) prefab_arrays[parts[0]] = n;
					else if (parts.Length == 2 && parts[1].StartsWith("@")) same_object[parts[0]] = parts[1].Substring(1);
					else element_components[parts[0]] = parts[1..];
				}
			return prefab_arrays;
		}

		// A field's object carries the kind the field names, when there is one: a field "deploy_units_panel" of
		// type AttackUnitsPanel holds a DeployUnitsPanel.
		static Type FieldType(string field, Type declared)
		{
			PrefabType("", declared);
			string pascal = string.Concat(Array.ConvertAll(field.Split('_'), w => w.Length == 0 ? w : char.ToUpperInvariant(w[0]) + w.Substring(1)));
			Type t;
			if (typeof(MonoBehaviour).IsAssignableFrom(declared) && behaviourTypes.TryGetValue(pascal, out t) && declared.IsAssignableFrom(t)) return t;
			return declared;
		}

		// ---- Instantiate ----

		internal static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
		{
			map = map ?? new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyObject(original, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
			Transform ot = original.transform, ct = copy.transform;
			ct.localPosition = ot.position;
			ct.localRotation = ot.rotation;
			ct.localScale = ot.localScale;
			copy.name = original.name + "(Clone)";
			copy._prefab = original._asset ? original.name : original._prefab;
			if (copy.activeInHierarchy) Activate(copy, true);
			return copy;
		}

		static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name) { _active = src._active, _blank = src._blank, _fill = src._fill, _depth = src._depth };
			go.layer = src.layer;
			go.tag = src.tag;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src._components) {
				if (c is Transform || c._destroyed) continue;
				Component n = go.Attach(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform t in src.transform._children) {
				if (t._go._destroyed) continue;
				GameObject child = CopyObject(t._go, map, pairs);
				child.transform._parent = go.transform;
				go.transform._children.Add(child.transform);
			}
			return go;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
				// The engine's and the plug-ins' own types keep all their state; the game's classes their serialized fields.
				bool engine = t.Assembly == typeof(Object).Assembly, plugin = t.Assembly.GetName().Name == "Plugins";
				foreach (FieldInfo f in t.GetFields(All)) {
					if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && (!(plugin || Serialized(f) || f.Name.EndsWith("k__BackingField")) || !CanSerialize(f.FieldType, 0))) continue;
					f.SetValue(dst, Clone(f.GetValue(src), map, depth));
				}
			}
		}

		static bool CanSerialize(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			if (depth == 0 && t.IsArray && t.GetArrayRank() == 1) return CanSerialize(t.GetElementType(), 1);
			if (depth == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0], 1);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");
		}

		static object Clone(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) { Object r; return map.TryGetValue(o, out r) ? r : o; }
			if (v is Array a) {
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Clone(a.GetValue(i), map, depth), i);
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) n.Add(Clone(x, map, depth));
				return n;
			}
			if (t.IsClass && depth < 7 && CanSerialize(t, 1) && t.GetConstructor(Type.EmptyTypes) != null) {
				object n = Activator.CreateInstance(t);
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			return v;
		}
	}
}
