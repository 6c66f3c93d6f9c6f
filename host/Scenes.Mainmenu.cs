// The "Mainmenu" scene: the persistent root (kept across scene loads) and the menu UI.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the whole main menu scene in one pass: the persistent root first, then every panel
	/// under the center anchor. Each panel's components and tab menus are stored on the
	/// MainmenuHandler of the "Mainmenu" object, and that same object is the message receiver for
	/// most buttons. A field of the handler is set right after the object it points to is built.
	/// </summary>
	static void BuildMainmenu()
	{
		// Runs before any menu object is created, so the root and all its components already exist
		// when the UI is built.
		BuildPersistentRoot();

		GameObject anchor = Path(null, "UI Root (2D)/Camera/Anchor (Center)");
		// The camera goes on the anchor's parent, so it sits above the anchor and everything built
		// under it.
		Camera uiCamera = anchor.transform.parent.gameObject.AddComponent<Camera>();
		uiCamera.orthographic = true;
		// With an orthographic camera this is half the view height, so the view spans 2 world
		// units from top to bottom.
		uiCamera.orthographicSize = 1.0f;
		GameObject background = Path(anchor, "MenuBackground (Panel)/Background (Scaling)/Background (Texture)");
		// The background texture gets a new material with the Unlit/Texture shader; no texture is
		// assigned here.
		background.AddComponent<UITexture>().material = new Material(Shader.Find("Unlit/Texture"));

		GameObject menu = Obj(anchor, "Mainmenu");
		// Every button built below with menu as its receiver sends its message to the components
		// on this object, this handler among them.
		MainmenuHandler handler = menu.AddComponent<MainmenuHandler>();

		// main screen: play tab, more, close, tutorial
		GameObject main = Obj(anchor, "Main (Panel)");
		// Play, More and Tutorial get no click message. They act only as the openers passed to
		// Tabs further down.
		GameObject play = Button(main, "Play (Button)", "TID_menu_play");
		GameObject more = Button(main, "More (Button)", "TID_menu_more");
		// Close is the only main-screen button that messages the menu directly.
		GameObject close = Button(main, "Close (Button)", "TID_menu_close", menu, "OnCloseButtonClick");
		GameObject tutorialButton = Button(main, "Tutorial (Button)", "TID_menu_tutorial");
		GameObject playPanel = Obj(main, "Play (Panel)");
		Button(playPanel, "Story (Button)", "TID_menu_story", menu, "OnStoryButtonClick");
		GameObject levelselectionButton = Button(playPanel, "Levelselection (Button)", "TID_menu_levelselection");
		Button(playPanel, "Endless (Button)", "TID_menu_endless", menu, "OnEndlessModeButtonClick");
		// Play and More form one group and Close and Tutorial another. Both groups are built with
		// the same false flag and kept on the handler.
		handler.mainmenuGroup = Group(menu, "Mainmenu (Group)", false, play, more);
		handler.exitHelpGroup = Group(menu, "ExitHelp (Group)", false, close, tutorialButton);

		// level selection: one item per scenario with its lock state, souvenirs and score
		GameObject levelselection = Obj(anchor, "Levelselection (Panel)");
		// The four scenarios are fixed here. Names, text keys, messages and sprites all use i + 1:
		// for i = 2 the code builds "Scenario3 (Button)", TID_scenario3, OnScenario3ButtonClick
		// and sprite scenario3.
		LevelselectionItem[] items = new LevelselectionItem[4];
		for(int i = 0; i < items.Length; i++)
		{
			GameObject itemObject = Obj(levelselection, "Scenario" + (i + 1) + " (Item)");
			GameObject scenarioButton = Button(itemObject, "Scenario" + (i + 1) + " (Button)", "TID_scenario" + (i + 1), menu, "OnScenario" + (i + 1) + "ButtonClick");
			GameObject state = Obj(scenarioButton, "State");
			// The lock state component holds two sprites under "State". The unlocked sprite is per
			// scenario, while every scenario shares the locked sprite "scenario_locked".
			LevelselectionButton lockState = scenarioButton.AddComponent<LevelselectionButton>();
			lockState.unlockedObject = Sprite(state, "Unlocked (Sprite)", "scenario" + (i + 1)).gameObject;
			lockState.lockedObject = Sprite(state, "Locked (Sprite)", "scenario_locked").gameObject;
			// Each scenario gets three souvenir slots. Collected sprites are named
			// souvenir{scenario}_{slot}, so the third slot of scenario 2 uses souvenir2_3, and
			// every empty slot uses souvenir_empty.
			LevelselectionSouvenir[] souvenirs = new LevelselectionSouvenir[3];
			for(int j = 0; j < souvenirs.Length; j++)
			{
				souvenirs[j] = Add<LevelselectionSouvenir>(itemObject, "Souvenir" + (j + 1));
				souvenirs[j].collectedObject = Sprite(souvenirs[j].gameObject, "Collected (Sprite)", "souvenir" + (i + 1) + "_" + (j + 1)).gameObject;
				souvenirs[j].uncollectedObject = Sprite(souvenirs[j].gameObject, "Uncollected (Sprite)", "souvenir_empty").gameObject;
			}
			// The item component is added after its button and souvenirs exist, so all its
			// references can be filled at once.
			items[i] = itemObject.AddComponent<LevelselectionItem>();
			// The number is 1-based, matching the object names and messages above.
			items[i].scenarioNumber = i + 1;
			items[i].button = lockState;
			items[i].souvenirs = souvenirs;
			// The score label starts empty.
			items[i].scoreLabel = Label(itemObject, "Score (Label)", string.Empty);
		}
		LevelselectionHandler levelselectionHandler = levelselection.AddComponent<LevelselectionHandler>();
		levelselectionHandler.items = items;
		// The total score label starts as the literal "0", not a text key.
		levelselectionHandler.totalscoreLabel = Label(levelselection, "Totalscore (Label)", "0");
		Label(levelselection, "Totalscore (Caption)", "TID_menu_totalscore");
		handler.levelselectionHandler = levelselectionHandler;
		// The level selection tab is opened by the Levelselection button, which lives inside the
		// play panel rather than on the main screen.
		HUD_Tabmenu levelselectionTabs = Tabs(menu, "Levelselection (Tabmenu)", menu, "OnLevelselectionButtonClick", levelselectionButton, levelselection);
		// The back button is wrapped in a closer tied to the same opener and tab menu, and it
		// reports OnLevelselectionBackButtonClick to the menu.
		Closer(Button(levelselection, "LevelselectionBack (Button)", "TID_menu_back"), levelselectionButton, levelselectionTabs, menu, "OnLevelselectionBackButtonClick");
		// after the level selection's tab menu: tab menus start in creation order and the play tab hides its opener
		handler.playTabmenu = Tabs(menu, "Play (Tabmenu)", null, null, play, playPanel);

		// tutorial: five pages with previous and next (a closed panel keeps the page states the menu
		// sets before the panel opens, see UIButtonTween)
		GameObject tutorial = Obj(anchor, "Tutorial (Panel)");
		// "Pages" holds the five page sprites and the previous/next buttons, so all of them sit
		// under the tutorial panel.
		GameObject pages = Obj(tutorial, "Pages");
		Tutorialmenu tutorialmenu = tutorial.AddComponent<Tutorialmenu>();
		tutorialmenu.mainmenuHandler = handler;
		tutorialmenu.screens = new GameObject[5];
		// The loop indexes this array by screens.Length, so the two lengths must stay equal. A
		// screens array longer than this list would throw inside the loop.
		string[] tutorialPages = { "TID_tutorial_drive", "TID_tutorial_push", "TID_tutorial_jump", "TID_tutorial_stunts", "TID_tutorial_fuel" };
		for(int i = 0; i < tutorialmenu.screens.Length; i++)
		{
			// Page sprites are named tutorial1 to tutorial5, and each carries its own text label.
			tutorialmenu.screens[i] = Sprite(pages, "Page" + (i + 1), "tutorial" + (i + 1)).gameObject;
			Label(tutorialmenu.screens[i], "Text (Label)", tutorialPages[i]);
		}
		// Unlike most buttons, previous and next message the tutorial object, where Tutorialmenu
		// lives, and use the literal captions "<" and ">".
		tutorialmenu.prevScreenButton = Button(pages, "Prev (Button)", "<", tutorial, "OnPrevScreenButtonClick");
		tutorialmenu.nextScreenButton = Button(pages, "Next (Button)", ">", tutorial, "OnNextScreenButtonClick");
		handler.tutorialmenu = tutorialmenu;
		// This tab menu is stored on the handler, unlike the level selection one.
		handler.tutorialTabmenu = Tabs(menu, "Tutorial (Tabmenu)", menu, "OnTutorialButtonClick", tutorialButton, tutorial);
		Closer(Button(tutorial, "TutorialBack (Button)", "TID_menu_back"), tutorialButton, handler.tutorialTabmenu, menu, "OnTutorialBackButtonClick");

		// more: its title tab and its buttons
		GameObject morePanel = Obj(anchor, "More (Panel)");
		// The title reuses the key of the More button.
		Label(morePanel, "Title (Label)", "TID_menu_more");
		handler.moreTabmenu = Tabs(menu, "More (Tabmenu)", menu, "OnMoreButtonClick", more, morePanel);
		// The More buttons are a sibling of the More panel under the anchor, not children of it.
		GameObject moreButtons = Obj(anchor, "More (Buttons)");
		GameObject options = Button(moreButtons, "Options (Button)", "TID_menu_options", menu, "OnOptionButtonClick");
		GameObject credits = Button(moreButtons, "Credits (Button)", "TID_menu_credits");
		GameObject achievments = Button(moreButtons, "Achievements (Button)", "TID_menu_achievements");
		GameObject leaderboard = Button(moreButtons, "Leaderboard (Button)", "TID_menu_leaderboard");
		// Only Options, MoreGames and Push send a message on click. Credits, Achievements and
		// Leaderboard are openers for their tab menus below.
		GameObject moreGames = Button(moreButtons, "MoreGames (Button)", "TID_menu_moreGames", menu, "OnMoreGamesButtonClick");
		GameObject push = Button(moreButtons, "Push (Button)", "TID_menu_news", menu, "OnPushButtonClick");
		push.tag = "MobileOnly";
		// The background sprite starts without a sprite name.
		UISprite pushBackground = Sprite(push, "Background (Sprite)", string.Empty);
		// AppoxeeButton is given the background sprite and the two sprite names push_mail and
		// push_off.
		AppoxeeButton appoxee = push.AddComponent<AppoxeeButton>();
		appoxee.pushMailName = "push_mail";
		appoxee.pushOffName = "push_off";
		appoxee.background = pushBackground;
		GameObject moreBack = Button(moreButtons, "MoreBack (Button)", "TID_menu_back");
		Closer(moreBack, more, handler.moreTabmenu, menu, "OnMoreBackButtonClick");
		// All seven More buttons, including the back button, form one group built with the true
		// flag.
		handler.moreGroup = Group(menu, "More (Group)", true, options, credits, achievments, leaderboard, moreGames, push, moreBack);

		GameObject creditsPanel = Obj(anchor, "Credits (Panel)");
		Label(creditsPanel, "Text (Label)", "TID_menu_credits");
		// Credits follows the common pattern: a tab menu opened by its button, plus a closer whose
		// back button sits inside the panel.
		HUD_Tabmenu creditsTabs = Tabs(menu, "Credits (Tabmenu)", menu, "OnCreditsButtonClick", credits, creditsPanel);
		Closer(Button(creditsPanel, "CreditsBack (Button)", "TID_menu_back"), credits, creditsTabs, menu, "OnCreditsBackButtonClick");

		GameObject achievmentsPanel = Obj(anchor, "Achievements (Panel)");
		Achievmentmenu achievmentmenu = achievmentsPanel.AddComponent<Achievmentmenu>();
		achievmentmenu.gridRoot = Add<UIGrid>(achievmentsPanel, "Grid");
		// The prefab is built by the lambda: icon, title and description children, and an
		// AchievmentItem wired to them.
		achievmentmenu.itemPrefab = Prefab("AchievmentItem", item =>
		{
			UISprite icon = Sprite(item, "Icon (Sprite)", string.Empty);
			UILabel title = Label(item, "Title (Label)", string.Empty);
			UILabel description = Label(item, "Description (Label)", string.Empty);
			AchievmentItem achievmentItem = item.AddComponent<AchievmentItem>();
			achievmentItem.icon = icon;
			achievmentItem.title = title;
			achievmentItem.description = description;
		});
		// Unlocked items are drawn white and locked ones gray, with the shared icon name
		// achievment_locked.
		achievmentmenu.unlockedItemColor = Color.white;
		achievmentmenu.lockedItemColor = Color.gray;
		achievmentmenu.lockedIconName = "achievment_locked";
		// Game Center messages the achievements panel itself, not the menu, and is tagged
		// iPhoneOnly.
		Button(achievmentsPanel, "GameCenter (Button)", "Game Center", achievmentsPanel, "OnGameCenter").tag = "iPhoneOnly";
		HUD_Tabmenu achievmentsTabs = Tabs(menu, "Achievements (Tabmenu)", menu, "OnAchievmentsButtonClick", achievments, achievmentsPanel);
		Closer(Button(achievmentsPanel, "AchievementsBack (Button)", "TID_menu_back"), achievments, achievmentsTabs, menu, "OnAchievmentsBackButtonClick");

		// the menu sits above its panel: the leaderboard button's handler looks it up before the panel opens
		GameObject leaderboardObject = Obj(anchor, "Leaderboard");
		GameObject leaderboardPanel = Obj(leaderboardObject, "Leaderboard (Panel)");
		// The grid is placed under the panel while the menu component stays on the outer object.
		LeaderboardMenu leaderboardMenu = leaderboardObject.AddComponent<LeaderboardMenu>();
		leaderboardMenu.uiGrid = Add<UIGrid>(leaderboardPanel, "Grid");
		leaderboardMenu.itemPrefab = Prefab("LeaderboardItem", item =>
		{
			UILabel playerName = Label(item, "Name (Label)", string.Empty);
			UILabel score = Label(item, "Score (Label)", string.Empty);
			// The item component is added after its labels so both references can be set.
			LadderboardItem ladderboardItem = item.AddComponent<LadderboardItem>();
			ladderboardItem.playerName = playerName;
			ladderboardItem.score = score;
		});
		HUD_Tabmenu leaderboardTabs = Tabs(menu, "Leaderboard (Tabmenu)", menu, "OnLadderboardButtonClick", leaderboard, leaderboardPanel);
		// The tab and back messages use the names OnLadderboardButtonClick and
		// OnLadderboardBackButtonClick, and the handler must define these names exactly.
		Closer(Button(leaderboardPanel, "LeaderboardBack (Button)", "TID_menu_back"), leaderboard, leaderboardTabs, menu, "OnLadderboardBackButtonClick");

		// options: sound, music, vibration, language, reset profile
		GameObject optionsPanel = Obj(anchor, "Options (Panel)");
		// Each option toggle reports its own message to the menu. The returned ActivatorButton is
		// kept so the handler can reach it.
		handler.soundButton = Toggle(optionsPanel, "Sound (Button)", "TID_menu_sound", ActivatorButton.OptionKind.sound, menu, "OnSoundButtonClick");
		handler.musicButton = Toggle(optionsPanel, "Music (Button)", "TID_menu_music", ActivatorButton.OptionKind.music, menu, "OnMusicButtonClick");
		handler.vibrationButton = Toggle(optionsPanel, "Vibration (Button)", "TID_menu_vibration", ActivatorButton.OptionKind.vibration, menu, "OnVibrationButtonClick");
		GameObject language = Button(optionsPanel, "Language (Button)", "TID_menu_language");
		// The flag sprite starts empty and is kept on the handler.
		handler.languageMenuButtonIcon = Sprite(language, "Flag (Sprite)", string.Empty);
		GameObject resetProfile = Button(optionsPanel, "ResetProfile (Button)", "TID_menu_resetProfile");
		// The options screen has no tab menu or closer. Its back button just messages the menu,
		// and the screen is reached through the Options button and the options group.
		GameObject optionsBack = Button(optionsPanel, "OptionsBack (Button)", "TID_menu_back", menu, "OnOptionBackButtonClick");
		handler.optionGroup = Group(menu, "Options (Group)", true, handler.soundButton.gameObject, handler.musicButton.gameObject,
			handler.vibrationButton.gameObject, language, resetProfile, optionsBack);

		GameObject languagePanel = Obj(anchor, "Language (Panel)");
		Languagemenu languagemenu = languagePanel.AddComponent<Languagemenu>();
		languagemenu.gridRoot = Add<UIGrid>(languagePanel, "Grid");
		// Each language item carries a UIButton and a LanguageButton whose function is
		// OnLanguageItemClick, plus a message OnButtonClick with a null receiver.
		languagemenu.itemPrefab = Prefab("LanguageItem", item =>
		{
			UILabel label = Label(item, "Label", string.Empty);
			UISprite flag = Sprite(item, "Flag (Sprite)", string.Empty);
			item.AddComponent<UIButton>();
			LanguageButton languageButton = item.AddComponent<LanguageButton>();
			languageButton.buttonLabel = label;
			languageButton.buttonIcon = flag;
			languageButton.functionName = "OnLanguageItemClick";
			Message(item, null, "OnButtonClick");
		});
		HUD_Tabmenu languageTabs = Tabs(menu, "Language (Tabmenu)", menu, "OnLanguageButtonClick", language, languagePanel);
		// OnLanguageItemClick closes the tab through this closer, so only the back button itself reports back
		GameObject languageBack = Button(languagePanel, "LanguageBack (Button)", "TID_menu_back", menu, "OnLanguageBackButtonClick");
		// The closer gets no receiver or function, and the handler keeps it so it can close the
		// language tab itself.
		handler.languagemenuTabCloser = Closer(languageBack, language, languageTabs, null, null);

		GameObject resetPanel = Obj(anchor, "ResetProfile (Panel)");
		Label(resetPanel, "Question (Label)", "TID_menu_resetProfileQuestion");
		HUD_Tabmenu resetTabs = Tabs(menu, "ResetProfile (Tabmenu)", menu, "OnResetProfileButtonClick", resetProfile, resetPanel);
		// Yes and No close the same tab through separate closers, each reporting its own message
		// to the menu.
		Closer(Button(resetPanel, "ResetYes (Button)", "TID_menu_yes"), resetProfile, resetTabs, menu, "OnResetProfileYesButtonClick");
		Closer(Button(resetPanel, "ResetNo (Button)", "TID_menu_no"), resetProfile, resetTabs, menu, "OnResetProfileNoButtonClick");
	}

	/// <summary>
	/// Builds an option button with on/off sprites named option_on and option_off. The
	/// ActivatorButton gets the option kind and the receiver and function of the caller. The
	/// button's own click message is OnActivatorButtonClick with a null receiver.
	/// </summary>
	static ActivatorButton Toggle(GameObject parent, string name, string caption, ActivatorButton.OptionKind kind, GameObject receiver, string functionName)
	{
		GameObject button = Button(parent, name, caption);
		GameObject on = Sprite(button, "On (Sprite)", "option_on").gameObject;
		GameObject off = Sprite(button, "Off (Sprite)", "option_off").gameObject;
		ActivatorButton activator = button.AddComponent<ActivatorButton>();
		activator.activeIcon = on;
		activator.inactiveIcon = off;
		activator.optionKind = kind;
		activator.eventReceiver = receiver;
		activator.functionName = functionName;
		Message(button, null, "OnActivatorButtonClick");
		return activator;
	}

	/// <summary>
	/// The root that survives scene loads: story, savegame, options, achievements, scores, sounds,
	/// music, localisation, leaderboard, fader and platform setup. Mainmenu brings it each time; a
	/// second one removes itself (IndestructibleDominatingGameObject).
	/// </summary>
	static void BuildPersistentRoot()
	{
		GameObject root = Obj(null, "Hillride (Persistent)");
		// The same component is later handed to the savegame handler.
		IndestructibleDominatingGameObject indestructible = root.AddComponent<IndestructibleDominatingGameObject>();

		GameObject soundsObject = Obj(root, "Sounds");
		// The AudioSource sits on the same object as the sound collection.
		soundsObject.AddComponent<AudioSource>();
		SoundsCollection sounds = soundsObject.AddComponent<SoundsCollection>();
		// GetValues returns the values sorted by numeric value. The loop starts at 1, so it skips
		// the lowest value, and the array holds one fewer entry: with five values, entries 0 to 3
		// hold values 1 to 4.
		System.Array soundTypes = System.Enum.GetValues(typeof(SoundsCollection.SoundType));
		sounds.soundEffects = new SoundsCollection.SoundEffect[soundTypes.Length - 1];
		for(int i = 1; i < soundTypes.Length; i++)
		{
			SoundsCollection.SoundType type = (SoundsCollection.SoundType)soundTypes.GetValue(i);
			sounds.soundEffects[i - 1] = new SoundsCollection.SoundEffect();
			sounds.soundEffects[i - 1].sndType = type;
			// Clip names are "sfx_" plus the enum name. FireLoop passes 2.0 where every other
			// sound passes 1.0.
			sounds.soundEffects[i - 1].sndClip = Clip("sfx_" + type, type == SoundsCollection.SoundType.FireLoop ? 2.0f : 1.0f);
		}

		MusicCollection music = Add<MusicCollection>(root, "Music");
		string[] musicNames = { "music_mainmenu", "music_level1", "music_level2", "music_level3", "music_level4", "music_endscreen", "music_endless" };
		music.musicItems = new MusicCollection.MusicItem[musicNames.Length];
		for(int i = 0; i < musicNames.Length; i++)
		{
			music.musicItems[i] = new MusicCollection.MusicItem();
			// Entry i gets MusicType value i + 1, so the order of musicNames must follow the
			// enum's numbering: music_mainmenu is 1 and music_endless is 7.
			music.musicItems[i].musicType = (MusicCollection.MusicType)(i + 1);
			music.musicItems[i].sndClip = Clip(musicNames[i], 120.0f);
		}

		GameObject faderObject = Obj(root, "IngameFader");
		// This mesh becomes the fader's fadeObject below.
		GameObject fade = MeshObject(faderObject, "Fade (Mesh)", new Material(Shader.Find("Unlit/Transparent")));
		GameObject loading = Obj(faderObject, "Loading (Panel)");
		Label(loading, "Label", "Loading ...");

		GameObject displayerObject = Obj(root, "AchievmentDisplayer");
		GameObject displayItemObject = Obj(displayerObject, "AchievmentDisplayItem");
		// The popup starts inactive and becomes the display item's activator.
		GameObject popup = Inactive(Obj(displayItemObject, "Popup"));
		AchievmentDisplayItem displayItem = displayItemObject.AddComponent<AchievmentDisplayItem>();
		displayItem.icon = Sprite(popup, "Icon (Sprite)", string.Empty);
		displayItem.title = Label(popup, "Title (Label)", string.Empty);
		displayItem.activator = popup;
		displayItem.fadeInAniName = "AchievmentFadeIn";
		displayItem.fadeOutAniName = "AchievmentFadeOut";
		// Both animation clips are built on the object that also carries AchievmentDisplayItem,
		// with 0.5 as the first argument.
		displayItem.animationHandler = Anim(displayItemObject, 0.5f, displayItem.fadeInAniName, displayItem.fadeOutAniName);
		// Events at 0.5 call OnFadeInDone and OnFadeOutDone. Unity delivers animation events to
		// scripts on the animated object.
		displayItem.animationHandler.GetClip(displayItem.fadeInAniName).AddEvent(Event(0.5f, "OnFadeInDone"));
		displayItem.animationHandler.GetClip(displayItem.fadeOutAniName).AddEvent(Event(0.5f, "OnFadeOutDone"));
		displayerObject.AddComponent<AchievmentDisplayer>().displayItem = displayItem;

		StoryState storyState = root.AddComponent<StoryState>();
		OptionState optionState = root.AddComponent<OptionState>();
		// OptionState is given both collections built above.
		optionState.soundCollection = sounds;
		optionState.musicCollection = music;

		AchievmentList achievmentList = root.AddComponent<AchievmentList>();
		// Keys are derived from each kind's name: for timeInAir the title is TID_ach_timeInAir,
		// the description TID_ach_timeInAir_desc, the icon achievment_timeInAir and the id
		// AchId_timeInAir. The number is 3 for timeInAir, 30 for jumpHeight, 5 for collectEnergy
		// and 1 for the rest.
		foreach(AchievmentList.Item item in achievmentList.achievments)
		{
			string kind = item.kind.ToString();
			item.title = "TID_ach_" + kind;
			item.lockedDescription = "TID_ach_locked";
			item.unlockedDescription = "TID_ach_" + kind + "_desc";
			item.iconName = "achievment_" + kind;
			item.iphoneId = "AchId_" + kind;
			item.universalNumber = item.kind == AchievmentList.Kind.timeInAir ? 3 : item.kind == AchievmentList.Kind.jumpHeight ? 30
				: item.kind == AchievmentList.Kind.collectEnergy ? 5 : 1;
		}
		// The state and the handler share the same list instance.
		AchievmentState achievmentState = root.AddComponent<AchievmentState>();
		achievmentState.achievmentList = achievmentList;
		AchievmentHandler achievmentHandler = root.AddComponent<AchievmentHandler>();
		achievmentHandler.achievmentState = achievmentState;
		achievmentHandler.achievmentList = achievmentList;

		IngameFader fader = faderObject.AddComponent<IngameFader>();
		fader.fadeObject = fade;
		fader.loadingPanels = new GameObject[] { loading };
		fader.fadeSpeed = 2.0f;
		// The fader reports to the root, where the story and savegame components live.
		fader.eventReceiver = root;

		HighscoreHandler highscoreHandler = root.AddComponent<HighscoreHandler>();
		// The savegame handler references the root, story, option and achievement state built
		// above.
		SavegameHandler savegameHandler = root.AddComponent<SavegameHandler>();
		savegameHandler.indestDomiGameObject = indestructible;
		savegameHandler.storyState = storyState;
		savegameHandler.optionState = optionState;
		savegameHandler.achievmentState = achievmentState;

		StoryHandler storyHandler = root.AddComponent<StoryHandler>();
		storyHandler.highscoreHandler = highscoreHandler;
		storyHandler.savegameHandler = savegameHandler;
		storyHandler.storyState = storyState;
		storyHandler.ingameFader = fader;
		storyHandler.achievmentHandler = achievmentHandler;
		// Standard and mobile scene name sets start as new empty objects.
		storyHandler.storySceneNamesStandard = new StoryHandler.StorySceneNames();
		storyHandler.storySceneNamesMobile = new StoryHandler.StorySceneNames();

		root.AddComponent<HillrideHandler>().storyState = storyState;
		root.AddComponent<LocaHandler>();
		LanguageFlagAssigner flags = root.AddComponent<LanguageFlagAssigner>();
		// Only English and German get flags, using sprites flag_en and flag_de.
		flags.flags = new LanguageFlagAssigner.Flag[] { Flag(SystemLanguage.English, "flag_en"), Flag(SystemLanguage.German, "flag_de") };
		root.AddComponent<GameCenterStart>().storyState = storyState;

		PlatformSpec platformSpec = root.AddComponent<PlatformSpec>();
		// Clouds and Snow are listed as transparent materials and Trees as cutout.
		platformSpec.TransparentMaterials = new Material[] { SharedMaterial("Clouds"), SharedMaterial("Snow") };
		platformSpec.CutoutMaterials = new Material[] { SharedMaterial("Trees") };
		root.AddComponent<PlattformResolution>();
		root.AddComponent<FlurryConfigurator>();
		root.AddComponent<AppoxeeManager>();
		root.AddComponent<AppoxeeService>();
	}

	/// <summary>
	/// Pairs a system language with its flag sprite name for the LanguageFlagAssigner list.
	/// </summary>
	static LanguageFlagAssigner.Flag Flag(SystemLanguage language, string spriteName)
	{
		LanguageFlagAssigner.Flag flag = new LanguageFlagAssigner.Flag();
		flag.language = language;
		flag.spriteName = spriteName;
		return flag;
	}

	/// <summary>
	/// Creates an animation event that calls the named function at the given time in seconds.
	/// </summary>
	static AnimationEvent Event(float time, string functionName)
	{
		AnimationEvent animationEvent = new AnimationEvent();
		animationEvent.time = time;
		animationEvent.functionName = functionName;
		return animationEvent;
	}
}
