// Plain stand-in of the game engine's scripting API (not the engine): a plain physics step and ray casts.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Each fixed step: bodies held by a joint follow their connected body; every other dynamic body
	/// (not kinematic, not frozen on all position axes) gets gravity, its added forces and drag, then
	/// moves in small substeps; its non-trigger sphere colliders are pushed out of the fixed colliders
	/// (non-trigger colliders without a dynamic body: meshes, boxes, spheres), losing the velocity into
	/// the surface (no friction, no bounce). OnCollisionEnter/Stay/Exit go to both sides. Trigger pairs
	/// (one side a trigger, at least one side on a rigidbody, not both on the same one) get
	/// OnTriggerEnter/OnTriggerExit on both sides. A side that is gone or disabled gets no Exit.
	/// </summary>
	public static class Physics
	{
		private const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>Contacts closer than this count as touching (for Stay), without a push.</summary>
		private const float Skin = 0.05f;
		/// <summary>Depth that contacts are left at (the engine's default minimum penetration).</summary>
		private const float RestingPenetration = 0.01f;
		private const int MaxSubsteps = 16;

		private class ContactInfo
		{
			public SphereCollider sphere;
			public Collider other;
			public Vector3 point;
			public Vector3 normal;
			public Vector3 relativeVelocity;
		}

		private static Dictionary<(Rigidbody, Collider), ContactInfo> contacts = new Dictionary<(Rigidbody, Collider), ContactInfo>();
		private static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();

		public static Vector3 gravity
		{
			get { return new Vector3(0f, -9.81f, 0f); }
		}

		/// <summary>Called by Engine.Reset.</summary>
		internal static void ResetStatics()
		{
			contacts.Clear();
			triggerPairs.Clear();
			Random.seed = System.Environment.TickCount;
		}

		/// <summary>Nearest hit on the colliders of the mask's layers (triggers included, as in the engine).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in Engine.LiveComponents<Collider>())
			{
				if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0)
				{
					continue;
				}
				float d;
				if (c.Raycast(ray.origin, ray.direction, best, out d) && (!found || d < best))
				{
					found = true;
					best = d;
					hitInfo.m_point = ray.GetPoint(d);
				}
			}
			return found;
		}

		/// <summary>Called by Engine once a fixed step, after the scripts' FixedUpdate.</summary>
		internal static void Simulate(float dt)
		{
			List<Collider> cols = new List<Collider>();
			List<Rigidbody> owners = new List<Rigidbody>();
			foreach (Collider c in Engine.LiveComponents<Collider>())
			{
				if (c.enabled)
				{
					cols.Add(c);
					owners.Add(c.attachedRigidbody);
				}
			}
			HashSet<Collider> liveCols = new HashSet<Collider>(cols);
			List<Joint> joints = new List<Joint>();
			List<Rigidbody> jointBodies = new List<Rigidbody>();
			foreach (Joint j in Engine.LiveComponents<Joint>())
			{
				Rigidbody rb = j.GetComponent<Rigidbody>();
				if (rb != null)
				{
					joints.Add(j);
					jointBodies.Add(rb);
				}
			}

			// Fixed colliders, with their boxes (they do not move during the step).
			List<Collider> fixedCols = new List<Collider>();
			List<Bounds> fixedBounds = new List<Bounds>();
			for (int i = 0; i < cols.Count; i++)
			{
				if (!cols[i].isTrigger && (owners[i] == null || !owners[i].IsDynamic))
				{
					fixedCols.Add(cols[i]);
					fixedBounds.Add(cols[i].bounds);
				}
			}

			Dictionary<(Rigidbody, Collider), ContactInfo> current = new Dictionary<(Rigidbody, Collider), ContactInfo>();
			HashSet<Rigidbody> liveBodies = new HashSet<Rigidbody>();
			foreach (Rigidbody body in Engine.LiveComponents<Rigidbody>())
			{
				liveBodies.Add(body);
				if (!body.IsDynamic || jointBodies.Contains(body))
				{
					body.pendingForce = Vector3.zero;
					continue;
				}
				List<SphereCollider> spheres = new List<SphereCollider>();
				for (int i = 0; i < cols.Count; i++)
				{
					SphereCollider s = cols[i] as SphereCollider;
					if (s != null && !s.isTrigger && owners[i] == body)
					{
						spheres.Add(s);
					}
				}
				Move(body, spheres, fixedCols, fixedBounds, dt, current);
			}

			for (int i = 0; i < joints.Count; i++)
			{
				Hold(joints[i], jointBodies[i]);
			}

			// Collision messages.
			foreach (KeyValuePair<(Rigidbody, Collider), ContactInfo> kv in current)
			{
				SendCollision(kv.Value, contacts.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter");
			}
			foreach (KeyValuePair<(Rigidbody, Collider), ContactInfo> kv in contacts)
			{
				if (!current.ContainsKey(kv.Key) && liveBodies.Contains(kv.Key.Item1) && liveCols.Contains(kv.Key.Item2) && liveCols.Contains(kv.Value.sphere))
				{
					SendCollision(kv.Value, "OnCollisionExit");
				}
			}
			contacts = current;

			UpdateTriggers(cols, owners, liveCols);
		}

		private static void Move(Rigidbody body, List<SphereCollider> spheres, List<Collider> fixedCols, List<Bounds> fixedBounds, float dt, Dictionary<(Rigidbody, Collider), ContactInfo> current)
		{
			Vector3 v = body.velocity;
			if (body.useGravity)
			{
				v += gravity * dt;
			}
			v += body.pendingForce * dt;
			body.pendingForce = Vector3.zero;
			v *= Math.Max(0f, 1f - body.drag * dt);
			v = body.Constrain(v);

			Transform tr = body.transform;
			Vector3 pos = tr.position;
			if (spheres.Count == 0)
			{
				tr.position = pos + v * dt;
				body.velocity = v;
				return;
			}

			float rmin = float.MaxValue;
			foreach (SphereCollider s in spheres)
			{
				Vector3 c;
				float r;
				s.World(s.transform.localToWorldMatrix, out c, out r);
				rmin = Math.Min(rmin, r);
			}
			// Substeps short enough that a sphere cannot pass a surface between two checks.
			int n = Math.Clamp(Mathf.CeilToInt(v.magnitude * dt / Math.Max(0.5f * rmin, 1e-3f)), 1, MaxSubsteps);
			float h = dt / n;
			for (int step = 0; step < n; step++)
			{
				pos += v * h;
				tr.position = pos;
				for (int iter = 0; iter < 4; iter++)
				{
					ContactInfo deepest = null;
					float depth = 0f;
					foreach (SphereCollider s in spheres)
					{
						Vector3 c;
						float r;
						s.World(s.transform.localToWorldMatrix, out c, out r);
						Bounds sb = new Bounds(c, Vector3.one * (2f * (r + Skin)));
						for (int i = 0; i < fixedCols.Count; i++)
						{
							Vector3 p, nrm;
							float d;
							if (!sb.Intersects(fixedBounds[i]) || !fixedCols[i].SphereContact(c, r, 0f, out p, out nrm, out d) || d <= depth)
							{
								continue;
							}
							depth = d;
							deepest = new ContactInfo { sphere = s, other = fixedCols[i], point = p, normal = nrm };
						}
					}
					if (deepest == null)
					{
						break;
					}
					(Rigidbody, Collider) key = (body, deepest.other);
					if (!current.ContainsKey(key))
					{
						deepest.relativeVelocity = -v;
						current[key] = deepest;
					}
					float vn = Vector3.Dot(v, deepest.normal);
					if (vn < 0f)
					{
						v = body.Constrain(v - deepest.normal * vn);
					}
					// Like the engine's solver, a resting sphere is left a hair inside the surface.
					Vector3 corr = body.Constrain(deepest.normal * (depth - RestingPenetration));
					if (depth <= RestingPenetration || corr.sqrMagnitude < 1e-12f)
					{
						break;
					}
					pos += corr;
					tr.position = pos;
				}
			}
			body.velocity = v;

			// Resting contacts within the skin count as touching.
			foreach (SphereCollider s in spheres)
			{
				Vector3 c;
				float r;
				s.World(s.transform.localToWorldMatrix, out c, out r);
				Bounds sb = new Bounds(c, Vector3.one * (2f * (r + Skin)));
				for (int i = 0; i < fixedCols.Count; i++)
				{
					(Rigidbody, Collider) key = (body, fixedCols[i]);
					Vector3 p, nrm;
					float d;
					if (current.ContainsKey(key) || !sb.Intersects(fixedBounds[i]) || !fixedCols[i].SphereContact(c, r, Skin, out p, out nrm, out d))
					{
						continue;
					}
					current[key] = new ContactInfo { sphere = s, other = fixedCols[i], point = p, normal = nrm, relativeVelocity = -v };
				}
			}
		}

		/// <summary>Keeps the body at the pose it had, relative to the connected body (or the world), when the joint was first stepped.</summary>
		private static void Hold(Joint joint, Rigidbody body)
		{
			Rigidbody to = joint.connectedBody;
			if (to == null)
			{
				to = null; // a destroyed body counts as none
			}
			Transform t = body.transform;
			Vector3 basePos = to != null ? to.transform.position : Vector3.zero;
			Quaternion baseRot = to != null ? to.transform.rotation : Quaternion.identity;
			if (!joint.anchored || !ReferenceEquals(joint.anchoredTo, to))
			{
				joint.anchored = true;
				joint.anchoredTo = to;
				Quaternion inv = Quaternion.Inverse(baseRot);
				joint.relativePosition = inv * (t.position - basePos);
				joint.relativeRotation = inv * t.rotation;
			}
			else
			{
				t.position = basePos + baseRot * joint.relativePosition;
				t.rotation = baseRot * joint.relativeRotation;
			}
			body.velocity = to != null ? to.velocity : Vector3.zero;
			body.pendingForce = Vector3.zero;
		}

		private static void SendCollision(ContactInfo info, string message)
		{
			Collision toBody = new Collision();
			toBody.m_collider = info.other;
			toBody.m_relativeVelocity = info.relativeVelocity;
			toBody.m_contacts = new ContactPoint[] { new ContactPoint { m_point = info.point, m_normal = info.normal } };
			Collision toOther = new Collision();
			toOther.m_collider = info.sphere;
			toOther.m_relativeVelocity = -info.relativeVelocity;
			toOther.m_contacts = new ContactPoint[] { new ContactPoint { m_point = info.point, m_normal = -info.normal } };
			Send(info.sphere, message, toBody);
			Send(info.other, message, toOther);
		}

		/// <summary>To the collider's object, and to its rigidbody's object when that is another one.</summary>
		private static void Send(Collider c, string message, object arg)
		{
			GameObject go = c.gameObject;
			Engine.Send(go, message, arg);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != go)
			{
				Engine.Send(rb.gameObject, message, arg);
			}
		}

		private static void UpdateTriggers(List<Collider> cols, List<Rigidbody> owners, HashSet<Collider> liveCols)
		{
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			Bounds?[] boxes = new Bounds?[cols.Count];
			for (int i = 0; i < cols.Count; i++)
			{
				if (owners[i] == null)
				{
					continue;
				}
				for (int j = 0; j < cols.Count; j++)
				{
					// Pairs of two colliders on bodies are visited once (j > i).
					if (j == i || (owners[j] != null && j < i) || (!cols[i].isTrigger && !cols[j].isTrigger) || owners[i] == owners[j])
					{
						continue;
					}
					if (boxes[i] == null) boxes[i] = cols[i].bounds;
					if (boxes[j] == null) boxes[j] = cols[j].bounds;
					if (!boxes[i].Value.Intersects(boxes[j].Value) || !Overlap(cols[i], cols[j]))
					{
						continue;
					}
					now.Add(Ordered(cols[i], cols[j]));
				}
			}
			foreach ((Collider, Collider) pair in now)
			{
				if (!triggerPairs.Contains(pair))
				{
					Send(pair.Item1, "OnTriggerEnter", pair.Item2);
					Send(pair.Item2, "OnTriggerEnter", pair.Item1);
				}
			}
			foreach ((Collider, Collider) pair in triggerPairs)
			{
				if (!now.Contains(pair) && liveCols.Contains(pair.Item1) && liveCols.Contains(pair.Item2))
				{
					Send(pair.Item1, "OnTriggerExit", pair.Item2);
					Send(pair.Item2, "OnTriggerExit", pair.Item1);
				}
			}
			triggerPairs = now;
		}

		private static (Collider, Collider) Ordered(Collider a, Collider b)
		{
			return RuntimeHelpers.GetHashCode(a) <= RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);
		}

		/// <summary>Exact when one side is a sphere, else the world boxes (already known to meet).</summary>
		private static bool Overlap(Collider a, Collider b)
		{
			SphereCollider s = a as SphereCollider;
			Collider other = b;
			if (s == null)
			{
				s = b as SphereCollider;
				other = a;
			}
			if (s == null)
			{
				return true;
			}
			Vector3 c, p, n;
			float r, d;
			s.World(s.transform.localToWorldMatrix, out c, out r);
			return other.SphereContact(c, r, 0f, out p, out n, out d) && d > 0f;
		}
	}
}
