using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's leaderboard access, living in the persistent root: signs in on Start, sends the story
/// total and keeps the last loaded leaderboard for the leaderboard menu.
/// </summary>
public class GameCenterStart : MonoBehaviour
{
	public class ScoreItem
	{
		public string userName;
		public string scoreText;
	}
	
	public string leaderboardId = "storyTotalscore";
	/// <summary>
	/// Only used to format the scores as everywhere else in the game.
	/// </summary>
	public StoryState storyState;
	
	private static GameCenterStart instance;
	
	private ScoreItem[] scores;
	
	public static GameCenterStart Instance
	{
		get
		{
			return instance;
		}
	}
	
	void Awake()
	{
		// The first one stays the instance; a copy brought by a reloaded scene does not replace it.
		if(instance == null)
		{
			instance = this;
		}
	}
	
	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}
	
	void Start()
	{
		GameCenterService.Authenticate(OnAuthenticated);
	}
	
	/// <summary>
	/// The leaderboard, best first; null until it is loaded.
	/// </summary>
	public ScoreItem[] GetScores()
	{
		return scores;
	}
	
	/// <summary>
	/// Sends the story total of the local player and reloads the leaderboard. Nothing is sent before
	/// the sign-in.
	/// </summary>
	public void ReportScore(long score)
	{
		if(!GameCenterService.IsAuthenticated)
		{
			return;
		}
		
		GameCenterService.ReportScore(score, leaderboardId);
		LoadScores();
	}
	
	private void OnAuthenticated(bool success)
	{
		if(success)
		{
			LoadScores();
		}
	}
	
	private void LoadScores()
	{
		GameCenterService.LoadScores(leaderboardId, OnScoresLoaded);
	}
	
	private void OnScoresLoaded(IList<GameCenterService.Score> loadedScores)
	{
		ScoreItem[] newScores = new ScoreItem[loadedScores.Count];
		
		for(int i=0; i<newScores.Length; i++)
		{
			newScores[i] = new ScoreItem();
			newScores[i].userName = loadedScores[i].userName;
			newScores[i].scoreText = storyState.GetScoreAsDisplayed((int)loadedScores[i].value);
		}
		
		scores = newScores;
	}
}
