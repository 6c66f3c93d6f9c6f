/*
 * Shows and hides a prompt under rootObject using three animation clips. Start hides the root,
 * then finds for each clip name an Animation that owns that clip, on this object or on one of its
 * deep children. FadeIn activates the root and plays the fade-in clip. After that, Update restarts
 * the mark clip whenever neither it nor the fade-in clip is playing, so the mark clip repeats.
 * FadeOut cross-fades to the fade-out clip, and once that clip has stopped, Update deactivates the
 * root.
 */
using UnityEngine;

public class PushToStart : MonoBehaviour
{
    //
    // public enums
    //

    public enum FadeState { fadeIn, fadeOut }

    //
    // public access
    //

    public GameObject rootObject;

    public string fadeInAniName = string.Empty;
    public string fadeOutAniName = string.Empty;
    public string markAniName = string.Empty;

    Animation fadeOutAniHandler;
    Animation markAniHandler;
    Animation fadeInAniHandler;

    //
    // privates
    //

    private FadeState currentFadeState = FadeState.fadeOut;

    void Start()
    {
        rootObject.SetActiveRecursively(false);

        fadeOutAniHandler = GetItemAni(gameObject, fadeOutAniName);
        markAniHandler = GetItemAni(gameObject, markAniName);
        fadeInAniHandler = GetItemAni(gameObject, fadeInAniName);
    }

    //
    // update per frame
    //
    void Update()
    {
        ControlFadeStates();
        ControlMarkAniState();
    }

    public void FadeIn()
    {
        currentFadeState = FadeState.fadeIn;

        rootObject.SetActiveRecursively(true);
        fadeInAniHandler.Play(fadeInAniName);
    }

    public void FadeOut()
    {
        currentFadeState = FadeState.fadeOut;

        // The cross-fade runs over 0.5 seconds from whatever clip this Animation is currently
        // playing.
        fadeOutAniHandler.CrossFade(fadeOutAniName, 0.5f);
    }

    void ControlFadeStates()
    {
        if (rootObject.active && currentFadeState == FadeState.fadeOut)
        {
            if (!fadeOutAniHandler.IsPlaying(fadeOutAniName))
                rootObject.SetActiveRecursively(false);
        }
    }

    void ControlMarkAniState()
    {
        if (!rootObject.active || currentFadeState != FadeState.fadeIn)
            return;

        if (!fadeInAniHandler.IsPlaying(fadeInAniName) && !markAniHandler.IsPlaying(markAniName))
        {
            markAniHandler.Play(markAniName);
        }
    }

    /// <summary>
    /// Returns the first Animation that has the clip. It checks the object itself first, then its
    /// children in the order Global.GetDeepChilds returns them.
    /// </summary>
    Animation GetItemAni(GameObject item, string clipName)
    {
        // returns null if no animation was found
        if (item.animation != null && item.animation.GetClip(clipName) != null)
            return item.animation;
        else
        {
            GameObject[] childs = Global.GetDeepChilds(item);
            foreach (GameObject child in childs)
            {
                if (child.animation != null && child.animation.GetClip(clipName) != null)
                    return child.animation;
            }
        }

        return null;
    }
}
