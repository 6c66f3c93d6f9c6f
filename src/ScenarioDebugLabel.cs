/*
 * Shows a debug panel listing text entries keyed by id. SetText stores or replaces one entry and
 * rewrites the whole label as "id:" lines, each followed by its text. The panel opens only while
 * debug mode is on and the P key toggle is on, and it starts hidden.
 */
using UnityEngine;

using System.Collections.Generic;

public class ScenarioDebugLabel : MonoBehaviour {

	public GameObject panel = null;
	public UILabel textLabel = null;
	
	private bool isActive = true;
	
	private bool panelIsActive = false;
	
	private Dictionary<string, string> texts = new Dictionary<string, string>();
	
	void Awake () 
	{
		this.SetPanelActivity(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		this.ControlActiveFlag();
	}
	
	private void ControlActiveFlag()
	{
		if(Input.GetKeyDown(KeyCode.P))
		{
			this.isActive = !this.isActive;
			this.SetPanelActivity(this.isActive);
		}
	}
	
	private void UpdateText()
	{
		if(this.panelIsActive == false)
		{
			this.SetPanelActivity(true);
		}
		
		if(this.textLabel != null)
		{
			this.textLabel.text = this.GetCompleteText();
		}
	}
	
	private string GetCompleteText()
	{
		string completeString = string.Empty;
		
		foreach(KeyValuePair<string, string> kvp in this.texts)
		{
			completeString += kvp.Key + ":\n";
			completeString += kvp.Value + "\n";
		}
		
		return completeString;
	}
	
	public void SetText(string id, string newText)
	{
		this.texts[id] = newText;
		this.UpdateText();
	}
	
	private void SetPanelActivity(bool active)
	{
		// A refused activation leaves panelIsActive false, so each later SetText tries to open the
		// panel again.
		if( (this.isActive == false && active == true) || 
			(HillrideDebugMode.isDebug == false && active == true) 
		  )
		{
			return;
		}
		
		if(this.panel != null)
		{
			this.panel.SetActiveRecursively(active);
		}
		
		this.panelIsActive = active;
	}
}
