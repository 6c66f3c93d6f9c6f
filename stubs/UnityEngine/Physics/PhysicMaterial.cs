// Plain stand-in of the game engine's scripting API (not the engine): surface friction of a collider.
namespace UnityEngine
{
	/// <summary>
	/// Contacts use the mean of both colliders' dynamicFriction (a collider without a material counts 0)
	/// to slow the sliding speed by friction * (speed taken off along the normal). No bounce.
	/// </summary>
	public class PhysicMaterial : Object
	{
		public float dynamicFriction;
	}
}
