// Stand-in for the Unity 4 engine's physics (not PhysX): bodies move by velocity, gravity and
// drag; boxes that overlap raise OnCollisionEnter/OnTriggerEnter/Stay/Exit; renderers that enter
// or leave the main camera's view get OnBecameVisible/OnBecameInvisible.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Engine
	{
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>> ();

		static void PhysicsStep ()
		{
			var colliders = new List<Collider> ();
			var bodies = new List<Rigidbody> ();
			foreach (GameObject go in SceneObjects ()) {
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components) {
					if (c.destroyed)
						continue;
					if (c is Collider && ((Collider)c).enabled)
						colliders.Add ((Collider)c);
					else if (c is Rigidbody)
						bodies.Add ((Rigidbody)c);
				}
			}
			// FixedUpdate reaches only scripts on objects that carry a Rigidbody, unlike Unity,
			// which calls it on every enabled script at each physics step.
			foreach (GameObject go in bodies.Select (b => b.gameObject).ToArray ())
				foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour> ())
					if (Runs (b))
						Call (b, "FixedUpdate", null);
			float dt = Time.fixedDeltaTime;
			// Each body moves in the world on its own, as in Unity: a body under a moving body is
			// not carried along by it.
			var start = bodies.ToDictionary (b => b, b => b.transform.position);
			foreach (Rigidbody b in bodies) {
				if (b.isKinematic || b.sleeping)
					continue;
				if (b.useGravity)
					b.velocity += Physics.gravity * dt;
				if (b.drag > 0)
					b.velocity *= Math.Max (0, 1 - b.drag * dt);
				b.transform.position = start [b] + b.velocity * dt;
				if (b.angularDrag > 0)
					b.angularVelocity *= Math.Max (0, 1 - b.angularDrag * dt);
				if (b.angularVelocity.magnitude > b.maxAngularVelocity)
					b.angularVelocity = b.angularVelocity.normalized * b.maxAngularVelocity;
				// Only the z part of the angular velocity turns the body in this stub, whereas
				// Unity's bodies turn about all three axes.
				if (!b.freezeRotation && b.angularVelocity.z != 0)
					b.transform.Rotate (0, 0, b.angularVelocity.z * Mathf.Rad2Deg * dt);
			}
			// The HUD's buttons sit on their own layer in the game: bodies pass them by; so do the
			// parts of one object (a ragdoll's joints ignore each other).
			colliders.RemoveAll (c => c.gameObject.tag == "GUI_Button");
			var bodyOf = colliders.ToDictionary (c => c, BodyOf);
			var moving = colliders.Where (c => bodyOf [c] != null && !bodyOf [c].isKinematic).ToList ();
			var order = new Dictionary<Collider, int> ();
			for (int i = 0; i < moving.Count; i++)
				order [moving [i]] = i;
			var now = new HashSet<Tuple<Collider, Collider>> ();
			foreach (Collider a in moving)
				foreach (Collider b in colliders) {
					if (ReferenceEquals (a, b) || bodyOf [a] == bodyOf [b] || a.transform.root == b.transform.root)
						continue;
					// A pair of moving boxes is counted once, in the order they were found.
					int ib;
					var key = !order.TryGetValue (b, out ib) || order [a] < ib ? Tuple.Create (a, b) : Tuple.Create (b, a);
					if (now.Contains (key) || !Overlap (a, b))
						continue;
					now.Add (key);
				}
			foreach (var pair in now)
				Contact (pair.Item1, pair.Item2, touching.Contains (pair) ? "Stay" : "Enter");
			foreach (var pair in touching.Where (p => !now.Contains (p)).ToArray ())
				if (Object.Alive (pair.Item1) && Object.Alive (pair.Item2))
					Contact (pair.Item1, pair.Item2, "Exit");
			touching = now;
		}

		static void Bounds (Collider c, out Vector3 min, out Vector3 max)
		{
			Vector3 s = c.transform.lossyScale;
			// Every collider is an axis-aligned box here. A collider that is not a BoxCollider
			// counts as a unit cube scaled by lossyScale, and rotation is ignored, unlike Unity,
			// where each collider keeps its own shape and turns with its object.
			Vector3 size = c is BoxCollider ? ((BoxCollider)c).size : Vector3.one;
			Vector3 centre = c.transform.position + (c is BoxCollider ? Vector3.Scale (s, ((BoxCollider)c).center) : Vector3.zero);
			Vector3 half = new Vector3 (Math.Abs (size.x * s.x), Math.Abs (size.y * s.y), Math.Abs (size.z * s.z)) / 2;
			min = centre - half;
			max = centre + half;
		}

		static bool Overlap (Collider a, Collider b)
		{
			Vector3 amin, amax, bmin, bmax;
			Bounds (a, out amin, out amax);
			Bounds (b, out bmin, out bmax);
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
		}

		// A moving box that meets a solid one stops against it; both sides get the message.
		static void Contact (Collider a, Collider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			Rigidbody ra = BodyOf (a), rb = BodyOf (b);
			Vector3 rel = (ra == null ? Vector3.zero : ra.velocity) - (rb == null ? Vector3.zero : rb.velocity);
			if (!trigger && phase != "Exit" && ra != null && (rb == null || rb.isKinematic))
				Separate (a, b, ra);
			if (trigger) {
				Notify (a, "OnTrigger" + phase, b);
				Notify (b, "OnTrigger" + phase, a);
				return;
			}
			// The contact point is the midpoint of the two objects' positions, not where the
			// shapes meet as in Unity.
			Vector3 point = (a.transform.position + b.transform.position) / 2;
			Notify (a, "OnCollision" + phase, Hit (b, point, rel));
			Notify (b, "OnCollision" + phase, Hit (a, point, -rel));
		}

		// Pushes a moving box out of a solid one along the shallower axis and stops it there.
		static void Separate (Collider a, Collider b, Rigidbody ra)
		{
			Vector3 amin, amax, bmin, bmax;
			Bounds (a, out amin, out amax);
			Bounds (b, out bmin, out bmax);
			float dx = Math.Min (amax.x - bmin.x, bmax.x - amin.x), dy = Math.Min (amax.y - bmin.y, bmax.y - amin.y);
			Vector3 v = ra.velocity;
			if (dy <= dx) {
				float dir = (amin.y + amax.y) > (bmin.y + bmax.y) ? 1 : -1;
				ra.transform.position += new Vector3 (0, dir * dy, 0);
				ra.velocity = new Vector3 (v.x * 0.8f, v.y * dir < 0 ? 0 : v.y, v.z);
			} else {
				float dir = (amin.x + amax.x) > (bmin.x + bmax.x) ? 1 : -1;
				ra.transform.position += new Vector3 (dir * dx, 0, 0);
				ra.velocity = new Vector3 (v.x * dir < 0 ? 0 : v.x, v.y, v.z);
			}
		}

		static Collision Hit (Collider other, Vector3 point, Vector3 rel)
		{
			Rigidbody r = BodyOf (other);
			float mass = r == null ? 1 : r.mass;
			return new Collision { collider = other, contacts = new[] { new ContactPoint { point = point } }, impactForceSum = rel * mass / Time.fixedDeltaTime };
		}

		static void Notify (Collider c, string message, object arg)
		{
			if (!Object.Alive (c) || !c.gameObject.activeInHierarchy)
				return;
			var targets = new List<GameObject> { c.gameObject };
			Rigidbody r = BodyOf (c);
			if (r != null && r.gameObject != c.gameObject)
				targets.Add (r.gameObject);
			foreach (GameObject go in targets)
				foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour> ())
					if (Runs (b) && !Call (b, message, new[] { arg }))
						Call (b, message, null);
		}

		static void VisibilityStep ()
		{
			Camera cam = MainCamera ();
			if (cam == null)
				return;
			foreach (GameObject go in SceneObjects ().ToArray ()) {
				if (!go.activeInHierarchy)
					continue;
				Renderer r = Existing<Renderer> (go);
				if (r == null || !go.GetComponents<MonoBehaviour> ().Any (b => HasMethod (b.GetType (), "OnBecameVisible") || HasMethod (b.GetType (), "OnBecameInvisible")))
					continue;
				bool sees = r.enabled && cam.Sees (go.transform.position);
				if (sees == r.isVisible)
					continue;
				r.isVisible = sees;
				foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour> ())
					if (Runs (b))
						Call (b, sees ? "OnBecameVisible" : "OnBecameInvisible", null);
			}
		}
	}
}
