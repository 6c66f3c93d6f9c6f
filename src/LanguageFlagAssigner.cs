using UnityEngine;

/// <summary>
/// Maps each language to the name of its flag sprite; the pairs are set in the scene.
/// </summary>
public class LanguageFlagAssigner : MonoBehaviour
{
	[System.Serializable]
	public class Flag
	{
		public SystemLanguage language;
		public string spriteName;
	}
	
	public Flag[] flags;
	
	/// <summary>
	/// Empty for a language without a flag.
	/// </summary>
	public string GetSpriteNameByLanguage(SystemLanguage language)
	{
		foreach(Flag flag in flags)
		{
			if(flag.language == language)
			{
				return flag.spriteName;
			}
		}
		
		return string.Empty;
	}
}
