using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a level's terrain from the settings in levelHandler. The surface falls from y = 0 at x = 0
/// to the right: a first part (flat, or a steeper run-in), the main parts with hills from Perlin
/// noise on top of a steady descent, a straight last part and a ramp part that bends up into a
/// kicker at its end.
/// </summary>
public class TerrainGenerator : MonoBehaviour
{
	public LevelHandler levelHandler;
	public PhysicMaterial terrainPhysicMaterial;
	
	/// <summary>
	/// Horizontal distance between surface points.
	/// </summary>
	public float pointDistance = 2;
	public float firstPartWidth = 60;
	public float mainPartWidth = 200;
	public float lastPartWidth = 100;
	public float rampPartWidth = 30;
	/// <summary>
	/// Height lost per unit of x under the hills and on the last part.
	/// </summary>
	public float downhillSlope = 0.3f;
	/// <summary>
	/// Height lost per unit of x on a first part that is not flat.
	/// </summary>
	public float firstPartSlope = 0.6f;
	/// <summary>
	/// Angle of the kicker at the ramp part's end, in degrees.
	/// </summary>
	public float rampAngle = 30;
	/// <summary>
	/// The front face reaches this far below the surface (Surfacepoint.zeroHeight).
	/// </summary>
	public float groundDepth = 80;
	/// <summary>
	/// The rendered top reaches from z = 0 back to this z.
	/// </summary>
	public float surfaceDepth = 10;
	/// <summary>
	/// The collider reaches this far to both sides of z = 0.
	/// </summary>
	public float colliderDepth = 5;
	/// <summary>
	/// World units covered by the material's texture once.
	/// </summary>
	public float textureSize = 20;
	
	// set for each GenerateTerrain
	private float mainStartX;
	private float lastStartX;
	private float rampStartX;
	private float mainStartY;
	
	public TotalTerrain GenerateTerrain()
	{
		LevelHandler.TerrainSeed terrainSeed = levelHandler.Common.terrainSeed;
		if (terrainSeed.randomOnStart) {
			terrainSeed.seed = (int)Random.Range(0f, 10000f);
		}
		
		int mainCount = levelHandler.MainPart.numberOfTerrainParts;
		mainStartX = firstPartWidth;
		lastStartX = mainStartX + mainCount * mainPartWidth;
		rampStartX = lastStartX + lastPartWidth;
		mainStartY = levelHandler.FirstPart.isFlat ? 0 : -firstPartSlope * firstPartWidth;
		
		TotalTerrain totalTerrain = new TotalTerrain();
		totalTerrain.isFlatBeginning = levelHandler.FirstPart.isFlat;
		totalTerrain.kindIntervals.totalCount = mainCount + 3;
		totalTerrain.terrainParts = new TerrainPart[mainCount + 3];
		
		float startX = 0;
		for (int i = 0; i < totalTerrain.terrainParts.Length; i++) {
			TerrainPart.TerrainKind kind = TerrainPart.TerrainKind.main;
			float width = mainPartWidth;
			if (i == 0) {
				kind = TerrainPart.TerrainKind.first;
				width = firstPartWidth;
			} else if (i == levelHandler.GetIndexOfLastPart()) {
				kind = TerrainPart.TerrainKind.last;
				width = lastPartWidth;
			} else if (i == levelHandler.GetIndexOfRampPart()) {
				kind = TerrainPart.TerrainKind.ramp;
				width = rampPartWidth;
			}
			
			TerrainPart part = new TerrainPart();
			part.terrainInfo.terrainKind = kind;
			part.terrainInfo.terrainPartIndex = i;
			part.terrainInfo.terrainWidth = width;
			part.terrainInfo.startPosition = new Vector3(startX, 0, 0);
			part.terrainInfo.endPosition = new Vector3(startX + width, 0, 0);
			part.terrainInfo.surfacepoints = GetSurfacepoints(startX, width);
			GetTerrainMesh(ref part, false);
			
			totalTerrain.terrainParts[i] = part;
			startX += width;
		}
		return totalTerrain;
	}
	
	public void GetTotalColliderMesh(ref TotalTerrain totalTerrain)
	{
		for (int i = 0; i < totalTerrain.terrainParts.Length; i++) {
			GetColliderMesh(ref totalTerrain.terrainParts[i], true);
		}
	}
	
	/// <summary>
	/// Builds the rendered mesh of the part from its surface points; withColliderMesh also builds
	/// the collider mesh.
	/// </summary>
	public void GetTerrainMesh(ref TerrainPart part, bool withColliderMesh)
	{
		List<Surfacepoint> points = part.terrainInfo.surfacepoints;
		int count = points.Count - 1;
		float startX = part.terrainInfo.startPosition.x;
		
		// the top from index 0, the front face from index front
		int front = count * 2;
		Vector3[] vertices = new Vector3[count * 4];
		Vector3[] normals = new Vector3[count * 4];
		Vector2[] uvs = new Vector2[count * 4];
		Vector4[] tangents = new Vector4[count * 4];
		for (int i = 0; i < count; i++) {
			Vector2 p = points[i].point;
			Vector2 dir = (points[i + 1].point - p).normalized;
			float u = (startX + p.x) / textureSize;
			
			vertices[i * 2] = new Vector3(p.x, p.y, 0);
			vertices[i * 2 + 1] = new Vector3(p.x, p.y, surfaceDepth);
			normals[i * 2] = normals[i * 2 + 1] = new Vector3(-dir.y, dir.x, 0);
			uvs[i * 2] = new Vector2(u, 0);
			uvs[i * 2 + 1] = new Vector2(u, surfaceDepth / textureSize);
			
			vertices[front + i * 2] = new Vector3(p.x, p.y, 0);
			vertices[front + i * 2 + 1] = new Vector3(p.x, points[i].zeroHeight, 0);
			normals[front + i * 2] = normals[front + i * 2 + 1] = new Vector3(0, 0, -1);
			uvs[front + i * 2] = new Vector2(u, p.y / textureSize);
			uvs[front + i * 2 + 1] = new Vector2(u, points[i].zeroHeight / textureSize);
		}
		for (int i = 0; i < tangents.Length; i++) {
			tangents[i] = new Vector4(1, 0, 0, -1);
		}
		
		// Clockwise seen from outside: the top faces up, the front faces -z (towards the camera).
		int[] triangles = new int[(count - 1) * 12];
		for (int i = 0; i < count - 1; i++) {
			int a = i * 2;
			SetQuad(triangles, i * 12, a, a + 1, a + 2, a + 3);
			int f = front + i * 2;
			SetQuad(triangles, i * 12 + 6, f + 1, f, f + 3, f + 2);
		}
		
		part.mesh.vertices = vertices;
		part.mesh.triangles = triangles;
		part.mesh.normals = normals;
		part.mesh.uvs = uvs;
		part.mesh.tangents = tangents;
		
		Mesh mesh = new Mesh();
		mesh.name = "Terrain_" + (part.terrainInfo.terrainPartIndex + 1);
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.tangents = tangents;
		mesh.RecalculateBounds();
		part.mesh.mesh = mesh;
		
		if (withColliderMesh) {
			GetColliderMesh(ref part, true);
		}
	}
	
	/// <summary>
	/// Builds the collider's vertices and triangles from the surface points; withMesh also puts
	/// them into a new Mesh.
	/// </summary>
	public void GetColliderMesh(ref TerrainPart part, bool withMesh)
	{
		List<Surfacepoint> points = part.terrainInfo.surfacepoints;
		int count = points.Count - 1;
		
		Vector3[] vertices = new Vector3[count * 2];
		for (int i = 0; i < count; i++) {
			Vector2 p = points[i].point;
			vertices[i * 2] = new Vector3(p.x, p.y, -colliderDepth);
			vertices[i * 2 + 1] = new Vector3(p.x, p.y, colliderDepth);
		}
		int[] triangles = new int[(count - 1) * 6];
		for (int i = 0; i < count - 1; i++) {
			int a = i * 2;
			SetQuad(triangles, i * 6, a, a + 1, a + 2, a + 3);
		}
		part.colliderMesh.vertices = vertices;
		part.colliderMesh.triangles = triangles;
		
		if (withMesh) {
			Mesh mesh = new Mesh();
			mesh.name = "TerrainCollider_" + (part.terrainInfo.terrainPartIndex + 1);
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.RecalculateBounds();
			part.colliderMesh.mesh = mesh;
		}
	}
	
	/// <summary>
	/// The two triangles of the quad between the vertex pairs (a0, a1) and (b0, b1), written from t.
	/// </summary>
	private static void SetQuad(int[] triangles, int t, int a0, int a1, int b0, int b1)
	{
		triangles[t] = a0;
		triangles[t + 1] = a1;
		triangles[t + 2] = b0;
		triangles[t + 3] = a1;
		triangles[t + 4] = b1;
		triangles[t + 5] = b0;
	}
	
	/// <summary>
	/// Points every pointDistance (evened out over the width) from the part's start to its end, plus
	/// one more past the end.
	/// </summary>
	private List<Surfacepoint> GetSurfacepoints(float startX, float width)
	{
		int steps = Mathf.RoundToInt(Mathf.Max(1, width / pointDistance));
		float step = width / steps;
		List<Surfacepoint> points = new List<Surfacepoint>(steps + 2);
		for (int k = 0; k <= steps + 1; k++) {
			float x = k * step;
			Surfacepoint sp = new Surfacepoint();
			sp.point = new Vector2(x, GetHeight(startX + x));
			sp.zeroHeight = sp.point.y - groundDepth;
			points.Add(sp);
		}
		return points;
	}
	
	/// <summary>
	/// Surface height at world x. The hills fade in over the first hill length of the main parts and
	/// out over the last one, so the slope runs on without a kink into the parts around them.
	/// </summary>
	private float GetHeight(float x)
	{
		if (x < mainStartX) {
			return levelHandler.FirstPart.isFlat ? 0 : -firstPartSlope * x;
		}
		if (x < lastStartX) {
			float stretchX = levelHandler.Common.hillStretch.x;
			float fade = Mathf.SmoothStep(0, 1, (x - mainStartX) / stretchX) * Mathf.SmoothStep(0, 1, (lastStartX - x) / stretchX);
			return mainStartY - downhillSlope * (x - mainStartX) + fade * (GetHill(x) - GetHill(mainStartX));
		}
		float lastY = mainStartY - downhillSlope * (x - mainStartX);
		if (x < rampStartX) {
			return lastY;
		}
		// The slope turns from -downhillSlope to the ramp angle evenly along the ramp part.
		float u = x - rampStartX;
		float rise = Mathf.Tan(rampAngle * Mathf.Deg2Rad) + downhillSlope;
		return lastY + rise * u * u / (2 * rampPartWidth);
	}
	
	private float GetHill(float x)
	{
		LevelHandler.CommonSettings common = levelHandler.Common;
		float noise = Mathf.PerlinNoise(common.terrainSeed.offset + x / common.hillStretch.x, common.terrainSeed.seed + 0.5f);
		return (noise - 0.5f) * 2 * common.hillStretch.y;
	}
}
