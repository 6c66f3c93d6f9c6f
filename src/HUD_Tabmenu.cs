/*
 * Runs a tab or toggle menu whose entries open and close by playing the UIButtonTween components
 * on each entry's button. Init runs once, on Start or on the first GetSelectedIndices call. It
 * finds each entry's UIButton, tags it with its index, routes its clicks to OnMenupointClick and
 * hooks the longest tweener to report OnMenupointTweenFinished. Entry state lives in two parallel
 * arrays: active means open or still closing, and tweening-reverse means closing. In
 * waitForOtherDisables single selection, a click closes the open entry and remembers the new one,
 * which opens only after the last close animation has finished.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HUD_Tabmenu : MonoBehaviour 
{
	public bool disableTweenTargetsOnStart = false;
	/// <summary>
	/// When set, unforced close requests are refused while at most one entry is open and not
	/// closing.
	/// </summary>
	public bool oneButtonMustBeSelected = false;
	/// <summary>
	/// Slot opened by Init; out-of-range values, including the default -1, open nothing.
	/// </summary>
	public int activeButtonOnStart = -1;
	public GameObject eventReceiver;
	public string callOnNewSelection;
	public Selectmode selectmode = Selectmode.singleSelection;
	public Fademode fademode = Fademode.waitForOtherDisables;
	public GameObject[] buttons;
	
	/// <summary>
	/// Objects that carry each UIButton, which may be children of the configured buttons; null
	/// where a configured slot was null or had no UIButton.
	/// </summary>
	private GameObject[] buttonObjects;
	
	/// <summary>
	/// Only ActivateMenupoint sets this, so it still names an entry after that entry has closed.
	/// </summary>
	private int currentActiveMenupoint = -1;
	/// <summary>
	/// Entry queued to open once every other entry has finished closing; -1 means none.
	/// </summary>
	private int nextActiveMenupoint = -1;
	
	/// <summary>
	/// True from activation until the close tween finishes, so entries that are closing still count
	/// as active.
	/// </summary>
	private bool[] isMenupointActive;
	private bool[] isTweeningReverse;
	
	private bool isInit = false;

	// Use this for initialization
	void Start() 
	{
		Init();
	}
	
	/// <summary>
	/// Returns entries that are open or opening and leaves out those that are closing.
	/// </summary>
	public int[] GetSelectedIndices()
	{
		Init();
		
		List<int> resultList = new List<int>();
		
		for(int i=0; i<isMenupointActive.Length; i++)
		{
			if(isMenupointActive[i] && !isTweeningReverse[i])
			{
				resultList.Add(i);
			}
		}
		
		return resultList.ToArray();
	}
	
	public void OnMenupointClick(GameObject button)
	{
		int buttonIndex = button.GetComponent<HUD_ButtonIndex>().index;
		
		// With nothing open or closing, the clicked entry opens at once in every mode, any queued
		// entry is dropped, and no notification is sent.
		if(GetNumberOfActiveMenupoints() <= 0)
		{
			nextActiveMenupoint = -1;
			ActivateMenupoint(buttonObjects[buttonIndex]);
			return;
		}
		
		switch(fademode)
		{
			case Fademode.instantSwitch:
				
				switch(selectmode)
				{
					case Selectmode.singleSelection:
							
						// Clicking another entry closes all and opens it at once; clicking the
						// current one closes it, which oneButtonMustBeSelected can refuse.
						if(currentActiveMenupoint != buttonIndex)
						{
							DeactivateAllMenupoints();
							ActivateMenupoint(buttonObjects[buttonIndex]);
						}
						else
						{
							DeactivateMenupoint(buttonObjects[buttonIndex]);
						}
						
						break;
						
					case Selectmode.multiSelection:
						
						if(isMenupointActive[buttonIndex])
						{
							DeactivateMenupoint(buttonObjects[buttonIndex]);
						}
						else
						{
							ActivateMenupoint(buttonObjects[buttonIndex]);
						}
						
						break;	
				}
				
				break;
				
			case Fademode.waitForOtherDisables:
				
				switch(selectmode)
				{
					case Selectmode.singleSelection:
							
						// The selected entry stays when one must be selected. Otherwise a
						// different entry is queued and all entries are closed by force; clicking
						// the current entry just closes it with nothing queued.
						if(currentActiveMenupoint == buttonIndex && oneButtonMustBeSelected)
						{
							break;
						}
						else
						{
							if(currentActiveMenupoint != buttonIndex)
							{
								nextActiveMenupoint = buttonIndex;
							}
							
							DeactivateAllMenupoints();
						}
						
						break;
						
					case Selectmode.multiSelection:
						
						if(isMenupointActive[buttonIndex])
						{
							DeactivateMenupoint(buttonObjects[buttonIndex]);
						}
						else
						{
							ActivateMenupoint(buttonObjects[buttonIndex]);
						}
						
						break;	
				}
				
				break;
		}
		
		// Sent after each click that gets past the early return above, even when the click changed
		// nothing.
		if(eventReceiver != null)
		{
			eventReceiver.SendMessage(callOnNewSelection, this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void OnMenupointTweenFinished(UITweener tweener)
	{
		int index = GetButtonIndexByTweenTarget(tweener.gameObject);
		
		// Only a finished close clears the active flag; a finished open changes nothing here.
		if(isTweeningReverse[index])
		{
			isMenupointActive[index] = false;
		}
		
		switch(fademode)
		{
			case Fademode.instantSwitch:
				break;
				
			case Fademode.waitForOtherDisables:
				
				if(selectmode == Selectmode.singleSelection)
				{
					// Opens the queued entry once the last closing entry has finished.
					if(GetNumberOfActiveMenupoints() <= 0 && nextActiveMenupoint >= 0)
					{
						ActivateMenupoint(buttonObjects[nextActiveMenupoint]);
						nextActiveMenupoint = -1;
					}
				}
				
				break;
		}
	}
	
	public void OnTabClose(GameObject button)
	{
		DeactivateMenupoint(button);
	}

	public void DeactivateAllMenupoints()
	{
		for(int i=0; i<buttonObjects.Length; i++)
		{
			if(buttonObjects[i] != null)
			{
				// Forced, so oneButtonMustBeSelected cannot stop everything from closing.
				DeactivateMenupoint(buttonObjects[i], true);
			}
		}
	}
	
	/// <summary>
	/// Index overloads go through buttonObjects, which differs from the buttons array when the
	/// UIButton sits on a child, since only those objects hold the HUD_ButtonIndex.
	/// </summary>
	public void ActivateMenupoint(int buttonIndex)
	{
		ActivateMenupoint(buttonObjects[buttonIndex]);
	}
	
	public void DeactivateMenupoint(int buttonIndex)
	{
		DeactivateMenupoint(buttonObjects[buttonIndex]);
	}
	
	/// <summary>
	/// Counts entries that are open or still closing.
	/// </summary>
	private int GetNumberOfActiveMenupoints()
	{
		int result = 0;
		
		for(int i=0; i<isMenupointActive.Length; i++)
		{
			if(isMenupointActive[i])
			{
				result++;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Counts entries that are open or opening, without those that are closing; the
	/// one-must-be-selected rule checks this count.
	/// </summary>
	private int GetNumberOfRealActiveMenupoints()
	{
		int result = 0;
		
		for(int i=0; i<isMenupointActive.Length; i++)
		{
			if(isMenupointActive[i] && !isTweeningReverse[i])
			{
				result++;
			}
		}
		
		return result;
	}
	
	private void ActivateMenupoint(GameObject button)	
	{
		int buttonIndex = GetButtonIndexByObject(button);
		
		UIButtonTween[] tweens = buttonObjects[buttonIndex].GetComponents<UIButtonTween>();
		
		// Clearing the reverse flag first turns an entry that was closing back into an open one.
		isTweeningReverse[buttonIndex] = false;
		
		isMenupointActive[buttonIndex] = true;
		currentActiveMenupoint = buttonIndex;
		
		for(int i=0; i<tweens.Length; i++)
		{
			tweens[i].playDirection = AnimationOrTween.Direction.Forward;
			
			tweens[i].Play(true);
		}
	}
	
	private void DeactivateMenupoint(GameObject button, bool forceDeactivate = false)
	{
		int buttonIndex = GetButtonIndexByObject(button);
		
		UIButtonTween[] tweens = buttonObjects[buttonIndex].GetComponents<UIButtonTween>();
		
		// Refused when oneButtonMustBeSelected is set and at most one entry is open and not
		// closing, unless forced.
		if(oneButtonMustBeSelected && !forceDeactivate && GetNumberOfRealActiveMenupoints() <= 1)
		{
			return;
		}
		
		//Was "mid-coming"
		if(isTweeningReverse[buttonIndex])
		{
			// An entry closed again while already closing is marked inactive at once, without
			// waiting for its finish callback.
			isMenupointActive[buttonIndex] = false;
		}
		
		isTweeningReverse[buttonIndex] = true;
		
		for(int i=0; i<tweens.Length; i++)
		{
			tweens[i].playDirection = AnimationOrTween.Direction.Reverse;
			
			tweens[i].Play(true);
		}
	}
	
	/// <summary>
	/// Maps a finished tweener back to its entry by finding an entry whose UIButtonTween targets it
	/// directly, or as a descendant of an includeChildren target; returns -1 when none matches.
	/// </summary>
	private int GetButtonIndexByTweenTarget(GameObject tweenObject)
	{
		for(int i=0; i<buttonObjects.Length; i++)
		{
			if(buttonObjects[i] == null)
			{
				continue;
			}
			
			// Collected as in Init: tweens on the button's children, and tweeners below a target
			// that includes its children; the button may be hidden by now.
			UIButtonTween[] tweens = buttonObjects[i].GetComponentsInChildren<UIButtonTween>(true);
			
			for(int j=0; j<tweens.Length; j++)
			{
				if(tweens[j].tweenTarget == tweenObject || (tweens[j].includeChildren && tweenObject.transform.IsChildOf(tweens[j].tweenTarget.transform)))
				{
					return GetButtonIndexByObject(buttonObjects[i]);
				}
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Reads the HUD_ButtonIndex added by Init; an object without one gives -1.
	/// </summary>
	private int GetButtonIndexByObject(GameObject go)
	{
		HUD_ButtonIndex bi = go.GetComponent<HUD_ButtonIndex>();
		
		if(bi == null)
		{
			return -1;
		}
		
		return bi.index;
	}
	
	/// <summary>
	/// Runs once; the other public methods read the arrays it builds, so it must have run from
	/// Start before they are called.
	/// </summary>
	private void Init()
	{
		if(isInit)
		{
			return;
		}
		
		buttonObjects = new GameObject[buttons.Length];
		
		for(int i=0; i<buttons.Length; i++)
		{
			if(buttons[i] == null)
			{
				Debug.LogWarning("HUD_Tabmenu.Init(): The Button with Index " + i + " from Object \"" + this.gameObject.GetHierarchyName() + "\" is null. It will be ignored.");
			}
			else
			{
				// Searches the configured object and its children, so the UIButton may sit below
				// the listed object.
				UIButton tempButtonComponent = buttons[i].GetComponentInChildren<UIButton>();
				
				if(tempButtonComponent == null)
				{
					Debug.LogWarning("HUD_Tabmenu.Init(): The Button with Index " + i + " from Object \"" + this.gameObject.GetHierarchyName() + "\" has no Button. It will be ignored.");
				}
				else
				{
					UIButtonMessage tempButtonMessage;
					
					buttonObjects[i] = tempButtonComponent.gameObject;
					
					UIButtonTween[] tempTweens = buttonObjects[i].GetComponentsInChildren<UIButtonTween>();
					// The index component lets click and tween callbacks map an object back to its
					// slot.
					buttonObjects[i].AddComponent<HUD_ButtonIndex>().index = i;
					
					// Routes clicks on this button to OnMenupointClick on this menu.
					tempButtonMessage = buttonObjects[i].AddComponent<UIButtonMessage>();
					
					tempButtonMessage.target = this.gameObject;
					tempButtonMessage.functionName = "OnMenupointClick";
					tempButtonMessage.includeChildren = false;
					
					List<UITweener> tweenList = new List<UITweener>();
					UITweener longestTween = null;
					
					for(int j=0; j<tempTweens.Length; j++)
					{
						UITweener[] tempTweeners = null;
						
						// Collects each tweener the entry's tweens drive: those on the target,
						// plus the target's descendants when includeChildren is set.
						if(tempTweens[j].includeChildren)
						{
							tempTweeners = tempTweens[j].tweenTarget.GetComponentsInChildren<UITweener>();
						}
						else
						{
							tempTweeners = tempTweens[j].tweenTarget.GetComponents<UITweener>();
						}
						
						for(int k=0; k<tempTweeners.Length; k++)
						{
							tweenList.Add(tempTweeners[k]);
						}
					}
					
					float maxDuration = 0.0f;
					int maxIndex = -1;
					
					// Only the longest tweener is hooked here, so the finish callback comes when
					// that tween ends; on equal durations the first one found is kept.
					for(int j=0; j<tweenList.Count; j++)
					{
						if(tweenList[j].duration > maxDuration)
						{
							maxDuration = tweenList[j].duration;
							maxIndex = j;
						}
					}
					
					longestTween = tweenList[maxIndex];
					
					longestTween.eventReceiver = this.gameObject;
					longestTween.callWhenFinished = "OnMenupointTweenFinished";
				}
			}
		}
		
		if(disableTweenTargetsOnStart)
		{
			for(int i=0; i<buttonObjects.Length; i++)
			{
				if(buttonObjects[i] == null)
				{
					continue;
				}
				
				UIButtonTween[] buttonTween = buttonObjects[i].GetComponents<UIButtonTween>();
				
				for(int j=0; j<buttonTween.Length; j++)
				{
					// Hides the targets of the tweens on the button object itself.
					buttonTween[j].tweenTarget.SetActiveRecursively(false);
				}
			}
		}
		
		// State arrays cover every configured slot, including ignored ones.
		isMenupointActive = new bool[buttonObjects.Length];
		isTweeningReverse = new bool[buttonObjects.Length];
		
		for(int i=0; i<isMenupointActive.Length; i++)
		{
			isMenupointActive[i] = false;
			isTweeningReverse[i] = false;
		}
		
		isInit = true;
		
		// Plays each entry's close tween, so every entry starts closed and marked as closing.
		DeactivateAllMenupoints();
		
		if(activeButtonOnStart >= 0 && activeButtonOnStart <= buttonObjects.Length - 1)
		{
			ActivateMenupoint(buttonObjects[activeButtonOnStart]);
		}
		
		// Falls back to the first slot when one entry must be selected and no valid start index
		// opened one.
		if(oneButtonMustBeSelected && currentActiveMenupoint <= -1)
		{
			if(buttonObjects.Length >= 1)
			{
				ActivateMenupoint(buttonObjects[0]);
			}
		}
	}
	
	[Serializable]
	public enum Selectmode
	{
		singleSelection,
		multiSelection
	}
	
	[Serializable]
	public enum Fademode
	{
		/// <summary>
		/// waitForOtherDisables opens a newly chosen entry only after the others finish closing;
		/// instantSwitch opens it at once.
		/// </summary>
		waitForOtherDisables,
		instantSwitch
	}
}
