using UnityEngine;

/// <summary>
/// Collects the coins of the current level: a coin touched by the character disappears, plays its
/// sound, scores and is reported to the character.
/// </summary>
public class CoinHandler : MonoBehaviour
{
	public CharacterController characterController;
	
	/// <summary>
	/// Finds the coins EndlessModeTerrainBuilder put under "Coins (Main)", one group object per row
	/// of coins, and makes them collectable. Runs after the level objects were built.
	/// </summary>
	public void PrepareCoinsForNewLevel()
	{
		GameObject coinsRoot = GameObject.Find("Coins (Main)");
		
		foreach(GameObject coinGroup in Global.GetChilds(coinsRoot))
		{
			foreach(GameObject coin in Global.GetChilds(coinGroup))
			{
				PickUpTrigger.AddTo(coin, gameObject, "OnCoinTouched");
			}
		}
	}
	
	void OnCoinTouched(GameObject coin)
	{
		coin.SetActiveRecursively(false);
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Coin);
		
		HighscoreHandler highscoreHandler = FindObjectOfType(typeof(HighscoreHandler)) as HighscoreHandler;
		if(highscoreHandler != null)
		{
			highscoreHandler.AddScore(Highscore.AddScoreKind.coins, 1.0f);
		}
		
		characterController.ReportCoin();
	}
}
