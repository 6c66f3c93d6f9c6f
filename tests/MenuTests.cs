// Tests of the main menu, through the host's "Mainmenu": navigation, level selection, options,
// language, savegame, profile reset, achievements, leaderboard, tutorial, platform, analytics and push.
using System.IO;
using UnityEngine;
using Xunit;
using static Game;

public class MenuTests
{
	[Fact]
	public void MainmenuNavigation()
	{
		using Game g = new Game();
		// Each click is followed by Run(0.5f) before anything is checked, and the Active checks
		// rely on that time having passed. Play swaps the start buttons for the mode choice, which
		// includes Story.
		g.Click("Play (Button)");
		g.Run(0.5f);
		Assert.True(Active("Story (Button)"));
		// More replaces that sub-menu: Options appears while Close and Story are hidden. After
		// MoreBack, Close and More are both shown again.
		g.Click("More (Button)");
		g.Run(0.5f);
		Assert.True(Active("Options (Button)"));
		Assert.False(Active("Close (Button)"));
		Assert.False(Active("Story (Button)"));
		// Credits hides the More buttons, and CreditsBack brings them back.
		g.Click("Credits (Button)");
		g.Run(0.5f);
		Assert.True(Active("Credits (Panel)"));
		Assert.False(Active("Options (Button)"));
		g.Click("CreditsBack (Button)");
		g.Run(0.5f);
		Assert.False(Active("Credits (Panel)"));
		Assert.True(Active("Options (Button)"));
		g.Click("MoreBack (Button)");
		g.Run(0.5f);
		Assert.False(Active("Options (Button)"));
		Assert.True(Active("Close (Button)"));
		Assert.True(Active("More (Button)"));
	}

	[Fact]
	public void LevelselectionShowsProgress()
	{
		using Game g = new Game();
		// The StoryState is edited before the selection opens, so the panel has to build its
		// labels and sprites from these values.
		StoryState story = Get<StoryState>();
		story.scenarioStates[0].score = 1200;
		story.scenarioStates[0].hasSouvenir[1] = true;
		story.scenarioStates[1].unlocked = true;
		story.scenarioStates[1].score = 300;
		story.scenarioStates[2].score = 77;
		g.Click("Play (Button)");
		g.Run(0.5f);
		g.Click("Levelselection (Button)");
		g.Run(0.5f);
		Assert.True(Active("Levelselection (Panel)"));
		Assert.False(Active("Tutorial (Button)"));
		// Scores show with a thousands separator, so 1200 reads "1,200". Scenario 3 is still
		// locked, so its label is empty, yet its 77 still counts in the total: 1200 + 300 + 77 =
		// 1577.
		Assert.Equal("1,200", Text("Scenario1 (Item)/Score (Label)"));
		Assert.Equal("300", Text("Scenario2 (Item)/Score (Label)"));
		Assert.Equal("", Text("Scenario3 (Item)/Score (Label)"));
		Assert.True(Active("Scenario2 (Button)/State/Unlocked (Sprite)"));
		Assert.False(Active("Scenario3 (Button)/State/Unlocked (Sprite)"));
		Assert.True(Active("Scenario3 (Button)/State/Locked (Sprite)"));
		Assert.Equal("1,577", Text("Totalscore (Label)"));
		// hasSouvenir is zero-based while the sprite names are one-based. Index 1 lights
		// Souvenir2, and Souvenir1 stays uncollected.
		Assert.True(Active("Scenario1 (Item)/Souvenir2/Collected (Sprite)"));
		Assert.False(Active("Scenario1 (Item)/Souvenir2/Uncollected (Sprite)"));
		Assert.False(Active("Scenario1 (Item)/Souvenir1/Collected (Sprite)"));
		// The Tutorial button was hidden while the selection was open and has to return with the
		// back button.
		g.Click("LevelselectionBack (Button)");
		g.Run(0.5f);
		Assert.False(Active("Levelselection (Panel)"));
		Assert.True(Active("Tutorial (Button)"));
	}

	[Fact]
	public void SoundMusicVibrationOptions()
	{
		using Game g = new Game();
		OpenOptions(g);
		// Each click switches one option off. Together they mute the sound collection, set the
		// NGUI volume to 0 and mute every AudioSource on the Music object.
		g.Click("Sound (Button)");
		g.Click("Music (Button)");
		g.Click("Vibration (Button)");
		OptionState options = Get<OptionState>();
		Assert.False(options.options.sound);
		Assert.False(options.options.music);
		Assert.False(options.options.vibration);
		Assert.True(Get<SoundsCollection>().muted);
		Assert.Equal(0.0f, NGUITools.soundVolume);
		Assert.All(Find("Music").GetComponents<AudioSource>(), source => Assert.True(source.mute));
		Assert.True(Active("Sound (Button)/Off (Sprite)"));
		Assert.False(Active("Sound (Button)/On (Sprite)"));
		// mark is the log length before the sound call, and Since(mark) yields only what was
		// logged after it. An empty result therefore means the muted coin sound logged nothing.
		int mark = g.Log.Count;
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Coin);
		Assert.Empty(g.Since(mark));

		// Only Sound is switched back on. The volume returns to 1 and the coin sound is logged,
		// while music stays off.
		g.Click("Sound (Button)");
		Assert.True(options.options.sound);
		Assert.Equal(1.0f, NGUITools.soundVolume);
		SoundsCollection.PlaySoundFxStatic(SoundsCollection.SoundType.Coin);
		Assert.Contains("[sound] sfx_Coin on Sounds", g.Since(mark));
	}

	[Fact]
	public void LanguageChangesTextsFlagAndBackground()
	{
		using Game g = new Game();
		OpenOptions(g);
		// The label is checked in English first, so the later "Sprache" proves the relabelling.
		Assert.Equal("Language", Text("Language (Button)/Label"));
		g.Click("Language (Button)");
		g.Run(0.5f);
		// Grid entries are named with their index first. The German entry carries its flag before
		// it is chosen.
		Assert.Equal("flag_de", Find("Grid/1 German (Button)/Flag (Sprite)").GetComponent<UISprite>().spriteName);
		g.Click("1 German (Button)");
		g.Run(0.5f);
		// Choosing a language stores it in the options and relabels the button. It also swaps the
		// button flag and the background texture, and it closes the language panel back to the
		// options.
		Assert.Equal(SystemLanguage.German, Get<OptionState>().options.language);
		Assert.Equal("Sprache", Text("Language (Button)/Label"));
		Assert.Equal("flag_de", Find("Language (Button)/Flag (Sprite)").GetComponent<UISprite>().spriteName);
		Assert.Equal("MainMenuBG_1280_DE", Find("Background (Texture)").GetComponent<UITexture>().material.mainTexture.name);
		Assert.False(Active("Language (Panel)"));
		Assert.True(Active("OptionsBack (Button)"));
	}

	[Fact]
	public void SavegameKeepsProgressOptionsAndAchievements()
	{
		using Game g = new Game();
		OpenOptions(g);
		// Music is switched off so that one option differs from its default and has to survive the
		// restart.
		g.Click("Music (Button)");
		StoryState story = Get<StoryState>();
		story.scenarioStates[1].unlocked = true;
		story.scenarioStates[1].score = 4321;
		story.scenarioStates[1].hasSouvenir[2] = true;
		Get<AchievmentHandler>().MarkAchievmentAsDeserved(AchievmentList.Kind.noCrash);
		// quit must write PlayerPrefs.txt under g.Data, and Restart then loads the game from it.
		g.Do("quit");
		Assert.True(File.Exists(Path.Combine(g.Data, "PlayerPrefs.txt")));

		g.Restart();
		story = Get<StoryState>();
		Assert.True(story.scenarioStates[1].unlocked);
		Assert.Equal(4321, story.scenarioStates[1].score);
		Assert.True(story.scenarioStates[1].hasSouvenir[2]);
		// Untouched values keep their defaults after loading: scenario 3 stays locked, sound stays
		// on and jumpHeight is not done.
		Assert.False(story.scenarioStates[2].unlocked);
		Assert.False(Get<OptionState>().options.music);
		Assert.True(Get<OptionState>().options.sound);
		Assert.True(Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.noCrash).done);
		Assert.False(Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.jumpHeight).done);
	}

	[Fact]
	public void ResetProfile()
	{
		using Game g = new Game();
		StoryState story = Get<StoryState>();
		story.scenarioStates[0].score = 900;
		story.scenarioStates[0].hasSouvenir[0] = true;
		story.scenarioStates[3].unlocked = true;
		OpenOptions(g);
		// Resetting asks for confirmation first; OptionsBack is hidden until the question is
		// answered.
		g.Click("ResetProfile (Button)");
		g.Run(0.5f);
		Assert.False(Active("OptionsBack (Button)"));
		g.Click("ResetYes (Button)");
		g.Run(0.5f);
		Assert.True(Active("OptionsBack (Button)"));
		Assert.False(Active("ResetProfile (Panel)"));
		// These checks read the StoryState fetched before the reset, so the reset has to change
		// that same instance. Scenario 0 stays unlocked, while the scores, souvenirs and the
		// scenario 4 unlock are cleared.
		Assert.True(story.scenarioStates[0].unlocked);
		Assert.Equal(0, story.GetTotalscore());
		Assert.False(story.scenarioStates[0].hasSouvenir[0]);
		Assert.False(story.scenarioStates[3].unlocked);
	}

	[Fact]
	public void AchievementsShownOneAtATimeAndListed()
	{
		using Game g = new Game();
		// the rows filled when the menu is first enabled stay filled after its Start
		Assert.Equal(LocaHandler.GetText("TID_ach_timeInAir"), Text("Grid/0 - timeInAir/Title (Label)"));
		HillrideDebugMode.isDebug = true;
		g.Do("key I");
		g.Do("key I");
		Assert.True(Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.timeInAir).done);
		Assert.True(Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.jumpHeight).done);
		Assert.Equal(2, g.Count("[sound] sfx_Achievement"));
		// The popups are queued: the first appears on the next step and is still shown after 3 s.
		// The second has replaced it by 4.5 s, and the popup is gone 4.5 s after that.
		g.Step();
		Assert.True(Active("AchievmentDisplayItem/Popup"));
		Assert.Equal(LocaHandler.GetText("TID_ach_timeInAir"), Text("Popup/Title (Label)"));
		g.Run(3.0f);
		Assert.Equal(LocaHandler.GetText("TID_ach_timeInAir"), Text("Popup/Title (Label)"));
		g.Run(1.5f);
		Assert.Equal(LocaHandler.GetText("TID_ach_jumpHeight"), Text("Popup/Title (Label)"));
		g.Run(4.5f);
		Assert.False(Active("AchievmentDisplayItem/Popup"));

		// Earned rows show their own icon and description, locked rows show the locked ones, and
		// the grid holds 20 rows.
		g.Click("More (Button)");
		g.Run(0.5f);
		g.Click("Achievements (Button)");
		g.Run(0.5f);
		Assert.Equal("achievment_jumpHeight", Find("Grid/1 - jumpHeight/Icon (Sprite)").GetComponent<UISprite>().spriteName);
		Assert.Equal(LocaHandler.GetText("TID_ach_jumpHeight_desc"), Text("Grid/1 - jumpHeight/Description (Label)"));
		Assert.Equal("achievment_locked", Find("Grid/2 - driveAroundAllTrafficJams/Icon (Sprite)").GetComponent<UISprite>().spriteName);
		Assert.Equal(LocaHandler.GetText("TID_ach_locked"), Text("Grid/2 - driveAroundAllTrafficJams/Description (Label)"));
		Assert.Equal(20, Find("Achievements (Panel)/Grid").transform.childCount);
	}

	[Fact]
	public void LeaderboardListsScores()
	{
		using Game g = new Game();
		// The first score is reported under the default name "Player", and the second after
		// renaming the local player. Both survive Restart and are listed highest first, with
		// thousands separators.
		GameCenterStart.Instance.ReportScore(12345);
		GameCenterService.LocalPlayerName = "Rival";
		GameCenterStart.Instance.ReportScore(99);
		g.Restart();
		g.Click("More (Button)");
		g.Run(0.5f);
		g.Click("Leaderboard (Button)");
		g.Run(0.5f);
		Assert.Equal("Player", Text("LeaderboardItem #01/Name (Label)"));
		Assert.Equal("12,345", Text("LeaderboardItem #01/Score (Label)"));
		Assert.Equal("Rival", Text("LeaderboardItem #02/Name (Label)"));
		Assert.Equal("99", Text("LeaderboardItem #02/Score (Label)"));
		// LeaderboardBack returns to the More buttons.
		g.Click("LeaderboardBack (Button)");
		g.Run(0.5f);
		Assert.False(Active("Leaderboard (Panel)"));
		Assert.True(Active("Options (Button)"));
	}

	[Fact]
	public void TutorialPagesAndFirstStoryStart()
	{
		using Game g = new Game();
		// Prev is hidden on the first page and Next on the last. Next twice goes from page 1 to 3,
		// Prev goes back to 2, and three more Nexts reach page 5.
		g.Click("Tutorial (Button)");
		g.Run(0.5f);
		Assert.True(Active("Pages/Page1"));
		Assert.False(Active("Prev (Button)"));
		g.Click("Next (Button)");
		g.Click("Next (Button)");
		Assert.True(Active("Pages/Page3"));
		Assert.False(Active("Pages/Page1"));
		g.Click("Prev (Button)");
		Assert.True(Active("Pages/Page2"));
		g.Click("Next (Button)");
		g.Click("Next (Button)");
		g.Click("Next (Button)");
		Assert.True(Active("Pages/Page5"));
		Assert.False(Active("Next (Button)"));
		g.Click("TutorialBack (Button)");
		g.Run(0.5f);
		Assert.True(Active("Play (Button)"));

		// On this fresh profile, starting Story shows the tutorial first. StoryLevel01 is loaded
		// only after TutorialBack, and exactly once.
		g.Click("Play (Button)");
		g.Run(0.5f);
		g.Click("Story (Button)");
		g.Run(2.0f);
		Assert.True(Active("Pages/Page1"));
		Assert.Equal(0, g.Count("[scene] StoryLevel01"));
		g.Click("TutorialBack (Button)");
		g.Run(2.0f);
		Assert.Equal(1, g.Count("[scene] StoryLevel01"));
	}

	[Fact]
	public void PlatformSetup()
	{
		// The default game gets 60 fps, no Push button, plain Diffuse shaders and no screen entry
		// in the log. It is disposed before the iPhone game is built.
		using (Game pc = new Game())
		{
			Assert.Equal(60, Application.targetFrameRate);
			Assert.Null(HostCommands.Find("Push (Button)"));
			Assert.Equal("Diffuse", Find("Hillride (Persistent)").GetComponent<PlatformSpec>().TransparentMaterials[0].shader.name);
			Assert.Equal(0, pc.Count("[screen]"));
		}
		using Game old = new Game(RuntimePlatform.IPhonePlayer, "iPhone4,1");
		Assert.Equal(1, old.Count("[screen] 568x320"));
		Assert.NotNull(HostCommands.Find("Push (Button)"));
		Assert.Null(HostCommands.Find("GameCenter (Button)"));
		PlatformSpec spec = Find("Hillride (Persistent)").GetComponent<PlatformSpec>();
		Assert.Equal("Transparent/Diffuse", spec.TransparentMaterials[0].shader.name);
		Assert.Equal("Transparent/Cutout/Diffuse", spec.CutoutMaterials[0].shader.name);
	}

	[Fact]
	public void AnalyticsAndPush()
	{
		using Game g = new Game(RuntimePlatform.Android, "Nexus");
		// On Android, the analytics session start and its pause reports are each logged once at
		// start-up.
		Assert.Equal(1, g.Count("[log] FlurryBinding.startSession(YOUR_FLURRY_API_KEY)"));
		Assert.Equal(1, g.Count("[log] FlurryBinding.setSessionReportsOnPauseEnabled(True)"));
		Assert.Equal("push_off", Find("Push (Button)/Background (Sprite)").GetComponent<UISprite>().spriteName);
		// The unread count is set directly on the persistent object. The sprite changes to
		// push_mail when More opens, and clicking opens the box with that count and resets the
		// sprite to push_off.
		HostCommands.Set("Hillride (Persistent)", "AppoxeeService.unreadMessages", "2");
		g.Click("More (Button)");
		g.Run(0.5f);
		Assert.Equal("push_mail", Find("Push (Button)/Background (Sprite)").GetComponent<UISprite>().spriteName);
		g.Click("Push (Button)");
		Assert.Equal(1, g.Count("[log] Appoxee message box opened with 2 messages"));
		Assert.Equal("push_off", Find("Push (Button)/Background (Sprite)").GetComponent<UISprite>().spriteName);
	}

	/// <summary>
	/// Shared by the option tests: opens More, then Options, with half a second after each click.
	/// </summary>
	internal static void OpenOptions(Game g)
	{
		g.Click("More (Button)");
		g.Run(0.5f);
		g.Click("Options (Button)");
		g.Run(0.5f);
	}
}
