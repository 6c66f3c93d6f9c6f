using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One piece of a generated level. The part's object sits at terrainInfo.startPosition (y and z are
/// 0), so its surface points and mesh vertices have x relative to the part and y as world height.
/// The last surface point lies one step past the part's end (the next part's second point); the
/// meshes end at the point before it.
/// </summary>
[Serializable]
public struct TerrainPart
{
	public enum TerrainKind
	{
		first,
		main,
		last,
		ramp
	}
	
	[Serializable]
	public struct TerrainInfo
	{
		public List<Surfacepoint> surfacepoints;
		public Vector3 startPosition;
		public Vector3 endPosition;
		public TerrainKind terrainKind;
		public int terrainPartIndex;
		public float terrainWidth;
	}
	
	/// <summary>
	/// The rendered mesh: the top surface and the front face down to the zero heights.
	/// </summary>
	[Serializable]
	public struct TerrainMesh
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Vector3[] normals;
		public Vector2[] uvs;
		public Vector4[] tangents;
		public Mesh mesh;
	}
	
	/// <summary>
	/// The collider mesh: the top surface only, wide in z.
	/// </summary>
	[Serializable]
	public struct ColliderMesh
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Mesh mesh;
	}
	
	public TerrainInfo terrainInfo;
	public TerrainMesh mesh;
	public ColliderMesh colliderMesh;
}
