using UnityEngine;

/// <summary>
/// Put on a coin, souvenir or fuel can by its handler. When the character's collider enters the
/// pick-up's trigger collider, the receiver gets functionName with the pick-up as argument.
/// </summary>
public class PickUpTrigger : MonoBehaviour
{
	public GameObject receiver = null;
	public string functionName = string.Empty;
	
	void OnTriggerEnter(Collider other)
	{
		// Only the character's own collider collects; its stunt and out-of-field colliders sit on
		// other objects.
		if(other.GetComponent<CharacterController>() == null)
		{
			return;
		}
		
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	public static void AddTo(GameObject pickUp, GameObject receiver, string functionName)
	{
		PickUpTrigger trigger = pickUp.AddComponent<PickUpTrigger>();
		trigger.receiver = receiver;
		trigger.functionName = functionName;
	}
}
