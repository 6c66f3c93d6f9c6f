using UnityEngine;

/// <summary>
/// Deactivates its object delay seconds (game time) after StartTimer, unless AbortTimer comes first.
/// </summary>
public class DisableWithTimer : MonoBehaviour
{
	public float delay = 2.0f;
	
	private bool isRunning;
	private Timer timer = new Timer();
	
	public void StartTimer()
	{
		isRunning = true;
		timer.Restart();
	}
	
	public void AbortTimer()
	{
		isRunning = false;
	}
	
	void Update()
	{
		if(isRunning && timer.GetTotalTime() >= delay)
		{
			isRunning = false;
			gameObject.SetActiveRecursively(false);
		}
	}
}
