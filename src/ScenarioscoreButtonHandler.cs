/*
 * Forwards the continue, retry and main-menu clicks to the scene's StoryHandler, which is looked
 * up at click time; a click does nothing when no StoryHandler exists.
 */
using UnityEngine;

/// <summary>
/// handler class for the 3 scenario score buttons: continue, retry, main menu
/// </summary>
public class ScenarioscoreButtonHandler : MonoBehaviour
{
    public void OnContinueButtonClick()
    {
        StoryHandler storyHandler = FindObjectOfType( typeof( StoryHandler ) ) as StoryHandler;
		if( storyHandler != null )
		{
		    storyHandler.ContinueWithNextScenario();			
		}
	}
    public void OnRetryButtonClick()
    {
        StoryHandler storyHandler = FindObjectOfType( typeof( StoryHandler ) ) as StoryHandler;
		if( storyHandler != null )
		{
		    storyHandler.RetryCurrentScenario();			
		}    	
    }
    public void OnMenuButtonClick()
    {
        StoryHandler storyHandler = FindObjectOfType( typeof( StoryHandler ) ) as StoryHandler;
		if( storyHandler != null )
		{
		    storyHandler.GoBackToMainmenu();			
		}    	
    }
}
