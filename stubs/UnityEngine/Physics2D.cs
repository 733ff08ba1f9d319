// Stand-in for Unity (UnityEngine): plain 2D physics with colliders as world axis-aligned boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Collider2D() { Physics2D.all.Add(this); }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		protected virtual Vector2 LocalSize { get { return Vector2.zero; } }

		/// <summary>
		/// The collider is the world axis-aligned box around its rotated, scaled shape, so a
		/// rotated box covers more area here than it does in Unity.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 position, scale;
				Quaternion rotation;
				transform.GetWorldPose(out position, out rotation, out scale);
				Vector3 x = rotation * new Vector3(LocalSize.x * scale.x * 0.5f, 0), y = rotation * new Vector3(0, LocalSize.y * scale.y * 0.5f);
				return new Bounds(position + rotation * Vector3.Scale(scale, offset), new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x), Mathf.Abs(x.y) + Mathf.Abs(y.y)) * 2);
			}
		}
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy && gameObject.InScene; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		protected override Vector2 LocalSize { get { return size; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		/// <summary>
		/// The circle is treated as a square whose side is twice the radius in bounds, casts and
		/// overlap tests, unlike Unity, which tests the round shape.
		/// </summary>
		protected override Vector2 LocalSize { get { return Vector2.one * radius * 2; } }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, mass = 1f, gravityScale = 1f;
		public bool isKinematic;
		public Vector2 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime); }
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) { angularVelocity += torque / mass * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime); }
		public void MovePosition(Vector2 p) { position = p; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance, fraction;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public class Collision2D
	{
		public Collider2D collider, otherCollider;
		public Transform transform { get { return collider.transform; } }
		public Vector2 relativeVelocity;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~4;
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static List<Collider2D> all = new List<Collider2D>();

		static List<Collider2D> Colliders(int layerMask)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in all)
				if (!c.destroyed && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Live) found.Add(c);
			return found;
		}

		/// The nearest box the ray crosses within distance, with the point and the normal of the face it enters.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask, 0f);
		}

		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask, radius);
		}

		static RaycastHit2D Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, float radius)
		{
			direction = direction.normalized;
			RaycastHit2D best = new RaycastHit2D { distance = Mathf.Infinity };
			foreach (Collider2D c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				b.Expand(radius * 2);
				float enter = 0f, exit = Mathf.Infinity;
				Vector2 normal = -direction;
				bool miss = false;
				for (int axis = 0; axis < 2 && !miss; axis++)
				{
					float o = origin[axis], d = direction[axis], min = b.min[axis], max = b.max[axis];
					if (Mathf.Abs(d) < 1e-8f) { miss = o < min || o > max; continue; }
					float t1 = (min - o) / d, t2 = (max - o) / d;
					Vector2 n = Vector2.zero;
					n[axis] = d > 0 ? -1 : 1;
					if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
					if (t1 > enter) { enter = t1; normal = n; }
					exit = Mathf.Min(exit, t2);
					miss = enter > exit;
				}
				if (miss || enter > distance || enter >= best.distance) continue;
				best = new RaycastHit2D { collider = c, distance = enter, point = origin + direction * enter, normal = normal, fraction = distance > 0 && distance < Mathf.Infinity ? enter / distance : 0 };
			}
			if (best.collider == null) best.distance = 0;
			return best;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).Where(c =>
			{
				Bounds b = c.bounds;
				Vector2 nearest = new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
				return (nearest - point).sqrMagnitude <= radius * radius;
			}).ToArray();
		}

		internal static void Clear() { all.Clear(); touching.Clear(); }

		/// One fixed step: bodies move by velocity and gravity, then new overlaps send their enter messages.
		internal static void Step(float dt)
		{
			// Bodies only move here: nothing pushes overlapping solid colliders apart, and only
			// enter messages are sent, unlike Unity, which resolves contacts and also sends stay
			// and exit messages.
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			{
				// A kinematic body is skipped entirely, so its velocity moves nothing here, unlike
				// Unity, where a kinematic body still moves by its velocity but ignores gravity
				// and forces.
				if (body.isKinematic) continue;
				body.velocity += gravity * body.gravityScale * dt;
				body.transform.position += (Vector3)(body.velocity * dt);
				if (body.angularVelocity != 0) body.transform.Rotate(0, 0, body.angularVelocity * dt);
			}
			all.RemoveAll(c => c.destroyed);
			Collider2D[] live = Colliders(~0).ToArray();
			Bounds[] bounds = live.Select(c => c.bounds).ToArray();
			Rigidbody2D[] bodies = live.Select(c => c.attachedRigidbody).ToArray();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++)
				{
					Collider2D a = live[i], b = live[j];
					Rigidbody2D ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || ra == rb || !bounds[i].Intersects(bounds[j])) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					if (a.isTrigger || b.isTrigger)
					{
						a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						Vector2 v = (ra != null ? ra.velocity : Vector2.zero) - (rb != null ? rb.velocity : Vector2.zero);
						a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a, relativeVelocity = v }, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b, relativeVelocity = -v }, SendMessageOptions.DontRequireReceiver);
					}
				}
			touching = now;
		}
	}
}
