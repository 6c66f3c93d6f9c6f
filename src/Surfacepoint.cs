using System;
using UnityEngine;

/// <summary>
/// A point on the top of a terrain part: x relative to the part's start, y in world height.
/// zeroHeight is the height of the terrain's bottom edge below the point.
/// </summary>
[Serializable]
public struct Surfacepoint
{
	public Vector2 point;
	public float zeroHeight;
}
