using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Builds each level's terrain and objects and puts the terrain into the scene as one object per
/// part, on the terrain layer that the character's ray casts look for. Answers hill queries in
/// world coordinates; the hill direction points along the surface towards +x.
/// </summary>
public class TerrainHandler : MonoBehaviour
{
	public const int TERRAIN_LAYER = 10;
	
	public TerrainGenerator generator;
	public LevelHandler levelHandler;
	public ResourceManager resourceManager;
	public EndlessModeTerrainBuilder endlessModeTerrainBuilder;
	public CharacterController characterController;
	
	private TotalTerrain totalTerrain;
	private GameObject levelObjects;
	private GameObject[] terrainObjects = new GameObject[0];
	private int currentGroundedTerrainPartIndex = 0;
	
	/// <summary>
	/// Replaces the previous level: endless levels get random settings from the builder, story levels
	/// are read from xmlName and the global level it names. On the first level of a scenario the
	/// character is set onto the new ground.
	/// </summary>
	public void ResetForNewLevel(bool isEndless, string xmlName, bool isFirstLevel)
	{
		endlessModeTerrainBuilder.Init(this);
		if (isEndless) {
			endlessModeTerrainBuilder.BuildNewTerrain(ref totalTerrain, ref levelObjects, xmlName);
		}
		else {
			BuildStoryTerrain(xmlName);
		}
		CreateTerrainInScene();
		currentGroundedTerrainPartIndex = 0;
		
		if (isFirstLevel) {
			characterController.GroundToTerrain();
		}
	}
	
	public int GetRenderQueue()
	{
		return levelHandler.Common.material.renderQueue;
	}
	
	/// <summary>
	/// Index of the terrain part the character touched last; 0 until it touches the new level.
	/// </summary>
	public int GetCurrentGroundedTerrainPartIndex()
	{
		return currentGroundedTerrainPartIndex;
	}
	
	public void MarkAsGroundedTerrainPart(int terrainPartIndex)
	{
		currentGroundedTerrainPartIndex = terrainPartIndex;
	}
	
	/// <summary>
	/// Unit vector along the surface at world x, towards +x; (1, 0, 0) outside the terrain.
	/// </summary>
	public Vector3 GetHillDirection(float x)
	{
		Vector2 from;
		Vector2 to;
		if (!GetSurfaceSegment(x, out from, out to)) {
			return new Vector3(1, 0, 0);
		}
		return (Vector3)(to - from).normalized;
	}
	
	public Vector3 GetHillDirection(Vector3 position)
	{
		return GetHillDirection(position.x);
	}
	
	public Vector3 GetCurrentPlayerHillDirection()
	{
		return GetHillDirection(characterController.transform.position);
	}
	
	/// <summary>
	/// World height of the surface at position.x; 0 outside the terrain.
	/// </summary>
	public float GetHillHeightOnPosition(Vector3 position)
	{
		Vector2 from;
		Vector2 to;
		if (!GetSurfaceSegment(position.x, out from, out to)) {
			return 0;
		}
		return Mathf.Lerp(from.y, to.y, (position.x - from.x) / (to.x - from.x));
	}
	
	private void BuildStoryTerrain(string xmlName)
	{
		XmlDocument levelDoc = resourceManager.GetXMLFileDocumentByName(xmlName);
		if (levelDoc == null) {
			Debug.LogWarning("TerrainHandler.ResetForNewLevel(): The Level with Name '" + xmlName + "' doesn't exist in ResourceManager.");
		}
		else {
			levelHandler.levelExporter.LoadRawLevel(levelDoc);
			XmlDocument globalDoc = resourceManager.GetXMLFileDocumentByName(levelHandler.Common.globalLevelName);
			if (globalDoc == null) {
				Debug.LogWarning("TerrainHandler.ResetForNewLevel(): A GlobalLevel with xmlName '" + levelHandler.Common.globalLevelName + "' doesn't exist in Level '" + xmlName + "'.");
			}
			else {
				levelHandler.levelExporter.LoadGlobalLevel(globalDoc);
			}
			totalTerrain = generator.GenerateTerrain();
			generator.GetTotalColliderMesh(ref totalTerrain);
		}
		
		if (levelObjects != null) {
			DestroyImmediate(levelObjects);
		}
		levelObjects = endlessModeTerrainBuilder.CreateLevelObjects(totalTerrain);
	}
	
	/// <summary>
	/// Replaces the previous parts at once, so ray casts in the same frame see only the new ones.
	/// </summary>
	private void CreateTerrainInScene()
	{
		for (int i = 0; i < terrainObjects.Length; i++) {
			DestroyImmediate(terrainObjects[i]);
		}
		
		int count = totalTerrain.kindIntervals.totalCount;
		terrainObjects = new GameObject[count];
		for (int i = 0; i < count; i++) {
			TerrainPart part = totalTerrain.terrainParts[i];
			GameObject go = Global.CreateEmptyGameObject(gameObject, "Terrain_" + (i + 1));
			go.layer = TERRAIN_LAYER;
			go.transform.position = part.terrainInfo.startPosition;
			
			SceneTerrainPart sceneTerrainPart = go.AddComponent<SceneTerrainPart>();
			// The character keeps two grounded slots; neighbours alternate between them.
			sceneTerrainPart.sceneTerrainIndex = i % 2;
			sceneTerrainPart.terrainPartIndex = part.terrainInfo.terrainPartIndex;
			sceneTerrainPart.terrainHandler = this;
			
			go.AddComponent<MeshFilter>().sharedMesh = part.mesh.mesh;
			go.AddComponent<MeshRenderer>().material = levelHandler.Common.material;
			MeshCollider meshCollider = go.AddComponent<MeshCollider>();
			meshCollider.material = generator.terrainPhysicMaterial;
			meshCollider.sharedMesh = part.colliderMesh.mesh;
			
			terrainObjects[i] = go;
		}
	}
	
	/// <summary>
	/// The two surface points around world x, in world coordinates.
	/// </summary>
	private bool GetSurfaceSegment(float x, out Vector2 from, out Vector2 to)
	{
		from = Vector2.zero;
		to = Vector2.zero;
		if (totalTerrain == null) {
			return false;
		}
		for (int i = 0; i < totalTerrain.terrainParts.Length; i++) {
			TerrainPart.TerrainInfo info = totalTerrain.terrainParts[i].terrainInfo;
			float startX = info.startPosition.x;
			if (x < startX || x >= startX + info.terrainWidth) {
				continue;
			}
			List<Surfacepoint> points = info.surfacepoints;
			for (int k = 1; k < points.Count; k++) {
				if (points[k].point.x + startX > x) {
					Vector2 offset = new Vector2(startX, 0);
					from = points[k - 1].point + offset;
					to = points[k].point + offset;
					return true;
				}
			}
		}
		return false;
	}
}
