using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cubic Bezier spline through m_points. Each point holds its handles relative to itself: m_prevctrl
/// points towards the previous point, m_nextctrl towards the next one.
/// </summary>
[Serializable]
public class BezierSpline : BaseSpline
{
	/// <summary>
	/// Samples per segment for the arc length table.
	/// </summary>
	private const int SAMPLES_PER_SEGMENT = 16;
	
	[Serializable]
	public class BezierSplinePoint
	{
		public Vector3 m_point;
		public Vector3 m_prevctrl;
		public Vector3 m_nextctrl;
		public SplinePointType m_type = SplinePointType.Smooth;
	}
	
	public List<BezierSplinePoint> m_points = new List<BezierSplinePoint>();
	
	/// <summary>
	/// arcLengths[j] is the distance from the start to sample j; sample j lies in segment
	/// j / SAMPLES_PER_SEGMENT at t = (j % SAMPLES_PER_SEGMENT) / SAMPLES_PER_SEGMENT.
	/// </summary>
	[NonSerialized]
	private float[] arcLengths = new float[0];
	
	public override float Length
	{
		get { return arcLengths.Length > 0 ? arcLengths[arcLengths.Length - 1] : 0; }
	}
	
	public void AppendPoint(Vector3 point)
	{
		BezierSplinePoint p = new BezierSplinePoint();
		p.m_point = point;
		m_points.Add(p);
	}
	
	public void RemoveAllPoints()
	{
		m_points.Clear();
		arcLengths = new float[0];
	}
	
	/// <summary>
	/// Gives Smooth points handles along the line from their previous to their next neighbour, a
	/// third of the distance to each neighbour long (end points use themselves as the missing
	/// neighbour), then measures the arc.
	/// </summary>
	public override void Build()
	{
		int count = m_points.Count;
		for (int i = 0; i < count; i++) {
			BezierSplinePoint p = m_points[i];
			if (p.m_type != SplinePointType.Smooth) {
				continue;
			}
			Vector3 prev = m_points[SplineUtil.ClampIndex(i - 1, count)].m_point;
			Vector3 next = m_points[SplineUtil.ClampIndex(i + 1, count)].m_point;
			Vector3 dir = (next - prev).normalized;
			p.m_prevctrl = -dir * ((p.m_point - prev).magnitude / 3f);
			p.m_nextctrl = dir * ((next - p.m_point).magnitude / 3f);
		}
		
		if (count < 2) {
			arcLengths = new float[count];
			return;
		}
		arcLengths = new float[(count - 1) * SAMPLES_PER_SEGMENT + 1];
		Vector3 last = m_points[0].m_point;
		for (int j = 1; j < arcLengths.Length; j++) {
			Vector3 pos = GetSegmentPosition((j - 1) / SAMPLES_PER_SEGMENT, (float)((j - 1) % SAMPLES_PER_SEGMENT + 1) / SAMPLES_PER_SEGMENT);
			arcLengths[j] = arcLengths[j - 1] + (pos - last).magnitude;
			last = pos;
		}
	}
	
	protected override Vector3 GetPositionOnArc(float distance)
	{
		if (m_points.Count == 0) {
			return Vector3.zero;
		}
		if (arcLengths.Length < 2) {
			return m_points[0].m_point;
		}
		// First sample at or past the distance, kept inside the table.
		int j = Array.BinarySearch(arcLengths, distance);
		if (j < 0) {
			j = ~j;
		}
		j = Mathf.Clamp(j, 1, arcLengths.Length - 1);
		float sampleLength = arcLengths[j] - arcLengths[j - 1];
		float fraction = sampleLength > 0 ? Mathf.Clamp01((distance - arcLengths[j - 1]) / sampleLength) : 0;
		float u = (j - 1 + fraction) / SAMPLES_PER_SEGMENT;
		int segment = (int)Mathf.Min(u, m_points.Count - 2);
		return GetSegmentPosition(segment, u - segment);
	}
	
	private Vector3 GetSegmentPosition(int segment, float t)
	{
		BezierSplinePoint a = m_points[segment];
		BezierSplinePoint b = m_points[segment + 1];
		Vector3 p0 = a.m_point;
		Vector3 p1 = a.m_point + a.m_nextctrl;
		Vector3 p2 = b.m_point + b.m_prevctrl;
		Vector3 p3 = b.m_point;
		float s = 1 - t;
		return p0 * (s * s * s) + p1 * (3 * s * s * t) + p2 * (3 * s * t * t) + p3 * (t * t * t);
	}
}
