/*
 * Shows or hides a set of button objects together, skipping null slots; with disableOnStart it
 * hides them once, on the first Update and not in Start.
 */
using UnityEngine;

public class HUD_ButtonGroup : MonoBehaviour 
{
	public bool disableOnStart = false;
	public GameObject[] buttons;
	
	private bool isInit = false;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if(!isInit)
		{
			if(disableOnStart)
			{
				SetButtonActivity(false);
			}
			
			isInit = true;
		}
	}
	
	public void ActivateButtons()
	{
		SetButtonActivity(true);
	}
	
	public void DeactivateButtons()
	{
		SetButtonActivity(false);
	}
	
	private void SetButtonActivity(bool active)
	{
		for(int i=0; i<buttons.Length; i++)
		{
			if(buttons[i] != null)
			{
				buttons[i].SetActiveRecursively(active);
			}
		}
	}
}
