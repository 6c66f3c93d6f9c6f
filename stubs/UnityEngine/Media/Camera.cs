// Plain stand-in of the game engine's scripting API (not the engine): camera projection over the whole screen.
// Screen points: origin bottom-left, in pixels of Screen.width/height; z = distance in front of the camera.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private const float NearClipPlane = 0.3f;

		public bool orthographic { get; set; }

		/// <summary>Half the visible height in world units (orthographic).</summary>
		public float orthographicSize { get; set; } = 5f;

		/// <summary>Vertical field of view in degrees (perspective).</summary>
		public float fieldOfView { get; set; } = 60f;

		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

		private float aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		/// <summary>Half extents of the view at distance z (camera space).</summary>
		private Vector2 HalfSize(float z)
		{
			float hh = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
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
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
	}
}
