// Rules of level play: gestures, fuel and times up, the pause menu's quitting, tab
// menus, music changes and the placement of the endless level objects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class GestureRules
{
	[Fact]
	public void TapSwipeAndDragAreToldApart()
	{
		using Game g = new Game(frameStep: 0.1f);
		// The GesturesManager is added by hand and stepped once, so it is running before the first
		// touch.
		new GameObject("Gestures").AddComponent<GesturesManager>();
		g.Step();
		GesturesManager gestures = GesturesManager.Instance;
		// A touch down alone yields no gesture, and lifting gives a tap that is not long. The next
		// Step clears the gestures, so each gesture lasts a single frame.
		g.Host.TouchDown(new Vector2(400, 300));
		Assert.Equal(0, gestures.GesturesCount);
		g.Host.TouchUp();
		Assert.Equal(GestureType.Tap, gestures.GetGestureType(0));
		Assert.False(gestures.IsLongTap(0));
		g.Step();
		Assert.False(gestures.HasGestures);

		// A swipe from y 100 to 700 reads as Up. The combined Swipe | DragEnded mask finds it at
		// index 0.
		g.Host.Swipe(new Vector2(500, 100), new Vector2(500, 700));
		Assert.Equal(GestureType.Swipe, gestures.GetGestureType(0));
		Assert.Equal(GestureMajorDirection.Up, gestures.GetMajorDirection(0));
		Assert.Equal(0, gestures.GetIndexForGestureTypes(GestureType.Swipe | GestureType.DragEnded));

		// slower than two inches a second: a drag
		g.Host.Swipe(new Vector2(100, 100), new Vector2(280, 100));
		Assert.Equal(GestureType.DragEnded, gestures.GetGestureType(0));
		Assert.Equal(GestureMajorDirection.Right, gestures.GetMajorDirection(0));
		Assert.Equal(GesturesManager.INVALID, gestures.GetIndexForGestureTypes(GestureType.Swipe));

		// a short one counts as a tap however fast it is
		g.Host.Swipe(new Vector2(100, 100), new Vector2(140, 100));
		Assert.Equal(GestureType.Tap, gestures.GetGestureType(0));

		// a finger held still becomes a press, and a long tap when lifted
		g.Host.TouchDown(new Vector2(400, 300));
		// The finger is held still for 2 s before lifting.
		g.Run(2.0f);
		Assert.Equal(GestureType.Press, gestures.GetGestureType(0));
		g.Host.TouchUp();
		Assert.Equal(GestureType.Tap, gestures.GetGestureType(0));
		Assert.True(gestures.IsLongTap(0));
	}
}

public class ScenarioRules
{
	[Fact]
	public void EmptyFuelEndsInTheTimesUpMenu()
	{
		using Game g = new Game(debug: true);
		LevelTests.Enter(g, "Story (Button)");
		FuelIndicator fuel = Get<FuelIndicator>();
		g.Run(3.5f);
		g.Do("key O");
		g.Do("key I");
		// A full tank is expected here; Push then drives until the fuel drops below full, within 5
		// s.
		Assert.Equal(1.0f, fuel.GetCurrentPercent());
		LevelTests.Push(g, () => fuel.GetCurrentPercent() < 1, 5, "counting");
		g.Do("key O");
		// Key O fills the tank again, as this check expects.
		Assert.Equal(1.0f, fuel.GetCurrentPercent());
		for(int i = 0; i < 9; i++)
		{
			g.Do("key I");
		}
		Assert.InRange(fuel.GetCurrentPercent(), 0.05f, 0.1f);
		Assert.Equal(1, g.Count("[sound] sfx_TankAlarm"));
		// After 2 s, the bar's x scale matches the percentage to three places, and the alarm has
		// sounded a second time.
		g.Run(2.0f);
		Assert.Equal(fuel.GetCurrentPercent(), Find("Fuel (Indicator)/Bar").transform.localScale.x, 3);
		Assert.Equal(2, g.Count("[sound] sfx_TankAlarm"));
		g.Do("key I");
		g.Step();
		Assert.Equal(0.0f, fuel.GetCurrentPercent());
		Assert.Equal(Color.red, Find("Fuel (Indicator)/Bar").GetComponent<MeshRenderer>().material.color);
		// The times-up panel is delayed: it is not shown at 3.5 s but is shown by 4.5 s. By then
		// time is paused at timeScale 0, and the out-of-fuel sound has played once.
		g.Run(3.5f);
		Assert.False(Active("TimesUp (Panel)"));
		Assert.Equal(1.0f, Time.timeScale);
		g.Run(1.0f);
		Assert.True(Active("TimesUp (Panel)"));
		Assert.Equal(0.0f, Time.timeScale);
		Assert.Equal(1, g.Count("[sound] sfx_OutOfFuel"));
		g.Run(1.0f);
		// Retry loads StoryLevel01 a second time, the first load having come from Enter, and it
		// sets timeScale back to 1.
		g.Click("TimesUpRetry (Button)");
		g.RunUntil(() => g.Count("[scene] StoryLevel01") == 2, 3, "the retry");
		Assert.Equal(1.0f, Time.timeScale);
	}

	[Fact]
	public void EndlessLevelsNeitherCountFuelNorTimeOut()
	{
		using Game g = new Game(debug: true);
		LevelTests.Enter(g, "Endless (Button)");
		LevelTests.Push(g, () => Find("Character (Main)").transform.position.x > 20, 10, "driving");
		for(int i = 0; i < 10; i++)
		{
			g.Do("key I");
		}
		g.Run(5.0f);
		Assert.Equal(1.0f, Get<FuelIndicator>().GetCurrentPercent());
		Assert.False(Active("TimesUp (Panel)"));
		Assert.Equal(1.0f, Time.timeScale);
	}

	[Fact]
	public void QuittingThePauseMenuIgnoresFurtherButtons()
	{
		using Game g = new Game();
		LevelTests.Enter(g, "Endless (Button)");
		g.Run(1.0f);
		g.Click("Pause (Button)");
		g.Run(0.5f);
		// Restart is clicked first, and the Mainmenu and Continue clicks after it are ignored.
		// Only the Retry sound plays, EndlessLevel is loaded twice (once from Enter, once from the
		// restart), and Mainmenu stays at one entry.
		g.Click("Restart (Button)");
		g.Click("Mainmenu (Button)");
		g.Click("Continue (Button)");
		Assert.Equal(0, g.Count("[sound] sfx_Abort"));
		Assert.Equal(0, g.Count("[sound] sfx_Continue"));
		Assert.Equal(1, g.Count("[sound] sfx_Retry"));
		g.Run(2.0f);
		Assert.Equal(2, g.Count("[scene] EndlessLevel"));
		Assert.Equal(1, g.Count("[scene] Mainmenu"));
	}
}

public class MenuRules
{
	/// <summary>
	/// Two tab buttons with their panels under one tab menu, as the host builds them.
	/// </summary>
	static HUD_Tabmenu Tabs(bool oneMustBeSelected)
	{
		// Each panel gets a disabled 0.25 s UITweener. Each tab gets a UIButton and a disabled
		// UIButtonTween aimed at its panel, which disables the panel after the reverse play. The
		// menu is returned before its Start has run, so callers Step or Run first.
		GameObject root = new GameObject("Tabs");
		GameObject[] buttons = new GameObject[2];
		for(int i = 0; i < 2; i++)
		{
			GameObject panel = new GameObject("Panel" + i);
			panel.transform.parent = root.transform;
			UITweener tweener = panel.AddComponent<UITweener>();
			tweener.duration = 0.25f;
			tweener.enabled = false;
			buttons[i] = new GameObject("Tab" + i);
			buttons[i].transform.parent = root.transform;
			buttons[i].AddComponent<UIButton>();
			UIButtonTween tween = buttons[i].AddComponent<UIButtonTween>();
			tween.tweenTarget = panel;
			tween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
			tween.enabled = false;
		}
		HUD_Tabmenu menu = root.AddComponent<HUD_Tabmenu>();
		menu.buttons = buttons;
		menu.disableTweenTargetsOnStart = true;
		menu.oneButtonMustBeSelected = oneMustBeSelected;
		return menu;
	}

	[Fact]
	public void AnotherTabOpensOnlyAfterTheOpenOneClosed()
	{
		using Game g = new Game();
		HUD_Tabmenu menu = Tabs(false);
		// The step lets Start hide both panels.
		g.Step();
		Assert.False(Active("Tabs/Panel0"));
		g.Click("Tabs/Tab0");
		g.Run(0.5f);
		Assert.True(Active("Tabs/Panel0"));
		Assert.Equal(new[] { 0 }, menu.GetSelectedIndices());
		// Switching tabs clears the selection at once and keeps Panel1 hidden until Panel0 has
		// closed. After 0.5 s the switch is complete.
		g.Click("Tabs/Tab1");
		Assert.Empty(menu.GetSelectedIndices());
		Assert.False(Active("Tabs/Panel1"));
		g.Run(0.5f);
		Assert.False(Active("Tabs/Panel0"));
		Assert.True(Active("Tabs/Panel1"));
		Assert.Equal(new[] { 1 }, menu.GetSelectedIndices());
		// Clicking the open tab closes it and leaves nothing selected, because no tab is required.
		g.Click("Tabs/Tab1");
		g.Run(0.5f);
		Assert.False(Active("Tabs/Panel1"));
		Assert.Empty(menu.GetSelectedIndices());
	}

	[Fact]
	public void OneTabMustStaySelected()
	{
		using Game g = new Game();
		HUD_Tabmenu menu = Tabs(true);
		// With one tab required, Panel0 opens by itself at start. Neither a click on it nor
		// OnTabClose closes it, but Tab1 takes over within 0.8 s.
		g.Run(0.5f);
		Assert.True(Active("Tabs/Panel0"));
		g.Click("Tabs/Tab0");
		g.Run(0.5f);
		Assert.True(Active("Tabs/Panel0"));
		menu.OnTabClose(Find("Tabs/Tab0"));
		g.Run(0.5f);
		Assert.True(Active("Tabs/Panel0"));
		g.Click("Tabs/Tab1");
		g.Run(0.8f);
		Assert.Equal(new[] { 1 }, menu.GetSelectedIndices());
		Assert.False(Active("Tabs/Panel0"));
	}

	[Fact]
	public void TabsOnChildButtonsWithNestedTweenersBesideAnEmptyEntry()
	{
		using Game g = new Game();
		HUD_Tabmenu menu = Tabs(false);
		// the UIButton and its tween on a child of the entry, the longest tweener below the panel
		GameObject tab = menu.buttons[0];
		// The button and its tween move to a child with includeChildren set. A 0.5 s inner tweener
		// outlasts the panel's 0.25 s, and the second entry is null.
		GameObject child = new GameObject("Button");
		child.transform.parent = tab.transform;
		child.AddComponent<UIButton>();
		UIButtonTween tween = child.AddComponent<UIButtonTween>();
		tween.tweenTarget = tab.GetComponent<UIButtonTween>().tweenTarget;
		tween.includeChildren = true;
		tween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
		tween.enabled = false;
		Object.DestroyImmediate(tab.GetComponent<UIButtonTween>());
		Object.DestroyImmediate(tab.GetComponent<UIButton>());
		UITweener inner = new GameObject("Inner").AddComponent<UITweener>();
		inner.transform.parent = tween.tweenTarget.transform;
		inner.duration = 0.5f;
		inner.enabled = false;
		menu.buttons[1] = null;
		g.Step();
		// The tabs are driven in code, and each 0.8 s run covers the 0.5 s inner tweener.
		menu.ActivateMenupoint(0);
		g.Run(0.8f);
		Assert.True(Active("Tabs/Panel0"));
		Assert.Equal(new[] { 0 }, menu.GetSelectedIndices());
		menu.DeactivateMenupoint(0);
		g.Run(0.8f);
		Assert.False(Active("Tabs/Panel0"));
	}

	[Fact]
	public void MusicChangesFadeTheOldTrackOut()
	{
		using Game g = new Game();
		MusicCollection music = Get<MusicCollection>();
		// After 1.5 s, the menu track has reached volume 0.3.
		g.Run(1.5f);
		AudioSource menuTrack = music.GetComponent<AudioSource>();
		Assert.Equal(0.3f, menuTrack.volume, 3);
		int mark = g.Log.Count;
		// Asking for the track that is already playing logs nothing.
		music.PlayMusic(MusicCollection.MusicType.MainMenu);
		Assert.Empty(g.Since(mark));
		music.PlayMusic(MusicCollection.MusicType.Level3);
		// A new track is logged at once. The old one fades over the next 0.5 s, and by 1.5 s a
		// single AudioSource holds the new clip. By 2.5 s that clip is at 0.3.
		Assert.Equal(new[] { "[sound] music_level3 on Music" }, g.Since(mark));
		g.Run(0.5f);
		Assert.True(menuTrack.volume < 0.3f);
		g.Run(1.0f);
		Assert.Equal("music_level3", music.GetComponents<AudioSource>().Single().clip.name);
		g.Run(1.0f);
		Assert.Equal(0.3f, music.GetComponent<AudioSource>().volume, 3);
	}
}

public class EndlessBuilderRules
{
	/// <summary>
	/// Each closed x interval that the builder keeps clear: traffic jams (their widened trigger),
	/// coin groups (first to last coin) and ramps (their width from the hill point).
	/// </summary>
	static List<(float from, float to, string what)> Groups()
	{
		List<(float, float, string)> groups = new List<(float, float, string)>();
		foreach(GameObject jam in Global.GetChilds(Find("TrafficJams (Main)")))
		{
			Bounds bounds = jam.GetComponent<BoxCollider>().bounds;
			groups.Add((bounds.min.x, bounds.max.x, jam.name));
		}
		// CoinGroup_Ramp is left out. The span of each other group runs from its first child coin
		// to its last.
		foreach(GameObject group in Global.GetChilds(Find("Coins (Main)")).Where(group => group.name != "CoinGroup_Ramp"))
		{
			GameObject[] coins = Global.GetChilds(group);
			groups.Add((coins[0].transform.position.x, coins[coins.Length - 1].transform.position.x, group.name));
		}
		foreach(GameObject ramp in Global.GetChilds(Find("Ramps (Main)")))
		{
			// Every ramp is treated as 8 units wide from its position.
			groups.Add((ramp.transform.position.x, ramp.transform.position.x + 8, ramp.name));
		}
		return groups;
	}

	[Fact]
	public void GroupsNeverOverlap()
	{
		using Game g = new Game();
		LevelTests.Enter(g, "Endless (Button)");
		TerrainHandler terrain = Get<TerrainHandler>();
		// Six levels are checked in turn, and ResetForNewLevel builds the next one at the end of
		// each pass.
		for(int level = 0; level < 6; level++)
		{
			List<(float from, float to, string what)> groups = Groups();
			Assert.True(groups.Count > 5);
			foreach(var a in groups)
			{
				// The comparison is strict, so touching ends count as an overlap. For example,
				// 10..14 and 14..18 fail, since neither 14 < 14 holds.
				Assert.All(groups.Where(b => b.what != a.what), b => Assert.True(a.to < b.from || b.to < a.from, a.what + " overlaps " + b.what));
			}
			terrain.ResetForNewLevel(true, "EndlessLevel", false);
		}
	}
}

public class CharacterRules
{
	[Fact]
	public void StuntsOfOneFlightMultiplyEachOther()
	{
		using Game g = new Game();
		LevelTests.Enter(g, "Endless (Button)");
		Transform character = Find("Character (Main)").transform;
		// The test drives past x 160, then swipes up for the spread eagle and right for the
		// frontflip, both in the same flight.
		LevelTests.Push(g, () => character.position.x > 160, 20, "the crest");
		g.Host.Swipe(new Vector2(500, 100), new Vector2(500, 500));
		g.RunUntil(() => g.Count("[log] ShowCompletedStuntName") == 1, 3, "the spread eagle");
		g.Host.Swipe(new Vector2(300, 300), new Vector2(700, 300));
		g.RunUntil(() => g.Count("[log] ShowCompletedStuntName") == 2, 3, "the frontflip");
		g.Run(0.1f);
		// The two stunts show a 2x multiplier and earn stuntDone02.
		Assert.Contains("[log] ShowCompletedStuntName: Frontflip", g.Log);
		Assert.Equal("2x", Text("Multiplicator (Label)"));
		Assert.True(Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.stuntDone02).done);
		// The score, coin count and landing count are marked before the landing.
		float score = float.Parse(Find("Score (GUIText)").GetComponent<GUIText>().text);
		int coins = g.Count("[sound] sfx_Coin");
		int landings = g.Count("[log] FinishStuntsCombo");
		g.RunUntil(() => g.Count("[log] FinishStuntsCombo") > landings, 8, "the landing");
		g.Step();
		// The landing adds 2 × (120 + 170) = 580 plus 10 for each coin sound since the mark. With
		// 3 coins, for example, the score rises by 610.
		Assert.Equal(score + 2 * (120 + 170) + 10 * (g.Count("[sound] sfx_Coin") - coins), float.Parse(Find("Score (GUIText)").GetComponent<GUIText>().text));
		g.Run(1.0f);
		// The multiplier label is hidden within a second of landing.
		Assert.False(Active("Multiplicator (Label)"));
	}

	[Fact]
	public void HardLandingsCostABag()
	{
		using Game g = new Game(debug: true);
		LevelTests.Enter(g, "Endless (Button)");
		// The drive waits for the level start sound, within 6 s.
		LevelTests.Push(g, () => g.Count("[sound] sfx_LevelStart") == 1, 6, "the start");
		// the debug keys lift the character high up, then throw it down onto the flat first part
		Engine.KeyDown(KeyCode.UpArrow);
		g.Run(11.0f);
		Engine.KeyUp(KeyCode.UpArrow);
		// The down arrow is held until the bag-loss sound, within 6 s.
		Engine.KeyDown(KeyCode.DownArrow);
		g.RunUntil(() => g.Count("[sound] sfx_LooseBag") == 1, 6, "the hard landing");
		Engine.KeyUp(KeyCode.DownArrow);
		CharacterController character = Get<CharacterController>();
		// One hard landing leaves 2 lives and one vibration. After a step, healthBar[2] is off
		// while healthBar[1] stays on.
		Assert.Equal(2, character.CurrentLifeCount);
		Assert.Equal(1, g.Count("[vibrate]"));
		g.Step();
		Assert.False(Get<GUIComponents>().healthBar[2].enabled);
		Assert.True(Get<GUIComponents>().healthBar[1].enabled);
		// bags[2] is moved under FallingBags and is still active, and it is deactivated within 2.5
		// s.
		GameObject bag = character.bagLifes.bags[2];
		Assert.Same(Find("FallingBags").transform, bag.transform.parent);
		Assert.True(bag.activeSelf);
		g.Run(2.5f);
		Assert.False(bag.activeSelf);
	}

	[Fact]
	public void TrafficJamsBrakeTheCar()
	{
		using Game g = new Game();
		LevelTests.Enter(g, "Endless (Button)");
		CharacterController character = Get<CharacterController>();
		// The drive lasts up to 30 s until a jam is touched. The brake sound plays once, and the
		// speed drops by the next step.
		LevelTests.Push(g, () => character.HasTouchedTrafficJam, 30, "a traffic jam");
		Assert.Equal(1, g.Count("[sound] sfx_JamBrake"));
		float speed = character.rigidbody.velocity.magnitude;
		g.Step();
		Assert.True(character.rigidbody.velocity.magnitude < speed);
		// braked below the fade speed in the next jam, the model sways between the cars
		LevelTests.Push(g, () => Find("Character (Receiver)").transform.forward.x > 0.2f, 30, "the sway");
	}
}
