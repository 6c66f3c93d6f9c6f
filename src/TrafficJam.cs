using UnityEngine;

/// <summary>
/// A row of cars placed by EndlessModeTerrainBuilder; its trigger collider spans the row.
/// </summary>
public class TrafficJam : MonoBehaviour
{
	public class Interval
	{
		public float beginX;
		public float endX;
	}
	
	public Collider trafficJamCollider;
	public int numCars;
	
	/// <summary>
	/// The x range the collider covers in the world.
	/// </summary>
	public Interval GetInterval()
	{
		Bounds bounds = trafficJamCollider.bounds;
		
		Interval interval = new Interval();
		interval.beginX = bounds.min.x;
		interval.endX = bounds.max.x;
		return interval;
	}
}
