// The start's typed commands: wait, click, tap, drag, key, scene, show, prefs, set, call, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public class Commands
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public void Run(string line)
		{
			string[] w = Split(line);
			if (w.Length == 0 || w[0].StartsWith("#")) return;
			Console.Out.WriteLine("> " + line.Trim());
			try { Execute(w); }
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is MissingMemberException)
			{
				Console.Out.WriteLine("! " + e.Message);
			}
		}

		void Execute(string[] w)
		{
			switch (w[0])
			{
				case "wait": Engine.Run(F(w[1])); break;
				case "click": Click(string.Join(" ", w.Skip(1))); break;
				case "tap":
					Input.SetMouseWorld(new Vector3(F(w[1]), F(w[2]), 0f));
					Input.Queue(KeyCode.Mouse0, true); Engine.Step();
					Input.Queue(KeyCode.Mouse0, false); Engine.Step();
					break;
				case "drag": Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
				case "key":
					KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
					// "key K down" / "key K up" hold a key across other commands (Shift while clicking or dragging)
					if (w.Length < 3 || w[2] == "down") { Input.Queue(k, true); Engine.Step(); }
					if (w.Length < 3 || w[2] == "up") { Input.Queue(k, false); Engine.Step(); }
					break;
				case "scene": SceneManager.LoadScene(w[1]); Engine.Step(); break;
				case "show": Show(w.Length > 1 ? string.Join(" ", w.Skip(1)) : null); break;
				case "prefs": foreach (string p in PlayerPrefs.Dump()) Console.Out.WriteLine(p); break;
				case "set": Set(w[1], w[2], string.Join(" ", w.Skip(3))); break;
				case "call": Call(w[1], w[2], w.Skip(3).ToArray()); break;
				case "quit": Engine.QuitRequested = true; break;
				default: throw new ArgumentException("unknown command: " + w[0]);
			}
		}

		static float F(string s) { return float.Parse(s, Inv); }

		static string[] Split(string line)
		{
			List<string> parts = new List<string>();
			StringBuilder cur = null;
			bool quoted = false;
			foreach (char c in line.Trim())
			{
				if (c == '"') { quoted = !quoted; cur = cur ?? new StringBuilder(); continue; }
				if (char.IsWhiteSpace(c) && !quoted) { if (cur != null) { parts.Add(cur.ToString()); cur = null; } continue; }
				(cur = cur ?? new StringBuilder()).Append(c);
			}
			if (cur != null) parts.Add(cur.ToString());
			return parts.ToArray();
		}

		/// <summary>The object named by a name or an "a/b" path (its last parts), active ones first.</summary>
		public static GameObject Find(string path, bool activeOnly)
		{
			GameObject fallback = null;
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				if (!Matches(go, path)) continue;
				if (go.activeInHierarchy) return go;
				if (fallback == null) fallback = go;
			}
			return activeOnly ? null : fallback;
		}
		static bool Matches(GameObject go, string path)
		{
			string[] parts = path.Split('/');
			Transform t = go.transform;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != parts[i]) return false;
			return true;
		}
		public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

		static void Click(string path)
		{
			GameObject go = Find(path, true);
			if (go == null) throw new ArgumentException("no active object " + path);
			Button b = go.GetComponent<Button>();
			if (b == null) throw new ArgumentException(path + " is no button");
			// as the event system does, an exception in a click handler is logged and the frame goes on
			try { if (!b.Press()) { Console.Out.WriteLine("! " + path + " is not interactable"); return; } }
			catch (Exception e) { Debug.LogException(e); }
			Engine.Step();
		}

		static void Drag(float x1, float y1, float x2, float y2)
		{
			const int steps = 10;
			Input.SetMouseWorld(new Vector3(x1, y1, 0f));
			Input.Queue(KeyCode.Mouse0, true); Engine.Step();
			for (int i = 1; i <= steps; i++)
			{
				Input.SetMouseWorld(new Vector3(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps, 0f));
				Engine.Step();
			}
			Input.Queue(KeyCode.Mouse0, false); Engine.Step();
		}

		static void Show(string under)
		{
			IEnumerable<GameObject> tops;
			if (under == null) tops = Engine.Roots();
			else
			{
				GameObject g = Find(under, true);
				if (g == null) throw new ArgumentException("no active object " + under);
				tops = new[] { g };
			}
			foreach (GameObject top in tops) ShowTree(top.transform);
		}
		static void ShowTree(Transform t)
		{
			if (!t.gameObject.activeSelf) return;
			Console.Out.WriteLine(Describe(t));
			foreach (Transform c in t) ShowTree(c);
		}
		public static string Describe(Transform t)
		{
			Vector3 p = t.position;
			StringBuilder sb = new StringBuilder(PathOf(t));
			sb.Append(string.Format(Inv, " ({0:0.##}, {1:0.##})", p.x, p.y));
			SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
			if (sr != null && sr.enabled && sr.sprite != null) sb.Append(" sprite=").Append(sr.sprite.name);
			Image im = t.GetComponent<Image>();
			if (im != null && im.enabled && im.sprite != null) sb.Append(" image=").Append(im.sprite.name);
			Text tx = t.GetComponent<Text>();
			if (tx != null && tx.enabled) sb.Append(" text=\"").Append(tx.text).Append('"');
			TextMesh tm = t.GetComponent<TextMesh>();
			if (tm != null) sb.Append(" text=\"").Append(tm.text).Append('"');
			InputField inf = t.GetComponent<InputField>();
			if (inf != null) sb.Append(" input=\"").Append(inf.text).Append('"');
			Dropdown dd = t.GetComponent<Dropdown>();
			if (dd != null && dd.options.Count > 0) sb.Append(" dropdown=\"").Append(dd.options[dd.value].text).Append('"');
			Button b = t.GetComponent<Button>();
			if (b != null) sb.Append(b.interactable ? " [button]" : " [button, off]");
			return sb.ToString();
		}

		static Component Target(string path, string member, out string name)
		{
			int dot = member.LastIndexOf('.');
			if (dot < 0) throw new ArgumentException("write <Component>.<member>");
			string type = member.Substring(0, dot);
			name = member.Substring(dot + 1);
			GameObject go = Find(path, false);
			if (go == null) throw new ArgumentException("no object " + path);
			Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == type || x.GetType().FullName == type);
			if (c == null) throw new ArgumentException(path + " has no " + type);
			if (c is IAPMobile) throw new ArgumentException("IAPMobile is the store's: only billing may call it");
			return c;
		}

		static void Set(string path, string member, string value)
		{
			string name;
			Component c = Target(path, member, out name);
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			FieldInfo f = c.GetType().GetField(name, all);
			if (f != null) { f.SetValue(c, Convert(value, f.FieldType)); return; }
			PropertyInfo p = c.GetType().GetProperty(name, all);
			if (p == null || !p.CanWrite) throw new MissingMemberException(c.GetType().Name + " has no field " + name);
			p.SetValue(c, Convert(value, p.PropertyType));
		}

		static void Call(string path, string member, string[] args)
		{
			string name;
			Component c = Target(path, member, out name);
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(x => x.Name == name && x.GetParameters().Count(pp => !pp.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length)
				.FirstOrDefault();
			if (m == null) throw new MissingMemberException(c.GetType().Name + " has no method " + name + " taking " + args.Length + " arguments");
			ParameterInfo[] ps = m.GetParameters();
			object[] values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++) values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
			object r;
			try { r = m.Invoke(m.IsStatic ? null : c, values); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			if (r is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			else if (r != null) Console.Out.WriteLine("= " + r);
			Engine.Step();
		}

		static object Convert(string s, Type t)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
			if (t == typeof(Vector3) || t == typeof(Vector2))
			{
				float[] v = s.Split(',').Select(F).ToArray();
				Vector3 r = new Vector3(v[0], v.Length > 1 ? v[1] : 0f, v.Length > 2 ? v[2] : 0f);
				return t == typeof(Vector2) ? (object)(Vector2)r : r;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				GameObject go = Find(s, false);
				if (go == null) throw new ArgumentException("no object " + s);
				return t == typeof(GameObject) ? (object)go : t == typeof(Transform) ? go.transform : go.GetComponent(t);
			}
			return System.Convert.ChangeType(s, t, Inv);
		}
	}
}
