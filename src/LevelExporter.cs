using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads level XML into a LevelHandler. A level file looks like
/// &lt;Level&gt;
///   &lt;Common totalTime="80" hillStretchX="60" hillStretchY="20" seed="3" offset="0.5" randomOnStart="false" globalLevelName="GlobalLevel" material="Terrain" /&gt;
///   &lt;FirstPart isFlat="true" /&gt;
///   &lt;MainPart numberOfTerrainParts="4" /&gt;
///   &lt;Other flyInPositionX="30" flyInPositionY="30" /&gt;
/// &lt;/Level&gt;
/// where every element and attribute may be left out.
/// </summary>
public class LevelExporter
{
	private LevelHandler levelHandler;
	
	public LevelExporter(LevelHandler levelHandler)
	{
		this.levelHandler = levelHandler;
	}
	
	/// <summary>
	/// Resets the level to the defaults, then takes every setting the file holds.
	/// </summary>
	public void LoadRawLevel(XmlDocument doc)
	{
		levelHandler.Common = new LevelHandler.CommonSettings();
		levelHandler.MainPart = new LevelHandler.MainPartSettings();
		levelHandler.FirstPart = new LevelHandler.FirstPartSettings();
		levelHandler.Other = new LevelHandler.OtherSettings();
		Load(doc);
	}
	
	/// <summary>
	/// Takes the settings the global file holds over those of the level loaded before.
	/// </summary>
	public void LoadGlobalLevel(XmlDocument doc)
	{
		Load(doc);
	}
	
	private void Load(XmlDocument doc)
	{
		XmlElement common = doc.DocumentElement["Common"];
		if (common != null) {
			LevelHandler.CommonSettings c = levelHandler.Common;
			c.totalTime = ReadFloat(common, "totalTime", c.totalTime);
			c.hillStretch.x = ReadFloat(common, "hillStretchX", c.hillStretch.x);
			c.hillStretch.y = ReadFloat(common, "hillStretchY", c.hillStretch.y);
			c.terrainSeed.seed = ReadFloat(common, "seed", c.terrainSeed.seed);
			c.terrainSeed.offset = ReadFloat(common, "offset", c.terrainSeed.offset);
			if (common.HasAttribute("randomOnStart")) {
				c.terrainSeed.randomOnStart = bool.Parse(common.GetAttribute("randomOnStart"));
			}
			if (common.HasAttribute("globalLevelName")) {
				c.globalLevelName = common.GetAttribute("globalLevelName");
			}
			if (common.HasAttribute("material")) {
				c.material = levelHandler.resourceManager.GetMaterialByName(common.GetAttribute("material"));
				if (c.material == null) {
					Debug.LogWarning("LevelExporter.Load(): The material '" + common.GetAttribute("material") + "' doesn't exist in ResourceManager.");
				}
			}
		}
		XmlElement firstPart = doc.DocumentElement["FirstPart"];
		if (firstPart != null && firstPart.HasAttribute("isFlat")) {
			levelHandler.FirstPart.isFlat = bool.Parse(firstPart.GetAttribute("isFlat"));
		}
		XmlElement mainPart = doc.DocumentElement["MainPart"];
		if (mainPart != null) {
			levelHandler.MainPart.numberOfTerrainParts = (int)ReadFloat(mainPart, "numberOfTerrainParts", levelHandler.MainPart.numberOfTerrainParts);
		}
		XmlElement other = doc.DocumentElement["Other"];
		if (other != null) {
			levelHandler.Other.flyInPosition.x = ReadFloat(other, "flyInPositionX", levelHandler.Other.flyInPosition.x);
			levelHandler.Other.flyInPosition.y = ReadFloat(other, "flyInPositionY", levelHandler.Other.flyInPosition.y);
		}
	}
	
	private float ReadFloat(XmlElement element, string name, float current)
	{
		if (!element.HasAttribute(name)) {
			return current;
		}
		return float.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
	}
}
