/*
 * Builds one grid row per entry of the scene's AchievmentList and styles each row from the
 * matching AchievmentState entry. CreateItems and UpdateItemStates both look up the two scene
 * objects first and return early when no AchievmentState is found. Rows are matched to list and
 * state entries by position, so both arrays must line up index for index. Rows are built once, by
 * whichever of Start and OnEnable runs first, and each enable refreshes their text, colours and
 * icons.
 */
using UnityEngine;

public class Achievmentmenu : MonoBehaviour 
{
	public UIGrid gridRoot;
	public GameObject itemPrefab;
	public Color unlockedItemColor = new Color();
	public Color lockedItemColor = new Color();
	public string lockedIconName;
	
	private GameObject[] items;
	private AchievmentState achievmentState;
	private AchievmentList achievmentList;
	/// <summary>
	/// Set by CreateItems so that Start and OnEnable do not build the rows twice.
	/// </summary>
	private bool itemsAreCreated = false;

	void Start()
	{
		if(!itemsAreCreated)
		{
			CreateItems();
			UpdateItemStates();
		}
	}
	
	void OnEnable()
	{
		if(!itemsAreCreated)
		{
			CreateItems();
		}
		
		UpdateItemStates();
	}
	
	public void CreateItems()
	{
		SearchHandler();
		
		if(achievmentState == null)
		{
			return;
		}
		
		if(items != null)
		{
			for(int i=0; i<items.Length; i++)
			{
				// Existing rows are destroyed before the array is replaced, so a second call
				// rebuilds the rows instead of adding more.
				DestroyImmediate(items[i]);
			}
		}
		
		items = new GameObject[achievmentList.achievments.Length];
		
		for(int i=0; i<achievmentList.achievments.Length; i++)
		{
			items[i] = Global.InstantiateObject(itemPrefab, gridRoot.gameObject, string.Empty + i + " - " + achievmentList.achievments[i].kind.ToString(), name);
		}
		
		itemsAreCreated = true;
		
		gridRoot.repositionNow = true;
	}
	
	public void UpdateItemStates()
	{
		SearchHandler();
		
		if(achievmentState == null)
		{
			return;
		}
		
		// Walks the created rows and reads the list and state entries at the same index.
		for(int i=0; i<items.Length; i++)
		{
			AchievmentList.Item listItem = achievmentList.achievments[i];
			bool achieved = achievmentState.achievments[i].done;
			
			AchievmentItem listLocaItem = items[i].GetComponent<AchievmentItem>();
			
			listLocaItem.title.text = LocaHandler.GetText(listItem.title);
			
			if(achieved)
			{
				listLocaItem.description.text = LocaHandler.GetText(listItem.unlockedDescription);
				listLocaItem.title.color = unlockedItemColor;
				listLocaItem.icon.spriteName = listItem.iconName;
				listLocaItem.description.color = unlockedItemColor;
			}
			else
			{
				listLocaItem.description.text = LocaHandler.GetText(listItem.lockedDescription);
				listLocaItem.title.color = lockedItemColor;
				listLocaItem.icon.spriteName = lockedIconName;
				listLocaItem.description.color = lockedItemColor;
			}
		}
	}
	
	public void OnGameCenter()
	{
	}
	
	private void SearchHandler()
	{
		if(achievmentState == null)
		{
			achievmentState = FindObjectOfType(typeof(AchievmentState)) as AchievmentState;
		}
		
		if(achievmentList == null)
		{
			achievmentList = FindObjectOfType(typeof(AchievmentList)) as AchievmentList;
		}
	}
}
