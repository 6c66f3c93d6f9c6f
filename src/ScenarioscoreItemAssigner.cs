using UnityEngine;

/// <summary>
/// represents the UI item for used in scenarioscore displays
/// </summary>
public class ScenarioscoreItemAssigner : MonoBehaviour
{
	/// <summary>
	/// Filled by ScenarioscoreDisplayer in sequence 0.
	/// </summary>
	public UILabel levelTitle   = null;
	public UILabel levelscore   = null;
}
