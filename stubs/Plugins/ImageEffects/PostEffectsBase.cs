// Plain stand-in of the engine's image-effects base class (outside code): a behaviour that can be switched off.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
}
