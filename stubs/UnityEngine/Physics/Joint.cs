// Plain stand-in of the game engine's scripting API (not the engine): joints.
namespace UnityEngine
{
	public struct JointSpring
	{
	}

	public struct JointMotor
	{
	}

	public struct JointLimits
	{
	}

	public class Joint : Component
	{
		/// <summary>Pose of this body in the frame of the connected body (or the world), taken at the first step.</summary>
		[System.NonSerialized]
		internal bool anchored;
		[System.NonSerialized]
		internal Rigidbody anchoredTo;
		[System.NonSerialized]
		internal Vector3 relativePosition;
		[System.NonSerialized]
		internal Quaternion relativeRotation;

		public Rigidbody connectedBody { get; set; }
	}

	/// <summary>Holds the body of its object at a fixed pose relative to connectedBody (or to the world when none).</summary>
	public class FixedJoint : Joint
	{
	}
}
