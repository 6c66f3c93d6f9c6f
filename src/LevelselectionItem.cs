/*
 * Copies one scenario's saved state from StoryState onto its lock button, three souvenir slots and
 * score label. When no StoryState is found, it only logs a warning.
 */
using UnityEngine;

public class LevelselectionItem : MonoBehaviour
{
	public LevelselectionSouvenir[] souvenirs;
	public UILabel scoreLabel;
	public LevelselectionButton button;
	
	public int scenarioNumber = 1;
	
	public void UpdateItemState()
	{
		StoryState storystate = FindObjectOfType(typeof(StoryState)) as StoryState;
		// scenarioNumber is one-based, so scenarioNumber 1 reads scenarioStates[0].
		int index = scenarioNumber - 1;
		
		if(storystate == null)
		{
			Debug.LogWarning("LevelselectionSouvenirs.UpdateSouvenirStates(): No StoryStateHandler found.");
			return;
		}
		
		if(button != null)
		{
			button.SetUnlockState(storystate.scenarioStates[index].unlocked);
		}	
		
		// Only the first three souvenir slots are read, and each slot is paired with the
		// hasSouvenir entry at the same index.
		for(int i = 0; i < 3; i++)
		{
			if(souvenirs[i] == null)
				continue;
			
			LevelselectionSouvenir souvenir = souvenirs[i].GetComponent<LevelselectionSouvenir>();
			bool state = storystate.scenarioStates[index].hasSouvenir[i];
			
			if(souvenir != null)
			{
				souvenir.SetCollectedState(state);
			}
		}
		
		if(scoreLabel != null)
		{
			int score = storystate.scenarioStates[index].score;
			
			// A locked scenario shows an empty label instead of its score.
			if(storystate.scenarioStates[index].unlocked)
			{
				scoreLabel.text = storystate.GetScoreAsDisplayed(score);
			}
			else
			{
				scoreLabel.text = string.Empty;
			}
		}			
	}
}
