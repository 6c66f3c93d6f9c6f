using UnityEngine;

/// <summary>
/// Knows the traffic jams of the current level for CharacterController.
/// </summary>
public class TrafficJamHandler : MonoBehaviour
{
	/// <summary>
	/// Empty until the first search, because the character reads it from its first physics step.
	/// </summary>
	private TrafficJam[] trafficJams = new TrafficJam[0];
	
	public TrafficJam[] TrafficJams
	{
		get { return trafficJams; }
	}
	
	/// <summary>
	/// Takes the active jams in the scene, so it must run after the level objects were built.
	/// </summary>
	public void SearchTrafficJams()
	{
		trafficJams = FindObjectsOfType(typeof(TrafficJam)) as TrafficJam[];
	}
}
