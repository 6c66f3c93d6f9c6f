using UnityEngine;

/// <summary>
/// Keeps its object across scene loads. When a loaded scene brings another object of the same name
/// with this component, the one already kept dominates: the newcomer is destroyed at once in its
/// Awake, so its other components never start and the kept state (e.g. StoryHandler's) stays.
/// Best placed as the first component of the root object.
/// </summary>
public class IndestructibleDominatingGameObject : MonoBehaviour
{
	void Awake()
	{
		foreach(IndestructibleDominatingGameObject other in FindObjectsOfType(typeof(IndestructibleDominatingGameObject)))
		{
			if(other != this && other.name == name)
			{
				DestroyImmediate(gameObject);
				return;
			}
		}
		
		DontDestroyOnLoad(gameObject);
	}
}
