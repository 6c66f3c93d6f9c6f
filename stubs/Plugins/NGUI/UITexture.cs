// Replacement of the UI toolkit's texture widget (outside code): holds the material it draws with.
using UnityEngine;

public class UITexture : MonoBehaviour
{
	public Material material;
}
