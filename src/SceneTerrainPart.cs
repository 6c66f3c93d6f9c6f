using UnityEngine;

/// <summary>
/// A terrain part in the scene. Tells the character when it touches or leaves this part, and the
/// terrain handler which part the character touched last.
/// </summary>
public class SceneTerrainPart : MonoBehaviour
{
	/// <summary>
	/// The character's grounded slot for this object, 0 or 1; neighbouring parts use different slots.
	/// </summary>
	public int sceneTerrainIndex;
	public int terrainPartIndex;
	/// <summary>
	/// Not set on terrain that no TerrainHandler placed (the editor's spline terrain).
	/// </summary>
	public TerrainHandler terrainHandler;
	
	void OnCollisionEnter(Collision collision)
	{
		CharacterController character = collision.gameObject.GetComponent<CharacterController>();
		if (character == null) {
			return;
		}
		character.MarkAsTerrainGrounded(sceneTerrainIndex, true);
		if (terrainHandler != null) {
			terrainHandler.MarkAsGroundedTerrainPart(terrainPartIndex);
		}
		character.MarkAsTerrainCollided(collision);
	}
	
	void OnCollisionExit(Collision collision)
	{
		CharacterController character = collision.gameObject.GetComponent<CharacterController>();
		if (character == null) {
			return;
		}
		character.MarkAsTerrainGrounded(sceneTerrainIndex, false);
	}
}
