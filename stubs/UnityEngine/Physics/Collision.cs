// Plain stand-in of the game engine's scripting API (not the engine): what contacts and ray hits report.
namespace UnityEngine
{
	public struct ContactPoint
	{
		internal Vector3 m_point;
		internal Vector3 m_normal;

		public Vector3 point { get { return m_point; } }
		/// <summary>Points from the other collider towards the receiver of the message.</summary>
		public Vector3 normal { get { return m_normal; } }
	}

	/// <summary>Handed to OnCollisionEnter/Stay/Exit; describes the other side.</summary>
	public class Collision
	{
		internal Collider m_collider;
		internal Vector3 m_relativeVelocity;
		internal ContactPoint[] m_contacts;

		public Collider collider { get { return m_collider; } }
		public GameObject gameObject { get { return m_collider.gameObject; } }
		public Transform transform { get { return m_collider.transform; } }
		/// <summary>Velocity of the other side minus that of the receiver, taken before the contact.</summary>
		public Vector3 relativeVelocity { get { return m_relativeVelocity; } }
		public ContactPoint[] contacts { get { return m_contacts; } }
	}

	public struct RaycastHit
	{
		internal Vector3 m_point;

		public Vector3 point { get { return m_point; } }
	}
}
