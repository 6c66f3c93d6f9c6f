// Tests of the levels, through the host's level scenes: level play, driving, terrain, pause, ambience,
// debug overlay, resources, story flow, pick-ups, scores, the editor terrain and the out-of-field marker.
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// Each test builds its own Game and disposes it with using. Dispose resets the engine and deletes
/// the temporary data folder, so no state or savegame carries over between tests. The fixture turns
/// off parallel test runs because the engine and the physics keep static state.
/// </summary>
public class LevelTests
{
	/// <summary>
	/// Play, then the given mode button; a scenario with a score skips the tutorial. Returns when
	/// the level scene is there.
	/// </summary>
	internal static void Enter(Game g, string button)
	{
		// Storing a score of 1 for the first scenario makes it count as already played, so the
		// Story button goes straight to the level. LevelAndScenarioScores depends on this value:
		// its new-record label shows the scenario score minus this 1.
		Get<StoryState>().scenarioStates[0].score = 1;
		g.Click("Play (Button)");
		g.Run(0.5f);
		g.Click(button);
		// HostCommands.Find is polled instead of Game.Find, because Game.Find fails the test at
		// once when the object is not there yet.
		g.RunUntil(() => HostCommands.Find("Scenario") != null, 3, "the level scene");
	}

	/// <summary>
	/// Holds the finger down (pushing) until the condition holds.
	/// </summary>
	internal static void Push(Game g, System.Func<bool> until, float maxSeconds, string what)
	{
		// The touch stays down over every frame that RunUntil steps, and is released only once the
		// condition holds. The touch point is fixed.
		g.Host.TouchDown(new Vector2(500, 300));
		g.RunUntil(until, maxSeconds, what);
		g.Host.TouchUp();
	}

	static float Fuel()
	{
		// Read as a fraction where 1.0 is a full tank, as the asserts in these tests compare it.
		return Get<FuelIndicator>().GetCurrentPercent();
	}

	static Vector3 CameraOffset()
	{
		// Camera position minus character position. The tests check only z, which changes from -45
		// while driving to -70 at the level end.
		return Find("Camera (3D)").transform.position - Find("Character (Main)").transform.position;
	}

	[Fact]
	public void LevelPlay()
	{
		using Game g = new Game();
		Enter(g, "Story (Button)");
		g.Run(0.5f);
		// After 0.5 s the fade and the loading panel still cover the level.
		Assert.True(Active("IngameFader/Fade (Mesh)"));
		Assert.True(Active("IngameFader/Loading (Panel)"));
		g.Run(1.5f);
		// At 2.0 s after entering, the fade is over but the start prompt is not shown yet. It
		// appears by 5.5 s, with a full tank and no start sound yet.
		Assert.False(Active("IngameFader/Fade (Mesh)"));
		Assert.False(Active("PushToStart/Prompt"));
		g.Run(3.5f);
		Assert.True(Active("PushToStart/Prompt"));
		Assert.Equal(1.0f, Fuel());
		Assert.Equal(0, g.Count("[sound] sfx_LevelStart"));

		Push(g, () => Find("Character (Main)").transform.position.x > 150, 20, "the main part");
		// The first push starts the level, so the start sound plays exactly once and the prompt
		// goes away.
		Assert.Equal(1, g.Count("[sound] sfx_LevelStart"));
		Assert.False(Active("PushToStart/Prompt"));
		Assert.InRange(Fuel(), 0.5f, 0.99f);
		// With precision 0, xUnit rounds both values to whole numbers, so any z offset from -45.5
		// to -44.5 passes.
		Assert.Equal(-45.0f, CameraOffset().z, 0);
		Push(g, () => Active("Levelscore/Panel"), 40, "the level score");
		float fuelAtRamp = Fuel();
		Assert.Equal(-70.0f, CameraOffset().z, 0);
		Assert.Equal(LocaHandler.GetText("TID_level1"), Text("Levelscore/Panel/Title (Label)"));
		g.Run(1.0f);
		// While the level score is shown, the fuel does not drain.
		Assert.Equal(fuelAtRamp, Fuel());

		g.RunUntil(() => Get<HighscoreHandler>().highscore.GetLevelNumber() == 2, 20, "level 2");
		// Level 2 refills the tank and moves the character back near the start, to an x between 0
		// and 60.
		Assert.Equal(1.0f, Fuel());
		Assert.Equal(1.0f, Find("Fuel (Indicator)/Bar").transform.localScale.x);
		Assert.InRange(Find("Character (Main)").transform.position.x, 0, 60);
		Assert.False(Active("Levelscore/Panel"));
		g.Run(1.0f);
		Assert.True(Fuel() < 1.0f);
		// Only one load of the scene is counted, so level 2 runs on in the same scene as level 1.
		Assert.Equal(1, g.Count("[scene] StoryLevel01"));
	}

	[Fact]
	public void StoryTerrainFromTheLevelFile()
	{
		using Game g = new Game();
		Enter(g, "Story (Button)");
		LevelHandler level = Get<LevelHandler>();
		Assert.Equal(75.0f, level.Common.totalTime);
		Assert.Equal(3, level.MainPart.numberOfTerrainParts);
		Assert.Equal("Terrain", level.Common.material.name);
		// The fuel indicator takes its total time from the level file: 75 s here and 120 s in
		// endless mode.
		Assert.Equal(75.0f, Get<FuelIndicator>().totalTime);
		GameObject[] parts = Enumerable.Range(1, 6).Select(i => Find("Terrain/Terrain_" + i)).ToArray();
		// Three terrain parts in the level give six objects, Terrain_1 to Terrain_6. The endless
		// test checks the same rule of part count plus three.
		Assert.Null(HostCommands.Find("Terrain/Terrain_7"));
		// Layer 10 is "Terrain" in the project's layer table.
		Assert.All(parts, part => Assert.Equal(10, part.layer));
		// The parts follow each other at x spacings of 60, 200, 200, 200 and 100.
		Assert.Equal(new[] { 0.0f, 60, 260, 460, 660, 760 }, parts.Select(part => part.transform.position.x));
		TerrainHandler terrain = Get<TerrainHandler>();
		foreach(float x in new[] { 30.0f, 333.3f, 700.0f })
		{
			RaycastHit hit;
			// The mask 1 << 10 restricts the cast to the terrain layer. It runs straight down from
			// y = 500, and Physics.Raycast keeps the nearest hit.
			Assert.True(Physics.Raycast(new Ray(new Vector3(x, 500, 0), new Vector3(0, -1, 0)), out hit, Mathf.Infinity, 1 << 10));
			// Precision 1 compares the ray's hit height with the handler's hill height at one
			// decimal place.
			Assert.Equal(terrain.GetHillHeightOnPosition(new Vector3(x, 0, 0)), hit.point.y, 1);
		}
		Assert.Equal(0.0f, terrain.GetHillHeightOnPosition(new Vector3(30, 0, 0)));
		Assert.Single(Global.GetChilds(Find("Souvenir (Main)")));
		Assert.NotEmpty(Global.GetChilds(Find("Coins (Main)")));
		Assert.Equal(2, Global.GetChilds(Find("Kanister (Main)")).Length);
		float canOffset = Get<EndlessModeTerrainBuilder>().levelObjectSettings.kanisterSettings.yOffset;
		// Each fuel can sits within 0.2 of its configured offset above the ground under it.
		Assert.All(Global.GetChilds(Find("Kanister (Main)")), can => Assert.InRange(can.transform.position.y - terrain.GetHillHeightOnPosition(can.transform.position), canOffset - 0.2f, canOffset + 0.2f));
		// set onto the new ground half a radius above it
		Assert.Equal(0.5f, Find("Character (Main)").transform.position.y - terrain.GetHillHeightOnPosition(new Vector3(5, 0, 0)), 3);
	}

	[Fact]
	public void EndlessTerrainIsRandomWithinItsSettings()
	{
		using Game g = new Game();
		Enter(g, "Endless (Button)");
		LevelHandler level = Get<LevelHandler>();
		int parts = level.MainPart.numberOfTerrainParts;
		// Game.Restart fixes the random seed at 0, so these random values repeat between runs. The
		// test still checks only the allowed ranges.
		Assert.InRange(parts, 3, 5);
		Assert.InRange(level.Common.hillStretch.x, 45, 70);
		Assert.InRange(level.Common.hillStretch.y, 20, 35);
		Assert.Equal(120.0f, level.Common.totalTime);
		Assert.NotNull(HostCommands.Find("Terrain/Terrain_" + (parts + 3)));
		Assert.Null(HostCommands.Find("Terrain/Terrain_" + (parts + 4)));
		Assert.Null(HostCommands.Find("Souvenir (Main)"));
		Assert.NotEmpty(Global.GetChilds(Find("TrafficJams (Main)")));
		Assert.NotEmpty(Global.GetChilds(Find("Ramps (Main)")));
		// The handler's jam list has one entry for each child object under the jam root.
		Assert.Equal(Global.GetChilds(Find("TrafficJams (Main)")).Length, Get<TrafficJamHandler>().TrafficJams.Length);
	}

	[Fact]
	public void PauseContinueRestartMainmenu()
	{
		using Game g = new Game();
		StoryState story = Get<StoryState>();
		Enter(g, "Endless (Button)");
		Push(g, () => Find("Character (Main)").transform.position.x > 20, 10, "driving");
		g.Click("Pause (Button)");
		g.Run(0.5f);
		Assert.Equal(0.0f, Time.timeScale);
		Assert.True(Active("Pausemenu (Panel)"));
		Vector3 paused = Find("Character (Main)").transform.position;
		g.Run(1.0f);
		// A time scale of 0 stops the physics step, so the character does not move during a
		// further second of frames.
		Assert.Equal(paused, Find("Character (Main)").transform.position);

		g.Click("Continue (Button)");
		Assert.Equal(1, g.Count("[sound] sfx_Continue"));
		g.Run(0.8f);
		// After Continue the menu is hidden at once, but the game time restarts only between 0.8 s
		// and 1.2 s later.
		Assert.Equal(0.0f, Time.timeScale);
		Assert.False(Active("Pausemenu (Panel)"));
		g.Run(0.4f);
		Assert.Equal(1.0f, Time.timeScale);

		g.Click("Pause (Button)");
		g.Run(0.5f);
		g.Click("Restart (Button)");
		// This is the second load of the endless scene; the first one came from Enter.
		g.RunUntil(() => g.Count("[scene] EndlessLevel") == 2, 3, "the reload");
		g.Run(0.5f);
		Assert.Equal(1.0f, Time.timeScale);
		// After the restart the character is back at about x = 5.
		Assert.Equal(5.0f, Find("Character (Main)").transform.position.x, 1);

		// a pause that stops the game time while the fade-in runs lets it end
		g.RunUntil(() => !Get<IngameFader>().FinishedFading, 3, "the fade-in");
		g.Click("Pause (Button)");
		g.Run(0.5f);
		// The fade-in finishes even though the pause set the time scale to 0.
		Assert.True(Get<IngameFader>().FinishedFading);
		g.Click("Mainmenu (Button)");
		g.RunUntil(() => g.Count("[scene] Mainmenu") == 2, 3, "the main menu");
		Assert.Equal(1, g.Count("[sound] sfx_Abort"));
		// Going back to the menu writes the player prefs into the test's data folder.
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(g.Data, "PlayerPrefs.txt")));
		g.Run(1.0f);
		Assert.True(Active("Play (Button)"));
		// the menu brings a second persistent root, which gives way to the kept one
		Assert.Single(Engine.GameObjects(), go => go.name == "Hillride (Persistent)");
		// The StoryState found before entering the level is the same object after two scene loads.
		Assert.Same(story, Get<StoryState>());
	}

	static GameObject[] Clouds()
	{
		// Only clones count, that is clouds created while the level runs.
		return Engine.GameObjects().Where(go => go.name.StartsWith("Cloud") && go.name.EndsWith("(Clone)")).ToArray();
	}

	[Fact]
	public void Ambience()
	{
		using Game g = new Game();
		Enter(g, "Endless (Button)");
		g.Run(0.5f);
		AmbientFader ambient = Get<AmbientFader>();
		// At the start of level 1 the fog and light colours are the first entries of the fader's
		// colour arrays.
		Assert.Equal(ambient.levelFogColors[0], RenderSettings.fogColor);
		Assert.Equal(ambient.lightColors[0], Get<Light>().color);
		Assert.Contains("[sound] ambient_wind on Ambient (Sound)", g.Log);
		Assert.Contains("[sound] music_level1 on Music", g.Log);
		int clouds = Clouds().Length;
		Assert.True(clouds > 0);
		float yeti = Find("Yeti").transform.position.x;

		Push(g, () => Find("Character (Main)").transform.position.x > 60, 15, "the yeti");
		// The yeti moves forward by more than 5 while the character drives.
		Assert.True(Find("Yeti").transform.position.x > yeti + 5);
		Assert.True(Clouds().Length > clouds);
		Push(g, () => Get<HighscoreHandler>().highscore.GetLevelNumber() == 2, 60, "level 2");
		Assert.Equal(ambient.levelFogColors[1], RenderSettings.fogColor);
		Assert.Equal(ambient.lightColors[1], Get<Light>().color);
		// In level 2 the camera background takes the same fog colour as the scene.
		Assert.Equal(ambient.levelFogColors[1], Get<Camera>().backgroundColor);
		// Every cloud, the new ones included, stays within 250 of the Clouds object.
		Assert.All(Clouds(), cloud => Assert.InRange(Vector3.Distance(cloud.transform.position, Find("Clouds").transform.position), 0, 250));
		Assert.Contains("[sound] sfx_Coin on Sounds", g.Log);
		Assert.Contains("[sound] sfx_JamBrake on Sounds", g.Log);
	}

	[Fact]
	public void DebugOverlay()
	{
		using Game g = new Game();
		Enter(g, "Endless (Button)");
		g.Run(1.0f);
		Assert.False(Active("DebugLabel/Panel"));
		g.Do("key P");
		// Without the host's debug mode, the P key does not show the overlay.
		Assert.False(Active("DebugLabel/Panel"));
		g.Debug = true;
		// The restart keeps the data folder and turns on debug mode. Enter then sets the first
		// scenario's score again.
		g.Restart();
		Enter(g, "Story (Button)");
		// The push waits for the fuel to start draining, so the indicator's section in the debug
		// text has data.
		Push(g, () => Fuel() < 1.0f, 10, "the fuel counting");
		Assert.True(Active("DebugLabel/Panel"));
		Assert.Contains("FuelIndicator:\n", Text("DebugLabel/Panel/Text (Label)"));
		Assert.Contains("CharacterController:\nCurrentTimeInAir", Text("DebugLabel/Panel/Text (Label)"));
		g.Do("key P");
		Assert.False(Active("DebugLabel/Panel"));
		g.Run(0.5f);
		// Once hidden, the overlay stays hidden over later frames until P is pressed again.
		Assert.False(Active("DebugLabel/Panel"));
		g.Do("key P");
		Assert.True(Active("DebugLabel/Panel"));
	}

	[Fact]
	public void ResourcesByName()
	{
		using Game g = new Game();
		Enter(g, "Endless (Button)");
		ResourceManager resources = Get<ResourceManager>();
		Assert.Equal("Snow", resources.GetMaterialByName("Snow").name);
		// Unknown names return null; they do not throw.
		Assert.Null(resources.GetMaterialByName("Lava"));
		Assert.Equal("Level", resources.GetXMLFileDocumentByName("Level_3_2").DocumentElement.Name);
		Assert.Equal("GlobalLevel", resources.GetXMLFileTextByName("GlobalLevel").name);
		Assert.Null(resources.GetXMLFileDocumentByName("Level_9_9"));
		Assert.Null(resources.GetLevelObjectsByName("Tree1"));
	}

	static string Shown(float score)
	{
		// Rounds the float score to a whole number before formatting it the way StoryState
		// displays it.
		return Get<StoryState>().GetScoreAsDisplayed(Mathf.RoundToInt(score));
	}

	[Fact]
	public void StoryFlowToTheEndscreen()
	{
		using Game g = new Game();
		// This test does not use Enter. The fourth scenario keeps a score of 0, so its tutorial
		// panel comes up first.
		Get<StoryState>().scenarioStates[3].unlocked = true;
		g.Click("Play (Button)");
		g.Run(0.5f);
		g.Click("Levelselection (Button)");
		g.Run(0.5f);
		g.Click("Scenario4 (Button)");
		g.Run(0.5f);
		Assert.True(Active("Tutorial (Panel)"));
		g.Click("TutorialBack (Button)");
		g.Run(0.5f);
		Assert.True(Active("IngameFader/Fade (Mesh)"));
		g.RunUntil(() => g.Count("[scene] StoryLevel04") == 1, 3, "scenario 4");
		Assert.Contains("[sound] music_level4 on Music", g.Log);
		Push(g, () => Active("Continue (Button)"), 300, "the scenario score");
		// All three levels of the scenario run in one load of the scene, and the scenario ends on
		// level 3.
		Assert.Equal(1, g.Count("[scene] StoryLevel04"));
		Assert.Equal(4, Get<HighscoreHandler>().highscore.GetScenarioNumber());
		Assert.Equal(3, Get<HighscoreHandler>().highscore.GetLevelNumber());
		Assert.False(Active("Retry (Button)"));
		Assert.True(Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.scenario04Done).done);

		g.Click("Continue (Button)");
		g.RunUntil(() => g.Count("[scene] StoryEndscreen") == 1, 3, "the endscreen");
		// one scenario played alone is not the whole story
		Assert.False(Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.playWholeStoryMode).done);
		// The menu music has been logged twice: once at startup and once on the endscreen.
		Assert.Equal(2, g.Count("[sound] music_mainmenu"));
		g.Run(6.0f);
		Assert.Equal(Shown(Get<StoryState>().GetTotalscore()), Text("Score/Value (Label)"));
		Assert.True(Get<StoryState>().scenarioStates[3].score > 0);
		Assert.Equal(1, g.Count("[sound] sfx_FinalJingle"));
		// A score above the stored 0 counts as a new record, so the record sound plays once.
		Assert.Equal(1, g.Count("[sound] sfx_NewRecord"));
		g.Click("BackToMainmenu (Button)");
		g.RunUntil(() => g.Count("[scene] Mainmenu") == 2, 3, "the main menu");
		Assert.Contains("scenario3-score", System.IO.File.ReadAllText(System.IO.Path.Combine(g.Data, "PlayerPrefs.txt")));
	}

	[Fact]
	public void PickUps()
	{
		using Game g = new Game();
		Enter(g, "Story (Button)");
		GUIText score = Find("Score (GUIText)").GetComponent<GUIText>();
		g.Host.TouchDown(new Vector2(500, 300));
		float fuel = 1;
		// The touch is held by hand so the condition runs before every frame. It saves the fuel
		// each time, so the frame that logs the canister sound must show more fuel than the frame
		// before it.
		g.RunUntil(() =>
		{
			bool refilled = g.Count("[sound] sfx_Canister") > 0;
			Assert.True(!refilled || Fuel() > fuel);
			fuel = Fuel();
			return refilled;
		}, 40, "a fuel can");
		Assert.Equal(1, Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.collectEnergy).collectCount);
		Assert.Single(Global.GetChilds(Find("Kanister (Main)")), can => !can.activeSelf);
		int coins = g.Count("[sound] sfx_Coin");
		Assert.True(coins > 0);
		// Each coin sound matches one coin pick-up that has been switched off.
		Assert.Equal(coins, Engine.GameObjects().Count(go => go.name.StartsWith("Coin_") && go.GetComponent<PickUpTrigger>() != null && !go.activeSelf));
		// Each coin adds 10 points to the running score: for example 4 coins give "40".
		Assert.Equal((10 * coins).ToString(), score.text);

		g.RunUntil(() => g.Count("[sound] sfx_Souvenir") > 0, 80, "the souvenir");
		g.Host.TouchUp();
		int level = Get<HighscoreHandler>().highscore.GetLevelNumber();
		// Level numbers start at 1 and the souvenir array starts at 0, hence level - 1.
		Assert.True(Get<StoryState>().scenarioStates[0].hasSouvenir[level - 1]);
		Assert.False(Global.GetChilds(Find("Souvenir (Main)"))[0].activeSelf);
		Assert.Equal(500.0f, Get<HighscoreHandler>().highscore.GetPoints(Highscore.AddScoreKind.souvenirs, 1));
	}

	[Fact]
	public void LevelAndScenarioScores()
	{
		using Game g = new Game();
		Enter(g, "Story (Button)");
		Push(g, () => Active("Levelscore/Panel"), 60, "the level score");
		Highscore score = Get<HighscoreHandler>().highscore;
		g.Run(2.0f);
		Assert.True(Active("Levelscore/Panel/Coins (Item)"));
		Assert.False(Active("Levelscore/Panel/Stunts (Item)"));
		// A tap made of a touch down and up with no frame between them shows the remaining score
		// items at once.
		g.Host.TouchDown(new Vector2(500, 300));
		g.Host.TouchUp();
		Assert.True(Active("Levelscore/Panel/Stunts (Item)"));
		Assert.Equal(Shown(score.GetTotalLevelscore()), Text("Levelscore/Panel/Total (Label)"));
		Assert.Equal("+ " + Shown(score.GetLevelscore(Highscore.ScoreKind.time)), Text("Levelscore/Panel/Time (Item)"));
		Assert.Equal(3.0f, score.GetLevelscore(Highscore.ScoreKind.bags));
		Assert.True(score.GetLevelscore(Highscore.ScoreKind.time) > 0);

		Push(g, () => Active("Continue (Button)"), 200, "the scenario score");
		for(int i = 0; i < 3; i++)
		{
			// The score rows are labelled from 1, while GetTotalLevelscore takes an index from 0.
			Assert.Equal(Shown(score.GetTotalLevelscore(i)), Text("Level" + (i + 1) + " (Item)/Score (Label)"));
		}
		Assert.Equal(Shown(score.GetScenarioBonusscore(Highscore.ScenarioScoreKind.allBags)), Text("AllBags (Item)"));
		Assert.Equal(Shown(score.GetTotalScenarioscore()), Text("Scenarioscore/Panel/Total (Label)"));
		StoryState story = Get<StoryState>();
		Assert.Equal(Mathf.RoundToInt(score.GetTotalScenarioscore()), story.scenarioStates[0].score);
		// The earlier record is the 1 stored by Enter, so a scenario score of 5000 shows as "+ "
		// followed by 4999.
		Assert.Equal("+ " + Shown(story.scenarioStates[0].score - 1), Text("NewRecord/Value (Label)"));
		Assert.True(story.scenarioStates[1].unlocked);
		Assert.Equal(1, g.Count("[sound] sfx_NewRecord"));

		g.Click("Retry (Button)");
		g.RunUntil(() => g.Count("[scene] StoryLevel01") == 2, 3, "the retry");
		Assert.Equal(1, score.GetLevelNumber());
		// The Highscore object read before the retry is reset, not replaced: it is back at level 1
		// with a scenario total of 0.
		Assert.Equal(0.0f, score.GetTotalScenarioscore());
	}

	static void Set(Game g, string flag)
	{
		string field = "EditorSplineTerrainHandler.organize." + flag;
		// Sets the flag by its field path on the SplineTerrain object. The reply echoes the field
		// and the new value. The following Step lets the handler act on the flag.
		Assert.Equal(field + " = true\n", HostCommands.Set("SplineTerrain", field, "true"));
		g.Step();
	}

	[Fact]
	public void EditorSplineTerrain()
	{
		using Game g = new Game();
		g.Do("load LevelEditor");
		EditorSplineTerrainHandler handler = Get<EditorSplineTerrainHandler>();
		Set(g, "generateFromEditorTerrainHandler");
		// The handler clears the flag once it has used it.
		Assert.False(handler.organize.generateFromEditorTerrainHandler);
		BezierSpline spline = Find("SplineTerrain").GetComponent<BezierSplineComponent>().Spline;
		Assert.Same(spline, handler.Splinemap);
		Assert.True(spline.m_points.Count > 10);
		Assert.All(spline.m_points, p => Assert.Equal(BaseSpline.SplinePointType.Bezier, p.m_type));
		for(int i = 1; i + 1 < spline.m_points.Count; i++)
		{
			// smoothed: no handle reaches past the middle to its neighbour
			Vector3 p = spline.m_points[i].m_point;
			Assert.True(p.x > spline.m_points[i - 1].m_point.x);
			// Each point's handles reach at most to the midpoint towards the neighbouring point,
			// with a tolerance of 0.01.
			Assert.True(p.x + spline.m_points[i].m_prevctrl.x >= (p.x + spline.m_points[i - 1].m_point.x) / 2 - 0.01f);
			Assert.True(p.x + spline.m_points[i].m_nextctrl.x <= (p.x + spline.m_points[i + 1].m_point.x) / 2 + 0.01f);
		}
		Assert.Equal(990.0f, spline.m_points[spline.m_points.Count - 1].m_point.x);
		Assert.InRange(spline.Length, 965, 1100);

		Set(g, "generateSplineTerrain");
		GameObject[] parts = Global.GetChilds(Find("SplineTerrain"));
		Assert.Equal(7, parts.Length);
		GameObject part = Find("SplineTerrain/Terrain_3");
		// Terrain_3 has part index 2, because object names count from 1 and indices count from 0.
		Assert.Equal(260.0f, part.transform.localPosition.x);
		Assert.NotNull(part.GetComponent<MeshCollider>().sharedMesh);
		Assert.Equal(2, part.GetComponent<SceneTerrainPart>().terrainPartIndex);
		TerrainPart original = Get<EditorTerrainHandler>().TotalTerrain.terrainParts[2];
		TerrainPart smooth = handler.SplineTerrain.terrainParts[2];
		for(int i = 0; i < original.terrainInfo.surfacepoints.Count; i += 10)
		{
			Assert.Equal(original.terrainInfo.surfacepoints[i].point.x, smooth.terrainInfo.surfacepoints[i].point.x);
			// Every tenth surface point keeps its x exactly, and smoothing moves its height by at
			// most 8.
			Assert.InRange(smooth.terrainInfo.surfacepoints[i].point.y - original.terrainInfo.surfacepoints[i].point.y, -8, 8);
		}

		Set(g, "removeSplineTerrain");
		Assert.Null(handler.SplineTerrain);
		Assert.Empty(Global.GetChilds(Find("SplineTerrain")));
	}

	static float RunningScore()
	{
		// The parse depends on the invariant culture that the Game constructor sets.
		return float.Parse(Find("Score (GUIText)").GetComponent<GUIText>().text);
	}

	[Fact]
	public void Driving()
	{
		using Game g = new Game();
		Enter(g, "Endless (Button)");
		Rigidbody body = Find("Character (Main)").GetComponent<Rigidbody>();
		Push(g, () => g.Count("[sound] sfx_LevelStart") == 1, 6, "the start");
		g.Run(4.0f);
		// Four seconds after the start, with no touch, the speed settles at about 4 along x.
		Assert.Equal(4.0f, body.velocity.x, 1);
		Assert.All(Get<GUIComponents>().healthBar, bag => Assert.True(bag.enabled));

		Push(g, () => body.transform.position.x > 160, 20, "the crest");
		Assert.True(body.velocity.x > 30);
		float score = RunningScore();
		int coins = g.Count("[sound] sfx_Coin");
		// a swipe up jumps; the swipe itself is a spread eagle in the air, scored on landing
		g.Host.Swipe(new Vector2(500, 100), new Vector2(500, 500));
		Assert.Equal(1, g.Count("[sound] sfx_Jump"));
		g.RunUntil(() => g.Count("[log] ShowCompletedStuntName") == 1, 3, "the stunt");
		Assert.Contains("[log] ShowCompletedStuntName: Spread Eagle", g.Log);
		Assert.Equal("Spread Eagle", Text("Stunt (Label)"));
		Assert.Equal("1x", Text("Multiplicator (Label)"));
		int landings = g.Count("[log] FinishStuntsCombo");
		g.RunUntil(() => g.Count("[log] FinishStuntsCombo") > landings, 8, "the landing");
		// One more frame lets the score label show the landing.
		g.Step();
		// The stunt adds 120 points, plus 10 for each coin collected since the jump: for example 2
		// coins give 140.
		Assert.Equal(score + 120 + 10 * (g.Count("[sound] sfx_Coin") - coins), RunningScore());
		Assert.Contains(Engine.GameObjects(), go => go.name == "LandingParticles(Clone)");

		// a stunt that does not end before the ground is a crash
		Push(g, () => body.transform.position.x > 320, 20, "the next crest");
		g.Host.Swipe(new Vector2(500, 100), new Vector2(500, 500));
		g.RunUntil(() => g.Count("[sound] sfx_Crash") == 1, 3, "the crash");
		Assert.Contains(g.Log, line => line.StartsWith("[log] crash because stunt"));
		Assert.Equal(1, Get<CharacterController>().GetNumberOfCrashes());
		// the crashed stunt is not credited in the flights over the next bumps
		Push(g, () => body.transform.position.x > 700, 20, "the bumps");
		// The stunt count stays at 1, so the crashed stunt never got its completion message.
		Assert.Equal(1, g.Count("[log] ShowCompletedStuntName"));

		// held in the air after the ramp, the character hovers until the next level
		Push(g, () => !Get<ScenarioHandler>().PlayerHasControl, 30, "the ramp");
		g.Run(3.0f);
		Assert.Equal(1, Get<HighscoreHandler>().highscore.GetLevelNumber());
		// The level number is still 1 and the vertical speed stays within ±0.5 for three seconds.
		Assert.InRange(body.velocity.y, -0.5f, 0.5f);
	}

	[Fact]
	public void OutOfFieldMarker()
	{
		using Game g = new Game();
		Enter(g, "Endless (Button)");
		Transform character = Find("Character (Main)").transform;
		Push(g, () => character.position.x > 160, 20, "the crest");
		Assert.False(Active("OutOfField (Marker)"));
		g.Host.Swipe(new Vector2(500, 100), new Vector2(500, 500));
		g.RunUntil(() => Active("OutOfField (Marker)"), 3, "the marker");
		g.Run(0.3f);
		OutOfFieldController field = Get<OutOfFieldController>();
		float above = character.position.y - field.GetTopScreenHeightPos().y;
		Assert.True(above > 0.5f);
		// English, the Game's default language, shows yards: 10 units above the screen top give
		// 10.936, which rounds to "11yd".
		Assert.Equal(Mathf.RoundToInt(above * 1.0936133f) + "yd", Text("OutOfField (Marker)/Meter (Label)"));
		// The out-of-field camera follows the character's x to one decimal place.
		Assert.Equal(character.position.x, Find("OutOfField (Camera)").transform.position.x, 1);
		LocaHandler.SetLanguage(SystemLanguage.German, false);
		g.Step();
		// After one frame in German the label shows the same height in whole metres.
		Assert.Equal(Mathf.RoundToInt(character.position.y - field.GetTopScreenHeightPos().y) + "m", Text("OutOfField (Marker)/Meter (Label)"));
		g.RunUntil(() => !Active("OutOfField (Marker)"), 6, "the landing");
	}
}
