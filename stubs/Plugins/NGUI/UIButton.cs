// Replacement of the UI toolkit's button (outside code): marks an object as a clickable button.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
