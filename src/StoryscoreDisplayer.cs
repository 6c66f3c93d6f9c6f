/*
 * Drives the end-of-story score screen as a small per-frame state machine. Step 0 finds the
 * StoryHandler, shows the total score and starts the in-game fade-in. Step 1 walks fadeInQueue and
 * plays each item's fade-in animation once that slot's fadeInWaitTime has passed since the
 * previous item. Item objects and animation names come from the assigner, and the back button
 * returns to the main menu through the StoryHandler or by loading the menu scene directly.
 */
using UnityEngine;

public class StoryscoreDisplayer : MonoBehaviour
{
    public StoryscoreAssigner assigner;
    private StoryHandler storyHandler;
    private bool isAnimating;

    private int currentSequence = 0;
    private int currentDisplayItem = 0;
    /// <summary>
    /// Both arrays get one slot per DisplayItem value, six here; slot i of fadeInWaitTime is the
    /// delay before slot i of fadeInQueue is shown.
    /// </summary>
    public DisplayItem[] fadeInQueue = new DisplayItem[System.Enum.GetValues(typeof(DisplayItem)).Length];
    public float[] fadeInWaitTime = new float[System.Enum.GetValues(typeof(DisplayItem)).Length];
    /// <summary>
    /// Restarted on every step, so each wait is measured from the previous item's reveal.
    /// </summary>
    Timer sequenceTimer = new Timer();
    private bool jinglePlayed;
    private bool plingPlayed;

    [System.Serializable]
    public enum DisplayItem
    {
        panel,
        congratulation,
        additionalText,
        score,
        newRecord,
        backToMainmenu,
    };

    void Start()
    {
        StartAnimation();
        jinglePlayed = false;
        plingPlayed = false;
    }
    
    void Update()
    {
        UpdateSequence();
    }

    /// <summary>
    /// Resets only the step and isAnimating; currentDisplayItem and the sound flags keep their
    /// values.
    /// </summary>
    public void StartAnimation()
    {
        isAnimating = true;
        currentSequence = 0;
    }

    public void OnBackToMainmenuButtonClick()
    {
        StoryHandler storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;

        if( storyHandler != null )
        {
            storyHandler.GoBackToMainmenu();
        }
        else
        {
            // Failsafe if the storyhandler object could not be found
            // Otherwise the game would stop in this state
            Application.LoadLevel("Mainmenu");
        }
    }
    
    void UpdateSequence()
    {
        if(!isAnimating)
        {
            return;
        }

        // Once the last queued item is shown, currentSequence reaches 2, which no case handles, so
        // later calls have no effect.
        switch(currentSequence)
        {
            case 0:
                // The found StoryHandler is kept in the field so that step 1 can check for a new
                // record.
                storyHandler = FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
                if( storyHandler != null )
                {
                    int totalscore = storyHandler.storyState.GetTotalscore();
                    assigner.scoreLabel.text = storyHandler.storyState.GetScoreAsDisplayed(totalscore);
                    storyHandler.ingameFader.StartFading(IngameFader.FadeDirection.fadeIn, true);
                }
                else
                {
                    // Failsafe
                    assigner.scoreLabel.text = "StoryHandler not found.";
                }

                GoToNextSequence();
            break;

            case 1:
                // Skip the new record indicator if no new record was achieved
                if( fadeInQueue[currentDisplayItem] == DisplayItem.newRecord && storyHandler != null )
                {
                    if( !storyHandler.HasDoneANewScenarioRecord )
                    {
                        // Skipping also restarts the timer, so the next item waits its full delay
                        // from this frame.
                        GoToNextDisplayItem();
                        break;
                    }
                    else if( !plingPlayed ) // New record is given
                    {
                        // Step 1 runs every frame while an item waits, so the flags make each
                        // sound play only once.
                        SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.NewRecord);
                        plingPlayed = true;
                    }
                }
                // The final jingle starts as soon as the back button becomes the current item,
                // before its wait ends.
                if( fadeInQueue[currentDisplayItem] == DisplayItem.backToMainmenu && !jinglePlayed)
                {
                    SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.FinalJingle);
                    jinglePlayed = true;
                }

                if(sequenceTimer.GetTotalTime() >= fadeInWaitTime[currentDisplayItem])
                {
                    GameObject gameObj = GetGameObjectByDisplayItemKind(fadeInQueue[currentDisplayItem]);
                    string aniName = GetAniNameByDisplayItemKind(fadeInQueue[currentDisplayItem]);
                    Animation activeAni = Global.FindAnimationByClipNameInChilds(gameObj, aniName, true);
            
                    // If no matching animation is found, the item still counts as shown.
                    if( activeAni != null )
                    {
                        activeAni.Play(aniName);
                    }

                    GoToNextDisplayItem();
                }
            break;
        }
    }
    
    private void GoToNextDisplayItem()
    {
        // Moving past the last slot hands over to the next step, which resets currentDisplayItem
        // to 0.
        currentDisplayItem++;
        sequenceTimer.Restart();
        if(currentDisplayItem >= fadeInQueue.Length)
        {
            GoToNextSequence();
        }
    }
    
    private void GoToNextSequence()
    {
        sequenceTimer.Restart();
        currentSequence++;
        currentDisplayItem = 0;
    }

    /// <summary>
    /// Maps a queue entry to its object on the assigner; returns null when the assigner is missing
    /// or the value is not listed.
    /// </summary>
    private GameObject GetGameObjectByDisplayItemKind(DisplayItem kind)
    {
        if(assigner == null)
        {
            return null;
        }

        switch(kind)
        {
            case DisplayItem.panel:
                return assigner.displayItems.panel;
            case DisplayItem.congratulation:
                return assigner.displayItems.congratulations;
            case DisplayItem.additionalText:
                return assigner.displayItems.additionalText;
            case DisplayItem.score:
                return assigner.displayItems.scoreMain;
            case DisplayItem.newRecord:
                return assigner.displayItems.newRecord;
            case DisplayItem.backToMainmenu:
                return assigner.displayItems.backToMainMenuButton;
            default:
                return null;
        }
    }

    /// <summary>
    /// Same mapping for animation clip names, returning an empty string in those cases.
    /// </summary>
    private string GetAniNameByDisplayItemKind(DisplayItem kind)
    {
        if(assigner == null)
        {
            return string.Empty;
        }

        switch(kind)
        {
            case DisplayItem.panel:
                return assigner.aniNames.panelFadeIn;
            case DisplayItem.congratulation:
                return assigner.aniNames.congratulationsFadeIn;
            case DisplayItem.additionalText:
                return assigner.aniNames.additionalTextFadeIn;
            case DisplayItem.score:
                return assigner.aniNames.scoreMainFadeIn;
            case DisplayItem.newRecord:
                return assigner.aniNames.newRecordFadeIn;
            case DisplayItem.backToMainmenu:
                return assigner.aniNames.backToMainMenuButtonFadeIn;
            default:
                return string.Empty;
        }
    }
}
