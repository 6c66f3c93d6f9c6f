using UnityEngine;

public class LevelselectionButton : MonoBehaviour
{
	public GameObject unlockedObject;
	public GameObject lockedObject;
	
	private bool isUnlocked;
	
	/// <summary>
	/// Both branches show the unlocked object, so the flag is stored but does not change what is
	/// displayed.
	/// </summary>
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
			unlockedObject.SetActiveRecursively(true);
			lockedObject.SetActiveRecursively(false);
		}
	}
}
