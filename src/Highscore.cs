using System;
using System.Collections.Generic;

/// <summary>
/// The scores of the running scenario: one set of level scores per level played, in points, and
/// the two scenario bonuses. Level and scenario numbers count from 1.
/// </summary>
[Serializable]
public class Highscore
{
	/// <summary>
	/// The lines of a level score. All are points that add up, except bags, which is a factor on
	/// the level total.
	/// </summary>
	public enum ScoreKind { coins, souvenirs, time, timeInAir, jumpHeight, bags, stunts }
	
	/// <summary>
	/// The kinds collected while a level runs (see HighscoreHandler.AddScore), numbered as their
	/// lines.
	/// </summary>
	public enum AddScoreKind { coins = ScoreKind.coins, souvenirs = ScoreKind.souvenirs, stunts = ScoreKind.stunts }
	
	public enum ScenarioScoreKind { allBags, allSouvenirs }
	
	[Serializable]
	public class Points
	{
		public float coin = 10.0f;
		public float souvenir = 500.0f;
		public float secondOfFuelLeft = 10.0f;
		public float secondInAir = 100.0f;
		public float meterOfJumpHeight = 10.0f;
		/// <summary>
		/// The bags factor is the number of bags left times this. A factor of 1 or less leaves the
		/// level total as it is.
		/// </summary>
		public float factorPerBag = 1.0f;
		public float allBagsBonus = 1000.0f;
		public float allSouvenirsBonus = 1000.0f;
	}
	
	private class Levelscore
	{
		public float[] scores = new float[Enum.GetValues(typeof(ScoreKind)).Length];
		public bool hasAllBags = false;
	}
	
	public Points points = new Points();
	
	private int scenarioNumber = 1;
	private List<Levelscore> levelscores = new List<Levelscore>() { new Levelscore() };
	private float[] scenarioBonusscores = new float[Enum.GetValues(typeof(ScenarioScoreKind)).Length];
	
	public int GetLevelNumber()
	{
		return levelscores.Count;
	}
	
	public int GetScenarioNumber()
	{
		return scenarioNumber;
	}
	
	/// <summary>
	/// A line of the current level; for bags the factor.
	/// </summary>
	public float GetLevelscore(ScoreKind kind)
	{
		return GetCurrentLevel().scores[(int)kind];
	}
	
	public float GetTotalLevelscore()
	{
		return GetTotalLevelscore(levelscores.Count - 1);
	}
	
	/// <summary>
	/// The sum of the level's lines, times the bags factor when it is above 1. Levels not played
	/// (yet) give 0. levelIndex counts from 0.
	/// </summary>
	public float GetTotalLevelscore(int levelIndex)
	{
		if(levelIndex < 0 || levelIndex >= levelscores.Count)
		{
			return 0.0f;
		}
		
		float[] scores = levelscores[levelIndex].scores;
		float total = 0.0f;
		
		for(int i=0; i<scores.Length; i++)
		{
			if(i != (int)ScoreKind.bags)
			{
				total += scores[i];
			}
		}
		
		if(scores[(int)ScoreKind.bags] > 1.0f)
		{
			total *= scores[(int)ScoreKind.bags];
		}
		
		return total;
	}
	
	public float GetScenarioBonusscore(ScenarioScoreKind kind)
	{
		return scenarioBonusscores[(int)kind];
	}
	
	/// <summary>
	/// All level totals of the scenario plus the bonuses.
	/// </summary>
	public float GetTotalScenarioscore()
	{
		float total = 0.0f;
		
		for(int i=0; i<levelscores.Count; i++)
		{
			total += GetTotalLevelscore(i);
		}
		
		for(int i=0; i<scenarioBonusscores.Length; i++)
		{
			total += scenarioBonusscores[i];
		}
		
		return total;
	}
	
	/// <summary>
	/// Forgets every level and bonus and starts again at level 1 of the given scenario.
	/// </summary>
	public void StartScenario(int scenarioNumber)
	{
		this.scenarioNumber = scenarioNumber;
		levelscores.Clear();
		levelscores.Add(new Levelscore());
		
		for(int i=0; i<scenarioBonusscores.Length; i++)
		{
			scenarioBonusscores[i] = 0.0f;
		}
	}
	
	public void StartNextLevel()
	{
		levelscores.Add(new Levelscore());
	}
	
	/// <summary>
	/// The points for collected pieces: coins and souvenirs are counted in pieces, stunts are
	/// points already.
	/// </summary>
	public float GetPoints(AddScoreKind kind, float amount)
	{
		switch(kind)
		{
			case AddScoreKind.coins:
				return amount * points.coin;
			case AddScoreKind.souvenirs:
				return amount * points.souvenir;
			default:
				return amount;
		}
	}
	
	/// <summary>
	/// Adds points to the current level's line of that kind.
	/// </summary>
	public void AddLevelscore(AddScoreKind kind, float score)
	{
		GetCurrentLevel().scores[(int)kind] += score;
	}
	
	/// <summary>
	/// Sets the lines measured at the end of a level: fuel seconds left, longest time in air,
	/// highest jump and the bags left out of the bags carried.
	/// </summary>
	public void SetMeasuredLevelscores(float fuelSecondsLeft, float maxTimeInAir, float maxJumpHeight, int bagsLeft, int bagsCarried)
	{
		Levelscore level = GetCurrentLevel();
		
		level.scores[(int)ScoreKind.time] = fuelSecondsLeft * points.secondOfFuelLeft;
		level.scores[(int)ScoreKind.timeInAir] = maxTimeInAir * points.secondInAir;
		level.scores[(int)ScoreKind.jumpHeight] = maxJumpHeight * points.meterOfJumpHeight;
		level.scores[(int)ScoreKind.bags] = bagsLeft * points.factorPerBag;
		level.hasAllBags = bagsCarried > 0 && bagsLeft >= bagsCarried;
	}
	
	/// <summary>
	/// A bonus is earned when each of the first numberOfLevels levels kept all bags, or holds a
	/// souvenir; a level not played counts as missed. numberOfLevels 0 or below means the levels
	/// played.
	/// </summary>
	public void UpdateScenarioBonusscores(int numberOfLevels)
	{
		int levelCount = numberOfLevels > 0 ? numberOfLevels : levelscores.Count;
		bool allBags = true;
		bool allSouvenirs = true;
		
		for(int i=0; i<levelCount; i++)
		{
			if(i >= levelscores.Count)
			{
				allBags = false;
				allSouvenirs = false;
				break;
			}
			
			allBags = allBags && levelscores[i].hasAllBags;
			allSouvenirs = allSouvenirs && levelscores[i].scores[(int)ScoreKind.souvenirs] > 0.0f;
		}
		
		scenarioBonusscores[(int)ScenarioScoreKind.allBags] = allBags ? points.allBagsBonus : 0.0f;
		scenarioBonusscores[(int)ScenarioScoreKind.allSouvenirs] = allSouvenirs ? points.allSouvenirsBonus : 0.0f;
	}
	
	/// <summary>
	/// True when the level (counted from 0) of this scenario collected its souvenir.
	/// </summary>
	public bool HasSouvenir(int levelIndex)
	{
		return levelIndex < levelscores.Count && levelscores[levelIndex].scores[(int)ScoreKind.souvenirs] > 0.0f;
	}
	
	private Levelscore GetCurrentLevel()
	{
		return levelscores[levelscores.Count - 1];
	}
}
