/*
 * On mobile devices, Awake halves the screen resolution for iPhone and iPad models below a model
 * number threshold. Each frame, when debug mode is on, the current resolution is written to a
 * ScenarioDebugLabel.
 */
using UnityEngine;

public class PlattformResolution : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		this.ChangeResolution();
	}
	
	// Update is called once per frame
	void Update () {
		this.DisplayDebug();
	}
	
	private void ChangeResolution()
	{
		if(!Global.IsMobileDevice())
		{
			return;
		}
		
		bool changeResolution = false;
		Resolution res = Screen.currentResolution;
		
		string deviceName = SystemInfo.deviceModel;
		
		Debug.Log("*** DeviceName: " + deviceName + " Resolution: " + res.width + "x" + res.height);
		
		if(deviceName.StartsWith("iPhone"))
		{	
			char[] modelCharId = deviceName.Substring(6, 3).ToCharArray(); 
			// The model number comes from the three characters after the prefix, skipping the
			// middle one and subtracting 48 ('0') from each digit: "iPhone5,2" gives (53-48)*10 +
			// (50-48) = 52.
			int modelId = ((int)modelCharId[0] - 48) * 10 + ((int)modelCharId[2] - 48);
			Debug.Log("modelId: " + modelId);
			
			if(res.height > 480 && modelId < 51)
			{
				changeResolution = true;
			}
		}
		else if(deviceName.StartsWith("iPad"))
		{	
			char[] modelCharId = deviceName.Substring(4, 3).ToCharArray(); 
			int modelId = ((int)modelCharId[0] - 48) * 10 + ((int)modelCharId[2] - 48);
			Debug.Log("modelId: " + modelId);
			
			if(res.height > 768 && modelId < 34)
			{
				changeResolution = true;
			}
		}
		else
		{
			return;
		}

		if(changeResolution == true)
		{
		Debug.Log("*** Halfing screen resolution");
		
		// Integer division halves each side, e.g. 1536 x 2048 becomes 768 x 1024, kept fullscreen.
		Screen.SetResolution(res.width / 2, res.height / 2, true);
		}
	}
	
	void DisplayDebug()
	{
		// The label is looked up by a scene search on every frame.
		ScenarioDebugLabel debugLabel = FindObjectOfType(typeof(ScenarioDebugLabel)) as ScenarioDebugLabel;

		if(debugLabel == null || HillrideDebugMode.isDebug == false)
		{
			return;
		}
		
		int width = Screen.currentResolution.width;
		int height = Screen.currentResolution.height;
		int refreshRate = Screen.currentResolution.refreshRate;
		
		string text = string.Empty;
		text += width + " x " + height + ", " + refreshRate + "\n\n";
		debugLabel.SetText("Resolution", text);
	}
}
