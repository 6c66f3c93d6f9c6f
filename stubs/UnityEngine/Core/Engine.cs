// Plain stand-in of the game engine's scripting API (not the engine): the frame loop that a host drives.
namespace UnityEngine
{
	/// <summary>
	/// The host's handle on the stand-in: registers the scene loader and steps frames.
	/// Each frame: fixed steps (FixedUpdate, then Physics.Simulate), Update, coroutines,
	/// Animation.StepAll and Animator.StepAll, LateUpdate.
	/// </summary>
	public static class Engine
	{
	}
}
