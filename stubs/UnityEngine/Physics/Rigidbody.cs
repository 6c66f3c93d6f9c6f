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
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	/// <summary>
	/// Linear motion only (no rotation is simulated). Velocity changes by gravity, the forces added
	/// since the last step (AddForce: force * dt, the mass being 1) and drag (v *= 1 - drag * dt).
	/// A kinematic or fully position-frozen body does not move and acts as a fixed obstacle.
	/// </summary>
	public class Rigidbody : Component
	{
		private Vector3 m_velocity;
		private float m_drag;
		private bool m_useGravity = true;
		private bool m_isKinematic;
		private RigidbodyConstraints m_constraints;
		private RigidbodyInterpolation m_interpolation;

		[System.NonSerialized]
		internal Vector3 pendingForce;

		public Vector3 velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; }
		}

		public float drag
		{
			get { return m_drag; }
			set { m_drag = value; }
		}

		public bool useGravity
		{
			get { return m_useGravity; }
			set { m_useGravity = value; }
		}

		public bool isKinematic
		{
			get { return m_isKinematic; }
			set { m_isKinematic = value; }
		}

		public RigidbodyConstraints constraints
		{
			get { return m_constraints; }
			set { m_constraints = value; }
		}

		/// <summary>A plain setting: the stand-in does not interpolate.</summary>
		public RigidbodyInterpolation interpolation
		{
			get { return m_interpolation; }
			set { m_interpolation = value; }
		}

		public void AddForce(Vector3 force)
		{
			pendingForce += force;
		}

		/// <summary>Moves by itself: not kinematic and not frozen on all three position axes.</summary>
		internal bool IsDynamic
		{
			get { return !m_isKinematic && (m_constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition; }
		}

		/// <summary>Zeroes the components of v on the frozen position axes.</summary>
		internal Vector3 Constrain(Vector3 v)
		{
			if ((m_constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((m_constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((m_constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			return v;
		}
	}
}
