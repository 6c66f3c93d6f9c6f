using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static helpers shared by the builders, menus and score displayers.
/// </summary>
public static class Global
{
	/// <summary>
	/// A new empty object; with a parent it sits at the parent's origin, otherwise at the world origin.
	/// </summary>
	public static GameObject CreateEmptyGameObject(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		
		if(parent != null)
		{
			SetParentKeepingLocalPose(go.transform, parent.transform, Vector3.zero, Quaternion.identity, Vector3.one);
		}
		
		return go;
	}
	
	/// <summary>
	/// A named copy of the prefab under the parent, keeping the prefab's own local position,
	/// rotation and scale. callerName only names the caller in the log line when there is no prefab.
	/// </summary>
	public static GameObject InstantiateObject(GameObject prefab, GameObject parent, string name, string callerName)
	{
		if(prefab == null)
		{
			Debug.LogError("Global.InstantiateObject(): " + callerName + " has no prefab for \"" + name + "\".");
			return null;
		}
		
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		go.name = name;
		
		if(parent != null)
		{
			Transform prefabTransform = prefab.transform;
			SetParentKeepingLocalPose(go.transform, parent.transform, prefabTransform.localPosition, prefabTransform.localRotation, prefabTransform.localScale);
		}
		
		return go;
	}
	
	private static void SetParentKeepingLocalPose(Transform child, Transform parent, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		child.parent = parent;
		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}
	
	/// <summary>
	/// The direct children, inactive ones included.
	/// </summary>
	public static GameObject[] GetChilds(GameObject go)
	{
		GameObject[] childs = new GameObject[go.transform.childCount];
		
		for(int i=0; i<childs.Length; i++)
		{
			childs[i] = go.transform.GetChild(i).gameObject;
		}
		
		return childs;
	}
	
	/// <summary>
	/// All descendants, depth first (each child before its own children), inactive ones included;
	/// the object itself is not part of the list.
	/// </summary>
	public static GameObject[] GetDeepChilds(GameObject go)
	{
		List<GameObject> childs = new List<GameObject>();
		AddDeepChilds(go.transform, childs);
		return childs.ToArray();
	}
	
	private static void AddDeepChilds(Transform parent, List<GameObject> childs)
	{
		for(int i=0; i<parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			childs.Add(child.gameObject);
			AddDeepChilds(child, childs);
		}
	}
	
	/// <summary>
	/// The first Animation holding a clip of that name among the descendants; with includeSelf the
	/// object's own Animation is tried first. Null when nothing matches or there is no object.
	/// </summary>
	public static Animation FindAnimationByClipNameInChilds(GameObject go, string clipName, bool includeSelf)
	{
		if(go == null)
		{
			return null;
		}
		
		if(includeSelf && HasClip(go, clipName))
		{
			return go.animation;
		}
		
		foreach(GameObject child in GetDeepChilds(go))
		{
			if(HasClip(child, clipName))
			{
				return child.animation;
			}
		}
		
		return null;
	}
	
	private static bool HasClip(GameObject go, string clipName)
	{
		return go.animation != null && go.animation.GetClip(clipName) != null;
	}
	
	/// <summary>
	/// A value for debug texts, with two decimals: 12.3456 gives "12.35".
	/// </summary>
	public static string GetDisplayedFloat(float value)
	{
		return value.ToString("0.00");
	}
	
	/// <summary>
	/// The enum value of that name, e.g. "German" gives SystemLanguage.German. Throws for an
	/// unknown name.
	/// </summary>
	public static T GetEnumValueByString<T>(string value)
	{
		return (T)Enum.Parse(typeof(T), value);
	}
	
	/// <summary>
	/// True on the iPhone and Android players.
	/// </summary>
	public static bool IsMobileDevice()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	}
}
