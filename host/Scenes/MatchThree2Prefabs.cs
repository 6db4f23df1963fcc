// The prefabs the Match Three Two game scene wires into its inspector fields: one element prefab per
// PrefabsReferance field whose element has both a Logic and a UI class in MatchThreeTwo (built from
// that UI class's own fields, table driven), the effects of ReferanceHandler, and the board's tile
// and border image. Built once per run as assets (they live outside the scene, as prefabs do).
using System;
using System.Collections.Generic;
using System.Reflection;
using MatchThreeTwo;
using StandIn;
using UnityEngine;

namespace Host.Scenes
{
	/// <summary>
	/// Builds each prefab in code once and keeps it in static dictionaries, so later scenes of the
	/// same run get the same GameObjects. Element prefabs are built on first use of ElementNames or
	/// FillElements, and effect prefabs on the first FillReferences call.
	/// </summary>
	public static class MatchThree2Prefabs
	{
		// PrefabsReferance fields whose Logic or UI class is not named <field>Logic / <field>UI.
		static readonly Dictionary<string, string> ElementOf = new Dictionary<string, string>
		{
			{ "Balloon", "Ballons" }, { "BalloonMachine", "BallonsMachine" }, { "Bowling", "BossBowling" },
			{ "Cans", "BossCans" }, { "ColorRings", "BossRings" }, { "BubbleMachine", "BubblesMachine" }, { "PengiunIce", "PenguineIce" },
		};
		/// <summary>
		/// A field found here takes this UI type directly. Any other field looks for
		/// MatchThreeTwo.&lt;field&gt;UI in the assembly of PrefabsReferance.
		/// </summary>
		static readonly Dictionary<string, Type> UiOf = new Dictionary<string, Type>
		{
			{ "NormalCube", typeof(NormalCube) }, { "Balloon", typeof(BallonsUI) }, { "BalloonMachine", typeof(BallonsMachineUI) },
			{ "Bowling", typeof(BossBowlingUI) }, { "Cans", typeof(BossCansUI) }, { "ColorRings", typeof(BossRingsUI) },
			{ "BubbleMachine", typeof(BubblesMachineUI) }, { "PengiunIce", typeof(PenguineIceUI) }, { "Rocketship", typeof(RocketshipUI) },
		};

		// Child objects that start hidden (the UI classes show them).
		static readonly HashSet<string> Hidden = new HashSet<string>
		{
			"BackGlow", "MainSpriteAddative", "EffectA", "EffectB",
		};

		// Children some UI classes look up by name ("parent/child" hangs one under a field's child).
		static readonly string[] Bottles = { "bottle1", "bottle2", "bottle3", "bottle4", "bottle5", "bottle6", "bottle7", "bottle8", "bottle9", "bottle10", "bottle11", "bottle12", "bottle13", "bottle14" };
		/// <summary>
		/// Keys are PrefabsReferance field names. An entry such as "One/jar" puts "jar" under the
		/// child "One", which Element finds with Find after the field children are made.
		/// </summary>
		static readonly Dictionary<string, string[]> Named = new Dictionary<string, string[]>
		{
			{ "Cans", Bottles }, { "BossBottlesColor", Bottles }, { "Bowling", Bottles },
			{ "JarLineBoxes", Parts("jar", "HorizontalLeft", "HorizontalRight", "HorizontalMiddle", "VerticalUp", "VerticalDown", "VerticalMiddle", "One") },
			{ "LightWall", Parts("light", "UpLeft", "Up", "UpRight", "Right", "DownRight", "Down", "DownLeft", "Left", "Middle",
				"HorizontalLeft", "HorizontalRight", "HorizontalMiddle", "VerticalUp", "VerticalDown", "VerticalMiddle", "One") },
		};
		/// <summary>
		/// Puts the parent first, e.g. Parts("jar", "One", "Up") gives { "One/jar", "Up/jar" }.
		/// </summary>
		static string[] Parts(string child, params string[] parts) { return Array.ConvertAll(parts, p => p + "/" + child); }

		/// <summary>
		/// Stays null until Build runs; the null check is what makes Build run only once.
		/// </summary>
		static Dictionary<string, GameObject> elements;
		static Dictionary<string, GameObject> effects;

		/// <summary>The element kinds that have a prefab (PrefabsReferance field names).</summary>
		public static IEnumerable<string> ElementNames { get { Build(); return elements.Keys; } }

		/// <summary>Every element prefab PrefabsReferance holds, by field name.</summary>
		public static void FillElements(PrefabsReferance pr)
		{
			// Build returns at once when the prefabs already exist. Each key is a public field
			// name of PrefabsReferance, so GetField finds it by that name.
			Build();
			foreach (var e in elements) typeof(PrefabsReferance).GetField(e.Key).SetValue(pr, e.Value);
		}

		static void Build()
		{
			if (elements != null) return;
			elements = new Dictionary<string, GameObject>();
			Assembly code = typeof(PrefabsReferance).Assembly;
			foreach (FieldInfo f in typeof(PrefabsReferance).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.FieldType != typeof(GameObject)) continue;
				string element;
				// The element name is used only to check that a matching Logic class exists, e.g.
				// field "Balloon" needs MatchThreeTwo.BallonsLogic.
				if (!ElementOf.TryGetValue(f.Name, out element)) element = f.Name;
				Type ui;
				if (!UiOf.TryGetValue(f.Name, out ui)) ui = code.GetType("MatchThreeTwo." + f.Name + "UI");
				// A field with no UI class or no Logic class gets no prefab, and FillElements
				// leaves it as it is.
				if (ui == null || code.GetType("MatchThreeTwo." + element + "Logic") == null) continue;
				// The lambda captures this iteration's name and ui, so each asset is built for its
				// own field.
				string name = f.Name;
				elements[name] = Engine.BuildAsset(() => Element(name, ui));
			}
		}

		/// <summary>An element prefab: the UI class on the root, and for each of its fields a child or
		/// art of the field's type, named after the field. Its picture (MainSprite, else its first sprite,
		/// else a child "Sprite") is also what the objective bar shows and what flies there.</summary>
		static GameObject Element(string name, Type ui)
		{
			GameObject go = Make.Obj(name);
			go.AddComponent<Animator>();
			PlayObjectBaseUI c = (PlayObjectBaseUI)go.AddComponent(ui);
			var fields = new List<FieldInfo>();
			// Walks from the UI class up to, but not including, PlayObjectBaseUI, and takes each
			// class's own fields only. The fields of PlayObjectBaseUI and its bases are not filled
			// from the table.
			for (Type t = ui; t != typeof(PlayObjectBaseUI); t = t.BaseType)
				fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			SpriteRenderer picture = null;
			// When the UI class declares no SpriteRenderer field, a child "Sprite" showing the
			// element's own art gives the prefab its picture.
			if (!fields.Exists(f => f.FieldType == typeof(SpriteRenderer)))
				(picture = Make.Sprite(go.transform, "Sprite")).sprite = Make.Art(name);
			foreach (FieldInfo f in fields)
			{
				// Only public fields and fields marked SerializeField are filled, the ones the
				// inspector would show.
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
				object v = Value(go.transform, name, f);
				if (v != null) f.SetValue(c, v);
				// The first SpriteRenderer filled becomes the picture, and MainSprite overrides
				// it. With fields Back then MainSprite, picture ends as MainSprite; with
				// MainSprite then Back, it stays MainSprite.
				if (v is SpriteRenderer r && (picture == null || f.Name == "MainSprite")) picture = r;
			}
			string[] named;
			if (Named.TryGetValue(name, out named))
				foreach (string n in named)
				{
					// With no slash, IndexOf gives -1 and Substring(0) is the whole name, so
					// "bottle3" hangs under the root. "One/jar" has slash 3 and hangs "jar" under
					// the child "One".
					int slash = n.IndexOf('/');
					Transform parent = slash < 0 ? go.transform : go.transform.Find(n.Substring(0, slash));
					Child(parent, n.Substring(slash + 1), name);
				}
			// The same renderer is the objective bar's sprite and the object cloned for the curve
			// to the bar.
			c.objectiveBarSprite = picture;
			c.cloneForObjectiveCurveMovement = picture.gameObject;
			return go;
		}

		/// <summary>
		/// Maps a field's type to a new value. Null means the type is not handled, and Element
		/// leaves the field at its default.
		/// </summary>
		static object Value(Transform root, string element, FieldInfo f)
		{
			Type t = f.FieldType;
			// The art key is "<element>.<field>", e.g. "Balloon.MainSprite". Child and the sprite
			// lists use the same key.
			string art = element + "." + f.Name;
			if (t == typeof(Sprite)) return Make.Art(art);
			if (t == typeof(Sprite[])) return Make.Arts(art, 6);
			if (t == typeof(List<Sprite>)) return new List<Sprite>(Make.Arts(art, 6));
			if (t == typeof(Transform)) return Child(root, f.Name, element).transform;
			// Fields ending in Prefab or Effect become separate assets with no parent. Other
			// GameObject fields become children of the element with their own Animator.
			if (t == typeof(GameObject) && (f.Name.EndsWith("Prefab") || f.Name.EndsWith("Effect")))
				return Engine.BuildAsset(() => Child(null, f.Name, element));
			if (t == typeof(GameObject)) { GameObject ch = Child(root, f.Name, element); ch.AddComponent<Animator>(); return ch; }
			// Child always makes its object through Make.Sprite, so a SpriteRenderer is there to
			// fetch.
			if (t == typeof(SpriteRenderer)) return Child(root, f.Name, element).GetComponent<SpriteRenderer>();
			if (t == typeof(SpriteMask)) { SpriteMask m = Make.Obj<SpriteMask>(f.Name, root); m.sprite = Make.Art(art); return m; }
			if (t == typeof(Animator)) return Make.Obj<Animator>(f.Name, root);
			if (t == typeof(TextMesh)) { Make.Obj<MeshRenderer>(f.Name, root); return root.Find(f.Name).gameObject.AddComponent<TextMesh>(); }
			if (t == typeof(GameObject[]) || t == typeof(SpriteRenderer[]))
			{
				// GameObject arrays get four children and SpriteRenderer arrays two, each named
				// after the field plus its index, e.g. field "Parts" gives "Parts0" to "Parts3".
				int n = t == typeof(GameObject[]) ? 4 : 2;
				Array a = Array.CreateInstance(t.GetElementType(), n);
				for (int i = 0; i < n; i++)
				{
					GameObject ch = Child(root, f.Name + i, element);
					a.SetValue(t == typeof(GameObject[]) ? (object)ch : ch.GetComponent<SpriteRenderer>(), i);
				}
				return a;
			}
			return null;
		}

		/// <summary>
		/// Each child is a sprite object named after its field. Names in Hidden start inactive
		/// whichever element they belong to.
		/// </summary>
		static GameObject Child(Transform root, string field, string element)
		{
			SpriteRenderer r = Make.Sprite(root, field);
			r.sprite = Make.Art(element + "." + field);
			if (Hidden.Contains(field)) r.gameObject.SetActive(false);
			return r.gameObject;
		}

		/// <summary>ReferanceHandler's art, colours and effect prefabs.</summary>
		public static void FillReferences(MatchThreeTwo.ReferanceHandler r)
		{
			// The assignments below come after FillSprites, so these fields end with the values
			// set here.
			Make.FillSprites(r);
			r.Items = Make.Arts("Items", 6);
			r.ItemsFront = Make.Arts("ItemsFront", 6);
			r.JarColors = Make.Arts("JarColors", 6);
			r.CubeBombColors = Make.Arts("CubeBombColors", 6);
			r.CubeMissleColors = Make.Arts("CubeMissleColors", 6);
			r.ToasterToast = Make.Arts("ToasterToast", 6);
			r.ColorBomb = Make.Arts("ColorBomb", 6);
			r.Lego = Make.Arts("Lego", 6);
			r.Ballons = Make.Arts("Ballons", 6);
			r.CubeMissleFillColors = new[] { Color.blue, Color.red, Color.yellow, Color.magenta, Color.green, Color.cyan };
			r.TileColors = new Color[2];
			r.ColorReferance = null;
			r.TextColor = new[] { Color.white, Color.yellow, Color.green };
			// The effect prefabs are made on the first call only and shared by every
			// ReferanceHandler filled later. The art and colours above are rebuilt on each call.
			if (effects == null)
			{
				effects = new Dictionary<string, GameObject>();
				foreach (FieldInfo f in typeof(MatchThreeTwo.ReferanceHandler).GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (f.FieldType == typeof(GameObject))
					{
						string name = f.Name;
						effects[name] = Engine.BuildAsset(() => Effect(name));
					}
			}
			// Every public GameObject field of ReferanceHandler gets a prefab, because Effect
			// gives any name it does not list a bare ParticleSystem.
			foreach (var e in effects) typeof(MatchThreeTwo.ReferanceHandler).GetField(e.Key).SetValue(r, e.Value);
		}

		static GameObject Effect(string name)
		{
			GameObject go = Make.Obj(name);
			switch (name)
			{
				case "ItemExplodeEffect":
					go.AddComponent<ExplodeEffect>().duration = 0.3f;
					// Four sprite parts, each carrying its own BreakShapeMonoData.
					for (int i = 0; i < 4; i++) Make.Sprite(go.transform, "part" + i).gameObject.AddComponent<BreakShapeMonoData>();
					break;
				case "CurveSprite":
				case "ColorSwitchProjectile":
					go.AddComponent<SpriteRenderer>().sprite = Make.Art(name);
					go.AddComponent<MatchThreeTwo.CurveLerp>().duration = 0.3f;
					break;
				case "EndGameBoostTrailEffect":
				case "BossProjectileTrail":
					go.AddComponent<MatchThreeTwo.CurveLerp>().duration = 0.3f;
					go.AddComponent<TrailRenderer>();
					Make.Sprite(go.transform, "Main - Sprite");
					Make.Sprite(go.transform, "Front - Sprite");
					break;
				case "ScoreText": go.AddComponent<MeshRenderer>(); go.AddComponent<TextMesh>(); break;
				case "RocketEffect":
					StripesEffect se = go.AddComponent<StripesEffect>();
					se.tileSpeed = 0.02f;
					se.scaleM = 2f;
					foreach (string side in new[] { "left", "right" })
					{
						Transform s = Make.Sprite(go.transform, side).transform;
						Make.Sprite(s, "color_change");
						Make.Sprite(s, "color_const");
					}
					// SizeRef is kept with its renderer disabled, so it is never drawn.
					Make.Sprite(go.transform, "SizeRef").enabled = false;
					break;
				case "CubeVerticalRocketEffect":
				case "CubeHorizontalRocketEffect":
					MatchThreeTwo.RocketEffect re = go.AddComponent<MatchThreeTwo.RocketEffect>();
					// Vertical is true only for "CubeVerticalRocketEffect"; the horizontal case
					// gets false.
					re.Vertical = name.StartsWith("CubeVertical");
					re.Speed = 0.3f;
					re.Missles = new[] { Make.Sprite(go.transform, "Missle0").transform, Make.Sprite(go.transform, "Missle1").transform };
					break;
				case "Lightning":
					ColorDestroyEffect cd = go.AddComponent<ColorDestroyEffect>();
					cd.originmat = new Material(Shader.Find("Lightning"));
					cd.partPrefab = Make.Sprite(go.transform, "part").gameObject;
					// The part template and the arm start inactive.
					cd.partPrefab.SetActive(false);
					Make.Sprite(go.transform, "arm").gameObject.SetActive(false);
					break;
				default: go.AddComponent<ParticleSystem>(); break;
			}
			return go;
		}

		/// <summary>The board's tile: Tile with its image.</summary>
		public static GameObject Tile()
		{
			// Nothing caches this asset, so each call to Tile builds a new one.
			return Engine.BuildAsset(() =>
			{
				GameObject go = Make.Obj("Tile");
				MatchThreeTwo.Tile t = go.AddComponent<MatchThreeTwo.Tile>();
				t.TileImage = go.AddComponent<SpriteRenderer>();
				t.TileImage.sprite = Make.Art("TileImage");
				return go;
			});
		}

		/// <summary>The tile and border picture (its material takes the atlas cell the tile sets).</summary>
		public static GameObject EmptyImage()
		{
			return Engine.BuildAsset(() =>
			{
				SpriteRenderer r = Make.Sprite(null, "EmptyImage");
				// The material uses the "TileEdges" shader.
				r.sharedMaterial = new Material(Shader.Find("TileEdges"));
				return r.gameObject;
			});
		}
	}
}
