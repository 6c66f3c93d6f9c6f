// Replacement of the UI toolkit's grid (outside code): lays its active children out one under the other,
// cellHeight apart, on Reposition() or on the next Update after repositionNow is set.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 100.0f;
	public bool repositionNow = false;

	void Update()
	{
		if(repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		int row = 0;

		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);

			if(child.gameObject.activeSelf)
			{
				child.localPosition = new Vector3(0.0f, -cellHeight * row, child.localPosition.z);
				row++;
			}
		}
	}
}
