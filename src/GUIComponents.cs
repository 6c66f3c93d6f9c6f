/*
 * Slides a trick text field up into view and back down, and switches health bar icons on or off.
 * fadeIn and fadeOut only set flags and reset counters. Update moves the field by a fixed step
 * each frame, then holds it up for about 100 frames before starting fade-out on its own.
 */
using UnityEngine;

public class GUIComponents : MonoBehaviour
{
	public GUIText trickText;
	public GUIText scoreText;
	public GameObject trickField;
	/// <summary>
	/// Both flags false means idle; fadeIn and fadeOut each clear the other one.
	/// </summary>
	bool fadeInCheck, fadeOutCheck;
	/// <summary>
	/// This interpolation factor is shared by both directions and is stepped 0.05 per frame toward
	/// 1.
	/// </summary>
	float smooth;
	int wait;
	public GUITexture[] healthBar;
	
	void Start ()
	{
		trickField.transform.position = new Vector3(0, -0.15f, 0);
	}
	
	void Update ()
	{
		if(fadeInCheck == true)
		{
			// Moves from y -0.15 to 0 over about 20 frames at 0.05 per frame. fadeIn turns a
			// running fade-out around from where the field is.
			trickField.transform.position = Vector3.Lerp(new Vector3(0, -0.15f, 0), new Vector3(0, 0, 0), smooth);
			smooth += 0.05f;
			
			if(smooth >= 1)
			{
				fadeInCheck = false;
			}
		}
		
		if(fadeOutCheck == true)
		{
			trickField.transform.position = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(0, -0.15f, 0), smooth);
			smooth += 0.05f;
			
			if(smooth >= 1)
			{
				fadeOutCheck = false;
				smooth = 0;
			}
		}
		
		// The field counts as shown above y -0.01. wait counts frames from there, and fadeOut is
		// called once it has reached 100, so the hold depends on frame rate.
		if(trickField.transform.position.y >= -0.01f && fadeInCheck == false && fadeOutCheck == false)
		{
			if(wait < 100)
			{
				wait++;
			}
			else
			{
				fadeOut();
			}
		}
	}
	
	public void fadeIn()
	{
		if(fadeOutCheck == true)
		{
			// At fade-out smooth 0.3 the field is at -0.045; 1 - 0.3 = 0.7, and the fade-in lerp
			// at 0.7 also gives -0.045.
			smooth = 1 - smooth;
		}
		
		fadeInCheck = true;
		fadeOutCheck = false;
		wait = 0;
	}
	
	public void fadeOut()
	{
		fadeOutCheck = true;
		fadeInCheck = false;
		wait = 0;
		smooth = 0;
	}
	
	public void getLifes(int lifes)
	{		
		// lifes must not exceed healthBar.Length. With 3 bars and lifes 2, bars 0 and 1 show and
		// bar 2 hides.
		for(int i = 0; i < lifes; i++)
		{
			healthBar[i].enabled = true;
		}
		
		for(int j = lifes; j < healthBar.Length; j++)
		{
			healthBar[j].enabled = false;
		}
	}

}
