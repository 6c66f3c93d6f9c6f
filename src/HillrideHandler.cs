/*
 * Resets the linked StoryState to fresh scenario states, with only the first one unlocked.
 */
using UnityEngine;

public class HillrideHandler : MonoBehaviour
{
	public StoryState storyState;



	public void ResetProfile()
	{
		storyState.ResetStates();
	}
}
