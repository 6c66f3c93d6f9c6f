// Plain stand-in of the game engine's scripting API (not the engine): triangle meshes and their holders.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Arrays are copied in and out, as in the engine; setting triangles recomputes bounds.</summary>
	public sealed class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private int[] m_triangles = new int[0];
		private Vector3[] m_normals = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0];
		private Vector4[] m_tangents = new Vector4[0];
		private Bounds m_bounds;

		/// <summary>Raised on every change of vertices or triangles; mesh colliders rebuild their world triangles on it.</summary>
		[System.NonSerialized]
		internal int version;

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; version++; }
		}

		public int[] triangles
		{
			get { return (int[])m_triangles.Clone(); }
			set { m_triangles = value != null ? (int[])value.Clone() : new int[0]; version++; RecalculateBounds(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_normals.Clone(); }
			set { m_normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public Vector4[] tangents
		{
			get { return (Vector4[])m_tangents.Clone(); }
			set { m_tangents = value != null ? (Vector4[])value.Clone() : new Vector4[0]; }
		}

		public int vertexCount
		{
			get { return m_vertices.Length; }
		}

		public Bounds bounds
		{
			get { return m_bounds; }
			set { m_bounds = value; }
		}

		internal Vector3[] RawVertices
		{
			get { return m_vertices; }
		}

		internal int[] RawTriangles
		{
			get { return m_triangles; }
		}

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_triangles = new int[0];
			m_normals = new Vector3[0];
			m_uv = new Vector2[0];
			m_tangents = new Vector4[0];
			m_bounds = new Bounds();
			version++;
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				m_bounds = new Bounds();
				return;
			}
			Vector3 lo = m_vertices[0], hi = m_vertices[0];
			for (int i = 1; i < m_vertices.Length; i++)
			{
				lo = Vector3.Min(lo, m_vertices[i]);
				hi = Vector3.Max(hi, m_vertices[i]);
			}
			m_bounds.SetMinMax(lo, hi);
		}

		/// <summary>Area-weighted vertex normals from the faces (face normal = Cross(b - a, c - a)).</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			for (int t = 0; t + 2 < m_triangles.Length; t += 3)
			{
				int a = m_triangles[t], b = m_triangles[t + 1], c = m_triangles[t + 2];
				Vector3 f = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
				n[a] += f;
				n[b] += f;
				n[c] += f;
			}
			for (int i = 0; i < n.Length; i++)
			{
				n[i] = n[i].normalized;
			}
			m_normals = n;
		}

		/// <summary>One mesh of all the instances, each put through its transform matrix.</summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector3> n = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<Vector4> tg = new List<Vector4>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null)
				{
					continue;
				}
				Mesh m = ci.mesh;
				Matrix4x4 mat = ci.transform;
				int offset = v.Count;
				foreach (Vector3 p in m.m_vertices)
				{
					v.Add(mat.MultiplyPoint3x4(p));
				}
				if (m.m_normals.Length == m.m_vertices.Length)
				{
					foreach (Vector3 d in m.m_normals)
					{
						n.Add(mat.MultiplyVector(d).normalized);
					}
				}
				if (m.m_uv.Length == m.m_vertices.Length)
				{
					uvs.AddRange(m.m_uv);
				}
				if (m.m_tangents.Length == m.m_vertices.Length)
				{
					foreach (Vector4 t in m.m_tangents)
					{
						Vector3 d = mat.MultiplyVector(new Vector3(t.x, t.y, t.z)).normalized;
						tg.Add(new Vector4(d.x, d.y, d.z, t.w));
					}
				}
				foreach (int i in m.m_triangles)
				{
					tris.Add(i + offset);
				}
			}
			m_vertices = v.ToArray();
			m_normals = n.Count == v.Count ? n.ToArray() : new Vector3[0];
			m_uv = uvs.Count == v.Count ? uvs.ToArray() : new Vector2[0];
			m_tangents = tg.Count == v.Count ? tg.ToArray() : new Vector4[0];
			m_triangles = tris.ToArray();
			version++;
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	/// <summary>mesh and sharedMesh are the same mesh here (mesh creates an empty one when there is none).</summary>
	public sealed class MeshFilter : Component
	{
		private Mesh m_mesh;

		public Mesh sharedMesh
		{
			get { return m_mesh; }
			set { m_mesh = value; }
		}

		public Mesh mesh
		{
			get
			{
				if (m_mesh == null)
				{
					m_mesh = new Mesh();
				}
				return m_mesh;
			}
			set { m_mesh = value; }
		}
	}
}
