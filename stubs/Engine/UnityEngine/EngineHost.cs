// Stand-in for the Unity player loop. Not part of Unity's API: the host program and the tests drive the game through it.
// It holds the scene list (per build index, a builder of the scene's root objects) and the prefab list (per Resources path),
// runs frames (Start, Update, coroutines, LateUpdate, tweens, triggers, render and GUI messages, Destroy,
// level loading) at a fixed time step,
// and fills each serialized field still null with a blank placeholder when it builds a scene or a prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;
		const int _PlaceholderDepth = 6;
		const BindingFlags _Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Per build index, the builder of the scene's root objects.</summary>
		public static readonly List<Action> Scenes = new List<Action>();
		/// <summary>Per Resources path, the builder of the prefab's root object.</summary>
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
		/// <summary>Called once a frame after LateUpdate (the tween engine hooks here).</summary>
		public static readonly List<Action> LateUpdaters = new List<Action>();

		static readonly List<GameObject> _Objects = new List<GameObject>();
		static readonly List<Behaviour> _ToStart = new List<Behaviour>(); // Awoken and not started yet, in the order they woke up
		static readonly List<Coroutine> _Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> _ToDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, GameObject> _PrefabTemplates = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, MethodInfo> _MethodCache = new Dictionary<string, MethodInfo>();
		static List<GameObject> _building; // While not null, new objects are collected here and get no messages yet
		static bool _buildingAsset;
		static int _pendingLevel = -1;

		public static bool quitRequested { get; internal set; }

		#region Scenes and frames

		/// <summary>Loads the given scene as the first one, as the player does at startup.</summary>
		public static void Start(int level)
		{
			Screen.Restore();
			LoadScene(level, false);
		}

		public static void Frames(int count) { for (int i = 0; i < count; ++i) Frame(); }

		/// <summary>Runs a frame; the given input (a click) is handled in it after the Start messages, as the player handles input.</summary>
		public static void Frame(Action input = null)
		{
			Time.Advance();
			Screen.ApplyPending();
			Input.BeginFrame();
			_ToStart.RemoveAll(b => b._destroyed);
			foreach (Behaviour b in _ToStart.ToArray()) {
				if (b.isActiveAndEnabled && !b._destroyed) {
					b._started = true;
					_ToStart.Remove(b);
					Send(b, "Start");
				}
			}
			try {
				if (input != null) input();
			} catch (Exception e) {
				Debug.LogException(e); // As Unity logs what a handler throws
			}
			foreach (Behaviour b in LiveBehaviours()) if (b._started && b.isActiveAndEnabled && !b._destroyed) Send(b, "Update");
			RunCoroutines();
			foreach (Behaviour b in LiveBehaviours()) if (b._started && b.isActiveAndEnabled && !b._destroyed) Send(b, "LateUpdate");
			foreach (Action a in LateUpdaters.ToArray()) a();
			CheckTriggers();
			// OnRenderObject goes once a frame to each started, active and enabled behaviour,
			// unlike Unity, which sends it after each camera has rendered.
			foreach (Behaviour b in LiveBehaviours()) if (b._started && b.isActiveAndEnabled && !b._destroyed) Send(b, "OnRenderObject");
			RunOnGUI();
			// Objects whose destroy time has come are destroyed here, after the render and GUI
			// messages, unlike Unity, which destroys them after the Update loop and before
			// rendering, so here they still get this frame's OnRenderObject and OnGUI.
			for (int i = 0; i < _ToDestroy.Count; ++i) {
				if (_ToDestroy[i].Value > Time.time) continue;
				Object o = _ToDestroy[i].Key;
				_ToDestroy.RemoveAt(i--);
				DestroyNow(o);
			}
			if (_pendingLevel != -1) {
				int level = _pendingLevel;
				_pendingLevel = -1;
				LoadScene(level, true);
			}
		}

		// OnGUI runs once for the repaint and once for each key or mouse button that went up or down in the frame (releases first)
		static void RunOnGUI()
		{
			GUI.drawnLabels.Clear();
			// No Layout event is sent, unlike Unity, which sends one ahead of each other OnGUI
			// event.
			var events = new List<Event> { new Event { type = EventType.Repaint } };
			foreach (KeyCode k in Input.upThisFrame) events.Add(new Event { type = k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6 ? EventType.MouseUp : EventType.KeyUp, keyCode = k });
			foreach (KeyCode k in Input.downThisFrame) events.Add(new Event { type = k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6 ? EventType.MouseDown : EventType.KeyDown, keyCode = k });
			List<Behaviour> behaviours = LiveBehaviours().FindAll(b => b is MonoBehaviour && FindMethod(b.GetType(), "OnGUI") != null);
			foreach (Event e in events) {
				Event.current = e;
				foreach (Behaviour b in behaviours) if (b._started && b.isActiveAndEnabled && !b._destroyed) Send(b, "OnGUI");
			}
			Event.current = new Event();
		}

		static readonly HashSet<KeyValuePair<Collider, Collider>> _Overlapping = new HashSet<KeyValuePair<Collider, Collider>>();

		// OnTriggerEnter/Exit, to both objects, when a trigger starts or stops overlapping another collider
		static void CheckTriggers()
		{
			// Overlap is tested on the bounding boxes of enabled colliders once a frame, after
			// LateUpdate, with no Rigidbody needed and no layer collision matrix. Unity instead
			// sends trigger messages from its physics step before Update, only when one of the
			// pair has a Rigidbody and only for layers that may collide.
			var colliders = FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
			Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; ++i) {
				for (int j = i + 1; j < colliders.Count; ++j) {
					if ((colliders[i].isTrigger || colliders[j].isTrigger) && bounds[i].Intersects(bounds[j])) now.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
				}
			}
			foreach (var pair in now) {
				if (_Overlapping.Contains(pair)) continue;
				SendMessage(pair.Key.gameObject, "OnTriggerEnter", pair.Value);
				SendMessage(pair.Value.gameObject, "OnTriggerEnter", pair.Key);
			}
			foreach (var pair in _Overlapping) {
				if (now.Contains(pair) || pair.Key._destroyed || pair.Value._destroyed) continue;
				SendMessage(pair.Key.gameObject, "OnTriggerExit", pair.Value);
				SendMessage(pair.Value.gameObject, "OnTriggerExit", pair.Key);
			}
			_Overlapping.Clear();
			_Overlapping.UnionWith(now);
		}

		internal static void RequestLoadLevel(int level)
		{
			if (level < 0 || level >= Scenes.Count) {
				Debug.LogError("Level " + level + " is not in the build settings");
				return;
			}
			_pendingLevel = level;
		}

		static void LoadScene(int level, bool sendLoaded)
		{
			foreach (GameObject go in _Objects.ToArray()) {
				if (go.transform.parent == null && !go._dontDestroyOnLoad) DestroyNow(go);
			}
			Application.loadedLevel = level;
			Build(Scenes[level], false);
			if (!sendLoaded) return;
			foreach (Behaviour b in LiveBehaviours()) if (b.isActiveAndEnabled) Send(b, "OnLevelWasLoaded", level);
		}

		// Runs a builder with messages held back, fills the placeholders, then wakes up what it built
		static GameObject Build(Func<GameObject> builder, bool asAsset)
		{
			List<GameObject> prevBuilding = _building;
			bool prevAsset = _buildingAsset;
			_building = new List<GameObject>();
			_buildingAsset = asAsset;
			GameObject result;
			List<GameObject> built;
			try {
				result = builder();
				foreach (GameObject go in _building.ToArray()) FillPlaceholders(go, 0);
			} finally {
				built = _building;
				_building = prevBuilding;
				_buildingAsset = prevAsset;
			}
			if (!asAsset) WakeUp(built);
			return result;
		}
		static void Build(Action builder, bool asAsset) { Build(() => { builder(); return null; }, asAsset); }

		static void WakeUp(List<GameObject> built)
		{
			if (_building != null) {
				_building.AddRange(built);
				return;
			}
			foreach (GameObject go in built) {
				if (!go.activeInHierarchy || go._destroyed) continue;
				foreach (Behaviour b in go._components.OfType<Behaviour>().ToArray()) Wake(b);
			}
		}

		#endregion

		#region Objects

		internal static void Register(GameObject go)
		{
			if (_building != null) {
				_building.Add(go);
				if (_buildingAsset) {
					go._isAsset = true;
					return;
				}
			}
			_Objects.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			var b = c as Behaviour;
			if (b == null || _building != null || c.gameObject._isAsset || !c.gameObject.activeInHierarchy) return;
			Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (!b._awoken) {
				b._awoken = true;
				_ToStart.Add(b);
				Send(b, "Awake");
			}
			if (b._enabled && !b._enableSent && !b._destroyed && b.gameObject.activeInHierarchy) {
				b._enableSent = true;
				Send(b, "OnEnable");
			}
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go._isAsset || _building != null && _building.Contains(go)) return;
			foreach (Component c in go.transform.GetComponentsInChildren(typeof(Behaviour), true)) {
				var b = (Behaviour)c;
				if (b.gameObject.activeInHierarchy != nowActive) continue;
				if (nowActive) Wake(b);
				else Disable(b);
			}
			if (!nowActive) _Coroutines.RemoveAll(co => !co.owner.gameObject.activeInHierarchy);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b._awoken || !b.gameObject.activeInHierarchy || b.gameObject._isAsset) return;
			if (b._enabled) Wake(b);
			else Disable(b);
		}

		static void Disable(Behaviour b)
		{
			if (!b._enableSent) return;
			b._enableSent = false;
			Send(b, "OnDisable");
		}

		internal static void ScheduleDestroy(Object o, float t) { _ToDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o._destroyed) return;
			var go = o as GameObject;
			if (go != null) {
				foreach (Component c in go._components.ToArray()) DestroyComponent(c);
				foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
				go._destroyed = true;
				go.transform.DetachFromParent();
				_Objects.Remove(go);
				return;
			}
			var comp = o as Component;
			if (comp is Transform) DestroyNow(comp.gameObject);
			else if (comp != null) {
				DestroyComponent(comp);
				comp.gameObject._components.Remove(comp);
			} else o._destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as Behaviour;
			if (b != null) {
				Disable(b);
				if (b._awoken) Send(b, "OnDestroy");
				_Coroutines.RemoveAll(co => co.owner == b);
			}
			c._destroyed = true;
		}

		internal static IEnumerable<Component> FindObjects(Type type)
		{
			foreach (GameObject go in _Objects.ToArray()) {
				if (go._destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go._components) if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		static List<Behaviour> LiveBehaviours()
		{
			var list = new List<Behaviour>();
			foreach (GameObject go in _Objects.ToArray()) {
				if (!go._destroyed) list.AddRange(go._components.OfType<Behaviour>());
			}
			return list;
		}

		/// <summary>A placeholder asked for a component it lacks gets it, with placeholders of its own.</summary>
		internal static Component AddPlaceholderComponent(GameObject go, Type type)
		{
			Component c = null;
			Build(() => {
				c = go.AddComponent(type);
				FillPlaceholders(go, 1);
				return go;
			}, false);
			var b = c as Behaviour;
			if (b != null && _building == null && go.activeInHierarchy) Wake(b);
			return c;
		}

		/// <summary>The component type to add when a placeholder is asked for an interface or an abstract type.</summary>
		internal static Type ConcreteType(Type type)
		{
			return type.Assembly.GetTypes().First(t => !t.IsAbstract && !t.IsInterface && type.IsAssignableFrom(t) && typeof(Component).IsAssignableFrom(t));
		}

		#endregion

		#region Prefabs and instantiation

		internal static GameObject LoadPrefab(string path)
		{
			GameObject template;
			if (_PrefabTemplates.TryGetValue(path, out template)) return template;
			Func<GameObject> builder;
			if (!Prefabs.TryGetValue(path, out builder)) return null;
			template = Build(builder, true);
			template._isAsset = true;
			_PrefabTemplates[path] = template;
			return template;
		}

		internal static Object Clone(Object original, bool place = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) return CloneAsset(original);
			var map = new Dictionary<object, object>();
			GameObject clone = Build(() => {
				GameObject go = CloneHierarchy(srcGo, map);
				go.name = srcGo.name + "(Clone)";
				foreach (var pair in map.ToArray()) {
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				}
				if (place) {
					go.transform.position = position;
					go.transform.rotation = rotation;
				}
				return go;
			}, false);
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name);
			go._activeSelf = src._activeSelf;
			go._isPlaceholder = src._isPlaceholder;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src._components) {
				if (c is Transform || c._destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = go;
				if (c is Behaviour) ((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
				go._components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform._children) {
				GameObject childCopy = CloneHierarchy(child.gameObject, map);
				childCopy.transform._parentSet(go.transform);
			}
			return go;
		}

		static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Copies the serialized state (all of the state for the stand-in's own types), pointing references inside the copied hierarchy at their copies
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				bool standIn = t.Assembly == typeof(EngineHost).Assembly;
				foreach (FieldInfo f in t.GetFields(_Flags)) {
					if (f.IsInitOnly && !standIn || !standIn && !IsSerialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object) return v;
			var arr = v as Array;
			if (arr != null) {
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; ++i) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
				return copy;
			}
			var list = v as IList;
			if (list != null && v.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in list) copy.Add(CopyValue(o, map));
				return copy;
			}
			if (v.GetType().IsSerializable && !(v is Delegate)) {
				object copy = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, copy, map);
				return copy;
			}
			return v;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		#endregion

		#region Placeholders

		static void FillPlaceholders(GameObject go, int depth)
		{
			foreach (Component c in go._components.ToArray()) {
				if (c is Transform || c.GetType().Assembly == typeof(EngineHost).Assembly) continue;
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(_Flags)) {
						if (!IsSerialized(f) || f.GetValue(c) != null) continue;
						object blank = Blank(f, c, depth);
						if (blank != null) f.SetValue(c, blank);
					}
				}
			}
		}

		static object Blank(FieldInfo f, Component owner, int depth)
		{
			Type type = f.FieldType;
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			// Unlike Unity, where an unassigned object reference stays null, a GameObject or
			// Transform field gets a new placeholder child of the owner. A component field gets
			// the nearest component of its type on the owner or its parents, else a placeholder
			// child carrying a new one, which is filled in turn. This nesting stops at a depth of
			// six.
			if (type == typeof(GameObject) || type == typeof(Transform)) {
				if (depth >= _PlaceholderDepth) return null;
				GameObject child = NewPlaceholder(f.Name, owner);
				return type == typeof(GameObject) ? (object)child : child.transform;
			}
			if (typeof(Component).IsAssignableFrom(type)) {
				for (Transform t = owner.transform; t != null; t = t.parent) {
					Component found = t.gameObject.GetComponent(type, false);
					if (found != null) return found;
				}
				if (depth >= _PlaceholderDepth) return null;
				GameObject child = NewPlaceholder(f.Name, owner);
				Component c = child.AddComponent(type);
				FillPlaceholders(child, depth + 1);
				return c;
			}
			// An unassigned ScriptableObject field gets a new instance, and another Object type
			// with a parameterless constructor gets a new object, where Unity would leave the
			// field null.
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
			if (typeof(Object).IsAssignableFrom(type) || type.IsSerializable && !type.IsInterface && !type.IsAbstract) {
				if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
				return Activator.CreateInstance(type, true);
			}
			return null;
		}

		static GameObject NewPlaceholder(string name, Component owner)
		{
			var child = new GameObject(name);
			child._isPlaceholder = true;
			child.transform._parentSet(owner.transform);
			return child;
		}

		#endregion

		#region Messages

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (_MethodCache.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				m = t.GetMethods(_Flags).FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod);
			}
			_MethodCache[key] = m;
			return m;
		}

		/// <summary>Calls the given message on a component if it has it; exceptions are logged, as Unity does.</summary>
		public static bool Send(Component c, string message, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null) return false;
			object result = Call(c, m, arg);
			var routine = result as IEnumerator;
			if (routine != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, routine);
			return true;
		}

		static object Call(object target, MethodInfo m, object arg)
		{
			try {
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void SendMessage(GameObject go, string message, object arg)
		{
			foreach (Component c in go._components.ToArray()) {
				if (c is MonoBehaviour && !c._destroyed) Send(c, message, arg);
			}
		}

		/// <summary>Sends the given message to every active behaviour (OnApplicationFocus, OnApplicationQuit...).</summary>
		public static void Broadcast(string message, object arg = null)
		{
			foreach (Behaviour b in LiveBehaviours()) if (b.isActiveAndEnabled && b._awoken) Send(b, message, arg);
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			Step(c);
			if (!c.done) _Coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in _Coroutines.Where(c => c.owner == owner).ToArray()) {
				c.done = true;
				_Coroutines.Remove(c);
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in _Coroutines.ToArray()) {
				if (c.done || c.lastStepFrame == Time.frameCount) continue;
				if (c.owner._destroyed) {
					c.done = true;
					continue;
				}
				if (c.resumeTime > Time.time) continue;
				var www = c.waitingFor as WWW;
				if (www != null && !www.isDone) continue;
				var other = c.waitingFor as Coroutine;
				if (other != null && !other.done) continue;
				Step(c);
			}
			_Coroutines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine c)
		{
			c.lastStepFrame = Time.frameCount;
			c.waitingFor = null;
			c.resumeTime = 0;
			while (c.stack.Count > 0 && !c.done) {
				IEnumerator top = c.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (!moved) {
					c.stack.Pop();
					continue;
				}
				object current = top.Current;
				var nested = current as IEnumerator;
				if (nested != null) {
					c.stack.Push(nested);
					continue;
				}
				var wait = current as WaitForSeconds;
				if (wait != null) c.resumeTime = Time.time + wait.seconds;
				else c.waitingFor = current;
				return;
			}
			c.done = true;
		}

		#endregion
	}
}
