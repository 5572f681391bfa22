// Stand-in for the Unity engine's physics, not the real engine: axis-aligned colliders round the position, no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public Vector3 center;

		internal virtual Vector3 extents { get { return Vector3.zero; } }
		public Bounds bounds { get { return new Bounds(transform.position + center, extents); } }
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1f, 1f, 1f);

		internal override Vector3 extents { get { return size * 0.5f; } }
	}

	public class CapsuleCollider : Collider {
		public float radius = 0.5f;
		public float height = 2f;

		internal override Vector3 extents { get { return new Vector3(radius, height * 0.5f, radius); } }
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public class Collision {
		public GameObject gameObject;
	}

	// Forces change the velocity as over one 0.02 s step; the velocity does not move the body.
	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1f;

		public void AddForce(Vector3 force) {
			velocity = velocity + force * (Time.deltaTime / mass);
		}

		// Pushes away from the position, less with distance, none past the radius, straight up at zero distance.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) {
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			if (distance <= explosionRadius) {
				Vector3 direction = distance > 0f ? away * (1f / distance) : Vector3.up;
				AddForce(direction * (explosionForce * (1f - distance / explosionRadius)));
			}
		}
	}

	public static class Physics {
		// The nearest collider on the ray within the distance and the mask; one that holds the origin is skipped.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach (Collider collider in Engine.Active<Collider>()) {
				Bounds box = collider.bounds;
				if ((layerMask & (1 << collider.gameObject.layer)) == 0 || Distance(box, origin) == 0f) {
					continue;
				}
				float enter = 0f, exit = maxDistance;
				for (int i = 0; i < 3; i++) {
					float low = box.center[i] - box.extents[i], high = box.center[i] + box.extents[i];
					if (direction[i] == 0f) {
						exit = origin[i] < low || origin[i] > high ? -1f : exit;
					} else {
						float first = (low - origin[i]) / direction[i], second = (high - origin[i]) / direction[i];
						enter = Math.Max(enter, Math.Min(first, second));
						exit = Math.Min(exit, Math.Max(first, second));
					}
				}
				if (enter <= exit && enter <= nearest) {
					nearest = enter;
					hitInfo.transform = collider.transform;
				}
			}
			return hitInfo.transform != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			foreach (Collider collider in Engine.Active<Collider>()) {
				if (Distance(collider.bounds, position) <= radius) {
					found.Add(collider);
				}
			}
			return found.ToArray();
		}

		// Distance from a point to a box, 0 inside it.
		static float Distance(Bounds box, Vector3 point) {
			float sum = 0f;
			for (int i = 0; i < 3; i++) {
				float gap = Math.Max(0f, Math.Abs(point[i] - box.center[i]) - box.extents[i]);
				sum += gap * gap;
			}
			return (float)Math.Sqrt(sum);
		}
	}
}
