/*
 * When clicked, finds the scene's MainmenuHandler and sends it the configured message with this
 * button's language; if there is no handler, nothing happens.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour 
{
	public UILabel buttonLabel;
	public UISprite buttonIcon;
	public SystemLanguage language = SystemLanguage.English;
	public string functionName = string.Empty;
	
	public void OnButtonClick()
	{
		MainmenuHandler mainmenuHandler = FindObjectOfType(typeof(MainmenuHandler)) as MainmenuHandler;
		
		if(mainmenuHandler != null)
		{
			mainmenuHandler.gameObject.SendMessage(functionName, language, SendMessageOptions.DontRequireReceiver);
		}
	}
}
