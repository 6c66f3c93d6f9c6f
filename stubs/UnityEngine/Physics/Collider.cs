// Plain stand-in of the game engine's scripting API (not the engine): colliders (sphere, box, triangle mesh).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Gives each collider shape its world bounds, a sphere contact test and a ray test, and every
	/// one of them starts from the transform's local-to-world matrix. SphereCollider moves its
	/// centre by that matrix and scales its radius by the matrix's largest axis. BoxCollider maps
	/// the query into the box's own space with the inverse matrix. MeshCollider keeps world
	/// vertices and bins triangles along the longest axis, rebuilding them when the mesh, its
	/// version or the matrix changes. Contact normals point from the collider towards the sphere's
	/// centre, and a ray that starts inside a sphere or box reports no hit.
	/// </summary>
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>A plain holder: contacts have no friction.</summary>
		public PhysicMaterial material { get; set; }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		internal Rigidbody attachedRigidbody
		{
			// This property is internal here, so scripts cannot read it, unlike Unity, where
			// Collider.attachedRigidbody is public.
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
					{
						return rb;
					}
				}
				return null;
			}
		}

		/// <summary>World-space axis-aligned box around the collider.</summary>
		public Bounds bounds
		{
			get { return ComputeBounds(transform.localToWorldMatrix); }
		}

		internal abstract Bounds ComputeBounds(Matrix4x4 m);

		/// <summary>
		/// Contact of a world sphere (c, r) with this collider: the closest surface point, the normal
		/// pointing from this collider towards c, and the depth (r minus the distance; negative when apart).
		/// False when farther apart than skin.
		/// </summary>
		internal abstract bool SphereContact(Vector3 c, float r, float skin, out Vector3 point, out Vector3 normal, out float depth);

		/// <summary>Nearest hit of the ray (unit dir) within maxDistance.</summary>
		internal abstract bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance);

		/// <summary>Length of the matrix's largest axis (the scale applied to a radius).</summary>
		internal static float MaxScale(Matrix4x4 m)
		{
			float sx = new Vector3(m.m00, m.m10, m.m20).magnitude;
			float sy = new Vector3(m.m01, m.m11, m.m21).magnitude;
			float sz = new Vector3(m.m02, m.m12, m.m22).magnitude;
			return Math.Max(sx, Math.Max(sy, sz));
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		/// <summary>Local offset of the sphere from its object.</summary>
		public Vector3 center { get; set; }

		internal void World(Matrix4x4 m, out Vector3 c, out float r)
		{
			c = m.MultiplyPoint3x4(center);
			r = radius * MaxScale(m);
		}

		internal override Bounds ComputeBounds(Matrix4x4 m)
		{
			Vector3 c;
			float r;
			World(m, out c, out r);
			return new Bounds(c, Vector3.one * (2f * r));
		}

		internal override bool SphereContact(Vector3 p, float pr, float skin, out Vector3 point, out Vector3 normal, out float depth)
		{
			Vector3 c;
			float r;
			World(transform.localToWorldMatrix, out c, out r);
			Vector3 d = p - c;
			float dist = d.magnitude;
			normal = dist > 1e-6f ? d / dist : Vector3.up;
			point = c + normal * r;
			depth = pr + r - dist;
			return depth > -skin;
		}

		internal override bool Raycast(Vector3 o, Vector3 dir, float maxDistance, out float distance)
		{
			Vector3 c;
			float r;
			World(transform.localToWorldMatrix, out c, out r);
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, dir);
			float q = oc.sqrMagnitude - r * r;
			float disc = b * b - q;
			distance = 0f;
			if (disc < 0f)
			{
				return false;
			}
			float s = (float)Math.Sqrt(disc);
			float t = -b - s;
			// A ray that starts inside the sphere does not hit it.
			if (t < 0f || t > maxDistance)
			{
				return false;
			}
			distance = t;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }

		internal override Bounds ComputeBounds(Matrix4x4 m)
		{
			Vector3 h = size * 0.5f;
			Vector3 e = new Vector3(
				Math.Abs(m.m00) * h.x + Math.Abs(m.m01) * h.y + Math.Abs(m.m02) * h.z,
				Math.Abs(m.m10) * h.x + Math.Abs(m.m11) * h.y + Math.Abs(m.m12) * h.z,
				Math.Abs(m.m20) * h.x + Math.Abs(m.m21) * h.y + Math.Abs(m.m22) * h.z);
			return new Bounds(m.MultiplyPoint3x4(center), e * 2f);
		}

		/// <summary>World normal of the face across local axis k (sign s).</summary>
		private static Vector3 FaceNormal(Matrix4x4 inv, int k, float s)
		{
			return new Vector3(inv[k, 0], inv[k, 1], inv[k, 2]).normalized * s;
		}

		internal override bool SphereContact(Vector3 c, float r, float skin, out Vector3 point, out Vector3 normal, out float depth)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Matrix4x4 inv = m.inverse;
			Vector3 l = inv.MultiplyPoint3x4(c);
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			Vector3 q = new Vector3(Mathf.Clamp(l.x, lo.x, hi.x), Mathf.Clamp(l.y, lo.y, hi.y), Mathf.Clamp(l.z, lo.z, hi.z));
			if (q != l)
			{
				point = m.MultiplyPoint3x4(q);
				Vector3 d = c - point;
				float dist = d.magnitude;
				normal = dist > 1e-6f ? d / dist : Vector3.up;
				depth = r - dist;
				return depth > -skin;
			}
			// Centre inside: leave through the nearest face.
			float best = float.MaxValue;
			normal = Vector3.up;
			for (int k = 0; k < 3; k++)
			{
				float len = new Vector3(m[0, k], m[1, k], m[2, k]).magnitude;
				float up = (hi[k] - l[k]) * len;
				float down = (l[k] - lo[k]) * len;
				if (up < best)
				{
					best = up;
					normal = FaceNormal(inv, k, 1f);
				}
				if (down < best)
				{
					best = down;
					normal = FaceNormal(inv, k, -1f);
				}
			}
			point = c + normal * best;
			depth = r + best;
			return true;
		}

		internal override bool Raycast(Vector3 o, Vector3 dir, float maxDistance, out float distance)
		{
			Matrix4x4 inv = transform.localToWorldMatrix.inverse;
			Vector3 localOrigin = inv.MultiplyPoint3x4(o);
			Vector3 localDir = inv.MultiplyVector(dir);
			Vector3 bmin = center - size * 0.5f, bmax = center + size * 0.5f;
			float tmin = 0f, tmax = maxDistance;
			int axis = -1;
			distance = 0f;
			for (int k = 0; k < 3; k++)
			{
				if (Math.Abs(localDir[k]) < 1e-12f)
				{
					if (localOrigin[k] < bmin[k] || localOrigin[k] > bmax[k])
					{
						return false;
					}
					continue;
				}
				float t1 = (bmin[k] - localOrigin[k]) / localDir[k];
				float t2 = (bmax[k] - localOrigin[k]) / localDir[k];
				if (t1 > t2)
				{
					float t = t1; t1 = t2; t2 = t;
				}
				if (t1 > tmin)
				{
					tmin = t1;
					axis = k;
				}
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax)
				{
					return false;
				}
			}
			if (axis < 0)
			{
				// A ray that starts inside the box does not hit it.
				return false;
			}
			distance = tmin;
			return true;
		}
	}

	/// <summary>Triangles of sharedMesh in world space (both faces collide), cached until the mesh or the transform changes.</summary>
	public class MeshCollider : Collider
	{
		private const int BinCount = 64;

		[NonSerialized] private Mesh cacheMesh;
		[NonSerialized] private int cacheVersion;
		[NonSerialized] private Matrix4x4 cacheMatrix;
		[NonSerialized] private Vector3[] worldVertices;
		[NonSerialized] private int[] tris;
		[NonSerialized] private Bounds worldBounds;
		[NonSerialized] private int binAxis;
		[NonSerialized] private float binMin;
		[NonSerialized] private float binSize;
		[NonSerialized] private List<int>[] bins;
		[NonSerialized] private int[] stamps;
		[NonSerialized] private int stamp;

		private static readonly List<int> candidates = new List<int>();

		public Mesh sharedMesh { get; set; }

		private bool Prepare(Matrix4x4 m)
		{
			Mesh mesh = sharedMesh;
			if (mesh == null || mesh.RawTriangles.Length < 3)
			{
				return false;
			}
			if (mesh == cacheMesh && mesh.version == cacheVersion && SameMatrix(m, cacheMatrix))
			{
				return true;
			}
			cacheMesh = mesh;
			cacheVersion = mesh.version;
			cacheMatrix = m;
			Vector3[] v = mesh.RawVertices;
			tris = mesh.RawTriangles;
			worldVertices = new Vector3[v.Length];
			for (int i = 0; i < v.Length; i++)
			{
				worldVertices[i] = m.MultiplyPoint3x4(v[i]);
			}
			Vector3 lo = worldVertices.Length > 0 ? worldVertices[0] : Vector3.zero, hi = lo;
			foreach (Vector3 p in worldVertices)
			{
				lo = Vector3.Min(lo, p);
				hi = Vector3.Max(hi, p);
			}
			worldBounds = new Bounds();
			worldBounds.SetMinMax(lo, hi);

			// Bins along the longest axis: each triangle is listed in every bin it spans.
			Vector3 size = hi - lo;
			binAxis = size.x >= size.y && size.x >= size.z ? 0 : (size.y >= size.z ? 1 : 2);
			binMin = lo[binAxis];
			binSize = Math.Max(size[binAxis] / BinCount, 1e-4f);
			bins = new List<int>[BinCount];
			for (int b = 0; b < BinCount; b++)
			{
				bins[b] = new List<int>();
			}
			for (int t = 0; t + 2 < tris.Length; t += 3)
			{
				float a = worldVertices[tris[t]][binAxis], b1 = worldVertices[tris[t + 1]][binAxis], c = worldVertices[tris[t + 2]][binAxis];
				int from = Bin(Math.Min(a, Math.Min(b1, c)));
				int to = Bin(Math.Max(a, Math.Max(b1, c)));
				for (int b = from; b <= to; b++)
				{
					bins[b].Add(t);
				}
			}
			stamps = new int[tris.Length / 3 + 1];
			stamp = 0;
			return true;
		}

		private int Bin(float v)
		{
			return Math.Clamp((int)((v - binMin) / binSize), 0, BinCount - 1);
		}

		private static bool SameMatrix(Matrix4x4 a, Matrix4x4 b)
		{
			for (int i = 0; i < 16; i++)
			{
				if (a[i / 4, i % 4] != b[i / 4, i % 4])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Fills candidates with the triangles whose bins meet [lo, hi] on the bin axis.</summary>
		private void Collect(float lo, float hi)
		{
			candidates.Clear();
			stamp++;
			int from = Bin(lo), to = Bin(hi);
			for (int b = from; b <= to; b++)
			{
				foreach (int t in bins[b])
				{
					if (stamps[t / 3] != stamp)
					{
						stamps[t / 3] = stamp;
						candidates.Add(t);
					}
				}
			}
		}

		internal override Bounds ComputeBounds(Matrix4x4 m)
		{
			return Prepare(m) ? worldBounds : new Bounds(m.MultiplyPoint3x4(Vector3.zero), Vector3.zero);
		}

		internal override bool SphereContact(Vector3 c, float r, float skin, out Vector3 point, out Vector3 normal, out float depth)
		{
			point = Vector3.zero;
			normal = Vector3.up;
			depth = float.MinValue;
			if (!Prepare(transform.localToWorldMatrix))
			{
				return false;
			}
			float reach = r + skin;
			Collect(c[binAxis] - reach, c[binAxis] + reach);
			bool found = false;
			foreach (int t in candidates)
			{
				Vector3 a = worldVertices[tris[t]], b = worldVertices[tris[t + 1]], cc = worldVertices[tris[t + 2]];
				Vector3 q = ClosestPointOnTriangle(c, a, b, cc);
				Vector3 d = c - q;
				float dist2 = d.sqrMagnitude;
				if (dist2 > reach * reach)
				{
					continue;
				}
				float dist = (float)Math.Sqrt(dist2);
				if (r - dist > depth)
				{
					depth = r - dist;
					point = q;
					if (dist > 1e-6f)
					{
						normal = d / dist;
					}
					else
					{
						Vector3 f = Vector3.Cross(b - a, cc - a).normalized;
						normal = f.y < 0f ? -f : f;
					}
					found = true;
				}
			}
			return found;
		}

		internal override bool Raycast(Vector3 o, Vector3 dir, float maxDistance, out float distance)
		{
			distance = 0f;
			if (!Prepare(transform.localToWorldMatrix))
			{
				return false;
			}
			// Clip the ray to the world box, then test the triangles of the bins it crosses.
			float t0 = 0f, t1 = maxDistance;
			Vector3 lo = worldBounds.min, hi = worldBounds.max;
			for (int k = 0; k < 3; k++)
			{
				if (Math.Abs(dir[k]) < 1e-12f)
				{
					if (o[k] < lo[k] || o[k] > hi[k])
					{
						return false;
					}
					continue;
				}
				float a = (lo[k] - o[k]) / dir[k], b = (hi[k] - o[k]) / dir[k];
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
				if (t0 > t1)
				{
					return false;
				}
			}
			float p0 = o[binAxis] + dir[binAxis] * t0, p1 = o[binAxis] + dir[binAxis] * t1;
			Collect(Math.Min(p0, p1), Math.Max(p0, p1));
			float best = float.MaxValue;
			foreach (int t in candidates)
			{
				Vector3 a = worldVertices[tris[t]], b = worldVertices[tris[t + 1]], c = worldVertices[tris[t + 2]];
				Vector3 e1 = b - a, e2 = c - a;
				Vector3 pv = Vector3.Cross(dir, e2);
				float det = Vector3.Dot(e1, pv);
				// A ray also hits a triangle from behind, because only a near-zero determinant is
				// skipped and its sign is never checked. Unity's raycasts ignore the back faces of
				// mesh colliders by default.
				if (Math.Abs(det) < 1e-12f)
				{
					continue;
				}
				float inv = 1f / det;
				Vector3 tv = o - a;
				float u = Vector3.Dot(tv, pv) * inv;
				if (u < 0f || u > 1f)
				{
					continue;
				}
				Vector3 qv = Vector3.Cross(tv, e1);
				float v = Vector3.Dot(dir, qv) * inv;
				if (v < 0f || u + v > 1f)
				{
					continue;
				}
				float dist = Vector3.Dot(e2, qv) * inv;
				if (dist >= 0f && dist <= maxDistance && dist < best)
				{
					best = dist;
				}
			}
			if (best == float.MaxValue)
			{
				return false;
			}
			distance = best;
			return true;
		}

		/// <summary>Closest point of triangle abc to p (Ericson, Real-Time Collision Detection 5.1.5).</summary>
		private static Vector3 ClosestPointOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
			if (d1 <= 0f && d2 <= 0f) return a;
			Vector3 bp = p - b;
			float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
			if (d3 >= 0f && d4 <= d3) return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
			Vector3 cp = p - c;
			float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
			if (d6 >= 0f && d5 <= d6) return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
			float va = d3 * d6 - d5 * d4;
			if (va <= 0f && (d4 - d3) >= 0f && (d5 - d6) >= 0f) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
			float denom = 1f / (va + vb + vc);
			return a + ab * (vb * denom) + ac * (vc * denom);
		}
	}
}
