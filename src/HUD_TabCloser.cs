/*
 * Makes its object a close control for one tab of an HUD_Tabmenu: at Start it adds a
 * UIButtonMessage that calls OnTabClose on the chosen trigger. Unless triggers are being ignored,
 * OnTabClose passes the tab's button object to an optional receiver and then asks the tab menu to
 * close that tab.
 */
using UnityEngine;

public class HUD_TabCloser : MonoBehaviour 
{
	public GameObject tabButtonObject;
	public HUD_Tabmenu associatedTabmenu;
	
	public GameObject eventReceiver;
	public string functionName;
	
	public UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick;
	
	private UIButtonMessage tabCallback = null;
	
	private bool ignoringTriggers = false;
	
	public bool IgnoringTriggers
	{
		get
		{
			return ignoringTriggers;
		}
		set
		{
			ignoringTriggers = value;
		}
	}

	// Use this for initialization
	void Start () 
	{
		CreateCallbackComponents();
	}

	private void CreateCallbackComponents()
	{	
		if(tabCallback == null)
		{
			tabCallback = gameObject.AddComponent<UIButtonMessage>();
		}

		tabCallback.target = gameObject;
		tabCallback.functionName = "OnTabClose";
		tabCallback.trigger = trigger;
		tabCallback.includeChildren = false;
	}
	
	public void OnTabClose()
	{
		if(ignoringTriggers)
		{
			return;
		}
		
		if(eventReceiver != null)
		{
			eventReceiver.SendMessage(functionName, tabButtonObject, SendMessageOptions.DontRequireReceiver);
		}
		
		associatedTabmenu.OnTabClose(tabButtonObject);
	}
}
