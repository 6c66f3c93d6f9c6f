// Plain stand-in of the game engine's scripting API (not the engine): seedable, deterministic random numbers.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random rng = new System.Random(0);
		private static int currentSeed;

		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				rng = new System.Random(value);
			}
		}

		/// <summary>A number in [0,1], both ends included.</summary>
		private static float Value()
		{
			return rng.Next(0, 1 << 24) / (float)((1 << 24) - 1);
		}

		/// <summary>A number in [min,max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * Value();
		}

		/// <summary>A number in [min,max), max excluded; min when max is not above min.</summary>
		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : min;
		}
	}
}
