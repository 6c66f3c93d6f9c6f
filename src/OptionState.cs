/*
 * Stores sound, music, vibration and language settings and applies them. Sound and music flags go
 * to the two collections and to NGUI's volume. A language change updates the localisation handler,
 * the main menu's flag icon and its background texture without reloading. Each setter writes one
 * field and then reapplies.
 */
using UnityEngine;

public class OptionState : MonoBehaviour 
{
	[System.Serializable]
	public class Options
	{
		public bool sound = true;
		public bool music = true;
		public bool vibration = true;

		public SystemLanguage language = SystemLanguage.German;
	}
	
	public SoundsCollection soundCollection;
	public MusicCollection musicCollection;
	
	public OptionState.Options options = new OptionState.Options();
	
	public void TriggerAnOptionUpdate(bool withLoca = false)
	{
		soundCollection.SetOption(this.options.sound);
		musicCollection.SetOption(this.options.music);

		// NGUI sound volume is all or nothing: 1 when sound is on, 0 when off.
		NGUITools.soundVolume = this.options.sound ? 1.0f : 0.0f;

		if( withLoca )
		{
			UpdateLanguage();
		}
	}

	/// <summary>
	/// Updates the language and the main menu graphics to the correct flavor - without reloading the whole scene
	/// </summary>
	public void UpdateLanguage()
	{
		LocaHandler.SetLanguage(this.options.language, true);

		LanguageFlagAssigner flagAssigner = FindObjectOfType(typeof(LanguageFlagAssigner)) as LanguageFlagAssigner;

		MainmenuHandler mmh = FindObjectOfType(typeof(MainmenuHandler)) as MainmenuHandler;
		// The flag icon is updated only when both a LanguageFlagAssigner and a MainmenuHandler
		// exist in the scene.
		if(flagAssigner != null && mmh != null)
		{
			mmh.languageMenuButtonIcon.spriteName = flagAssigner.GetSpriteNameByLanguage(this.options.language);
		}

		Texture2D tex;
		// German selects the DE background; every other language uses the EN one.
		if( this.options.language == SystemLanguage.German )
		{
			tex = (Texture2D)Resources.Load("MainMenuBG_1280_DE");
		}
		else
		{
			tex = (Texture2D)Resources.Load("MainMenuBG_1280_EN");
		}
		
		// The background is located by its full hierarchy path, so renaming or moving any object
		// along that path changes what this finds.
		GameObject mainMenuBackgroundTexture = GameObject.Find("UI Root (2D)/Camera/Anchor (Center)/MenuBackground (Panel)/Background (Scaling)/Background (Texture)");
		
		UITexture textureComp = mainMenuBackgroundTexture.GetComponentInChildren<UITexture>();
		
		if(textureComp != null)
		{
			textureComp.material.mainTexture = tex;
		}
	}

	public void SetSound(bool active)
	{
		options.sound = active;
		this.TriggerAnOptionUpdate(false);
	}

	public void SetMusic(bool active)
	{
		options.music = active;
		this.TriggerAnOptionUpdate(false);
	}

	public void SetVibration(bool active)
	{
		options.vibration = active;
		this.TriggerAnOptionUpdate(false);
	}
	
	public void SetLanguage(SystemLanguage newLanguage)
	{
		options.language = newLanguage;
		this.UpdateLanguage();
	}
}
