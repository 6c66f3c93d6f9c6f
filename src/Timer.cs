using UnityEngine;

/// <summary>
/// Seconds of game time (Time.time) since the last Restart; before the first Restart, since the
/// game started.
/// </summary>
public class Timer
{
	private float startTime;
	
	public void Restart()
	{
		startTime = Time.time;
	}
	
	public float GetTotalTime()
	{
		return Time.time - startTime;
	}
}
