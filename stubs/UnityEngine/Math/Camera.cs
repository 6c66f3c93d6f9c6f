// Plain stand-in of the game engine's scripting API (not the engine): camera projection over the whole screen.
// Screen points: origin bottom-left, in pixels of Screen.width/height; z = distance in front of the camera.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private bool m_orthographic;
		private float m_orthographicSize = 5f;
		private float m_fieldOfView = 60f;
		private float m_nearClipPlane = 0.3f;
		private float m_farClipPlane = 1000f;
		private float m_depth;
		private Color m_backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		/// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Engine.LiveComponents<Camera>())
				{
					if (!c.enabled)
					{
						continue;
					}
					if (c.gameObject.tag == "MainCamera")
					{
						return c;
					}
					if (first == null)
					{
						first = c;
					}
				}
				return first;
			}
		}

		public bool orthographic
		{
			get { return m_orthographic; }
			set { m_orthographic = value; }
		}

		/// <summary>Half the visible height in world units (orthographic).</summary>
		public float orthographicSize
		{
			get { return m_orthographicSize; }
			set { m_orthographicSize = value; }
		}

		/// <summary>Vertical field of view in degrees (perspective).</summary>
		public float fieldOfView
		{
			get { return m_fieldOfView; }
			set { m_fieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return m_nearClipPlane; }
			set { m_nearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_farClipPlane; }
			set { m_farClipPlane = value; }
		}

		public float depth
		{
			get { return m_depth; }
			set { m_depth = value; }
		}

		public Color backgroundColor
		{
			get { return m_backgroundColor; }
			set { m_backgroundColor = value; }
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		public float aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		/// <summary>Half extents of the view at distance z (camera space).</summary>
		private Vector2 HalfSize(float z)
		{
			float hh = m_orthographic ? m_orthographicSize : z * Mathf.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(hh * aspect, hh);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfSize(l.z);
			return new Vector3((l.x / half.x * 0.5f + 0.5f) * Screen.width, (l.y / half.y * 0.5f + 0.5f) * Screen.height, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfSize(position.z);
			Vector3 l = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * l;
		}

		/// <summary>From the near plane, through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_nearClipPlane));
			Vector3 dir = m_orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
	}
}
