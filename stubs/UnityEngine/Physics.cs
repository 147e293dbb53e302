// Part of the engine stand-in for Unity (UnityEngine.Physics): queries against sphere and box colliders, and the
// frame's simulation step: rigidbody motion, contacts, OnCollisionEnter and OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Gathers the live colliders for each query or step, tests them pair by pair by shape, and
	/// reports pairs that newly touch.
	/// </summary>
	public static class Physics
	{
		const int AllLayers = ~0;
		const int DefaultRaycastLayers = ~(1 << 2);	// all but "Ignore Raycast"
		const float ContactSkin = 0.01f;		// colliders this close still touch

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static float sleepVelocity = 0.15f;
		public static float sleepAngularVelocity = 0.14f;

		// Scene colliders that take part: enabled, on an active object, not destroyed, on a layer of the mask
		static List<Collider> Live(int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.live && (layerMask & (1 << c.gameObject.layer)) != 0)
					found.Add(c);
			}
			return found;
		}

		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool hit = false;
			foreach (Collider c in Live(layerMask))
			{
				float t;
				Vector3 normal;
				if (!c.Cast(origin, dir, radius, out t, out normal) || t > distance || (hit && t >= hitInfo.distance))
					continue;
				hit = true;
				hitInfo.collider = c;
				hitInfo.distance = t;
				hitInfo.normal = normal;
				hitInfo.point = origin + dir * t - normal * radius;
			}
			return hit;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, 0f, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Raycast(ray, out hitInfo, distance, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, radius, out hitInfo, distance, layerMask);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, radius, out hitInfo, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = Live(layerMask);
			found.RemoveAll(c => Vector3.Distance(position, c.ClosestPoint(position)) > radius);
			return found.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Live(layerMask).Exists(c => Vector3.Distance(position, c.ClosestPoint(position)) <= radius);
		}

		// --- the simulation step ---

		struct Pair : IEquatable<Pair>
		{
			public Collider a, b;
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) * 31 + RuntimeHelpers.GetHashCode(b); }
		}

		struct Contact
		{
			public Vector3 point, normal;	// normal from a to b
			public float depth;
		}

		// pairs that touched at the end of the last step
		static HashSet<Pair> _touching = new HashSet<Pair>();

		static bool Dynamic(Rigidbody body) { return body != null && !body.isKinematic; }

		// Called by Driver.Step once a frame: moves the rigidbodies, keeps solid colliders apart and sends
		// OnCollisionEnter / OnTriggerEnter to both sides of each pair that has begun to touch.
		internal static void Simulate(float dt)
		{
			List<Collider> colliders = Live(AllLayers);
			int n = colliders.Count;
			Rigidbody[] bodyOf = new Rigidbody[n];
			bool[] moving = new bool[n], trigger = new bool[n];
			for (int i = 0; i < n; i++)
			{
				bodyOf[i] = colliders[i].attachedRigidbody;
				moving[i] = Dynamic(bodyOf[i]);
				trigger[i] = colliders[i].isTrigger;
			}

			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody body = (Rigidbody)o;
				if (!body.isKinematic)
				{
					// Only linear velocity is integrated, once per call with the frame's dt; Unity
					// steps physics at a fixed timestep and also turns bodies by their angular
					// velocity, which this stub never does.
					body.velocity += ((body.useGravity ? gravity : Vector3.zero) + body.force / body.mass) * dt;
					body.velocity *= Math.Max(0f, 1f - body.drag * dt);
					bodies.Add(body);
				}
				body.force = Vector3.zero;
			}

			// sub-steps short enough that no collider moves through another
			int steps = 1;
			for (int i = 0; i < n; i++)
				if (moving[i])
					steps = Math.Max(steps, (int)Math.Ceiling(bodyOf[i].velocity.magnitude * dt / Math.Max(colliders[i].thickness * 0.5f, 0.001f)));
			steps = Math.Min(steps, 64);

			Dictionary<Pair, Contact> touching = new Dictionary<Pair, Contact>();
			for (int s = 0; s < steps; s++)
			{
				foreach (Rigidbody body in bodies)
					body.transform.position += body.velocity * (dt / steps);
				Bounds[] box = new Bounds[n];
				for (int i = 0; i < n; i++)
					box[i] = colliders[i].bounds;
				// a pair needs a moving body or a trigger on one side: it is found from that side
				for (int i = 0; i < n; i++)
				{
					if (!moving[i] && !trigger[i])
						continue;
					for (int j = 0; j < n; j++)
					{
						if (i == j || ((moving[j] || trigger[j]) && j < i) || ReferenceEquals(bodyOf[i], bodyOf[j]) && !ReferenceEquals(bodyOf[i], null))
							continue;
						bool sensor = trigger[i] || trigger[j];
						if (sensor ? ReferenceEquals(bodyOf[i], null) && ReferenceEquals(bodyOf[j], null) : !moving[i] && !moving[j])
							continue;
						Bounds grown = box[i];
						grown.extents += Vector3.one * ContactSkin;
						Contact contact;
						if (!grown.Intersects(box[j]) || !Touch(colliders[i], colliders[j], out contact) || contact.depth < -ContactSkin)
							continue;
						Pair pair = new Pair { a = colliders[i], b = colliders[j] };
						if (!touching.ContainsKey(pair))
							touching[pair] = contact;
						if (!sensor && contact.depth > 0f)
							Separate(bodyOf[i], bodyOf[j], contact);
					}
				}
			}

			// Only the first step of touching is reported; Unity also sends OnCollisionStay,
			// OnCollisionExit, OnTriggerStay and OnTriggerExit, which this stub never sends.
			HashSet<Pair> before = _touching;
			_touching = new HashSet<Pair>(touching.Keys);
			foreach (KeyValuePair<Pair, Contact> entry in touching)
			{
				Collider a = entry.Key.a, b = entry.Key.b;
				if (before.Contains(entry.Key) || before.Contains(new Pair { a = b, b = a }))
					continue;
				if (a.isTrigger || b.isTrigger)
				{
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
				}
				else
				{
					// Each Collision here carries a single contact point, where Unity can give
					// several.
					ContactPoint point = new ContactPoint { point = entry.Value.point, normal = -entry.Value.normal };
					Send(a, "OnCollisionEnter", new Collision { collider = b, contacts = new ContactPoint[] { point } });
					point.normal = entry.Value.normal;
					Send(b, "OnCollisionEnter", new Collision { collider = a, contacts = new ContactPoint[] { point } });
				}
			}
		}

		// to the collider's object, and to its rigidbody's object when that is a parent
		static void Send(Collider to, string message, object arg)
		{
			if (to == null)
				return;
			Rigidbody body = to.attachedRigidbody;
			to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != to.gameObject)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// Pushes the moving side(s) out along the normal and stops their approach (no bounce)
		static void Separate(Rigidbody ra, Rigidbody rb, Contact c)
		{
			// Friction and physic materials are not applied here, unlike Unity, which uses them at
			// contacts.
			bool da = Dynamic(ra), db = Dynamic(rb);
			float shareA = da ? (db ? 0.5f : 1f) : 0f;
			if (da)
				ra.transform.position -= c.normal * (c.depth * shareA);
			if (db)
				rb.transform.position += c.normal * (c.depth * (1f - shareA));
			Vector3 va = da ? ra.velocity : Vector3.zero, vb = db ? rb.velocity : Vector3.zero;
			float approach = Vector3.Dot(vb - va, c.normal);
			if (approach >= 0f)
				return;
			if (da && db)
			{
				float total = ra.mass + rb.mass;
				ra.velocity += c.normal * (approach * rb.mass / total);
				rb.velocity -= c.normal * (approach * ra.mass / total);
			}
			else if (da)
				ra.velocity += c.normal * approach;
			else
				rb.velocity -= c.normal * approach;
		}

		/// <summary>
		/// Only sphere and box shapes are handled, so any other collider pair never touches; Unity
		/// also collides capsules and meshes.
		/// </summary>
		static bool Touch(Collider a, Collider b, out Contact contact)
		{
			if (a is SphereCollider && b is SphereCollider)
			{
				SphereCollider sa = (SphereCollider)a, sb = (SphereCollider)b;
				Vector3 ca = sa.worldCenter, d = sb.worldCenter - ca;
				float m = d.magnitude, ra = sa.worldRadius;
				contact.normal = m > 1e-6f ? d / m : Vector3.up;
				contact.depth = ra + sb.worldRadius - m;
				contact.point = ca + contact.normal * ra;
				return true;
			}
			if (a is SphereCollider && b is BoxCollider)
				return SphereBox((SphereCollider)a, (BoxCollider)b, out contact);
			if (a is BoxCollider && b is SphereCollider)
			{
				bool touch = SphereBox((SphereCollider)b, (BoxCollider)a, out contact);
				contact.normal = -contact.normal;
				return touch;
			}
			if (a is BoxCollider && b is BoxCollider)
				return BoxBox((BoxCollider)a, (BoxCollider)b, out contact);
			contact = new Contact();
			return false;
		}

		static bool SphereBox(SphereCollider s, BoxCollider box, out Contact contact)
		{
			Vector3 c = s.worldCenter, q = box.ClosestPoint(c), d = q - c;
			float m = d.magnitude, r = s.worldRadius;
			if (m > 1e-6f)
			{
				contact.normal = d / m;
				contact.depth = r - m;
				contact.point = q;
				return true;
			}
			// the centre is inside the box: out through the nearest face
			Vector3 l = box.ToLocal(c), h = box.halfSize;
			int axis = 0;
			float least = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float pen = BoxCollider.Get(h, i) - Math.Abs(BoxCollider.Get(l, i));
				if (pen < least) { least = pen; axis = i; }
			}
			Vector3 n = box.axes[axis];
			contact.normal = BoxCollider.Get(l, axis) < 0f ? n : -n;
			contact.depth = r + least;
			contact.point = c;
			return true;
		}

		// Separating axes: the six face axes and the nine edge crossings
		static bool BoxBox(BoxCollider a, BoxCollider b, out Contact contact)
		{
			Vector3 ca = a.worldCenter, cb = b.worldCenter, ha = a.halfSize, hb = b.halfSize;
			Vector3[] ua = a.axes, ub = b.axes;
			List<Vector3> tests = new List<Vector3>(ua);
			tests.AddRange(ub);
			foreach (Vector3 x in ua)
				foreach (Vector3 y in ub)
					tests.Add(Vector3.Cross(x, y));
			contact = new Contact { depth = float.MaxValue };
			foreach (Vector3 t in tests)
			{
				if (t.sqrMagnitude < 1e-8f)
					continue;
				Vector3 axis = t.normalized;
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++)
				{
					ra += BoxCollider.Get(ha, i) * Math.Abs(Vector3.Dot(ua[i], axis));
					rb += BoxCollider.Get(hb, i) * Math.Abs(Vector3.Dot(ub[i], axis));
				}
				float along = Vector3.Dot(cb - ca, axis), overlap = ra + rb - Math.Abs(along);
				if (overlap < contact.depth)
				{
					contact.depth = overlap;
					contact.normal = along < 0f ? -axis : axis;
				}
			}
			contact.point = (a.ClosestPoint(cb) + b.ClosestPoint(ca)) * 0.5f;
			return true;
		}
	}
}
