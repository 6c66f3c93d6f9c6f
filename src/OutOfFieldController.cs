/*
 * Measures how far the character is above the top edge of the 3D camera's view. Every frame it
 * shows destObject only while that height is positive.
 */
using UnityEngine;

public class OutOfFieldController : MonoBehaviour 
{
	public GameObject character = null;
	public GameObject destObject = null;
	public Camera camera3D = null;
	
	public Collider stuntCollider = null;
	
	private bool isGraphicsAcitve = false;
	
	private LocaHandler locaHandler = null;
	
	public bool IsGraphicsAcitve
	{
		get { return this.isGraphicsAcitve; }
	}
	
	void Start () 
	{
		this.locaHandler = FindObjectOfType(typeof(LocaHandler)) as LocaHandler;
	}
	
	void Update () 
	{
		this.UpdateActiveState();
	}
	
	/// <summary>
	/// Casts a ray through the top-left screen corner and scales it to reach the z = 0 plane: 1/t
	/// equals -origin.z / direction.z, which makes the result's z zero.
	/// </summary>
	public Vector3 GetTopScreenHeightPos()
	{
		Ray rayTopLeft = this.camera3D.ScreenPointToRay(new Vector3(0.0f, Screen.height, 0.0f));
		float t =  rayTopLeft.direction.z / -rayTopLeft.origin.z;
		return rayTopLeft.origin + rayTopLeft.direction * (1.0f / t);
	}

	public int GetDisplayedHeight()
	{
		return Mathf.RoundToInt(this.character.transform.position.y - this.GetTopScreenHeightPos().y);
	}

	public string GetDisplayedHeightString()
	{
		bool isMetric = true;	// metric unit if true, imperial/US unit if false
		
		if(this.locaHandler != null)
		{
			// English switches to yards; every other language, or a missing LocaHandler, keeps
			// metres. A height of 2.4 shows as 2m, or in English as 2.62 rounded to 3yd.
			isMetric = this.locaHandler.currentLanguage != SystemLanguage.English;
		}

		if(isMetric == true)
		{
			return string.Empty + this.GetDisplayedHeight() + "m";
		}
		else
		{
			float displayedHeightYard = (this.character.transform.position.y - this.GetTopScreenHeightPos().y) * 1.0936133f;
			int displayHeightYardRounded = Mathf.RoundToInt(displayedHeightYard);
			
			return string.Empty + displayHeightYardRounded + "yd";
		}
	}

	private void UpdateActiveState()
	{
		int outOfFieldValue = this.GetDisplayedHeight();

		this.isGraphicsAcitve = outOfFieldValue > 0;
			
		this.destObject.SetActiveRecursively(this.isGraphicsAcitve);
	}
}
