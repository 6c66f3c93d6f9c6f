using UnityEngine;

/// <summary>
/// Small script to tag buttons with an index so that we can get know which one the player clicked.
/// </summary>

public class HUD_ButtonIndex : MonoBehaviour
{
    /// <summary>
    /// -1 marks the index as unset; an Inspector value overrides it.
    /// </summary>
    public int index = -1;
}
