// Stand-in for the Unity engine: colliders, box raycasts and overlap spheres, rigidbodies, joints, collisions (no simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal Vector3 Half { get { var s = Vector3.Scale(size, transform.lossyScale); return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2; } }
		internal Vector3 WorldCenter => transform.TransformPoint(center);
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform => collider ? collider.transform : null;
	}

	public class Collision
	{
		public Collision(GameObject other) { gameObject = other; }
		public GameObject gameObject { get; }
		public Transform transform => gameObject.transform;
		public Collider collider => gameObject.GetComponent<Collider>();
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4, AllLayers = ~0;
		internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		static IEnumerable<BoxCollider> Boxes(int mask) => Engine.objects.ToArray()
			.Where(g => g.live && g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
			.SelectMany(g => g.GetComponents<BoxCollider>()).Where(b => b.enabled);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(origin, direction, out _, maxDistance, layerMask);
		/// <summary>
		/// Only enabled BoxColliders are tested, with a slab test in each box's local frame,
		/// whereas Unity's Raycast also hits spheres, capsules, meshes and other collider kinds.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			var dir = direction.normalized;
			float best = maxDistance;
			bool any = false;
			foreach (var b in Boxes(layerMask))
			{
				var inv = Quaternion.Inverse(b.transform.rotation);
				Vector3 o = inv * (origin - b.WorldCenter), d = inv * dir, h = b.Half;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
					if (Math.Abs(di) < 1e-9f) { miss = Math.Abs(oi) > hi; continue; }
					float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > tmin) { tmin = t1; axis = i; }
					tmax = Math.Min(tmax, t2);
					miss = tmin > tmax;
				}
				if (miss || axis < 0 || tmin < 0 || tmin > best) continue;
				best = tmin;
				any = true;
				float sg = -Math.Sign(axis == 0 ? d.x : axis == 1 ? d.y : d.z);
				var n = axis == 0 ? new Vector3(sg, 0, 0) : axis == 1 ? new Vector3(0, sg, 0) : new Vector3(0, 0, sg);
				hitInfo = new RaycastHit { collider = b, distance = tmin, point = origin + dir * tmin, normal = b.transform.rotation * n };
			}
			return any;
		}

		/// <summary>
		/// Only BoxColliders are checked, by clamping the centre into the box and comparing squared
		/// distances, whereas Unity's OverlapSphere returns every kind of collider it touches.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) => Boxes(layerMask).Where(b =>
		{
			var p = Quaternion.Inverse(b.transform.rotation) * (position - b.WorldCenter);
			var h = b.Half;
			var c = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
			return (p - c).sqrMagnitude <= radius * radius;
		}).ToArray<Collider>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) ignored.Add((collider1, collider2)); else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
		}
		public static bool GetIgnoreCollision(Collider collider1, Collider collider2) => ignored.Contains((collider1, collider2)) || ignored.Contains((collider2, collider1));
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		public bool isKinematic;
		Vector3 Delta(Vector3 f) => f / mass * Time.fixedDeltaTime;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		/// <summary>
		/// Velocity changes at once by force/mass*fixedDeltaTime and nothing then moves the body,
		/// unlike Unity, which applies the force during the next physics step and integrates the
		/// motion.
		/// </summary>
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += Delta(force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			if (isKinematic) return;
			velocity += Delta(force);
			angularVelocity += Delta(Vector3.Cross(position - transform.position, force));
		}
		public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += Delta(torque); }
		public void MoveRotation(Quaternion rot) => rotation = rot;
		public void MovePosition(Vector3 pos) => position = pos;
	}

	public struct JointMotor
	{
		public float targetVelocity, force;
	}

	public class HingeJoint : Component
	{
		public JointMotor motor;
		public bool useMotor;
	}
}
