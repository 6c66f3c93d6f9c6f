/*
 * Adapts a scene to the platform. On mobile devices, Awake disables every PostEffectsBase
 * component and swaps the listed materials to the configured transparent and cutout shaders. It
 * then removes platform-tagged objects and sets a 60 fps target. Each later level load repeats the
 * post-effect and object removal but not the shader swap.
 */
using UnityEngine;

using System.Collections.Generic;

public class PlatformSpec : MonoBehaviour {

	public Material[] TransparentMaterials;
	public Material[] CutoutMaterials;

	public string TransparentShader = "Transparent/Diffuse";
	public string CutoutShader = "Transparent/Cutout/Diffuse";

	private void OnLevelWasLoaded()
	{
		this.UpdatePostProcessingStates();
		
		PlatformSpec.CheckPlatformButtons();
	}
	
	void Awake () 
	{
		this.UpdatePostProcessingStates();
		
		this.ModifyMaterialShaders();

		PlatformSpec.CheckPlatformButtons();


		// set the app's target framerate
		Application.targetFrameRate = 60;
	}

	private void ModifyMaterialShaders()
	{
		if(!Global.IsMobileDevice())
		{
			return;
		}

		Shader transpShader = Shader.Find(this.TransparentShader);
		Shader cutoutShader = Shader.Find(this.CutoutShader);

		// Shader.Find returns null for a name it cannot find, so both shader names must be
		// available in the build.
		foreach(Material mat in this.TransparentMaterials)
		{
			mat.shader = transpShader;
		}

		foreach(Material mat in this.CutoutMaterials)
		{
			mat.shader = cutoutShader;
		}
	}

	/// <summary>
	/// Deaktivates all PostEffects components
	/// </summary>
	private void UpdatePostProcessingStates()
	{
		if(!Global.IsMobileDevice())
		{
			return;
		}
		
		List<PostEffectsBase> listPPEffects = new List<PostEffectsBase>();
		
		listPPEffects.AddRange( FindObjectsOfType(typeof(PostEffectsBase)) as PostEffectsBase[] );
		
		for(int i = 0; i < listPPEffects.Count; ++i)
		{
			listPPEffects[i].enabled = false;
		}
	}

	/// <summary>
	/// Removes UI elements that don't appear on a certain platform from the scene.
	/// </summary>
	public static void CheckPlatformButtons()
	{
		// Objects tagged iPhoneOnly are destroyed on every platform, while MobileOnly objects are
		// destroyed only when not running on a mobile device.
		GameObject[] iPhoneOnlyButtons = GameObject.FindGameObjectsWithTag("iPhoneOnly");
		
		Debug.Log("Found " + iPhoneOnlyButtons.Length + " objects tagged with iPhoneOnly");

		foreach(GameObject iPhoneOnlyButton in iPhoneOnlyButtons)
		{
			// Destroy takes effect at the end of the frame, so the objects still exist for the
			// rest of this one.
			Destroy(iPhoneOnlyButton); 
		}
		
		// wenn wir kein handy oder handheld geraet starten, also einen mobile game profil
		if(!Global.IsMobileDevice())
		{
			GameObject[] mobileOnlyButtons = GameObject.FindGameObjectsWithTag("MobileOnly");
			Debug.Log("Found " + mobileOnlyButtons.Length + " objects tagged with MobileOnly");
			
			foreach(GameObject mobileOnlyButton in mobileOnlyButtons)
			{
				Destroy(mobileOnlyButton);
			}
		}
	}
}
