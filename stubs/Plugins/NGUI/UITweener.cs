// Replacement of the UI toolkit's tween base (outside code): while enabled it moves its factor from 0 to 1
// (or back) over duration seconds of real time, so menus tween while the game is paused; at the end it
// disables itself, sends callWhenFinished, with itself as the argument, to eventReceiver, then calls
// onFinished (set by the UIButtonTween that played it last).
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float duration = 1.0f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	[System.NonSerialized]
	public System.Action onFinished;

	float factor;
	bool forward = true;
	float lastTime;

	public void Play(bool forward)
	{
		this.forward = forward;
		lastTime = Time.realtimeSinceStartup;
		enabled = true;
	}

	void OnEnable()
	{
		lastTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float step = duration > 0.0f ? (now - lastTime) / duration : 1.0f;
		lastTime = now;

		factor = Mathf.Clamp01(forward ? factor + step : factor - step);

		if(factor == (forward ? 1.0f : 0.0f))
		{
			enabled = false;

			if(eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}

			if(onFinished != null)
			{
				onFinished();
			}
		}
	}
}
