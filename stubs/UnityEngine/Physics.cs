// Stand-in for the Unity engine's physics: 3D rigidbodies with gravity, impulses and MovePosition,
// axis-aligned box and sphere colliders with trigger messages and raycasts; 2D rigidbodies with
// MovePosition, box and circle colliders with collision and trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	public sealed class Rigidbody : Component
	{
		/// <summary>
		/// The velocity changes the moment AddForce is called, where Unity applies added forces at
		/// the next physics step.
		/// </summary>
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		[System.NonSerialized] internal Vector3? moveTarget;

		/// <summary>An impulse changes the velocity at once (the mass is 1); a force over one physics step.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
			velocity += mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;

		public void MovePosition(Vector3 position) => moveTarget = position;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center;

		internal virtual Vector3 Min => Centre;
		internal virtual Vector3 Max => Centre;
		internal Vector3 Centre => transform.position + Vector3.Scale(center, transform.lossyScale);
		internal virtual bool Contains(Vector3 p) => false;
		internal virtual float? Ray(Vector3 origin, Vector3 dir) => null;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		/// <summary>
		/// Half ignores the transform's rotation, so boxes stay axis-aligned in world space, where
		/// Unity's box collider turns with its transform.
		/// </summary>
		Vector3 Half => Vector3.Scale(size, transform.lossyScale) * 0.5f;
		internal override Vector3 Min => Centre - Half;
		internal override Vector3 Max => Centre + Half;

		internal override bool Contains(Vector3 p) => p.x > Min.x && p.x < Max.x && p.y > Min.y && p.y < Max.y && p.z > Min.z && p.z < Max.z;

		internal override float? Ray(Vector3 o, Vector3 d)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] org = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, lo = { Min.x, Min.y, Min.z }, hi = { Max.x, Max.y, Max.z };
			for (int i = 0; i < 3; i++)
			{
				if (System.Math.Abs(dir[i]) < 1e-8f)
				{
					if (org[i] < lo[i] || org[i] > hi[i])
					{
						return null;
					}
					continue;
				}
				float t1 = (lo[i] - org[i]) / dir[i], t2 = (hi[i] - org[i]) / dir[i];
				near = System.Math.Max(near, System.Math.Min(t1, t2));
				far = System.Math.Min(far, System.Math.Max(t1, t2));
			}
			return near <= far && near >= 0 ? near : (float?)null;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float Radius => radius * Mathf.Clamp(System.Math.Max(transform.lossyScale.x, System.Math.Max(transform.lossyScale.y, transform.lossyScale.z)), 0, float.MaxValue);
		internal override Vector3 Min => Centre - Vector3.one * Radius;
		internal override Vector3 Max => Centre + Vector3.one * Radius;
		internal override bool Contains(Vector3 p) => (p - Centre).sqrMagnitude < Radius * Radius;

		internal override float? Ray(Vector3 o, Vector3 d)
		{
			Vector3 m = o - Centre;
			float b = Vector3.Dot(m, d), c = m.sqrMagnitude - Radius * Radius, disc = b * b - c;
			if (disc < 0)
			{
				return null;
			}
			float t = -b - (float)System.Math.Sqrt(disc);
			return t >= 0 ? t : (float?)null;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		static IEnumerable<T> Live<T>() where T : Component =>
			Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => !c.destroyed);

		/// <summary>The nearest collider along the ray, triggers included; a collider holding the origin is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			Vector3 d = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (Collider c in Live<Collider>())
			{
				float? t = c.Contains(origin) ? null : c.Ray(origin, d);
				if (t.HasValue && t.Value <= maxDistance && t.Value < best)
				{
					best = t.Value;
					hit = new RaycastHit { collider = c, distance = t.Value, point = origin + d * t.Value };
				}
			}
			return hit.collider != null;
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider s && b is SphereCollider t)
			{
				return (s.Centre - t.Centre).sqrMagnitude < (s.Radius + t.Radius) * (s.Radius + t.Radius);
			}
			if (a is BoxCollider && b is SphereCollider)
			{
				return Overlap(b, a);
			}
			if (a is SphereCollider sphere)
			{
				Vector3 c = sphere.Centre, lo = b.Min, hi = b.Max;
				Vector3 closest = new Vector3(Mathf.Clamp(c.x, lo.x, hi.x), Mathf.Clamp(c.y, lo.y, hi.y), Mathf.Clamp(c.z, lo.z, hi.z));
				return (closest - c).sqrMagnitude < sphere.Radius * sphere.Radius;
			}
			return a.Min.x < b.Max.x && a.Max.x > b.Min.x && a.Min.y < b.Max.y && a.Max.y > b.Min.y && a.Min.z < b.Max.z && a.Max.z > b.Min.z;
		}

		/// <summary>
		/// Overlapping colliders are never pushed apart here, and solid pairs get no messages. Only
		/// trigger pairs get OnTriggerEnter, with no OnTriggerStay or OnTriggerExit, whereas Unity
		/// resolves contacts and also sends collision, stay and exit messages.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in Live<Rigidbody>().ToList())
			{
				if (rb.moveTarget.HasValue)
				{
					rb.transform.position = rb.moveTarget.Value;
					rb.moveTarget = null;
				}
				else if (!rb.isKinematic)
				{
					if (rb.useGravity)
					{
						rb.velocity += gravity * dt;
					}
					rb.transform.position += rb.velocity * dt;
				}
			}
			List<Collider> all = Live<Collider>().ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					bool moving = a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null;
					if (moving && (a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
					{
						now.Add((a, b));
						if (!contacts.Contains((a, b)))
						{
							Host.SendToObject(a.gameObject, "OnTriggerEnter", b);
							Host.SendToObject(b.gameObject, "OnTriggerEnter", a);
						}
					}
				}
			}
			contacts.Clear();
			contacts.UnionWith(now);
		}
	}

	/// <summary>
	/// No gravity or velocity moves this body; only MovePosition does, at the next Physics2D.Step.
	/// A Unity Rigidbody2D is dynamic by default and falls under gravity.
	/// </summary>
	public sealed class Rigidbody2D : Component
	{
		[System.NonSerialized] internal Vector2? moveTarget;

		public Vector2 position => transform.position;

		public void MovePosition(Vector2 position) => moveTarget = position;
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
		public Vector2 offset;

		internal Vector2 Centre => (Vector2)transform.position + Vector2.Scale(offset, transform.lossyScale);
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		/// <summary>
		/// Half ignores rotation, so 2D boxes stay axis-aligned, where Unity's turn with the
		/// transform.
		/// </summary>
		internal Vector2 Half => Vector2.Scale(size, transform.lossyScale) * 0.5f;
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float Radius => radius * System.Math.Max(System.Math.Abs(transform.lossyScale.x), System.Math.Abs(transform.lossyScale.y));
	}

	public struct ContactPoint2D
	{
		public Vector2 normal { get; internal set; }
		public Vector2 point { get; internal set; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public GameObject gameObject => collider.gameObject;
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset()
		{
			triggers.Clear();
			touching.Clear();
		}

		/// <summary>The normal pointing from b towards a where they touch, or null when apart.</summary>
		static Vector2? Contact(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca && b is CircleCollider2D cb)
			{
				Vector2 d = ca.Centre - cb.Centre;
				return d.magnitude < ca.Radius + cb.Radius ? d.normalized : (Vector2?)null;
			}
			if (a is BoxCollider2D && b is CircleCollider2D)
			{
				return -Contact(b, a);
			}
			if (a is CircleCollider2D circle && b is BoxCollider2D box)
			{
				Vector2 c = circle.Centre, lo = box.Centre - box.Half, hi = box.Centre + box.Half;
				Vector2 closest = new Vector2(Mathf.Clamp(c.x, lo.x, hi.x), Mathf.Clamp(c.y, lo.y, hi.y));
				if ((closest - c).magnitude >= circle.Radius)
				{
					return null;
				}
				if (closest != c)
				{
					return (c - closest).normalized;
				}
				float[] depth = { c.x - lo.x, hi.x - c.x, c.y - lo.y, hi.y - c.y };
				int min = System.Array.IndexOf(depth, depth.Min());
				return min == 0 ? new Vector2(-1, 0) : min == 1 ? new Vector2(1, 0) : min == 2 ? new Vector2(0, -1) : new Vector2(0, 1);
			}
			BoxCollider2D ba = (BoxCollider2D)a, bb = (BoxCollider2D)b;
			Vector2 gap = ba.Centre - bb.Centre;
			return System.Math.Abs(gap.x) < ba.Half.x + bb.Half.x && System.Math.Abs(gap.y) < ba.Half.y + bb.Half.y ? gap.normalized : (Vector2?)null;
		}

		/// <summary>
		/// Overlapping solid 2D colliders are not separated, and they get only OnCollisionEnter2D,
		/// never the OnCollisionStay2D or OnCollisionExit2D that Unity sends; trigger pairs get
		/// enter, stay and exit.
		/// </summary>
		internal static void Step()
		{
			List<Collider2D> all = Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>().Where(c => !c.destroyed).ToList();
			foreach (Rigidbody2D rb in all.Select(c => c.GetComponent<Rigidbody2D>()).Where(r => r != null && r.moveTarget.HasValue).Distinct().ToList())
			{
				rb.transform.position = new Vector3(rb.moveTarget.Value.x, rb.moveTarget.Value.y, rb.transform.position.z);
				rb.moveTarget = null;
			}
			HashSet<(Collider2D, Collider2D)> nowTriggers = new HashSet<(Collider2D, Collider2D)>(), nowTouching = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null))
					{
						continue;
					}
					Vector2? normal = Contact(a, b);
					if (normal == null)
					{
						continue;
					}
					if (a.isTrigger || b.isTrigger)
					{
						nowTriggers.Add((a, b));
						string message = triggers.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
						Host.SendToObject(a.gameObject, message, b);
						Host.SendToObject(b.gameObject, message, a);
					}
					else
					{
						nowTouching.Add((a, b));
						if (!touching.Contains((a, b)))
						{
							Host.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = new[] { new ContactPoint2D { normal = normal.Value } } });
							Host.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = new[] { new ContactPoint2D { normal = -normal.Value } } });
						}
					}
				}
			}
			foreach ((Collider2D a, Collider2D b) in triggers.Where(p => !nowTriggers.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList())
			{
				Host.SendToObject(a.gameObject, "OnTriggerExit2D", b);
				Host.SendToObject(b.gameObject, "OnTriggerExit2D", a);
			}
			triggers.Clear();
			triggers.UnionWith(nowTriggers);
			touching.Clear();
			touching.UnionWith(nowTouching);
		}
	}
}
