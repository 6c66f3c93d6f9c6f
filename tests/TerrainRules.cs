// Rules of the splines (BezierSpline, SplineUtil) and of the terrain generator's layout.
using UnityEngine;
using Xunit;

public class SplineRules
{
	/// <summary>
	/// Lays points along the x axis. Build has to run before Length or any iterator gives the arc.
	/// </summary>
	static BezierSpline Line(params float[] xs)
	{
		BezierSpline spline = new BezierSpline();
		foreach(float x in xs)
		{
			spline.AppendPoint(new Vector3(x, 0, 0));
		}
		spline.Build();
		return spline;
	}

	[Fact]
	public void ArcLengthAndIteratorsWalkTheCurve()
	{
		BezierSpline line = Line(0, 4, 10);
		Assert.Equal(10.0f, line.Length, 3);
		BaseSpline.SplineIterator forward = line.GetIterator();
		forward.Iterate(2.5f);
		Assert.Equal(2.5f, forward.GetPosition().x, 2);
		// The reverse iterator starts at the end, x = 10. Moving 7 back reaches 3, and a further 7
		// stops at 0 instead of passing it.
		BaseSpline.SplineIterator backward = line.GetReverseIterator();
		Assert.Equal(10.0f, backward.GetPosition().x, 3);
		backward.Iterate(7.0f);
		Assert.Equal(3.0f, backward.GetPosition().x, 2);
		backward.Iterate(7.0f);
		Assert.Equal(0.0f, backward.GetPosition().x, 3);

		BezierSpline bent = new BezierSpline();
		bent.AppendPoint(Vector3.zero);
		bent.AppendPoint(new Vector3(5, 5, 0));
		bent.AppendPoint(new Vector3(10, 0, 0));
		bent.Build();
		// The straight chords through (5,5) measure about 14.14, so a length from 14.2 shows the
		// curve bends. Half of the arc length lands on the apex.
		Assert.InRange(bent.Length, 14.2f, 16.0f);
		BaseSpline.SplineIterator top = bent.GetIterator();
		top.Iterate(bent.Length / 2);
		Assert.Equal(5.0f, top.GetPosition().x, 1);
		Assert.Equal(5.0f, top.GetPosition().y, 1);
	}

	[Fact]
	public void BezierPointsKeepTheirHandles()
	{
		BezierSpline spline = Line(0, 10);
		// A Bezier point keeps the handle it was given when the spline is rebuilt. The handle
		// pulls the curve upwards, so its length exceeds the straight 10.
		spline.m_points[0].m_type = BaseSpline.SplinePointType.Bezier;
		spline.m_points[0].m_nextctrl = new Vector3(0, 9, 0);
		spline.Build();
		Assert.Equal(new Vector3(0, 9, 0), spline.m_points[0].m_nextctrl);
		Assert.True(spline.Length > 11.0f);
		// An emptied spline has length 0, and its iterator sits at the origin.
		spline.RemoveAllPoints();
		Assert.Equal(0.0f, spline.Length);
		Assert.Equal(Vector3.zero, spline.GetIterator().GetPosition());
	}

	[Theory]
	[InlineData(BaseSpline.SplineWrapMode.Once, -3, 0)]
	[InlineData(BaseSpline.SplineWrapMode.Once, 13, 10)]
	[InlineData(BaseSpline.SplineWrapMode.Loop, 13, 3)]
	[InlineData(BaseSpline.SplineWrapMode.Loop, -3, 7)]
	[InlineData(BaseSpline.SplineWrapMode.Repeat, 27, 7)]
	[InlineData(BaseSpline.SplineWrapMode.PingPong, 13, 7)]
	[InlineData(BaseSpline.SplineWrapMode.PingPong, 23, 3)]
	[InlineData(BaseSpline.SplineWrapMode.PingPong, -3, 3)]
	[InlineData(BaseSpline.SplineWrapMode.PingPong, -13, 7)]
	public void WrapModesMapPositionsIntoTheArc(BaseSpline.SplineWrapMode mode, float position, float wrapped)
	{
		// Over a length of 10: Once clamps, so -3 → 0 and 13 → 10. Loop and Repeat take the
		// remainder, so 13 → 3, -3 → 7 and 27 → 7. PingPong reflects over a period of 20, so 13 →
		// 7, 23 → 3, -3 → 3 and -13 → 7.
		Assert.Equal(wrapped, SplineUtil.WrapPosition(mode, position, 10), 4);
		BezierSpline line = Line(0, 10);
		line.wrapMode = mode;
		BaseSpline.SplineIterator iterator = line.GetIterator();
		// An iterator on a spline honours the same wrap mode.
		iterator.Iterate(position);
		Assert.Equal(wrapped, iterator.GetPosition().x, 1);
	}

	[Fact]
	public void IndicesClampOrWrap()
	{
		// Clamping keeps an index within 0 to count - 1. Wrapping takes a non-negative remainder,
		// so -2 → 3, -5 → 0 and 6 → 1.
		Assert.Equal(0, SplineUtil.ClampIndex(-2, 5));
		Assert.Equal(4, SplineUtil.ClampIndex(9, 5));
		Assert.Equal(3, SplineUtil.WrapIndex(-2, 5));
		Assert.Equal(0, SplineUtil.WrapIndex(-5, 5));
		Assert.Equal(1, SplineUtil.WrapIndex(6, 5));
		Assert.Equal(2, SplineUtil.WrapIndex(2, 5));
	}
}

public class TerrainGeneratorRules
{
	/// <summary>
	/// Sets up a LevelHandler with the number of main parts and the flatness of the first part,
	/// then wires the generator to it.
	/// </summary>
	static TerrainGenerator Generator(int mainParts, bool flat)
	{
		GameObject go = new GameObject("Generator");
		LevelHandler level = go.AddComponent<LevelHandler>();
		level.MainPart.numberOfTerrainParts = mainParts;
		level.FirstPart.isFlat = flat;
		TerrainGenerator generator = go.AddComponent<TerrainGenerator>();
		generator.levelHandler = level;
		return generator;
	}

	[Fact]
	public void PartsAreLaidOutInOrderWithTheirIndices()
	{
		TerrainGenerator generator = Generator(2, true);
		TotalTerrain terrain = generator.GenerateTerrain();
		LevelHandler level = generator.levelHandler;
		// Parts run first at 0, mains at 1 and 2, last at 3 and ramp at 4.
		Assert.Equal(new[] { 1, 3, 4 }, new[] { level.GetIndexOfMainPart(), level.GetIndexOfLastPart(), level.GetIndexOfRampPart() });
		Assert.Equal(5, terrain.kindIntervals.totalCount);
		TerrainPart.TerrainKind[] kinds = { TerrainPart.TerrainKind.first, TerrainPart.TerrainKind.main, TerrainPart.TerrainKind.main,
			TerrainPart.TerrainKind.last, TerrainPart.TerrainKind.ramp };
		float x = 0;
		for(int i = 0; i < 5; i++)
		{
			TerrainPart.TerrainInfo info = terrain.terrainParts[i].terrainInfo;
			Assert.Equal(kinds[i], info.terrainKind);
			Assert.Equal(i, info.terrainPartIndex);
			// Each part starts where the one before it ends. The first part is 60 wide, each main
			// part 200, and last and ramp together 130.
			Assert.Equal(x, info.startPosition.x, 3);
			x += info.terrainWidth;
		}
		Assert.Equal(60 + 2 * 200 + 130, x, 3);
		// GenerateTerrain leaves the collider meshes empty, and only GetTotalColliderMesh fills
		// them.
		Assert.Null(terrain.terrainParts[0].colliderMesh.mesh);
		generator.GetTotalColliderMesh(ref terrain);
		Assert.NotNull(terrain.terrainParts[4].colliderMesh.mesh);

		// the ramp part bends up into the kicker at its end
		var ramp = terrain.terrainParts[4].terrainInfo.surfacepoints;
		// The final step of the ramp rises by more than 0.5, while its opening step drops.
		Assert.True(ramp[ramp.Count - 1].point.y - ramp[ramp.Count - 2].point.y > 0.5f);
		Assert.True(ramp[1].point.y < ramp[0].point.y);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheFirstPartIsFlatOrARunIn(bool flat)
	{
		TotalTerrain terrain = Generator(1, flat).GenerateTerrain();
		foreach(Surfacepoint point in terrain.terrainParts[0].terrainInfo.surfacepoints.FindAll(p => p.point.x <= 60))
		{
			// Over the first 60 units the ground is either flat at y = 0 or falls by 0.6 per unit,
			// reaching y = -36 at x = 60.
			Assert.Equal(flat ? 0 : -0.6f * point.point.x, point.point.y, 3);
		}
		Assert.Equal(terrain.isFlatBeginning, flat);
	}
}
