// Stand-in for UnityEngine's physics: Physics (ray casts), RaycastHit, the colliders, Rigidbody, Collision,
// ContactPoint, CharacterController and their enums. Rays are tested against the enabled colliders on
// active objects (boxes in the collider's own space), nearest first, with layer masks; the physics step
// moves each dynamic rigidbody by its velocity (forces, gravity, drag) and stops its fall on the collider
// below it, nothing more (no collisions or rotation); a character controller moves its transform and
// looks for ground below.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

	public static class Physics {
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool raycastsHitTriggers = true;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		/// The physics step that follows the scripts' FixedUpdate.
		internal static void Simulate(float dt) {
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) ((Rigidbody)o).Step(dt);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			List<RaycastHit> hits = Cast(origin, direction, distance, layerMask, null);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		/// Every collider the ray hits, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			return Cast(ray.origin, ray.direction, distance, layerMask, null).ToArray();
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

		internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, Collider skip) {
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f) return hits;
			Vector3 dir = direction.normalized;
			foreach (Collider c in Colliders(layerMask)) {
				if (skip != null && c.gameObject == skip.gameObject) continue;
				RaycastHit hit;
				if (c.Intersect(origin, dir, distance, out hit)) hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
	}

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		/// The collider's shape as a box in its object's space (centre and size).
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) {
			center = Vector3.zero;
			size = Vector3.one;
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

		/// The ray (unit direction) against the shape: the nearest entry point within the distance.
		/// A ray starting inside the shape doesn't hit it, as in the engine.
		internal virtual bool Intersect(Vector3 origin, Vector3 dir, float distance, out RaycastHit hit) {
			hit = new RaycastHit();
			Vector3 c, s;
			LocalBox(out c, out s);
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(origin);
			Vector3 d = t.InverseTransformPoint(origin + dir) - o;
			Vector3 h = s * 0.5f;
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

	public class MeshCollider : Collider {
		public Mesh sharedMesh;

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
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public bool freezeRotation {
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set {
				if (value) constraints |= RigidbodyConstraints.FreezeRotation;
				else constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}

		/// The change of velocity that the force gives in one physics step.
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
		}

		/// One step of a dynamic body: gravity and drag change its velocity (frozen axes keep none), it moves by it, and a
		/// fall stops on the first collider under the bottom of its own collider.
		internal void Step(float dt) {
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			for (int i = 0; i < 3; i++) if (((int)constraints & (2 << i)) != 0) velocity[i] = 0f;
			Vector3 move = velocity * dt;
			Collider own = GetComponent<Collider>();
			if (move.y < 0f && own != null) {
				Bounds b = own.bounds;
				List<RaycastHit> hits = Physics.Cast(new Vector3(b.center.x, b.min.y, b.center.z), Vector3.down, -move.y, Physics.DefaultRaycastLayers, own);
				if (hits.Count > 0) { move.y = -hits[0].distance; velocity.y = 0f; }
			}
			transform.position += move;
		}
	}

	public struct ContactPoint {
	}

	/// The data of a collision message (OnCollisionEnter/Stay/Exit).
	public class Collision {
		public Vector3 relativeVelocity { get; set; }
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; }

		public Collision() { contacts = new ContactPoint[0]; }
	}

	public class CharacterController : Collider {
		public Vector3 center = Vector3.zero;
		public float height = 2f;
		public float radius = 0.5f;
		public float skinWidth = 0.08f;
		public float minMoveDistance = 0.001f;
		Vector3 _velocity;
		CollisionFlags flags;

		public Vector3 velocity { get { return _velocity; } }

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
			List<RaycastHit> hits = Physics.Cast(c, Vector3.down, half + skinWidth + 0.01f, Physics.DefaultRaycastLayers, this);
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
	}
}
