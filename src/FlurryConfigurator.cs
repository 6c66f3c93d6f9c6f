/*
 * On Start, opens a Flurry analytics session and enables session reports on close and pause.
 */
using UnityEngine;

public class FlurryConfigurator : MonoBehaviour 
{
	void Start () 
	{
		InitFlurry();
	}
	
	private void InitFlurry()
	{
		FlurryBinding.startSession("YOUR_FLURRY_API_KEY");
		FlurryBinding.setSessionReportsOnCloseEnabled(true);
		FlurryBinding.setSessionReportsOnPauseEnabled(true);
	}
}
