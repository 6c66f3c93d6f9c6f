/*
 * Switches between scenes. Public requests (start, continue, retry, back to the main menu) store
 * an OperationProcess and start a fade-out; when OnFadingDone is called, the stored operation
 * runs, saving, restoring the time scale, updating highscore state and starting an async scene
 * load. Update polls that load, and OnLoadingDone notifies the highscore and achievement handlers
 * and picks music by scenario index. Indices 0–3 are the four scenarios, 4 is reached after the
 * last one and 5 stands for endless. ScenarioHandler waits on IsLoading and calls
 * HandleDoneScenarioscore and OnScenarioComplete at the end of a scenario.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryHandler : MonoBehaviour {
    /// <summary>
    /// Holds the scene names. Start picks the standard or mobile set by useMobile, and by default
    /// story mode opens the same scene as scenario 1.
    /// </summary>
    [System.Serializable]
    public class StorySceneNames
    {
        public string scenario1 = "StoryLevel01";
        public string scenario2 = "StoryLevel02";
        public string scenario3 = "StoryLevel03";
        public string scenario4 = "StoryLevel04";
        public string story = "StoryLevel01";
        public string storyEndscreen = "StoryEndscreen";
        public string endless = "EndlessLevel";
    }
    
    public enum OperationProcess
    {
        none,
        startANewStory,
        continueWithNextScenario,
        retryScenario,
        backToMainmenu
    }
    
    /// <summary>
    /// GetScenarioIndexByStoryModeKind maps these to indices: scenario1 to scenario4 give 0 to 3,
    /// story gives 0 and endless gives 5.
    /// </summary>
    public enum StoryModeKind
    {
        scenario1,
        scenario2,
        scenario3,
        scenario4,
        story,
        endless
    }

    public HighscoreHandler highscoreHandler;
    public SavegameHandler savegameHandler;
    public StoryState storyState;
    public IngameFader ingameFader;
    public AchievmentHandler achievmentHandler;
    public StorySceneNames storySceneNamesStandard;
    public StorySceneNames storySceneNamesMobile;
    public bool useMobile = false;

    /// <summary>
    /// 0–3 are scenarios, 4 means past the last scenario, and 5 is endless.
    /// </summary>
    private int currentScenarioIndex = 0;
    private bool isLoading = false;
    /// <summary>
    /// Set after the first load of a started story so that highscoreHandler.StartANewStory runs
    /// only once per story; the startANewStory operation clears it again.
    /// </summary>
    private bool newStoryHasBegun = false;

    /// <summary>
    /// Kept while the fade-out runs and set back to none when StartNewOperationProcess executes it.
    /// </summary>
    private OperationProcess currentOperation = OperationProcess.none;
    private StoryModeKind storyModeKind = StoryModeKind.story;

    AsyncOperation async;
    
    private bool hasDoneANewScenarioRecord = false;
    /// <summary>
    /// Blocks further StartANewStory calls until the start operation actually runs.
    /// </summary>
    private bool isStartingANewStory = false;
    private bool hasDispalyedTutorial = false;

    private StoryHandler.StorySceneNames storySceneNames;

    private int currentAchievment = 0;

    void Start()
    {
        // Must run before any load, because every scene name is read from the chosen set.
        storySceneNames = useMobile ? storySceneNamesMobile : storySceneNamesStandard;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.I) && HillrideDebugMode.isDebug)
        {
            achievmentHandler.MarkAchievmentAsDeserved((AchievmentList.Kind)currentAchievment);
            currentAchievment++;
        }
        ControlLoadingState();
    }

    public bool IsLoading
    {
        get
        {
            return isLoading;
        }
    }

    public bool HasDoneANewScenarioRecord
    {
        get
        {
            return hasDoneANewScenarioRecord;
        }
        set
        {
            hasDoneANewScenarioRecord = value;
        }
    }

    /// <summary>
    /// The tutorial is offered only when the first scenario's score is 0, it has not been shown by
    /// this instance and the mode is not endless. If no main menu can show it, the story starts
    /// directly; otherwise OnTutorialDone later starts the same fade-out.
    /// </summary>
    public void StartANewStory(StoryModeKind selectedStoryModeKind)
    {
        if (isStartingANewStory)
        {
            return;
        }
        isStartingANewStory = true;
        storyModeKind = selectedStoryModeKind;

        if (storyState.scenarioStates[0].score == 0 && !hasDispalyedTutorial && storyModeKind != StoryModeKind.endless)
        {
            bool tutorialWasDisplayed = DisplayTutorial();
            if (!tutorialWasDisplayed)
            {
                StartStory();
            }
        }
        else
        {
            StartStory();
        }
    }

    public bool DisplayTutorial()
    {
        // Marked as shown even when no main menu is found, so the tutorial is not tried again.
        hasDispalyedTutorial = true;
        MainmenuHandler mainmenuHandler = GameObject.FindObjectOfType(typeof(MainmenuHandler)) as MainmenuHandler;
        if (mainmenuHandler != null)
        {
            mainmenuHandler.DisplayTutorial();
        }
        else
        {
            return false;
        }
        return true;
    }

    public void StartStory()
    {
        currentOperation = OperationProcess.startANewStory;
        ingameFader.StartFading(IngameFader.FadeDirection.fadeOut, true);
    }

    public void OnTutorialDone()
    {
        currentOperation = OperationProcess.startANewStory;
        ingameFader.StartFading(IngameFader.FadeDirection.fadeOut, true);
    }

    /// <summary>
    /// Ignores the direction: any finished fade runs the pending operation, and with none pending
    /// nothing happens.
    /// </summary>
    public void OnFadingDone(IngameFader.FadeDirection fadeDirection)
    {
            StartNewOperationProcess(currentOperation);
    }

    public void OnScenarioComplete()
    {
        currentOperation = OperationProcess.continueWithNextScenario;
        ingameFader.StartFading(IngameFader.FadeDirection.fadeOut, true);
    }

    public void ContinueWithNextScenario()
    {
        OnScenarioComplete();
    }

    public void RetryCurrentScenario()
    {
        currentOperation = OperationProcess.retryScenario;
        // A zero time scale, as set by the times-up menu, is lifted to a tiny positive value so
        // time advances during the fade; the operation sets it back to 1.
        if (Time.timeScale <= 0)
        {
            Time.timeScale = 0.000001f;
        }
        ingameFader.StartFading(IngameFader.FadeDirection.fadeOut, true);
    }

    /// <summary>
    /// Does nothing in endless mode. Only four scenarios exist, so finishing index 3 unlocks
    /// nothing.
    /// </summary>
    public void HandleDoneScenarioscore()
    {
        if (storyModeKind == StoryModeKind.endless)
        {
            return;
        }

        highscoreHandler.HandleDoneScenarioscore(currentScenarioIndex);
        if (currentScenarioIndex + 1 < 4)
        {
            storyState.scenarioStates[currentScenarioIndex + 1].unlocked = true;
        }
        // Relies on the finish achievements following scenario01Done in order, one per
        // scenario.
        achievmentHandler.MarkAchievmentAsDeserved(AchievmentList.Kind.scenario01Done + currentScenarioIndex);
    }

    public void GoBackToMainmenu()
    {
         if (Time.timeScale <= 0)
        {
            Time.timeScale = 0.000001f;
        }
       
        currentOperation = OperationProcess.backToMainmenu;
        ingameFader.StartFading(IngameFader.FadeDirection.fadeOut, true);
    }

    /// <summary>
    /// Each branch resets currentOperation to none before loading, so a later fade does not repeat
    /// it.
    /// </summary>
    private void StartNewOperationProcess(OperationProcess operationProcess)
    {
        switch (operationProcess)
        {
            case OperationProcess.none:
                break;
            
            case OperationProcess.startANewStory:
                currentScenarioIndex = GetScenarioIndexByStoryModeKind(storyModeKind);
                newStoryHasBegun = false;
                isStartingANewStory = false;
                currentOperation = OperationProcess.none;
                StartLoadingScenario();
                break;
                                
            // Saves, then advances the index; finishing index 3 gives 4, which loads the story end
            // screen instead of a scenario.
            case OperationProcess.continueWithNextScenario:
                savegameHandler.SaveSavegame();
                Time.timeScale = 1;
                currentScenarioIndex++;
                highscoreHandler.GoToNextScenario();               
                currentOperation = OperationProcess.none;
                if (currentScenarioIndex >= 4)
                {
                    StartLoadingStoryEndscreen();
                }
                else
                {
                    StartLoadingScenario();
                }
                break;
            
            case OperationProcess.retryScenario:
                savegameHandler.SaveSavegame();
                Time.timeScale = 1;
                highscoreHandler.RetryScenario();                              
                currentOperation = OperationProcess.none;
                StartLoadingScenario();
                break;

            // Loads the main menu synchronously, then starts a fade-in; when that fade finishes,
            // the pending operation is none.
            case OperationProcess.backToMainmenu:
                savegameHandler.SaveSavegame();
                Time.timeScale = 1;
                currentOperation = OperationProcess.none;
                Application.LoadLevel("Mainmenu");
                ingameFader.StartFading(IngameFader.FadeDirection.fadeIn, true);               
                break;
        }
    }


    /// <summary>
    /// Polls the async load every frame and finishes it once it is done.
    /// </summary>
    private void ControlLoadingState()
    {
        if (isLoading)
        {
            if (async != null)
            {
                if (async.isDone)
                {
                    OnLoadingDone();
                }
            }
        }
    }
    

    IEnumerator LoadScenario()
    {
        yield return Application.LoadLevelAsync(GetSceneNameByScenarioIndex(currentScenarioIndex));
        OnLoadingDone();
    }

    /// <summary>
    /// Sets isLoading first; ScenarioHandler's init state waits until OnLoadingDone clears it.
    /// </summary>
    private void StartLoadingScenario()
    {
        isLoading = true;
        async  = Application.LoadLevelAsync(GetSceneNameByScenarioIndex(currentScenarioIndex));
    }

    private void StartLoadingStoryEndscreen()
    {
        isLoading = true;
        async = Application.LoadLevelAsync(storySceneNames.storyEndscreen);
    }

    /// <summary>
    /// Marks the load finished, tells the achievement handler a new scenario began, and awards the
    /// whole-story achievement when story mode has passed the last scenario.
    /// </summary>
    private void OnLoadingDone()
    {

        if (highscoreHandler != null && !newStoryHasBegun)
        {
            highscoreHandler.StartANewStory(currentScenarioIndex);
            newStoryHasBegun = true;
        }
        achievmentHandler.OnNewScenario();
        isLoading = false;
        async = null;

        // Index 4 is reached only after finishing the last scenario; in story mode that is the
        // whole story.
        if (achievmentHandler != null && currentScenarioIndex >= 4 && storyModeKind == StoryModeKind.story)
        {
            achievmentHandler.MarkAchievmentAsDeserved(AchievmentList.Kind.playWholeStoryMode);
        }


        // play music
        MusicCollection tempMusicCollection = GameObject.FindObjectOfType(typeof(MusicCollection)) as MusicCollection;
        if (tempMusicCollection != null)
        {
            MusicCollection.MusicType musicType = MusicCollection.MusicType.Undefined;
            // The endless index 5 shares the first level's music, and index 4, the end screen,
            // uses the main-menu music.
            switch (currentScenarioIndex)
          {
              case 0:
              case 5:
                  musicType = MusicCollection.MusicType.Level1;
                  break;

              case 1:
                  musicType = MusicCollection.MusicType.Level2;
                  break;

              case 2:
                  musicType = MusicCollection.MusicType.Level3;
                  break;

              case 3:
                  musicType = MusicCollection.MusicType.Level4;
                  break;

              case 4:
                  musicType = MusicCollection.MusicType.MainMenu;
                  break;
          }

            tempMusicCollection.PlayMusic(musicType);
        }


    }

    /// <summary>
    /// Any index without a case, including 4, falls back to the story scene name.
    /// </summary>
    private string GetSceneNameByScenarioIndex(int scenario)
    {
        switch (scenario)
        {
            case 0:
                return storySceneNames.scenario1;

            case 1:
                return storySceneNames.scenario2;

            case 2:
                return storySceneNames.scenario3;

            case 3:
                return storySceneNames.scenario4;

            case 5:
                return storySceneNames.endless;
        }
        return storySceneNames.story;
    }

    private int GetScenarioIndexByStoryModeKind(StoryModeKind kind)
    {
        switch (kind)
        {
            case StoryModeKind.scenario1:
                return 0;

            case StoryModeKind.scenario2:
                return 1;

            case StoryModeKind.scenario3:
                return 2;

            case StoryModeKind.scenario4:
                return 3;

            case StoryModeKind.story:
                return 0;

            case StoryModeKind.endless:
                return 5;
        }

        return 0;
    }

    
}
