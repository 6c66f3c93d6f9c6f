using UnityEngine;

// keeps the objects and animation names for the story high score animation: panel, score, new record and options to proceed.
public class StoryscoreAssigner : MonoBehaviour
{
	public UILabel      scoreLabel          = null;
	
	/// <summary>
	/// Groups the objects with matching clip names in aniNames, one entry per display item.
	/// </summary>
	public  DisplayItems  displayItems      = new DisplayItems();
	public  AnimationNames aniNames         = new AnimationNames();
		
	// little class structure, keeps all displayItems in one place.
	[System.Serializable]
	public class DisplayItems
	{
		public GameObject     panel; 
		
		public GameObject     congratulations;
		public GameObject     additionalText;
		public GameObject     scoreMain;
		public GameObject     newRecord;
		public GameObject     backToMainMenuButton;
	}
	
	// little class structure, keeps all animation names in one place.
	[System.Serializable]
	public class AnimationNames
	{
		public string     panelFadeIn;
		
		public string     congratulationsFadeIn;
		public string     additionalTextFadeIn;
		public string     scoreMainFadeIn;
		public string     newRecordFadeIn;
		public string     backToMainMenuButtonFadeIn;
	}
}
