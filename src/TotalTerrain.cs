using System;

/// <summary>
/// A generated level: the parts side by side from x = 0, in the order first, main parts, last, ramp.
/// </summary>
[Serializable]
public class TotalTerrain
{
	[Serializable]
	public class KindIntervals
	{
		/// <summary>
		/// Number of parts of all kinds.
		/// </summary>
		public int totalCount;
	}
	
	public TerrainPart[] terrainParts;
	public bool isFlatBeginning;
	public KindIntervals kindIntervals = new KindIntervals();
}
