// Stand-in of the engine (Unity 4): plain 2D and 3D bodies moved by their forces, torque, gravity and
// drag, spring joints that pull the connected body's anchor toward the joint, overlap messages
// between colliders (enter, stay, exit), and a moving body pushed back out of a solid collider that
// is static or kinematic. There is no solver between two moving bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

	public class PhysicsMaterial2D : Object
	{
		public float bounciness, friction = 0.4f;
		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, mass = 1, drag, angularDrag = 0.05f, gravityScale = 1;
		public bool isKinematic, fixedAngle;
		[NonSerialized] internal Vector2 force;
		[NonSerialized] internal float torque;

		/// <summary>
		/// Inertia here is always half the mass, whatever the shape; in Unity it is worked out from
		/// the attached colliders.
		/// </summary>
		internal float Inertia { get { return mass * 0.5f; } }

		public void AddForce(Vector2 f) { force += f; }
		public void AddTorque(float t) { torque += t; }
		public void AddForceAtPosition(Vector2 f, Vector2 position)
		{
			force += f;
			Vector2 r = position - (Vector2)transform.position;
			torque += r.x * f.y - r.y * f.x;
		}

		internal void Integrate(float dt)
		{
			if (isKinematic) { force = Vector2.zero; torque = 0; return; }
			velocity += (force / mass + Physics2D.gravity * gravityScale) * dt;
			velocity *= 1f / (1f + drag * dt);
			angularVelocity += torque / Inertia * Mathf.Rad2Deg * dt;
			angularVelocity *= 1f / (1f + angularDrag * dt);
			if (fixedAngle) angularVelocity = 0;
			force = Vector2.zero;
			torque = 0;
			transform.position += (Vector3)(velocity * dt);
			if (angularVelocity != 0) transform.Rotate(new Vector3(0, 0, angularVelocity * dt), Space.World);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		public Vector2 center;
		public Vector2 offset { get { return center; } set { center = value; } }

		internal Rigidbody2D Body
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody2D b = t.GetComponent<Rigidbody2D>(); if (b != null) return b; } return null; }
		}

		internal virtual Vector2 Extents { get { return new Vector2(0.5f, 0.5f); } }
		internal Vector2 WorldCenter { get { return transform.TransformPoint(center); } }
		internal Vector2 WorldExtents
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 e = new Vector2(Extents.x * Mathf.Abs(s.x), Extents.y * Mathf.Abs(s.y));
				Vector3 ax = transform.rotation * Vector3.right, ay = transform.rotation * Vector3.up;
				return new Vector2(Mathf.Abs(ax.x) * e.x + Mathf.Abs(ay.x) * e.y, Mathf.Abs(ax.y) * e.x + Mathf.Abs(ay.y) * e.y);
			}
		}
		internal virtual bool Circle { get { return false; } }
		internal float Radius { get { Vector3 s = transform.lossyScale; return Extents.x * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

		public Bounds bounds { get { return new Bounds(WorldCenter, WorldExtents * 2); } }

		/// <summary>
		/// For a box this tests the axis-aligned world box around it, so on a rotated box a point
		/// just off a corner still counts; Unity tests the rotated shape itself.
		/// </summary>
		public bool OverlapPoint(Vector2 p)
		{
			Vector2 d = p - WorldCenter;
			if (Circle) return d.sqrMagnitude <= Radius * Radius;
			Vector2 e = WorldExtents;
			return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y;
		}

		internal bool Overlaps(Collider2D o)
		{
			Vector2 d = o.WorldCenter - WorldCenter;
			if (Circle && o.Circle) return d.magnitude <= Radius + o.Radius;
			if (Circle || o.Circle)
			{
				Collider2D c = Circle ? this : o, b = Circle ? o : this;
				Vector2 e = b.WorldExtents, rel = c.WorldCenter - b.WorldCenter;
				Vector2 near = new Vector2(Mathf.Clamp(rel.x, -e.x, e.x), Mathf.Clamp(rel.y, -e.y, e.y));
				return (rel - near).sqrMagnitude <= c.Radius * c.Radius;
			}
			Vector2 a = WorldExtents, b2 = o.WorldExtents;
			return Mathf.Abs(d.x) <= a.x + b2.x && Mathf.Abs(d.y) <= a.y + b2.y;
		}

		/// <summary>The shortest move that takes this collider out of o (zero when they are apart).</summary>
		internal Vector2 PushOutOf(Collider2D o)
		{
			Vector2 d = WorldCenter - o.WorldCenter;
			if (Circle && o.Circle)
			{
				float len = d.magnitude, depth = Radius + o.Radius - len;
				return depth <= 0 ? Vector2.zero : (len > 1e-6f ? d / len : Vector2.up) * depth;
			}
			if (Circle || o.Circle)
			{
				Collider2D c = Circle ? this : o, b = Circle ? o : this;
				Vector2 e = b.WorldExtents, rel = c.WorldCenter - b.WorldCenter, push;
				Vector2 outside = rel - new Vector2(Mathf.Clamp(rel.x, -e.x, e.x), Mathf.Clamp(rel.y, -e.y, e.y));
				float len = outside.magnitude;
				if (len > 1e-6f) push = len >= c.Radius ? Vector2.zero : outside / len * (c.Radius - len);
				else
				{
					// The circle's centre is inside the box: out through the nearer side.
					float px = e.x - Mathf.Abs(rel.x) + c.Radius, py = e.y - Mathf.Abs(rel.y) + c.Radius;
					push = px < py ? new Vector2(rel.x < 0 ? -px : px, 0) : new Vector2(0, rel.y < 0 ? -py : py);
				}
				return Circle ? push : -push;
			}
			Vector2 reach = WorldExtents + o.WorldExtents;
			float x = reach.x - Mathf.Abs(d.x), y = reach.y - Mathf.Abs(d.y);
			if (x <= 0 || y <= 0) return Vector2.zero;
			return x < y ? new Vector2(d.x < 0 ? -x : x, 0) : new Vector2(0, d.y < 0 ? -y : y);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 Extents { get { return size * 0.5f; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 Extents { get { return new Vector2(radius, radius); } }
		internal override bool Circle { get { return true; } }
	}

	public class Collision2D
	{
		public Vector2 relativeVelocity;
		public GameObject gameObject;
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public Transform transform { get { return gameObject.transform; } }
	}

	[RequireComponent(typeof(Rigidbody2D))]
	public class SpringJoint2D : Component
	{
		public Rigidbody2D connectedBody;
		public Vector2 anchor, connectedAnchor;
		public float distance, dampingRatio, frequency = 1;

		/// <summary>Pulls the connected body's anchor toward this joint's anchor as a damped spring.</summary>
		internal void Pull()
		{
			// Only the connected body is pulled here; in Unity the joint's spring acts on both
			// bodies.
			if (connectedBody == null || connectedBody.isKinematic) return;
			Vector2 target = transform.TransformPoint(anchor);
			Vector2 at = connectedBody.transform.TransformPoint(connectedAnchor);
			Vector2 d = target - at;
			float len = d.magnitude, stretch = len - distance;
			if (len < 1e-6f) return;
			float w = 2 * Mathf.PI * frequency, m = connectedBody.mass;
			Vector2 dir = d / len;
			Vector2 f = dir * (m * w * w * stretch) - connectedBody.velocity * (2 * m * dampingRatio * w);
			connectedBody.AddForceAtPosition(f, at);
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
		static readonly HashSet<Tuple<Collider, Collider>> touching3D = new HashSet<Tuple<Collider, Collider>>();
		static readonly HashSet<Tuple<int, int>> ignoredLayers = new HashSet<Tuple<int, int>>();

		static Tuple<int, int> LayerPair(int layer1, int layer2) { return Tuple.Create(Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) ignoredLayers.Add(LayerPair(layer1, layer2)); else ignoredLayers.Remove(LayerPair(layer1, layer2));
		}

		/// <summary>
		/// Moves a body that overlaps a solid collider with no body or a kinematic one back out along
		/// the shortest way; its velocity into the collider is reversed, scaled by the bounciness.
		/// </summary>
		static void PushApart(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb)
		{
			bool aMoves = ra != null && !ra.isKinematic, bMoves = rb != null && !rb.isKinematic;
			if (aMoves == bMoves || ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer))) return;
			Rigidbody2D body = aMoves ? ra : rb;
			Vector2 push = aMoves ? a.PushOutOf(b) : b.PushOutOf(a);
			float depth = push.magnitude;
			if (depth < 1e-6f) return;
			body.transform.position += (Vector3)push;
			Vector2 n = push / depth;
			float into = Vector2.Dot(body.velocity, n);
			float bounce = Mathf.Max(a.sharedMaterial != null ? a.sharedMaterial.bounciness : 0, b.sharedMaterial != null ? b.sharedMaterial.bounciness : 0);
			if (into < 0) body.velocity -= n * into * (1 + bounce);
		}

		/// <summary>
		/// The same for a 3D box, by its bounds. The corners inside the collider are where it holds the
		/// body, so a hold off the centre also turns it.
		/// </summary>
		static void PushApart3D(Collider a, Rigidbody ra, Collider b, Rigidbody rb)
		{
			bool aMoves = ra != null && !ra.isKinematic, bMoves = rb != null && !rb.isKinematic;
			if (aMoves == bMoves || a.isTrigger || b.isTrigger) return;
			Rigidbody body = aMoves ? ra : rb;
			Collider mover = aMoves ? a : b;
			Bounds box = mover.bounds, wall = (aMoves ? b : a).bounds;
			Vector3 d = box.center - wall.center, n = Vector3.zero, at = Vector3.zero;
			float depth = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float reach = box.extents[i] + wall.extents[i] - Mathf.Abs(d[i]);
				if (reach <= 0) return;
				if (reach < depth) { depth = reach; n = Vector3.zero; n[i] = d[i] < 0 ? -1 : 1; }
			}
			Vector3[] held = mover.Corners.Where(wall.Contains).ToArray();
			foreach (Vector3 c in held) at += c / held.Length;
			Vector3 r = held.Length > 0 ? at - body.transform.position : Vector3.zero;
			body.transform.position += n * depth;
			float into = Vector3.Dot(body.velocity + Vector3.Cross(body.angularVelocity, r), n), inertia = body.mass * 0.5f;
			if (into >= 0) return;
			Vector3 turn = Vector3.Cross(r, n);
			float impulse = -into / (1 / body.mass + turn.sqrMagnitude / inertia);
			body.velocity += n * (impulse / body.mass);
			body.angularVelocity += turn * (impulse / inertia);
		}

		internal static void Step(float dt)
		{
			GameObject[] live = Engine.LiveObjects().Where(g => g.activeInHierarchy).ToArray();
			foreach (SpringJoint2D j in live.SelectMany(g => g.GetComponents<SpringJoint2D>())) j.Pull();
			foreach (SpringJoint j in live.SelectMany(g => g.GetComponents<SpringJoint>())) j.Pull();
			foreach (Rigidbody2D b in live.SelectMany(g => g.GetComponents<Rigidbody2D>())) b.Integrate(dt);
			foreach (Rigidbody b in live.SelectMany(g => g.GetComponents<Rigidbody>())) b.Integrate(dt);
			Overlaps(live.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToArray());
			Overlaps3D(live.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToArray());
		}

		static void Send(Component to, string message, object arg)
		{
			to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static void Overlaps(Collider2D[] all)
		{
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider2D a = all[i], b = all[j];
					Rigidbody2D ra = a.Body, rb = b.Body;
					// A layer pair set by IgnoreLayerCollision is not skipped here, so it still
					// gets trigger and collision messages; only PushApart checks it, whereas Unity
					// sends such a pair nothing.
					if ((ra == null && rb == null) || ra == (object)rb || !a.Overlaps(b)) continue;
					Tuple<Collider2D, Collider2D> pair = Tuple.Create(a, b);
					now.Add(pair);
					bool trigger = a.isTrigger || b.isTrigger, fresh = !touching.Contains(pair);
					if (trigger)
					{
						string m = fresh ? "OnTriggerEnter2D" : "OnTriggerStay2D";
						Send(a, m, b);
						if (!a.destroyed && !b.destroyed) Send(b, m, a);
					}
					else if (fresh)
					{
						// Only the first frame of a solid touch sends a message; Unity also sends
						// OnCollisionStay2D while touching and OnCollisionExit2D after.
						Vector2 va = ra != null ? ra.velocity : Vector2.zero, vb = rb != null ? rb.velocity : Vector2.zero;
						Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, collider = b, rigidbody = rb, relativeVelocity = vb - va });
						if (!a.destroyed && !b.destroyed)
							Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, collider = a, rigidbody = ra, relativeVelocity = va - vb });
					}
					if (!trigger && !a.destroyed && !b.destroyed) PushApart(a, ra, b, rb);
				}
			// A collider that was deactivated or disabled leaves without an exit message (as in Unity 4).
			foreach (Tuple<Collider2D, Collider2D> gone in touching.Where(p => !now.Contains(p)).ToArray())
				if ((gone.Item1.isTrigger || gone.Item2.isTrigger) && !gone.Item1.destroyed && !gone.Item2.destroyed
					&& gone.Item1.enabled && gone.Item2.enabled && gone.Item1.gameObject.activeInHierarchy && gone.Item2.gameObject.activeInHierarchy)
				{
					Send(gone.Item1, "OnTriggerExit2D", gone.Item2);
					Send(gone.Item2, "OnTriggerExit2D", gone.Item1);
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Overlaps3D(Collider[] all)
		{
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == (object)rb || !a.bounds.Intersects(b.bounds)) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					now.Add(pair);
					// Every overlap, trigger or not, sends OnCollisionEnter here, and no stay or
					// exit message follows; Unity sends OnTriggerEnter when either collider is a
					// trigger, plus stay and exit messages.
					if (!touching3D.Contains(pair))
					{
						Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
						Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject, collider = b, rigidbody = rb, relativeVelocity = vb - va });
						Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject, collider = a, rigidbody = ra, relativeVelocity = va - vb });
					}
					PushApart3D(a, ra, b, rb);
				}
			touching3D.Clear();
			touching3D.UnionWith(now);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		[NonSerialized] Vector3 force, torque;

		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
		public void AddForceAtPosition(Vector3 f, Vector3 position)
		{
			force += f;
			torque += Vector3.Cross(position - transform.position, f);
		}

		internal void Integrate(float dt)
		{
			if (isKinematic) { force = torque = Vector3.zero; return; }
			// 3D gravity is read from Physics2D.gravity here; in Unity, Physics.gravity is a
			// separate setting.
			velocity += (force / mass + (useGravity ? (Vector3)Physics2D.gravity : Vector3.zero)) * dt;
			velocity *= 1f / (1f + drag * dt);
			// Torque is divided by half the mass on every axis, with no inertia tensor from the
			// colliders as Unity uses.
			angularVelocity += torque / (mass * 0.5f) * dt;
			angularVelocity *= 1f / (1f + angularDrag * dt);
			force = torque = Vector3.zero;
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody b = t.GetComponent<Rigidbody>(); if (b != null) return b; } return null; }
		}
		internal virtual Vector3 Size { get { return Vector3.one; } }
		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal IEnumerable<Vector3> Corners
		{
			get
			{
				Vector3 mn = Center - Size * 0.5f, mx = Center + Size * 0.5f;
				for (int i = 0; i < 8; i++)
					yield return transform.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z));
			}
		}
		public Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(Corners.First(), Vector3.zero);
				foreach (Vector3 c in Corners) b.Encapsulate(c);
				return b;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
		internal override Vector3 Size { get { return size; } }
		internal override Vector3 Center { get { return center; } }
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public GameObject gameObject;
		public Collider collider;
		public Rigidbody rigidbody;
		public Transform transform { get { return gameObject.transform; } }
	}

	[RequireComponent(typeof(Rigidbody))]
	public class SpringJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, connectedAnchor;
		public float spring = 2, damper = 0.2f;

		/// <summary>Pulls the connected body's anchor toward this joint's anchor: spring on the stretch, damper on the speed.</summary>
		internal void Pull()
		{
			if (connectedBody == null || connectedBody.isKinematic) return;
			Vector3 target = transform.TransformPoint(anchor);
			Vector3 at = connectedBody.transform.TransformPoint(connectedAnchor);
			Vector3 d = target - at;
			connectedBody.AddForceAtPosition(d * spring - connectedBody.velocity * damper, at);
		}
	}
}
