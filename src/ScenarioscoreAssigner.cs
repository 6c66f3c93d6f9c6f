/*
 * Holds the scene objects and clip names that ScenarioscoreDisplayer drives; it has no behaviour
 * of its own.
 */
using UnityEngine;

// connects GUIObjects for use in either of HighscoreScreen modes. used in hud and high score screens 
public class ScenarioscoreAssigner : MonoBehaviour
{	
    public GameObject  panel                        = null;
	public UnityEngine.Animation panelFadeInAni     = null;
	
	public UILabel     scenarioTitle                = null;
	public GameObject  levelItemPanel               = null;
	public GameObject  bonusPanel                   = null;	
	
	public GameObject  bonusAllBagsItem             = null;
	public GameObject  bonusAllSouvenirsItem        = null;
	
	public UnityEngine.Animation totalScoreAni      = null;
	public UILabel     totalscoreItem               = null;
	
	public GameObject  newRecordMain                = null;
	public UnityEngine.Animation newRecordAni       = null;
	public ParticleSystem newRecordPS               = null;
	public UILabel        newRecordLabel            = null;	

	/// <summary>
	/// Shown one by one at the end of the display; the entry at index 1 is left hidden in scenario
	/// 4.
	/// </summary>
	public GameObject[] buttons                     = null;
	
	/// <summary>
	/// Level rows in display order; ScenarioscoreDisplayer reads a ScenarioscoreItemAssigner from
	/// each row, and the array length sets where the bonus rows start.
	/// </summary>
	public GameObject[] levelItems                  = new GameObject[3];
	public string       levelItemFadeInAniName      = string.Empty;
	public string       levelItemAppendAniName      = string.Empty;
	
	/// <summary>
	/// Entry 0 is toggled for the all-bags bonus and entry 1 for the all-souvenirs bonus; their
	/// texts and clips come from bonusAllBagsItem and bonusAllSouvenirsItem.
	/// </summary>
	public GameObject[] bonusItems                  = new GameObject[2];
	public string       bonusItemFadeInAniName      = string.Empty;
	public string       bonusItemAppendAniName      = string.Empty;
}
