// Stand-in for the Unity engine: objects, components, lifecycle messages, coroutines and the frame driver.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string _name = "";
		public virtual string name { get => _name; set => _name = value; }

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";
		internal Object Copy() => (Object)MemberwiseClone();

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, default, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);
		public static void Destroy(Object obj, float t = 0f) { if (obj) Engine.pendingDestroy.Add((obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) => Engine.Kill(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var r = new List<T>();
			foreach (var g in Engine.objects.ToArray())
				if (g.live && g.activeInHierarchy)
				{
					if (g is T t) r.Add(t);
					foreach (var c in g.components) if (c is T tc && !c.destroyed) r.Add(tc);
				}
			return r.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool isPrefab, keep, self = true;
		[NonSerialized] Transform _transform;
		public int layer;
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
		/// tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
		{
			foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			Engine.objects.Add(this);
			_transform = rect ? new RectTransform() : new Transform();
			Attach(_transform);
		}
		public static GameObject CreatePrefab(string name) => new GameObject(name) { isPrefab = true };

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);
		internal bool live => !destroyed && !_transform.root.gameObject.isPrefab;
		public void SetActive(bool value) { if (self == value) return; self = value; Engine.Refresh(this); }

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			if (Engine.loading) Engine.loadList.Add(c);
		}
		internal void MakeRect()
		{
			if (_transform is RectTransform) return;
			var old = _transform;
			var r = new RectTransform { lp = old.lp, lr = old.lr, ls = old.ls, _parent = old._parent, children = old.children, go = this };
			if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = r;
			foreach (var ch in r.children) ch._parent = r;
			components[components.IndexOf(old)] = r;
			old.destroyed = true;
			_transform = r;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return _transform;
			if (t == typeof(RectTransform)) { MakeRect(); return _transform; }
			if (t.Namespace == "UnityEngine.UI" || t == typeof(Canvas)) MakeRect();
			if (typeof(UI.Graphic).IsAssignableFrom(t) && GetComponent<CanvasRenderer>() == null) AddComponent<CanvasRenderer>();
			var c = (Component)Activator.CreateInstance(t, true);
			Serial.InitFields(c, 0);
			Attach(c);
			if (c is MonoBehaviour b) Engine.Activate(b);
			return c;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			Collect(_transform, r, includeInactive);
			return r.ToArray();
		}
		static void Collect<T>(Transform t, List<T> r, bool all)
		{
			if (!all && !t.gameObject.activeInHierarchy) return;
			r.AddRange(t.gameObject.GetComponents<T>());
			foreach (var ch in t.children.ToArray()) Collect(ch, r, all);
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		/// <summary>
		/// Behaviours without the method are skipped silently; with its default options, Unity's
		/// SendMessage logs an error when no component handles the message.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) Engine.Call(b, methodName, value);
		}
		/// <summary>
		/// Compares whole names only; Unity reads a '/' in the name as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.ToArray().FirstOrDefault(g => g.name == name && g.live && g.activeInHierarchy);
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type t) => go.GetComponent(t);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour b) Engine.Activate(b); } }
		public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, on;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true; }
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
	public sealed class WaitUntil : YieldInstruction { internal Func<bool> p; public WaitUntil(Func<bool> predicate) { p = predicate; } }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	public static class Time
	{
		internal static float dt, fixedAccum;
		internal static bool inFixed;
		static float scale = 1f;
		public static float time { get; internal set; }
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
		internal static void Reset() { time = unscaledTime = unscaledDeltaTime = dt = fixedAccum = 0; scale = 1; fixedDeltaTime = 0.02f; frameCount = 0; inFixed = false; }
	}

	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<(MonoBehaviour b, string m, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static List<(Object o, float at)> pendingDestroy = new List<(Object, float)>();
		internal static List<Component> loadList = new List<Component>();
		internal static bool loading;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Step(float deltaTime = 1f / 60f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.unscaledTime += deltaTime;
			Time.dt = deltaTime * Time.timeScale;
			Time.time += Time.dt;
			RunStarts();
			Time.fixedAccum += Time.dt;
			// This runs as many fixed steps as the accumulated scaled time holds, with no cap;
			// Unity limits the time caught up in one frame by Time.maximumDeltaTime.
			while (Time.fixedAccum >= Time.fixedDeltaTime - 1e-6f)
			{
				Time.fixedAccum -= Time.fixedDeltaTime;
				Time.inFixed = true;
				try { Broadcast("FixedUpdate"); } finally { Time.inFixed = false; }
			}
			// Only FixedUpdate and Update are broadcast each step; Unity also sends LateUpdate
			// after Update, which this stub never calls.
			Broadcast("Update");
			foreach (var c in coroutines.ToArray()) if (Ready(c)) Advance(c);
			coroutines.RemoveAll(c => c.done);
			foreach (var i in invokes.Where(i => i.at <= Time.time).ToArray())
			{
				invokes.Remove(i);
				if (i.b) Call(i.b, i.m);
			}
			foreach (var d in pendingDestroy.Where(d => d.at <= Time.time).ToArray()) { pendingDestroy.Remove(d); Kill(d.o); }
			Input.Clear();
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			float end = Time.unscaledTime + seconds - 1e-5f;
			while (Time.unscaledTime < end) Step(deltaTime);
		}

		public static void Reset()
		{
			foreach (var g in objects.ToArray())
				if (g.transform._parent == null)
					try { Kill(g); } catch (Exception e) { Debug.LogError(e); }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); loadList.Clear();
			loading = false;
			Time.Reset();
			Input.Clear();
			Random.InitState(0);
			Physics.ignored.Clear();
			SceneManagement.SceneManager.active = "";
			EventSystems.EventSystem.current.pointerOverGameObject = false;
			ValdatixUtils.Monetization.AdManager._instance = null;
		}

		static void RunStarts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (var b in behaviours.ToArray())
					if (b.on && !b.started) { b.started = any = true; Call(b, "Start"); }
			}
		}

		static void Broadcast(string msg)
		{
			foreach (var b in behaviours.ToArray()) if (b.on && b.started && !b.destroyed) Call(b, msg);
		}

		internal static void Refresh(GameObject g)
		{
			foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) Activate(b);
			foreach (var ch in g.transform.children.ToArray()) Refresh(ch.gameObject);
		}

		internal static void Activate(MonoBehaviour b)
		{
			if (loading || b.destroyed) return;
			var g = b.gameObject;
			bool active = g.live && g.activeInHierarchy;
			if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
			bool on = active && b.enabled && b.awoken && !b.destroyed;
			if (on && !b.on) { b.on = true; Call(b, "OnEnable"); }
			else if (!on && b.on) { b.on = false; Call(b, "OnDisable"); }
			if (!g.activeInHierarchy) foreach (var c in coroutines) if (c.owner == b) c.done = true;
		}

		internal static void Kill(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				foreach (var ch in g.transform.children.ToArray()) Kill(ch.gameObject);
				foreach (var c in g.components.ToArray()) KillComponent(c);
				g.destroyed = true;
				g.transform._parent?.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				// Destroying a Transform destroys its whole GameObject here; Unity refuses to
				// destroy a Transform and logs an error.
				if (c is Transform) { Kill(c.gameObject); return; }
				KillComponent(c);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void KillComponent(Component c)
		{
			if (c is MonoBehaviour b && !b.destroyed)
			{
				if (b.on) { b.on = false; Call(b, "OnDisable"); }
				foreach (var r in coroutines) if (r.owner == b) r.done = true;
				invokes.RemoveAll(i => i.b == b);
				behaviours.Remove(b);
				if (b.awoken) Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static MethodInfo Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var m)) return m;
			for (var c = t; m == null && c != null && c != typeof(MonoBehaviour); c = c.BaseType)
				m = c.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(t, name)] = m;
		}

		internal static void Call(MonoBehaviour b, string name, object arg = null)
		{
			var m = Method(b.GetType(), name);
			if (m == null) return;
			var r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
			if (r is IEnumerator e) b.StartCoroutine(e);
		}

		static bool Ready(Coroutine c)
		{
			if (c.done || !c.owner || c.frame >= Time.frameCount) return false;
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time >= c.until;
				case WaitUntil u: return u.p();
				case Coroutine o: return o.done;
				default: return true;
			}
		}

		internal static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { c.done = true; return; }
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch { c.done = true; throw; }
				if (!more) { c.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator e) { c.stack.Push(e); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds s) c.until = Time.time + s.s;
				return;
			}
		}
	}

	static class Serial
	{
		/// <summary>
		/// Nested serializable classes are filled or copied only 7 levels deep here; Unity's
		/// serializer stops at 10 levels.
		/// </summary>
		internal const int MaxDepth = 7;
		internal static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		internal static bool PlainClass(Type t) => t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsGenericType;
		internal static bool Ser(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly
			|| PlainClass(t) || t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) || t.IsArray && Ser(t.GetElementType()) || IsList(t) && Ser(t.GetGenericArguments()[0]);
		internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (var c = t; c != null && c != typeof(object); c = c.BaseType)
				foreach (var f in c.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) yield return f;
		}
		internal static object New(Type t, int depth)
		{
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t)) return Activator.CreateInstance(t);
			if (t == typeof(string)) return "";
			if (depth >= MaxDepth || !PlainClass(t)) return null;
			var o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			InitFields(o, depth + 1);
			return o;
		}
		internal static void InitFields(object o, int depth)
		{
			foreach (var f in Fields(o.GetType()))
				if (Serialized(f) && f.GetValue(o) == null) f.SetValue(o, New(f.FieldType, depth));
		}
	}

	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.Copy();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var root = Build(src.transform, map, pairs);
			foreach (var (a, b) in pairs)
				foreach (var f in Serial.Fields(a.GetType()))
					if (!f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && Serial.Ser(f.FieldType) && (f.DeclaringType.Assembly == typeof(Object).Assembly || Serial.Serialized(f)))
						f.SetValue(b, Copy(f.GetValue(a), f.FieldType, map, 0));
			root.name = src.name + "(Clone)";
			var rt = root.transform;
			if (parent != null) { rt._parent = parent; parent.children.Add(rt); }
			if (place) { rt.position = pos; rt.rotation = rot; }
			Engine.Refresh(root);
			return (Object)map[original];
		}

		static GameObject Build(Transform t, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(t.gameObject.name, t is RectTransform) { self = t.gameObject.self, layer = t.gameObject.layer, tag = t.gameObject.tag };
			map[t.gameObject] = g;
			foreach (var c in t.gameObject.components.Where(c => !c.destroyed))
			{
				var n = c is Transform ? g.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) g.Attach(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (var ch in t.children.Where(ch => !ch.destroyed))
			{
				var cg = Build(ch, map, pairs);
				cg.transform._parent = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}

		static object Copy(object v, Type ft, Dictionary<object, object> map, int depth)
		{
			if (v == null) return Serial.New(ft, depth);
			if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
			var t = v.GetType();
			if (t.IsValueType || t == typeof(string)) return v;
			if (t.IsArray)
			{
				var a = (Array)v;
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), t.GetElementType(), map, depth), i);
				return r;
			}
			if (Serial.IsList(t))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) r.Add(Copy(x, t.GetGenericArguments()[0], map, depth));
				return r;
			}
			if (!Serial.PlainClass(t)) return v;
			if (depth >= Serial.MaxDepth) return null;
			var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			foreach (var f in Serial.Fields(t))
				if (Serial.Serialized(f) && Serial.Ser(f.FieldType)) f.SetValue(c, Copy(f.GetValue(v), f.FieldType, map, depth + 1));
			return c;
		}
	}
}
