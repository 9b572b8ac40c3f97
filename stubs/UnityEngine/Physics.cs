// Stand-in for the engine's Physics: trigger detection between collider boxes at each fixed step; no other physics.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		static HashSet<KeyValuePair<Collider, Collider>> overlapping = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset() { overlapping.Clear(); }

		// When two enabled colliders begin to overlap and one of them has a Rigidbody (on its object or a parent),
		// both objects get OnTriggerEnter(other); when they stop, OnTriggerExit(other).
		internal static void Step()
		{
			var colliders = new List<Collider>();
			var bodies = new List<Rigidbody>();
			foreach (GameObject go in Engine.AllObjects())
				if (go.active)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled) { colliders.Add(c); bodies.Add(c.attachedRigidbody); }
			var boxes = new Bounds[colliders.Count];
			for (int i = 0; i < boxes.Length; i++) boxes[i] = colliders[i].bounds;

			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			var entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				if (bodies[i] == null) continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					if (j == i || bodies[j] == bodies[i] || (bodies[j] != null && j < i)) continue;
					if (colliders[i].gameObject == colliders[j].gameObject || !Overlap(boxes[i], boxes[j])) continue;
					var pair = new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]);
					var back = new KeyValuePair<Collider, Collider>(colliders[j], colliders[i]);
					if (overlapping.Contains(back)) pair = back;
					now.Add(pair);
					if (!overlapping.Contains(pair)) entered.Add(pair);
				}
			}
			var alive = new HashSet<Collider>(colliders);
			var exited = new List<KeyValuePair<Collider, Collider>>();
			foreach (var pair in overlapping)
				if (!now.Contains(pair) && alive.Contains(pair.Key) && alive.Contains(pair.Value)) exited.Add(pair);
			overlapping = now;
			foreach (var pair in entered) { Send(pair.Key, pair.Value, "OnTriggerEnter"); Send(pair.Value, pair.Key, "OnTriggerEnter"); }
			foreach (var pair in exited) { Send(pair.Key, pair.Value, "OnTriggerExit"); Send(pair.Value, pair.Key, "OnTriggerExit"); }
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}

		// To the collider's object, and to its Rigidbody's object when that is another one.
		static void Send(Collider to, Collider other, string message)
		{
			if (to == null || !to.gameObject.active) return;
			to.gameObject.CallMessage(message, other);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject && body.gameObject.active)
				body.gameObject.CallMessage(message, other);
		}
	}
}
