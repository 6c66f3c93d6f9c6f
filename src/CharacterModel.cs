using UnityEngine;

/// <summary>
/// Holds references to an animated mesh and a cases container; the Unity callbacks are empty, so it
/// adds no behaviour of its own.
/// </summary>
public class CharacterModel : MonoBehaviour
{
	public GameObject MeshAni;
	public GameObject CasesContainer;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void LateUpdate()
	{
	}
}
