using System;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class EditorSplineTerrainHandler : MonoBehaviour
{
	[Serializable]
	/// <summary>
	/// Options for splinegeneration.
	/// </summary>
	public class Options
	{
		public bool smoothOnGenerate = true;
		public float rasterSegmentWidth = 0.5f;
		public int approximateCount = 16;
	}

	[Serializable]
	/// <summary>
	/// Flags for organization.
	/// </summary>
	public class Organize
	{
		public bool generateFromEditorTerrainHandler;
		public bool smoothSplinemap;
		[NonSerialized]
		public bool rasterizeSplinemap;
		public bool generateSplineTerrain;
		public bool removeSplineTerrain;
	}
	
	/// <summary>
	/// Represents a direction that points up or down.
	/// </summary>
	public enum Direction
	{
		up,
		down
	}
	
	public EditorTerrainHandler editorTerrainHandler;
	public TerrainGenerator generator;
	public Options options = new Options();
	public Organize organize = new Organize();
	
	private GameObject[] terrainObjects;
	private BezierSplineComponent splineComp;
	private BezierSpline splinemap;	
	private TotalTerrain splineTerrain;	//automatically set when terrain was generated from splinemap
	
	private List<Vector3> rasteredSplinemap = new List<Vector3>();	//rastered points from splinemap
	
	/// <summary>
	/// TotalTerrain that was generated from Splinemap.
	/// </summary>
	public TotalTerrain SplineTerrain
	{
		get { return splineTerrain; }
		set { splineTerrain = value; }
	}
	
	/// <summary>
	/// Splinemap that represents existing terrain (defined in SplineTerrain).
	/// </summary>
	public BezierSpline Splinemap
	{
		get { return splinemap; }
		set { splinemap = value; }
	}
	
	
	void Start()
	{
		InitComponents();
		
		// Generated spline terrain is not kept across a start; any child objects are destroyed and
		// splineTerrain cleared.
		RemoveSplineTerrain();
	}
	
	void Update()
	{
		ControlFlags();
	}
	
	/// <summary>
	/// Tell this instance, that it's getting loaded by JSON.
	/// This way we can update all editor components which are non-serialized.
	/// </summary>
	public void OnLoading()
	{
		//set splinemap
		if (splinemap != null) {
			// Copies the loaded points into the component's spline and rebuilds it so lengths and
			// iterators match the points.
			splineComp.Spline.m_points = splinemap.m_points;
			splineComp.Spline.Build();
		}
		
		//create splineTerrain
		if (splineTerrain != null) {
			//reinit new components
			InitComponents();
			
			// Scene objects are not serialized, so the loaded splineTerrain must be turned back
			// into child objects here.
			CreateSplineTerrainInScene();
		}
	}
	
	public void ForceGenerateSplineTerrain()
	{
		InitComponents();
		// Rasterizing first is required because GenerateSplineTerrain samples rasteredSplinemap,
		// not the spline itself.
		RasterizeSplinemap();
		GenerateSplineTerrain();
	}
	
	/// <summary>
	/// Rasterize a Splinemap in given steps.
	/// </summary>
	private void RasterizeSplinemap()
	{
		// Samples every rasterSegmentWidth along the spline length. The do-while adds at least one
		// point; the reverse iterator's start adds the exact end point, e.g. length 2 and width
		// 0.5 give 4 samples plus the end.
		rasteredSplinemap.Clear();
		BaseSpline.SplineIterator iter = splinemap.GetIterator();
		float mapLength = splinemap.Length;
		float accumulatedLength = 0;
		do {
			rasteredSplinemap.Add(iter.GetPosition());
			accumulatedLength += options.rasterSegmentWidth;
			iter.Iterate(options.rasterSegmentWidth);
		}
		while (accumulatedLength < mapLength);
		BaseSpline.SplineIterator reviter = splinemap.GetReverseIterator();
		rasteredSplinemap.Add(reviter.GetPosition());
		
	}
	
	private void GenerateSplineTerrain()
	{
		TotalTerrain editorTerrain = editorTerrainHandler.TotalTerrain;
				
		if (generator == null) {
			Debug.LogWarning("EditorSplineTerrainHandler.GenerateSplineTerrain(): TerrainGenerator isn't assigned.");
			return;
		}
		
		TotalTerrain splineTot = new TotalTerrain();
		splineTot.terrainParts = new TerrainPart[editorTerrain.terrainParts.Length];
		for (int i = 0; i < editorTerrain.terrainParts.Length; i++) {
			//copy Terrain data
			TerrainPart editorTerrainPart = editorTerrain.terrainParts[i];
			// Only heights are replaced; x positions, zeroHeight and part metadata are copied from
			// the editor terrain so parts keep their layout.
			List<Surfacepoint> originalTops = editorTerrainPart.terrainInfo.surfacepoints;
			
			TerrainPart newTp = new TerrainPart();
			List<Surfacepoint> newTopPathsPoints = new List<Surfacepoint>();
			
			newTp.terrainInfo.endPosition = editorTerrainPart.terrainInfo.endPosition;
			newTp.terrainInfo.startPosition = editorTerrainPart.terrainInfo.startPosition;
			newTp.terrainInfo.terrainKind = editorTerrainPart.terrainInfo.terrainKind;
			newTp.terrainInfo.terrainPartIndex = editorTerrainPart.terrainInfo.terrainPartIndex;
			newTp.terrainInfo.terrainWidth = editorTerrainPart.terrainInfo.terrainWidth;
			
			//replace the path points from original terrain with points from rastered splinemap
			for (int j = 0; j < originalTops.Count; j++) {
				Surfacepoint newTopPathPoint = new Surfacepoint();
				Surfacepoint originalSurfacePoint = originalTops[j];
				bool isOutOfRange = false;
				
				//copy zeroHeight & set position with 0 height
				newTopPathPoint.zeroHeight = originalSurfacePoint.zeroHeight;
				newTopPathPoint.point = new Vector2(originalSurfacePoint.point.x, 0);
				// Surface point x is local to the part, so startPosition.x is added to look up the
				// world x on the rastered spline, and startPosition.y is taken off its world height.
				newTopPathPoint.point.y = GetPositionOnRasteredSplinemap(newTp.terrainInfo.startPosition.x + newTopPathPoint.point.x, ref isOutOfRange).y - newTp.terrainInfo.startPosition.y;
				if (isOutOfRange) {
					// Points beyond the spline's last sample keep their original height.
					newTopPathPoint.point.y = originalSurfacePoint.point.y;	//if nothing could be approximated, use old value
				}
					
				newTopPathsPoints.Add(newTopPathPoint);
			}
		
			
			newTp.terrainInfo.surfacepoints = newTopPathsPoints;
			
			//Create mesh for new terrain
			generator.GetTerrainMesh(ref newTp, false);	//false = do not build collider mesh
			generator.GetColliderMesh(ref newTp, true);	//true  = build collider mesh
			
			splineTot.terrainParts[i] = newTp;
		}
		
		splineTot.isFlatBeginning = editorTerrain.isFlatBeginning;
		splineTot.kindIntervals = editorTerrain.kindIntervals;
		
		splineTerrain = splineTot;
	}
	
	/// <summary>
	/// Returns approximate position on rastered representation of Splinemap
	/// which equals a given position on X.
	/// </summary>
	/// <returns>The position on rastered splinemap.</returns>
	/// <param name='posX'>
	/// Pos X.
	/// </param>
	private Vector3 GetPositionOnRasteredSplinemap(float posX, ref bool isOutOfRange)
	{
		int prevIdx = -1;
		Vector3 prevPoint = new Vector3();
		
		int nextIdx = -1;
		Vector3 nextPoint = new Vector3();

		//find points on splinemap
		for (int i = 0; i < rasteredSplinemap.Count; i++) {
			// Takes the first sample at or past posX; assumes samples increase in x. Before the
			// first sample both indices are 0 and that sample is returned as is.
			if (rasteredSplinemap[i].x >= posX) {
				nextIdx = i;
				prevIdx = nextIdx <= 0 ? i : i - 1;
				
				prevPoint = rasteredSplinemap[prevIdx];
				nextPoint = rasteredSplinemap[nextIdx];
				break;
			}
		}
		
		//check if a point couldn't be found
		if (prevIdx < 0 || nextIdx < 0) {
			isOutOfRange = true;
			return new Vector3(0, 0, 0);
		}
		else {
			if (prevIdx == nextIdx) {
				return prevPoint;
			}
		}
		
		isOutOfRange = false;
		return ApproximateToPosition(prevPoint, nextPoint, posX, 1, false);
	}
	
	/// <summary>
	/// Approximates to position in intervall. Recursive method.
	/// </summary>
	/// <returns>The approximated position.</returns>
	private Vector3 ApproximateToPosition(Vector3 prevPoint, Vector3 nextPoint, float toPosX, int recursionCount, bool debug)
	{				
		// Bisects the segment, keeping the half whose x range holds toPosX. After approximateCount
		// halvings the error is the segment length divided by 2^approximateCount, e.g. 0.5 / 65536
		// with the defaults.
		Vector3 middlePoint = prevPoint + (nextPoint - prevPoint) * 0.5f;
		
		if (debug)
			UnityEngine.Debug.Log(middlePoint);
		
		//abortion criteria
		if (recursionCount >= options.approximateCount) {
			return middlePoint;
		}
		else {			
			if (toPosX >= middlePoint.x) { //around middlePoint.x
				return ApproximateToPosition(middlePoint, nextPoint, toPosX, recursionCount + 1, debug);
			}
			else {
				return ApproximateToPosition(prevPoint, middlePoint, toPosX, recursionCount + 1, debug);
			}
		}
	}
	
	/// <summary>
	/// Smooths the spline points. A control point (squarish) will be smoothed if
	/// there a other control points (squarish) that are in the range of the actual control points reach.
	/// E.g.:
	/// O = point
	/// | = control point
	/// 
	/// O--|<->O--|<->O                     |<->O--|<->O
	///       ^            gets smoothed to          ^
	///      overreach                              radius
	/// </summary>
	private void SmoothSplinePoints()
	{
		if (splinemap == null) {
			Debug.LogWarning("EditorSplineTerrainHandler.SmoothSplinePoints(): There is no Splinemap that can be smoothed. Generate a new Splinemap at first.");
			return;
		}
		
		List<BezierSpline.BezierSplinePoint> mapPoints = splinemap.m_points;
		//get each point and consider distance of its prevCtrl and nextCtrl (as vector)
		int count = mapPoints.Count;
		for (int i = 0; i < count; i++) {
			// End points have only one neighbour, so they are left untouched; the loop also needs
			// i-1 and i+1 to exist.
			if (i == 0 || i == (splinemap.m_points.Count - 1)) {	//first and last points shouldn't be smoothed
				continue;
			}
			Vector3 point = mapPoints[i].m_point;
			Vector3 prevCtrl = mapPoints[i].m_prevctrl;
			Vector3 prevCtrlPos = point + prevCtrl; //absolute position of prevCtrl
			Vector3 nextCtrl = mapPoints[i].m_nextctrl;
			Vector3 nextCtrlPos = point + nextCtrl; //absolute position of nextCtrl
			
			//vector from point to prev neighbour point
			Vector3 prevPointRange = (splinemap.m_points[i - 1].m_point - point);
			//vector from point to next neighbour point
			Vector3 nextPointRange = (splinemap.m_points[i + 1].m_point - point);
			//maximum range of both ctrl
			Vector3 prevCtrlPosMax = point + prevPointRange * .5f;
			Vector3 nextCtrlPosMax = point + nextPointRange * .5f;
			
			//if ctrl are overreaching the max range then scale both equally until they don't overreach the range anymore			
			if (prevCtrlPos.x <= prevCtrlPosMax.x || nextCtrlPos.x >= nextCtrlPosMax.x) {
				Vector3 shorterCtrl = new Vector3();	//shorter ctrl, used for search of override multiplier
				Vector3 shorterCtrlAltMax = new Vector3();	//the alternate position of the ctrl that overrides
				// Scaling is fitted to the nearer neighbour, the tighter limit, and both handles
				// get the same factor so the tangent direction is kept.
				if (prevPointRange.sqrMagnitude < nextPointRange.sqrMagnitude) {	//prev point is nearer in position to current point, consider it at calc priority
					shorterCtrl = -prevCtrl;
					shorterCtrlAltMax = (point - prevPointRange * .5f);
				}
				else {	//next point is nearer in position to current point, consider it at calc priority
					shorterCtrl = nextCtrl;
					shorterCtrlAltMax =  nextCtrlPosMax;
				}
				Vector3 shorterCtrlToMax = shorterCtrlAltMax - point;	//vector from original point to maximum position at the other position
				// Ratio of allowed x reach to current handle x, e.g. limit 1 and handle 2 gives
				// 0.5. A handle with zero x gives an infinite or NaN ratio, which fails the test
				// below and leaves the point unchanged.
				float ctrlMultiplier = shorterCtrlToMax.x / shorterCtrl.x;	//overriding multiplier				
				
				if (ctrlMultiplier < 1) {	//only change ctrls if they are over stretched
					mapPoints[i].m_prevctrl = prevCtrl * ctrlMultiplier;
					mapPoints[i].m_nextctrl = nextCtrl * ctrlMultiplier;
				}
			}
		}
		// Rebuild so the changed handles take effect in length and iteration.
		splinemap.Build();
	}
	
	/// <summary>
	/// Generates the spline points. Stores it inside the BezierSpline that belongs
	/// to this instance.
	/// </summary>
	private void GenerateSplinePoints()
	{
		if (generator == null) {
			Debug.LogWarning("EditorSplineTerrainHandler.GenerateSplinePoints(): TerrainGenerator isn't assigned.");
			return;
		}
		
		splinemap = splineComp.Spline;
		splinemap.RemoveAllPoints();	//remove all old spline points
		
		TotalTerrain tot = editorTerrainHandler.TotalTerrain;
		
		Direction prevDir = Direction.down;
		Vector2 prevPosition = new Vector2();
		for (int i = 0; i < tot.terrainParts.Length; i++) {
			TerrainPart tp = tot.terrainParts[i];
			List<Surfacepoint> surfacepoints = tp.terrainInfo.surfacepoints;
			// Starts at 1 and stops 3 before the end so k+1 is always valid and the part's last
			// points are skipped.
			for (int k = 1; k < surfacepoints.Count - 3; k++) {	//-3 because: -2 if last point of terrain and -1 because next and the "-3" because we want to look in the future
				Vector2 currentPosition = surfacepoints[k].point;
				Vector2 nextPosition = surfacepoints[k + 1].point - currentPosition;
				
				Direction currentDir = Direction.down;
				if (nextPosition.y > 0) {
					currentDir = Direction.up;
				}
				else if (nextPosition.y < 0) {
					currentDir = Direction.down;
				}
				
				Vector3 splinePoint = tp.terrainInfo.startPosition + new Vector3(surfacepoints[k].point.x, surfacepoints[k].point.y, 0);
				float distance = splinePoint.x - prevPosition.x;
				
				//if it's different direction or it is over the minimum to wait for new point
				if (prevDir != currentDir || distance >= generator.levelHandler.Common.hillStretch.x) {
					splinemap.AppendPoint(splinePoint);
					prevDir = currentDir;
					prevPosition = splinePoint;
				}
			}
		}
		
		//add last point
		TerrainPart lastTerrain = tot.terrainParts[tot.kindIntervals.totalCount - 1];
		List<Surfacepoint> lastSurfacePoints = lastTerrain.terrainInfo.surfacepoints;
		Vector2 lastSurfacePos = lastSurfacePoints[lastSurfacePoints.Count - 2].point;
		Vector3 lastSplinePos = lastTerrain.terrainInfo.startPosition + new Vector3(lastSurfacePos.x, lastSurfacePos.y, 0);
		splinemap.AppendPoint(lastSplinePos);
		// Build first so the points exist with their computed handles, then switch them to Bezier
		// so later smoothing edits keep their values.
		splinemap.Build();
		
		//set all points with spline type SMOOTH to BEZIER
		for (int i = 0; i < splinemap.m_points.Count; i++) {
			splinemap.m_points[i].m_type = BaseSpline.SplinePointType.Bezier;
		}
	}
	
	/// <summary>
	/// Inits the components.
	/// </summary>
	private void InitComponents()
	{
		//init spline component
		if (splineComp == null) {
			//check if one already exists, else create a new one
			BezierSplineComponent c = gameObject.GetComponent<BezierSplineComponent>();
			if (c != null) {
				splineComp = c;
			}
			else {
				splineComp = gameObject.AddComponent<BezierSplineComponent>();
			}
		}
		
		//init spline
		splinemap = splineComp.Spline;	//store splinemap extern, to be sure that its the same (if it gets changed inside splinecomponent we want it inside our splinemap!)
	}
	
	/// <summary>
	/// Controls the editor flags.
	/// </summary>
	private void ControlFlags()
	{
		//spline to terrain
		if (organize.generateFromEditorTerrainHandler) {
			InitComponents();
			GenerateSplinePoints();
			if (options.smoothOnGenerate) {
				SmoothSplinePoints();
			}			
			// Each flag works as a one-shot inspector button: the action runs once in Update and
			// the flag is reset.
			organize.generateFromEditorTerrainHandler = false;
		}
		//smooth splinemap
		if (organize.smoothSplinemap) {
			InitComponents();
			SmoothSplinePoints();
			organize.smoothSplinemap = false;
		}
		//rasterize splinemap
		if (organize.rasterizeSplinemap) {
			InitComponents();
			RasterizeSplinemap();
			organize.rasterizeSplinemap = false;
		}		
		//generate terrain from splinemap
		if (organize.generateSplineTerrain) {
			InitComponents();
			RasterizeSplinemap();
			GenerateSplineTerrain();
			if (generator != null) {
				CreateSplineTerrainInScene();
			}
			organize.generateSplineTerrain = false;			
		}
		//remove generated terrain
		if (organize.removeSplineTerrain) {
			RemoveSplineTerrain();
			organize.removeSplineTerrain = false;
		}		
	}
	
	/// <summary>
	/// Creates the spline terrain in scene.
	/// </summary>
	private void CreateSplineTerrainInScene()
	{
		GameObject[] prevChilds = Global.GetChilds(gameObject);
		for (int i = 0; i < prevChilds.Length; i++) {
			// Earlier generated children are removed so repeated generation does not pile up
			// duplicates.
			DestroyImmediate(prevChilds[i]);
		}
		
		int count = splineTerrain.kindIntervals.totalCount;
		terrainObjects = new GameObject[count];
		for (int i = 0; i < count; i++) {
			terrainObjects[i] = Global.CreateEmptyGameObject(gameObject, "Terrain_" + (i + 1));
			SceneTerrainPart tp = terrainObjects[i].AddComponent<SceneTerrainPart>();
			
			terrainObjects[i].AddComponent<MeshFilter>();
			MeshRenderer mr = terrainObjects[i].AddComponent<MeshRenderer>();
			MeshCollider mc = terrainObjects[i].AddComponent<MeshCollider>();		
		
			//given properties
			tp.sceneTerrainIndex = i;
			mr.material = generator.levelHandler.Common.material;
			mc.material = generator.terrainPhysicMaterial;
			
			// withMesh true assigns the generated meshes directly; the copy branch would need
			// existing meshes on the filter and collider.
			AttachNewTerrainPart(terrainObjects[i], i, true);
		}
		
		// Frees meshes no longer referenced by the destroyed children.
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Removes the spline terrain.
	/// </summary>
	private void RemoveSplineTerrain()
	{
		GameObject[] prevChilds = Global.GetChilds(gameObject);
		for (int i = 0; i < prevChilds.Length; i++) {
			DestroyImmediate(prevChilds[i]);
		}
		splineTerrain = null;
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Attachs the new terrain part to Terrain_ SceneTerrainPart and sets its mesh and collider mesh.
	/// </summary>
	/// <param name='destObject'>
	/// destObject Is the Terrain_ with a SceneTerrainPart instance attached.
	/// </param>
	/// <param name='terrainPartIndex'>
	/// Terrain part index to get from loaded terrain.
	/// </param>
	private void AttachNewTerrainPart(GameObject destObject, int terrainPartIndex, bool withMesh = false)
	{
		MeshFilter mf = destObject.GetComponent<MeshFilter>();
		MeshCollider mc = destObject.GetComponent<MeshCollider>();
		SceneTerrainPart dest = destObject.GetComponent<SceneTerrainPart>();
		TerrainPart tp = splineTerrain.terrainParts[terrainPartIndex];
		
		if (!withMesh) {
			Mesh mMesh = mf.sharedMesh;
			mf.sharedMesh = null;
			mMesh.Clear();
			mMesh.vertices = tp.mesh.vertices;
			mMesh.triangles = tp.mesh.triangles;
			mMesh.normals = tp.mesh.normals;
			mMesh.uv = tp.mesh.uvs;
			mMesh.tangents = tp.mesh.tangents;
			mf.mesh = mMesh;
		}
		else {
			mf.sharedMesh = tp.mesh.mesh;
		}
		
		if (!withMesh) {
			Mesh mcMesh = mc.sharedMesh;
			mc.sharedMesh = null;
			mcMesh.Clear();
			mcMesh.vertices = tp.colliderMesh.vertices;
			mcMesh.triangles = tp.colliderMesh.triangles;
			mc.sharedMesh = mcMesh;
		}
		else {
			mc.sharedMesh = tp.colliderMesh.mesh;
		}
		
		dest.terrainPartIndex = tp.terrainInfo.terrainPartIndex;
		destObject.transform.localPosition = tp.terrainInfo.startPosition;
	}
}
