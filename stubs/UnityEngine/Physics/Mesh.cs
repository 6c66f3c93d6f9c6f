// Plain stand-in of the game engine's scripting API (not the engine): triangle meshes and their holders.
namespace UnityEngine
{
	/// <summary>Arrays are copied in and out, as in the engine.</summary>
	public sealed class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private int[] m_triangles = new int[0];
		private Vector3[] m_normals = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0];
		private Vector4[] m_tangents = new Vector4[0];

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
			set { m_triangles = value != null ? (int[])value.Clone() : new int[0]; version++; }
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
			version++;
		}

		/// <summary>Headless nothing reads a mesh's bounds (mesh colliders keep their own box).</summary>
		public void RecalculateBounds()
		{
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
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
				{
					sharedMesh = new Mesh();
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}
}
