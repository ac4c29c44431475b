// Stand-in for Unity's physics, plain: sphere, box, capsule and character-controller colliders,
// Physics.Raycast (nearest hit first) and OverlapSphere, trigger enter / exit, a falling Rigidbody
// that stops on the first solid collider it touches (OnCollisionEnter), CharacterController moves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
		public float bounciness { get; set; }
		public float dynamicFriction { get; set; }
		public float staticFriction { get; set; }
	}

	public abstract class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
		internal bool live { get { return _enabled && !destroyed && go.inScene && go.activeInHierarchy; } }
		public abstract Bounds bounds { get; }
		public abstract Vector3 ClosestPoint(Vector3 position);
		internal abstract bool Ray(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);

		// Local shape helpers for boxes: a ray in the collider's local space, slab test.
		internal bool LocalBoxRay(Vector3 center, Vector3 size, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			var o = transform.InverseTransformPoint(origin);
			var d = transform.InverseTransformPoint(origin + direction) - o;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < min[i] || o[i] > max[i]) { distance = 0; normal = Vector3.zero; return false; } continue; }
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				float s = -1;
				if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				tmax = Math.Min(tmax, t2);
			}
			distance = tmin; normal = Vector3.zero;
			if (axis < 0 || tmin > tmax || tmin < 0) return false;
			var n = Vector3.zero; n[axis] = sign;
			normal = transform.TransformDirection(n).normalized;
			return true;
		}
		internal Vector3 LocalBoxClosest(Vector3 center, Vector3 size, Vector3 p)
		{
			var l = transform.InverseTransformPoint(p);
			var b = new Bounds(center, size);
			return transform.TransformPoint(b.ClosestPoint(l));
		}
		internal Bounds LocalBoxBounds(Vector3 center, Vector3 size)
		{
			var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
		internal float MaxScale { get { var s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		float WorldRadius { get { return radius * MaxScale; } }
		public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2); } }
		public override Vector3 ClosestPoint(Vector3 p)
		{
			var d = p - WorldCenter;
			return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius;
		}
		internal override bool Ray(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			var m = origin - WorldCenter; float r = WorldRadius;
			float b = Vector3.Dot(m, direction), c = m.sqrMagnitude - r * r;
			distance = 0; normal = Vector3.zero;
			if (c <= 0) return false;
			float disc = b * b - c;
			if (b > 0 || disc < 0) return false;
			distance = -b - (float)Math.Sqrt(disc);
			normal = (origin + direction * distance - WorldCenter).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return LocalBoxBounds(center, size); } }
		public override Vector3 ClosestPoint(Vector3 p) { return LocalBoxClosest(center, size, p); }
		internal override bool Ray(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal) { return LocalBoxRay(center, size, origin, direction, out distance, out normal); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal Vector3 Size { get { var s = Vector3.one * radius * 2; s[direction] = Math.Max(height, radius * 2); return s; } }
		public override Bounds bounds { get { return LocalBoxBounds(center, Size); } }
		public override Vector3 ClosestPoint(Vector3 p) { return LocalBoxClosest(center, Size, p); }
		internal override bool Ray(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal) { return LocalBoxRay(center, Size, origin, dir, out distance, out normal); }
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float stepOffset { get; set; } = 0.3f;
		public float slopeLimit { get; set; } = 45f;
		public float skinWidth { get; set; } = 0.08f;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		Vector3 Size { get { return new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2); } }
		public override Bounds bounds { get { return LocalBoxBounds(center, Size); } }
		public override Vector3 ClosestPoint(Vector3 p) { return LocalBoxClosest(center, Size, p); }
		internal override bool Ray(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal) { return LocalBoxRay(center, Size, origin, dir, out distance, out normal); }

		float fallSpeed;
		public bool SimpleMove(Vector3 speed)
		{
			fallSpeed = isGrounded ? 0 : fallSpeed + Physics.gravity.y * Time.deltaTime;
			Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
			return isGrounded;
		}
		public CollisionFlags Move(Vector3 motion)
		{
			var start = transform.position;
			var target = start + new Vector3(motion.x, 0, motion.z);
			float bottom = bounds.min.y - transform.position.y;
			// the ground below the new place: highest solid collider top under the controller's feet
			float? ground = Physics.GroundBelow(target + Vector3.up * (stepOffset - bottom), this);
			float y = start.y + motion.y;
			isGrounded = false;
			if (ground.HasValue && y + bottom <= ground.Value + skinWidth) { y = ground.Value - bottom; isGrounded = true; }
			transform.position = new Vector3(target.x, y, target.z);
			velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
			return collisionFlags;
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime; }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			var d = transform.position - explosionPosition;
			if (explosionRadius > 0 && d.magnitude > explosionRadius) return;
			var falloff = explosionRadius > 0 ? 1 - d.magnitude / explosionRadius : 1;
			AddForce((d.normalized + Vector3.up * upwardsModifier * 0.1f).normalized * explosionForce * falloff);
		}
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
		public bool IsSleeping() { return velocity == Vector3.zero; }
		internal readonly HashSet<Collider> touching = new HashSet<Collider>();
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 anchor { get; set; }
		public Vector3 connectedAnchor { get; set; }
		public bool autoConfigureConnectedAnchor { get; set; } = true;
		public float breakForce { get; set; } = float.PositiveInfinity;
		public bool enableCollision { get; set; }
	}
	public class CharacterJoint : Joint { public bool enableProjection { get; set; } }

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider?.gameObject; } }
		public Transform transform { get { return collider?.transform; } }
		public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
	}
	public struct ContactPoint { public Vector3 point { get; internal set; } public Vector3 normal { get; internal set; } }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider?.transform; } }
		public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
	}

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static bool queriesHitTriggers { get; set; } = true;

		static IEnumerable<Collider> Live { get { return Engine.objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.live).ToList(); } }
		static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }
		static bool HitsTriggers(QueryTriggerInteraction q) { return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers); }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			direction = direction.normalized;
			var hits = new List<RaycastHit>();
			if (direction == Vector3.zero) return hits.ToArray();
			foreach (var c in Live)
			{
				if (!InMask(c, layerMask) || (c.isTrigger && !HitsTriggers(q))) continue;
				if (c.Ray(origin, direction, out float d, out Vector3 n) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = d, normal = n, point = origin + direction * d });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var hits = RaycastAll(origin, direction, maxDistance, layerMask, q);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out RaycastHit hit, maxDistance, layerMask); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			return Live.Where(c => InMask(c, layerMask) && (!c.isTrigger || HitsTriggers(q)) && (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
		}

		internal static float? GroundBelow(Vector3 from, Collider self)
		{
			var hits = RaycastAll(from, Vector3.down, 1000f, DefaultRaycastLayers, QueryTriggerInteraction.Ignore)
				.Where(h => !h.collider.transform.IsChildOf(self.transform.root) && !(h.collider is CharacterController)).ToArray();
			return hits.Length == 0 ? (float?)null : hits[0].point.y;
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider) return (b.ClosestPoint(a.bounds.center) - a.bounds.center).magnitude <= a.bounds.extents.x;
			if (b is SphereCollider) return Overlap(b, a);
			return a.bounds.Intersects(b.bounds);
		}
		static bool Moving(Collider c) { return c.attachedRigidbody != null || c is CharacterController; }

		static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
		internal static void Reset() { triggerPairs.Clear(); queriesHitTriggers = true; gravity = new Vector3(0, -9.81f, 0); }

		internal static void Step(float dt)
		{
			var live = Live.ToList();
			foreach (var body in Engine.objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
			{
				if (body.isKinematic || body.GetComponent<CharacterController>() != null || body.destroyed) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				body.transform.position += body.velocity * dt;
				var own = body.gameObject.GetComponentsInChildren<Collider>().Where(c => c.live && !c.isTrigger).ToList();
				var hit = live.FirstOrDefault(o => !o.isTrigger && !o.transform.IsChildOf(body.transform) && own.Any(c => Overlap(c, o)));
				if (hit == null) { body.touching.Clear(); continue; }
				body.transform.position -= body.velocity * dt;
				var relative = body.velocity;
				body.velocity = Vector3.zero;
				if (body.touching.Add(hit))
					Engine.Send(body.gameObject, "OnCollisionEnter", new Collision { collider = hit, relativeVelocity = relative });
			}
			var now = new HashSet<(Collider, Collider)>();
			foreach (var t in live.Where(c => c.isTrigger))
				foreach (var o in live)
					if (o != t && o.gameObject != t.gameObject && (Moving(t) || Moving(o)) && !(o.isTrigger && now.Contains((o, t))) && Overlap(t, o))
						now.Add((t, o));
			foreach (var pair in now.Where(p => !triggerPairs.Contains(p)).ToList())
			{
				if (!pair.Item1.live || !pair.Item2.live) continue;
				Engine.Send(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
				Engine.Send(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
			}
			foreach (var pair in triggerPairs.Where(p => !now.Contains(p) && p.Item1.live && p.Item2.live).ToList())
			{
				Engine.Send(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
				Engine.Send(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
			}
			triggerPairs = now;
		}
	}
}
