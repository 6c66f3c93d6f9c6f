using System;
using UnityEngine;

/// <summary>
/// The settings of the level being played, read from level XML files through levelExporter. The
/// parts of a level are numbered first part 0, main parts 1..numberOfTerrainParts, then the last
/// part and the ramp part.
/// </summary>
public class LevelHandler : MonoBehaviour
{
	[Serializable]
	public class TerrainSeed
	{
		/// <summary>
		/// Picks the row of the noise the hills are read from.
		/// </summary>
		public float seed = 0;
		/// <summary>
		/// Where along the noise row the level starts.
		/// </summary>
		public float offset = 0;
		/// <summary>
		/// The generator draws a new seed each time it builds the level.
		/// </summary>
		public bool randomOnStart = false;
	}
	
	[Serializable]
	public class CommonSettings
	{
		/// <summary>
		/// Fuel of the level, in seconds.
		/// </summary>
		public float totalTime = 80;
		public Material material;
		/// <summary>
		/// x: length of a hill in world units, y: height of the hills.
		/// </summary>
		public Vector2 hillStretch = new Vector2(60, 20);
		public TerrainSeed terrainSeed = new TerrainSeed();
		public string globalLevelName = "GlobalLevel";
	}
	
	[Serializable]
	public class MainPartSettings
	{
		public int numberOfTerrainParts = 4;
	}
	
	[Serializable]
	public class FirstPartSettings
	{
		public bool isFlat = true;
	}
	
	[Serializable]
	public class OtherSettings
	{
		/// <summary>
		/// Where the character enters a level that follows another one.
		/// </summary>
		public Vector2 flyInPosition = new Vector2(30, 30);
	}
	
	public CommonSettings Common = new CommonSettings();
	public MainPartSettings MainPart = new MainPartSettings();
	public FirstPartSettings FirstPart = new FirstPartSettings();
	public OtherSettings Other = new OtherSettings();
	
	/// <summary>
	/// Materials named in level files are looked up here.
	/// </summary>
	public ResourceManager resourceManager;
	
	[NonSerialized]
	public LevelExporter levelExporter;
	
	public LevelHandler()
	{
		levelExporter = new LevelExporter(this);
	}
	
	public int GetIndexOfMainPart()
	{
		return 1;
	}
	
	public int GetIndexOfLastPart()
	{
		return GetIndexOfMainPart() + MainPart.numberOfTerrainParts;
	}
	
	public int GetIndexOfRampPart()
	{
		return GetIndexOfLastPart() + 1;
	}
}
