using System;
using UnityEngine;

/// <summary>
/// Scores a story, beside StoryHandler in the persistent root. Scores collected during a level stay
/// pending until the level score moves them into the highscore; the scenario result goes to
/// StoryState and the leaderboard. It also shows the running score in the level's HUD.
/// </summary>
public class HighscoreHandler : MonoBehaviour
{
	public Highscore highscore = new Highscore();
	
	/// <summary>
	/// Points by Highscore.ScoreKind; only the AddScoreKind slots are used.
	/// </summary>
	private float[] pendingScores = new float[Enum.GetValues(typeof(Highscore.ScoreKind)).Length];
	
	private GUIText scoreText = null;
	private bool isScoreShown = false;
	
	void Update()
	{
		if(isScoreShown && scoreText != null)
		{
			scoreText.text = string.Empty + Mathf.RoundToInt(GetRunningScore());
		}
	}
	
	/// <summary>
	/// Coins and souvenirs are given in pieces, stunts in points; kept as points until the level
	/// score takes them.
	/// </summary>
	public void AddScore(Highscore.AddScoreKind kind, float amount)
	{
		pendingScores[(int)kind] += highscore.GetPoints(kind, amount);
	}
	
	public void AddAllPendingScoresToHighscore()
	{
		foreach(Highscore.AddScoreKind kind in Enum.GetValues(typeof(Highscore.AddScoreKind)))
		{
			highscore.AddLevelscore(kind, pendingScores[(int)kind]);
			pendingScores[(int)kind] = 0.0f;
		}
	}
	
	/// <summary>
	/// Takes the lines that are measured rather than collected from the level just finished.
	/// </summary>
	public void UpdateNonAddAbleLevelscores()
	{
		FuelIndicator fuelIndicator = FindObjectOfType(typeof(FuelIndicator)) as FuelIndicator;
		CharacterController characterController = FindObjectOfType(typeof(CharacterController)) as CharacterController;
		
		float fuelSecondsLeft = fuelIndicator.GetCurrentPercent() * fuelIndicator.totalTime;
		
		highscore.SetMeasuredLevelscores(fuelSecondsLeft, characterController.MaxTimeInAir, characterController.MaxJumpHeight,
		                                 characterController.CurrentLifeCount, characterController.bagLifes.bags.Length);
	}
	
	/// <summary>
	/// Looks up the score text of the level's HUD (GUIComponents.scoreText) and hides it until FadeIn.
	/// </summary>
	public void SearchHighscoreDisplayer()
	{
		GUIComponents guiComponents = FindObjectOfType(typeof(GUIComponents)) as GUIComponents;
		scoreText = guiComponents != null ? guiComponents.scoreText : null;
		
		FadeOut();
	}
	
	public void FadeIn()
	{
		isScoreShown = true;
		ShowScoreText(true);
	}
	
	public void FadeOut()
	{
		isScoreShown = false;
		ShowScoreText(false);
	}
	
	/// <summary>
	/// Called once per story start with StoryHandler's scenario index (0 to 3, 5 for endless).
	/// </summary>
	public void StartANewStory(int scenarioIndex)
	{
		StoryHandler storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
		if(storyHandler != null)
		{
			storyHandler.HasDoneANewScenarioRecord = false;
		}
		
		StartScenario(scenarioIndex + 1);
	}
	
	/// <summary>
	/// Scores still pending (endless mode has no level score to move them) go to the level just
	/// finished before the next one starts.
	/// </summary>
	public void GoToNextLevel()
	{
		AddAllPendingScoresToHighscore();
		highscore.StartNextLevel();
	}
	
	public void GoToNextScenario()
	{
		StartScenario(highscore.GetScenarioNumber() + 1);
	}
	
	public void RetryScenario()
	{
		StartScenario(highscore.GetScenarioNumber());
	}
	
	/// <summary>
	/// numberOfLevels: the levels that must each have kept all bags or collected the souvenir;
	/// -1 means the levels played.
	/// </summary>
	public void UpdateScenarioBonusscores(int numberOfLevels)
	{
		highscore.UpdateScenarioBonusscores(numberOfLevels);
	}
	
	/// <summary>
	/// Stores the scenario's score when it beats the stored one, and the souvenirs collected in
	/// this run; then reports the story total to the leaderboard.
	/// </summary>
	public void HandleDoneScenarioscore(int scenarioIndex)
	{
		StoryHandler storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
		StoryState.ScenarioState scenarioState = storyHandler.storyState.scenarioStates[scenarioIndex];
		
		int newScore = Mathf.RoundToInt(highscore.GetTotalScenarioscore());
		if(newScore > scenarioState.score)
		{
			scenarioState.score = newScore;
			storyHandler.HasDoneANewScenarioRecord = true;
		}
		
		for(int i=0; i<scenarioState.hasSouvenir.Length; i++)
		{
			if(highscore.HasSouvenir(i))
			{
				scenarioState.hasSouvenir[i] = true;
			}
		}
		
		if(GameCenterStart.Instance != null)
		{
			GameCenterStart.Instance.ReportScore(storyHandler.storyState.GetTotalscore());
		}
	}
	
	private void StartScenario(int scenarioNumber)
	{
		for(int i=0; i<pendingScores.Length; i++)
		{
			pendingScores[i] = 0.0f;
		}
		
		highscore.StartScenario(scenarioNumber);
	}
	
	/// <summary>
	/// The scenario so far: the levels played plus what the current level has collected.
	/// </summary>
	private float GetRunningScore()
	{
		float score = highscore.GetTotalScenarioscore();
		
		for(int i=0; i<pendingScores.Length; i++)
		{
			score += pendingScores[i];
		}
		
		return score;
	}
	
	private void ShowScoreText(bool show)
	{
		if(scoreText != null)
		{
			scoreText.enabled = show;
		}
	}
}
