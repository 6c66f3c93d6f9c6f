using UnityEngine;

/// <summary>
/// The background behind the terrain, drawn just before it. Fades out when the character leaves
/// the ramp and is back for the next level.
/// </summary>
public class TerrainBackgroundHandler : MonoBehaviour
{
	/// <summary>
	/// Seconds from fully shown to gone.
	/// </summary>
	public float fadeOutDuration = 1.0f;
	
	private bool isFadingOut = false;
	private float alpha = 1.0f;
	
	void Update()
	{
		if (!isFadingOut) {
			return;
		}
		alpha -= Time.deltaTime / fadeOutDuration;
		if (alpha <= 0) {
			alpha = 0;
			isFadingOut = false;
		}
		SetAlpha(alpha);
	}
	
	public void ResetForNewLevel()
	{
		isFadingOut = false;
		alpha = 1.0f;
		SetAlpha(alpha);
	}
	
	public void SetRenderQueue(int queue)
	{
		renderer.material.renderQueue = queue;
	}
	
	public void StartFadingOut()
	{
		isFadingOut = true;
	}
	
	private void SetAlpha(float value)
	{
		Color color = renderer.material.color;
		color.a = value;
		renderer.material.color = color;
	}
}
