// Stand-in for Unity's global services: Time (fixed game time per frame), Input (fed by the host's commands),
// Debug (standard output), Application, PlayerPrefs (a file under the save path), Resources (level text,
// host-built prefabs, blank art placeholders), Screen, Camera, SceneManager and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// The setter drops its value, so the fixed step always stays at Engine.FixedStep; in
		/// Unity, assigning fixedDeltaTime changes the fixed update step.
		/// </summary>
		public static float fixedDeltaTime { get { return Engine.FixedStep; } set { } }
		public static float fixedTime { get { return time; } }
		public static float timeScale = 1f;
		public static int frameCount { get { return Engine.Frame; } }
		/// <summary>
		/// This returns the frame-stepped unscaled time that Advance adds up, not wall-clock time
		/// as in Unity, so it does not grow while a frame runs.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static float levelLoadTime;
		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			unscaledDeltaTime = step;
			unscaledTime += step;
		}
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		static void Write(LogType type, string text)
		{
			string prefix = type == LogType.Log ? "" : "[" + type.ToString().ToLowerInvariant() + "] ";
			Console.Out.WriteLine(prefix + text);
			Engine.RaiseLog(type, text);
		}
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
		public static void Log(object message) { Write(LogType.Log, Str(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, Str(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		/// <summary>
		/// These draw calls do nothing, and neither does Break; in Unity they draw lines in the
		/// Scene view or pause the editor.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
		public static void DrawRay(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 b, Color c, float d) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public static string dataPath { get { return Engine.DataPath; } }
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static string streamingAssetsPath { get { return Engine.DataPath + "/StreamingAssets"; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// This only logs the link; Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
	}

	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>(); public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>(); public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>(); }
		static Store store;
		static string loadedFrom;
		static bool dirty;
		static string FilePath { get { return Path.Combine(Engine.PersistentDataPath, "playerprefs.json"); } }
		static Store S
		{
			get
			{
				if (store == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return store;
			}
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; dirty = true; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; dirty = true; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value ?? ""; dirty = true; }
		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); dirty = true; }
		public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; dirty = true; }
		static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
		public static void Save() { dirty = true; Flush(); }
		internal static void Flush()
		{
			if (!dirty || store == null) return;
			dirty = false;
			Directory.CreateDirectory(Engine.PersistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
		}
		/// <summary>Every key and value, sorted, one a line (the host's "prefs" command).</summary>
		public static IEnumerable<string> Dump()
		{
			SortedDictionary<string, string> all = new SortedDictionary<string, string>(StringComparer.Ordinal);
			foreach (var kv in S.ints) all[kv.Key] = kv.Value.ToString();
			foreach (var kv in S.floats) all[kv.Key] = kv.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			foreach (var kv in S.strings) all[kv.Key] = "\"" + kv.Value + "\"";
			foreach (var kv in all) yield return kv.Key + " = " + kv.Value;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Type[] art = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AnimationClip), typeof(AudioClip), typeof(RuntimeAnimatorController), typeof(Material) };
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab = Engine.GetPrefab(path);
			if (prefab != null) return prefab;
			string file = Path.Combine(Engine.DataPath, "Resources", path);
			string key = file + "|" + systemTypeInstance.Name;
			Object o;
			if (cache.TryGetValue(key, out o) && o) return o;
			o = null;
			foreach (string ext in new[] { ".txt", ".json", ".bytes" })
				if (File.Exists(file + ext) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) { o = new TextAsset(File.ReadAllText(file + ext)); break; }
			if (o == null && File.Exists(file + ".png") && (systemTypeInstance == typeof(Object) || systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) || systemTypeInstance == typeof(Sprite)))
			{
				byte[] png = File.ReadAllBytes(file + ".png");
				Texture2D t = new Texture2D(BigEndian(png, 16), BigEndian(png, 20));
				o = systemTypeInstance == typeof(Sprite) ? (Object)Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f) : t;
			}
			if (o == null && File.Exists(file + ".anim") && systemTypeInstance.IsAssignableFrom(typeof(AnimationClip))) o = new AnimationClip();
			// A missing Sprite, texture, clip, controller or material still yields a blank
			// placeholder, and that placeholder is cached under the key. Unity's Resources.Load
			// returns null for a path it cannot find.
			if (o == null && Array.IndexOf(art, systemTypeInstance) >= 0) o = Placeholder(systemTypeInstance);
			if (o != null) { o.name = Path.GetFileName(path); cache[key] = o; }
			return o;
		}
		static int BigEndian(byte[] b, int at) { return b.Length < at + 4 ? 1 : (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }
		static Object Placeholder(Type t)
		{
			if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f);
			if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(100, 100);
			return (Object)Activator.CreateInstance(t, true);
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1080 by 1920 and dpi at 320, while Unity reports the real
		/// display. The camera conversions below depend on these numbers.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
		public static float dpi { get { return 320f; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float depth;
		public Color backgroundColor = Color.black;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (!c.enabled) continue;
					// The first enabled camera without the MainCamera tag is kept as a fallback,
					// so main can return an untagged camera. Unity's Camera.main returns null when
					// no enabled camera has that tag.
					if (c.tag == "MainCamera") return c;
					if (any == null) any = c;
				}
				return any;
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		/// <summary>
		/// This always maps as an orthographic camera with no rotation, whatever orthographic and
		/// the transform's rotation say. For example, orthographicSize 5 and the fixed 1080 by 1920
		/// screen give aspect 0.5625 and a view 5.625 units wide and 10 high, so viewport x 1 lies
		/// 2.8125 units right of the camera.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, bool>> queued = new List<KeyValuePair<KeyCode, bool>>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool touchSupported { get { return false; } }
		public static int touchCount { get { return 0; } }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>Host: a key or mouse button goes down (true) or up (false) at the next frame.</summary>
		public static void Queue(KeyCode key, bool pressed) { queued.Add(new KeyValuePair<KeyCode, bool>(key, pressed)); }
		/// <summary>Host: the pointer moves to a world point (seen through the main camera).</summary>
		public static void SetMouseWorld(Vector3 world)
		{
			Camera c = Camera.main;
			mousePosition = c != null ? c.WorldToScreenPoint(new Vector3(world.x, world.y, c.transform.position.z)) : world;
			mousePosition = new Vector3(mousePosition.x, mousePosition.y, 0f);
		}
		internal static void BeginFrame()
		{
			// one change per key a frame, so a press and its release fall in different frames
			HashSet<KeyCode> seen = new HashSet<KeyCode>();
			foreach (var q in queued.ToArray())
			{
				if (!seen.Add(q.Key)) continue;
				queued.Remove(q);
				if (q.Value) { if (held.Add(q.Key)) down.Add(q.Key); }
				else if (held.Remove(q.Key)) up.Add(q.Key);
			}
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		public static bool Pending { get { return queued.Count > 0; } }
	}

	// inspector attributes: they change nothing at run time
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public readonly Type[] Types; public RequireComponent(Type t) { Types = new[] { t }; } public RequireComponent(Type t, Type t2) { Types = new[] { t, t2 }; } }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get { return true; } }
		/// <summary>
		/// buildIndex is always -1 and isLoaded is always true here; in Unity they reflect the
		/// scene's place in the build settings and whether it is loaded.
		/// </summary>
		public int buildIndex { get { return -1; } }
	}
	public enum LoadSceneMode { Single = 0, Additive = 1 }
	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		/// <summary>
		/// The mode is ignored, and both overloads make the same Engine.LoadScene call. Unity keeps
		/// the open scenes when the mode is Additive.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName); }
	}
}
