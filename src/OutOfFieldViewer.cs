using UnityEngine;

public class OutOfFieldViewer : MonoBehaviour 
{
	public CharacterController characterController = null;
	public CharacterCamera characterCamera = null;
	public OutOfFieldController oofController = null;
	public Camera	camera3D = null;	// dynamic
	public Camera	camera2D = null;	// static
	
	public UILabel	meterLabel = null;
	
	/// <summary>
	/// A fixed local y, not derived from the car's height.
	/// </summary>
	public float heightOffset = 5.0f; 	// prevents the meters to be hidden behind the distant elements
	
	private float cameraTopHeight = 1.0f;
	private float carPosXIn2D = 1.0f;
	
	public float CarPosXIn2D
	{
		get { return this.carPosXIn2D; }
		set { this.carPosXIn2D = value; }
	}
	
	public float CameraTopHeight
	{
		get { return this.cameraTopHeight; }
		set { this.cameraTopHeight = value; }
	}
	
	/// <summary>
	/// Late update to enshure that the camera are already moved 
	/// </summary>
	void LateUpdate () 
	{
		// Projects the car into the 2D camera so the label follows it horizontally, with a fixed
		// height.
		Vector3 screenPosition = this.camera3D.WorldToScreenPoint(this.characterController.transform.position);
		Vector3 pos2DInWorld = this.camera2D.ScreenToWorldPoint(screenPosition);
		
		this.transform.localPosition = new Vector3(pos2DInWorld.x, this.heightOffset, 0.0f);
		this.meterLabel.text = string.Empty + this.oofController.GetDisplayedHeightString();
	}
}
