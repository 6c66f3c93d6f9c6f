// Plain stand-in of the push-messaging service's component (outside code and a server): it holds the count of
// unread messages as an inspector value and hands it to the mail button's SetMailCount when it starts, after
// each scene load and whenever the count changes; OpenAppoxeeMsgBox logs the message box, then the messages
// count as read.
using UnityEngine;

public class AppoxeeService : MonoBehaviour
{
	public int unreadMessages;

	private int handedCount;

	void Start()
	{
		HandMailCount();
	}

	void OnLevelWasLoaded(int level)
	{
		HandMailCount();
	}

	void Update()
	{
		if(unreadMessages != handedCount)
		{
			HandMailCount();
		}
	}

	void OpenAppoxeeMsgBox()
	{
		Debug.Log("Appoxee message box opened with " + unreadMessages + " messages");
		unreadMessages = 0;
		HandMailCount();
	}

	/// <summary>
	/// The mail button is mostly inactive, where a message reaches nothing: its SetMailCount is called by name.
	/// </summary>
	private void HandMailCount()
	{
		handedCount = unreadMessages;

		foreach(Object script in Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour)))
		{
			System.Reflection.MethodInfo method = script.GetType().GetMethod("SetMailCount", new System.Type[] { typeof(int) });

			if(method != null)
			{
				method.Invoke(script, new object[] { unreadMessages });
			}
		}
	}
}
