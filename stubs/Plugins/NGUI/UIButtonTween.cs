// Replacement of the UI toolkit's click-to-tween component (outside code): Play(forward) plays the
// UITweeners of tweenTarget (and of its children with includeChildren) forward, or in reverse when
// playDirection is Reverse; a forward play first activates an inactive target (as the toolkit does on
// this engine version: the target, then its children the same way only when none of them is active), and
// disableWhenFinished deactivates the target alone once all those tweeners end in the named direction.
// A click (the engine message "OnClick") plays it forward while the component is enabled.
using UnityEngine;
using AnimationOrTween;

public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public bool includeChildren = false;
	public Direction playDirection = Direction.Forward;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;

	UITweener[] playing;
	bool playedForward;

	void OnClick()
	{
		if(enabled)
		{
			Play(true);
		}
	}

	public void Play(bool forward)
	{
		if(playDirection == Direction.Reverse)
		{
			forward = !forward;
		}

		if(forward && !tweenTarget.activeSelf)
		{
			Activate(tweenTarget);
		}

		playing = includeChildren ? tweenTarget.GetComponentsInChildren<UITweener>() : tweenTarget.GetComponents<UITweener>();
		playedForward = forward;

		for(int i = 0; i < playing.Length; i++)
		{
			playing[i].onFinished = OnTweenFinished;
			playing[i].Play(forward);
		}
	}

	void OnTweenFinished()
	{
		for(int i = 0; i < playing.Length; i++)
		{
			if(playing[i].enabled)
			{
				return;
			}
		}

		if(disableWhenFinished == (playedForward ? DisableCondition.DisableAfterForward : DisableCondition.DisableAfterReverse))
		{
			tweenTarget.SetActive(false);
		}
	}

	static void Activate(GameObject go)
	{
		go.SetActive(true);

		Transform t = go.transform;

		for(int i = 0; i < t.childCount; i++)
		{
			if(t.GetChild(i).gameObject.activeSelf)
			{
				return;
			}
		}

		for(int i = 0; i < t.childCount; i++)
		{
			Activate(t.GetChild(i).gameObject);
		}
	}
}
