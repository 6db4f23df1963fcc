// The Bubble Shooter prefabs: one ball prefab for each PrefabReferance field whose kind has its Logic and
// UI class, built from one table (the UI script, its clip names); the UI script's inspector fields are
// filled by their types: a child SpriteRenderer (the first is the objective-bar sprite), placeholder
// sprites, child transforms, animators, inactive child objects. Each ball root has a CircleCollider2D on
// layer 12 (InputHandler's ray stops on balls) and a kinematic Rigidbody2D (falling balls turn dynamic).
// Also the effects the ReferanceHandler hands out, the path dot, and the Resources prefab
// "GameSpecific/bubbleshooter/rescue_char/rescue_char" (the rescued chicken).
using System;
using System.Collections.Generic;
using System.Reflection;
using BubbleShooter;
using StandIn;
using UnityEngine;

namespace Host.Scenes
{
	public static class BubbleShooterPrefabs
	{
		public const int WallLayer = 9, PassLayer = 10, StopLayer = 11, BallLayer = 12, TopBarLayer = 13;
		public const string RescueChar = "GameSpecific/bubbleshooter/rescue_char/rescue_char";

		static readonly (string field, Type ui, string clips)[] Kinds =
		{
			("NORMAL_BUBBLE", typeof(NormalBallUI), null), ("FIREBALL", typeof(FireBallUI), null), ("BOMB", typeof(BombUI), null),
			("MINI_BOMB", typeof(MiniBombUI), null), ("MULTI_COLOR_BOMB", typeof(MultiColorBombUI), null), ("ROCKETS", typeof(MisslesUI), null),
			("WOOD", typeof(WoodUI), null), ("ICE", typeof(IceUI), null), ("CHANGE_COLOR", typeof(ChangeColorUI), null),
			("SPIKE", typeof(SpikeUI), null), ("BOUNCER", typeof(BouncerUI), "hit"), ("FOAM", typeof(FoamUI), "idle"),
			("WIND_FAN", typeof(WindFanUI), null), ("WIND_FAN_WIND", typeof(WindFanWindUI), null), ("CHAIN_AND_LOCK", typeof(ChainAndLockUI), null),
			("TOGGLE", typeof(ToggleUI), null), ("CLOUD", typeof(CloudUI), "idle"), ("EARTH", typeof(EarthUI), null),
			("BALLOON", typeof(BalloonUI), "idle"), ("DEATH", typeof(DeathUI), null), ("SPIKE_TOGGLE", typeof(SpikeToggleUI), "on,off"),
			("GLASS", typeof(GlassUI), null), ("BRICKS", typeof(BrickUI), null), ("GHOST", typeof(GhostUI), null),
			("CHAIN_REACTION", typeof(ChainReactionUI), null), ("SPINNER_BIG_CENTER", typeof(SpinnerBigCenterUI), null),
			("SPINNER_BIG_EDGE", typeof(SpinnerBigEdgeUI), null), ("SPINNER_SMALL", typeof(SpinnerSmallUI), null),
			("CONVEYOR_BALT", typeof(ConveyorBeltUI), null), ("SPACESHIP", typeof(SpaceshipUI), null), ("BAT", typeof(BatUI), "idle,fly"),
			("ICE_MACHINE", typeof(IceMachineUI), "Shake3"), ("ICE_FRONT", typeof(IceFrontUI), null), ("EARTH_BOMB", typeof(EarthBombUI), "Shake3"),
			("JELLY", typeof(JellyUI), "Shake3"), ("RESCUE", typeof(RescueUI), null),
		};

		static Dictionary<string, GameObject> balls;

		public static void Register()
		{
			Engine.PrefabBuilders[RescueChar] = Chicken;
		}

		/// <summary>Fills the scene's PrefabReferance; the prefabs are built once a run.</summary>
		public static void Fill(PrefabReferance refs)
		{
			if (balls == null)
			{
				balls = new Dictionary<string, GameObject>();
				foreach (var k in Kinds) balls[k.field] = Engine.BuildAsset(() => Ball(k.field, k.ui, k.clips));
			}
			foreach (var k in Kinds) Make.Set(refs, k.field, balls[k.field]);
		}

		static GameObject Ball(string kind, Type ui, string clips)
		{
			GameObject go = new GameObject(kind);
			go.layer = BallLayer;
			go.AddComponent<CircleCollider2D>().radius = 0.5f;
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			BallBaseUI script = (BallBaseUI)go.AddComponent(ui);
			string prefix = kind == "NORMAL_BUBBLE" ? "" : kind + ".";
			for (Type t = ui; t != typeof(BallBaseUI); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					object v = Value(go, f, kind, prefix, clips);
					if (v != null) f.SetValue(script, v);
				}
			if (clips != null) go.AddComponent<Animation>();
			script.objectiveBarSprite = go.GetComponentInChildren<SpriteRenderer>(true);
			return go;
		}

		static object Value(GameObject go, FieldInfo f, string kind, string prefix, string clips)
		{
			Type t = f.FieldType;
			if (t == typeof(SpriteRenderer))
			{
				bool main = f.Name == "MainSprite" || f.Name.StartsWith("SizeRef");
				SpriteRenderer r = Make.Sprite(go.transform, f.Name);
				r.sprite = Make.Art(main ? kind : prefix + f.Name);
				if (f.Name == "MainSpriteAddative" || f.Name == "CornerSprite") r.gameObject.SetActive(false);
				return r;
			}
			if (t == typeof(Sprite)) return Make.Art(prefix + f.Name);
			if (t == typeof(Sprite[])) return Make.Arts(prefix + f.Name, 6);
			if (t == typeof(Transform)) return Make.Obj(f.Name, go.transform).transform;
			if (t == typeof(Animator)) return Make.Obj<Animator>(f.Name, go.transform);
			if (t == typeof(AnimationClip[])) return Clips(clips);
			if (t == typeof(GameObject[]))
			{
				GameObject[] a = new GameObject[2];
				for (int i = 0; i < a.Length; i++) { a[i] = Make.Sprite(go.transform, f.Name + i).gameObject; a[i].SetActive(false); }
				return a;
			}
			if (t == typeof(GameObject))
			{
				GameObject part = Make.Sprite(go.transform, f.Name).gameObject;
				if (f.Name == "DestroyEffectMissles") Rockets(part);
				part.SetActive(false);
				return part;
			}
			return null;
		}

		static AnimationClip[] Clips(string names)
		{
			string[] n = (names ?? "idle").Split(',');
			AnimationClip[] a = new AnimationClip[n.Length];
			for (int i = 0; i < n.Length; i++) a[i] = new AnimationClip { name = n[i], length = 0.5f };
			return a;
		}

		// The rockets' blast: two missiles fly out to both sides, then it hides itself.
		static void Rockets(GameObject part)
		{
			BlockBlastTwo.RocketEffect e = part.AddComponent<BlockBlastTwo.RocketEffect>();
			e.Speed = 0.4f;
			e.Missles = new[] { Make.Sprite(part.transform, "Missle0").transform, Make.Sprite(part.transform, "Missle1").transform };
		}

		// The chicken in a rescue bubble: RescueChar plays its idles on the Animator and opens the parachute as it falls.
		static GameObject Chicken()
		{
			GameObject go = new GameObject("rescue_char");
			SpriteRenderer body = Make.Sprite(go.transform, "char");
			body.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(Clips("sad_idle_1,sad_idle_2,happy_idle_1,happy_idle_2"));
			Make.Sprite(body.transform, "Parachut", 0f, 0.8f).gameObject.SetActive(false);
			return go;
		}

		// ---- effects the ReferanceHandler hands out (pooled by prefab) ----
		public static GameObject Effect(string name)
		{
			return Engine.BuildAsset(() => Make.Sprite(null, name).gameObject);
		}

		/// <summary>A popped bubble's shards: each part flies off and the effect hides itself when all are done.</summary>
		public static GameObject ExplodeEffect()
		{
			return Engine.BuildAsset(() =>
			{
				GameObject go = new GameObject("ExplodeEffect");
				ExplodeEffect e = go.AddComponent<ExplodeEffect>();
				e.duration = 0.4f;
				e.uvforceScale = 0.05f;
				e.vforce = Vector2.one;
				e.gravity = 0.005f;
				for (int i = 0; i < 4; i++)
				{
					SpriteRenderer part = Make.Sprite(go.transform, "Shard" + i);
					part.gameObject.AddComponent<BreakShapeMonoData>().averageUV = new Vector2(i % 2, i / 2);
				}
				return go;
			});
		}

		public static GameObject ScoreText()
		{
			return Engine.BuildAsset(() =>
			{
				GameObject go = new GameObject("ScoreText");
				go.AddComponent<MeshRenderer>();
				go.AddComponent<TextMesh>();
				return go;
			});
		}

		/// <summary>The curve a bat or spaceship flies along.</summary>
		public static GameObject Curve()
		{
			return Engine.BuildAsset(() => Make.Obj<BlockBlastTwo.CurveLerp>("CurveSprite").gameObject);
		}

		public static GameObject PathDot()
		{
			return Engine.BuildAsset(() =>
			{
				SpriteRenderer r = Make.Sprite(null, "BallPathDot");
				r.transform.localScale = Vector3.one * 0.15f;
				r.gameObject.AddComponent<BallPathScript>().balls = Make.Arts("balls", 3);
				return r.gameObject;
			});
		}
	}
}
