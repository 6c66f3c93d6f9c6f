// Replacement of the UI toolkit's text widget (outside code): holds the shown text and its colour.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
}
