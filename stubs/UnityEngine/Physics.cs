// Stand-in for the Unity engine's physics: a plain one for boxes in the x/y plane (z ignored),
// run once a frame by the player loop. Only active scene objects with a collider take part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Engine calls Physics.Step once a frame, which moves each non-kinematic Rigidbody by its
	/// velocity through Collider.Sweep. CharacterController.Move uses the same Sweep, one axis at a
	/// time. Raycast and OverlapSphere test the Center and Half boxes of the active colliders.
	/// </summary>
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedAbove = 2 }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezeRotationZ = 64 }

	public class Collider : Component
	{
		internal virtual Vector3 Center { get { return transform.position; } }
		/// <summary>
		/// A collider whose class has no override of its own is a unit box here, whatever its type.
		/// In Unity each collider type has its own shape.
		/// </summary>
		internal virtual Vector3 Half { get { return new Vector3(0.5f, 0.5f, 0.5f); } }

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
					if (t.rigidbody)
						return t.rigidbody;
				return null;
			}
		}

		// How far this box can move by delta along one axis (0: x, 1: y) before it meets another
		// collider, and the colliders it meets. A slight overlap is pushed out.
		internal float Sweep(int axis, float delta, List<Collider> touched)
		{
			const float eps = 1e-3f, pushOut = 0.3f;
			int other = 1 - axis;
			Vector3 c = Center, h = Half;
			float allowed = delta;
			foreach (var b in Engine.Active<Collider>())
			{
				if (b == this)
					continue;
				Vector3 bc = b.Center, bh = b.Half;
				if (Math.Abs(Get(c, other) - Get(bc, other)) >= Get(h, other) + Get(bh, other) - eps)
					continue;
				float gap = delta > 0
					? Get(bc, axis) - Get(bh, axis) - (Get(c, axis) + Get(h, axis))
					: Get(bc, axis) + Get(bh, axis) - (Get(c, axis) - Get(h, axis));
				if (delta > 0 ? gap < -pushOut || gap > allowed + eps : gap > pushOut || gap < allowed - eps)
					continue;
				if (delta > 0 ? gap < allowed - eps : gap > allowed + eps)
					touched.Clear();
				allowed = delta > 0 ? Math.Min(allowed, gap) : Math.Max(allowed, gap);
				touched.Add(b);
			}
			if (Math.Abs(allowed - delta) <= eps / 2)
				touched.Clear();
			Vector3 p = transform.position;
			if (axis == 0)
				p.x += allowed;
			else
				p.y += allowed;
			transform.position = p;
			return allowed;
		}

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : v.y; }

		internal bool Contains(Vector3 p)
		{
			Vector3 c = Center, h = Half;
			return Math.Abs(p.x - c.x) < h.x && Math.Abs(p.y - c.y) < h.y;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 Center { get { return transform.position + center; } }
		internal override Vector3 Half { get { return size / 2; } }
	}

	public class CharacterController : Collider
	{
		public float height = 2, radius = 0.5f;
		public bool isGrounded { get; private set; }

		internal override Vector3 Half { get { return new Vector3(radius, height / 2, radius); } }

		// Moves along x, then y, stopping at colliders, and tells this object's behaviours of each
		// collider it touched.
		public CollisionFlags Move(Vector3 motion)
		{
			var flags = CollisionFlags.None;
			var hits = new List<ControllerColliderHit>();
			var moveDirection = new Vector3(motion.x, motion.y, 0).normalized;
			// Motion is taken along x and then along y as two separate box sweeps. Unity instead
			// moves the controller's capsule along the whole motion at once.
			for (int axis = 0; axis < 2; axis++)
			{
				float delta = axis == 0 ? motion.x : motion.y;
				if (delta == 0)
					continue;
				var touched = new List<Collider>();
				float moved = Sweep(axis, delta, touched);
				// It steps up onto what is at most 0.3 higher, as Unity's stepOffset.
				float step = 0;
				foreach (var c in touched)
					step = Math.Max(step, c.Center.y + c.Half.y - (Center.y - Half.y));
				if (axis == 0 && step > 0 && step <= 0.3f && Sweep(1, step + 1e-3f, new List<Collider>()) > step)
				{
					touched.Clear();
					Sweep(0, delta - moved, touched);
				}
				if (touched.Count > 0)
					flags |= axis == 0 ? CollisionFlags.Sides : delta < 0 ? CollisionFlags.Below : CollisionFlags.Above;
				var normal = axis == 0 ? new Vector3(-Math.Sign(delta), 0, 0) : new Vector3(0, -Math.Sign(delta), 0);
				foreach (var c in touched)
					hits.Add(new ControllerColliderHit { collider = c, normal = normal, moveDirection = moveDirection });
			}
			isGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (var hit in hits)
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		bool kinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		// Kept only: rotation is not simulated.
		public RigidbodyConstraints constraints;

		public bool isKinematic
		{
			get { return kinematic; }
			set
			{
				kinematic = value;
				if (value)
					velocity = Vector3.zero;
			}
		}

		// Adds velocity away from the blast, weaker with distance, as one physics step of the force
		// would on a body of unit mass.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 away = transform.position - explosionPosition;
			away.z = 0;
			float falloff = 1 - away.magnitude / explosionRadius;
			if (falloff > 0)
				velocity += (away + Vector3.up * upwardsModifier).normalized * explosionForce * falloff * 0.02f;
		}

		internal void Step(float dt)
		{
			var body = collider;
			if (kinematic || body == null)
				return;
			if (useGravity)
				velocity.y -= 9.81f * dt;
			var touched = new List<Collider>();
			if (velocity.x != 0 && Math.Abs(body.Sweep(0, velocity.x * dt, touched) - velocity.x * dt) > 1e-4f)
				velocity.x = 0;
			touched.Clear();
			if (velocity.y != 0 && Math.Abs(body.Sweep(1, velocity.y * dt, touched) - velocity.y * dt) > 1e-4f)
			{
				// resting on what is below: its horizontal speed dies down
				if (velocity.y < 0)
					velocity.x *= Math.Max(0, 1 - 8 * dt);
				velocity.y = 0;
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return collider == null ? null : rigidbody ? rigidbody.transform : collider.transform; } }
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 normal;
		public Vector3 moveDirection;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		internal static void Step()
		{
			foreach (var rb in new List<Rigidbody>(Engine.Active<Rigidbody>()))
				rb.Step(Time.deltaTime);
		}

		// The nearest collider on the ray within distance, other than one the ray starts inside.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = new Vector3(direction.x, direction.y, 0).normalized;
			float nearest = distance;
			foreach (var c in Engine.Active<Collider>())
			{
				if (c.Contains(origin))
					continue;
				Vector3 center = c.Center, half = c.Half;
				float enter = 0, exit = distance;
				for (int axis = 0; axis < 2 && enter <= exit; axis++)
				{
					float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y;
					float min = (axis == 0 ? center.x - half.x : center.y - half.y) - o;
					float max = (axis == 0 ? center.x + half.x : center.y + half.y) - o;
					if (Math.Abs(v) < 1e-6f)
					{
						if (min > 0 || max < 0)
							exit = -1;
						continue;
					}
					float t1 = min / v, t2 = max / v;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter <= exit && enter <= nearest)
				{
					nearest = enter;
					hitInfo = new RaycastHit { collider = c, point = origin + d * enter, distance = enter };
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var found = new List<Collider>();
			foreach (var c in Engine.Active<Collider>())
			{
				Vector3 center = c.Center, half = c.Half;
				float dx = Math.Max(0, Math.Abs(position.x - center.x) - half.x);
				float dy = Math.Max(0, Math.Abs(position.y - center.y) - half.y);
				if (dx * dx + dy * dy <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}
	}
}
