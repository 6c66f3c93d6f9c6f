/*
 * Queues achievement popups and feeds them one at a time to a single display item.
 * DisplayAchievment looks up the kind in the achievement list found at Start, resolves its
 * localized title, appends it to pendingItems and plays the achievement sound. Update starts the
 * oldest pending item whenever the display item reports done, so popups appear in the order they
 * were requested.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AchievmentDisplayer : MonoBehaviour
{
	public AchievmentDisplayItem displayItem = null;
	AchievmentList achievmentList = null;
	
	public class Item
	{
		public string iconName = string.Empty;
		public string title = string.Empty;
	}
		
	private List<Item> pendingItems = new List<Item>();

	// Use this for initialization
	void Start ()
	{
		SearchAchievmentList ();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (pendingItems.Count <= 0)
		{
			return;
		}
		
		if (displayItem.CurrentSequence == AchievmentDisplayItem.Sequence.done)
		{
			StartNextAchievment();
		}
		
	}
	
	public void DisplayAchievment(AchievmentList.Kind kind)
	{
		// Requests are dropped with no sound before Start has found a list, or if the scene has
		// none.
		if (achievmentList == null)
		{
			return;
		}
		
		AchievmentList.Item item = achievmentList.GetItemByKind(kind);
		
		Item newItem = new Item();
		newItem.title = LocaHandler.GetText(item.title);
		newItem.iconName = item.iconName;
		
		pendingItems.Add(newItem);
		
		// The sound plays when the item is queued, not when its popup actually appears.
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Achievement);		
	}
	
	void StartNextAchievment()
	{
		if (pendingItems.Count <= 0)
		{
			return;
		}
		
		// Index 0 is always the oldest request, which keeps the queue first in, first out.
		displayItem.StartAnimation(pendingItems[0].iconName, pendingItems[0].title);
		
		pendingItems.RemoveAt(0);
	}
	
	void SearchAchievmentList ()
	{
		if (achievmentList == null)
		{
			achievmentList = FindObjectOfType(typeof(AchievmentList)) as AchievmentList;
		}
	}
}
