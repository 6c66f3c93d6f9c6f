/*
 * Steps through a list of tutorial screens with previous and next buttons, and shows only the
 * screen at currentItem.
 */
using UnityEngine;

public class Tutorialmenu : MonoBehaviour 
{
	public MainmenuHandler mainmenuHandler;
	public GameObject[] screens;
	public GameObject prevScreenButton;
	public GameObject nextScreenButton;
	private int currentItem = 0;
	
	public void ResetTutorial()
	{
		currentItem = 0;
		UpdateScreenActivitys();
		nextScreenButton.SetActiveRecursively(true);
		prevScreenButton.SetActiveRecursively(false);
	}
	
	public void OnPrevScreenButtonClick()
	{
		if(currentItem <= 0)
			return;
		
		currentItem--;		 
		
		nextScreenButton.SetActiveRecursively(true);
		// The previous button hides again once index 0 is reached.
		prevScreenButton.SetActiveRecursively(currentItem > 0);
		
		UpdateScreenActivitys();
	}
	
	public void OnNextScreenButtonClick()
	{
		// Stops at the last screen. With three screens, moving from index 1 to 2 hides the next
		// button, because 2 < 2 is false, and shows the previous button.
		if(currentItem >= screens.Length - 1)
			return;
		
		currentItem++;
		
		nextScreenButton.SetActiveRecursively(currentItem < screens.Length - 1);
		prevScreenButton.SetActiveRecursively(true);
		
		UpdateScreenActivitys();
	}
	
	private void DisableAllScreens()
	{
		for(int i = 0; i < screens.Length; ++i)
		{
			screens[i].SetActiveRecursively(false);	
		}
	}
	
	private void UpdateScreenActivitys()
	{
		DisableAllScreens();		
		screens[currentItem].SetActiveRecursively(true);
	}
}
