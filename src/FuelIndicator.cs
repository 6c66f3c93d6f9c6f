/*
 * Counts a level's fuel time down, shows what is left as a bar that shrinks and changes colour,
 * and messages a receiver when the time runs out. StartCounting refills to totalTime and starts
 * the per-frame countdown, FillIndicator adds or removes a fraction of the total while counting,
 * and ControlCounter stops counting and fires OnTimeOver once the time reaches zero. The bar is
 * redrawn only on frames that raised the updateGraphics flag. At or below a set percentage an
 * alarm sound repeats, and its interval shortens as the fuel drops.
 */
using System;
using UnityEngine;

public class FuelIndicator : MonoBehaviour
{
	public GameObject eventReceiver;
	public string onTimeOverFuncName;
	public ScenarioDebugLabel debugLabel;
	public SoundSettings soundSettings;
	
	public float totalTime = 120.0f;
	public GraphicSettings graphicSettings = new GraphicSettings();
	public bool displayDebugTimer = true;
	private float currentTime;
	private bool isCounting;
	private bool updateGraphics;
	private Timer debugTimer = new Timer();
	private float debugTotalTime = 0.0f;
	private float soundTimer;

	public FuelIndicator()
	{
		// Creates five colour stops, each defaulting to white at onPercent 1.
		graphicSettings.colors = new PercentColor[5];
		
		for(int i=0; i<graphicSettings.colors.Length; i++)
		{
			graphicSettings.colors[i] = new PercentColor();
		}
	}

	// Use this for initialization
	void Start()
	{
		currentTime = totalTime;
		updateGraphics = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		UpdateCounter();
		UpdateGraphics();
		UpdateDebugInfo();
	}
	
	public void ResetForNewLevel(float totalTime)
	{
		// Redraws at once instead of waiting for the next Update, and clears the alarm timer so
		// the next low-fuel alarm plays on its first eligible frame.
		this.totalTime = totalTime;
		this.currentTime = totalTime;
		this.updateGraphics = true;
		
		UpdateGraphics();
		
		this.soundTimer = 0.0f;
	}
	
	public void StartCounting()
	{
		currentTime = totalTime;
		isCounting = true;
		
		debugTimer.Restart();
	}
	
	public void StopCounting()
	{
		isCounting = false;
	}
	
	public float GetCurrentPercent()
	{
		// Fraction of fuel left, 1 when full and 0 when empty; totalTime must be non-zero.
		return currentTime / totalTime;
	}
	
	public void FadeIn()
	{
		// Stopping first makes the fade clip start from its beginning even if another fade is
		// playing.
		graphicSettings.fadingAniHandler.Stop();
		graphicSettings.fadingAniHandler.Play(graphicSettings.fadeInAniName);
	}
	
	public void FadeOut()
	{
		graphicSettings.fadingAniHandler.Stop();
		graphicSettings.fadingAniHandler.Play(graphicSettings.fadeOutAniName);
	}
	
	public void FillIndicator(float relFillPercent)
	{
		// Ignored unless counting. relFillPercent is a fraction of the total, so with totalTime
		// 120 a value of 0.25 adds 30 seconds and -0.1 removes 12; the result is clamped to
		// 0..totalTime, and reaching zero ends the count.
		if(!isCounting)
		{
			return;
		}
		
		currentTime += totalTime * relFillPercent;
		updateGraphics = true;
		
		if(currentTime > totalTime)
		{
			currentTime = totalTime;
		}
		else if(currentTime < 0.0f)
		{
			currentTime = 0.0f;
		}
		
		ControlCounter();
	}

	private void UpdateDebugInfo()
	{
		// Built only when both this component's flag and the global debug mode are on.
		if(!displayDebugTimer || !HillrideDebugMode.isDebug)
		{
			return;
		}
		
		string info = string.Empty;
		
		info += "Timer:            " + TimeSpan.FromSeconds(debugTotalTime).ToString() + "\n";
		info += "TotalLevelTime: " + Global.GetDisplayedFloat(totalTime) + " sec\n";
		info += "CurrentTime:    " + Global.GetDisplayedFloat(currentTime) + " sec\n";
		info += "Current %:      " + Global.GetDisplayedFloat(GetCurrentPercent() * 100.0f) + " %\n";
		
		
		debugLabel.SetText("FuelIndicator", info);
	}
	
	private void UpdateCounter()
	{
		if(!isCounting)
		{
			return;
		}
		
		currentTime -= Time.deltaTime;
		updateGraphics = true;
		debugTotalTime = debugTimer.GetTotalTime();
		
		ControlCounter();
		
		// The percentage is truncated, so 19.8 percent counts as 19.
		int percent = (int)(GetCurrentPercent() * 100.0f);
		
		if(percent <= soundSettings.atPercent)
		{
			// The alarm timer runs only while at or below atPercent; each time it expires a sound
			// plays and the next interval is chosen.
			soundTimer -= Time.deltaTime;
			
			if(soundTimer <= 0.0f)
			{
				SoundsCollection.PlaySoundFxStatic(soundSettings.type);
				// The interval eases from rateBegin toward rateEnd as fuel falls: with the
				// defaults 20, 2 and 0.5, at 10 percent relValue is 0.5 squared, 0.25, giving 0.5
				// + 0.25 * 1.5 = 0.875 seconds, while at 20 percent it is 2 seconds and at 0
				// percent 0.5 seconds.
				float relValue = ((float)percent / (float)soundSettings.atPercent);
				relValue *= relValue;
				soundTimer = Mathf.Lerp(soundSettings.rateEnd, soundSettings.rateBegin, relValue);
			}
		}
	}
	
	private void ControlCounter()
	{
		if(!isCounting)
		{
			return;
		}
		
		// Clamps to zero before sending the time-over message, so the bar and percent do not show
		// negative fuel.
		if(currentTime <= 0.0f)
		{
			currentTime = 0.0f;
			OnTimeOver();
		}
	}
	
	private void OnTimeOver()
	{
		// Counting stops before the message, so a receiver that calls StartCounting from its
		// handler is not overridden afterwards.
		isCounting = false;
	
		if(eventReceiver != null)
		{
			eventReceiver.SendMessage(onTimeOverFuncName, null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateGraphics()
	{
		if(!updateGraphics)
		{
			return;
		}
		
		float currentPercent = GetCurrentPercent();
		Color currentColor = GetCurrentColor();
		
		graphicSettings.barMeshRenderer.material.color = currentColor;
		
		Material mat = graphicSettings.barMeshRenderer.material;
		
		// Only x is replaced; y and z come from the renderer's own transform. The x scale moves
		// linearly from emptyScaleValue at 0 percent to fullScaleValue at 100 percent, so empty
		// 0.1, full 1 and 50 percent give 0.55.
		Vector3 currentScale = graphicSettings.barMeshRenderer.transform.localScale;
		float scaleValue = graphicSettings.emptyScaleValue + 
			(currentPercent * (graphicSettings.fullScaleValue - graphicSettings.emptyScaleValue));
		
		currentScale.x = scaleValue;
	
		graphicSettings.scaleObject.localScale = currentScale;
		mat.mainTextureScale = new Vector2(scaleValue, mat.mainTextureScale.y);
		
		updateGraphics = false;
	}
	
	private Color GetCurrentColor()
	{
		float realPercent = GetCurrentPercent();
		
		PercentColor higherColor = GetPercentColor(realPercent, SearchDirection.higher);
		PercentColor lowerColor = GetPercentColor(realPercent, SearchDirection.lower);
		
		// Blends between the nearest stops above and below the current fraction. The position is
		// inverted so t is 1 at the lower stop and 0 at the upper: with stops 0.25 and 0.75 and
		// fuel 0.5, (0.5 - 0.25) / 0.5 - 1 = -0.5, negated to 0.5, then SmoothStep eases it before
		// lerping from the higher colour to the lower one.
		float inverseRealPercent = (realPercent - lowerColor.onPercent) / (higherColor.onPercent - lowerColor.onPercent) - 1.0f;
		inverseRealPercent *= -1.0f;
		
		return Color.Lerp(higherColor.color, lowerColor.color, 
			Mathf.SmoothStep(0.0f, 1.0f, inverseRealPercent));
	}
	
	/// <summary>
	/// Returns the stop nearest onPercent on the requested side, strictly above for higher and
	/// strictly below for lower; with stops 0, 0.25, 0.5, 0.75 and 1 and a value of 0.6, higher
	/// picks 0.75 and lower picks 0.5.
	/// </summary>
	private PercentColor GetPercentColor(float onPercent, SearchDirection direction)
	{
		int percentColorIndex = -1;
		
		// A full tank looking higher, or an empty one looking lower (below), has no stop strictly
		// beyond it, so the stop with the largest or smallest onPercent is returned instead.
		if(onPercent >= 1.0f && direction == SearchDirection.higher)
		{
			percentColorIndex = 0;
			
			for(int i=0; i<graphicSettings.colors.Length; i++)
			{
				if(graphicSettings.colors[i].onPercent > graphicSettings.colors[percentColorIndex].onPercent)
				{
					percentColorIndex = i;
				}
			}
			
			return graphicSettings.colors[percentColorIndex];
		}
		
		if(onPercent <= 0.0f && direction == SearchDirection.lower)
		{
			percentColorIndex = 0;
			
			for(int i=0; i<graphicSettings.colors.Length; i++)
			{
				if(graphicSettings.colors[i].onPercent < graphicSettings.colors[percentColorIndex].onPercent)
				{
					percentColorIndex = i;
				}
			}
			
			return graphicSettings.colors[percentColorIndex];
		}
		
		for(int i=0; i<graphicSettings.colors.Length; i++)
		{
			switch(direction)
			{
				case SearchDirection.lower:
					// Keeps the largest onPercent that is still below the target.
					if(graphicSettings.colors[i].onPercent < onPercent && percentColorIndex != i)
					{
						if(percentColorIndex < 0)
						{
							percentColorIndex = i;
						}
						else
						{
							if(graphicSettings.colors[i].onPercent > graphicSettings.colors[percentColorIndex].onPercent)
							{
								percentColorIndex = i;
							}
						}
					}
					break;
				case SearchDirection.higher:
					// Keeps the smallest onPercent that is still above the target.
					if(graphicSettings.colors[i].onPercent > onPercent && percentColorIndex != i)
					{
						if(percentColorIndex < 0)
						{
							percentColorIndex = i;
						}
						else
						{
							if(graphicSettings.colors[i].onPercent < graphicSettings.colors[percentColorIndex].onPercent)
							{
								percentColorIndex = i;
							}
						}
					}
					break;
			}
		}
		
		return graphicSettings.colors[percentColorIndex];
	}
	
	[Serializable]
	public enum SearchDirection
	{
		lower,
		higher
	}
	
	[Serializable]
	public class PercentColor
	{
		/// <summary>
		/// One colour stop: the colour shown when the fuel fraction equals onPercent, which is a
		/// 0..1 fraction and not a 0..100 value.
		/// </summary>
		public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		public float onPercent = 1.0f;
	}
	
	[Serializable]
	public class GraphicSettings
	{
		public PercentColor[] colors;
		
		public MeshRenderer barMeshRenderer;
		public MeshFilter barMeshFilter;
		public Transform scaleObject;
		/// <summary>
		/// Bar x scale at empty and at full; scales in between are interpolated linearly.
		/// </summary>
		public float emptyScaleValue;
		public float fullScaleValue = 1.0f;
		
		public Animation fadingAniHandler;
		public string fadeInAniName = string.Empty;
		public string fadeOutAniName = string.Empty;
	}
	
	[Serializable]
	public class SoundSettings
	{
		public SoundsCollection.SoundType type = SoundsCollection.SoundType.TankAlarm;
		/// <summary>
		/// The alarm starts at or below this whole percent; rateBegin is the repeat interval in
		/// seconds right at that threshold and rateEnd the interval at empty.
		/// </summary>
		public int atPercent = 20;
		public float rateBegin = 2.0f;
		public float rateEnd = 0.5f;
	}
}
