using UnityEngine;
using System;

/// <summary>
/// SoundsCollection handles all kinds of cherenkov sounds.
/// The sounds needs to be sorted by their enum value.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundsCollection : MonoBehaviour
{
	/// <summary>
	/// All sounds that are used in Cherenkov
	/// </summary>
	public enum SoundType {
		Undefined,
		Coin,
		Souvenir,
		TransformOn,
		TransformOff,
		Stunt,
		Landing,
		Liftoff,
		LooseBag,
		Canister,
		Applaus,
		Screaming,
		PimpNitro,
		LevelStart,
		Retry,
		Continue,
		Abort,
		HighScore,
		FinalScore,
		FireLoop,
		JamBrake,
		JamHonk,
		HighScoreIn,
		FinalScoreIn,
		Achievement,
		NewRecord,
		FinalJingle,
		TankAlarm,
		OutOfFuel,
		Jump,
		Crash,
		Land,
		
	};


	/// <summary>
	/// A SoundEffect is the asset for the soundsCollection.
	/// It consists of a Type, an AudioClip and a playback volume.
	/// </summary>
	[Serializable]
	public class SoundEffect
	{
		public SoundType sndType;
		public AudioClip sndClip;
		public float volume = 1;
	}

	/// <summary>
	/// Sounds collection.
	/// </summary>
	public SoundEffect[] soundEffects;

	/// <summary>
	/// Can be set to false to mute all sound
	/// </summary>
	private bool optionOnFlag = true;
	
	/// <summary>
	/// Reports if the sound is turned on or off
	/// </summary>
	public bool muted {
		get { return !optionOnFlag; }
	}

	/// <summary>
	/// Sorts the sounds for the play function.
	/// </summary>
	void Start()
	{
		// FindSound does a binary search over this array, so it must stay ordered by sndType;
		// entries added after Start are not found reliably.
		Array.Sort(soundEffects, (a,b) => a.sndType.CompareTo(b.sndType));
	}


	void Update()
	{
		if( nitroLoopSound != null )
		{
			NitroLoopSound nls = nitroLoopSound;
			// fader is volume change per second: positive fades in, negative fades out, zero
			// holds. With fadeInTime 0.5 it is 2, so full volume after half a second.
			if( nls.fader != 0 )
			{
				nls.volume += nls.fader * Time.deltaTime;
				// The raw volume may overshoot 0..1 for one frame; only the clamped value reaches
				// the AudioSource, scaled by the clip's configured volume.
				float vol = nls.volume < 0 ? 0 : nls.volume > 1 ? 1 : nls.volume;
				nls.sound.volume = vol * nls.baseVolume;
				if( nls.fader > 0 )
				{
					if( nls.volume > 1f )
					{
						nls.volume = 1;
						nls.fader = 0;
					}
				}
				else if( nls.volume < 0f )
				{
					nls.volume = 0;
					// On fade-out the extra AudioSource is destroyed and the reference cleared, so
					// the next StartNitroSound builds a fresh one.
					Destroy( nls.sound );
					nitroLoopSound = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Uses an advanced Binary- Sort to find the sound in the soundsCollection.
	/// <returns>
	/// The sound with the given type or null if the sound wasn't found.
	/// </returns>
	/// </summary>
	private SoundEffect FindSound(SoundType type)
	{
		// last is exclusive, so the search range is [first, last) and an empty array returns null
		// at once.
		int first = 0, last = soundEffects.Length, idx = -1;
		while( first < last ) {
			int mid = ( first + last ) >> 1;
			if( type < soundEffects[mid].sndType )
				last = mid;
			else if( soundEffects[mid].sndType < type )
				first = mid+1;
			else {
				idx = mid;
				break;
			}
		}
		
		if( idx < 0 ) {
			return null;
		}

		// Several entries may share a type; widen from the hit to the whole run of equal types and
		// pick one at random, e.g. three Coin clips at 4..6 give Random.Range(4, 7).
		int i = idx;
		while( idx > 0 && soundEffects[idx-1].sndType == type ) idx--;
		last = soundEffects.Length-1;
		while( i < last && soundEffects[i+1].sndType == type ) i++;
		if( i > idx ) idx = UnityEngine.Random.Range( idx, i + 1 );
		
		return soundEffects[ idx ];
	}
	
	/// <summary>
	/// Plays a sound on this gameObjects audio source if the sound is on.
	/// </summary>
	/// <param name="type">
	/// The type of the sound
	/// </param>
	public void PlaySoundFx(SoundType type) {
		// Undefined is never played, and nothing plays while sound is switched off.
		if( type == SoundType.Undefined || !optionOnFlag ) {
			return;
		}
		
		SoundEffect sndEffect = FindSound(type);
		
		if( sndEffect != null ) {
			audio.PlayOneShot(sndEffect.sndClip, sndEffect.volume);
		}
	}
	
	public void SetOption( bool optOn )
	{
		// Only a real change acts, so repeated calls do not stop the source again or notify
		// AmbientSound twice.
		if( optionOnFlag != optOn ) 
		{
			optionOnFlag = optOn;
			if( ! optOn ) {
				// Stopping the main source cuts one-shots already playing; the nitro loop has its
				// own source and is muted instead.
				audio.Stop();
			}
			
			if( nitroLoopSound != null )
			{
				nitroLoopSound.sound.mute = !optOn;
			}

			AmbientSound ambientSound = FindObjectOfType(typeof(AmbientSound)) as AmbientSound;
			if( ambientSound != null ) {
				ambientSound.OnMuteChanged( muted );
			}

			if( nitroLoopSound != null )
			{
				nitroLoopSound.sound.mute = muted;
			}
		}
	}
	
	private class NitroLoopSound
	{
		public AudioSource sound;
		public float volume;
		public float fader;
		public float baseVolume = 1f;
	}
	private NitroLoopSound nitroLoopSound;
	
	public void StartNitroSound( float fadeInTime = .5f )
	{
		// At most one nitro loop exists; a call while one is active, even fading out, is ignored.
		if( nitroLoopSound == null )
		{
			SoundEffect sndEffect = FindSound( SoundType.FireLoop );
			if( sndEffect != null )
			{
				nitroLoopSound = new NitroLoopSound();
				// The loop needs its own AudioSource so its looping clip and volume fade do not
				// touch the one-shot source.
				AudioSource audio = gameObject.AddComponent<AudioSource>();
				audio.clip = sndEffect.sndClip;
				// Starts silent; Update raises volume to 1 over fadeInTime. A fadeInTime of 0
				// gives an infinite fader, which jumps to full at the first frame.
				audio.volume = 0f;
				audio.priority = 128;
				audio.loop = true;
				audio.bypassEffects = false;
				// Respects the current mute state so a loop started while muted stays silent.
				audio.mute = muted;
				audio.Play();
				
				nitroLoopSound.sound = audio;
				nitroLoopSound.fader = 1f / fadeInTime;
				nitroLoopSound.baseVolume = sndEffect.volume;
				nitroLoopSound.volume = 0f;
			}
		}
	}
	
	public void StopNitroSound( float fadeOutTime = .5f )
	{
		if( nitroLoopSound != null )
		{
			// Only sets the fade rate; Update destroys the source once volume drops below zero.
			nitroLoopSound.fader = -1f / fadeOutTime;
		}
	}
	
	public static void PlaySoundFxStatic(SoundType type) {
		// Scene lookup on every call, so callers need no reference; does nothing if no
		// SoundsCollection exists.
		SoundsCollection soundsCollection = FindObjectOfType(typeof(SoundsCollection)) as SoundsCollection;
		if( soundsCollection != null ) {
			soundsCollection.PlaySoundFx(type);
		}
	}
	
}
