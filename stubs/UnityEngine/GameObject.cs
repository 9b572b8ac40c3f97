// Stand-in for the engine's GameObject: name, per-object active flag (SetActiveRecursively for a
// subtree, as in the engine versions these scripts were written for), Find by name or path,
// components and the old component shortcuts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keepOnLoad;
		/// <summary>
		/// Any string can be set as the tag in this stub, unlike Unity, which raises an error when
		/// the tag is not defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		internal readonly bool template;
		readonly Transform trans;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			template = Engine.buildingPrefab;
			trans = new Transform();
			trans.gameObject = this;
			components.Add(trans);
			if (!template) Engine.objects.Add(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }

		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				if (value) Engine.ActivateObject(this); else Engine.DeactivateObject(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform ch in trans.children.ToArray()) ch.gameObject.SetActiveRecursively(state);
		}

		// Finds an active scene object by name, or by path "A/B" (a leading "/" means from a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeSelf || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.trans;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.name != parts[i]) break;
				}
				if (i < 0 && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return trans;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.type) == null) AddComponent(rc.type);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type found = null;
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType("UnityEngine." + className) ?? a.GetType(className);
				if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
			}
			if (found == null) { Debug.LogError("AddComponent: no component class named " + className); return null; }
			return AddComponent(found);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component { return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray(); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeSelf) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform ch in trans.children)
			{
				c = ch.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!activeSelf && !includeInactive) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform ch in trans.children) ch.gameObject.CollectInChildren(list, includeInactive);
		}

		// Calls the named method on every script of this object (the engine's message sending; used by
		// the engine's own parts, e.g. trigger messages from physics).
		internal void CallMessage(string methodName, params object[] args)
		{
			foreach (Component c in components.ToArray())
				if (!c.destroyed) Engine.Call(c, methodName, args);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}
}
