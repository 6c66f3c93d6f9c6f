// Plain stand-in of the analytics service's binding (outside code): it only logs the calls.
using UnityEngine;

public static class FlurryBinding
{
	public static void startSession(string apiKey)
	{
		Debug.Log("FlurryBinding.startSession(" + apiKey + ")");
	}

	public static void setSessionReportsOnCloseEnabled(bool enabled)
	{
		Debug.Log("FlurryBinding.setSessionReportsOnCloseEnabled(" + enabled + ")");
	}

	public static void setSessionReportsOnPauseEnabled(bool enabled)
	{
		Debug.Log("FlurryBinding.setSessionReportsOnPauseEnabled(" + enabled + ")");
	}
}
