/*
 * Runs the in-game pause menu. Pausing freezes time, and resuming keeps time frozen until
 * pauseTimer reaches timeAfterPause, when Update restores normal speed. The main-menu and restart
 * buttons set isQuiting, which makes every button handler here return at once. They also make both
 * tab closers ignore triggers, then go through StoryHandler if one exists or load a scene directly
 * otherwise.
 */
using UnityEngine;

public class Pausemenu : MonoBehaviour 
{
	public UIButtonTween pausemenuButtonTween;
	
	public HUD_Tabmenu tabMenu;
	public HUD_TabCloser exitmenuTabCloser;
	public HUD_TabCloser restartmenuTabCloser;	
	public float timeAfterPause = 1.0f;
	
	bool isPaused;
	bool isQuiting;
	
	/// <summary>
	/// While this is true, each Update checks the timer; it is cleared when the time scale is
	/// restored.
	/// </summary>
	bool pauseTimerIsActive;
	PerformanceTimer pauseTimer = new PerformanceTimer();
	
	bool menuIsInit;
	
	void Start()
	{
		menuIsInit = true;
	}
	
	void Update()
	{
		ControlPauseTimer();
	}
	
	void OnApplicationPause(bool pause) 
	{		
	}
	
	public void OnContinueButtonClick()
	{
		if(isQuiting)
			return;

		isPaused = false;
		pauseTimerIsActive = true;
		pauseTimer.Restart();
		
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Continue);		
	}
	
	public void OnPauseButtonClick()
	{
		if(isQuiting)
			return;

		// Time is set to zero on every press, even one that unpauses, and the resume delay
		// restores it. With timeAfterPause 1.0, a second press sets isPaused to false and restarts
		// the timer, and time stays frozen until pauseTimer reports one second.
		Time.timeScale = 0;
		isPaused = !isPaused;
		
		if(!isPaused)
		{
			pauseTimerIsActive = true;
			pauseTimer.Restart();
		}
		
		Debug.Log("OnPauseButtonClick: " + isPaused);
		
		PlayMenuAnimation();
	}
	
	public void OnMainmenuButtonClick()
	{		
		if(isQuiting)
			return;

		exitmenuTabCloser.IgnoringTriggers = true;
		restartmenuTabCloser.IgnoringTriggers = true;
		// Nothing in this class clears this flag, so later button presses are ignored until the
		// scene changes.
		isQuiting = true;
		
		StoryHandler storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
		
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Abort);		
		
		if(storyHandler != null)
		{			
			Time.timeScale = 0.000001f;
			storyHandler.GoBackToMainmenu();
		}
		else
		{
			Time.timeScale = 1;
			Application.LoadLevel("Mainmenu");
		}
	}
	
	public void OnRestartButtonClick()
	{
		if(isQuiting)
			return;
		
		exitmenuTabCloser.IgnoringTriggers = true;
		restartmenuTabCloser.IgnoringTriggers = true;
		isQuiting = true;

		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Retry);		
		
		StoryHandler storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
		
		if(storyHandler != null)
		{
			Time.timeScale = 0.000001f;
			storyHandler.RetryCurrentScenario();
		}
		else
		{		
			Time.timeScale = 1;
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
	
	private void ControlPauseTimer()
	{
		if(!pauseTimerIsActive) 
			return;
		
		if(pauseTimer.GetTotalTime() >= timeAfterPause)
		{
			Time.timeScale = 1;
			pauseTimerIsActive = false;
		}
	}	
	
	private void PlayMenuAnimation()
	{
		if(isPaused)
		{
			tabMenu.OnTabClose(tabMenu.buttons[0]);
		}
		else
		{
			tabMenu.ActivateMenupoint(0);			
		}
	}
}
