// Replacement of the UI toolkit's click-to-message component (outside code): on a click (the engine
// message "OnClick" sent to its object) it sends functionName, with its own object as the argument,
// to target (its own object when target is null), or to target and all its children with includeChildren.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick()
	{
		if(enabled && trigger == Trigger.OnClick)
		{
			Send();
		}
	}

	void Send()
	{
		if(string.IsNullOrEmpty(functionName))
		{
			return;
		}

		GameObject receiver = target != null ? target : gameObject;

		if(includeChildren)
		{
			Transform[] children = receiver.GetComponentsInChildren<Transform>();

			for(int i = 0; i < children.Length; i++)
			{
				children[i].gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
