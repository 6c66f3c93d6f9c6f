using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key for each language, read once from Resources/Localization.txt: tab-separated, the
/// first line "key" and then the language names (SystemLanguage values), every other line a key and
/// its text in each of those languages. The current language is one for the whole game, so the
/// static calls work before and without the scene's LocaHandler; the first language of the file is
/// current until SetLanguage. Scene labels whose text is a key show its text: on Start, after each
/// scene load and on SetLanguage(..., true).
/// </summary>
public class LocaHandler : MonoBehaviour
{
	private static SystemLanguage[] languages;
	private static Dictionary<string, string[]> texts;
	private static int languageIndex;
	private static bool languagemenuUpdateFlag;
	/// <summary>
	/// The key of each translated label, so it can be translated again.
	/// </summary>
	private static Dictionary<UILabel, string> labelKeys = new Dictionary<UILabel, string>();
	
	public SystemLanguage currentLanguage
	{
		get
		{
			LoadTexts();
			return languages[languageIndex];
		}
	}
	
	void Start()
	{
		UpdateSceneTexts();
	}
	
	void OnLevelWasLoaded(int level)
	{
		UpdateSceneTexts();
	}
	
	/// <summary>
	/// The text of a key set in the scene (achievement, level and scenario names); the same as
	/// GetTextByKey.
	/// </summary>
	public static string GetText(string text)
	{
		return GetTextByKey(text);
	}
	
	/// <summary>
	/// The key's text in the current language; a key that is not in the file comes back unchanged
	/// (so plain texts pass through), a missing (null) key as an empty text.
	/// </summary>
	public static string GetTextByKey(string key)
	{
		if(key == null)
		{
			return string.Empty;
		}
		
		LoadTexts();
		
		string[] row;
		if(texts.TryGetValue(key, out row) && languageIndex < row.Length)
		{
			return row[languageIndex];
		}
		
		return key;
	}
	
	/// <summary>
	/// A language that is not in the file falls back to the file's first language. Every change
	/// raises the flag that makes the language menu rebuild; with updateSceneTexts the labels of the
	/// scene are translated at once.
	/// </summary>
	public static void SetLanguage(SystemLanguage language, bool updateSceneTexts)
	{
		LoadTexts();
		
		int newIndex = System.Array.IndexOf(languages, language);
		if(newIndex < 0)
		{
			newIndex = 0;
		}
		
		if(newIndex != languageIndex)
		{
			languageIndex = newIndex;
			languagemenuUpdateFlag = true;
		}
		
		if(updateSceneTexts)
		{
			UpdateSceneTexts();
		}
	}
	
	/// <summary>
	/// The languages of the file, in its order.
	/// </summary>
	public static SystemLanguage[] GetLanguageList()
	{
		LoadTexts();
		return (SystemLanguage[])languages.Clone();
	}
	
	public static LanguageFlagAssigner GetFlagAssigner()
	{
		return FindObjectOfType(typeof(LanguageFlagAssigner)) as LanguageFlagAssigner;
	}
	
	/// <summary>
	/// True once after each language change; reading it clears it.
	/// </summary>
	public static bool GetLanguagemenuUpdateFlag()
	{
		bool flag = languagemenuUpdateFlag;
		languagemenuUpdateFlag = false;
		return flag;
	}
	
	/// <summary>
	/// Translates every label (inactive ones too) whose text is a key, or was one before.
	/// </summary>
	private static void UpdateSceneTexts()
	{
		LoadTexts();
		
		Dictionary<UILabel, string> newLabelKeys = new Dictionary<UILabel, string>();
		
		foreach(UILabel label in Resources.FindObjectsOfTypeAll(typeof(UILabel)))
		{
			string key;
			if(!labelKeys.TryGetValue(label, out key))
			{
				key = label.text;
			}
			
			if(key != null && texts.ContainsKey(key))
			{
				newLabelKeys[label] = key;
				label.text = GetTextByKey(key);
			}
		}
		
		labelKeys = newLabelKeys;
	}
	
	private static void LoadTexts()
	{
		if(texts != null)
		{
			return;
		}
		
		TextAsset file = Resources.Load("Localization") as TextAsset;
		string[] lines = file.text.Split('\n');
		
		string[] header = lines[0].TrimEnd('\r').Split('\t');
		languages = new SystemLanguage[header.Length - 1];
		for(int i=0; i<languages.Length; i++)
		{
			languages[i] = Global.GetEnumValueByString<SystemLanguage>(header[i + 1]);
		}
		
		texts = new Dictionary<string, string[]>();
		for(int i=1; i<lines.Length; i++)
		{
			string[] columns = lines[i].TrimEnd('\r').Split('\t');
			if(columns[0].Length == 0)
			{
				continue;
			}
			
			string[] row = new string[columns.Length - 1];
			System.Array.Copy(columns, 1, row, 0, row.Length);
			texts[columns[0]] = row;
		}
	}
}
