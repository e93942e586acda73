// Stand-in for UnityEngine's physics: Physics (ray casts), RaycastHit, the colliders, Rigidbody, Collision,
// ContactPoint, CharacterController, PhysicMaterial and their enums. No simulation runs: rays are tested against
// the enabled colliders on active objects (boxes in the collider's own space, spheres), nearest first, with layer
// masks; rigidbodies keep their values; a character controller moves its transform and looks for ground below.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }
	public enum PhysicMaterialCombine { Average = 0, Minimum = 2, Multiply = 1, Maximum = 3 }

	public static class Physics {
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static float bounceThreshold = 2f;
		public static float sleepVelocity = 0.15f;
		public static float sleepAngularVelocity = 0.14f;
		public static float maxAngularVelocity = 7f;
		public static int solverIterationCount = 6;
		public static bool raycastsHitTriggers = true;

		static readonly HashSet<long> ignoredLayers = new HashSet<long>();
		static readonly List<KeyValuePair<Collider, Collider>> ignoredPairs = new List<KeyValuePair<Collider, Collider>>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			List<RaycastHit> hits = Cast(origin, direction, distance, layerMask, 0f, null);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		/// Every collider the ray hits, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Cast(ray.origin, ray.direction, distance, layerMask, 0f, null).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layermask = DefaultRaycastLayers) {
			return Cast(origin, direction, distance, layermask, 0f, null).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) {
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		/// A sphere swept along the ray: the colliders are grown by the radius and hit by the ray.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			List<RaycastHit> hits = Cast(origin, direction, distance, layerMask, radius, null);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool SphereCast(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return SphereCast(ray.origin, radius, ray.direction, out hit, distance, layerMask);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Cast(ray.origin, ray.direction, distance, layerMask, radius, null).ToArray();
		}

		/// The enabled colliders on active objects in the layer mask.
		internal static List<Collider> Colliders(int layerMask) {
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) {
				Collider c = o as Collider;
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && !raycastsHitTriggers) continue;
				list.Add(c);
			}
			return list;
		}

		internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, float inflate, Collider skip) {
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f) return hits;
			Vector3 dir = direction.normalized;
			foreach (Collider c in Colliders(layerMask)) {
				if (skip != null && c.gameObject == skip.gameObject) continue;
				RaycastHit hit;
				if (c.Intersect(origin, dir, distance, inflate, out hit)) hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) {
			ignoredPairs.RemoveAll(p => (p.Key == collider1 && p.Value == collider2) || (p.Key == collider2 && p.Value == collider1));
			if (ignore) ignoredPairs.Add(new KeyValuePair<Collider, Collider>(collider1, collider2));
		}

		static long LayerPair(int a, int b) { return Math.Min(a, b) * 64L + Math.Max(a, b); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			if (ignore) ignoredLayers.Add(LayerPair(layer1, layer2));
			else ignoredLayers.Remove(LayerPair(layer1, layer2));
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(LayerPair(layer1, layer2)); }

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) {
			return OverlapSphere(position, radius, layerMask).Length > 0;
		}

		/// The colliders whose bounds meet the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Colliders(layerMask)) {
				Vector3 p = c.ClosestPointOnBounds(position);
				if ((p - position).sqrMagnitude <= radius * radius) result.Add(c);
			}
			return result.ToArray();
		}
	}

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Vector2 textureCoord { get; set; }
		public Vector2 textureCoord2 { get; set; }
		public Vector2 lightmapCoord { get; set; }
		public Vector3 barycentricCoordinate { get; set; }
		public int triangleIndex { get { return -1; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class PhysicMaterial : Object {
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
		public float bounciness;
		public PhysicMaterialCombine frictionCombine;
		public PhysicMaterialCombine bounceCombine;

		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
		public float contactOffset = 0.01f;

		/// The collider's shape as a box in its object's space (centre and size).
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) {
			center = Vector3.zero;
			size = Vector3.one;
		}

		/// The collider's own physic material (an instance of the shared one).
		public PhysicMaterial material {
			get {
				if (sharedMaterial == null) sharedMaterial = new PhysicMaterial("Default (Instance)");
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		/// The world-space box that holds the collider.
		public virtual Bounds bounds {
			get {
				Vector3 c, s;
				LocalBox(out c, out s);
				return WorldBox(transform, c, s);
			}
		}

		internal static Bounds WorldBox(Transform t, Vector3 c, Vector3 s) {
			Vector3 h = s * 0.5f;
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 8; i++) {
				Vector3 p = t.TransformPoint(new Vector3(c.x + ((i & 1) != 0 ? h.x : -h.x), c.y + ((i & 2) != 0 ? h.y : -h.y), c.z + ((i & 4) != 0 ? h.z : -h.z)));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) {
			Bounds b = bounds;
			Vector3 min = b.min, max = b.max;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			if (ray.direction.sqrMagnitude > 0f && Intersect(ray.origin, ray.direction.normalized, distance, 0f, out hitInfo)) return true;
			hitInfo = new RaycastHit();
			return false;
		}

		/// The ray (unit direction) against the shape grown by a margin: the nearest entry point within the distance.
		/// A ray starting inside the shape doesn't hit it, as in the engine.
		internal virtual bool Intersect(Vector3 origin, Vector3 dir, float distance, float inflate, out RaycastHit hit) {
			hit = new RaycastHit();
			Vector3 c, s;
			LocalBox(out c, out s);
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(origin);
			Vector3 d = t.InverseTransformPoint(origin + dir) - o;
			Vector3 h = s * 0.5f;
			if (inflate > 0f) {
				Vector3 unit = t.InverseTransformPoint(origin + dir * inflate) - o;
				float grow = unit.magnitude;
				h += new Vector3(grow, grow, grow);
			}
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++) {
				float oi = o[i] - c[i], di = d[i];
				if (Math.Abs(di) < 1e-12f) {
					if (oi < -h[i] || oi > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - oi) / di, t2 = (h[i] - oi) / di;
				float enterSign = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; enterSign = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = enterSign; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f || tmin > distance) return false;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			hit.point = origin + dir * tmin;
			hit.distance = tmin;
			hit.normal = t.TransformDirection(n).normalized;
			hit.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void LocalBox(out Vector3 c, out Vector3 s) {
			c = center;
			s = size;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override void LocalBox(out Vector3 c, out Vector3 s) {
			c = center;
			s = new Vector3(radius * 2f, radius * 2f, radius * 2f);
		}

		/// The sphere in world space: its radius grows with the largest scale of the object.
		void WorldSphere(out Vector3 c, out float r) {
			Transform t = transform;
			c = t.TransformPoint(center);
			float sx = (t.TransformPoint(center + Vector3.right) - c).magnitude;
			float sy = (t.TransformPoint(center + Vector3.up) - c).magnitude;
			float sz = (t.TransformPoint(center + Vector3.forward) - c).magnitude;
			r = radius * Math.Max(sx, Math.Max(sy, sz));
		}

		public override Bounds bounds {
			get {
				Vector3 c;
				float r;
				WorldSphere(out c, out r);
				return new Bounds(c, new Vector3(r * 2f, r * 2f, r * 2f));
			}
		}

		internal override bool Intersect(Vector3 origin, Vector3 dir, float distance, float inflate, out RaycastHit hit) {
			hit = new RaycastHit();
			Vector3 c;
			float r;
			WorldSphere(out c, out r);
			r += inflate;
			Vector3 oc = origin - c;
			float b = Vector3.Dot(oc, dir), cc = oc.sqrMagnitude - r * r;
			if (cc <= 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f || t > distance) return false;
			hit.point = origin + dir * t;
			hit.distance = t;
			hit.normal = (hit.point - c).normalized;
			hit.collider = this;
			return true;
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// The axis of the capsule's height: 0 = x, 1 = y, 2 = z.
		public int direction = 1;

		internal override void LocalBox(out Vector3 c, out Vector3 s) {
			c = center;
			float d = radius * 2f, len = Math.Max(height, d);
			s = new Vector3(direction == 0 ? len : d, direction == 1 ? len : d, direction == 2 ? len : d);
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		public bool convex;
		public bool smoothSphereCollisions;

		/// The mesh's bounding box (the collider's mesh, else its object's mesh), or a unit box.
		internal override void LocalBox(out Vector3 c, out Vector3 s) {
			Mesh m = sharedMesh;
			if (m == null) {
				MeshFilter f = GetComponent<MeshFilter>();
				if (f != null) m = f.sharedMesh;
			}
			if (m == null) {
				SkinnedMeshRenderer sk = GetComponent<SkinnedMeshRenderer>();
				if (sk != null) m = sk.sharedMesh;
			}
			if (m != null) {
				Bounds b = m.bounds;
				c = b.center;
				s = b.size;
			} else {
				c = Vector3.zero;
				s = Vector3.one;
			}
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public Vector3 centerOfMass;
		public Vector3 inertiaTensor = Vector3.one;
		public float maxAngularVelocity = 7f;
		public float sleepVelocity = 0.15f;
		public float sleepAngularVelocity = 0.14f;
		public int solverIterationCount = 6;
		bool sleeping;

		public bool freezeRotation {
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set {
				if (value) constraints |= RigidbodyConstraints.FreezeRotation;
				else constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		/// The change of velocity that the force gives in one physics step (nothing moves the body here).
		static Vector3 Change(Vector3 force, ForceMode mode, float mass) {
			switch (mode) {
				case ForceMode.Force: return force * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				case ForceMode.Impulse: return force * (1f / mass);
				default: return force;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			if (isKinematic) return;
			velocity += Change(force, mode, mass);
			sleeping = false;
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force) {
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (dist > explosionRadius || dist == 0f) return;
			AddForce(d.normalized * (explosionForce * (1f - dist / explosionRadius)), mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) {
			if (isKinematic) return;
			angularVelocity += Change(torque, mode, mass);
			sleeping = false;
		}

		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void Sleep() {
			sleeping = true;
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		public void SetDensity(float density) { }

		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity; }
	}

	public struct ContactPoint {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}

	/// The data of a collision message (OnCollisionEnter/Stay/Exit).
	public class Collision {
		public Vector3 relativeVelocity { get; set; }
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }

		public Collision() { contacts = new ContactPoint[0]; }
	}

	public class CharacterController : Collider {
		public Vector3 center = Vector3.zero;
		public float height = 2f;
		public float radius = 0.5f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public float skinWidth = 0.08f;
		public float minMoveDistance = 0.001f;
		public bool detectCollisions = true;
		Vector3 _velocity;
		CollisionFlags flags;
		float fallSpeed;

		public Vector3 velocity { get { return _velocity; } }
		public CollisionFlags collisionFlags { get { return flags; } }
		public bool isGrounded { get { return (flags & CollisionFlags.Below) != 0; } }

		internal override void LocalBox(out Vector3 c, out Vector3 s) {
			c = center;
			float d = radius * 2f;
			s = new Vector3(d, Math.Max(height, d), d);
		}

		/// Moves the transform by the motion; standing on a collider (a ray down from the centre meets one within
		/// half the height and the skin) gives Below, and the controller is lifted out of the ground it sank into.
		public CollisionFlags Move(Vector3 motion) {
			Transform t = transform;
			Vector3 start = t.position;
			if (motion.magnitude >= minMoveDistance) t.position = start + motion;
			flags = CollisionFlags.None;
			Vector3 c = t.TransformPoint(center);
			float half = Math.Max(height * 0.5f, radius);
			List<RaycastHit> hits = Physics.Cast(c, Vector3.down, half + skinWidth + 0.01f, Physics.DefaultRaycastLayers, 0f, this);
			foreach (RaycastHit hit in hits) {
				if (hit.collider.isTrigger) continue;
				if (motion.y <= 0f || hit.distance < half) {
					flags |= CollisionFlags.Below;
					if (hit.distance < half) t.position += Vector3.up * (half - hit.distance);
				}
				break;
			}
			float dt = Time.deltaTime;
			_velocity = dt > 0f ? (t.position - start) * (1f / dt) : Vector3.zero;
			return flags;
		}

		/// Moves at the speed (per second) with gravity; true when grounded.
		public bool SimpleMove(Vector3 speed) {
			float dt = Time.deltaTime;
			fallSpeed = isGrounded ? 0f : fallSpeed + Physics.gravity.y * dt;
			Move(new Vector3(speed.x, fallSpeed, speed.z) * dt);
			return isGrounded;
		}
	}
}
