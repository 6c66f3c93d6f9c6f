// Plain stand-in of the game engine's scripting API (not the engine): layer names and masks.
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>The layer table of the project (name index = layer number; "" = unused).</summary>
		private static readonly string[] names = new string[] {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Character", "Bags", "Terrain", "FallingBags", "Coins", "TrafficJam", "Souvenir", "FuelCanister",
			"", "", "", "", "", "", "", "",
			"", "", "", "Ramp", "", "", "", ""
		};

		private int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		/// <summary>-1 for an unknown name.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			return System.Array.IndexOf(names, layerName);
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m = new LayerMask();
			m.m_Mask = intVal;
			return m;
		}
	}
}
