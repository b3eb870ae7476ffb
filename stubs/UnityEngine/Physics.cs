// A plain stand-in for the Unity engine (not Unity's code): rigidbodies, colliders as world boxes, one
// plain physics step with contact and trigger messages, and the queries that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ForceMode { VelocityChange }

	public class Rigidbody : Component {
		/// <summary>
		/// Never read here: two moving bodies always part half each, while Unity weighs their
		/// response by mass.
		/// </summary>
		public float mass = 1;
		public Vector3 velocity;
		/// <summary>
		/// Stored only; the step never turns a body, unlike Unity, which rotates it by this
		/// velocity.
		/// </summary>
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode) {
			velocity += force;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		internal virtual Vector3 Size { get { return Vector3.zero; } }

		/// <summary>The world box around the rotated, scaled shape: its min and max corners.</summary>
		internal (Vector3 min, Vector3 max) Bounds {
			get {
				Vector3 c = transform.TransformPoint(center);
				Vector3 h = Vector3.Scale(transform.lossyScale, Size) / 2;
				Quaternion r = transform.rotation;
				Vector3 e = Vector3.zero;
				foreach (Vector3 axis in new[] { Vector3.right * h.x, Vector3.up * h.y, Vector3.forward * h.z }) {
					Vector3 w = r * axis;
					e += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
				}
				return (c - e, c + e);
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		internal override Vector3 Size { get { return size; } }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		/// <summary>
		/// A sphere collides as the box around it here, so its corners touch things that Unity's
		/// true sphere would miss.
		/// </summary>
		internal override Vector3 Size { get { return Vector3.one * radius * 2; } }
	}

	/// <summary>
	/// Only a sphere-sized box here, with none of Unity's wheel suspension, friction or motor
	/// torque.
	/// </summary>
	public class WheelCollider : SphereCollider {
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Transform transform { get { return rigidbody ? rigidbody.transform : collider.transform; } }
	}

	public struct ContactPoint {
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision : IEnumerable {
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
		public Transform transform;
		public GameObject gameObject { get { return transform.gameObject; } }

		public IEnumerator GetEnumerator() {
			return contacts.GetEnumerator();
		}
	}

	public static class Physics {
		const float Gravity = 9.81f, Friction = 3f, Skin = 0.01f;
		static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Object, Object)> touching = new HashSet<(Object, Object)>();
		static HashSet<(Collider, Collider)> inTrigger = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider a, Collider b) {
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		static List<Collider> Live() {
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
		}

		static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, float skin) {
			for (int i = 0; i < 3; i++) {
				if (a.min[i] > b.max[i] + skin || b.min[i] > a.max[i] + skin) {
					return false;
				}
			}
			return true;
		}

		/// <summary>The shortest push that takes box a out of box b.</summary>
		static Vector3 Push((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) {
			Vector3 best = Vector3.zero;
			float depth = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				foreach (float d in new[] { b.max[i] - a.min[i], a.max[i] - b.min[i] }) {
					if (d < depth) {
						depth = d;
						best = Vector3.zero;
						best[i] = d == b.max[i] - a.min[i] ? d : -d;
					}
				}
			}
			return depth > 0 ? best : Vector3.zero;
		}

		static Object Body(Collider c) {
			return (Object)c.attachedRigidbody ?? c;
		}

		static bool Moves(Rigidbody rb) {
			return rb != null && !rb.isKinematic;
		}

		static Vector3 Velocity(Collider c) {
			Rigidbody rb = c.attachedRigidbody;
			return rb != null ? rb.velocity : Vector3.zero;
		}

		internal static void Step() {
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>().Where(Moves)) {
				if (rb.useGravity) {
					rb.velocity += Vector3.down * Gravity * Time.fixedDeltaTime;
				}
				rb.transform.position += rb.velocity * Time.fixedDeltaTime;
			}
			List<Collider> all = Live();
			var boxes = all.ToDictionary(c => c, c => c.Bounds);
			var pairs = new Dictionary<(Object, Object), List<(Collider, Collider)>>();
			var triggers = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					if (!Overlap(boxes[a], boxes[b], Skin)) {
						continue;
					}
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb || ignored.Contains((a, b))) {
						continue;
					}
					if (a.isTrigger || b.isTrigger) {
						triggers.Add((a, b));
					} else if (Moves(ra) || Moves(rb)) {
						var key = (Body(a), Body(b));
						if (!pairs.ContainsKey(key)) {
							pairs[key] = new List<(Collider, Collider)>();
						}
						pairs[key].Add((a, b));
					}
				}
			}
			// Only enter messages are sent; Unity also sends OnTriggerStay, OnTriggerExit and the
			// collision Stay and Exit messages, which never come here.
			foreach (var t in triggers.Where(t => !inTrigger.Contains(t)).ToList()) {
				Engine.Send(t.Item1.gameObject, "OnTriggerEnter", t.Item2);
				Engine.Send(t.Item2.gameObject, "OnTriggerEnter", t.Item1);
			}
			inTrigger = triggers;
			var entered = pairs.Keys.Where(k => !touching.Contains(k)).ToList();
			touching = new HashSet<(Object, Object)>(pairs.Keys);
			foreach (var key in entered) {
				var list = pairs[key];
				Collider a = list[0].Item1, b = list[0].Item2;
				SendCollision(a, b, list, boxes);
				SendCollision(b, a, list.Select(p => (p.Item2, p.Item1)), boxes);
			}
			foreach (var list in pairs.Values) {
				foreach (var (a, b) in list) {
					Separate(a, b);
				}
			}
		}

		static void SendCollision(Collider self, Collider other, IEnumerable<(Collider, Collider)> list, Dictionary<Collider, (Vector3, Vector3)> boxes) {
			var c = new Collision {
				transform = other.attachedRigidbody ? other.attachedRigidbody.transform : other.transform,
				relativeVelocity = Velocity(other) - Velocity(self),
				contacts = list.Select(p => {
					var (a, b) = (boxes[p.Item1], boxes[p.Item2]);
					Vector3 lo = new Vector3(Math.Max(a.Item1.x, b.Item1.x), Math.Max(a.Item1.y, b.Item1.y), Math.Max(a.Item1.z, b.Item1.z));
					Vector3 hi = new Vector3(Math.Min(a.Item2.x, b.Item2.x), Math.Min(a.Item2.y, b.Item2.y), Math.Min(a.Item2.z, b.Item2.z));
					return new ContactPoint { point = (lo + hi) / 2, normal = Push(a, b).normalized, thisCollider = p.Item1, otherCollider = p.Item2 };
				}).ToArray()
			};
			Rigidbody rb = self.attachedRigidbody;
			Engine.Send(rb ? rb.gameObject : self.gameObject, "OnCollisionEnter", c);
		}

		/// <summary>A moving body leaves a static collider; two moving bodies of different roots part half each.</summary>
		static void Separate(Collider a, Collider b) {
			if (a.destroyed || b.destroyed || a.transform.root == b.transform.root) {
				return;
			}
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			bool ma = Moves(ra), mb = Moves(rb);
			if ((ra != null && !ma) || (rb != null && !mb)) {
				return;
			}
			Vector3 push = Push(a.Bounds, b.Bounds);
			if (push == Vector3.zero) {
				return;
			}
			Vector3 n = push.normalized;
			if (ma && mb) {
				ra.transform.position += push / 2;
				rb.transform.position -= push / 2;
				float closing = Vector3.Dot(rb.velocity - ra.velocity, n);
				if (closing > 0) {
					ra.velocity += n * closing / 2;
					rb.velocity -= n * closing / 2;
				}
			} else {
				Rigidbody body = ma ? ra : rb;
				if (!ma) {
					n = -n;
					push = -push;
				}
				body.transform.position += push;
				float into = Vector3.Dot(body.velocity, n);
				if (into < 0) {
					body.velocity -= n * into;
				}
				if (n.y > 0.5f) {
					Vector3 flat = body.velocity - Vector3.up * body.velocity.y;
					float slow = Math.Min(flat.magnitude, Friction * Time.fixedDeltaTime);
					body.velocity -= flat.normalized * slow;
				}
			}
		}

		static IEnumerable<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance) {
			Vector3 d = direction.normalized;
			// Triggers are always skipped here, while Unity's queries hit triggers by default.
			foreach (Collider c in Live().Where(c => !c.isTrigger)) {
				var (min, max) = c.Bounds;
				float near = 0, far = maxDistance;
				int axis = -1;
				bool inside = true, miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					inside &= origin[i] > min[i] && origin[i] < max[i];
					if (Math.Abs(d[i]) < 1e-6f) {
						miss = origin[i] < min[i] || origin[i] > max[i];
						continue;
					}
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					if (t1 > t2) {
						(t1, t2) = (t2, t1);
					}
					if (t1 > near) {
						near = t1;
						axis = i;
					}
					far = Math.Min(far, t2);
					miss = near > far;
				}
				if (!miss && !inside && axis >= 0) {
					Vector3 normal = Vector3.zero;
					normal[axis] = d[axis] > 0 ? -1 : 1;
					yield return new RaycastHit { point = origin + d * near, normal = normal, distance = near, collider = c };
				}
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			return Hits(origin, direction, maxDistance).Any();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = 1) {
			hitInfo = default(RaycastHit);
			// Only bit 0 of the mask is checked and colliders have no layers here, so a mask with
			// bit 0 tests every collider and any other mask finds nothing.
			if ((layerMask & 1) == 0) {
				return false;
			}
			var all = Hits(origin, direction, maxDistance).OrderBy(h => h.distance).ToList();
			if (all.Count > 0) {
				hitInfo = all[0];
			}
			return all.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) {
			return Hits(origin, direction, maxDistance).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Live().Where(c => {
				var (min, max) = c.Bounds;
				Vector3 near = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
				// Triggers are left out and the shape is the world box, whereas Unity includes
				// triggers by default and uses the true collider shape.
				return !c.isTrigger && Vector3.Distance(near, position) <= radius;
			}).ToArray();
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) {
			return Live().Where(c => !c.isTrigger && Overlap(c.Bounds, (center - halfExtents, center + halfExtents), 0)).ToArray();
		}
	}
}
