/*
 * Each frame moves the camera to the character's position plus deltaPosition and turns it toward
 * the character's position plus deltaLookAt; characterObject must be assigned.
 */
using UnityEngine;

public class OutOfFieldCamera : MonoBehaviour 
{
	public GameObject characterObject;
	
	public Vector3 deltaPosition = new Vector3();
	public Vector3 deltaLookAt = new Vector3();
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		this.UpdateTransform();
	}
	
	private void UpdateTransform()
	{
		this.transform.position = this.characterObject.transform.position + this.deltaPosition;
		this.transform.LookAt(this.characterObject.transform.position + this.deltaLookAt);
	}


}
