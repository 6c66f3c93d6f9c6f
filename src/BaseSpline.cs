using System;
using UnityEngine;

/// <summary>
/// A spline that can be walked by distance along its arc. Derived splines build their arc length and
/// answer positions for a distance between 0 and Length; the wrap mode decides what distances outside
/// that range mean (see SplineUtil.WrapPosition).
/// </summary>
[Serializable]
public abstract class BaseSpline
{
	/// <summary>
	/// Smooth points get their handles computed by Build; Bezier points keep the handles they hold.
	/// </summary>
	public enum SplinePointType
	{
		Smooth,
		Bezier
	}
	
	public enum SplineWrapMode
	{
		Once,
		Loop,
		PingPong,
		Repeat
	}
	
	public SplineWrapMode wrapMode = SplineWrapMode.Once;
	
	/// <summary>
	/// Arc length as of the last Build.
	/// </summary>
	public abstract float Length { get; }
	
	public abstract void Build();
	
	/// <summary>
	/// The point at the given arc distance, 0 to Length.
	/// </summary>
	protected abstract Vector3 GetPositionOnArc(float distance);
	
	/// <summary>
	/// Walks from the start towards the end.
	/// </summary>
	public SplineIterator GetIterator()
	{
		return new SplineIterator(this, 0, false);
	}
	
	/// <summary>
	/// Walks from the end towards the start.
	/// </summary>
	public SplineIterator GetReverseIterator()
	{
		return new SplineIterator(this, Length, true);
	}
	
	public class SplineIterator
	{
		private BaseSpline spline;
		private float position;
		private bool reverse;
		
		public SplineIterator(BaseSpline spline, float position, bool reverse)
		{
			this.spline = spline;
			this.position = position;
			this.reverse = reverse;
		}
		
		public Vector3 GetPosition()
		{
			return spline.GetPositionOnArc(SplineUtil.WrapPosition(spline.wrapMode, position, spline.Length));
		}
		
		/// <summary>
		/// Moves dist along the arc in the iterator's direction.
		/// </summary>
		public void Iterate(float dist)
		{
			position += reverse ? -dist : dist;
		}
	}
}
