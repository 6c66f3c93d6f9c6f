/*
 * Holds inspector-assigned references for a score panel: the panel and its animation, title and
 * total labels, seven score item objects, and animation clip names. No behavior is defined here.
 */
using UnityEngine;

public class LevelscoreAssigner : MonoBehaviour 
{
	[System.Serializable]
	public class Objects 
	{
		public GameObject coin = null;
		public GameObject souvenir = null;
		public GameObject time = null; 
		public GameObject timeInAir = null;
		public GameObject jumpHeight = null; 
		public GameObject bags = null; 
		public GameObject stunts = null;
	}
	
	[System.Serializable]
	public class PanelAniNames
	{
		public string fadeIn = string.Empty;
		public string fadeOut = string.Empty;
	}
	
	[System.Serializable]
	public class ItemAniNames
	{
		public string itemFadeIn = string.Empty;
		public string itemAppend = string.Empty;
	}
	
	public GameObject panelObject;
	public Animation panelAniHandler; 
	public UILabel titleLabel;
	public UILabel totalScoreLabel;
	public Animation totalScoreAni;
	
	/// <summary>
	/// Each group is created up front so the fields are non-null before Unity fills them from
	/// inspector values.
	/// </summary>
	public LevelscoreAssigner.Objects scoreItems = new LevelscoreAssigner.Objects();
	public LevelscoreAssigner.PanelAniNames panelAniNames = new LevelscoreAssigner.PanelAniNames();
	public LevelscoreAssigner.ItemAniNames itemAniNames = new LevelscoreAssigner.ItemAniNames();
}
