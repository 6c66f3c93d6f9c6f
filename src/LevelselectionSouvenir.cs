/*
 * Shows only one of two objects, the collected or the uncollected one, according to the flag
 * passed to SetCollectedState, and stores that flag.
 */
using UnityEngine;

public class LevelselectionSouvenir : MonoBehaviour
{
	public GameObject collectedObject;
	public GameObject uncollectedObject;
	
	private bool isCollected;
	
	public void SetCollectedState(bool isCollected)
	{
		this.isCollected = isCollected;
		
		if(this.isCollected)
		{
			collectedObject.SetActiveRecursively(true);
			uncollectedObject.SetActiveRecursively(false);
		}
		else
		{
			collectedObject.SetActiveRecursively(false);
			uncollectedObject.SetActiveRecursively(true);
		}
	}
}
