// Stand-in for Unity's physics (the engine is not rebuilt): rigidbodies integrated each fixed step,
// axis-aligned box colliders, raycasts, and trigger and collision messages without push-apart.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionY = 4,
		FreezeRotation = 112
	}

	public struct LayerMask
	{
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
		public int value;

		/// <summary>Each new name gets the next free user layer: 8, 9, ...</summary>
		public static int NameToLayer(string layerName)
		{
			// Unity returns -1 for a name that is not a defined layer; here every unknown name is
			// given a new layer instead.
			if (!layers.TryGetValue(layerName, out int layer))
				layers[layerName] = layer = 8 + layers.Count;
			return layer;
		}

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public sealed class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		private Vector3 pending;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force)
				pending += force * (Time.fixedDeltaTime / mass);
			else if (mode == ForceMode.Acceleration)
				pending += force * Time.fixedDeltaTime;
			else if (mode == ForceMode.Impulse)
				pending += force / mass;
			else
				pending += force;
		}

		/// <summary>Pushes away from the point, the point lowered by upwardsModifier; the force falls off linearly to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			// A radius of 0 gives no force here, because the falloff divides by it, whereas Unity
			// applies the full force at any distance when the radius is 0.
			Vector3 away = position - (explosionPosition - Vector3.up * upwardsModifier);
			float falloff = 1 - away.magnitude / explosionRadius;
			if (falloff > 0)
				AddForce(away.normalized * (explosionForce * falloff), mode);
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += pending;
				if (useGravity)
					velocity += new Vector3(0, -9.81f, 0) * dt;
				for (int axis = 0; axis < 3; axis++)
					if (((int)constraints & (2 << axis)) != 0)
						velocity[axis] = 0;
				if ((constraints & RigidbodyConstraints.FreezeRotation) != 0)
					angularVelocity = Vector3.zero;
				// Velocities are integrated with no drag or angular drag, so spinning never slows
				// here; Unity's default angular drag of 0.05 slows a spinning body.
				position += velocity * dt;
				if (angularVelocity.magnitude > 0)
					transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * 57.29578f, angularVelocity) * transform.rotation;
			}
			pending = Vector3.zero;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public abstract Bounds bounds { get; }
	}

	/// <summary>Its bounds are an axis-aligned box at the object's position, rotation left aside.</summary>
	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		public override Bounds bounds
		{
			get { return new Bounds { center = transform.position + center, extents = size / 2 }; }
		}
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public sealed class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;

		public Transform transform
		{
			get { return collider.transform; }
		}
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		private static List<Collider> colliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				foreach (Component c in go.components)
					if (c is Collider col && live(col))
						all.Add(col);
			return all;
		}

		/// <summary>The nearest enabled collider of an active object in the layer mask that the ray enters within maxDistance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			bool found = false;
			foreach (Collider col in colliders())
			{
				if ((layerMask & (1 << col.gameObject.layer)) == 0)
					continue;
				Bounds b = col.bounds;
				// enter starts at 0, so a ray whose origin is inside a box hits it at distance 0;
				// Unity's Raycast does not detect colliders that contain the origin.
				float enter = 0;
				float exit = maxDistance;
				for (int axis = 0; axis < 3 && enter <= exit; axis++)
				{
					if (Math.Abs(d[axis]) < 1e-6f)
					{
						if (origin[axis] < b.min[axis] || origin[axis] > b.max[axis])
							enter = float.MaxValue;
						continue;
					}
					float t1 = (b.min[axis] - origin[axis]) / d[axis];
					float t2 = (b.max[axis] - origin[axis]) / d[axis];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter <= exit && (!found || enter < hitInfo.distance))
				{
					found = true;
					hitInfo = new RaycastHit { collider = col, distance = enter };
				}
			}
			return found;
		}

		/// <summary>One fixed step: moves the bodies, then sends trigger and collision messages to both sides of each overlap.</summary>
		internal static void Step()
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy)
					go.GetComponent<Rigidbody>()?.Step(Time.fixedDeltaTime);
			List<Collider> all = colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i];
					Collider b = all[j];
					Rigidbody ra = a.GetComponent<Rigidbody>();
					Rigidbody rb = b.GetComponent<Rigidbody>();
					bool trigger = a.isTrigger || b.isTrigger;
					bool moving = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
					if ((ra == null && rb == null) || (!trigger && !moving) || !live(a) || !live(b) || !overlap(a.bounds, b.bounds))
						continue;
					now.Add((a, b));
					bool entered = !touching.Contains((a, b));
					if (trigger)
					{
						if (entered)
						{
							send(a, "OnTriggerEnter", b);
							send(b, "OnTriggerEnter", a);
						}
					}
					else
					{
						string message = entered ? "OnCollisionEnter" : "OnCollisionStay";
						send(a, message, collision(a, b));
						send(b, message, collision(b, a));
					}
				}
			}
			// Only OnTriggerEnter, OnCollisionEnter and OnCollisionStay are ever sent; Unity also
			// sends OnTriggerStay, OnTriggerExit and OnCollisionExit, which never arrive here.
			touching.Clear();
			touching.UnionWith(now);
		}

		private static bool live(Collider c)
		{
			return c.enabled && c.gameObject.activeInHierarchy;
		}

		private static bool overlap(Bounds a, Bounds b)
		{
			for (int axis = 0; axis < 3; axis++)
				if (a.max[axis] <= b.min[axis] || b.max[axis] <= a.min[axis])
					return false;
			return true;
		}

		/// <summary>The contact normal lies on the axis of least overlap and points from the other object toward this one.</summary>
		private static Collision collision(Collider self, Collider other)
		{
			Bounds a = self.bounds;
			Bounds b = other.bounds;
			int axis = 0;
			float least = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float depth = Math.Min(a.max[i], b.max[i]) - Math.Max(a.min[i], b.min[i]);
				if (depth < least)
				{
					least = depth;
					axis = i;
				}
			}
			Vector3 normal = Vector3.zero;
			normal[axis] = a.center[axis] >= b.center[axis] ? 1 : -1;
			return new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { normal = normal } } };
		}

		private static void send(Collider target, string message, object arg)
		{
			foreach (Component c in target.gameObject.components.ToArray())
				if (c is MonoBehaviour b)
					Engine.Send(b, message, arg);
		}
	}
}
