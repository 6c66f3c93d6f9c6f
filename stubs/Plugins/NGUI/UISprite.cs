// Replacement of the UI toolkit's sprite widget (outside code): holds the name of the shown sprite.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public string spriteName = string.Empty;
}
