/*
 * Fills a UIGrid with one row per score fetched from GameCenterStart while the leaderboard is
 * open. OnOpenLeaderboard fetches and builds at once, and Update keeps refetching and rebuilding
 * until a build finishes. OnCloseLeaderboard clears both flags and the list, so the next open
 * starts over.
 */
using UnityEngine;

public class LeaderboardMenu : MonoBehaviour
{
	public UIGrid uiGrid;
	public GameObject itemPrefab;
	
	private GameCenterStart.ScoreItem[] scoreList;
	/// <summary>
	/// Set only when BuildItems gets past the null-list check; Update stops retrying once it is
	/// true.
	/// </summary>
	private bool itemsBuilt;
	private bool isActive;
	
	public void OnOpenLeaderboard()
	{
		isActive = true;
		scoreList = GameCenterStart.Instance.GetScores();
		BuildItems();
	}
	
	public void OnCloseLeaderboard()
	{
		itemsBuilt = false;
		isActive = false;
		scoreList = null;
	}
	
	/// <summary>
	/// Retries the build every frame while the leaderboard is open until a build completes; none
	/// completes while the score list is null.
	/// </summary>
	public void Update ()
	{
		if(isActive && !itemsBuilt)
		{
			scoreList = GameCenterStart.Instance.GetScores();
			BuildItems();
		}
	}
	
	private void BuildItems()
	{
		// Deleting old list
		int numOldLines = uiGrid.transform.GetChildCount();
		
		for(int i = numOldLines - 1; i >= 0; i--)
		{
			Destroy(uiGrid.transform.GetChild(i).gameObject);
		}
		
		if(scoreList == null)
			return;
		
		if(uiGrid != null && itemPrefab != null)
		{
			int numItems = scoreList.Length;
			
			for(int i = 0; i < numItems; i++)
			{							
				// Instatiate item
				string systemLogName = "LeaderboardItem #" + (i+1).ToString("00");
				GameObject itemObj = Global.InstantiateObject(itemPrefab, uiGrid.gameObject, systemLogName, this.name);		
				LadderboardItem item = itemObj.GetComponent<LadderboardItem>();	
				UILabel nameLabel = item.playerName;
				UILabel scoreLabel = item.score;
				nameLabel.text = scoreList[i].userName;
				scoreLabel.text = scoreList[i].scoreText;
			}
			
			uiGrid.repositionNow = true;
		}
		
		itemsBuilt = true;
	}
	
	public void OnGameCenter()
	{
	}
	
}
