// Plain stand-in of the game engine's scripting API (not the engine): scripts and their coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool enabledState;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs the routine at once up to its first yield; the frame loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.routine = routine;
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines) c.done = true;
			coroutines.Clear();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal bool done;
		object waitFor;
		float resumeAt;
		int yieldFrame;

		internal void Advance()
		{
			try
			{
				if (!routine.MoveNext())
				{
					done = true;
					return;
				}
			}
			catch (System.Exception e)
			{
				done = true;
				Engine.LogException(e);
				return;
			}
			waitFor = routine.Current;
			yieldFrame = Time.frameCount;
			WaitForSeconds w = waitFor as WaitForSeconds;
			if (w != null) resumeAt = Time.time + w.seconds;
		}

		/// <summary>Whether the routine may go on now.</summary>
		internal bool Ready()
		{
			if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
			if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
			if (Time.frameCount <= yieldFrame) return false;
			return !(waitFor is WaitForSeconds) || Time.time >= resumeAt;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }
	}
}
