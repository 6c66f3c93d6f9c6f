// Plain stand-in of the game engine's scripting API (not the engine): sound sources that play nothing and log each sound started.
namespace UnityEngine
{
	/// <summary>A sound; the host sets its name and its length in seconds.</summary>
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public int priority = 128;
		public bool bypassEffects;

		[System.NonSerialized]
		private bool playing;
		[System.NonSerialized]
		private float startTime;

		/// <summary>True from Play until the clip's length has passed in game time; a looping source until Stop.</summary>
		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
			LogSound(clip);
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			LogSound(clip);
		}

		private void LogSound(AudioClip sound)
		{
			if (sound == null)
			{
				return;
			}
			Engine.Write("[sound] " + sound.name + " on " + gameObject.name + (mute ? " (muted)" : ""));
		}
	}
}
