// Stand-in for the engine's coroutine machinery: YieldInstruction, WaitForSeconds, Coroutine and
// AsyncOperation (what a coroutine may yield and how the frame loop resumes it).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		// true while a coroutine that yielded this must keep waiting (WWW overrides it)
		internal virtual bool KeepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		internal override bool KeepWaiting { get { return !done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitFor;
		float resumeAt;
		int lastFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			if (routine == null) done = true; else stack.Push(routine);
		}

		internal override bool KeepWaiting { get { return !done; } }

		// called by the frame loop after Update: resumes the routine when what it waits for is over
		internal void Resume()
		{
			if (done || lastFrame == Time.frameCount) return;
			if (waitFor is WaitForSeconds) { if (Time.time + 1e-4f < resumeAt) return; }
			else if (waitFor is YieldInstruction && ((YieldInstruction)waitFor).KeepWaiting) return;
			Step();
		}

		// runs the routine up to its next yield; a yielded IEnumerator runs as a nested routine
		internal void Step()
		{
			lastFrame = Time.frameCount;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.LogException(e, owner.GetType().Name + " coroutine"); more = false; stack.Clear(); }
				if (!more)
				{
					if (stack.Count > 0) stack.Pop();
					if (stack.Count == 0) { done = true; owner.coroutines.Remove(this); }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				waitFor = y;
				if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}
	}
}
