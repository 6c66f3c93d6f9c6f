// Plain stand-in of the game engine's scripting API (not the engine): animation clips played in game time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	/// <summary>Calls functionName on the animated object when a playing state passes time.</summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	/// <summary>A clip without curves; the host sets its name, length in seconds, wrap mode and events.</summary>
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		private List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
			events.Sort((a, b) => a.time.CompareTo(b.time));
		}

		/// <summary>Adds the names of the events from from (included) to to (included when toIncluded).</summary>
		internal void EventsBetween(float from, float to, bool toIncluded, List<string> names)
		{
			foreach (AnimationEvent e in events)
			{
				if (e.time >= from && (e.time < to || toIncluded && e.time <= to))
				{
					names.Add(e.functionName);
				}
			}
		}
	}

	public class AnimationState
	{
		internal readonly Animation owner;
		public readonly string name;
		public readonly AnimationClip clip;
		public float time;
		/// <summary>True while the state plays.</summary>
		public bool enabled;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
		}

		public float normalizedTime
		{
			get { return clip.length > 0f ? time / clip.length : 0f; }
			set { time = value * clip.length; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip;
		private List<AnimationState> states = new List<AnimationState>();

		/// <summary>A copy made by Instantiate may share its original's list; it then gets states of its own.</summary>
		private List<AnimationState> States
		{
			get
			{
				if (states.Count > 0 && states[0].owner != this)
				{
					List<AnimationState> own = new List<AnimationState>();
					foreach (AnimationState s in states)
					{
						own.Add(new AnimationState(this, s.clip, s.name));
					}
					states = own;
				}
				return states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States)
				{
					if (s.name == name)
					{
						return s;
					}
				}
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			States.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(this, clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public bool isPlaying
		{
			get { return States.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			if (this[clip.name] == null)
			{
				AddClip(clip, clip.name);
			}
			return Play(clip.name);
		}

		/// <summary>Stops the other states; a state already playing goes on without rewinding.</summary>
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			if (target == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in states)
			{
				if (s != target)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			target.enabled = true;
			return true;
		}

		/// <summary>Headless there is nothing to blend: same as Play.</summary>
		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			Play(animation);
		}

		/// <summary>Stops and rewinds every state.</summary>
		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		/// <summary>Would pose the object at the states' times; headless there is nothing to pose.</summary>
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return States.GetEnumerator();
		}

		/// <summary>Called by Engine once a frame after Update, with the game time step.</summary>
		internal static void StepAll(float dt)
		{
			foreach (Animation a in Engine.LiveComponents<Animation>())
			{
				if (a.enabled)
				{
					a.Step(dt);
				}
			}
		}

		/// <summary>
		/// Once (and Default) stops and rewinds at the clip's end, Loop wraps, ClampForever holds the end.
		/// The events passed are sent after the states are updated, so their receivers may play other clips.
		/// </summary>
		private void Step(float dt)
		{
			List<string> names = new List<string>();
			foreach (AnimationState s in States)
			{
				if (!s.enabled)
				{
					continue;
				}
				AnimationClip c = s.clip;
				float from = s.time;
				s.time += dt;
				if (s.time < c.length)
				{
					c.EventsBetween(from, s.time, false, names);
					continue;
				}
				if (from < c.length || from == 0f)
				{
					c.EventsBetween(from, c.length, true, names);
				}
				if (c.wrapMode == WrapMode.Loop)
				{
					s.time = c.length > 0f ? s.time % c.length : 0f;
					c.EventsBetween(0f, s.time, false, names);
				}
				else if (c.wrapMode != WrapMode.ClampForever)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			foreach (string functionName in names)
			{
				gameObject.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
