/*
 * Records achievements as earned in the shared state and asks the scene's displayer to show each
 * one, only on the call that first completes that kind.
 */
using UnityEngine;

public class AchievmentHandler: MonoBehaviour
{
	public AchievmentState achievmentState = null;
	public AchievmentList achievmentList = null;
	AchievmentDisplayer displayer = null;
	
	public void OnNewScenario()
	{
		SearchDisplayer();
	}
	
	public void MarkAchievmentAsDeserved(AchievmentList.Kind kind)
	{
		// Kinds already earned return early, so repeated triggers never queue a second popup.
		if (achievmentState.GetItemStateByKind(kind).done)
		{
			return;	
		}
		achievmentState.SetItemState(kind, true);
		
		if (null == displayer)
		{
			SearchDisplayer();
		}
		if (displayer != null)
		{
			displayer.DisplayAchievment(kind);
		}	
	}
	
	public void IncreaseCollectAchievment(AchievmentList.Kind kind, int relCount)
	{
		AchievmentState.Item achievmentItem = achievmentState.GetItemStateByKind(kind);
		
		if (achievmentItem.done)
		{
			return;	
		}
		
		// The bool returned here decides whether a popup is queued for this call.
		bool done = achievmentState.SetItemState(kind, relCount);
		
		// This path only uses a displayer that has already been found; it does not search for one.
		if (displayer != null && done)
		{
			displayer.DisplayAchievment(kind);
		}
	}
	
	void SearchDisplayer()
	{
		if (displayer == null)
		{
			displayer = FindObjectOfType(typeof(AchievmentDisplayer)) as AchievmentDisplayer;
		}
	}
}
