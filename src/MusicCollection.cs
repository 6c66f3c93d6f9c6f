/*
 * Crossfades background music by giving each track an AudioSource added at runtime and tracking it
 * in playingMusics. StartMusic, reached through PlayMusic and PlayJingle, marks the current tracks
 * to fade out and appends the new one. Update moves each track's volume by its fader rate per real
 * second and drops tracks once they have faded out. A non-looping jingle plays at full volume at
 * once, and when it stops Update restarts lastPlayedMusic. SetOption mutes or unmutes every track.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicCollection: MonoBehaviour
{
    public MusicItem[] musicItems;
    class PlayingMusic
    {
        public AudioSource clip;
        public float volumeFader = 0;   // -2 is shutdown, -1 stop; 0 do nothing; 1 start
        public float baseVolume = 1.0f;
        public float volume = 1.0f;
        public int countdown = 2;   // small countdown, to prevent endless loop
        public bool looping = true;
    }
    public enum MusicType
    {
        Undefined = 0,
        MainMenu,
        Level1,
        Level2,
        Level3,
        Level4,
        EndScreen,
        Infinity
    }
    MusicCollection.MusicType lastPlayedMusic = 0;
    float lastTimeStamp = 0;
    List<PlayingMusic> playingMusics = new List<PlayingMusic>();    // current played music
    bool optionOnFlag = true;

    void Start()
    {
        lastTimeStamp = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // Real time is used so fades keep running while Time.timeScale is changed.
        float newTimeStamp = Time.realtimeSinceStartup;
        float deltaTime = newTimeStamp - lastTimeStamp;
        lastTimeStamp = newTimeStamp;

        // Iterates backwards so RemoveAt does not skip the next entry.
        for(int i = playingMusics.Count-1; i >= 0; i--)
        {
            PlayingMusic playingMusic = playingMusics[i];
            // Each new track skips its first two Update calls entirely, both the fading and the
            // end-of-jingle check.
            if(playingMusic.countdown > 0)
            {
                playingMusic.countdown--;
                continue;
            }
            if(playingMusic.volumeFader != 0)
            {
                // Volume may leave 0..1 while fading, and only the clamped value times baseVolume
                // reaches the AudioSource. With fader 1 a track rises from 0 to 1 in about one
                // second, and with -2 it falls from 1 to 0 in about half a second.
                playingMusic.volume += playingMusic.volumeFader * deltaTime;
                float currentVol = playingMusic.volume < 0 ? 0 : (playingMusic.volume > 1 ? 1 :  playingMusic.volume);
                playingMusic.clip.volume = currentVol * playingMusic.baseVolume;
                if(playingMusic.volumeFader > 0)
                {
                    if(playingMusic.volume > 1)
                    {
                        playingMusic.volume = 1;
                        playingMusic.volumeFader = 0;
                    }
                }
                else
                {
                    if(playingMusic.volume < 0)
                    {
                        playingMusic.volume = 0;
                        // Destroy removes the added AudioSource component, not the game object.
                        Destroy(playingMusic.clip);
                        playingMusics.RemoveAt(i);
                        continue;
                    }
                }
            }
            // A finished jingle is dropped and lastPlayedMusic is started; the loop then breaks
            // because StartMusic has just changed playingMusics.
            if(!playingMusic.looping && !playingMusic.clip.isPlaying)
            {
                playingMusic.volume = 0;
                Destroy(playingMusic.clip);
                playingMusics.RemoveAt(i);
                StartMusic(lastPlayedMusic);
                break;
            }
        }
    }

    public void PlayMusic(MusicType type)
    {
        // Asking again for the track last started does nothing, so repeated calls do not restart
        // it.
        if(lastPlayedMusic == type)
        {
            return;
        }
        StartMusic(type);
    }

    public void PlayJingle(MusicType jingle, MusicType after = MusicType.Undefined)
    {
        // With music switched off, jingles are ignored and lastPlayedMusic is kept.
        if(!optionOnFlag)
        {
            return;
        }
        if(after == MusicType.Undefined)
        {
            after = lastPlayedMusic;
        }
        // If the jingle has a clip, lastPlayedMusic is pointed at after, so Update starts it once
        // the jingle stops; otherwise after starts right away.
        if(!StartMusic(jingle, false))
        {
            StartMusic(after);
        }
        else
        {
            lastPlayedMusic = after;
        }
    }

    bool StartMusic(MusicType type, bool loopFlag = true)
    {
        bool started = false;
        for(int i = 0, count = playingMusics.Count; i < count; i++)
        {
            // Tracks already fading out keep their rate; the others fade out at rate -1 before a
            // looping track or -2 before a jingle.
            if(playingMusics[i].volumeFader >= 0)
            {
                playingMusics[i].volumeFader = loopFlag ? -1 : -2;
            }
        }
        MusicItem musicItem = FindMusic(type);
        if(musicItem != null)
        {
            // start new music
            AudioSource mus = gameObject.AddComponent<AudioSource>();
            mus.clip = musicItem.sndClip;
            mus.volume = 0;
            mus.priority = 0;
            mus.loop = loopFlag;
            mus.bypassEffects = true;
            mus.Play();
            
            PlayingMusic playMus = new PlayingMusic();
            playMus.clip = mus;
            playMus.baseVolume = musicItem.volume;
            if(loopFlag)
            {
                // Starting at -0.5 with fader 1 keeps the new track silent for about half a second
                // while the old one fades, and then it rises over one second.
                playMus.volume = (playingMusics.Count == 0) ? 0 : -0.5f;// if there are not other music playing, start immediately
                playMus.volumeFader = 1;
            }
            else
            {
                playMus.volume = 1;
                playMus.volumeFader = 0;
                playMus.clip.volume = playMus.volume * playMus.baseVolume;
            }
            playMus.clip.mute = !optionOnFlag;
            playMus.looping = loopFlag;

            playingMusics.Add(playMus);
            started = true;
        }
        // lastPlayedMusic changes even when no item matches type; the return value tells the
        // caller whether a clip started.
        lastPlayedMusic = type;
        return started;
    }

    public void SetOption(bool optOn)
    {
        if(optionOnFlag != optOn)
        {
            optionOnFlag = optOn;
            foreach(PlayingMusic playMus in playingMusics)
            {
                playMus.clip.mute = !optionOnFlag;
            }
        }
    }

    MusicItem FindMusic(MusicType type)
    {
        for(int i = 0, count = musicItems.Length; i < count; i++)
        {
            if(musicItems[i].musicType == type)
            {
                return musicItems[i];
            }
        }
        return null;
    }

    [System.Serializable]
    public class MusicItem
    {
        public MusicCollection.MusicType musicType;
        public AudioClip sndClip;
        public float volume = .3f;
    }
}
