// Stand-in for Unity's cameras and physics queries (Camera, Light, Collider, BoxCollider,
// SphereCollider, CharacterController, Physics): no physics engine; every collider is a box
// aligned with the axes, which is all that the scripts' queries need.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Cameras, lights, colliders and ray queries for the stub engine; nothing is drawn and no
	/// physics runs.
	/// </summary>
	public class Light : Behaviour { }

	public class Camera : Behaviour
	{
		public static Camera current;
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		Vector2 HalfSize(float depth)
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0) * depth;
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = HalfSize(c.z);
			return new Vector3(c.x / h.x / 2f + 0.5f, c.y / h.y / 2f + 0.5f, c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector2 h = HalfSize(p.z);
			return transform.position + transform.rotation * new Vector3((p.x - 0.5f) * 2f * h.x, (p.y - 0.5f) * 2f * h.y, p.z);
		}

		public Ray ViewportPointToRay(Vector3 p)
		{
			// The ray starts at the camera's own position (depth 0), not on a near clip plane as
			// in Unity.
			Vector3 near = ViewportToWorldPoint(new Vector3(p.x, p.y, 0f));
			return new Ray(near, ViewportToWorldPoint(new Vector3(p.x, p.y, 1f)) - near);
		}

		/// <summary>Nothing is rendered here.</summary>
		public void Render() { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal virtual Vector3 Size { get { return Vector3.one; } }

		internal (Vector3 min, Vector3 max) Box(float grow = 0f)
		{
			Vector3 s = transform.lossyScale, half = Vector3.Scale(Size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))) / 2f + Vector3.one * grow;
			Vector3 c = transform.TransformPoint(Center);
			return (c - half, c + half);
		}

		internal bool Solid { get { return enabled && !isTrigger && gameObject.activeInHierarchy; } }

		internal static IEnumerable<Collider> All()
		{
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
		}

		internal static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
		{
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 Size { get { return Vector3.one * radius * 2f; } }
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2f;
		public bool isGrounded;
		public Vector3 velocity;
		HashSet<Collider> inside = new HashSet<Collider>();
		internal override Vector3 Size { get { return new Vector3(radius * 2f, height, radius * 2f); } }

		/// <summary>Moves; a downward move stops on top of a solid collider below. Entering a trigger sends OnTriggerEnter to both.</summary>
		public void Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			var box = Box();
			float bottom = box.min.y, landing = float.MinValue;
			box.min.x += motion.x; box.max.x += motion.x; box.min.z += motion.z; box.max.z += motion.z;
			box.min.y = bottom + Math.Min(motion.y, 0f) - 0.001f;
			foreach (Collider c in All().Where(c => c != this && c.Solid))
			{
				var b = c.Box();
				if (b.max.y <= bottom + 0.001f && Overlap(box, b)) landing = Math.Max(landing, b.max.y);
			}
			isGrounded = landing > float.MinValue && motion.y <= 0f;
			transform.position = start + motion + (isGrounded ? Vector3.up * (landing - bottom - motion.y) : Vector3.zero);
			velocity = (transform.position - start) / Time.deltaTime;

			HashSet<Collider> now = new HashSet<Collider>(All().Where(c => c.isTrigger && Overlap(Box(), c.Box())));
			foreach (Collider t in now.Where(t => !inside.Contains(t)).ToArray())
			{
				t.gameObject.SendMessage("OnTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
				gameObject.SendMessage("OnTriggerEnter", t, SendMessageOptions.DontRequireReceiver);
			}
			inside = now;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			return Cast(ray.origin, ray.direction, 0f, maxDistance, out hit);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			return Cast(origin, direction.normalized, radius, maxDistance, out hit);
		}

		/// <summary>The nearest solid box (grown by the radius) along the ray, leaving out one that holds the origin.</summary>
		static bool Cast(Vector3 o, Vector3 d, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			// Trigger colliders are never hit here, while Unity's queries hit triggers by default.
			foreach (Collider c in Collider.All().Where(c => c.Solid))
			{
				var b = c.Box(radius);
				float near = 0f, far = maxDistance;
				bool inside = true;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					inside &= o[i] >= b.min[i] && o[i] <= b.max[i];
					if (Math.Abs(d[i]) < 1e-8f)
					{
						if (o[i] < b.min[i] || o[i] > b.max[i]) near = far + 1f;
						continue;
					}
					float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (!inside && near <= far && near < hit.distance)
					hit = new RaycastHit { point = o + d * near, distance = near, collider = c };
			}
			return hit.collider != null;
		}
	}
}
