// Stand-in for the engine's Animation, AnimationState, AnimationClip, AnimationEvent and WrapMode: clips play for their length
// and send their events; nothing moves. (A MonoBehaviour here so that the frame loop updates it.)
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class AnimationState
	{
		public AnimationClip clip;

		public float length { get { return clip.length; } }
	}

	public class Animation : MonoBehaviour
	{
		public WrapMode wrapMode;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState current;
		float start, lastUpdate;

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }

		// A clip that was never added is a blank one-second clip.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) { AddClip(new AnimationClip { name = name }, name); s = states[name]; }
				return s;
			}
		}

		public bool isPlaying { get { return current != null && (wrapMode == WrapMode.Loop || Time.time - start < current.length); } }

		public bool Play(string animation)
		{
			current = this[animation];
			start = lastUpdate = Time.time;
			return true;
		}

		void Update()
		{
			if (current == null) return;
			float from = lastUpdate - start, to = Time.time - start;
			lastUpdate = Time.time;
			if (wrapMode == WrapMode.Loop && current.length > 0f) { float cycle = Mathf.Floor(to / current.length) * current.length; from -= cycle; to -= cycle; }
			foreach (AnimationEvent e in current.clip.events.ToArray())
				if (e.time > from && e.time <= to || from == 0f && e.time == 0f && to > 0f)
					gameObject.CallMessage(e.functionName, e);
		}
	}
}
