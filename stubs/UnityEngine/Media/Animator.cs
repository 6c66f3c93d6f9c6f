// Plain stand-in of the game engine's scripting API (not the engine): a state machine stepped in game time
// through a controller that the host hands in as data.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The animator's states and transitions, filled by the host.</summary>
	public class RuntimeAnimatorController : Object
	{
		/// <summary>Full name of the state the animator starts in, e.g. "Base Layer.IDLE".</summary>
		public string defaultState;
		public List<AnimatorControllerState> states = new List<AnimatorControllerState>();
		/// <summary>Checked in list order; those from any state before those from the current one.</summary>
		public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
	}

	public class AnimatorControllerState
	{
		/// <summary>Full name, e.g. "Base Layer.IDLE".</summary>
		public string name;
		/// <summary>Length of the state's clip in seconds.</summary>
		public float length = 1f;
	}

	public class AnimatorTransition
	{
		/// <summary>Full name of the source state; null for any state (never to the state itself).</summary>
		public string from;
		public string to;
		/// <summary>All must hold; the triggers among them are consumed when the transition starts.</summary>
		public List<AnimatorCondition> conditions = new List<AnimatorCondition>();
		/// <summary>When set, the transition also waits until the source state's normalized time reaches exitTime.</summary>
		public bool hasExitTime;
		public float exitTime = 1f;
		/// <summary>Seconds during which the target is the next state before it becomes the current one.</summary>
		public float duration = 0.1f;
	}

	public enum AnimatorConditionMode
	{
		/// <summary>The trigger is set.</summary>
		If,
		Greater,
		Less
	}

	public class AnimatorCondition
	{
		public AnimatorConditionMode mode;
		public string parameter;
		public float threshold;
	}

	public struct AnimatorStateInfo
	{
		/// <summary>Animator.StringToHash of the state's full name; 0 for no state.</summary>
		public int nameHash;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		private RuntimeAnimatorController controller;

		[System.NonSerialized]
		private Dictionary<string, float> floats;
		[System.NonSerialized]
		private HashSet<string> triggers;
		[System.NonSerialized]
		private AnimatorControllerState current;
		[System.NonSerialized]
		private float currentTime;
		[System.NonSerialized]
		private AnimatorControllerState next;
		[System.NonSerialized]
		private float nextTime;
		[System.NonSerialized]
		private float transitionDuration;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				controller = value;
				current = null;
				next = null;
				Touch();
			}
		}

		/// <summary>CRC-32 of the name: the same number for the same name on every run.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (char c in name)
			{
				crc ^= (byte)c;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return (int)~crc;
		}

		public void SetFloat(string name, float value)
		{
			Touch();
			floats[name] = value;
		}

		public void SetTrigger(string name)
		{
			Touch();
			triggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			Touch();
			triggers.Remove(name);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Touch();
			return Info(current);
		}

		/// <summary>The target while a transition runs; otherwise nameHash is 0.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			Touch();
			return Info(next);
		}

		private static AnimatorStateInfo Info(AnimatorControllerState state)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			if (state != null)
			{
				info.nameHash = StringToHash(state.name);
			}
			return info;
		}

		/// <summary>Sets up this animator's own parameters and enters the default state on first use.</summary>
		private void Touch()
		{
			if (floats == null)
			{
				floats = new Dictionary<string, float>();
				triggers = new HashSet<string>();
			}
			if (current == null && controller != null)
			{
				current = FindState(controller.defaultState);
				currentTime = 0f;
			}
		}

		private AnimatorControllerState FindState(string name)
		{
			return controller.states.Find(s => s.name == name);
		}

		/// <summary>Called by Engine once a frame after Update, with the game time step.</summary>
		internal static void StepAll(float dt)
		{
			foreach (Animator a in Engine.LiveComponents<Animator>())
			{
				if (a.enabled)
				{
					a.Step(dt * a.speed);
				}
			}
		}

		private void Step(float dt)
		{
			Touch();
			if (current == null)
			{
				return;
			}
			currentTime += dt;
			if (next != null)
			{
				nextTime += dt;
				if (nextTime >= transitionDuration)
				{
					current = next;
					currentTime = nextTime;
					next = null;
				}
				return;
			}
			foreach (AnimatorTransition t in controller.transitions)
			{
				if (t.from == null && t.to != current.name && TryStart(t))
				{
					return;
				}
			}
			foreach (AnimatorTransition t in controller.transitions)
			{
				if (t.from == current.name && TryStart(t))
				{
					return;
				}
			}
		}

		private bool TryStart(AnimatorTransition t)
		{
			if (t.hasExitTime && (current.length > 0f ? currentTime / current.length : 1f) < t.exitTime)
			{
				return false;
			}
			foreach (AnimatorCondition c in t.conditions)
			{
				float value;
				floats.TryGetValue(c.parameter, out value);
				bool holds = c.mode == AnimatorConditionMode.If ? triggers.Contains(c.parameter)
					: c.mode == AnimatorConditionMode.Greater ? value > c.threshold : value < c.threshold;
				if (!holds)
				{
					return false;
				}
			}
			AnimatorControllerState target = FindState(t.to);
			if (target == null)
			{
				return false;
			}
			foreach (AnimatorCondition c in t.conditions)
			{
				if (c.mode == AnimatorConditionMode.If)
				{
					triggers.Remove(c.parameter);
				}
			}
			next = target;
			nextTime = 0f;
			transitionDuration = t.duration;
			if (t.duration <= 0f)
			{
				current = next;
				currentTime = 0f;
				next = null;
			}
			return true;
		}
	}
}
