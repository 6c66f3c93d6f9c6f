/*
 * Blends fog color, ambient light, camera background, a light's color and a background material's
 * color between per-level presets. StartFading stores the old and new level index and resets
 * progress to zero. Each frame, UpdateFading advances the progress and TransferFadings writes an
 * eased mix of the two presets to the scene. All five color arrays share the same level index, so
 * each needs an entry for every level passed in.
 */
using UnityEngine;

public class AmbientFader : MonoBehaviour
{
    //
    // public access
    //

    public Color[] levelFogColors;

    public GameObject bgTexObject;
    public Camera camera3D;
    public Color[] levelBgTexColors;

    public Light lightObject;

    public Color[] lightColors;
    public Color[] ambientColors;

    //
    // privates
    //

    private int currentLevel = 0;
    private int prevLevel = 0;

    public float fadeSpeed = 1f;
    float currentFade = 1f;

    //
    // update for per frame
    //

    void Update()
    {
        UpdateFading();
        TransferFadings();
    }

    //
    // StartFading interface
    //
    public void StartFading(int toLevelIndex)
    {
        // If a fade is still running, the new fade starts from the previous target preset, not
        // from the blended color on screen.
        prevLevel = currentLevel;
        currentLevel = toLevelIndex;
        currentFade = 0f;
    }

    //
    // internal frame update
    //
    void UpdateFading()
    {
        if (currentFade >= 1.0)
            return;

        // With fadeSpeed 1 a full fade takes one second of game time, and with fadeSpeed 2 it
        // takes half a second.
        currentFade += fadeSpeed * Time.deltaTime;

        if (currentFade > 1.0)
            currentFade = 1.0f;
    }

    //
    // transfer ambient and fading settings from array to objects
    //
    void TransferFadings()
    {
        Color fogColor, bgTexColor, lightColor, ambientColor;

        if (currentFade >= 1f)
        {
            fogColor = levelFogColors[currentLevel];
            bgTexColor = levelBgTexColors[currentLevel];
            lightColor = lightColors[currentLevel];
            ambientColor = ambientColors[currentLevel];
        }
        else
        {
            float ct = Mathf.SmoothStep(0f, 1f, currentFade);

            fogColor = Color.Lerp(levelFogColors[prevLevel], levelFogColors[currentLevel], ct);
            bgTexColor = Color.Lerp(levelBgTexColors[prevLevel], levelBgTexColors[currentLevel], ct);
            lightColor = Color.Lerp(lightColors[prevLevel], lightColors[currentLevel], ct);
            ambientColor = Color.Lerp(ambientColors[prevLevel], ambientColors[currentLevel], ct);
        }

		RenderSettings.fogColor = fogColor;
		RenderSettings.ambientLight = ambientColor;
		camera3D.backgroundColor = fogColor;
        lightObject.color = lightColor;
        bgTexObject.renderer.material.color = bgTexColor;
	}
}
