// Rules of the scores (Highscore, HighscoreHandler) and of the story progress (StoryState).
using UnityEngine;
using Xunit;
using static Game;

public class HighscoreRules
{
	/// <summary>
	/// Builds a one-level score: five coins become points through GetPoints, then fuel 2, air 1.5
	/// and height 4 are set with the given bag counts.
	/// </summary>
	static Highscore LevelWith(float coins, int bagsLeft, int bagsCarried)
	{
		Highscore score = new Highscore();
		score.AddLevelscore(Highscore.AddScoreKind.coins, score.GetPoints(Highscore.AddScoreKind.coins, coins));
		score.SetMeasuredLevelscores(2.0f, 1.5f, 4.0f, bagsLeft, bagsCarried);
		return score;
	}

	/// <summary>
	/// With 3 of 3 bags kept the 260 points are tripled to 780, while 1 of 3 leaves 260 unchanged.
	/// </summary>
	[Theory]
	[InlineData(3, 3, 3 * 260.0f)]
	[InlineData(1, 3, 260.0f)]
	public void BagsFactorMultipliesTheLevelTotalOnlyAboveOne(int bagsLeft, int bagsCarried, float total)
	{
		// coins 5 * 10 + fuel 2 s * 10 + air 1.5 s * 100 + height 4 m * 10 = 260
		Highscore score = LevelWith(5, bagsLeft, bagsCarried);
		// The bags entry holds the raw count of bags left, not a points value.
		Assert.Equal(bagsLeft, score.GetLevelscore(Highscore.ScoreKind.bags));
		Assert.Equal(total, score.GetTotalLevelscore(), 3);
	}

	[Fact]
	public void BonusesNeedEveryLevelToKeepAllBagsOrHoldItsSouvenir()
	{
		// First level: 1 coin gives 10 points, the measured values give 20, 150 and 40, and one
		// souvenir adds 500.
		Highscore score = LevelWith(1, 3, 3);
		score.AddLevelscore(Highscore.AddScoreKind.souvenirs, score.GetPoints(Highscore.AddScoreKind.souvenirs, 1));
		score.StartNextLevel();
		// The second level measures nothing but still keeps 3 of 3 bags, so it counts towards the
		// all-bags bonus.
		score.SetMeasuredLevelscores(0, 0, 0, 3, 3);
		// With -1 both played levels are checked. Both kept every bag, so allBags pays 1000, but
		// level two holds no souvenir, so allSouvenirs pays 0.
		score.UpdateScenarioBonusscores(-1);
		Assert.Equal(1000.0f, score.GetScenarioBonusscore(Highscore.ScenarioScoreKind.allBags));
		Assert.Equal(0.0f, score.GetScenarioBonusscore(Highscore.ScenarioScoreKind.allSouvenirs));
		// Level one is 720 tripled by its bags, giving 2160, plus 0 for level two and the 1000
		// bonus: 3160.
		Assert.Equal(3 * (10 + 20 + 150 + 40 + 500.0f) + 1000.0f, score.GetTotalScenarioscore(), 3);
		Assert.True(score.HasSouvenir(0));
		Assert.False(score.HasSouvenir(1));

		// three levels asked for, two played: a missing level earns nothing
		score.UpdateScenarioBonusscores(3);
		Assert.Equal(0.0f, score.GetScenarioBonusscore(Highscore.ScenarioScoreKind.allBags));
		// Reading a level that was never played gives 0 rather than failing.
		Assert.Equal(0.0f, score.GetTotalLevelscore(2));
	}

	[Fact]
	public void PendingScoresReachTheLevelOnlyThroughTheLevelscoreOrTheNextLevel()
	{
		using Game g = new Game();
		HighscoreHandler handler = Get<HighscoreHandler>();
		handler.StartANewStory(1);
		// AddScore only queues points on the handler, so the level total below still reads 0.
		handler.AddScore(Highscore.AddScoreKind.coins, 2);
		handler.AddScore(Highscore.AddScoreKind.stunts, 760);
		Assert.Equal(0.0f, handler.highscore.GetTotalLevelscore());
		// Going to the next level moves the queued points into level 0: 2 coins give 20, plus 760
		// for stunts, is 780. Level numbers count from 1.
		handler.GoToNextLevel();
		Assert.Equal(2, handler.highscore.GetLevelNumber());
		Assert.Equal(780.0f, handler.highscore.GetTotalLevelscore(0));

		handler.AddScore(Highscore.AddScoreKind.souvenirs, 1);
		// The retry stays in scenario 2, which StartANewStory(1) selected, and goes back to level
		// 1. The queued souvenir and the earlier 780 do not survive it, so the scenario total is
		// 0.
		handler.RetryScenario();
		Assert.Equal(2, handler.highscore.GetScenarioNumber());
		Assert.Equal(1, handler.highscore.GetLevelNumber());
		handler.AddAllPendingScoresToHighscore();
		Assert.Equal(0.0f, handler.highscore.GetTotalScenarioscore());

		handler.GoToNextScenario();
		Assert.Equal(3, handler.highscore.GetScenarioNumber());
	}

	[Fact]
	public void DoneScenarioKeepsTheBestScoreAndEverySouvenir()
	{
		using Game g = new Game();
		HighscoreHandler handler = Get<HighscoreHandler>();
		StoryHandler story = Get<StoryHandler>();
		// Stored progress before the run: a record of 2000 and the souvenir of the third level
		// already held.
		StoryState.ScenarioState state = Get<StoryState>().scenarioStates[0];
		state.score = 2000;
		state.hasSouvenir[2] = true;
		handler.StartANewStory(0);
		handler.AddScore(Highscore.AddScoreKind.souvenirs, 1);
		handler.AddAllPendingScoresToHighscore();
		// The run is worth only the 500 souvenir points, so the 2000 record and the record flag
		// stay as they are. The new souvenir is still merged in beside the stored one.
		handler.HandleDoneScenarioscore(0);
		Assert.Equal(2000, state.score);
		Assert.False(story.HasDoneANewScenarioRecord);
		Assert.Equal(new[] { true, false, true }, state.hasSouvenir);

		// 200 coins add 2000 points to the 500 already in, so 2500 beats 2000. The record is
		// replaced, flagged and sent to GameCenterStart as the grouped text "2,500".
		handler.AddScore(Highscore.AddScoreKind.coins, 200);
		handler.AddAllPendingScoresToHighscore();
		handler.HandleDoneScenarioscore(0);
		Assert.Equal(2500, state.score);
		Assert.True(story.HasDoneANewScenarioRecord);
		Assert.Equal("2,500", GameCenterStart.Instance.GetScores()[0].scoreText);
	}
}

public class StoryStateRules
{
	[Theory]
	[InlineData(7, "7")]
	[InlineData(1234567, "1,234,567")]
	public void ScoresOfTenAndMoreAreGrouped(int score, string shown)
	{
		// The invariant culture fixes the group separator to a comma whatever the machine's locale
		// is.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Assert.Equal(shown, new GameObject("s").AddComponent<StoryState>().GetScoreAsDisplayed(score));
	}

	[Fact]
	public void ResetLeavesOnlyTheFirstScenarioUnlocked()
	{
		// A fresh StoryState starts with scenario 0 unlocked and scenario 1 locked.
		StoryState state = new GameObject("s").AddComponent<StoryState>();
		Assert.True(state.scenarioStates[0].unlocked);
		Assert.False(state.scenarioStates[1].unlocked);
		state.scenarioStates[0].unlocked = false;
		state.scenarioStates[2].unlocked = true;
		state.scenarioStates[2].score = 50;
		state.scenarioStates[3].score = 25;
		// The total adds up every scenario's score whether it is unlocked or not: 50 + 25 = 75.
		Assert.Equal(75, state.GetTotalscore());
		// Resetting restores the initial unlock pattern, undoing both changes above, and zeroes
		// every score.
		state.ResetStates();
		Assert.True(state.scenarioStates[0].unlocked);
		Assert.False(state.scenarioStates[2].unlocked);
		Assert.Equal(0, state.GetTotalscore());
	}
}
