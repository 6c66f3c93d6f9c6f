using UnityEngine;

/// <summary>
/// Extensions of GameObject for log lines.
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// The object's path from its root, e.g. "UI Root/Camera/Menu".
	/// </summary>
	public static string GetHierarchyName(this GameObject go)
	{
		string hierarchyName = go.name;
		
		for(Transform parent = go.transform.parent; parent != null; parent = parent.parent)
		{
			hierarchyName = parent.name + "/" + hierarchyName;
		}
		
		return hierarchyName;
	}
}
