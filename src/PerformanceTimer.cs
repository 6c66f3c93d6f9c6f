using UnityEngine;

/// <summary>
/// Seconds of real time since the last Restart; it keeps running while Time.timeScale is 0.
/// </summary>
public class PerformanceTimer
{
	private float startTime;
	
	public void Restart()
	{
		startTime = Time.realtimeSinceStartup;
	}
	
	public float GetTotalTime()
	{
		return Time.realtimeSinceStartup - startTime;
	}
}
