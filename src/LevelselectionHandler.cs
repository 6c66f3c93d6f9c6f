/*
 * Refreshes every assigned level-selection item and skips null slots. It then writes the
 * StoryState total score, formatted by StoryState, into the total label when both exist.
 */
using UnityEngine;

public class LevelselectionHandler : MonoBehaviour
{
	public LevelselectionItem[] items;
	public UILabel totalscoreLabel;
	
	private void Start()
	{
		UpdateLevelselectionStates();
	}
	
	public void UpdateLevelselectionStates()
	{
		for(int i = 0; i < items.Length; i++)
		{
			if(items[i] != null)
				items[i].UpdateItemState();
		}
		
		StoryState storystate = FindObjectOfType(typeof(StoryState)) as StoryState;
		
		if(storystate != null && totalscoreLabel != null)
		{
			totalscoreLabel.text = storystate.GetScoreAsDisplayed(storystate.GetTotalscore());
		}		
	}
}
