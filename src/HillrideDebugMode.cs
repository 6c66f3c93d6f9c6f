using UnityEngine;


// This class is for setting up debug values anywhere in the code
public class HillrideDebugMode 
{
	/// <summary>
	/// Checked by the debug overlay and the resolution readout.
	/// </summary>
	public static bool isDebug;
    
	public static bool showFps = true;
}
