// Stand-in for the engine's Input (with Touch, TouchPhase, KeyCode): the host feeds touches and keys for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly Queue<KeyValuePair<TouchPhase, Vector2>> pendingTouches = new Queue<KeyValuePair<TouchPhase, Vector2>>();
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();
		static Touch current;
		static bool touching;

		// Host: finger 0 does this in the next frame (queued: one touch event a frame).
		public static void SimulateTouch(TouchPhase phase, Vector2 screenPos) { pendingTouches.Enqueue(new KeyValuePair<TouchPhase, Vector2>(phase, screenPos)); }

		// Host: the key goes down in the next frame and up in the one after.
		public static void SimulateKey(KeyCode key) { pendingKeys.Add(key); }

		internal static void Reset()
		{
			pendingTouches.Clear(); pendingKeys.Clear(); keysDown.Clear(); keysHeld.Clear();
			touching = false; current = new Touch();
		}

		internal static void BeginFrame()
		{
			keysHeld.Clear();
			keysDown.Clear();
			keysDown.UnionWith(pendingKeys);
			keysHeld.UnionWith(pendingKeys);
			pendingKeys.Clear();

			if (touching && (current.phase == TouchPhase.Ended || current.phase == TouchPhase.Canceled)) touching = false;
			if (pendingTouches.Count > 0)
			{
				var e = pendingTouches.Dequeue();
				bool began = e.Key == TouchPhase.Began || !touching;
				current = new Touch { fingerId = 0, position = e.Value, phase = began && e.Key != TouchPhase.Ended ? TouchPhase.Began : e.Key };
				touching = true;
			}
			else if (touching)
			{
				current.phase = TouchPhase.Stationary;
			}
		}

		public static int touchCount { get { return touching ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (!touching || index != 0) throw new System.ArgumentException("Index out of bounds.");
			return current;
		}

		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}
}
