// Stand-in for the Unity player loop: the host-facing StandIn.Engine runs frames of fixed game time,
// calls the lifecycle messages by name (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy), resumes coroutines and Invoke calls, clones objects for Instantiate, destroys at the end of the
// frame and loads scenes through builders the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Engine
	{
		// ---- settings the host gives ----
		public static string DataPath = "Assets";
		public static string PersistentDataPath = "save";
		public static string ServerUrl;
		public static float FixedStep = 0.02f;
		public static int Seed { set { UnityEngine.Random.InitState(value); } }

		// ---- state ----
		public static int Frame;
		public static bool QuitRequested;
		public static string ActiveScene = "";
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
		public static readonly Dictionary<string, Func<GameObject>> PrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static int ErrorCount;
		public static event Action<LogType, string> Logged;
		public static event Action<string> SceneOpened;

		internal static bool BuildingAsset;
		static int loading;
		static readonly List<Component> loadedComponents = new List<Component>();
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
		class InvokeEntry { public MonoBehaviour mb; public string name; public float at; public float repeat; }
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static string pendingScene;

		internal static void RaiseLog(LogType type, string text)
		{
			if (type == LogType.Error || type == LogType.Exception) ErrorCount++;
			Logged?.Invoke(type, text);
		}

		// ---- scene registry ----
		internal static void Register(GameObject go) { if (!go.isAsset) roots.Add(go); }
		internal static void AddRoot(GameObject go) { if (!go.isAsset && !roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
		internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }
		public static GameObject[] Roots() { return roots.ToArray(); }
		public static IEnumerable<GameObject> AllSceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject r in roots.ToArray()) Walk(r, all);
			return all;
		}
		static void Walk(GameObject go, List<GameObject> all)
		{
			if (go.destroyed) return;
			all.Add(go);
			foreach (Transform c in go.tr.children.ToArray()) Walk(c.gameObject, all);
		}
		internal static GameObject FindActive(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in AllSceneObjects())
			{
				if (go.name != first || !go.activeInHierarchy) continue;
				if (name.StartsWith("/") && go.tr.parent != null) continue;
				if (slash < 0) return go;
				Transform t = go.tr.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		// ---- prefabs and scenes ----
		/// <summary>Builds an object that is not in the scene (a prefab): its scripts get no messages until it is instantiated.</summary>
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			bool was = BuildingAsset;
			BuildingAsset = true;
			loading++;
			int from = loadedComponents.Count;
			try { return build(); }
			finally
			{
				loading--;
				BuildingAsset = was;
				Normalize(from);
			}
		}
		internal static GameObject GetPrefab(string path)
		{
			GameObject go;
			if (prefabs.TryGetValue(path, out go) && go) return go;
			Func<GameObject> b;
			if (!PrefabBuilders.TryGetValue(path, out b)) return null;
			go = BuildAsset(b);
			prefabs[path] = go;
			return go;
		}
		public static void LoadScene(string name) { pendingScene = name; }
		/// <summary>Opens a scene now: destroys the old scene's roots (not DontDestroyOnLoad ones) and runs the builder.</summary>
		public static bool OpenScene(string name)
		{
			Action builder;
			if (name == null || !SceneBuilders.TryGetValue(name, out builder))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return false;
			}
			foreach (GameObject r in roots.ToArray()) if (!r.dontDestroy) DestroyNow(r);
			invokes.RemoveAll(i => !i.mb);
			ActiveScene = name;
			Time.levelLoadTime = Time.time;
			BeginLoad();
			try { builder(); }
			finally { EndLoad(); }
			SceneOpened?.Invoke(name);
			return true;
		}
		/// <summary>Objects made between BeginLoad and EndLoad are woken together at EndLoad, as a loaded scene is.</summary>
		public static void BeginLoad() { loading++; }
		public static void EndLoad()
		{
			loading--;
			if (loading > 0) return;
			Normalize(0);
			foreach (GameObject r in roots.ToArray()) Wake(r);
		}

		// Serialized fields as Unity's serializer leaves them: null strings "", null arrays and lists empty.
		static void Normalize(int from)
		{
			for (int i = from; i < loadedComponents.Count; i++)
				if (loadedComponents[i] is MonoBehaviour) NormalizeFields(loadedComponents[i], 0);
			loadedComponents.RemoveRange(from, loadedComponents.Count - from);
		}
		static void NormalizeFields(object o, int depth)
		{
			if (depth > 6) return;
			foreach (FieldInfo f in SerializedFields(o.GetType(), false))
			{
				if (f.GetValue(o) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
				else if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object n = Activator.CreateInstance(t);
					NormalizeFields(n, depth + 1);
					f.SetValue(o, n);
				}
			}
		}

		// ---- lifecycle ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition) { m = mi; break; }
				if (m != null) break;
			}
			methods[key] = m;
			return m;
		}
		public static object Message(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1);
			if (m == null && arg != null) m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
		static bool HasMessage(MonoBehaviour mb, string name) { return FindMethod(mb.GetType(), name, 0) != null; }

		internal static void ComponentAdded(Component c)
		{
			if (loading > 0) { loadedComponents.Add(c); return; }
			if (c.go.isAsset || suspended > 0) return;
			if (c.go.activeInHierarchy) WakeComponent(c);
		}
		static void WakeComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || c.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				// Start, Update and the other per-frame messages go in the order the scripts woke
				if (b is MonoBehaviour mb) { behaviours.Add(mb); Message(mb, "Awake", null); }
			}
			if (b.isEnabled && !b.onEnableCalled && !b.destroyed && b.go.activeInHierarchy)
			{
				b.onEnableCalled = true;
				if (b is MonoBehaviour mb2) Message(mb2, "OnEnable", null);
			}
		}
		static void Wake(GameObject go)
		{
			if (go.destroyed || go.isAsset || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) { if (!go.activeInHierarchy) return; WakeComponent(c); }
			foreach (Transform ch in go.tr.children.ToArray()) Wake(ch.gameObject);
		}
		static void Sleep(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) SleepComponent(c);
			foreach (Transform ch in go.tr.children.ToArray()) if (ch.gameObject.active) Sleep(ch.gameObject);
		}
		static void SleepComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || !b.onEnableCalled) return;
			b.onEnableCalled = false;
			if (b is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				Message(mb, "OnDisable", null);
			}
		}
		internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset || loading > 0 || suspended > 0) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) Wake(go); else Sleep(go);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (b.go == null || b.go.isAsset || loading > 0 || suspended > 0) return;
			if (b.isEnabled) { if (b.go.activeInHierarchy) WakeComponent(b); }
			else if (b.onEnableCalled)
			{
				b.onEnableCalled = false;
				if (b is MonoBehaviour mb) Message(mb, "OnDisable", null);
			}
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t)
		{
			if (!obj) return;
			if (t > 0f) { timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); return; }
			if (obj is GameObject g) g.pendingDestroy = true;
			destroyQueue.Add(obj);
		}
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy && !go.isAsset) Sleep(go);
				DestroyTree(go);
				if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
				roots.Remove(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				if (c.go != null && !c.go.isAsset) SleepComponent(c);
				DestroyComponent(c);
				if (c.go != null) c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			foreach (Transform ch in go.tr.children.ToArray()) DestroyTree(ch.gameObject);
			go.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken) Message(mb, "OnDestroy", null);
				mb.StopAllCoroutines();
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- Instantiate ----
		static int suspended;
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.CloneAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			suspended++;
			try
			{
				copy = CopyTree(src, map);
				copy.name = src.name + "(Clone)";
				foreach (KeyValuePair<object, object> kv in map)
					if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map, 0);
				if (parent != null)
				{
					roots.Remove(copy);
					copy.tr.parentTr = parent;
					parent.children.Add(copy.tr);
					if (worldStays && pos == null)
					{
						copy.tr.position = src.tr.position; copy.tr.rotation = src.tr.rotation;
					}
				}
				else if (!src.isAsset)
				{
					copy.tr.localPosition = src.tr.position; copy.tr.localRotation = src.tr.rotation;
				}
				if (pos != null) copy.tr.position = pos.Value;
				if (rot != null) copy.tr.rotation = rot.Value;
			}
			finally { suspended--; }
			if (loading == 0 && suspended == 0 && !copy.isAsset) Wake(copy);
			return (Object)map[original];
		}
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = src.tr is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			g.active = src.active; g.layer = src.layer; g.tag = src.tag;
			map[src] = g;
			map[src.tr] = g.tr;
			g.tr.localPosition = src.tr.localPosition; g.tr.localRotation = src.tr.localRotation; g.tr.localScale = src.tr.localScale;
			if (src.tr is RectTransform sr)
			{
				RectTransform dr = (RectTransform)g.tr;
				dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot;
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				if (c is Behaviour cb) ((Behaviour)n).isEnabled = cb.isEnabled;
				g.components.Add(n);
				ComponentAdded(n);
				map[c] = n;
			}
			foreach (Transform ch in src.tr.children)
			{
				GameObject cg = CopyTree(ch.gameObject, map);
				roots.Remove(cg);
				cg.tr.parentTr = g.tr;
				g.tr.children.Add(cg.tr);
			}
			return g;
		}

		static readonly Assembly engineAssembly = typeof(Engine).Assembly;
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> SerializedFields(Type type, bool forCopy)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == engineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engineType)
					{
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (!IsSerializable(f.FieldType, 0)) continue;
					}
					list.Add(f);
				}
			}
			fieldCache[type] = list;
			return list;
		}
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsSerializableClass(Type t)
		{
			return !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System")) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}
		static bool IsSerializable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType(), depth);
			if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0], depth);
			if (t.IsValueType) return t.Assembly == engineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
			return depth < 7 && IsSerializableClass(t);
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType(), true))
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth, f.DeclaringType.Assembly == engineAssembly));
		}
		static object CopyValue(object v, Type type, Dictionary<object, object> map, int depth, bool engineField)
		{
			if (v == null)
			{
				if (engineField) return null;
				if (type == typeof(string)) return "";
				if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
				if (IsList(type)) return Activator.CreateInstance(type);
				return null;
			}
			if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth, engineField), i);
				return n;
			}
			if (IsList(t))
			{
				IList l = (IList)v;
				IList n = (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				foreach (object e in l) n.Add(CopyValue(e, et, map, depth, engineField));
				return n;
			}
			if (depth < 7 && (IsSerializableClass(t) || (t.Assembly == engineAssembly && !(v is IEnumerable))))
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.go == null || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { routine = routine, owner = owner };
			owner.coroutines.Add(co);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			if (co.done) return;
			try
			{
				if (!co.routine.MoveNext()) { Finish(co); return; }
			}
			catch (Exception e) { Finish(co); Debug.LogException(e); return; }
			object y = co.routine.Current;
			co.wait = null;
			// Any other yielded value resumes after the next frame's Update, WaitForFixedUpdate
			// included; Unity resumes WaitForFixedUpdate after the next FixedUpdate.
			co.resumeFrame = Frame + 1;
			if (y is WaitForSeconds ws) { co.wait = ws; co.resumeAt = Time.time + ws.seconds; }
			else if (y is Coroutine || y is AsyncOperation || y is WaitForEndOfFrame || y is CustomYieldInstruction) co.wait = y;
			else if (y is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
		}
		static void Finish(Coroutine co) { co.done = true; co.owner.coroutines.Remove(co); }
		static bool Ready(Coroutine co)
		{
			object w = co.wait;
			if (w == null) return Frame >= co.resumeFrame;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt;
			if (w is Coroutine c) return c.done;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (w is AsyncOperation op)
			{
				// a web request ends in real time: hold game time until it ends (at most 20 s)
				DateTime until = DateTime.UtcNow.AddSeconds(20);
				while (!op.isDone && DateTime.UtcNow < until) System.Threading.Thread.Sleep(1);
				return true;
			}
			return false;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !co.owner) { co.done = true; continue; }
				if ((co.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (endOfFrame || Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
		internal static void Invoke(MonoBehaviour mb, string name, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.mb == mb && (name == null || i.name == name)); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Exists(i => i.mb == mb && i.name == name); }
		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!e.mb) { invokes.Remove(e); continue; }
				if (Time.time < e.at) continue;
				if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
				if (e.mb.go.activeInHierarchy) Message(e.mb, e.name, null);
			}
		}

		// ---- the frame ----
		static bool Runnable(MonoBehaviour b) { return !b.destroyed && b.isEnabled && b.awoken && b.onEnableCalled && b.go.activeInHierarchy; }
		static void Phase(string name)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Runnable(b) && HasMessage(b, name)) Message(b, name, null);
		}
		/// <summary>Runs one frame of FixedStep game time (times Time.timeScale).</summary>
		public static void Step()
		{
			Frame++;
			// Every frame advances by the same FixedStep, so deltaTime never varies as it does in
			// Unity.
			Time.Advance(FixedStep);
			UnityEngine.Input.BeginFrame();
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started || !Runnable(b)) continue;
				b.started = true;
				if (Message(b, "Start", null) is IEnumerator e && b && b.go.activeInHierarchy) StartCoroutine(b, e);
			}
			// FixedUpdate runs exactly once a frame; Unity runs it zero or more times a frame,
			// depending on how much time has passed.
			Phase("FixedUpdate");
			Physics2D.Simulate(Time.deltaTime);
			Phase("Update");
			RunCoroutines(false);
			RunInvokes();
			Phase("LateUpdate");
			RunCoroutines(true);
			foreach (KeyValuePair<float, Object> td in timedDestroys.ToArray())
				if (Time.time >= td.Key) { timedDestroys.Remove(td); QueueDestroy(td.Value, 0f); }
			while (destroyQueue.Count > 0)
			{
				Object[] q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in q) DestroyNow(o);
			}
			behaviours.RemoveAll(b => b.destroyed);
			PlayerPrefs.Flush();
			UnityEngine.Input.EndFrame();
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				OpenScene(s);
			}
		}
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FixedStep));
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}
	}
}
