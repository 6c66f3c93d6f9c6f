using UnityEngine;

/// <summary>
/// Follows the character from the side, at the height of the ground below it. Each mode has its own
/// framing, an offset of the camera and of the point it looks at; on a mode change the framing blends
/// over to the new one.
/// </summary>
public class CharacterCamera : MonoBehaviour
{
	/// <summary>
	/// first: the first terrain part, main: the main parts, end: the last part before the ramp,
	/// fly: the flight off the ramp.
	/// </summary>
	public enum CameraMode { first, main, end, fly }
	
	[System.Serializable]
	public class Framing
	{
		public Vector3 deltaPosition = new Vector3(15.0f, 5.0f, -45.0f);
		public Vector3 deltaLookAt = new Vector3(15.0f, 0.0f, 0.0f);
	}
	
	[System.Serializable]
	public class Framings
	{
		public Framing first = new Framing() { deltaPosition = new Vector3(10.0f, 0.0f, -35.0f), deltaLookAt = new Vector3(10.0f, -5.0f, 0.0f) };
		public Framing main = new Framing();
		public Framing end = new Framing() { deltaPosition = new Vector3(25.0f, 10.0f, -60.0f), deltaLookAt = new Vector3(25.0f, 5.0f, 0.0f) };
		public Framing fly = new Framing() { deltaPosition = new Vector3(0.0f, 0.0f, -70.0f), deltaLookAt = new Vector3(0.0f, 0.0f, 0.0f) };
	}
	
	public CharacterController characterController;
	public Framings framings = new Framings();
	
	/// <summary>
	/// How fast the framing blends to a new mode, in parts of the way per second.
	/// </summary>
	public float blendSpeed = 2.0f;
	
	private CameraMode currentMode = CameraMode.first;
	private Vector3 currentDeltaPosition;
	private Vector3 currentDeltaLookAt;
	
	void Start()
	{
		UpdateCameraPosition();
	}
	
	/// <summary>
	/// Moved in Update, so scripts that read the camera in LateUpdate (OutOfFieldViewer) see it
	/// placed.
	/// </summary>
	void Update()
	{
		Framing framing = GetFraming(currentMode);
		float t = Mathf.Clamp01(blendSpeed * Time.deltaTime);
		
		currentDeltaPosition = Vector3.Lerp(currentDeltaPosition, framing.deltaPosition, t);
		currentDeltaLookAt = Vector3.Lerp(currentDeltaLookAt, framing.deltaLookAt, t);
		
		PlaceCamera();
	}
	
	public void ChangeCameraMode(CameraMode mode)
	{
		currentMode = mode;
	}
	
	/// <summary>
	/// Back to the first mode's framing, placed at once.
	/// </summary>
	public void ResetForNewLevel()
	{
		currentMode = CameraMode.first;
		UpdateCameraPosition();
	}
	
	/// <summary>
	/// Places the camera at once with the current mode's framing, without blending.
	/// </summary>
	public void UpdateCameraPosition()
	{
		Framing framing = GetFraming(currentMode);
		currentDeltaPosition = framing.deltaPosition;
		currentDeltaLookAt = framing.deltaLookAt;
		
		PlaceCamera();
	}
	
	private void PlaceCamera()
	{
		Vector3 characterPosition = characterController.transform.position;
		// Except in the flight off the ramp, the camera keeps to the ground under the character, so a
		// high jump leaves the screen (OutOfFieldController shows the height then).
		if(currentMode != CameraMode.fly && characterController.terrainHandler != null)
		{
			characterPosition.y = characterController.terrainHandler.GetHillHeightOnPosition(characterPosition);
		}
		
		transform.position = characterPosition + currentDeltaPosition;
		transform.LookAt(characterPosition + currentDeltaLookAt);
	}
	
	private Framing GetFraming(CameraMode mode)
	{
		switch(mode)
		{
			case CameraMode.first:
				return framings.first;
			case CameraMode.end:
				return framings.end;
			case CameraMode.fly:
				return framings.fly;
			default:
				return framings.main;
		}
	}
}
