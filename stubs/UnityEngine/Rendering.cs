// Stands in for the Unity engine's rendering types (renderers, sprites, textures, materials,
// sorting layers, text meshes, canvases). Nothing is drawn: each type holds the values the code
// sets and reads back, sprites and renderers report their bounds, textures keep real pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

	public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

	/// <summary>Sorting layers are known by name; a name is registered the first time it is used.
	/// A layer named by a number ("1".."111") gets that number as its id and value, "Default" is 0.</summary>
	public struct SortingLayer
	{
		static readonly Dictionary<string, int> idByName = new Dictionary<string, int> { { "Default", 0 } };
		static readonly Dictionary<int, string> nameById = new Dictionary<int, string> { { 0, "Default" } };
		static int nextId = 100000;

		internal static int IdFromName(string name)
		{
			if (string.IsNullOrEmpty(name)) return 0;
			if (!idByName.TryGetValue(name, out int id))
			{
				id = int.TryParse(name, out int n) && !nameById.ContainsKey(n) ? n : nextId++;
				idByName[name] = id;
				nameById[id] = name;
			}
			return id;
		}

		internal static string NameFromId(int id) => nameById.TryGetValue(id, out string n) ? n : "";

		public static int GetLayerValueFromID(int id) => id;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	/// <summary>Holds the shader properties set on it; a copy gets its own property tables.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Shader shader;

		Material() : this((Shader)null) { }

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

		public Material(Material source)
		{
			if (ReferenceEquals(source, null)) throw new ArgumentNullException(nameof(source));
			shader = source.shader;
			name = source.name;
			foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
			foreach (var kv in source.vectors) vectors[kv.Key] = kv.Value;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
		}

		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetVector(string name, Vector4 value) => vectors[name] = value;
		public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : default;
		public void SetTexture(string name, Texture value) => textures[name] = value;
		public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture v) ? v : null;

		protected internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };

		/// <summary>The material a renderer starts with (Unity's default sprite material).</summary>
		internal static readonly Material DefaultSprite = new Material((Shader)null) { name = "Sprites-Default" };
	}

	public class Texture : Object
	{
		protected int m_Width, m_Height;
		public int width => m_Width;
		public int height => m_Height;
	}

	/// <summary>A texture with real pixel storage (allocated on first write; unwritten pixels read
	/// as the fill colour, opaque white).</summary>
	public class Texture2D : Texture
	{
		Color fill = Color.white;
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			if (width < 0 || height < 0) throw new ArgumentException("Texture2D size must not be negative");
			m_Width = width; m_Height = height;
		}

		int w => m_Width;
		int h => m_Height;

		Color[] Pixels()
		{
			if (pixels == null)
			{
				pixels = new Color[w * h];
				for (int i = 0; i < pixels.Length; i++) pixels[i] = fill;
			}
			return pixels;
		}

		// Unity clamps out-of-range coordinates (the default wrap mode is Repeat for GetPixel, but
		// the code only reads inside the texture).
		int Index(int x, int y)
		{
			x = Mathf.Clamp(x, 0, w - 1);
			y = Mathf.Clamp(y, 0, h - 1);
			return y * w + x;
		}

		public Color GetPixel(int x, int y)
		{
			if (w == 0 || h == 0) return fill;
			return pixels == null ? fill : pixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			Pixels()[y * w + x] = color;
		}

		/// <summary>All pixels, row by row from the bottom-left.</summary>
		public Color[] GetPixels() => (Color[])Pixels().Clone();

		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	/// <summary>A sprite: a rect of a texture with a pivot and pixels-per-unit; bounds are in local
	/// units around the pivot, like Unity's.</summary>
	public class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;
		Vector2 m_Pivot;     // in pixels, from the rect's bottom-left
		float m_PixelsPerUnit = 100f;

		Sprite() { }

		public Texture2D texture => m_Texture;
		public Rect rect => m_Rect;
		public Vector2 pivot => m_Pivot;
		public float pixelsPerUnit => m_PixelsPerUnit;

		public Bounds bounds
		{
			get
			{
				var size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
				var center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit,
					(m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}

		/// <summary>pivot is normalised (0..1 of the rect), as in Unity.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			if (ReferenceEquals(texture, null)) throw new ArgumentNullException(nameof(texture));
			if (pixelsPerUnit <= 0f) pixelsPerUnit = 100f;
			return new Sprite
			{
				name = "",
				m_Texture = texture,
				m_Rect = rect,
				m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
				m_PixelsPerUnit = pixelsPerUnit,
			};
		}

		/// <summary>For the host: a blank sprite named after the field it fills, widthUnits x
		/// heightUnits world units at 100 pixels per unit, pivot in the centre.</summary>
		public static Sprite CreatePlaceholder(string name, float widthUnits = 1f, float heightUnits = 1f)
		{
			int pw = Math.Max(1, (int)Math.Round(widthUnits * 100f));
			int ph = Math.Max(1, (int)Math.Round(heightUnits * 100f));
			var tex = new Texture2D(pw, ph) { name = name };
			var s = Create(tex, new Rect(0, 0, pw, ph), new Vector2(0.5f, 0.5f), 100f);
			s.name = name;
			return s;
		}

		internal static Bounds WorldBounds(Sprite sprite, Transform t)
		{
			if (ReferenceEquals(sprite, null) || sprite == null) return new Bounds(t.position, Vector3.zero);
			Bounds b = sprite.bounds;
			float x0 = b.center.x - b.size.x * 0.5f, x1 = b.center.x + b.size.x * 0.5f;
			float y0 = b.center.y - b.size.y * 0.5f, y1 = b.center.y + b.size.y * 0.5f;
			var corners = new[] { t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)), t.TransformPoint(new Vector3(x1, y1, 0f)) };
			Vector3 lo = corners[0], hi = corners[0];
			foreach (Vector3 c in corners)
			{
				lo = new Vector3(Math.Min(lo.x, c.x), Math.Min(lo.y, c.y), Math.Min(lo.z, c.z));
				hi = new Vector3(Math.Max(hi.x, c.x), Math.Max(hi.y, c.y), Math.Max(hi.z, c.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	/// <summary>A renderer holds its sorting, material and enabled state; it draws nothing.</summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] int m_SortingOrder;
		[SerializeField] int m_SortingLayerID;
		[SerializeField] Material m_Material = Material.DefaultSprite;
		[NonSerialized] bool m_MaterialIsInstance;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
		public string sortingLayerName
		{
			get => SortingLayer.NameFromId(m_SortingLayerID);
			set => m_SortingLayerID = SortingLayer.IdFromName(value);
		}

		public Material sharedMaterial
		{
			get => m_Material;
			set { m_Material = value; m_MaterialIsInstance = false; }
		}

		/// <summary>As in Unity: the first read makes this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!m_MaterialIsInstance)
				{
					m_Material = m_Material == null ? new Material((Shader)null) : new Material(m_Material);
					m_MaterialIsInstance = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_MaterialIsInstance = true; }
		}

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] SpriteDrawMode m_DrawMode;
		[SerializeField] SpriteMaskInteraction m_MaskInteraction;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
		public SpriteDrawMode drawMode { get => m_DrawMode; set => m_DrawMode = value; }
		public SpriteMaskInteraction maskInteraction { get => m_MaskInteraction; set => m_MaskInteraction = value; }

		/// <summary>World-space box of the sprite under this transform (position, rotation, lossy scale).</summary>
		public override Bounds bounds => Sprite.WorldBounds(m_Sprite, transform);
	}

	public class SpriteMask : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] bool m_IsCustomRangeActive;
		[SerializeField] int m_FrontSortingOrder;
		[SerializeField] int m_FrontSortingLayerID;
		[SerializeField] int m_BackSortingOrder;
		[SerializeField] int m_BackSortingLayerID;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public bool isCustomRangeActive { get => m_IsCustomRangeActive; set => m_IsCustomRangeActive = value; }
		public int frontSortingOrder { get => m_FrontSortingOrder; set => m_FrontSortingOrder = value; }
		public int frontSortingLayerID { get => m_FrontSortingLayerID; set => m_FrontSortingLayerID = value; }
		public int backSortingOrder { get => m_BackSortingOrder; set => m_BackSortingOrder = value; }
		public int backSortingLayerID { get => m_BackSortingLayerID; set => m_BackSortingLayerID = value; }

		public override Bounds bounds => Sprite.WorldBounds(m_Sprite, transform);
	}

	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	/// <summary>The renderer that sits next to a TextMesh (the code reaches it as GetComponent&lt;Renderer&gt;()).</summary>
	public class MeshRenderer : Renderer { }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Color m_Color = Color.white;

		public string text { get => m_Text; set => m_Text = value; }
		public Color color { get => m_Color; set => m_Color = value; }
	}

	/// <summary>A text resource; Resources.Load makes one from a .txt file.</summary>
	public class TextAsset : Object
	{
		readonly string m_Text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text ?? ""; }
		public string text => m_Text;
		public override string ToString() => m_Text;
	}

	public class Canvas : Behaviour { }

	public class CanvasRenderer : Component { }
}
