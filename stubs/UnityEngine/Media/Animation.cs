// Plain stand-in of the game engine's scripting API (not the engine): animation clips played in game time.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		/// <summary>Called by Engine once a frame after Update, with the game time step.</summary>
		internal static void StepAll(float dt)
		{
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>Called by Engine once a frame after Update, with the game time step.</summary>
		internal static void StepAll(float dt)
		{
		}
	}
}
