// Stand-in for Unity's 2D physics: ray casts against the scene's enabled circle and box colliders on active
// objects, and rigidbodies that move by their velocity each frame. No contacts or forces beyond that.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
		/// <summary>
		/// Any name made only of digits gives that number as the layer here, and "Default" gives 0;
		/// Unity looks the name up in the project's layer settings and gives -1 for a name it
		/// doesn't define.
		/// </summary>
		public static int NameToLayer(string layerName) { int l; return int.TryParse(layerName, out l) ? l : layerName == "Default" ? 0 : -1; }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		internal virtual bool Cast(Vector2 origin, Vector2 dir, out float dist, out Vector2 normal) { dist = 0; normal = Vector2.zero; return false; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool OverlapPoint(Vector2 p) { float d; Vector2 n; return Cast(p, Vector2.right, out d, out n) && d == 0f; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		Vector2 Center { get { return transform.TransformPoint(offset); } }
		public override Bounds bounds { get { float r = WorldRadius; return new Bounds(Center, new Vector3(2 * r, 2 * r, 0)); } }
		internal override bool Cast(Vector2 origin, Vector2 dir, out float dist, out Vector2 normal)
		{
			Vector2 c = Center; float r = WorldRadius;
			Vector2 m = origin - c;
			normal = Vector2.zero; dist = 0f;
			if (m.sqrMagnitude <= r * r) { normal = -dir; return true; }
			float b = Vector2.Dot(m, dir), cc = m.sqrMagnitude - r * r;
			if (b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			dist = -b - Mathf.Sqrt(disc);
			normal = (origin + dir * dist - c).normalized;
			return true;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(offset), new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0)); } }
		internal override bool Cast(Vector2 origin, Vector2 dir, out float dist, out Vector2 normal)
		{
			// in the box's own frame (rotation about z), a slab test
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 s = transform.lossyScale;
			Vector2 half = new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) * 0.5f;
			Vector2 c = transform.TransformPoint(offset);
			Vector2 o = inv * (Vector3)(origin - c);
			Vector2 d = inv * (Vector3)dir;
			normal = Vector2.zero; dist = 0f;
			if (Mathf.Abs(o.x) <= half.x && Mathf.Abs(o.y) <= half.y) { normal = -dir; return true; }
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector2 n = Vector2.zero;
			for (int a = 0; a < 2; a++)
			{
				float oa = a == 0 ? o.x : o.y, da = a == 0 ? d.x : d.y, h = a == 0 ? half.x : half.y;
				if (Mathf.Abs(da) < 1e-8f) { if (Mathf.Abs(oa) > h) return false; continue; }
				float t1 = (-h - oa) / da, t2 = (h - oa) / da;
				float sign = -1f;
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; sign = 1f; }
				if (t1 > tmin) { tmin = t1; n = a == 0 ? new Vector2(sign, 0) : new Vector2(0, sign); }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmin < 0f) return false;
			dist = tmin;
			normal = transform.rotation * (Vector3)n;
			return true;
		}
	}

	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float gravityScale = 1f;
		public float mass = 1f;
		public bool simulated = true;
		/// <summary>
		/// This stub keeps only one flag, so setting Static reads back as Kinematic; Unity keeps
		/// Static as its own body type.
		/// </summary>
		public RigidbodyType2D bodyType { get { return isKinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } set { isKinematic = value != RigidbodyType2D.Dynamic; } }
		public Vector2 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		/// <summary>
		/// The velocity changes at once by force / mass, scaled by Time.deltaTime in Force mode;
		/// Unity gathers forces and applies them in its next physics step.
		/// </summary>
		public void AddForce(Vector2 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.deltaTime; }
		/// <summary>
		/// The position is set at once; Unity moves the body during its next physics step.
		/// </summary>
		public void MovePosition(Vector2 p) { position = p; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static bool queriesStartInColliders = true;
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			Vector2 dir = direction.normalized;
			float bestDist = float.PositiveInfinity;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d; Vector2 n;
				if (!c.Cast(origin, dir, out d, out n)) continue;
				if (d == 0f && !queriesStartInColliders) continue;
				if (d > distance || d >= bestDist) continue;
				bestDist = d;
				best = new RaycastHit2D { collider = c, point = origin + dir * d, normal = n, distance = d, fraction = float.IsInfinity(distance) ? 0f : d / distance };
			}
			return best;
		}
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) if (c.enabled && c.OverlapPoint(point)) return c;
			return null;
		}
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
			{
				if (!rb.simulated) continue;
				if (!rb.isKinematic) rb.velocity += gravity * rb.gravityScale * dt;
				// angularVelocity is never applied and nothing collides; Unity also turns the body
				// and resolves contacts.
				if (rb.velocity != Vector2.zero) rb.transform.position += (Vector3)(rb.velocity * dt);
			}
		}
	}
}
