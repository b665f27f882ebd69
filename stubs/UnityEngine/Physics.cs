// Stand-in for Unity's physics, plain: raycasts and trigger messages against the scene's BoxColliders
// (boxes in their transform's space); a Rigidbody moves by its velocity and a force changes that velocity.
// A body on WheelColliders rolls along its forward by their motor and brake torque and turns by their
// steering, and falls while none touches the ground. A body's solid box that runs into another solid
// box is stopped where it was, and both hear of it.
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
			Transform t = transform;
			Quaternion inverse = Quaternion.Inverse(t.rotation);
			Vector3 scale = t.lossyScale, o = Vector3.Scale(inverse * (origin - t.position), new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z)) - center;
			Vector3 d = Vector3.Scale(inverse * direction.normalized, new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z));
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
			if (near > maxDistance || axis < 0) return false; // a ray that starts inside a box does not see it, as in Unity
			Vector3 localNormal = new Vector3(axis == 0 ? -Math.Sign(ds[0]) : 0, axis == 1 ? -Math.Sign(ds[1]) : 0, axis == 2 ? -Math.Sign(ds[2]) : 0);
			hit.collider = this;
			hit.distance = near;
			hit.point = origin + direction.normalized * near;
			hit.normal = (transform.rotation * localNormal).normalized;
			return true;
		}

		// the world-aligned bounds of the box
		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Transform t = transform;
			Vector3 position = t.position, scale = t.lossyScale;
			Quaternion rotation = t.rotation;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = position + rotation * Vector3.Scale(scale, center + new Vector3((i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2));
				min = new Vector3(Math.Min(min.x, corner.x), Math.Min(min.y, corner.y), Math.Min(min.z, corner.z));
				max = new Vector3(Math.Max(max.x, corner.x), Math.Max(max.y, corner.y), Math.Max(max.z, corner.z));
			}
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
			// The force is a quarter of the body's weight whatever the number of wheels, and
			// forwardSlip and sidewaysSlip always stay 0, where Unity's WheelCollider derives
			// force and slip from its suspension and tyre friction.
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
			// The position is ignored, so the body gains speed but never spin, unlike Unity, which
			// also applies torque about the centre of mass. Force and Acceleration use a fixed
			// 0.02 s step rather than Time.fixedDeltaTime. The velocity changes at once, where
			// Unity applies added forces during the next physics step.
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
		static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static List<BoxCollider> boxes;
		static int boxesVersion = -1;

		// the scene's boxes, kept while the world does not change
		static List<BoxCollider> Boxes()
		{
			if (boxesVersion != Engine.Version) { boxes = Engine.FindAll<BoxCollider>(); boxesVersion = Engine.Version; }
			return boxes;
		}

		static readonly Dictionary<BoxCollider, Vector3[]> bounds = new Dictionary<BoxCollider, Vector3[]>();
		static readonly Dictionary<(BoxCollider, BoxCollider), Collision> contacts = new Dictionary<(BoxCollider, BoxCollider), Collision>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (BoxCollider box in Boxes())
			{
				RaycastHit hit;
				if ((layerMask & (1 << box.gameObject.layer)) == 0 || !box.Raycast(origin, direction, distance, out hit)) continue;
				if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
				found = true;
			}
			return found;
		}

		// one fixed step: bodies move; a body whose solid box now overlaps another solid box goes back and stops;
		// then trigger and collision messages for boxes that start, go on or stop touching
		internal static void Step()
		{
			List<Rigidbody> bodies = Engine.FindAll<Rigidbody>();
			foreach (Rigidbody body in bodies)
			{
				WheelCollider[] wheels = body.gameObject.GetComponentsInChildren<WheelCollider>();
				if (wheels.Length > 0) Roll(body, wheels);
			}
			Dictionary<Rigidbody, Vector3> before = bodies.ToDictionary(b => b, b => b.transform.position);
			// Only bodies on wheels fall, in Roll. Any other body keeps its velocity without
			// gravity, where Unity's Rigidbody has useGravity on by default.
			foreach (Rigidbody body in bodies) body.transform.position += body.velocity * Time.deltaTime;
			List<BoxCollider> boxes = Boxes();
			bounds.Clear();
			Dictionary<BoxCollider, Rigidbody> owners = boxes.ToDictionary(box => box, box => box.attachedRigidbody);
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			foreach (BoxCollider a in boxes.Where(box => owners[box]))
				foreach (BoxCollider b in boxes)
				{
					Rigidbody ra = owners[a], rb = owners[b];
					if (a == b || ra == rb || rb && now.Contains((b, a)) || touching.Contains((b, a))) continue;
					bool solid = !a.isTrigger && !b.isTrigger, wasTouching = touching.Contains((a, b));
					// Rotated boxes are compared by their world-aligned bounds, so they can meet
					// here before their faces touch, where Unity tests the exact boxes.
					if (!Overlap(a, b, solid && wasTouching ? 0.05f : 0f)) continue;
					now.Add((a, b));
					if (!solid) { Notify(a, b, wasTouching ? "OnTriggerStay" : "OnTriggerEnter"); continue; }
					Vector3 relative = ra.velocity - (rb ? rb.velocity : Vector3.zero);
					foreach (Rigidbody body in new[] { ra, rb })
						if (body && Overlap(a, b, 0f)) { body.transform.position = before[body]; body.velocity = Vector3.zero; bounds.Clear(); }
					contacts[(a, b)] = Contact(a, b, relative);
					Collide(a, b, wasTouching ? "OnCollisionStay" : "OnCollisionEnter");
				}
			foreach ((BoxCollider, BoxCollider) pair in touching.Where(p => !now.Contains(p)))
			{
				if (pair.Item1 && pair.Item2)
				{
					if (pair.Item1.isTrigger || pair.Item2.isTrigger) Notify(pair.Item1, pair.Item2, "OnTriggerExit");
					else Collide(pair.Item1, pair.Item2, "OnCollisionExit");
				}
				contacts.Remove(pair);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		// the front wheels (ahead of the body's centre) steer; the wheelbase runs from the front to the rear ones
		static void Roll(Rigidbody body, WheelCollider[] wheels)
		{
			Transform t = body.transform;
			float dt = Time.deltaTime, drive = 0, brake = 0, steer = 0, front = 0, rear = 0;
			int grounded = 0, steered = 0;
			foreach (WheelCollider wheel in wheels)
			{
				float z = t.InverseTransformPoint(wheel.transform.position).z;
				if (z > 0) { front = Math.Max(front, z); steer += wheel.steerAngle; steered++; }
				else rear = Math.Min(rear, z);
				WheelHit hit;
				if (!wheel.GetGroundHit(out hit)) continue;
				grounded++;
				drive += wheel.motorTorque / wheel.radius;
				brake += Math.Abs(wheel.brakeTorque) / wheel.radius;
			}
			float speed = Vector3.Dot(body.velocity, t.forward) + drive / body.mass * dt, slow = (brake / body.mass + 0.3f) * dt;
			speed = Math.Abs(speed) <= slow ? 0 : speed - Math.Sign(speed) * slow;
			float angle = steered > 0 ? steer / steered : 0, wheelBase = Math.Max(front - rear, 1f);
			t.rotation = Quaternion.AngleAxis(speed * (float)(Math.Tan(angle * Math.PI / 180) / wheelBase * 180 / Math.PI) * dt, Vector3.up) * t.rotation;
			body.velocity = t.forward * speed + Vector3.up * (grounded > 0 ? 0 : body.velocity.y - 9.81f * dt);
		}

		// the contact in the middle of where the boxes meet, its normal from b toward a along the shallowest side
		static Collision Contact(BoxCollider a, BoxCollider b, Vector3 relative)
		{
			Vector3 amin, amax, bmin, bmax;
			Bounds(a, out amin, out amax);
			Bounds(b, out bmin, out bmax);
			Vector3 lo = new Vector3(Math.Max(amin.x, bmin.x), Math.Max(amin.y, bmin.y), Math.Max(amin.z, bmin.z));
			Vector3 hi = new Vector3(Math.Min(amax.x, bmax.x), Math.Min(amax.y, bmax.y), Math.Min(amax.z, bmax.z));
			Vector3 depth = hi - lo, away = (amin + amax - bmin - bmax) / 2;
			Vector3 normal = depth.x <= depth.y && depth.x <= depth.z ? new Vector3(Math.Sign(away.x), 0, 0)
				: depth.y <= depth.z ? new Vector3(0, Math.Sign(away.y), 0) : new Vector3(0, 0, Math.Sign(away.z));
			return new Collision { relativeVelocity = relative, contacts = new[] { new ContactPoint { point = (lo + hi) / 2, normal = normal, thisCollider = a } } };
		}

		// each side hears of the other: a with the contact as it is, b with it turned round
		static void Collide(BoxCollider a, BoxCollider b, string message)
		{
			Collision hit;
			if (!contacts.TryGetValue((a, b), out hit)) hit = new Collision();
			ContactPoint[] turned = hit.contacts.Select(c => new ContactPoint { point = c.point, normal = -c.normal, thisCollider = b }).ToArray();
			Tell(a, hit, message);
			Tell(b, new Collision { relativeVelocity = -hit.relativeVelocity, contacts = turned }, message);
		}

		static void Notify(Collider a, Collider b, string message)
		{
			Tell(a, b, message);
			Tell(b, a, message);
		}

		static void Tell(Collider self, object argument, string message)
		{
			foreach (Component c in self.gameObject.components.ToList()) if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) Engine.Send(c, message, argument);
		}

		// world-aligned bounds of a box, once a step while nothing moves
		static void Bounds(BoxCollider box, out Vector3 min, out Vector3 max)
		{
			Vector3[] b;
			if (!bounds.TryGetValue(box, out b)) { box.Bounds(out min, out max); bounds[box] = new[] { min, max }; return; }
			min = b[0];
			max = b[1];
		}

		// the boxes' world-aligned bounds meet, or come within the margin
		static bool Overlap(BoxCollider a, BoxCollider b, float margin)
		{
			Vector3 amin, amax, bmin, bmax;
			Bounds(a, out amin, out amax);
			Bounds(b, out bmin, out bmax);
			return amin.x <= bmax.x + margin && bmin.x <= amax.x + margin && amin.y <= bmax.y + margin && bmin.y <= amax.y + margin
				&& amin.z <= bmax.z + margin && bmin.z <= amax.z + margin;
		}
	}
}
