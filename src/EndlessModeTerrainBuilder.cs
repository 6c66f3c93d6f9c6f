/*
 * Builds a randomized endless-mode level from a level XML and places level objects along the
 * generated terrain. BuildNewTerrain loads the level and an optional global level through
 * terrainHandler. It then overwrites the seed, offset, hill stretch and part count with random
 * draws from TerrainSettings, generates the terrain and its collider mesh, and rebuilds the object
 * hierarchy. Object placement runs in a fixed order: decoration, traffic jams, coins, ramps,
 * Kanister objects, then an optional souvenir. The grouped kinds share setLevelObjectsIntervals, a
 * list of occupied x-intervals that later kinds test so their groups avoid earlier ones. Heights
 * and slopes come from the straight segments between a terrain part's surface points.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class EndlessModeTerrainBuilder : MonoBehaviour {
	/// <summary>
	/// Only assigned in Init, so Init has to run before BuildNewTerrain or the first member access
	/// through it throws a NullReferenceException.
	/// </summary>
	private TerrainHandler terrainHandler;
	
	///public parameters
	public TerrainSettings terrainSettings = new TerrainSettings();
	public LevelObjectPrefabs levelObjectPrefabs = new LevelObjectPrefabs();
	public LevelObjectSettings levelObjectSettings = new LevelObjectSettings();
	
	/// <summary>
	/// CreateLevelObjects reads only its storyModeDisabled flag, to decide whether a souvenir is
	/// placed.
	/// </summary>
	public CharacterController charController = new CharacterController();

	///private variables
	private List<GroupInterval> setLevelObjectsIntervals = new List<GroupInterval>();

	///public functions
	public void Init(TerrainHandler terrainHandler) {
		// Stores the handler whose resourceManager, levelHandler and generator every later step
		// reaches through.
		this.terrainHandler = terrainHandler;
	}

	/// <summary>
	/// Both parameters are ref, so the caller's terrain and object root are replaced in place. If
	/// the level XML is not found, totalTerrain keeps whatever the caller passed, and the level
	/// objects are still rebuilt from it.
	/// </summary>
	public void BuildNewTerrain(ref TotalTerrain totalTerrain, ref GameObject levelObjects, string xmlLevelName) {
		XmlDocument xmlLevelDOC = terrainHandler.resourceManager.GetXMLFileDocumentByName(xmlLevelName);
		if (xmlLevelDOC != null) {
			//reset level
			terrainHandler.levelHandler.levelExporter.LoadRawLevel(xmlLevelDOC);
			
			//then set the globallevel
			XmlDocument xmlGlobalLevelDOC = terrainHandler.resourceManager.GetXMLFileDocumentByName(terrainHandler.levelHandler.Common.globalLevelName);
			// The global level is optional: when it is missing only a warning is logged, and the
			// raw level loaded above is used on its own.
			if (xmlGlobalLevelDOC == null) {
				Debug.LogWarning("EndlessModeTerrainBuilder.BuildNewTerrain(): A GlobalLevel with " +
								 "xmlName '" + terrainHandler.levelHandler.Common.globalLevelName + "' does't exist in RawLevel '" + xmlLevelName + "'.");
			}
			else {
				terrainHandler.levelHandler.levelExporter.LoadGlobalLevel(xmlGlobalLevelDOC);
			}
			//after resetting the level, set random values
			CreateRandomValuesOnLevel();

			//then generate the terrain
			totalTerrain = terrainHandler.generator.GenerateTerrain();
			// Fills the collider mesh into the terrain that was just generated, which is why
			// totalTerrain is passed by ref here too.
			terrainHandler.generator.GetTotalColliderMesh(ref totalTerrain);
		}
		else {
			Debug.LogWarning("TerrainHandler.ResetForNewLevel(): The Level with Name '" + xmlLevelName + "' doesn't exist in ResourceManager.");
		}		

		// The previous object root is destroyed immediately rather than at frame end, so its ramps
		// are already gone when the souvenir search looks for objects tagged Ramp.
		if (levelObjects != null) {
			GameObject.DestroyImmediate(levelObjects);
		}
		// The new root replaces the caller's reference through the ref parameter.
		levelObjects = CreateLevelObjects(totalTerrain);
	}

	///#####################################################
	///private functions
	///#####################################################
	private void CreateRandomValuesOnLevel() {
		
		// Even with dontRandomize set, only the seed becomes fixed: the offset, hill stretch and
		// number of terrain parts are still drawn at random in both branches.
		if (terrainSettings.dontRandomize) {
			terrainHandler.levelHandler.Common.terrainSeed.seed = terrainSettings.fixedSeed;
			terrainHandler.levelHandler.Common.terrainSeed.offset = Random.Range(terrainSettings.randomOffset.min, terrainSettings.randomOffset.max);
			terrainHandler.levelHandler.Common.terrainSeed.randomOnStart = false;
			terrainHandler.levelHandler.Common.hillStretch = new Vector2(Random.Range(terrainSettings.randomHillStretchX.min, terrainSettings.randomHillStretchX.max),
																	 	 Random.Range(terrainSettings.randomHillStretchY.min, terrainSettings.randomHillStretchY.max));
			// The int overload of Random.Range excludes its maximum, so a range of 3 to 6 yields
			// 3, 4 or 5 parts.
			terrainHandler.levelHandler.MainPart.numberOfTerrainParts = Random.Range((int)terrainSettings.randomTerrainParts.min, (int)terrainSettings.randomTerrainParts.max);
		} else {
			// The float draw is truncated by the cast. For example, 12.9 becomes seed 12, and the
			// maximum is reached only when the draw hits it exactly.
			terrainHandler.levelHandler.Common.terrainSeed.seed = (int)Random.Range(terrainSettings.randomSeed.min, terrainSettings.randomSeed.max);
			terrainHandler.levelHandler.Common.terrainSeed.offset = Random.Range(terrainSettings.randomOffset.min, terrainSettings.randomOffset.max);
			terrainHandler.levelHandler.Common.terrainSeed.randomOnStart = false;
			terrainHandler.levelHandler.Common.hillStretch = new Vector2(Random.Range(terrainSettings.randomHillStretchX.min, terrainSettings.randomHillStretchX.max),
																	 	 Random.Range(terrainSettings.randomHillStretchY.min, terrainSettings.randomHillStretchY.max));
			terrainHandler.levelHandler.MainPart.numberOfTerrainParts = Random.Range((int)terrainSettings.randomTerrainParts.min, (int)terrainSettings.randomTerrainParts.max);
		}
	}
	
	/// <summary>
	/// Clears the shared interval list first, so each build starts with no occupied space. The
	/// order below matters. Decoration never registers intervals. Traffic jams register theirs
	/// first, coins avoid jams, ramps avoid jams and coins, and Kanister objects test against all
	/// of them without adding their own.
	/// </summary>
	public GameObject CreateLevelObjects(TotalTerrain totalTerrain) {
		setLevelObjectsIntervals.Clear();
		
		GameObject goRoot = Global.CreateEmptyGameObject(null, "LevelObjects (Main)");

		GameObject goLevelDeco = CreateLevelDeco(totalTerrain);
		GameObject goTrafficJams = CreateTrafficJams(totalTerrain);
		GameObject goCoins = CreateCoins(totalTerrain);
		GameObject goRamps = CreateRamps(totalTerrain);
		GameObject goKanister = CreateKanister(totalTerrain);

		goLevelDeco.transform.parent = goRoot.transform;
		goTrafficJams.transform.parent = goRoot.transform;
		goCoins.transform.parent = goRoot.transform;
		goRamps.transform.parent = goRoot.transform;
		goKanister.transform.parent = goRoot.transform;

		// A souvenir is only placed when story mode is not disabled and at least one souvenir
		// prefab exists. It must come after CreateRamps because it anchors on objects tagged Ramp.
		if (!charController.storyModeDisabled) {
			if (levelObjectPrefabs.souvenirs.Length > 0) {
				GameObject goSouvenir = CreateSouvenir(totalTerrain);
				goSouvenir.transform.parent = goRoot.transform;
			}
		}
		return goRoot;
	}

	/// <summary>
	/// Walks along the x axis placing coin groups between startPosX plus one spacing draw and
	/// terrainWidth minus relEndPosX. Only a group's start is compared with endPosX, so the last
	/// group may extend past it. A fixed ramp-coin row is added at the end.
	/// </summary>
	private GameObject CreateCoins(TotalTerrain totalTerrain) {
		GameObject goRoot = Global.CreateEmptyGameObject(null, "Coins (Main)");

		float terrainWidth = GetTerrainWidth(totalTerrain);
		float posX = levelObjectSettings.coinSettings.startPosX + GetNextDistance(LevelObjectKind.coins);
		float endPosX = terrainWidth - levelObjectSettings.coinSettings.relEndPosX;
		int countGroups = 0;
		int countObjects = 0;
		int i = 0;
		while (posX < endPosX) {
			// The count is an int draw, so the maximum is excluded. With min 3 and max 6, a group
			// has 3 to 5 coins.
			int numCoins = Random.Range((int)levelObjectSettings.coinSettings.itemCount.min, (int)levelObjectSettings.coinSettings.itemCount.max);
			// The span runs from the first coin to the last. For example, 4 coins at itemDistance
			// 10 give length 30, and a single coin gives length 0.
			float length = levelObjectSettings.coinSettings.itemDistance * (numCoins - 1);
			//check if group conflicts with others
			if (ConflictsWithAnotherGroup(new GroupInterval(posX, length))) {
				// On a conflict the start moves right by a random conflict distance and the loop
				// retries with a fresh coin count. `continue` skips i++, so group names stay
				// consecutive.
				posX += GetNextConfictDistance();
				continue;
			} 
			else {
				GameObject goGroupchild = Global.CreateEmptyGameObject(goRoot, "CoinGroup_" + i);
				// Coins inside the group use local x offsets from this position, while their
				// heights come from absolute terrain x.
				goGroupchild.transform.localPosition = new Vector3(posX, 0, 0);
				goGroupchild.layer = LayerMask.NameToLayer(levelObjectSettings.coinSettings.layerName);
				
				for (int j = 0; j < numCoins; j++) {
					float posXInGroup = levelObjectSettings.coinSettings.itemDistance * j;
					// Example: posX 120 and itemDistance 10 put coin 2 at local x 20, with its
					// height sampled at terrain x 140.
					GameObject goCoin = CreateCoin(totalTerrain, goGroupchild, posXInGroup, posX + posXInGroup);
					goCoin.name = "Coin_" + j;
					countObjects++;
				}

				// Registers the occupied span, for example [120, 150], so ramps and Kanister
				// objects placed later avoid it.
				setLevelObjectsIntervals.Add(new GroupInterval(posX, length));
				countGroups++;
				// The next group starts after this group's length plus a new spacing draw.
				posX += GetNextDistance(LevelObjectKind.coins) + length;
			}
			i++;
		}

		/// create ramp coins
		int numRampCoins = levelObjectSettings.coinSettings.rampCoins.itemCount;
		// The ramp-coin row counts backwards from the terrain's end. With width 2000,
		// reverseStartPosX 100, itemDistance 10 and 10 coins, the coins sit at x 1900 down to
		// 1810. This row is neither checked for conflicts nor registered.
		float currentPosX = terrainWidth - levelObjectSettings.coinSettings.rampCoins.reverseStartPosX;
		GameObject goRampCoinsUpper = Global.CreateEmptyGameObject(goRoot, "CoinGroup_Ramp");
		goRampCoinsUpper.transform.localPosition = new Vector3(currentPosX, 0, 0);
		goRampCoinsUpper.layer = LayerMask.NameToLayer(levelObjectSettings.coinSettings.layerName);
		for (int j = 0; j < numRampCoins; j++) {
			float posXInGroup = -(levelObjectSettings.coinSettings.itemDistance * j);
			GameObject goCoin = CreateCoin(totalTerrain, goRampCoinsUpper, posXInGroup, currentPosX + posXInGroup);
			goCoin.name = "Coin_" + j;
			countObjects++;
		}		
		countGroups++;
		
		/// set posY-offset
		Vector3 rootPos = goRoot.transform.localPosition + levelObjectSettings.coinSettings.offset; 
		goRoot.transform.localPosition = rootPos;
		
		Debug.Log("EndlesModeTerrainBuilder.CreateCoins(): " + countObjects + " items were created in " + countGroups + " groups.");
		
		return goRoot;
	}

	private GameObject CreateCoin(TotalTerrain totalTerrain, GameObject groupRootObject, 
								  float posXInGroup, float terrainPosX) {
		// `name` here is this component's own object name.
		GameObject goCoin = Global.InstantiateObject(levelObjectPrefabs.coin, groupRootObject, "Coin", name);
		goCoin.layer = LayerMask.NameToLayer(levelObjectSettings.coinSettings.layerName);
		// The x value is local to the group, but the height is sampled at the absolute terrain x.
		// This works because the group itself sits at y 0.
		Vector3 posCoin = new Vector3(posXInGroup, GetHillHeightOnPosition(totalTerrain, terrainPosX), 0);
		goCoin.transform.localPosition = posCoin; 
		
		/// set scaleFactor
		float scaleFactor = levelObjectSettings.coinSettings.scaleFactor;
		// The existing prefab scale is multiplied uniformly, so any non-uniform scale the prefab
		// carries is kept.
		Vector3 scale = goCoin.transform.localScale;
		scale.x *= scaleFactor;
		scale.y *= scaleFactor;
		scale.z *= scaleFactor;
		goCoin.transform.localScale = scale;
		return goCoin;
	}

	private GameObject CreateSouvenir(TotalTerrain totalTerrain)
	{
		GameObject goRoot = Global.CreateEmptyGameObject(null, "Souvenir (Main)");
		// Searches the whole scene by tag. If nothing is tagged Ramp, the returned root stays
		// empty.
		GameObject[] arrRampObjects = GameObject.FindGameObjectsWithTag("Ramp");
		if (arrRampObjects.Length > 0) {
			// Picks one ramp at random and places the souvenir xOffset beyond it. With the default
			// 20 and a ramp at x 800, the souvenir lands at x 820.
			float posX = arrRampObjects[Random.Range(0, arrRampObjects.Length)].transform.position.x + levelObjectSettings.souvenirSettings.xOffset;
			// The int Random.Range excludes the array length, so any souvenir prefab can be
			// picked. The caller has already ensured the array is not empty.
			GameObject goSouvenir = Global.InstantiateObject(levelObjectPrefabs.souvenirs[Random.Range(0, levelObjectPrefabs.souvenirs.Length)], goRoot, "Souvenir", name);
			// The height is sampled at the souvenir's own x, not at the ramp's, then raised by
			// yOffset.
			Vector3 posSouvenir = new Vector3(posX, GetHillHeightOnPosition(totalTerrain, posX) + levelObjectSettings.souvenirSettings.yOffset, levelObjectSettings.souvenirSettings.zAxis);
			goSouvenir.transform.localPosition = posSouvenir; 

			// Requires the souvenir prefab to carry a SphereCollider, otherwise GetComponent
			// returns null and this line throws.
			goSouvenir.GetComponent<SphereCollider>().isTrigger = true;
			
			/// set scaleFactor
			float scaleFactor = levelObjectSettings.souvenirSettings.scaleFactor;
			Vector3 scale = goSouvenir.transform.localScale;
			scale.x *= scaleFactor;
			scale.y *= scaleFactor;
			scale.z *= scaleFactor;
			goSouvenir.transform.localScale = scale;
		}
		return goRoot;
	}
	
	private GameObject CreateKanister(TotalTerrain totalTerrain) {
		GameObject goRoot = Global.CreateEmptyGameObject(null, "Kanister (Main)");
		float terrainWidth = GetTerrainWidth(totalTerrain);
		// `number` sets how many are placed. Zero yields an empty root.
		float[] posX = new float[levelObjectSettings.kanisterSettings.number];
		for (int i = 0; i < posX.Length; ++i) {

			// Spreads the objects evenly over width divided by number plus 2. With width 1200 and
			// number 2, the step is 300, giving x 300 and 600, so none are near the terrain's end.
			posX[i] = terrainWidth / (posX.Length + 2) * (i + 1);
			// conflict with other objects is fitted?
			Debug.Log(string.Format("Placing Kanister #{0}, preliminary pos.x = {1}", i, posX[i]));
			// Uses a fixed probe length of 10 against already registered groups.
			if (ConflictsWithAnotherGroup(new GroupInterval(posX[i], 10f))) {
				// Okay, move right
				posX[i] += GetNextConfictDistance();
				Debug.Log(string.Format("Conflict! new pos.x = {1} for Kanister #{0}", i, posX[i]));
			}
		}
		
		for (int i = 0; i < posX.Length; ++i) {

			GameObject goKanister = Global.InstantiateObject(levelObjectPrefabs.kanister, goRoot, "Kanister", name);
			// Kanister objects get yOffset and zAxis from their settings. xOffset is not read
			// here.
			Vector3 posKanister = new Vector3(posX[i], GetHillHeightOnPosition(totalTerrain, posX[i]) + levelObjectSettings.kanisterSettings.yOffset, levelObjectSettings.kanisterSettings.zAxis);
			goKanister.transform.localPosition = posKanister;

			float scaleFactor = levelObjectSettings.kanisterSettings.scaleFactor;
			Vector3 scale = goKanister.transform.localScale;
			scale.x *= scaleFactor;
			scale.y *= scaleFactor;
			scale.z *= scaleFactor;
			goKanister.transform.localScale = scale;
		}

		return goRoot;
	}

	private GameObject CreateRamps(TotalTerrain totalTerrain) {
		GameObject goRoot = Global.CreateEmptyGameObject(null, "Ramps (Main)");

		float terrainWidth = GetTerrainWidth(totalTerrain);
		// Walks the terrain like CreateCoins, but each ramp's span is the fixed
		// rampSettings.width. With the default 0, each ramp registers only a point.
		float posX = levelObjectSettings.rampSettings.startPosX + GetNextDistance(LevelObjectKind.ramps);
		float endPosX = terrainWidth - levelObjectSettings.rampSettings.relEndPosX;
		float length = levelObjectSettings.rampSettings.width;
		int i = 0;
		while (posX < endPosX) {
			/// check if group conflicts with others
			if (ConflictsWithAnotherGroup(new GroupInterval(posX, length))) {
				posX += GetNextConfictDistance();
				continue;
			} 
			else {
				// Requires at least one ramp prefab. The int draw excludes the length, so it
				// always gives a valid index when the array is not empty.
				int indexRampTypes = Random.Range(0, levelObjectPrefabs.ramps.Length);
				GameObject goRamp = Global.InstantiateObject(levelObjectPrefabs.ramps[indexRampTypes], goRoot, "Ramp_" + i, name);
				// The instance's world position after instantiation is added to the target, so any
				// position it starts with acts as an extra offset. The z value of 2 is fixed.
				Vector3 posRamp = goRamp.transform.position + new Vector3(posX, GetHillHeightOnPosition(totalTerrain, posX), 2);
        
        goRamp.transform.localPosition = posRamp;
        // Turns the normalized slope into an angle. A direction of (1, 1) normalizes to y ≈ 0.707,
        // which gives 45 degrees. A further 10 degrees about z is added below.
        float angle = Mathf.Asin(GetHillDirection(totalTerrain, posX).y) * Mathf.Rad2Deg;
        Quaternion quat = Quaternion.Euler(new Vector3(0, 0, angle) + new Vector3(0, 0, 10f));
        goRamp.transform.localRotation = quat;

				/// set scaleFactor
				float scaleFactor = levelObjectSettings.rampSettings.scaleFactor;
				Vector3 scale = goRamp.transform.localScale;
				scale.x *= scaleFactor;
				scale.y *= scaleFactor;
				scale.z *= scaleFactor;
				goRamp.transform.localScale = scale;
				
				// Feature #4097: Set kinematic and constraints for final position
				goRamp.layer = CharacterController.RAMP_LAYER;
				// The kinematic body with all constraints frozen and gravity off keeps the ramp
				// where it was placed.
				Rigidbody rb = goRamp.AddComponent<Rigidbody>();
				rb.constraints = RigidbodyConstraints.FreezeAll;
				rb.isKinematic = true;
				rb.useGravity = false;

				setLevelObjectsIntervals.Add(new GroupInterval(posX, length));
				// As with coins, the next ramp starts after this one's width plus a new spacing
				// draw.
				posX += GetNextDistance(LevelObjectKind.ramps) + length;
			}
			i++;
		}

		/// set posY-offset
		Vector3 rootPos = goRoot.transform.localPosition + levelObjectSettings.rampSettings.offset; 
		goRoot.transform.localPosition = rootPos;

		return goRoot;
	}

	private GameObject CreateTrafficJams(TotalTerrain totalTerrain) {
		GameObject goRoot = Global.CreateEmptyGameObject(null, "TrafficJams (Main)");

		float terrainWidth = GetTerrainWidth(totalTerrain);
		// Places groups of cars like CreateCoins does. Each group gets a trigger collider, a
		// frozen Rigidbody and a TrafficJam component, and registers a widened interval.
		float posX = levelObjectSettings.trafficJamSettings.startPosX + GetNextDistance(LevelObjectKind.trafficJams);
		float endPosX = terrainWidth - levelObjectSettings.trafficJamSettings.relEndPosX;
		// The car prefab index carries over between jams, so cars cycle through the prefabs in
		// order rather than being chosen at random.
		int indexCarTypes = 0;
		int i = 0;
		while (posX < endPosX) {
			int numCars = Random.Range((int)levelObjectSettings.trafficJamSettings.itemCount.min, (int)levelObjectSettings.trafficJamSettings.itemCount.max);
			// For example, 3 cars at itemDistance 10 give length 20, measured from the first car
			// to the last.
			float length = levelObjectSettings.trafficJamSettings.itemDistance * (numCars - 1);
			/// check if group conflicts with others
			if (ConflictsWithAnotherGroup(new GroupInterval(posX, length))) {
				posX += GetNextConfictDistance();
				continue;
			} 
			else {
				/// get new gameObject as parent for a trafficjam
				GameObject goTrafficParent = Global.CreateEmptyGameObject(goRoot, "TrafficJam_" + i);
				goTrafficParent.transform.localPosition = new Vector3(posX, 0, 0);
				goTrafficParent.layer = LayerMask.NameToLayer(levelObjectSettings.trafficJamSettings.layerName);
				
				for (int j = 0; j < numCars; j++) {
					// Requires a non-empty trafficJamCars array. The wrap-around below keeps the
					// index in range.
					GameObject goCar = Global.InstantiateObject(levelObjectPrefabs.trafficJamCars[indexCarTypes], goTrafficParent, "Car_" + j, name);
					float posXInTraffic = levelObjectSettings.trafficJamSettings.itemDistance * j;
					Vector3 posCar = new Vector3(posXInTraffic, GetHillHeightOnPosition(totalTerrain, posX + posXInTraffic), 0);
          goCar.transform.localPosition = posCar;

          // The slope is sampled at each car's own absolute x, so cars in one jam can tilt
          // differently.
          float angle = Mathf.Asin(GetHillDirection(totalTerrain, posX + posXInTraffic).y) * Mathf.Rad2Deg;
          Quaternion hillQuat = Quaternion.Euler(new Vector3(0, 0, angle));
          Quaternion quat = Quaternion.Euler(new Vector3(270, 0, 0));
          // The prefab's rotation is taken into the frame of a 270-degree x rotation and back out
          // again. The hill tilt is applied on the left, so the car turns about the parent's z
          // axis.
          goCar.transform.localRotation =  hillQuat * (goCar.transform.localRotation * Quaternion.Inverse(quat)) * quat;

					/// set scaleFactor
					float scaleFactor = levelObjectSettings.trafficJamSettings.scaleFactor;
					Vector3 scale = goCar.transform.localScale;
					scale.x *= scaleFactor;
					scale.y *= scaleFactor;
					scale.z *= scaleFactor;
					goCar.transform.localScale = scale;
					
					indexCarTypes++;
					if (indexCarTypes >= levelObjectPrefabs.trafficJamCars.Length) {
						indexCarTypes = 0;
					}
				}
				
				BoxCollider jamCollider = goTrafficParent.AddComponent<BoxCollider>();
				// The trigger is widened by colliderAddScaleX and centred on the jam. With length
				// 20 and factor 1.25, it is 25 wide with its centre at 10, covering local x -2.5
				// to 22.5. A single car gives length 0, so the box has zero width.
				jamCollider.size = new Vector3(length * levelObjectSettings.trafficJamSettings.colliderAddScaleX, 
											   1, 
											   5);
				jamCollider.center = new Vector3(length * 0.5f, 0, 0);
				jamCollider.isTrigger = true;

				/// Feature #4097: Set kinematic and constraints for final position
				Rigidbody rb = goTrafficParent.AddComponent<Rigidbody>();
				rb.constraints = RigidbodyConstraints.FreezeAll;
				rb.isKinematic = true;
				rb.useGravity = false;
				
				TrafficJam trafficjamScript = goTrafficParent.AddComponent<TrafficJam>();
				trafficjamScript.trafficJamCollider = jamCollider;
				trafficjamScript.numCars = numCars;
				float intervalLength = length * levelObjectSettings.trafficJamSettings.colliderAddScaleX;
				// The registered interval matches the collider's span. With posX 300 in the
				// example above, that is [297.5, 322.5], so later kinds avoid the whole trigger
				// area.
				setLevelObjectsIntervals.Add(new GroupInterval(posX + length * 0.5f - intervalLength * 0.5f, intervalLength));
				// The next jam starts from the unwidened length, so its collider can reach into
				// the gap that the spacing draw leaves.
				posX += GetNextDistance(LevelObjectKind.trafficJams) + length;
			}
			i++;
		}

		/// set posY-offset
		Vector3 rootPos = goRoot.transform.localPosition + levelObjectSettings.trafficJamSettings.offset; 
		goRoot.transform.localPosition = rootPos;
		
		return goRoot;
	}
	
	/// <summary>
	/// Treats both intervals as closed and reports any overlap. The four checks cover partial
	/// overlap and either interval containing the other. Touching ends count: [100, 130] against
	/// [130, 160] is a conflict. A zero-length interval conflicts whenever it lies inside or on an
	/// edge of another.
	/// </summary>
	private bool ConflictsWithAnotherGroup(GroupInterval ownGroup) {
		float ownPosX1 = ownGroup.posX;
		float ownPosX2 = ownGroup.posX + ownGroup.length;

		for (int i = 0; i < setLevelObjectsIntervals.Count; i++) {
			float objPosX1 = setLevelObjectsIntervals[i].posX;
			float objPosX2 = setLevelObjectsIntervals[i].posX + setLevelObjectsIntervals[i].length;
			
			/// check ownPosX1
			if (ownPosX1 >= objPosX1 && ownPosX1 <= objPosX2) {
				return true;
			}
			/// check ownPosX2
			if (ownPosX2 >= objPosX1 && ownPosX2 <= objPosX2) {
				return true;
			}
			/// check objPosX1
			if (objPosX1 >= ownPosX1 
					&& objPosX1 <= ownPosX2) {
				return true;
			}
			/// check objPosX2
			if (objPosX2 >= ownPosX1 
					&& objPosX2 <= ownPosX2) {
				return true;
			}
		}

		return false;
	}
	
	private GameObject CreateLevelDeco(TotalTerrain totalTerrain) {
		GameObject goRoot = Global.CreateEmptyGameObject(null, "LevelDeco (Main)");
		// Enum.GetValues returns an array of the enum's own type at runtime, so the `as` cast
		// succeeds. Every kind is visited, but only trees and stones produce objects.
		LevelObjectKind[] arrLevelDecoKinds = System.Enum.GetValues(typeof(LevelObjectKind)) as LevelObjectKind[];
		
		Mesh mesh = new Mesh();
		Mesh meshCollider = new Mesh();

		foreach (LevelObjectKind levelDecoKind in arrLevelDecoKinds) {
			// Kinds without decoration return null and are skipped. Decoration never registers
			// intervals, so grouped objects may overlap it.
			GameObject[] arrLevelDecoObjs = GetLevelDecoObjects(levelDecoKind, totalTerrain);
			if (arrLevelDecoObjs != null) {
				foreach (GameObject go in arrLevelDecoObjs) {
					go.transform.parent = goRoot.transform;
				}
			}
		}
		Destroy(mesh);
		Destroy(meshCollider);
		
		/// set posY-offset
		goRoot.transform.localPosition = levelObjectSettings.levelDecoOffset;
		
		return goRoot;
	}
	
	private GameObject[] GetLevelDecoObjects(LevelObjectKind levelDecoKind, TotalTerrain totalTerrain) {
		switch (levelDecoKind) {
			case LevelObjectKind.trees : return GetTrees(totalTerrain);
			case LevelObjectKind.stones : return GetStones(totalTerrain);
		}
		return null;
	}
	
	private GameObject[] GetTrees(TotalTerrain totalTerrain) {
		// A temporary transform is used to build position, rotation and scale, which are then
		// copied onto each tree. It is destroyed before returning.
		GameObject goDummy = Global.CreateEmptyGameObject(null, "TransformDummiObject");
		List<GameObject> result = new List<GameObject>();
		
		float terrainWidth = GetTerrainWidth(totalTerrain);
		// Trees start one spacing draw from x 0 and continue to the full terrain width, with no
		// start or end margin.
		float posX = GetNextDistance(LevelObjectKind.trees);
		int i = 0;
		while (posX < terrainWidth) {
			int indexTreeTypes = Random.Range(0, levelObjectPrefabs.trees.Length);
			// Instantiated without a parent, so local values equal world values until
			// CreateLevelDeco reparents the tree.
			GameObject goTree = GameObject.Instantiate(levelObjectPrefabs.trees[indexTreeTypes]) as GameObject;
			Vector3 posTree = new Vector3(posX, GetHillHeightOnPosition(totalTerrain, posX) + 2f, 0);
			// A tree goes in front of the terrain when the draw is at or above the factor. With
			// the default 0.25, that happens about 75 percent of the time.
			bool isBeforeTerrain = Random.Range(0.0f, 1.0f) >= levelObjectSettings.treeSettings.beforeTerrainFactor;
			if (isBeforeTerrain) {
				posTree.z = levelObjectSettings.treeSettings.beforeTerrainPos;
			}
			else {
				posTree.z = levelObjectSettings.treeSettings.behindTerrainPos;
			}
			// Adds a small random depth per tree, so trees on the same side differ slightly in z.
			posTree.z += Random.Range(0.001f, 0.05f);
			goDummy.transform.localPosition = posTree;
			
			// The slope angle is scaled by rotationFactor. For example, a 30-degree slope with
			// factor 0.5 tilts the tree 15 degrees, and a 180-degree turn about y is then applied.
			float angle = Mathf.Asin(GetHillDirection(totalTerrain, posX).y) * Mathf.Rad2Deg * levelObjectSettings.treeSettings.rotationFactor;
			Quaternion quat = Quaternion.Euler(new Vector3(0, 0, angle)) * Quaternion.Euler(new Vector3(0, 180, 0));
			goDummy.transform.localRotation = quat;
			
			float scaleFactor = Random.Range(levelObjectSettings.treeSettings.scaleFactor.min, levelObjectSettings.treeSettings.scaleFactor.max);
			Vector3 scale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
			goDummy.transform.localScale = scale;
			
			/// set transform to the level-object
			goTree.transform.localPosition = goDummy.transform.localPosition;
			goTree.transform.localRotation = goDummy.transform.localRotation;
			goTree.transform.localScale = goDummy.transform.localScale;
			
			result.Add(goTree);
			posX += GetNextDistance(LevelObjectKind.trees);
			i++;
		}
		GameObject.DestroyImmediate(goDummy);
		return result.ToArray();
	}
	
	private GameObject[] GetStones(TotalTerrain totalTerrain) {
		GameObject goDummy = Global.CreateEmptyGameObject(null, "TransformDummiObject");
		List<GameObject> result = new List<GameObject>();
		
		float terrainWidth = GetTerrainWidth(totalTerrain);
		float posX = GetNextDistance(LevelObjectKind.stones);

		int i = 0;
		while (posX < terrainWidth) {
			int indexStoneTypes = Random.Range(0, levelObjectPrefabs.stones.Length);
			// A stone is "up" when the draw is at or below upFactor. That single choice selects
			// the y offset, the rotation factor and the scale range used below.
			bool isUp = Random.Range(0.0f, 1.0f) <= levelObjectSettings.stoneSettings.upFactor;
			MeshFilter meshFilter = levelObjectPrefabs.stones[indexStoneTypes].GetComponent<MeshFilter>();
			GameObject goStone = GameObject.Instantiate(levelObjectPrefabs.stones[indexStoneTypes]) as GameObject;
			// The depth comes from zOffset for every stone, and only y differs between up and
			// down.
			Vector3 posStone = new Vector3(posX, GetHillHeightOnPosition(totalTerrain, posX), levelObjectSettings.stoneSettings.zOffset);
			if (isUp) {
				posStone.y += levelObjectSettings.stoneSettings.up.yOffset;
			}
			else {
				posStone.y += levelObjectSettings.stoneSettings.down.yOffset;
			}
			goDummy.transform.localPosition = posStone;
			
			float rotationFactor = isUp ? levelObjectSettings.stoneSettings.up.rotationFactor : levelObjectSettings.stoneSettings.down.rotationFactor;
			float angle = Mathf.Asin(GetHillDirection(totalTerrain, posX).y) * Mathf.Rad2Deg * rotationFactor;
			// The slope rotation is applied after a fixed 270-degree rotation about x.
			Quaternion quat = Quaternion.Euler(new Vector3(0, 0, angle)) * Quaternion.Euler(new Vector3(270, 0, 0));
			goDummy.transform.localRotation = quat;

			Interval scaleFactorInterval = isUp ? levelObjectSettings.stoneSettings.up.scaleFactor : levelObjectSettings.stoneSettings.down.scaleFactor;
			// Each stone draws its own uniform scale from the chosen range.
			float scaleFactor = Random.Range(scaleFactorInterval.min, scaleFactorInterval.max);
			Vector3 scale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
			goDummy.transform.localScale = scale;
			
			/// set transform to the level-object
			goStone.transform.localPosition = goDummy.transform.localPosition;
			goStone.transform.localRotation = goDummy.transform.localRotation;
			goStone.transform.localScale = goDummy.transform.localScale;

			result.Add(goStone);
			posX += GetNextDistance(LevelObjectKind.stones);
			i++;
		}
		GameObject.DestroyImmediate(goDummy);
		return result.ToArray();
	}
	
	/// <summary>
	/// Builds CombineInstance entries in world space for pin groups along the terrain. All of them
	/// share the pin prefab's mesh, and no objects are created.
	/// </summary>
	private CombineInstance[] GetPins(TotalTerrain totalTerrain) {
		GameObject goDummy = Global.CreateEmptyGameObject(null, "TransformDummiObject");
		List<CombineInstance> result = new List<CombineInstance>();
		
		float terrainWidth = GetTerrainWidth(totalTerrain);
		float posX = GetNextDistance(LevelObjectKind.pins);
		MeshFilter meshFilter = levelObjectPrefabs.pin.GetComponent<MeshFilter>();
		int i = 0;
		while (posX < terrainWidth) {
			
			// The int draw excludes the maximum. A count of 1 or less gives a length of zero or
			// below.
			int itemCount = Random.Range((int)levelObjectSettings.pinSettings.itemCount.min, (int)levelObjectSettings.pinSettings.itemCount.max);
			float length = levelObjectSettings.pinSettings.itemDistance * (itemCount - 1);
			
			/// create new CombineInstances
			for (int j = 0; j < itemCount; j++) {
				/// is in terrainWidth?
				float curPosX = posX + j * levelObjectSettings.pinSettings.itemDistance;
				// Stops a group at the terrain width. Later groups then start beyond it, so the
				// outer loop ends too.
				if (curPosX >= terrainWidth) {
					break;
				}
				CombineInstance ci = new CombineInstance();
				Vector3 posPin = new Vector3(curPosX, GetHillHeightOnPosition(totalTerrain, curPosX), 0) + levelObjectSettings.pinSettings.offset;
				goDummy.transform.localPosition = posPin;
				
				//can be fast because the rotation is min yet
				Quaternion quat = Quaternion.Euler(new Vector3(270, 0, 0));
				goDummy.transform.localRotation = quat;

				float scaleFactor = levelObjectSettings.pinSettings.scaleFactor;
				Vector3 scale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
				goDummy.transform.localScale = scale;
				
				// The dummy has no parent, so its local-to-world matrix bakes in exactly the
				// position, rotation and scale set above.
				ci.transform = goDummy.transform.localToWorldMatrix;
				ci.mesh = meshFilter.sharedMesh;
				result.Add(ci);
			}
			
			// Advances past the full planned length even when the group was cut short.
			posX += GetNextDistance(LevelObjectKind.pins) + length;
			i++;
		}
		GameObject.DestroyImmediate(goDummy);
		return result.ToArray();
	}
	
	/// <summary>
	/// Works the same as GetPins, using lampSettings and the lamp prefab's mesh.
	/// </summary>
	private CombineInstance[] GetLamps(TotalTerrain totalTerrain) {
		GameObject goDummy = Global.CreateEmptyGameObject(null, "TransformDummiObject");
		List<CombineInstance> result = new List<CombineInstance>();
		
		float terrainWidth = GetTerrainWidth(totalTerrain);
		float posX = GetNextDistance(LevelObjectKind.lamps);
		MeshFilter meshFilter = levelObjectPrefabs.lamp.GetComponent<MeshFilter>();
		int i = 0;
		while (posX < terrainWidth) {
			
			int itemCount = Random.Range((int)levelObjectSettings.lampSettings.itemCount.min, (int)levelObjectSettings.lampSettings.itemCount.max);
			float length = levelObjectSettings.lampSettings.itemDistance * (itemCount - 1);
			
			/// create new CombineInstances
			for (int j = 0; j < itemCount; j++) {
				/// is in terrainWidth?
				float curPosX = posX + j * levelObjectSettings.lampSettings.itemDistance;
				if (curPosX >= terrainWidth) {
					break;
				}
				CombineInstance ci = new CombineInstance();
				Vector3 posLamp = new Vector3(curPosX, GetHillHeightOnPosition(totalTerrain, curPosX), 0) + levelObjectSettings.lampSettings.offset;
				goDummy.transform.localPosition = posLamp;
				
				//can be fast because the rotation is min yet
				Quaternion quat = Quaternion.Euler(new Vector3(270, 0, 0));
				goDummy.transform.localRotation = quat;
				
				float scaleFactor = levelObjectSettings.lampSettings.scaleFactor;
				Vector3 scale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
				goDummy.transform.localScale = scale;
				
				ci.transform = goDummy.transform.localToWorldMatrix;
				ci.mesh = meshFilter.sharedMesh;
				result.Add(ci);
			}
			
			// Advances past the full planned length even when the group was cut short.
			posX += GetNextDistance(LevelObjectKind.lamps) + length;
			i++;
		}
		GameObject.DestroyImmediate(goDummy);
		return result.ToArray();
	}
	
	/// <summary>
	/// The gap a group shifts right after a conflict. Placement loops retry until a spot is free or
	/// the end position is passed.
	/// </summary>
	private float GetNextConfictDistance() {
		return Random.Range(levelObjectSettings.onObjectConfictDistance.min, levelObjectSettings.onObjectConfictDistance.max);
	}

	/// <summary>
	/// Draws the spacing between groups for each kind from its own interval. Kinds without a case
	/// here, souvenir and Kanister, get the fixed 10.
	/// </summary>
	private float GetNextDistance(LevelObjectKind kind) {
		switch (kind) {
			case LevelObjectKind.trees:
				return Random.Range(levelObjectSettings.treeSettings.distance.min, levelObjectSettings.treeSettings.distance.max);
			case LevelObjectKind.stones:
				return Random.Range(levelObjectSettings.stoneSettings.distance.min, levelObjectSettings.stoneSettings.distance.max);
			case LevelObjectKind.pins:
				return Random.Range(levelObjectSettings.pinSettings.distance.min, levelObjectSettings.pinSettings.distance.max);
			case LevelObjectKind.lamps:
				return Random.Range(levelObjectSettings.lampSettings.distance.min, levelObjectSettings.lampSettings.distance.max);
			case LevelObjectKind.coins:
				return Random.Range(levelObjectSettings.coinSettings.distance.min, levelObjectSettings.coinSettings.distance.max);
			case LevelObjectKind.ramps:
				return Random.Range(levelObjectSettings.rampSettings.distance.min, levelObjectSettings.rampSettings.distance.max);
			case LevelObjectKind.trafficJams:
				return Random.Range(levelObjectSettings.trafficJamSettings.distance.min, levelObjectSettings.trafficJamSettings.distance.max);
		}
		return 10f;
	}

	private float GetTerrainWidth(TotalTerrain totalTerrain) {
		// The terrain's end is the end x of the part at kindIntervals.totalCount minus 1. This
		// assumes the count is at least 1 and within terrainParts.
		return totalTerrain.terrainParts[totalTerrain.kindIntervals.totalCount - 1].terrainInfo.endPosition.x;
	}

	/// <summary>
	/// Returns the normalized direction of the segment that begins at the first surface point at or
	/// beyond posX. Points are stored relative to the part's start x, which is added before
	/// comparing.
	/// </summary>
	private Vector3 GetHillDirection(TotalTerrain totalTerrain, float posX){
		int indexTerrainPart = GetTerrainPartIndex(totalTerrain, posX);
		if (indexTerrainPart < 0) {
			// Outside every part the slope falls back to flat (1, 0), so callers compute an angle
			// of 0.
			return new Vector2(1, 0);
		}
		TerrainPart terrainPart = totalTerrain.terrainParts[indexTerrainPart];
		float startPosX = terrainPart.terrainInfo.startPosition.x;
		int firstPointInterval = -1;
		int secondPointInterval = -1;
		for (int i = 0; i < terrainPart.terrainInfo.surfacepoints.Count; i++){
			if (terrainPart.terrainInfo.surfacepoints[i].point.x + startPosX >= posX){
				firstPointInterval = i;
				secondPointInterval = i + 1;
				break;
			}
		}

		// When the matching point is the last one, or no point lies at or beyond posX, no next
		// point exists and the result is also flat.
		if (secondPointInterval < terrainPart.terrainInfo.surfacepoints.Count && firstPointInterval >= 0)
			return (terrainPart.terrainInfo.surfacepoints[secondPointInterval].point - terrainPart.terrainInfo.surfacepoints[firstPointInterval].point).normalized;
		return (new Vector2(1, 0));
	}

	//find the height of the hill on one position
	private float GetHillHeightOnPosition(TotalTerrain totalTerrain, float posX) {
		// Outside every part the height is 0.
		int indexTerrainPart = GetTerrainPartIndex(totalTerrain, posX);
		if (indexTerrainPart < 0) {
			return 0;
		}
		// The part needs at least two surface points. Otherwise the indices stay -1 and the lookup
		// below throws.
		TerrainPart terrainPart = totalTerrain.terrainParts[indexTerrainPart];
		float startPosX = terrainPart.terrainInfo.startPosition.x;
		int firstPointInterval = -1;
		int secondPointInterval = -1;
		float posXOnFirstPointInterval = -1;
		// The first surface point at or past posX, or else the second-to-last one, so that a next
		// point exists.
		for (int i = 0; i < terrainPart.terrainInfo.surfacepoints.Count - 1; i++){
			float curPosX = terrainPart.terrainInfo.surfacepoints[i].point.x + startPosX;
			if (curPosX >= posX || i == terrainPart.terrainInfo.surfacepoints.Count - 2){
				firstPointInterval = i;
				posXOnFirstPointInterval = curPosX;
				secondPointInterval = i + 1;
				break;
			}
		}
		Vector2 distance = terrainPart.terrainInfo.surfacepoints[secondPointInterval].point - terrainPart.terrainInfo.surfacepoints[firstPointInterval].point;
		// Interpolates along the chosen segment. With points (10, 5) and (20, 9) at start x 0 and
		// posX 7, the fraction is (10 - 7) / 10 = 0.3 and the height is 5 - 4 × 0.3 = 3.8. Past
		// the last point the fraction turns negative and the last segment is extended.
		float fraction = (((posXOnFirstPointInterval - posX) / distance.x));
		// The result is the surface points' own y. The part's start y is not added.
		return terrainPart.terrainInfo.surfacepoints[firstPointInterval].point.y - distance.y * fraction;
	}

	/// <summary>
	/// Linear search over the parts with half-open ranges [start, start + width). A position
	/// exactly at a part's end belongs to the next part. Positions outside every part give -1.
	/// </summary>
	private int GetTerrainPartIndex(TotalTerrain totalTerrain, float absPosX) {
		for (int i = 0; i < totalTerrain.terrainParts.Length; i++) {
			float terrPartStartPosX = totalTerrain.terrainParts[i].terrainInfo.startPosition.x;
			float terrPartWidth = totalTerrain.terrainParts[i].terrainInfo.terrainWidth;
			if (absPosX >= terrPartStartPosX && absPosX < terrPartStartPosX + terrPartWidth) {
				return i;
			}
		}
		return -1;
	}

	///#####################################################
	///Class used to save intervals(min / max)
	///#####################################################
	[System.Serializable]
	public class Interval {
		/// <summary>
		/// Bounds for Random.Range draws. Some callers cast them to int, where the maximum is
		/// excluded.
		/// </summary>
		public float min = 0;
		public float max = 1;
	}

	[System.Serializable]
	public class GroupInterval {
		/// <summary>
		/// An occupied span starting at posX and reaching length to the right.
		/// ConflictsWithAnotherGroup treats both ends as inclusive.
		/// </summary>
		public float posX = 0;
		public float length = 10;
		
		public GroupInterval() {}
    
		public GroupInterval(float posX, float length) { 
			this.posX = posX;
			this.length = length; 
		}
	}
	
	///#####################################################
	///TerrainSettings
	///#####################################################
	///The settings of the random terrain
	[System.Serializable]
	public class TerrainSettings {
		public bool dontRandomize = false;
		/// <summary>
		/// Used as the terrain seed only when dontRandomize is set. Otherwise randomSeed is drawn
		/// and truncated to an int.
		/// </summary>
		public float fixedSeed = 0;
		public Interval randomSeed = new Interval();
		public Interval randomHillStretchX = new Interval();
		public Interval randomHillStretchY = new Interval();
		public Interval randomOffset = new Interval();
		/// <summary>
		/// Cast to int before drawing, so its maximum is excluded.
		/// </summary>
		public Interval randomTerrainParts = new Interval();
	}
	
	///#####################################################
	///LevelObjectSettings
	///#####################################################
	public enum LevelObjectKind { trees, stones, pins, lamps, coins, ramps, trafficJams, souvenir, kanister }
	
	///The settings of the level objects
	[System.Serializable]
	public class LevelObjectSettings {
		public Material[] decoMaterials;
		
		public Vector3 levelDecoOffset = new Vector3();
		
		/// <summary>
		/// Range of the shift applied after a placement conflict. Placement loops only advance
		/// while these draws are positive.
		/// </summary>
		public Interval onObjectConfictDistance = new Interval();
		
		public TreeSettings treeSettings = new TreeSettings();
		public StoneSettings stoneSettings = new StoneSettings();
		public PinSettings pinSettings = new PinSettings();
		/// <summary>
		/// Lamps reuse the pin settings type, with their own values.
		/// </summary>
		public PinSettings lampSettings = new PinSettings();
		public RampSettings rampSettings = new RampSettings();
		public TrafficJamSettings trafficJamSettings = new TrafficJamSettings();
		public CoinSettings coinSettings = new CoinSettings();
		public SouvenirSettings souvenirSettings = new SouvenirSettings();
		public KanisterSettings kanisterSettings = new KanisterSettings();
		
		[System.Serializable]
		public class TreeSettings {
			public Interval distance = new Interval();
			public float behindTerrainPos = 0.1f;
			public float beforeTerrainPos = -0.1f;
			/// <summary>
			/// Threshold compared against a 0–1 draw. Trees at or above it go to beforeTerrainPos.
			/// </summary>
			public float beforeTerrainFactor = 0.25f;
			public Interval scaleFactor = new Interval();
			public float rotationFactor = 1;
		}
		
		[System.Serializable]
		public class StoneSettings {
			public Interval distance = new Interval();
			public float zOffset = -0.25f;
			/// <summary>
			/// Probability threshold: a 0–1 draw at or below it selects the "up" settings.
			/// </summary>
			public float upFactor = 0.5f;
			public VerticalSettings up = new VerticalSettings();
			public VerticalSettings down = new VerticalSettings();

			[System.Serializable]
			public class VerticalSettings {
				public float yOffset = 2.0f;
				public Interval scaleFactor = new Interval();
				public float rotationFactor = 1;
			}
		}

		[System.Serializable]
		public class PinSettings {
			public Interval distance = new Interval();
			public float itemDistance = 1.0f;
			public Interval itemCount = new Interval();
			public Vector3 offset = new Vector3(0, -.5f, -0.1f);
			public float scaleFactor = 1;
		}

		[System.Serializable]
		public class SouvenirSettings {
			/// <summary>
			/// Added to the chosen ramp's world x to place the souvenir.
			/// </summary>
			public float xOffset = 20.0f;
			public float yOffset = 5f;
			public float zAxis = -1.0f;
			public float scaleFactor = 1;
		}

		[System.Serializable]
		public class KanisterSettings {
			public float yOffset = 0.0f;
			public float xOffset = -10.0f;
			public float zAxis = -1.0f;
			public float scaleFactor = 1;
			/// <summary>
			/// How many Kanister objects are spread evenly across the terrain.
			/// </summary>
			public int number = 2;
		}

		[System.Serializable]
		public class RampSettings {
			public float width = 0f; // no width for no collision
			public Interval distance = new Interval();
            public float startPosX = 100;
            public float relEndPosX = 300;
			public Vector3 offset = new Vector3(0, -0.2f, -2f);
            public float scaleFactor = 1;

			public string layerName = "NOLAYER";
		}
		
		[System.Serializable]
		public class TrafficJamSettings {
			public Interval distance = new Interval();
			public float startPosX = 100;
			public float relEndPosX = 100;
			public Interval itemCount = new Interval();
			public float itemDistance = 10;
			public Vector3 offset;
			public float scaleFactor = 1;
			/// <summary>
			/// Widens both the jam's trigger collider and its registered interval, relative to the
			/// first-to-last car span.
			/// </summary>
			public float colliderAddScaleX = 1.25f;

			public string layerName = "NOLAYER";
		}
		
		[System.Serializable]
		public class CoinSettings {
			public Interval distance = new Interval();
			public float startPosX = 100;
			public float relEndPosX = 100;
			public Interval itemCount = new Interval();
			public float itemDistance = 10;
			public Vector3 offset;
			public float scaleFactor = 1;

			public string layerName = "NOLAYER";
			
			public RampCoins rampCoins = new RampCoins();

			[System.Serializable]
			public class RampCoins {
				public int itemCount = 10;
				/// <summary>
				/// Distance back from the terrain's end where the ramp-coin row begins. The coins
				/// then run further backwards from there.
				/// </summary>
				public float reverseStartPosX = 100;
			}
		}
	}
	
	///+++PREFABS+++
	[System.Serializable]
	public class LevelObjectPrefabs {
		/// <summary>
		/// Each array used for placement must hold at least one prefab, because indices are drawn
		/// from 0 up to the length, exclusive.
		/// </summary>
		public GameObject[] trees;
		public GameObject[] stones;
		public GameObject pin;
		public GameObject lamp;
		public GameObject coin;
		public GameObject[] trafficJamCars;
		public GameObject[] ramps;
		public GameObject[] souvenirs;
		public GameObject kanister;
	}
}
