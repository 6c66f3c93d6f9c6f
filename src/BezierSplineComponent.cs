using UnityEngine;

/// <summary>
/// Holds one BezierSpline on an object.
/// </summary>
public class BezierSplineComponent : MonoBehaviour
{
	[SerializeField]
	private BezierSpline spline = new BezierSpline();
	
	public BezierSpline Spline
	{
		get { return spline; }
	}
}
