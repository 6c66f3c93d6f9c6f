using UnityEngine;

/// <summary>
/// Collects the souvenir of the current level: it disappears, plays its sound, scores and is
/// marked in StoryState for this level; the last missing souvenir of a scenario earns that
/// scenario's achievement.
/// </summary>
public class SouvenirHandler : MonoBehaviour
{
	/// <summary>
	/// Finds the souvenir EndlessModeTerrainBuilder put under "Souvenir (Main)". Levels without one
	/// (endless mode) have no such object.
	/// </summary>
	public void PrepareSouvenirsForNewLevel()
	{
		GameObject souvenirRoot = GameObject.Find("Souvenir (Main)");
		if(souvenirRoot == null)
		{
			return;
		}
		
		foreach(GameObject souvenir in Global.GetChilds(souvenirRoot))
		{
			PickUpTrigger.AddTo(souvenir, gameObject, "OnSouvenirTouched");
		}
	}
	
	void OnSouvenirTouched(GameObject souvenir)
	{
		souvenir.SetActiveRecursively(false);
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Souvenir);
		
		// The scenario and level come from the highscore, so without a story nothing is stored.
		HighscoreHandler highscoreHandler = FindObjectOfType(typeof(HighscoreHandler)) as HighscoreHandler;
		if(highscoreHandler == null)
		{
			return;
		}
		
		highscoreHandler.AddScore(Highscore.AddScoreKind.souvenirs, 1.0f);
		MarkSouvenirAsCollected(highscoreHandler.highscore.GetScenarioNumber() - 1, highscoreHandler.highscore.GetLevelNumber() - 1);
	}
	
	private void MarkSouvenirAsCollected(int scenarioIndex, int levelIndex)
	{
		StoryState storyState = FindObjectOfType(typeof(StoryState)) as StoryState;
		if(storyState == null || scenarioIndex >= storyState.scenarioStates.Length)
		{
			return;
		}
		
		bool[] hasSouvenir = storyState.scenarioStates[scenarioIndex].hasSouvenir;
		if(levelIndex < hasSouvenir.Length)
		{
			hasSouvenir[levelIndex] = true;
		}
		
		foreach(bool collected in hasSouvenir)
		{
			if(!collected)
			{
				return;
			}
		}
		
		// The four collect-all achievements follow each other in scenario order.
		AchievmentHandler achievmentHandler = FindObjectOfType(typeof(AchievmentHandler)) as AchievmentHandler;
		if(achievmentHandler != null)
		{
			achievmentHandler.MarkAchievmentAsDeserved(AchievmentList.Kind.collectAllSouvenirsInScenario01 + scenarioIndex);
		}
	}
}
