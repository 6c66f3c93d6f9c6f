using UnityEngine;

/// Only meant to be added from the editor.
[AddComponentMenu("Effects/SetRenderQueue")]
[RequireComponent(typeof(Renderer))]
public class SetRenderQueue : MonoBehaviour
{
	public int[] queues;
	public int queue = 1;
	/// <summary>
	/// Having Start lets the component's enabled checkbox appear in the inspector.
	/// </summary>
	protected void Start () {}
}
