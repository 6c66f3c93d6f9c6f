// Plain stand-in of the game engine's scripting API (not the engine): a plain physics step.
namespace UnityEngine
{
	public static class Physics
	{
		/// <summary>Called by Engine once a fixed step, after the scripts' FixedUpdate.</summary>
		internal static void Simulate(float dt)
		{
		}
	}
}
