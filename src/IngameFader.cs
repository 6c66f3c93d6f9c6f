/*
 * Fades a screen-covering object's material alpha in or out, with optional loading panels.
 * StartFading sets the direction and the starting alpha. Update then steps the alpha toward its
 * end value and clamps it. When the alpha arrives, OnFadingDone clears the fading flag, shows the
 * loading panels after a fade-out that asked for them, and sends the direction to eventReceiver
 * through SendMessage.
 */
using UnityEngine;

public class IngameFader : MonoBehaviour
{ 
    //
    // public enums
    //
    [System.Serializable]
    public enum FadeDirection { fadeIn, fadeOut }

    public GameObject fadeObject;
    public GameObject[] loadingPanels;

    //
    // public access
    //

    private bool isFading = false;
    private float currentFading;
    private bool fadeAlsoLoadingScreen = false;

    public float fadeSpeed = 1f;

    //
    // event handler
    //
    public GameObject eventReceiver;
    public string onFadingDoneFunctionName = "OnFadingDone";

    //
    // privates
    //
    private FadeDirection fadeDirection = FadeDirection.fadeOut;
    /// <summary>
    /// A value of +1 raises alpha toward opaque for a fade-out, and -1 lowers it toward transparent
    /// for a fade-in.
    /// </summary>
    private int alphaFadeDirection = 1;

    public bool FinishedFading
    {
        get { return !isFading; }
    }

    void Awake() 
	{
		// The screen starts fully covered at alpha 1 and fades in, with the loading panels hidden.
		StartFading(FadeDirection.fadeIn);
		DisplayLoading(false);
	}

    //
    // update for per frame
    //
    void Update() 
	{
		UpdateFading();	
	}

    public void StartFading(FadeDirection fadeDirection, bool fadeAlsoLoadingScreen = false)
	{
        if (fadeDirection == FadeDirection.fadeIn && fadeAlsoLoadingScreen)
            DisplayLoading(false);

        if (fadeDirection == FadeDirection.fadeOut)
        {
            alphaFadeDirection = 1;
            currentFading = 0f;
        }
        else
        {
            alphaFadeDirection = -1;
            currentFading = 1f;
        }

        this.fadeAlsoLoadingScreen = fadeAlsoLoadingScreen;
        this.fadeDirection = fadeDirection;

        isFading = true;
	}
	
    //
    // internal frame update
    //
	void UpdateFading()
	{
        if (!isFading)
			return;
		
		// Dividing by timeScale keeps the fade duration in real seconds while the game is slowed;
		// at timeScale 0 no game time passes, so the fade steps to its end at once.
		currentFading += Time.timeScale > 0f ? fadeSpeed * Time.deltaTime * alphaFadeDirection * (1f / Time.timeScale) : alphaFadeDirection;
		
		if (currentFading > 1.0)
            currentFading = 1.0f;
		else if (currentFading < 0.0)
            currentFading = 0.0f;

		// The cover is deactivated at alpha 0, so it is not rendered once it is fully transparent.
		fadeObject.SetActiveRecursively(currentFading > 0f);
		
		MeshRenderer mr = fadeObject.GetComponent<MeshRenderer>();
		Color tmpColor = mr.material.color;
		tmpColor.a = currentFading;
		mr.material.color = tmpColor;

        // For example, with fadeSpeed 1, timeScale 1 and 0.02 s frames, alpha takes 50 frames to
        // go from 0 to 1 before this fires.
        if ((alphaFadeDirection >= 0 && currentFading >= 1.0f) || (alphaFadeDirection < 0 && currentFading <= 0.0f))
			OnFadingDone();
	}
    
    void DisplayLoading(bool active)
    {
        for (int i = 0; i < loadingPanels.Length; i++)
        {
            if (loadingPanels[i] != null)
            {
                loadingPanels[i].SetActiveRecursively(active);
            }
        }
    }

    void OnFadingDone()
	{
        isFading = false;
        
        // After this, the panels are hidden again only by Awake or by a fade-in started with
        // fadeAlsoLoadingScreen true.
        if (fadeDirection == FadeDirection.fadeOut && fadeAlsoLoadingScreen)
            DisplayLoading(true);

        if (eventReceiver != null)
			eventReceiver.SendMessage(onFadingDoneFunctionName, fadeDirection, SendMessageOptions.DontRequireReceiver);
	}

}
