// Stand-in for the game engine (not the engine itself): a plain physics step for spheres against
// oriented boxes, with triggers and ray casts; no physics engine is rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 HalfExtents
		{
			get { var s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2; }
		}

		/// <summary>The point of the box nearest to p, and whether p lies inside it.</summary>
		internal Vector3 Closest(Vector3 p, out bool inside, out Vector3 up, out float lift)
		{
			var t = transform;
			var c = t.TransformPoint(center);
			var q = t.rotation;
			var half = HalfExtents;
			var axes = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
			var d = p - c;
			var result = c;
			inside = true;
			for (int i = 0; i < 3; i++)
			{
				float dist = Vector3.Dot(d, axes[i]);
				float clamped = Mathf.Clamp(dist, -half[i], half[i]);
				if (clamped != dist) inside = false;
				result += axes[i] * clamped;
			}
			up = axes[1];
			lift = half.y - Vector3.Dot(d, up);
			return result;
		}

		internal bool Overlaps(Vector3 p, float r) => (Closest(p, out bool inside, out _, out _) - p).magnitude < r || inside;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			var boxes = Engine.Components<BoxCollider>().Where(b => b.enabled).ToList();
			foreach (var body in Engine.Components<Rigidbody>())
			{
				var sphere = body.GetComponent<SphereCollider>();
				if (sphere == null) continue;
				// Only the x scale sets the radius in this stub, unlike Unity, which uses the
				// largest absolute scale component.
				float r = sphere.radius * Math.Abs(body.transform.lossyScale.x);
				var p = body.transform.position;
				if (!body.isKinematic)
				{
					body.velocity += gravity * dt;
					p += body.velocity * dt;
					foreach (var box in boxes.Where(b => !b.isTrigger))
					{
						var q = box.Closest(p, out bool inside, out var up, out float lift);
						Vector3 normal;
						if (inside)
						{
							normal = up;
							p += up * (lift + r);
						}
						else
						{
							var d = p - q;
							float dist = d.magnitude;
							if (dist >= r || dist < 1e-6f) continue;
							normal = d / dist;
							p = q + normal * r;
						}
						float into = Vector3.Dot(body.velocity, normal);
						if (into < 0) body.velocity -= normal * into;
					}
					body.transform.position = p;
				}
				foreach (var box in boxes.Where(b => b.isTrigger))
				{
					var key = ((Collider)box, (Collider)sphere);
					if (!box.Overlaps(p, r)) { s_Touching.Remove(key); continue; }
					if (!s_Touching.Add(key)) continue;
					// Only OnTriggerEnter is sent, and moving out of the box just clears the pair,
					// unlike Unity, which also sends OnTriggerStay and OnTriggerExit.
					foreach (var c in box.gameObject.m_Components.ToList()) Engine.Send(c, "OnTriggerEnter", sphere);
					foreach (var c in body.gameObject.m_Components.ToList()) Engine.Send(c, "OnTriggerEnter", box);
				}
			}
		}

		/// <summary>
		/// Only solid boxes are tested, and an origin inside a box counts as a hit, unlike Unity,
		/// which ignores colliders that contain the origin.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			var dir = direction.normalized;
			foreach (var box in Engine.Components<BoxCollider>().Where(b => b.enabled && !b.isTrigger))
			{
				var t = box.transform;
				var inv = Quaternion.Inverse(t.rotation);
				var o = inv * (origin - t.TransformPoint(box.center));
				var d = inv * dir;
				var half = box.HalfExtents;
				float near = 0, far = maxDistance;
				bool hit = true;
				for (int i = 0; i < 3 && hit; i++)
				{
					if (Math.Abs(d[i]) < 1e-6f) { hit = Math.Abs(o[i]) <= half[i]; continue; }
					float a = (-half[i] - o[i]) / d[i], b = (half[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
					hit = near <= far;
				}
				if (hit) return true;
			}
			return false;
		}
	}
}
