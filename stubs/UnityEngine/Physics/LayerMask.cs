// Plain stand-in of the game engine's scripting API (not the engine): layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>The layer table of the project (index = layer number; "" = unused).</summary>
		private static readonly string[] names = new string[] {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Character", "Bags", "Terrain", "FallingBags", "Coins", "TrafficJam", "Souvenir", "FuelCanister",
			"", "", "", "", "", "", "", "",
			"", "", "", "Ramp", "", "", "", ""
		};

		/// <summary>-1 for an unknown name.</summary>
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
		}
	}
}
