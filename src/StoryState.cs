/*
 * Holds progress for four scenarios, each with an unlock flag, three souvenir flags and a score,
 * and sums their scores. Constructing or resetting replaces every scenario with a fresh state and
 * unlocks only the first.
 */
using System;
using UnityEngine;

public class StoryState : MonoBehaviour
{
	public ScenarioState[] scenarioStates = new ScenarioState[4];
	
	
	public StoryState()
	{
		ResetVariables();
	}
	
	public int GetTotalscore()
	{
		int totalScore = 0;
		
		for(int i=0; i<scenarioStates.Length; i++)
		{
			totalScore += scenarioStates[i].score;
		}
		
		return totalScore;
	}
	
	public void ResetStates()
	{
		ResetVariables();
	}
	
	public string GetScoreAsDisplayed(int score)
	{
		string result = string.Empty;
		
		if(score >= 10)
		{
			// Scores of 10 and above get group separators from the current culture, so 12345
			// becomes 12,345 under English formatting.
			result = string.Format("{0:0,0}", score);
		}
		else
		{
			result = string.Empty + score;
		}
		
		return result;
	}
	
	private void ResetVariables()
	{
		for(int i=0; i<4; i++)
		{
			scenarioStates[i] = new ScenarioState();
		}
		
		scenarioStates[0].unlocked = true;
	}
	
	[Serializable]
	public class ScenarioState
	{
		public bool unlocked = false;
		public bool[] hasSouvenir = new bool[3] { false, false, false };
		public int score = 0;
	}
}
