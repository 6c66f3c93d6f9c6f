/*
 * Routes main-menu button events. Opening a submenu deactivates the HUD_ButtonGroups behind it,
 * and its back handler reactivates them. Scenario, story and endless buttons hand off to
 * StoryHandler.StartANewStory. Option toggles and language choice go to OptionState, profile reset
 * goes to HillrideHandler, and leaderboard open and close go to LeaderboardMenu. Scene objects are
 * looked up with FindObjectOfType on each call and skipped when absent.
 */
using UnityEngine;

public class MainmenuHandler : MonoBehaviour
{
	public HUD_ButtonGroup exitHelpGroup;
	public HUD_ButtonGroup mainmenuGroup;
	public HUD_ButtonGroup moreGroup;
	public HUD_Tabmenu playTabmenu;
	public LevelselectionHandler levelselectionHandler;
	public HUD_ButtonGroup optionGroup;
	public HUD_Tabmenu moreTabmenu;
	public HUD_TabCloser languagemenuTabCloser;
	public ActivatorButton soundButton;
	public ActivatorButton musicButton;
	public ActivatorButton vibrationButton;
	public Tutorialmenu tutorialmenu;
	public HUD_Tabmenu tutorialTabmenu;
	public UISprite languageMenuButtonIcon;

	/// <summary>
	/// True only between DisplayTutorial and OnTutorialBackButtonClick. While it is set, the
	/// tutorial leaves the menu groups alone, and its back button reports to StoryHandler instead
	/// of restoring them.
	/// </summary>
	bool tutorialWasCalledByStoryHandler;

	public void Start()
	{
		// Starts the main-menu music if a MusicCollection exists in the scene.
		MusicCollection music = FindObjectOfType(typeof(MusicCollection)) as MusicCollection;

		if(music != null)
		{
			music.PlayMusic(MusicCollection.MusicType.MainMenu);
		}
	}
	
	public void DisplayTutorial()
	{
		// The flag must be set before OnTutorialButtonClick runs, because that method reads it to
		// decide whether to hide the menu groups.
		tutorialWasCalledByStoryHandler = true;
		tutorialTabmenu.ActivateMenupoint(0);
		OnTutorialButtonClick();
	}
	
	public void OnScenario1ButtonClick()
	{
		FindObjectOfType(typeof(StoryState));		
		StartStoryMode(StoryHandler.StoryModeKind.scenario1);
	}
	
	public void OnScenario2ButtonClick()
	{		
		FindObjectOfType(typeof(StoryState));
		StartStoryMode(StoryHandler.StoryModeKind.scenario2);
	}
	
	public void OnScenario3ButtonClick()
	{
		FindObjectOfType(typeof(StoryState));
		StartStoryMode(StoryHandler.StoryModeKind.scenario3);
	}
	
	public void OnScenario4ButtonClick()
	{
		FindObjectOfType(typeof(StoryState));
		StartStoryMode(StoryHandler.StoryModeKind.scenario4);
	}
	
	public void OnStoryButtonClick()
	{
		StartStoryMode(StoryHandler.StoryModeKind.story);
	}
	
	public void OnCloseButtonClick()
	{
		Application.Quit();
	}
	
	public void OnLevelselectionButtonClick()
	{
		exitHelpGroup.DeactivateButtons();
		// Rebuilds the lock, souvenir and score display each time the selection opens, so progress
		// made since the last visit shows.
		levelselectionHandler.UpdateLevelselectionStates();
	}
	
	public void OnLevelselectionBackButtonClick()
	{
		exitHelpGroup.ActivateButtons();
	}
	
	public void OnEndlessModeButtonClick()
	{
		StartStoryMode(StoryHandler.StoryModeKind.endless);
	}
	
	public void OnMoreGamesButtonClick()
	{
	}
	
	public void OnMoreButtonClick()
	{
		// Hides both main groups and closes any open play tab. OnMoreBackButtonClick restores the
		// groups but does not reopen a play tab.
		mainmenuGroup.DeactivateButtons();
		exitHelpGroup.DeactivateButtons();
		playTabmenu.DeactivateAllMenupoints();
		
		moreGroup.ActivateButtons();
	}
	
	public void OnMoreBackButtonClick()
	{
		moreGroup.DeactivateButtons();
		mainmenuGroup.ActivateButtons();
		exitHelpGroup.ActivateButtons();
	}
	
	public void OnOptionButtonClick()
	{
		moreGroup.DeactivateButtons();
		optionGroup.ActivateButtons();
		
		// The three toggles and the flag icon are refreshed each time the options group opens.
		soundButton.UpdateActiveState();
		musicButton.UpdateActiveState();
		vibrationButton.UpdateActiveState();
		
		UpdateLanguageMenuButtonIcon();
	}
	
	public void OnOptionBackButtonClick()
	{
		optionGroup.DeactivateButtons();
		moreGroup.ActivateButtons();
		// Returning to the extra menu reselects its first tab; the credits, achievements and
		// leaderboard back handlers do the same.
		moreTabmenu.ActivateMenupoint(0);
	}
	
	public void OnLanguageButtonClick()
	{		
		optionGroup.DeactivateButtons();
	}
	
	public void OnLanguageBackButtonClick()
	{
		optionGroup.ActivateButtons();
	}
	
	public void OnLanguageItemClick(SystemLanguage newLanguage)
	{
		// Restores the options group and closes the language tab first, then stores the language
		// if an OptionState exists. The flag icon is refreshed after that in either case.
		optionGroup.ActivateButtons();
		languagemenuTabCloser.OnTabClose();			

		OptionState optionsState = FindObjectOfType(typeof(OptionState)) as OptionState;
		
		if(optionsState != null)
		{		
			optionsState.SetLanguage(newLanguage);
		}
		
		UpdateLanguageMenuButtonIcon();
	}
	
	public void OnResetProfileButtonClick()
	{
		optionGroup.DeactivateButtons();
	}
	
	public void OnResetProfileYesButtonClick()
	{
		// The options group comes back whether or not a HillrideHandler is found to reset.
		optionGroup.ActivateButtons();
		
		HillrideHandler hillrider = FindObjectOfType(typeof(HillrideHandler)) as HillrideHandler;
		
		if (hillrider != null)
		{
			hillrider.ResetProfile();	
		}
	}
	
	public void OnResetProfileNoButtonClick()
	{
		optionGroup.ActivateButtons();
	}
	
	
	public void OnSoundButtonClick(bool isNowActive)
	{		
		OptionState optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
		
		if(optionState != null)
			optionState.SetSound(isNowActive);
	}
	
	public void OnMusicButtonClick(bool isNowActive)
	{		
		OptionState optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
		
		if(optionState != null)
			optionState.SetMusic(isNowActive);
	}
	
	public void OnVibrationButtonClick(bool isNowActive)
	{		
		OptionState optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
		
		if(optionState != null)
			optionState.SetVibration(isNowActive);
	}
	
	public void OnTutorialButtonClick()
	{
		// When the tutorial is opened from the menu, the menu groups and play tabs are hidden;
		// when StoryHandler opens it, they are left as they are. Either way the tutorial restarts
		// at its first screen.
		if(!tutorialWasCalledByStoryHandler)
		{
			mainmenuGroup.DeactivateButtons();
			exitHelpGroup.DeactivateButtons();		
			playTabmenu.DeactivateAllMenupoints();
		}

		tutorialmenu.ResetTutorial();
	}
	
	public void OnTutorialBackButtonClick()
	{		
		if(tutorialWasCalledByStoryHandler)
		{
			StoryHandler storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
			
			if(storyHandler != null)
			{
				storyHandler.OnTutorialDone();	
			}
		}
		else
		{			
			mainmenuGroup.ActivateButtons();
			exitHelpGroup.ActivateButtons();
		}
		
		// Cleared on every back press, so the next tutorial opened from the menu behaves normally.
		tutorialWasCalledByStoryHandler = false;
	}
	
	public void OnCreditsButtonClick()
	{		
		moreGroup.DeactivateButtons();
		moreTabmenu.DeactivateAllMenupoints();
	}
	
	public void OnCreditsBackButtonClick()
	{
		moreGroup.ActivateButtons();
		moreTabmenu.ActivateMenupoint(0);
	}
	
	public void OnAchievmentsButtonClick()
	{
		moreGroup.DeactivateButtons();
		moreTabmenu.DeactivateAllMenupoints();
	}
	
	public void OnAchievmentsBackButtonClick()
	{
		moreGroup.ActivateButtons();
		moreTabmenu.ActivateMenupoint(0);
	}
	
	public void OnLadderboardButtonClick()
	{
		moreGroup.DeactivateButtons();
		moreTabmenu.DeactivateAllMenupoints();
		
		LeaderboardMenu leaderboardMenu = FindObjectOfType(typeof(LeaderboardMenu)) as LeaderboardMenu;
		
		if(leaderboardMenu != null)
			leaderboardMenu.OnOpenLeaderboard();
	}
	
	public void OnLadderboardBackButtonClick()
	{
		moreGroup.ActivateButtons();
		moreTabmenu.ActivateMenupoint(0);
		
		LeaderboardMenu leaderboardMenu = FindObjectOfType(typeof(LeaderboardMenu)) as LeaderboardMenu;
		
		if(leaderboardMenu != null)
			leaderboardMenu.OnCloseLeaderboard();
	}
	
	public void OnPushButtonClick()
	{
		AppoxeeManager appoxeeManager = FindObjectOfType(typeof(AppoxeeManager)) as AppoxeeManager;
		
		if(appoxeeManager != null)
		{
			// With DontRequireReceiver, no error is raised if nothing on that object handles the
			// message.
			appoxeeManager.gameObject.SendMessage("OpenAppoxeeMsgBox", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateLanguageMenuButtonIcon()
	{
		LanguageFlagAssigner flagAssigner = FindObjectOfType(typeof(LanguageFlagAssigner)) as LanguageFlagAssigner;
		LocaHandler localizer = FindObjectOfType(typeof(LocaHandler)) as LocaHandler;
		
		// Gets the sprite name for LocaHandler's current language and puts it on the language
		// button icon.
		if(flagAssigner)
		{
			languageMenuButtonIcon.spriteName = flagAssigner.GetSpriteNameByLanguage(localizer.currentLanguage);
		}
	}
	
	
	/// <summary>
	/// Shared by all story, scenario and endless buttons. Nothing happens when the scene has no
	/// StoryHandler.
	/// </summary>
	private void StartStoryMode(StoryHandler.StoryModeKind selection)
	{
		StoryHandler storyHandler = FindObjectOfType (typeof(StoryHandler)) as StoryHandler;
		
		if (storyHandler != null) 
		{
			storyHandler.StartANewStory(selection);
		}
	}

}
