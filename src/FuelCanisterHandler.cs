using UnityEngine;

/// <summary>
/// Collects the fuel cans of the current level: a can touched by the character disappears, plays
/// its sound, refills the fuel and counts toward the collectEnergy achievement.
/// </summary>
public class FuelCanisterHandler : MonoBehaviour
{
	public FuelIndicator fuelIndicator;
	
	/// <summary>
	/// Part of the full tank one can adds, e.g. 0.25 on a 120 s tank gives 30 s.
	/// </summary>
	public float fillPercent = 0.25f;
	
	/// <summary>
	/// Finds the cans EndlessModeTerrainBuilder put under "Kanister (Main)".
	/// </summary>
	public void PrepareCanisterForNewLevel()
	{
		GameObject canisterRoot = GameObject.Find("Kanister (Main)");
		
		foreach(GameObject canister in Global.GetChilds(canisterRoot))
		{
			PickUpTrigger.AddTo(canister, gameObject, "OnCanisterTouched");
		}
	}
	
	void OnCanisterTouched(GameObject canister)
	{
		canister.SetActiveRecursively(false);
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Canister);
		
		fuelIndicator.FillIndicator(fillPercent);
		
		AchievmentHandler achievmentHandler = FindObjectOfType(typeof(AchievmentHandler)) as AchievmentHandler;
		if(achievmentHandler != null)
		{
			achievmentHandler.IncreaseCollectAchievment(AchievmentList.Kind.collectEnergy, 1);
		}
	}
}
