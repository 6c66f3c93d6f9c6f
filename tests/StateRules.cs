// Rules of the persistent state: savegame, options, achievements, localisation.
using System;
using UnityEngine;
using Xunit;
using static Game;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SavegameRules
{
	[Fact]
	public void WithoutASaveTheDefaultsAndTheDeviceLanguageApply()
	{
		using Game g = new Game(language: SystemLanguage.German);
		OptionState.Options options = Get<OptionState>().options;
		Assert.True(options.sound && options.music && options.vibration);
		Assert.Equal(SystemLanguage.German, options.language);
		Assert.Equal("Spielen", Text("Play (Button)/Label"));
		StoryState story = Get<StoryState>();
		Assert.True(story.scenarioStates[0].unlocked);
		Assert.False(story.scenarioStates[1].unlocked);
		Assert.Equal(0, story.GetTotalscore());
	}

	[Fact]
	public void UnreadableValuesFallBackToTheirDefaults()
	{
		using Game g = new Game();
		// "loud" cannot be read as a bool, so sound keeps its default of on, while "False" is read
		// and turns the music off.
		PlayerPrefs.SetString("options - sound", "loud");
		PlayerPrefs.SetString("options - music", "False");
		// Scenario 0 ends up unlocked even when saved as "False". "maybe" leaves scenario 1 locked
		// by default, and "True" unlocks scenario 2.
		PlayerPrefs.SetString("scenario0-unlocked", "False");
		PlayerPrefs.SetString("scenario1-unlocked", "maybe");
		PlayerPrefs.SetString("scenario2-unlocked", "True");
		PlayerPrefs.SetString("achievments - noCrashdone", "True");
		// An unreadable date leaves the done flag standing and falls back to a time near now.
		PlayerPrefs.SetString("achievments - noCrashdate", "yesterday");
		// Save writes the values so that the restarted game reads them.
		PlayerPrefs.Save();
		g.Restart();
		Assert.True(Get<OptionState>().options.sound);
		Assert.False(Get<OptionState>().options.music);
		StoryState story = Get<StoryState>();
		Assert.True(story.scenarioStates[0].unlocked);
		Assert.False(story.scenarioStates[1].unlocked);
		Assert.True(story.scenarioStates[2].unlocked);
		AchievmentState.Item noCrash = Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.noCrash);
		Assert.True(noCrash.done);
		Assert.InRange(noCrash.date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
	}

	[Fact]
	public void CollectCountsAndUnlockTimesAreStoredByKind()
	{
		using Game g = new Game();
		AchievmentHandler handler = Get<AchievmentHandler>();
		handler.IncreaseCollectAchievment(AchievmentList.Kind.collectEnergy, 3);
		handler.MarkAchievmentAsDeserved(AchievmentList.Kind.stuntDone02);
		DateTime unlocked = Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.stuntDone02).date;
		// Here quitting, not an explicit Save, is what makes the values reach the restarted game.
		g.Do("quit");
		g.Restart();
		AchievmentState state = Get<AchievmentState>();
		// Three of the goal collected is persisted as a count without marking the item done.
		Assert.Equal(3, state.GetItemStateByKind(AchievmentList.Kind.collectEnergy).collectCount);
		Assert.False(state.GetItemStateByKind(AchievmentList.Kind.collectEnergy).done);
		// The unlock time is compared only to the minute.
		Assert.Equal(unlocked.ToString("yyyy-MM-dd HH:mm"), state.GetItemStateByKind(AchievmentList.Kind.stuntDone02).date.ToString("yyyy-MM-dd HH:mm"));
		// The achievments array is indexed by the numeric value of each kind.
		Assert.Equal(AchievmentList.Kind.stuntDone02, state.achievments[(int)AchievmentList.Kind.stuntDone02].kind);
	}

	[Fact]
	public void OrganizeFlagsSaveAndForgetOnlyTheProgress()
	{
		using Game g = new Game();
		SavegameHandler savegame = Get<SavegameHandler>();
		Get<StoryState>().scenarioStates[1].unlocked = true;
		Get<StoryState>().scenarioStates[1].score = 10;
		Get<OptionState>().SetSound(false);
		// The flag is acted on during the next Step, which clears it again.
		savegame.organize.saveGame = true;
		g.Step();
		Assert.False(savegame.organize.saveGame);
		g.Restart();
		Assert.Equal(10, Get<StoryState>().scenarioStates[1].score);

		savegame = Get<SavegameHandler>();
		// Deleting the in-memory save leaves the live state untouched, so the score still reads 10
		// until a restart.
		savegame.organize.deleteSavegameInMemory = true;
		g.Step();
		Assert.Equal(10, Get<StoryState>().scenarioStates[1].score);
		PlayerPrefs.Save();
		g.Restart();
		// After the restart the scenario progress is gone, but the sound option saved as off
		// remains off.
		Assert.Equal(0, Get<StoryState>().scenarioStates[1].score);
		Assert.False(Get<StoryState>().scenarioStates[1].unlocked);
		Assert.False(Get<OptionState>().options.sound);
	}
}

public class OptionRules
{
	[Fact]
	public void MusicMutedStaysMutedForNewTracksAndJingles()
	{
		using Game g = new Game();
		MusicCollection music = Get<MusicCollection>();
		// Turning music off mutes every AudioSource on the music collection.
		Get<OptionState>().SetMusic(false);
		Assert.All(music.GetComponents<AudioSource>(), source => Assert.True(source.mute));
		int mark = g.Log.Count;
		// A jingle while muted produces no log entry at all.
		music.PlayJingle(MusicCollection.MusicType.EndScreen);
		Assert.Empty(g.Since(mark));
		// A new track is still logged as played, but the source carrying it is muted.
		music.PlayMusic(MusicCollection.MusicType.Level2);
		Assert.Contains("[sound] music_level2 on Music", g.Since(mark));
		Assert.True(System.Array.Find(music.GetComponents<AudioSource>(), source => source.clip.name == "music_level2").mute);
		// Turning music back on unmutes every music source and leaves the sound option and
		// SoundsCollection alone.
		Get<OptionState>().SetMusic(true);
		Assert.All(music.GetComponents<AudioSource>(), source => Assert.False(source.mute));
		Assert.True(Get<OptionState>().options.sound);
		Assert.False(Get<SoundsCollection>().muted);
	}

	[Fact]
	public void SoundSwitchReachesTheAmbientSoundAndTheNitroLoop()
	{
		using Game g = new Game();
		// A looping wind source with an AmbientSound component stands in the scene beside the
		// running nitro loop.
		GameObject ambient = new GameObject("Wind");
		AudioSource wind = ambient.AddComponent<AudioSource>();
		wind.clip = new AudioClip();
		wind.loop = true;
		ambient.AddComponent<AmbientSound>();
		SoundsCollection sounds = Get<SoundsCollection>();
		sounds.StartNitroSound();
		// One Step is what starts the ambient sound playing.
		g.Step();
		Assert.True(wind.isPlaying);
		OptionState options = Get<OptionState>();
		// Switching sound off stops the wind rather than muting it, and mutes the second
		// AudioSource of the sound collection, where the nitro loop is checked.
		options.SetSound(false);
		Assert.False(wind.isPlaying);
		Assert.True(sounds.GetComponents<AudioSource>()[1].mute);
		options.SetSound(true);
		Assert.True(wind.isPlaying);
		Assert.False(sounds.GetComponents<AudioSource>()[1].mute);
	}
}

public class AchievementRules
{
	[Fact]
	public void CollectAchievementsCountUpToTheirGoalOnce()
	{
		using Game g = new Game();
		AchievmentHandler handler = Get<AchievmentHandler>();
		AchievmentState.Item energy = Get<AchievmentState>().GetItemStateByKind(AchievmentList.Kind.collectEnergy);
		// With 3 collected the goal is not yet met. A further 4 completes it, and the count is
		// capped at 5 rather than 7.
		handler.IncreaseCollectAchievment(AchievmentList.Kind.collectEnergy, 3);
		Assert.False(energy.done);
		// the collect path does not look for the displayer itself: no display before it was found
		handler.IncreaseCollectAchievment(AchievmentList.Kind.collectEnergy, 4);
		Assert.True(energy.done);
		Assert.Equal(5, energy.collectCount);
		Assert.Equal(0, g.Count("[sound] sfx_Achievement"));

		// Marking an already done item again raises no second sound, so only one achievement sound
		// is logged.
		handler.MarkAchievmentAsDeserved(AchievmentList.Kind.noCrash);
		handler.MarkAchievmentAsDeserved(AchievmentList.Kind.noCrash);
		// Collecting for an item that is done leaves its count at 5.
		handler.IncreaseCollectAchievment(AchievmentList.Kind.collectEnergy, 1);
		Assert.Equal(5, energy.collectCount);
		Assert.Equal(1, g.Count("[sound] sfx_Achievement"));
		// Setting an item to done when it already is returns false.
		Assert.False(Get<AchievmentState>().SetItemState(AchievmentList.Kind.noCrash, true));
	}
}

public class LocaRules
{
	[Fact]
	public void MissingKeysPassThroughAndUnknownLanguagesFallBack()
	{
		using Game g = new Game();
		// An unknown key is returned unchanged, and a null key gives an empty text.
		Assert.Equal("TID_nothing", LocaHandler.GetTextByKey("TID_nothing"));
		Assert.Equal("", LocaHandler.GetText(null));
		// This read clears any pending menu update flag before the checks below.
		LocaHandler.GetLanguagemenuUpdateFlag();
		LocaHandler.SetLanguage(SystemLanguage.German, true);
		// A language change raises the flag once, and reading it clears it.
		Assert.True(LocaHandler.GetLanguagemenuUpdateFlag());
		Assert.False(LocaHandler.GetLanguagemenuUpdateFlag());
		Assert.Equal("Mehr", Text("More (Button)/Label"));
		// French has no texts here, so the language falls back to English, which still counts as a
		// change.
		LocaHandler.SetLanguage(SystemLanguage.French, true);
		Assert.Equal(SystemLanguage.English, Get<LocaHandler>().currentLanguage);
		Assert.Equal("More", Text("More (Button)/Label"));
		Assert.True(LocaHandler.GetLanguagemenuUpdateFlag());
		// Choosing the language already in use raises no flag.
		LocaHandler.SetLanguage(SystemLanguage.English, true);
		Assert.False(LocaHandler.GetLanguagemenuUpdateFlag());
	}
}

public class PlatformRules
{
	[Theory]
	[InlineData(RuntimePlatform.Android, false)]
	[InlineData(RuntimePlatform.OSXPlayer, true)]
	public void PostEffectsRunOnlyOffMobiles(RuntimePlatform platform, bool enabled)
	{
		using Game g = new Game(platform, "Device");
		LevelTests.Enter(g, "Endless (Button)");
		Assert.Equal(enabled, Get<PostEffectsBase>().enabled);
	}
}
