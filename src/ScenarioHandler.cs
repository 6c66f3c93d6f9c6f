/*
 * Runs one scene's level flow as a state machine that Update steps once per frame. It waits for
 * any StoryHandler load to finish, resets terrain, pickups and fuel display, fades in and waits
 * for a mouse press. It then moves through terrain parts by comparing the grounded part index with
 * the level's main, last and ramp part indices. After the ramp it shows the level score, then
 * either rebuilds the next level in place or shows the scenario score and tells StoryHandler the
 * scenario is complete. Public callbacks set flags that the states poll, and every transition
 * restarts sequenceTimer, so each delay counts from entering its state.
 */
using UnityEngine;
using System;

public class ScenarioHandler : MonoBehaviour {
    /// <summary>
    /// Member order is the order of play, because GoToNextSequence advances by incrementing the
    /// enum; nextSequence is a sentinel meaning "advance by one" and is never stored as a state.
    /// </summary>
    public enum StorySequence {
        init,
        blackScreen,
        fadingDuration,
        waitingForInput,
        firstPart,
        mainGame,
        lastTerrainPart,
        finishedRampDuration,
        levelscoreFlag,
        levelscore,
        loadingNewLevel,
        scenarioscoreDelay,
        scenarioscore,
        nextSequence
    }

    /// <summary>
    /// isEndlessMode makes GetLevelXMLName always return the first XML name and is passed to the
    /// terrain reset; timeBetweenLevels is the pause in the levelscore state, which is applied when
    /// the character controller has story mode disabled.
    /// </summary>
    [System.Serializable]
    public class EndlessMode
    {
        public bool isEndlessMode = false;
        public float timeBetweenLevels = 2;
    }
    

    public CharacterController characterController;
    public CharacterCamera characterCamera;

    public TerrainHandler terrainHandler;
    public TerrainBackgroundHandler terrainBackground;
    public PushToStart pushToStart;

    public SouvenirHandler souvenirHandler;
    public CoinHandler coinHandler;
    public TrafficJamHandler trafficJamHandler;

    public AmbientFader ambientFader;


    public LevelscoreDisplayer levelscoreDisplayer;
    public ScenarioscoreDisplayer scenarioscoreDisplayer;

    public FuelIndicator fuelIndicator;

    public LevelHandler levelHandler;

    /// <summary>
    /// Delays in seconds, each compared against sequenceTimer in its own state: blackScreen,
    /// fadingDuration and waitingForInput respectively.
    /// </summary>
    public float blackScreenDelay = 1.0f;
    public float carCanDriveDelay = 2.0f;
    public float pushToStartFadeInDelay = 2.0f;

    public float countdownDuration = 1.2f;

    /// <summary>
    /// Seconds spent in the finishedRampDuration state and in scenarioscoreDelay before the
    /// scenario score appears.
    /// </summary>
    public float finishedRampDuration = 2.0f;
    public float scenarioscoreStartDelay = 1.0f;

    /// <summary>
    /// Restarted by OnTimeOver; HandleTimesUp opens the times-up menu once this passes
    /// timeAfterTimesUp seconds.
    /// </summary>
    public Timer timesUpTimer = new Timer();
    public float timeAfterTimesUp = 4.0f;

    public HUD_Tabmenu timesUpTabmenu;

    public FuelCanisterHandler fuelCanisterHandler;

    public ScenarioHandler.EndlessMode endlessMode = new ScenarioHandler.EndlessMode();

    /// <summary>
    /// Indexed by currentLevelNumber - 1, so its length is the number of levels in a story-mode
    /// scenario.
    /// </summary>
    public string[] levelXMLNames;

    /// <summary>
    /// Looked up in the init state by SearchNecessaryHandlers; any may stay null, and each use
    /// below is guarded by a null check.
    /// </summary>
    AchievmentHandler achievmentHandler;
    StoryHandler storyHandler;
    HighscoreHandler highscoreHandler;
    

    private bool playerHasControl = false;
    private bool carCanDrive = false;
    

    private Timer sequenceTimer = new Timer();
    private StorySequence currentSequence = StorySequence.init;

    /// <summary>
    /// One-based level counter; the ambient index starts at 1 and wraps to 0 after the last ambient
    /// colour.
    /// </summary>
    private int currentLevelNumber = 1;
    private int currentEndlessAmbientIndex = 1;

    /// <summary>
    /// Set in init and cleared by TriggerCallbackForScenarioDone, so the completion callback fires
    /// at most once per start.
    /// </summary>
    private bool scenarioIsPlaying = false;

    private bool levelscoreIsDone =false;
    private bool scenarioscoreIsDone = false;

    private bool pushToStartWasFadeIn = false;
    
    private bool timeIsOver = false;
    private bool timesUpMenuIsActive = false;

    private bool scenarioHasStarted = false;

    private bool logoSetup = false;

    public bool ScenarioHasStarted
    {
        get { return scenarioHasStarted; }
    }

    public bool PlayerHasControl
    {
        get { return playerHasControl; }
    }
    public bool CarCanDrive
    {
        get { return carCanDrive; }
    }


    void Update()
    {

        // Runs on the first Update only: loads the German or English small logo from Resources
        // according to the OptionState language and assigns it to the GUITexture under the UI bar
        // logo object.
        if (!logoSetup)
        {
            logoSetup = true;

            #region logo setup
            Texture2D logo;
            OptionState tempOptionState = GameObject.FindObjectOfType(typeof(OptionState)) as OptionState;
            if (tempOptionState.options.language == SystemLanguage.German)
            {
                logo = Resources.Load("logo_small_de") as Texture2D;
            }
            else
            {
                logo = Resources.Load("logo_small_en") as Texture2D;
            }

            GameObject NORVOLIOLogo = GameObject.Find("GUI/UI Bars/NORVOLIO-Logo");
            GUITexture NORVOLIOLogoText = NORVOLIOLogo.GetComponentInChildren<GUITexture>();
            if (NORVOLIOLogoText != null)
            {
                NORVOLIOLogoText.texture = logo;
            }
            #endregion
        }

        // The sequence step runs before the times-up check in every frame.
        HandleStorySequence();

        HandleTimesUp();

        if (HillrideDebugMode.isDebug && fuelIndicator != null)
        {
            if (Input.GetKeyDown(KeyCode.O))
            {
                fuelIndicator.FillIndicator(0.1f);
            }

            if (Input.GetKeyDown(KeyCode.I))
            {
                fuelIndicator.FillIndicator(-0.1f);
            }
        }
    }

    /// <summary>
    /// Each case polls its condition and calls GoToNextSequence only when it holds; otherwise the
    /// state is left unchanged and checked again next frame.
    /// </summary>
    private void HandleStorySequence()
    {
        switch (currentSequence)
        {
            // This state may repeat over several frames until the StoryHandler has stopped
            // loading; SearchNecessaryHandlers only searches for handlers that are still null.
            case StorySequence.init:
                timeIsOver = false;
                SearchNecessaryHandlers();

                // True when either no StoryHandler exists or it has finished loading the scene.
                bool isReadyForLevel = false;

                if (storyHandler == null)
                {
                    isReadyForLevel = true;
                }
                else if (!storyHandler.IsLoading)
                {
                    isReadyForLevel = true;
                }

                if (isReadyForLevel)
                {
                    // The last argument is true here and false in ResetForNewLevel, which rebuilds
                    // later levels in place.
                    terrainHandler.ResetForNewLevel(endlessMode.isEndlessMode, GetLevelXMLName(), true);
                    terrainBackground.ResetForNewLevel();
                    // One below the terrain's render queue, so the background is drawn before the
                    // terrain.
                    terrainBackground.SetRenderQueue(terrainHandler.GetRenderQueue()-1);

                    if (highscoreHandler != null)
                    {
                        highscoreHandler.SearchHighscoreDisplayer();
                    }

                    coinHandler.PrepareCoinsForNewLevel();
                    souvenirHandler.PrepareSouvenirsForNewLevel();
                    fuelCanisterHandler.PrepareCanisterForNewLevel();

                    trafficJamHandler.SearchTrafficJams();

                    fuelIndicator.ResetForNewLevel(levelHandler.Common.totalTime);

                    scenarioIsPlaying = true;
                    GoToNextSequence();
                }
                break;

            // Car physics stay off after the fade-in so the car waits for input; the camera starts
            // in main mode on a flat first part, otherwise in first mode.
            case StorySequence.blackScreen:
                if (sequenceTimer.GetTotalTime() >= blackScreenDelay)
                {
                    if (storyHandler != null)
                    {
                        storyHandler.ingameFader.StartFading(IngameFader.FadeDirection.fadeIn, true);
                    }
                    characterController.ActivateCarPhysics(false);

                    if (terrainHandler.generator.levelHandler.FirstPart.isFlat)
                    {
                        characterCamera.ChangeCameraMode(CharacterCamera.CameraMode.main);
                    }
                    else
                    {
                        characterCamera.ChangeCameraMode(CharacterCamera.CameraMode.first);
                    }
                    GoToNextSequence();
                }
                break;

            // Highscore and fuel displays fade in after carCanDriveDelay; the fuel indicator
            // appears only in story mode.
            case StorySequence.fadingDuration:
                if (sequenceTimer.GetTotalTime() >= carCanDriveDelay)
                {
                    if (highscoreHandler != null)
                    {
                        highscoreHandler.FadeIn();
                    }

                    if (!characterController.storyModeDisabled)
                    {
                        fuelIndicator.FadeIn();
                    }

                    GoToNextSequence();
                }
                break;

            // The prompt fades in once after its delay, but a mouse press at any time, even before
            // the prompt is shown, starts the level; FadeOut is called only if the prompt had
            // faded in.
            case StorySequence.waitingForInput:
                if (sequenceTimer.GetTotalTime() >= pushToStartFadeInDelay && !pushToStartWasFadeIn)
                {
                    pushToStart.FadeIn();
                    pushToStartWasFadeIn = true;
                }

                if (Input.GetMouseButton(0))
                 {
                    SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.LevelStart);

                    if (pushToStartWasFadeIn)
                    {
                        pushToStart.FadeOut();

                    }
                    pushToStartWasFadeIn = false;
                    carCanDrive = true;
                    characterController.ActivateCarPhysics(true);
                    playerHasControl = true;
                    scenarioHasStarted = true;
                    // Fuel counts down only in story mode; running out is reported through
                    // OnTimeOver.
                    if (!characterController.storyModeDisabled)
                    {
                        fuelIndicator.StartCounting();
                    }
                    GoToNextSequence();
                }
                break;


            // Using >= means a car that skips past the main part's index still triggers the
            // switch.
            case StorySequence.firstPart:
                if (terrainHandler.GetCurrentGroundedTerrainPartIndex() >= terrainHandler.generator.levelHandler.GetIndexOfMainPart())
                {
                        characterCamera.ChangeCameraMode(CharacterCamera.CameraMode.main);
                        GoToNextSequence();
                }
                break;

            // On reaching the last part the camera changes to end mode and the car is pushed
            // toward the ground.
            case StorySequence.mainGame:
                 if (terrainHandler.GetCurrentGroundedTerrainPartIndex() >= terrainHandler.generator.levelHandler.GetIndexOfLastPart())
                {
                        characterCamera.ChangeCameraMode(CharacterCamera.CameraMode.end);
                        characterController.PushDownToGround(true);
                    GoToNextSequence();
                }
                break;

            // On reaching the ramp the player loses control, the camera flies and the HUD fades
            // out; ResetTimesUpOnRampPassed first restores driving if fuel had run out, so the car
            // can still finish.
            case StorySequence.lastTerrainPart:
                if (terrainHandler.GetCurrentGroundedTerrainPartIndex() >= terrainHandler.generator.levelHandler.GetIndexOfRampPart())
                {
                    ResetTimesUpOnRampPassed();

                    playerHasControl = false;
                    characterCamera.ChangeCameraMode(CharacterCamera.CameraMode.fly);
                    characterController.PushDownToGround(false);

                    terrainBackground.StartFadingOut();


                    if (!characterController.storyModeDisabled)
                    {
                        fuelIndicator.StopCounting();
                    }

                    if (!characterController.storyModeDisabled)
                    {
                        fuelIndicator.FadeOut();
                    }

                    if (highscoreHandler != null)
                    {
                        highscoreHandler.FadeOut();
                    }

                    GoToNextSequence();
                }
                break;

            // After finishedRampDuration the character is held in the air; a run with zero crashes
            // earns the no-crash achievement, and the crash counter is reset only when an
            // achievement handler exists.
            case StorySequence.finishedRampDuration:
                if (sequenceTimer.GetTotalTime() >= finishedRampDuration)
                {
                    characterController.HoldCharacterInAir(true);

                    if (achievmentHandler != null)
                    {
                        if (characterController.GetNumberOfCrashes() == 0)
                        {
                            achievmentHandler.MarkAchievmentAsDeserved(AchievmentList.Kind.noCrash);
                        }
                        characterController.ResetCrashCounter();
                    }
                    else
                    {
                        Debug.Log("No AchievementHandler found!");
                    }

                    // Endless mode fades to the rotating ambient index; story mode fades to the
                    // next level's ambient, indexed by the current one-based number, only if
                    // another level follows. With 3 XML names, finishing level 3 gives 3 < 3, so
                    // no fade starts.
                    if (characterController.storyModeDisabled)
                    {
                        ambientFader.StartFading(currentEndlessAmbientIndex);
                    }
                    else if (currentLevelNumber < levelXMLNames.Length)
                    {
                        ambientFader.StartFading(currentLevelNumber);
                    }

                    GoToNextSequence();
                }
                break;

            // Lasts a single frame: endless mode has no level score animation, so it marks the
            // score done at once.
            case StorySequence.levelscoreFlag:
                if (characterController.storyModeDisabled)
                {
                    levelscoreIsDone = true;
                }
                else
                {
                    levelscoreDisplayer.StartAnimation();
                }
                GoToNextSequence();
                break;

            // Waits for OnLevelscoreDone; endless mode then waits until timeBetweenLevels has
            // passed since entering this state. After the last story level, for example level 3 of
            // 3, it jumps to scenarioscoreDelay and skips loadingNewLevel.
            case StorySequence.levelscore:
                if (levelscoreIsDone)
                {
                    float delay = characterController.storyModeDisabled ? endlessMode.timeBetweenLevels : 0;
                    if (sequenceTimer.GetTotalTime() >= delay)
                    {
                        levelscoreIsDone = false;
                        if (currentLevelNumber >= levelXMLNames.Length && !characterController.storyModeDisabled)
                        {
                            GoToNextSequence(StorySequence.scenarioscoreDelay);
                        }
                        else
                        {
                            GoToNextSequence();
                        }
                    }
                }
                break;

            // Counters rise before the check, so currentLevelNumber - 1 is the level just
            // finished. Otherwise the next level is rebuilt in place and play jumps to firstPart,
            // skipping the black screen and the input wait.
            case StorySequence.loadingNewLevel:
                currentLevelNumber++;
                currentEndlessAmbientIndex++;
                if (currentEndlessAmbientIndex >= ambientFader.ambientColors.Length)
                {
                    currentEndlessAmbientIndex = 0;
                }

                if (currentLevelNumber - 1 >= levelXMLNames.Length && !characterController.storyModeDisabled)
                {
                    TriggerCallbackForScenarioDone();
                }
                else
                {
                    ResetForNewLevel();

                    if (highscoreHandler != null)
                    {
                        highscoreHandler.FadeIn();
                    }

                    ResturnToMainGame();
                }
                break;

            // The saved score uses a one-based scenario number, hence the -1. An improvement is
            // flagged only over an earlier positive score: old 1200 and new 1500 show +300, while
            // old 0 shows nothing.
            case StorySequence.scenarioscoreDelay:
                if (sequenceTimer.GetTotalTime() >= scenarioscoreStartDelay)
                {
                    StoryHandler tempStoryHandler = GameObject.FindObjectOfType(typeof(StoryHandler)) as StoryHandler;

                    if (highscoreHandler != null)
                    {
                        highscoreHandler.UpdateScenarioBonusscores(-1);
                    }

                    if (tempStoryHandler != null && highscoreHandler != null)
                    {
                        int oldScore = tempStoryHandler.storyState.scenarioStates[highscoreHandler.highscore.GetScenarioNumber() - 1].score;
                        int newScore = Mathf.RoundToInt(highscoreHandler.highscore.GetTotalScenarioscore());
                        if (newScore > oldScore && oldScore > 0)
                        {
                            scenarioscoreDisplayer.scenarioscoreHasImproved = true;
                            scenarioscoreDisplayer.improvedScenarioscore = newScore - oldScore;
                        }
                    }

                    scenarioscoreIsDone = false;
                    scenarioscoreDisplayer.StartAnimation();
                

                    // Awarded when no traffic jam was touched during the scenario.
                    if (achievmentHandler != null)
                    {
                        if (!characterController.HasTouchedTrafficJam)
                        {
                            achievmentHandler.MarkAchievmentAsDeserved(AchievmentList.Kind.driveAroundAllTrafficJams);
                        }
                    }

                    // Lets StoryHandler record the scenario score, unlock the next scenario and
                    // award the finish achievement.
                    if (tempStoryHandler != null)
                    {
                        tempStoryHandler.HandleDoneScenarioscore();
                    }
                
                    GoToNextSequence(StorySequence.scenarioscore);
                }
                break;

            // Final state: it only clears the done flag, and the machine stays here.
            case StorySequence.scenarioscore:
                if (scenarioscoreIsDone)
                {
                    scenarioscoreIsDone = false;
                }

                break;


        }
    }

    /// <summary>
    /// Rebuilds the scene for the next level without reloading. It places the car at the level's
    /// fly-in point, releases it from the air hold, restores player control and picks the camera as
    /// blackScreen does. The fuel counter restarts at once because there is no input wait.
    /// </summary>
    private void ResetForNewLevel()
    {
        terrainHandler.ResetForNewLevel(endlessMode.isEndlessMode, GetLevelXMLName(), false);
        terrainBackground.ResetForNewLevel();
        terrainBackground.SetRenderQueue(terrainHandler.GetRenderQueue() - 1);

        coinHandler.PrepareCoinsForNewLevel();
        souvenirHandler.PrepareSouvenirsForNewLevel();
        fuelCanisterHandler.PrepareCanisterForNewLevel();

        trafficJamHandler.SearchTrafficJams();

        // Keeps the current z so the car stays on its depth layer.
        Vector3 oldPosition = characterController.transform.position;
        Vector3 newPosition = new Vector3(terrainHandler.generator.levelHandler.Other.flyInPosition.x, terrainHandler.generator.levelHandler.Other.flyInPosition.y, oldPosition.z);
        characterController.transform.position = newPosition;
        characterController.HoldCharacterInAir(false);
        characterController.TransferMovements();

        playerHasControl = true;

        characterController.ResetForNewLevel();
        characterCamera.ResetForNewLevel();

        if (!terrainHandler.generator.levelHandler.FirstPart.isFlat)
        {
            characterCamera.ChangeCameraMode(CharacterCamera.CameraMode.first);
        }
        else
        {
            characterCamera.ChangeCameraMode(CharacterCamera.CameraMode.main);
        }
        characterCamera.UpdateCameraPosition();

        if (highscoreHandler != null)
        {
            highscoreHandler.GoToNextLevel();
        }
        
        fuelIndicator.ResetForNewLevel(levelHandler.Common.totalTime);

        if (!characterController.storyModeDisabled)
        {
            fuelIndicator.FadeIn();
            fuelIndicator.StartCounting();
        }
    }

    /// <summary>
    /// Always restarts sequenceTimer. With the default sentinel the state advances by one, for
    /// example levelscore to loadingNewLevel; otherwise it jumps straight to the given state.
    /// </summary>
    private void GoToNextSequence(StorySequence sequence = StorySequence.nextSequence)
    {
        sequenceTimer.Restart();
        if (sequence == StorySequence.nextSequence)
        {
            currentSequence++;
        }
        else
        {
            currentSequence = sequence;
        }        
    }

    /// <summary>
    /// Jumps back to firstPart with a fresh timer, the same as
    /// GoToNextSequence(StorySequence.firstPart).
    /// </summary>
    private void ResturnToMainGame()
    {
        sequenceTimer.Restart();
        currentSequence = StorySequence.firstPart;
    }

    /// <summary>
    /// The scenarioIsPlaying guard makes repeated calls do nothing; the StoryHandler is looked up
    /// again here rather than taken from the cached field.
    /// </summary>
    private void TriggerCallbackForScenarioDone()
    {
        if (!scenarioIsPlaying)
        {
            return;
        }
        scenarioIsPlaying = false;

        StoryHandler tempStoryHandler = GameObject.FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
        if (tempStoryHandler != null)
        {
            tempStoryHandler.OnScenarioComplete();
        }
    }
    
    private void SearchNecessaryHandlers()
    {
        if (achievmentHandler == null)
        {
            achievmentHandler = GameObject.FindObjectOfType(typeof(AchievmentHandler)) as AchievmentHandler;
        }
        if (storyHandler == null)
        {
            storyHandler = GameObject.FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
        }
        if (highscoreHandler == null)
        {
            highscoreHandler = GameObject.FindObjectOfType(typeof(HighscoreHandler)) as HighscoreHandler;
        }
    }

    /// <summary>
    /// Opens the times-up menu only after OnTimeOver, only once, only in story mode and only before
    /// the ramp. Once timeAfterTimesUp has passed, it selects the menu's first entry, freezes the
    /// game with a time scale of 0 and plays the out-of-fuel sound.
    /// </summary>
    private void HandleTimesUp()
    {

        if (!timeIsOver || timesUpMenuIsActive || characterController.storyModeDisabled)
        {
            return;
        }

        // Once the ramp is reached the menu never opens; ResetTimesUpOnRampPassed clears the
        // times-up state there instead.
        if (terrainHandler.GetCurrentGroundedTerrainPartIndex() >= terrainHandler.generator.levelHandler.GetIndexOfRampPart())
        {
            return;
        }

        if (timesUpTimer.GetTotalTime() >= timeAfterTimesUp)
        {
            timesUpTabmenu.ActivateMenupoint(0);
            timesUpMenuIsActive = true;
            Time.timeScale = 0;
            SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.OutOfFuel);
        }
    }

    /// <summary>
    /// A levelNumber of zero or less means the current level; level 2 reads levelXMLNames[1].
    /// Endless mode always uses the first entry.
    /// </summary>
    private string GetLevelXMLName(int levelNumber = -1)
    {
        int level = levelNumber <= 0 ? currentLevelNumber : levelNumber;
        if (endlessMode.isEndlessMode)
        {
            return levelXMLNames[0];
        }
        return levelXMLNames[level - 1];
    }

    /// <summary>
    /// Runs only if time had run out: it re-enables driving and sets engine power to 1 so the car
    /// can finish the ramp.
    /// </summary>
    private void ResetTimesUpOnRampPassed()
    {
        if (!timeIsOver)
        {
            return;
        }
        timeIsOver = false;
        carCanDrive = true;
        characterController.CurrentEnginePower = 1;
    }

    /// <summary>
    /// These callbacks only set flags, which the levelscore and scenarioscore states poll.
    /// </summary>
    public void OnLevelscoreDone()
    {
        levelscoreIsDone = true;
    }

    public void OnScenarioscoreDone()
    {
        scenarioscoreIsDone = true;
    }

    /// <summary>
    /// Takes control and driving away and starts the grace timer that HandleTimesUp checks.
    /// </summary>
    public void OnTimeOver()
    {
        timeIsOver = true;
        playerHasControl = false;
        carCanDrive = false;
        timesUpTimer.Restart();
    }
}
