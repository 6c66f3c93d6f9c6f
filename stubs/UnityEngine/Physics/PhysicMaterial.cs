// Plain stand-in of the game engine's scripting API (not the engine): a collider's surface material (a plain holder).
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
	}
}
