/*
 * Two-state toggle button that swaps an active and an inactive icon and, when clicked, sends its
 * new state by message name to a receiver object. For the sound, music and vibration kinds it
 * reloads its state from the scene's OptionState on each enable, while kind none keeps its own
 * flag. Every state change goes through SetActiveState, which shows one icon, hides the other and
 * stores the flag.
 */
using System;
using UnityEngine;

public class ActivatorButton : MonoBehaviour
{
	public GameObject activeIcon;
	public GameObject inactiveIcon;
	
	public OptionKind optionKind;
	public GameObject eventReceiver;
	public string functionName;
	
	private bool isActive = false;
	
	public bool IsButtonActive
	{
		get
		{
			return isActive;
		}
	}
	
	void Awake()
	{
		UpdateActiveState();
	}
	
	void OnEnable()
	{
		GetStateFromOptions();
	}
	
	public void OnActivatorButtonClick()
	{
		SwitchActiveState();
		
		if(eventReceiver != null)
		{
			eventReceiver.SendMessage(functionName, isActive, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void GetStateFromOptions()
	{
		if(optionKind == OptionKind.none)
		{
			return;
		}
	
		OptionState optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
	
		if(optionState != null)
		{
			switch(optionKind)
			{
				case OptionKind.sound:
					isActive = optionState.options.sound;
					break;
				case OptionKind.music:
					isActive = optionState.options.music;
					break;
				case OptionKind.vibration:
					isActive = optionState.options.vibration;
					break;
			}
		}
		
		UpdateActiveState();
	}
	
	public void ActivateButton()
	{
		SetActiveState(true);
	}
	
	public void DeactivateButton()
	{
		SetActiveState(false);
	}
	
	public void SwitchActiveState()
	{
		SetActiveState(!isActive);
	}
	
	public void UpdateActiveState()
	{
		// Reapplies the stored flag so the icons match it.
		SetActiveState(isActive);
	}
	
	public void SetActiveState(bool active)
	{
		if(activeIcon != null)
		{
			activeIcon.SetActiveRecursively(active);
		}
		
		if(inactiveIcon != null)
		{
			inactiveIcon.SetActiveRecursively(!active);
		}
		
		isActive = active;
	}
	
	[Serializable]
	public enum OptionKind
	{
		sound,
		music,
		vibration,
		none
	}
}
