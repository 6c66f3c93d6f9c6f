// Plain stand-in of the game engine's scripting API (not the engine): the object model.
namespace UnityEngine
{
	public class Object
	{
	}

	public class Component : Object
	{
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public sealed class GameObject : Object
	{
	}

	public class Transform : Component
	{
	}
}
