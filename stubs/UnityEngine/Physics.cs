// Stand-in for Unity's physics, plain: raycasts and trigger messages against the scene's BoxColliders
// (boxes in their transform's space); a Rigidbody moves by its velocity and a force changes that velocity.
// No collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public float distance { get; set; }
		public Vector3 normal { get; set; }
		public Vector3 point { get; set; }
		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		int mask;
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int m) { return new LayerMask { mask = m }; }
		public static int NameToLayer(string layerName) { return Physics.Layers.IndexOf(layerName); }
	}

	public class Collider : Component
	{
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// the ray in the box's own space, slab by slab
		internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(origin) - center;
			Vector3 d = transform.InverseTransformPoint(origin + direction.normalized) - center - o;
			float near = 0, far = float.MaxValue;
			int axis = -1;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-7f) { if (Math.Abs(os[i]) > half[i]) return false; continue; }
				float t1 = (-half[i] - os[i]) / ds[i], t2 = (half[i] - os[i]) / ds[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > near) { near = t1; axis = i; }
				far = Math.Min(far, t2);
				if (near > far) return false;
			}
			if (near > maxDistance) return false;
			Vector3 localNormal = axis < 0 ? -d : new Vector3(axis == 0 ? -Math.Sign(ds[0]) : 0, axis == 1 ? -Math.Sign(ds[1]) : 0, axis == 2 ? -Math.Sign(ds[2]) : 0);
			hit.collider = this;
			hit.distance = near;
			hit.point = origin + direction.normalized * near;
			hit.normal = (transform.rotation * localNormal).normalized;
			return true;
		}

		internal Vector3[] Corners()
		{
			List<Vector3> corners = new List<Vector3>();
			for (int i = 0; i < 8; i++)
				corners.Add(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2)));
			return corners.ToArray();
		}
	}

	public struct WheelHit
	{
		public float force { get; set; }
		public float forwardSlip { get; set; }
		public float sidewaysSlip { get; set; }
		public Vector3 point { get; set; }
	}

	public sealed class WheelCollider : Collider
	{
		public float brakeTorque { get; set; }
		public Vector3 center { get; set; }
		public float motorTorque { get; set; }
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public float steerAngle { get; set; }

		// turns as fast as the body moves along the wheel's forward
		public float rpm
		{
			get
			{
				Rigidbody body = attachedRigidbody;
				float speed = body ? Vector3.Dot(body.velocity, transform.forward) : 0;
				return speed / (2 * (float)Math.PI * radius) * 60f;
			}
		}

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			RaycastHit ray;
			Vector3 origin = transform.TransformPoint(center);
			if (!Physics.Raycast(origin, -transform.up, out ray, suspensionDistance + radius)) return false;
			hit.point = ray.point;
			hit.force = attachedRigidbody ? attachedRigidbody.mass * 9.81f / 4 : 0;
			return true;
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public sealed class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			float scale = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? 1f : 0.02f;
			velocity += force * (scale / (mode == ForceMode.Acceleration || mode == ForceMode.VelocityChange ? 1f : mass));
		}
	}

	public struct ContactPoint
	{
		public Vector3 normal { get; set; }
		public Vector3 point { get; set; }
		public Collider thisCollider { get; set; }
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; set; }
	}

	public sealed class Physics
	{
		/// <summary>Host member: the layer names by number.</summary>
		public static List<string> Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (BoxCollider box in Engine.FindAll<BoxCollider>())
			{
				RaycastHit hit;
				if ((layerMask & (1 << box.gameObject.layer)) == 0 || !box.Raycast(origin, direction, distance, out hit)) continue;
				if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
				found = true;
			}
			return found;
		}

		// one fixed step: bodies move, then trigger messages for boxes that start, go on or stop overlapping
		internal static void Step()
		{
			foreach (Rigidbody body in Engine.FindAll<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
			List<BoxCollider> boxes = Engine.FindAll<BoxCollider>();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if (!(a.isTrigger || b.isTrigger) || !(a.attachedRigidbody || b.attachedRigidbody) || a.attachedRigidbody == b.attachedRigidbody && a.attachedRigidbody) continue;
					if (!Overlap(a, b)) continue;
					now.Add((a, b));
					Notify(a, b, touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
				}
			foreach ((Collider, Collider) pair in touching) if (!now.Contains(pair) && pair.Item1 && pair.Item2) Notify(pair.Item1, pair.Item2, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Notify(Collider a, Collider b, string message)
		{
			Tell(a, b, message);
			Tell(b, a, message);
		}

		static void Tell(Collider self, Collider other, string message)
		{
			foreach (Component c in self.gameObject.components.ToList()) if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) Engine.Send(c, message, other);
		}

		// world-aligned bounds of both boxes
		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3[] ca = a.Corners(), cb = b.Corners();
			return Math.Max(ca.Min(p => p.x), cb.Min(p => p.x)) <= Math.Min(ca.Max(p => p.x), cb.Max(p => p.x))
				&& Math.Max(ca.Min(p => p.y), cb.Min(p => p.y)) <= Math.Min(ca.Max(p => p.y), cb.Max(p => p.y))
				&& Math.Max(ca.Min(p => p.z), cb.Min(p => p.z)) <= Math.Min(ca.Max(p => p.z), cb.Max(p => p.z));
		}
	}
}
