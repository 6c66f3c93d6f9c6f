using UnityEngine;

public class YetiRunsController : MonoBehaviour {

	public GameObject m_player;
	
	public bool m_started;

	// Use this for initialization
	void Start () {
		m_player = GameObject.Find("Character (Main)");
	}
	
	// Update is called once per frame
	void Update () {
		
		// Once the player comes within 12 units, it keeps running along its right axis at 16 units
		// per second.
		if(m_started)
			transform.position += transform.right * Time.deltaTime*16;
		else if(m_player != null && Vector3.Distance(m_player.transform.position, transform.position) < 12)
		{
			m_started = true;
		}
	}
}
