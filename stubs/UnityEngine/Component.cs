// Stand-in for the engine's Component: the part of a GameObject, with its shortcuts.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;
		// engine bookkeeping of the lifecycle (not copied by Instantiate)
		internal bool awoken, started, enabledCalled;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Animation animation { get { return owner.animation; } }
	}
}
