// The level scenes ("StoryLevel01".."StoryLevel04", "EndlessLevel") and "StoryEndscreen".
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] levelFiles = { "Level_1_1", "Level_1_2", "Level_1_3", "Level_2_1", "Level_2_2", "Level_2_3", "Level_3_1",
		"Level_3_2", "Level_3_3", "Level_4_1", "Level_4_2", "Level_4_3", "GlobalLevel", "EndlessLevel" };

	/// <summary>
	/// scenario 1..4 for a story level, 0 for the endless level.
	/// </summary>
	static void BuildLevel(int scenario)
	{
		// Scenario 0 selects the endless level. That choice drives the controller's
		// storyModeDisabled flag, the scenario handler's endless flag and the single
		// "EndlessLevel" entry in levelXMLNames; 1 to 4 give the three "Level_<scenario>_<n>"
		// names instead.
		bool endless = scenario == 0;
		// The logo's topmost ancestor is taken further down as the parent of the old-style HUD.
		// Its name therefore also fixes the root that the score text, trick field and health bars
		// hang from.
		GameObject logo = Path(null, "GUI/UI Bars/NORVOLIO-Logo");
		logo.AddComponent<GUITexture>();

		// cameras, light, ambience
		GameObject camera3DObject = Obj(null, "Camera (3D)", 15, 5, -45);
		// Field of view 45 on a camera at (15, 5, -45): the character starts at (5, 2, 0), 45
		// units in front of it along +z.
		Camera camera3D = camera3DObject.AddComponent<Camera>();
		camera3D.fieldOfView = 45.0f;
		camera3DObject.AddComponent<PostEffectsBase>();
		// The 2D UI camera gets an orthographic size of 1, so its view is 2 world units high. The
		// HUD anchor hangs below it.
		GameObject uiCameraObject = Obj(Obj(null, "UI Root (2D)"), "Camera");
		Camera camera2D = uiCameraObject.AddComponent<Camera>();
		camera2D.orthographic = true;
		camera2D.orthographicSize = 1.0f;
		GameObject hud = Obj(uiCameraObject, "Anchor (Center)");
		Light light = Add<Light>(null, "Light");
		// The backdrop hangs below the 3D camera at z 300, so it stays in the same place in the
		// view. The ambient fader later takes it as bgTexObject.
		GameObject background = MeshObject(camera3DObject, "Background", new Material(Shader.Find("Unlit/Texture")), 0, 0, 300);

		// the character: physics body, model with its animator, collider, bags, particles
		GameObject character = Obj(null, "Character (Main)", 5, 2, 0);
		character.layer = LayerMask.NameToLayer("Character");
		Rigidbody body = character.AddComponent<Rigidbody>();
		// Rotation and the x and z positions are frozen, so of the body's position only y is left
		// to the physics.
		body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		// the pivot rests half a radius above the ground (CharacterController.GroundToTerrain), so the
		// sphere's centre sits half a radius above the pivot
		SphereCollider sphere = character.AddComponent<SphereCollider>();
		sphere.radius = 1.0f;
		sphere.center = new Vector3(0, 0.5f, 0);
		// The receiver and the collider object start at the same point, (5, 2, 0), as the physics
		// body. The model, its bags and the fast particles hang under the receiver, not under the
		// body.
		GameObject receiver = Obj(null, "Character (Receiver)", 5, 2, 0);
		GameObject model = Obj(receiver, "Model");
		GameObject meshAni = MeshObject(model, "MeshAni", SharedMaterial("Character"));
		meshAni.AddComponent<Animator>().runtimeAnimatorController = CharacterAnimator();
		GameObject cases = Obj(model, "Cases");
		GameObject[] bags = new GameObject[3];
		for(int i = 0; i < bags.Length; i++)
		{
			// The bags sit in a row behind one another at height 0.8, 0.5 apart in x: bag 1 at x
			// 0, bag 2 at -0.5, bag 3 at -1.0.
			bags[i] = MeshObject(cases, "Bag" + (i + 1), SharedMaterial("Bags"), -0.5f * i, 0.8f, 0);
			bags[i].layer = LayerMask.NameToLayer("Bags");
			Rigidbody bagBody = bags[i].AddComponent<Rigidbody>();
			// Without gravity, and fixed by the joint to the character's body, a bag only moves
			// with that body.
			bagBody.useGravity = false;
			bags[i].AddComponent<FixedJoint>().connectedBody = body;
			bags[i].AddComponent<DisableWithTimer>();
		}
		CharacterModel characterModel = model.AddComponent<CharacterModel>();
		characterModel.MeshAni = meshAni;
		characterModel.CasesContainer = cases;
		GameObject colliderObject = Obj(null, "Character (Collider)", 5, 2, 0);
		colliderObject.layer = LayerMask.NameToLayer("Character");
		// A trigger only, so the stunt collider reports contacts without pushing anything. The
		// controller holds it as carStuntCollider.
		SphereCollider stuntCollider = colliderObject.AddComponent<SphereCollider>();
		stuntCollider.isTrigger = true;
		GameObject fastParticles = Obj(receiver, "FastParticles");
		Add<ParticleSystem>(fastParticles, "Snow (Particles)");
		Add<ParticleSystem>(fastParticles, "Wind (Particles)");

		CharacterController controller = character.AddComponent<CharacterController>();
		controller.storyModeDisabled = endless;
		controller.camera3D = camera3D;
		controller.camera2D = camera2D;
		controller.characterModel = model;
		controller.characterReceiver = receiver;
		controller.characterCollider = colliderObject;
		controller.stuntSettings.carStuntCollider = stuntCollider;
		controller.bagLifes.bags = bags;
		controller.bagLifes.fallingBagsObject = Obj(null, "FallingBags");
		controller.particleSystems.hardCollisionPS = Add<ParticleSystem>(receiver, "HardCollision (Particles)");
		controller.particleSystems.pimpOnPS = Add<ParticleSystem>(receiver, "PimpOn (Particles)");
		controller.particleSystems.pimpOffPS = Add<ParticleSystem>(receiver, "PimpOff (Particles)");
		controller.particleSystems.nitroPS = Add<ParticleSystem>(receiver, "Nitro (Particles)");
		controller.crashParticleSystem = Prefab("CrashParticles", p => Add<ParticleSystem>(p, "Snow (Particles)"));
		controller.landingParticleSystem = Prefab("LandingParticles", p => Add<ParticleSystem>(p, "Snow (Particles)"));
		controller.fastParticleSystemsParent = fastParticles;
		// Both labels start out inactive and empty; the controller gets their game objects, not
		// the labels.
		controller.multiplicatorLabel = Inactive(Label(hud, "Multiplicator (Label)", string.Empty).gameObject);
		controller.stuntLabel = Inactive(Label(hud, "Stunt (Label)", string.Empty).gameObject);

		// the old-style HUD: running score, trick text, health bar
		GameObject gui = logo.transform.root.gameObject;
		// The trick field, the score text and the health bars are built under the logo path's
		// root, beside the logo chain itself.
		GameObject trickField = Obj(gui, "TrickField");
		GUIComponents guiComponents = Obj(gui, "GUIText").AddComponent<GUIComponents>();
		guiComponents.trickText = trickField.AddComponent<GUIText>();
		guiComponents.scoreText = Add<GUIText>(gui, "Score (GUIText)");
		guiComponents.trickField = trickField;
		// One health texture per bag, named Health1 to Health3. Changing the bag count changes the
		// health bar's length with it.
		guiComponents.healthBar = new GUITexture[bags.Length];
		for(int i = 0; i < bags.Length; i++)
		{
			guiComponents.healthBar[i] = Add<GUITexture>(gui, "Health" + (i + 1));
		}
		controller.guiText = guiComponents.gameObject;

		CharacterCamera characterCamera = camera3DObject.AddComponent<CharacterCamera>();
		characterCamera.characterController = controller;

		// terrain: handler, generator, level settings, resources, level object builder
		GameObject terrain = Obj(null, "Terrain");
		ResourceManager resources = terrain.AddComponent<ResourceManager>();
		// Two materials, in this order: "Terrain", then "Snow".
		resources.materials = new Material[] { SharedMaterial("Terrain"), SharedMaterial("Snow") };
		resources.levelObjects = new GameObject[0];
		List<TextAsset> xmlFiles = new List<TextAsset>();
		// Every file in levelFiles is loaded in turn, so xmlFiles follows that order: the twelve
		// story levels, then "GlobalLevel" and "EndlessLevel". If a resource is missing or is not
		// a TextAsset, "as" yields null, and that null keeps its place in the array.
		foreach(string file in levelFiles)
		{
			xmlFiles.Add(Resources.Load(file) as TextAsset);
		}
		resources.xmlFiles = xmlFiles.ToArray();
		LevelHandler levelHandler = terrain.AddComponent<LevelHandler>();
		levelHandler.resourceManager = resources;
		TerrainGenerator generator = terrain.AddComponent<TerrainGenerator>();
		generator.levelHandler = levelHandler;
		generator.terrainPhysicMaterial = new PhysicMaterial();
		EndlessModeTerrainBuilder builder = terrain.AddComponent<EndlessModeTerrainBuilder>();
		builder.charController = controller;
		// The builder's settings and prefabs are filled in before the TerrainHandler is added and
		// given the builder.
		SetUpLevelObjects(builder);
		TerrainHandler terrainHandler = terrain.AddComponent<TerrainHandler>();
		terrainHandler.generator = generator;
		terrainHandler.levelHandler = levelHandler;
		terrainHandler.resourceManager = resources;
		terrainHandler.endlessModeTerrainBuilder = builder;
		terrainHandler.characterController = controller;
		// The controller and the terrain handler hold each other, so both references must be set
		// for either side to reach the other.
		controller.terrainHandler = terrainHandler;
		// A second backdrop, with a transparent diffuse material at z 20, in front of the
		// camera-bound background at z 300.
		TerrainBackgroundHandler terrainBackground = MeshObject(null, "TerrainBackground", new Material(Shader.Find("Transparent/Diffuse")), 0, 0, 20)
			.AddComponent<TerrainBackgroundHandler>();

		// out of field: height marker while the character is above the screen
		OutOfFieldController oofController = Add<OutOfFieldController>(null, "OutOfField");
		oofController.character = character;
		oofController.camera3D = camera3D;
		GameObject marker = Obj(hud, "OutOfField (Marker)");
		BoxCollider oofCollider = marker.AddComponent<BoxCollider>();
		oofCollider.isTrigger = true;
		// The one box trigger on the marker is shared by the out-of-field controller and by the
		// controller's stunt settings as oofCollider.
		oofController.stuntCollider = oofCollider;
		oofController.destObject = marker;
		controller.stuntSettings.oofCollider = oofCollider;
		controller.oofController = oofController;
		UILabel meterLabel = Label(marker, "Meter (Label)", string.Empty);
		GameObject oofCameraObject = Obj(marker, "OutOfField (Camera)");
		oofCameraObject.AddComponent<Camera>();
		OutOfFieldCamera oofCamera = oofCameraObject.AddComponent<OutOfFieldCamera>();
		oofCamera.characterObject = receiver;
		// The offset is 10 units toward -z, the same side of the character as the 3D camera at z
		// -45.
		oofCamera.deltaPosition = new Vector3(0, 0, -10);
		OutOfFieldViewer viewer = marker.AddComponent<OutOfFieldViewer>();
		viewer.characterController = controller;
		viewer.characterCamera = characterCamera;
		viewer.oofController = oofController;
		viewer.camera3D = camera3D;
		viewer.camera2D = camera2D;
		viewer.meterLabel = meterLabel;

		// ambience: colours per level, ambient sound, clouds, yeti
		AmbientFader ambientFader = Add<AmbientFader>(null, "Ambient");
		ambientFader.camera3D = camera3D;
		ambientFader.bgTexObject = background;
		ambientFader.lightObject = light;
		// Each of the four colour arrays (fog, background texture, light, ambient) holds four
		// entries, as many as there are story scenarios.
		ambientFader.levelFogColors = new Color[] { new Color(0.8f, 0.9f, 1.0f), new Color(0.9f, 0.8f, 0.7f), new Color(0.6f, 0.5f, 0.7f), new Color(0.2f, 0.2f, 0.4f) };
		ambientFader.levelBgTexColors = new Color[] { Color.white, new Color(1.0f, 0.9f, 0.8f), new Color(0.8f, 0.7f, 0.9f), new Color(0.4f, 0.4f, 0.6f) };
		ambientFader.lightColors = new Color[] { Color.white, new Color(1.0f, 0.9f, 0.7f), new Color(0.9f, 0.7f, 0.8f), new Color(0.5f, 0.5f, 0.8f) };
		ambientFader.ambientColors = new Color[] { Color.gray, new Color(0.5f, 0.45f, 0.4f), new Color(0.4f, 0.35f, 0.45f), new Color(0.2f, 0.2f, 0.3f) };
		ambientFader.fadeSpeed = 0.5f;
		GameObject ambientSoundObject = Obj(null, "Ambient (Sound)");
		AudioSource wind = ambientSoundObject.AddComponent<AudioSource>();
		wind.clip = Clip("ambient_wind", 30.0f);
		wind.loop = true;
		ambientSoundObject.AddComponent<AmbientSound>();
		GameObject cloudsObject = Obj(camera3DObject, "Clouds", 0, 20, 80);
		BoxCollider cloudVolume = cloudsObject.AddComponent<BoxCollider>();
		cloudVolume.isTrigger = true;
		// The cloud trigger volume is 200 wide, 40 high and 60 deep. It hangs under the 3D camera,
		// centred 20 above it and 80 ahead.
		cloudVolume.size = new Vector3(200, 40, 60);
		CloudsController clouds = cloudsObject.AddComponent<CloudsController>();
		// SetPrivate sets CloudsController's non-public fields by name. Each name must match a
		// field exactly, since GetField returns null otherwise and the call fails.
		SetPrivate(clouds, "m_cloudPrefabs", new GameObject[] {
			Prefab("Cloud1", p => MeshObject(p, "Mesh", SharedMaterial("Clouds"))), Prefab("Cloud2", p => MeshObject(p, "Mesh", SharedMaterial("Clouds"))) });
		SetPrivate(clouds, "m_spawnRate", 30.0f);
		SetPrivate(clouds, "m_killDistance", 250.0f);
		// The yeti is a mesh at (45, 0, 8), 8 units behind the character's plane at z 0.
		MeshObject(null, "Yeti", SharedMaterial("Yeti"), 45, 0, 8).AddComponent<YetiRunsController>();

		// pick-ups and traffic jams
		GameObject pickUps = Obj(null, "PickUps");
		// The coin, souvenir, fuel canister and traffic jam handlers all sit on the one "PickUps"
		// object. The scenario handler below receives each of them.
		CoinHandler coinHandler = pickUps.AddComponent<CoinHandler>();
		coinHandler.characterController = controller;
		SouvenirHandler souvenirHandler = pickUps.AddComponent<SouvenirHandler>();
		FuelCanisterHandler fuelCanisterHandler = pickUps.AddComponent<FuelCanisterHandler>();
		TrafficJamHandler trafficJamHandler = pickUps.AddComponent<TrafficJamHandler>();

		// the scenario's state machine and its HUD
		GameObject scenarioObject = Obj(null, "Scenario");
		ScenarioDebugLabel debugLabel = Add<ScenarioDebugLabel>(hud, "DebugLabel");
		debugLabel.panel = Obj(debugLabel.gameObject, "Panel");
		debugLabel.textLabel = Label(debugLabel.panel, "Text (Label)", string.Empty);

		// The fuel indicator reports the end of its time to the scenario object through the
		// "OnTimeOver" message name set inside BuildFuelIndicator.
		FuelIndicator fuel = BuildFuelIndicator(hud, scenarioObject, debugLabel);
		fuelCanisterHandler.fuelIndicator = fuel;

		GameObject pushObject = Obj(hud, "PushToStart");
		PushToStart pushToStart = pushObject.AddComponent<PushToStart>();
		pushToStart.rootObject = Obj(pushObject, "Prompt");
		Label(pushToStart.rootObject, "Label", "TID_ingame_pushToStart");
		pushToStart.fadeInAniName = "PushToStartFadeIn";
		pushToStart.fadeOutAniName = "PushToStartFadeOut";
		pushToStart.markAniName = "PushToStartMark";
		// The animation gets the same three clip names that PushToStart refers to, so both sides
		// use the same names.
		Anim(pushObject, 0.5f, pushToStart.fadeInAniName, pushToStart.fadeOutAniName, pushToStart.markAniName);

		LevelscoreDisplayer levelscore = BuildLevelscore(hud, scenarioObject);
		ScenarioscoreDisplayer scenarioscore = BuildScenarioscore(hud, scenarioObject);
		HUD_Tabmenu timesUp = BuildPausemenu(hud);

		Obj(null, "GesturesManager").AddComponent<GesturesManager>();

		// The scenario handler comes last, once every part it refers to exists. Only then does the
		// controller receive its back reference.
		ScenarioHandler scenarioHandler = scenarioObject.AddComponent<ScenarioHandler>();
		scenarioHandler.characterController = controller;
		scenarioHandler.characterCamera = characterCamera;
		scenarioHandler.terrainHandler = terrainHandler;
		scenarioHandler.terrainBackground = terrainBackground;
		scenarioHandler.pushToStart = pushToStart;
		scenarioHandler.souvenirHandler = souvenirHandler;
		scenarioHandler.coinHandler = coinHandler;
		scenarioHandler.trafficJamHandler = trafficJamHandler;
		scenarioHandler.ambientFader = ambientFader;
		scenarioHandler.levelscoreDisplayer = levelscore;
		scenarioHandler.scenarioscoreDisplayer = scenarioscore;
		scenarioHandler.fuelIndicator = fuel;
		scenarioHandler.levelHandler = levelHandler;
		scenarioHandler.timesUpTabmenu = timesUp;
		scenarioHandler.fuelCanisterHandler = fuelCanisterHandler;
		scenarioHandler.endlessMode.isEndlessMode = endless;
		// Scenario 2, for example, gives "Level_2_1", "Level_2_2" and "Level_2_3". All three
		// appear in levelFiles, whose TextAssets went to the resource manager.
		scenarioHandler.levelXMLNames = endless ? new string[] { "EndlessLevel" }
			: new string[] { "Level_" + scenario + "_1", "Level_" + scenario + "_2", "Level_" + scenario + "_3" };
		controller.scenarioHandler = scenarioHandler;
	}

	/// <summary>
	/// Placeholder prefabs and the placement settings of the level objects (coins, jams, ramps, fuel
	/// cans, the souvenir, trees and stones) and of the random endless hills.
	/// </summary>
	static void SetUpLevelObjects(EndlessModeTerrainBuilder builder)
	{
		// Each SetInterval call writes min and max into the Interval held by these settings;
		// nothing is returned.
		EndlessModeTerrainBuilder.TerrainSettings terrain = builder.terrainSettings;
		SetInterval(terrain.randomSeed, 0, 1000);
		SetInterval(terrain.randomHillStretchX, 45, 70);
		SetInterval(terrain.randomHillStretchY, 20, 35);
		SetInterval(terrain.randomOffset, 0, 10);
		SetInterval(terrain.randomTerrainParts, 3, 6);

		EndlessModeTerrainBuilder.LevelObjectSettings settings = builder.levelObjectSettings;
		SetInterval(settings.onObjectConfictDistance, 10, 30);
		SetInterval(settings.treeSettings.distance, 20, 50);
		SetInterval(settings.treeSettings.scaleFactor, 0.8f, 1.3f);
		SetInterval(settings.stoneSettings.distance, 30, 80);
		SetInterval(settings.stoneSettings.up.scaleFactor, 0.5f, 1.0f);
		SetInterval(settings.stoneSettings.down.scaleFactor, 0.5f, 1.0f);
		SetInterval(settings.pinSettings.distance, 50, 100);
		SetInterval(settings.lampSettings.distance, 50, 100);
		// Fixed values and ranges for ramps, traffic jams and coins. The layer names must exist as
		// layers, since they are given as names here.
		settings.rampSettings.width = 8;
		settings.rampSettings.startPosX = 150;
		SetInterval(settings.rampSettings.distance, 150, 300);
		settings.rampSettings.layerName = "Ramp";
		settings.trafficJamSettings.startPosX = 250;
		settings.trafficJamSettings.relEndPosX = 150;
		settings.trafficJamSettings.itemDistance = 8;
		SetInterval(settings.trafficJamSettings.distance, 200, 400);
		SetInterval(settings.trafficJamSettings.itemCount, 2, 5);
		settings.trafficJamSettings.layerName = "TrafficJam";
		settings.coinSettings.startPosX = 80;
		settings.coinSettings.relEndPosX = 120;
		settings.coinSettings.itemDistance = 4;
		settings.coinSettings.offset = new Vector3(0, 1.5f, 0);
		SetInterval(settings.coinSettings.distance, 60, 140);
		SetInterval(settings.coinSettings.itemCount, 3, 7);
		settings.coinSettings.layerName = "Coins";
		settings.kanisterSettings.yOffset = 1.5f;

		EndlessModeTerrainBuilder.LevelObjectPrefabs prefabs = builder.levelObjectPrefabs;
		// Every prefab is made by Prefab with a callback that fills it. Coins, canisters and the
		// souvenir get a mesh plus a trigger sphere; trees, stones and cars get a mesh only.
		prefabs.coin = Prefab("Coin", p => PickUp(p, "Coin", 1.0f));
		prefabs.kanister = Prefab("Kanister", p => PickUp(p, "Kanister", 1.5f));
		prefabs.souvenirs = new GameObject[] { Prefab("Souvenir", p => PickUp(p, "Souvenir", 2.0f)) };
		prefabs.trees = new GameObject[] { Prefab("Tree1", p => MeshObject(p, "Mesh", SharedMaterial("Trees"))), Prefab("Tree2", p => MeshObject(p, "Mesh", SharedMaterial("Trees"))) };
		prefabs.stones = new GameObject[] { Prefab("Stone1", p => MeshObject(p, "Mesh", SharedMaterial("Stones"))) };
		prefabs.trafficJamCars = new GameObject[] { Prefab("Car1", p => MeshObject(p, "Mesh", SharedMaterial("Cars"))), Prefab("Car2", p => MeshObject(p, "Mesh", SharedMaterial("Cars"))) };
		prefabs.ramps = new GameObject[] { Prefab("Ramp", Ramp) };
	}

	static void PickUp(GameObject prefab, string material, float radius)
	{
		// The mesh goes on a child object named "Mesh". The trigger sphere sits on the prefab
		// itself: radius 1 for a coin, 1.5 for a canister, 2 for the souvenir.
		MeshObject(prefab, "Mesh", SharedMaterial(material));
		SphereCollider trigger = prefab.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = radius;
	}

	/// <summary>
	/// The kicker: a 14 x 6 plane rising 1.5 towards +x to the prefab's origin level at x = 8 (the
	/// builder tilts it 10 degrees above the hill at its origin, which may sit a little above or
	/// below the surface), with a mesh collider for the character and the ramp ray casts.
	/// </summary>
	static void Ramp(GameObject prefab)
	{
		prefab.tag = "Ramp";
		Mesh mesh = new Mesh();
		// The kicker rises 1.5 over 14 in x, a slope of about 6.1 degrees. It spans 6 in z, from
		// -3 to 3.
		mesh.vertices = new Vector3[] { new Vector3(-6, -1.5f, -3), new Vector3(-6, -1.5f, 3), new Vector3(8, 0, 3), new Vector3(8, 0, -3) };
		// The two triangles share vertices 0 and 2. Vector3.Cross(v1 - v0, v2 - v0) = Cross((0, 0,
		// 6), (14, 1.5, 6)) = (-9, 84, 0), which points up.
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		prefab.AddComponent<MeshFilter>().mesh = mesh;
		prefab.AddComponent<MeshRenderer>().material = SharedMaterial("Ramp");
		// The collider uses the very mesh instance that is drawn, so what is seen and what is hit
		// have the same shape.
		prefab.AddComponent<MeshCollider>().sharedMesh = mesh;
	}

	static void SetInterval(EndlessModeTerrainBuilder.Interval interval, float min, float max)
	{
		interval.min = min;
		interval.max = max;
	}

	static void SetPrivate(object target, string field, object value)
	{
		// Only non-public instance fields are searched; a public field or a static one with that
		// name is not found.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// The character's animator: ground states by speed, jump and air by trigger and height, the
	/// eight stunts from the jump and air states back to air, and the crash from anywhere.
	/// </summary>
	static RuntimeAnimatorController CharacterAnimator()
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		// State names carry the "Base Layer." prefix, so the default state, every state added by
		// State and every transition end must all use it.
		controller.defaultState = "Base Layer.IDLE";
		string[] stunts = { "360", "DAFFY", "BACKFLIP", "SPREAD_EAGLE", "BACKSCRATCHER", "ROCKET_AIR", "SCREAM", "FRONTFLIP" };
		// stunts and stuntTriggers are paired by index: stunts[i] is entered on stuntTriggers[i].
		// Both arrays must keep the same length and order.
		string[] stuntTriggers = { "Trigger360", "TriggerDaffy", "TriggerBackflip", "TriggerSpreadEagle", "TriggerBackscratcher", "TriggerRocketAir", "TriggerScream", "TriggerFrontflip" };
		State(controller, "IDLE", 1.0f);
		State(controller, "SLOW", 1.0f);
		State(controller, "FAST", 1.0f);
		// JUMP lasts 0.4 s, a stunt 0.5 s and CRASH 1.5 s. These are the states that leave only
		// through an exit-time transition.
		State(controller, "JUMP", 0.4f);
		State(controller, "AIR_IDLE", 1.0f);
		State(controller, "CRASH", 1.5f);
		foreach(string stunt in stunts)
		{
			State(controller, stunt, 0.5f);
		}
		Transition(controller, null, "CRASH", AnimatorConditionMode.If, "TriggerCrash", 0);
		foreach(string ground in new string[] { "IDLE", "SLOW", "FAST" })
		{
			// at once, so the swipe's finger stops counting as a push on the ground (CheckDownForce)
			Transition(controller, ground, "JUMP", AnimatorConditionMode.If, "TriggerJump", 0).duration = 0;
			Transition(controller, ground, "AIR_IDLE", AnimatorConditionMode.Greater, "Height", 2.0f);
		}
		// Hysteresis: IDLE goes to SLOW above speed 2 but returns only below 1.5, and SLOW goes to
		// FAST above 16 but returns only below 15. A speed of 1.8 thus keeps whichever of IDLE and
		// SLOW is current.
		Transition(controller, "IDLE", "SLOW", AnimatorConditionMode.Greater, "Speed", 2.0f);
		Transition(controller, "SLOW", "IDLE", AnimatorConditionMode.Less, "Speed", 1.5f);
		Transition(controller, "SLOW", "FAST", AnimatorConditionMode.Greater, "Speed", 16.0f);
		Transition(controller, "FAST", "SLOW", AnimatorConditionMode.Less, "Speed", 15.0f);
		// The null parameter adds no condition, so JUMP leaves for AIR_IDLE only on its exit time.
		Transition(controller, "JUMP", "AIR_IDLE", AnimatorConditionMode.If, null, 0).hasExitTime = true;
		// A landing goes to SLOW, not IDLE. From there the speed thresholds above take over.
		Transition(controller, "AIR_IDLE", "SLOW", AnimatorConditionMode.Less, "Height", 1.0f);
		Transition(controller, "CRASH", "SLOW", AnimatorConditionMode.If, null, 0).hasExitTime = true;
		for(int i = 0; i < stunts.Length; i++)
		{
			// Each of the eight stunts is entered from JUMP or AIR_IDLE and returns to AIR_IDLE:
			// 24 transitions here, 38 in all with the earlier ones.
			Transition(controller, "JUMP", stunts[i], AnimatorConditionMode.If, stuntTriggers[i], 0);
			Transition(controller, "AIR_IDLE", stunts[i], AnimatorConditionMode.If, stuntTriggers[i], 0);
			Transition(controller, stunts[i], "AIR_IDLE", AnimatorConditionMode.If, null, 0).hasExitTime = true;
		}
		return controller;
	}

	static void State(RuntimeAnimatorController controller, string name, float length)
	{
		AnimatorControllerState state = new AnimatorControllerState();
		// The prefix added here is the same one Transition adds to its state names.
		state.name = "Base Layer." + name;
		state.length = length;
		controller.states.Add(state);
	}

	/// <summary>
	/// A transition from a state (null: any state) to another, on one condition (none when the
	/// parameter is null).
	/// </summary>
	static AnimatorTransition Transition(RuntimeAnimatorController controller, string from, string to, AnimatorConditionMode mode, string parameter, float threshold)
	{
		AnimatorTransition transition = new AnimatorTransition();
		// A null source stays null and is not prefixed; every other name gets "Base Layer.".
		transition.from = from == null ? null : "Base Layer." + from;
		transition.to = "Base Layer." + to;
		if(parameter != null)
		{
			AnimatorCondition condition = new AnimatorCondition();
			condition.mode = mode;
			condition.parameter = parameter;
			condition.threshold = threshold;
			transition.conditions.Add(condition);
		}
		// The transition is also returned, so callers can set duration or hasExitTime on it after
		// it is added.
		controller.transitions.Add(transition);
		return transition;
	}

	static FuelIndicator BuildFuelIndicator(GameObject hud, GameObject receiver, ScenarioDebugLabel debugLabel)
	{
		GameObject fuelObject = Obj(hud, "Fuel (Indicator)");
		GameObject bar = MeshObject(fuelObject, "Bar", new Material(Shader.Find("Unlit/Transparent")));
		FuelIndicator fuel = fuelObject.AddComponent<FuelIndicator>();
		fuel.eventReceiver = receiver;
		fuel.onTimeOverFuncName = "OnTimeOver";
		fuel.debugLabel = debugLabel;
		fuel.soundSettings = new FuelIndicator.SoundSettings();
		// Five colours get onPercent 1.0, 0.75, 0.5, 0.25 and 0.0 in turn (1 - 0.25 * i).
		// graphicSettings.colors must already hold at least five entries, since it is indexed
		// here, not created.
		Color[] colors = { Color.green, new Color(0.6f, 0.9f, 0.2f), Color.yellow, new Color(1.0f, 0.5f, 0.0f), Color.red };
		for(int i = 0; i < colors.Length; i++)
		{
			fuel.graphicSettings.colors[i].color = colors[i];
			fuel.graphicSettings.colors[i].onPercent = 1.0f - 0.25f * i;
		}
		// These lookups expect the bar made by MeshObject to carry a MeshRenderer and a
		// MeshFilter; otherwise they give null.
		fuel.graphicSettings.barMeshRenderer = bar.GetComponent<MeshRenderer>();
		fuel.graphicSettings.barMeshFilter = bar.GetComponent<MeshFilter>();
		fuel.graphicSettings.scaleObject = bar.transform;
		fuel.graphicSettings.fadeInAniName = "FuelFadeIn";
		fuel.graphicSettings.fadeOutAniName = "FuelFadeOut";
		fuel.graphicSettings.fadingAniHandler = Anim(fuelObject, 0.5f, "FuelFadeIn", "FuelFadeOut");
		return fuel;
	}

	/// <summary>
	/// The level score panel: one line per score kind (its value label on the line object, which
	/// also holds the line's clips), a title and the total.
	/// </summary>
	static LevelscoreDisplayer BuildLevelscore(GameObject hud, GameObject receiver)
	{
		GameObject levelscoreObject = Obj(hud, "Levelscore");
		GameObject panel = Obj(levelscoreObject, "Panel");
		LevelscoreAssigner assigner = levelscoreObject.AddComponent<LevelscoreAssigner>();
		assigner.panelObject = panel;
		assigner.panelAniNames.fadeIn = "LevelscoreFadeIn";
		assigner.panelAniNames.fadeOut = "LevelscoreFadeOut";
		assigner.panelAniHandler = Anim(panel, 0.5f, assigner.panelAniNames.fadeIn, assigner.panelAniNames.fadeOut);
		Label(panel, "Caption (Label)", "TID_score_levelscore");
		assigner.titleLabel = Label(panel, "Title (Label)", string.Empty);
		assigner.totalScoreLabel = Label(panel, "Total (Label)", "0");
		// The total's pulse clip sits on the total label's own object, not on the panel.
		assigner.totalScoreAni = Anim(assigner.totalScoreLabel.gameObject, 0.3f, "TotalPulse");
		assigner.itemAniNames.itemFadeIn = "ItemFadeIn";
		assigner.itemAniNames.itemAppend = "ItemAppend";
		assigner.scoreItems.coin = ScoreLine(panel, "Coins", "TID_score_coins");
		assigner.scoreItems.souvenir = ScoreLine(panel, "Souvenirs", "TID_score_souvenirs");
		assigner.scoreItems.time = ScoreLine(panel, "Time", "TID_score_time");
		assigner.scoreItems.timeInAir = ScoreLine(panel, "TimeInAir", "TID_score_timeInAir");
		assigner.scoreItems.jumpHeight = ScoreLine(panel, "JumpHeight", "TID_score_jumpHeight");
		assigner.scoreItems.bags = ScoreLine(panel, "Bags", "TID_score_bags");
		assigner.scoreItems.stunts = ScoreLine(panel, "Stunts", "TID_score_stunts");

		LevelscoreDisplayer displayer = levelscoreObject.AddComponent<LevelscoreDisplayer>();
		displayer.onDoneReceiver = receiver;
		displayer.functionName = "OnLevelscoreDone";
		// Three level names, one per level of a scenario.
		displayer.levelNames = new string[] { "TID_level1", "TID_level2", "TID_level3" };
		// the bags entry last: it multiplies the lines summed before it
		displayer.playQueue = new Highscore.ScoreKind[] { Highscore.ScoreKind.coins, Highscore.ScoreKind.souvenirs, Highscore.ScoreKind.time,
			Highscore.ScoreKind.timeInAir, Highscore.ScoreKind.jumpHeight, Highscore.ScoreKind.stunts, Highscore.ScoreKind.bags };
		return displayer;
	}

	static GameObject ScoreLine(GameObject parent, string name, string caption)
	{
		// The value label's object is the line itself: the caption hangs under it and the line's
		// clips sit on it. Its object is what the assigner stores.
		UILabel value = Label(parent, name + " (Item)", string.Empty);
		Label(value.gameObject, "Caption (Label)", caption);
		Anim(value.gameObject, 0.3f, "ItemFadeIn", "ItemAppend");
		return value.gameObject;
	}

	/// <summary>
	/// The scenario score panel: three level lines, the two bonus lines, the total, the new record
	/// and the continue / retry / main menu buttons.
	/// </summary>
	static ScenarioscoreDisplayer BuildScenarioscore(GameObject hud, GameObject receiver)
	{
		GameObject scenarioscoreObject = Obj(hud, "Scenarioscore");
		GameObject panel = Obj(scenarioscoreObject, "Panel");
		ScenarioscoreAssigner assigner = scenarioscoreObject.AddComponent<ScenarioscoreAssigner>();
		scenarioscoreObject.AddComponent<ScenarioscoreButtonHandler>();
		assigner.panel = panel;
		assigner.panelFadeInAni = Anim(panel, 0.5f, "ScenarioscoreFadeIn");
		Label(panel, "Caption (Label)", "TID_score_scenarioscore");
		assigner.scenarioTitle = Label(panel, "Title (Label)", string.Empty);
		assigner.levelItemPanel = Obj(panel, "Levels");
		assigner.levelItemFadeInAniName = "LevelItemFadeIn";
		assigner.levelItemAppendAniName = "LevelItemAppend";
		// Three level lines go into assigner.levelItems by index, so that array must already hold
		// at least three entries.
		for(int i = 0; i < 3; i++)
		{
			GameObject line = Obj(assigner.levelItemPanel, "Level" + (i + 1) + " (Item)");
			ScenarioscoreItemAssigner item = line.AddComponent<ScenarioscoreItemAssigner>();
			item.levelTitle = Label(line, "Title (Label)", string.Empty);
			item.levelscore = Label(line, "Score (Label)", string.Empty);
			Anim(line, 0.3f, assigner.levelItemFadeInAniName, assigner.levelItemAppendAniName);
			assigner.levelItems[i] = line;
		}
		assigner.bonusPanel = Obj(panel, "Bonus");
		assigner.bonusItemFadeInAniName = "BonusItemFadeIn";
		assigner.bonusItemAppendAniName = "BonusItemAppend";
		assigner.bonusAllBagsItem = BonusLine(assigner.bonusPanel, "AllBags (Item)", "TID_score_bonusAllBags", assigner);
		assigner.bonusAllSouvenirsItem = BonusLine(assigner.bonusPanel, "AllSouvenirs (Item)", "TID_score_bonusAllSouvenirs", assigner);
		// The bonus lines are listed in this order: all bags, then all souvenirs.
		assigner.bonusItems = new GameObject[] { assigner.bonusAllBagsItem, assigner.bonusAllSouvenirsItem };
		Label(panel, "TotalCaption (Label)", "TID_score_total");
		assigner.totalscoreItem = Label(panel, "Total (Label)", "0");
		assigner.totalScoreAni = Anim(assigner.totalscoreItem.gameObject, 0.3f, "TotalPulse");
		assigner.newRecordMain = Obj(panel, "NewRecord");
		Label(assigner.newRecordMain, "Caption (Label)", "TID_score_newRecord");
		assigner.newRecordLabel = Label(assigner.newRecordMain, "Value (Label)", string.Empty);
		assigner.newRecordAni = Anim(assigner.newRecordMain, 0.5f, "NewRecord");
		assigner.newRecordPS = Add<ParticleSystem>(assigner.newRecordMain, "Stars (Particles)");
		// The three arrays are paired by index: button i gets caption i and the handler name i,
		// aimed at the object that carries ScenarioscoreButtonHandler.
		string[] buttons = { "Continue", "Retry", "Mainmenu" };
		string[] captions = { "TID_score_continue", "TID_score_retry", "TID_score_mainmenu" };
		string[] functions = { "OnContinueButtonClick", "OnRetryButtonClick", "OnMenuButtonClick" };
		assigner.buttons = new GameObject[buttons.Length];
		for(int i = 0; i < buttons.Length; i++)
		{
			assigner.buttons[i] = Button(panel, buttons[i] + " (Button)", captions[i], scenarioscoreObject, functions[i]);
			Anim(assigner.buttons[i], 0.3f, "ButtonFadeIn");
		}

		ScenarioscoreDisplayer displayer = scenarioscoreObject.AddComponent<ScenarioscoreDisplayer>();
		displayer.onDoneReceiver = receiver;
		displayer.functionName = "OnScenarioscoreDone";
		displayer.scenarioNames = new string[] { "TID_scenario1", "TID_scenario2", "TID_scenario3", "TID_scenario4" };
		displayer.levelNames = new string[] { "TID_level1", "TID_level2", "TID_level3" };
		return displayer;
	}

	static GameObject BonusLine(GameObject parent, string name, string caption, ScenarioscoreAssigner assigner)
	{
		UILabel value = Label(parent, name, string.Empty);
		Label(value.gameObject, "Caption (Label)", caption);
		Anim(value.gameObject, 0.3f, assigner.bonusItemFadeInAniName, assigner.bonusItemAppendAniName);
		return value.gameObject;
	}

	/// <summary>
	/// The pause button with its menu (continue, restart, main menu) and the times-up menu; returns
	/// the times-up tab menu.
	/// </summary>
	static HUD_Tabmenu BuildPausemenu(GameObject hud)
	{
		GameObject pauseObject = Obj(hud, "Pausemenu");
		Pausemenu pausemenu = pauseObject.AddComponent<Pausemenu>();
		// The pause button has a null caption and sends "OnPauseButtonClick" to the pause menu
		// object.
		GameObject pauseButton = Button(hud, "Pause (Button)", null, pauseObject, "OnPauseButtonClick");
		GameObject panel = Obj(hud, "Pausemenu (Panel)");
		Label(panel, "Title (Label)", "TID_pause_title");
		pausemenu.tabMenu = Tabs(hud, "Pause (Tabmenu)", null, null, pauseButton, panel);
		pausemenu.pausemenuButtonTween = pauseButton.GetComponent<UIButtonTween>();
		// Continue, restart and main menu each close the pause tab menu before their message. Only
		// the restart and main menu closers are kept on the Pausemenu.
		Closer(Button(panel, "Continue (Button)", "TID_pause_continue"), pauseButton, pausemenu.tabMenu, pauseObject, "OnContinueButtonClick");
		pausemenu.restartmenuTabCloser = Closer(Button(panel, "Restart (Button)", "TID_pause_restart"), pauseButton, pausemenu.tabMenu, pauseObject, "OnRestartButtonClick");
		pausemenu.exitmenuTabCloser = Closer(Button(panel, "Mainmenu (Button)", "TID_pause_mainmenu"), pauseButton, pausemenu.tabMenu, pauseObject, "OnMainmenuButtonClick");

		GameObject timesUpTab = Button(hud, "TimesUp (Tab)", null);
		GameObject timesUpPanel = Obj(hud, "TimesUp (Panel)");
		Label(timesUpPanel, "Title (Label)", "TID_ingame_timesUp");
		// The times-up buttons send the same restart and main menu handlers to the pause menu
		// object as the pause menu does.
		Button(timesUpPanel, "TimesUpRetry (Button)", "TID_pause_restart", pauseObject, "OnRestartButtonClick");
		Button(timesUpPanel, "TimesUpMainmenu (Button)", "TID_pause_mainmenu", pauseObject, "OnMainmenuButtonClick");
		// Only the times-up tab menu is returned. The pause tab menu is reached through the
		// Pausemenu component instead.
		return Tabs(hud, "TimesUp (Tabmenu)", null, null, timesUpTab, timesUpPanel);
	}

	static void BuildEndscreen()
	{
		// The end screen builds its own UI root and camera, with the same orthographic size of 1
		// as in the levels.
		GameObject uiCameraObject = Obj(Obj(null, "UI Root (2D)"), "Camera");
		Camera camera = uiCameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1.0f;
		GameObject storyscoreObject = Obj(uiCameraObject, "Storyscore");
		StoryscoreAssigner assigner = storyscoreObject.AddComponent<StoryscoreAssigner>();
		StoryscoreAssigner.DisplayItems items = assigner.displayItems;
		StoryscoreAssigner.AnimationNames names = assigner.aniNames;
		items.panel = Obj(storyscoreObject, "Panel");
		names.panelFadeIn = "PanelFadeIn";
		Anim(items.panel, 0.5f, names.panelFadeIn);
		// Each clip name is stored in aniNames and passed on in the same expression, so the name
		// the assigner knows and the clip on the item are one string.
		items.congratulations = EndscreenItem(items.panel, "Congratulations", "TID_end_congratulations", names.congratulationsFadeIn = "CongratulationsFadeIn");
		items.additionalText = EndscreenItem(items.panel, "AdditionalText", "TID_end_additionalText", names.additionalTextFadeIn = "AdditionalTextFadeIn");
		items.scoreMain = EndscreenItem(items.panel, "Score", "TID_menu_totalscore", names.scoreMainFadeIn = "ScoreFadeIn");
		assigner.scoreLabel = Label(items.scoreMain, "Value (Label)", string.Empty);
		items.newRecord = EndscreenItem(items.panel, "NewRecord", "TID_score_newRecord", names.newRecordFadeIn = "NewRecordFadeIn");
		items.backToMainMenuButton = EndscreenItem(items.panel, "BackToMainmenu (Button)", "TID_end_backToMainmenu", names.backToMainMenuButtonFadeIn = "BackFadeIn");
		items.backToMainMenuButton.AddComponent<UIButton>();

		StoryscoreDisplayer displayer = storyscoreObject.AddComponent<StoryscoreDisplayer>();
		displayer.assigner = assigner;
		Message(items.backToMainMenuButton, storyscoreObject, "OnBackToMainmenuButtonClick");
		// Enum.GetValues lists every DisplayItem sorted by numeric value, so the queue shows each
		// item once, in that order. Six wait times follow.
		displayer.fadeInQueue = (StoryscoreDisplayer.DisplayItem[])System.Enum.GetValues(typeof(StoryscoreDisplayer.DisplayItem));
		displayer.fadeInWaitTime = new float[] { 0.5f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };
	}

	static GameObject EndscreenItem(GameObject parent, string name, string caption, string clip)
	{
		GameObject item = Obj(parent, name);
		Label(item, "Caption (Label)", caption);
		Anim(item, 0.5f, clip);
		return item;
	}

	/// <summary>
	/// The editor's terrain tools (no script loads this scene; the host's load command does): the
	/// edited level's terrain and the spline terrain handler, driven by its organize flags.
	/// </summary>
	static void BuildLevelEditor()
	{
		GameObject level = Obj(null, "Level");
		LevelHandler levelHandler = level.AddComponent<LevelHandler>();
		levelHandler.resourceManager = level.AddComponent<ResourceManager>();
		// The editor's resource manager gets only the terrain material and empty object and XML
		// lists; the level data comes from elsewhere.
		levelHandler.resourceManager.materials = new Material[] { SharedMaterial("Terrain") };
		levelHandler.resourceManager.levelObjects = new GameObject[0];
		levelHandler.resourceManager.xmlFiles = new TextAsset[0];
		levelHandler.Common.material = SharedMaterial("Terrain");
		TerrainGenerator generator = level.AddComponent<TerrainGenerator>();
		generator.levelHandler = levelHandler;
		generator.terrainPhysicMaterial = new PhysicMaterial();
		EditorTerrainHandler editorTerrain = Add<EditorTerrainHandler>(null, "EditorTerrain");
		editorTerrain.generator = generator;
		// The spline handler and the editor terrain handler share one generator. The spline
		// handler also refers to the editor terrain handler.
		EditorSplineTerrainHandler splineTerrain = Add<EditorSplineTerrainHandler>(null, "SplineTerrain");
		splineTerrain.editorTerrainHandler = editorTerrain;
		splineTerrain.generator = generator;
	}
}
