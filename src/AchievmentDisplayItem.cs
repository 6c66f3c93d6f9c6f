/*
 * Shows one achievement popup at a time as a small state machine. StartAnimation fills in the icon
 * and title and plays the fade-in clip, OnFadeInDone starts the display timer, and Update switches
 * to fade-out once displayTime seconds have passed. OnFadeOutDone hides everything and reports
 * done. The two On...Done methods are not called here, so the sequence moves past fadingIn and
 * fadingOut only when something else calls them.
 */
using UnityEngine;

public class AchievmentDisplayItem : MonoBehaviour
{
	public UISprite icon = null;
	public UILabel title = null;
	// parent of all
	public GameObject activator = null;
	
	public Animation animationHandler = null;
	public float displayTime = 3f;
	public string fadeInAniName = string.Empty;
	public string fadeOutAniName = string.Empty;
	
	private Timer displayTimer = new Timer();
	
	
	public enum Sequence
	{
		fadingIn,
		displaying,
		fadingOut,
		done
	}
	
	/// <summary>
	/// It starts as done so that a displayer polling CurrentSequence can start its first item at
	/// once.
	/// </summary>
	private Sequence currentSequence = Sequence.done;
	
	public Sequence CurrentSequence
	{
		get { return currentSequence; }
	}
	
	void Update ()
	{
		UpdateSequence ();	
	}
	
	public void OnFadeInDone()
	{
		currentSequence = Sequence.displaying;
		displayTimer.Restart();
	}
	
	public void OnFadeOutDone()
	{
		currentSequence = Sequence.done;
		activator.SetActiveRecursively(false);
	}
	
	public void StartAnimation(string iconName, string title)
	{
		activator.SetActiveRecursively(true);
		icon.spriteName = iconName;
		this.title.text = title;
		
		currentSequence = Sequence.fadingIn;
		// Stop comes before Play so that a clip still running restarts cleanly from fade-in.
		animationHandler.Stop();
		animationHandler.Play(fadeInAniName);
	}
	
	void UpdateSequence ()
	{
		switch (currentSequence)
		{
			default:
				break;
			
			case Sequence.displaying:
				// Only the displaying state is timed; fadingIn and fadingOut wait for their
				// callbacks.
				if (displayTimer.GetTotalTime() >= displayTime)
				{
					currentSequence = Sequence.fadingOut;
					animationHandler.Play(fadeOutAniName);
				}
				break;
		} 
	}
}
