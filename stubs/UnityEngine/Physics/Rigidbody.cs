// Plain stand-in of the game engine's scripting API (not the engine): a rigid body, integrated by Physics.Simulate.
namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1
	}

	/// <summary>
	/// Linear motion only (no rotation is simulated). Velocity changes by gravity, the forces added
	/// since the last step (AddForce: force * dt, the mass being 1) and drag (v *= 1 - drag * dt).
	/// A kinematic or fully position-frozen body does not move and acts as a fixed obstacle.
	/// </summary>
	public class Rigidbody : Component
	{
		[System.NonSerialized]
		internal Vector3 pendingForce;

		public Vector3 velocity { get; set; }
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		/// <summary>A plain setting: the stand-in does not interpolate.</summary>
		public RigidbodyInterpolation interpolation { get; set; }

		public void AddForce(Vector3 force)
		{
			pendingForce += force;
		}

		/// <summary>Moves by itself: not kinematic and not frozen on all three position axes.</summary>
		internal bool IsDynamic
		{
			get { return !isKinematic && (constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition; }
		}

		/// <summary>Zeroes the components of v on the frozen position axes.</summary>
		internal Vector3 Constrain(Vector3 v)
		{
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			return v;
		}
	}
}
