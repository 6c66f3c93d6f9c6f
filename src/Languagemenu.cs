/*
 * Fills a grid with one LanguageButton per language from LocaHandler and sets each button's
 * language, label text and flag sprite. Rows are rebuilt on Start, and on enable when
 * LocaHandler's update flag is set. Each rebuild destroys the previous rows before creating new
 * ones, then repositions the grid.
 */
using UnityEngine;

public class Languagemenu : MonoBehaviour 
{
	public UIGrid gridRoot;
	public GameObject itemPrefab;
	
	private GameObject[] items;
	private LanguageFlagAssigner flagAssigner;
	
	// Use this for initialization
	void Start()
	{
		UpdateItems();
	}
	
	void OnEnable()
	{
		if(LocaHandler.GetLanguagemenuUpdateFlag())
		{
			UpdateItems();
		}
	}
	
	public void UpdateItems()
	{
		if(items != null)
		{
			for(int i=0; i<items.Length; i++)
			{
				DestroyImmediate(items[i]);
			}
		}
		
		SystemLanguage[] languageList = LocaHandler.GetLanguageList();
		
		if(flagAssigner == null)
		{
			// The flag assigner is fetched once and reused across rebuilds.
			flagAssigner = LocaHandler.GetFlagAssigner();
		}
		
		items = new GameObject[languageList.Length];
		
		for(int i=0; i<languageList.Length; i++)
		{
			GameObject language = Global.InstantiateObject(itemPrefab, 
				gridRoot.gameObject, string.Empty + i + " " + languageList[i].ToString() + " (Button)", name);
			
			LanguageButton languageButton = language.GetComponent<LanguageButton>();
			
			languageButton.language = languageList[i];
			languageButton.buttonLabel.text = languageList[i].ToString();
			languageButton.buttonIcon.spriteName = flagAssigner.GetSpriteNameByLanguage(languageList[i]);
			
			items[i] = language;
		}
		
		gridRoot.Reposition();
	}
}
