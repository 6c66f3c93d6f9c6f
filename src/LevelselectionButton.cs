/*
 * Shows only one of two objects, the unlocked or the locked one, according to the flag passed to
 * SetUnlockState, and stores that flag.
 */
using UnityEngine;

public class LevelselectionButton : MonoBehaviour
{
	public GameObject unlockedObject;
	public GameObject lockedObject;
	
	private bool isUnlocked;
	
	public void SetUnlockState(bool isUnlocked)
	{
		this.isUnlocked = isUnlocked;
		
		if(this.isUnlocked)
		{
			unlockedObject.SetActiveRecursively(true);
			lockedObject.SetActiveRecursively(false);
		}
		else
		{
			unlockedObject.SetActiveRecursively(false);
			lockedObject.SetActiveRecursively(true);
		}
	}
}
