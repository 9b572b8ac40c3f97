// The host side of the engine stand-in (no counterpart in the engine's script API): the host
// registers scenes and prefabs, runs frames and reads what the scripts asked of the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameTime = 1f / 30f;
		public static bool QuitRequested;
		public static string DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "engine-standin-data");
		public static string ResourcesFolder = "Resources";
		public static List<string> OpenedUrls = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static bool buildingPrefab;
		static int buildingScene;
		static readonly List<Component> deferred = new List<Component>();
		internal static string pendingScene;
		internal static AsyncOperation pendingOp;
		static double now, fixedTime;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

		public static IEnumerable<GameObject> AllObjects() { return objects.FindAll(o => !o.destroyed); }

		public static void Reset()
		{
			foreach (GameObject go in objects) Forget(go);
			foreach (GameObject go in prefabCache.Values) Forget(go);
			objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); deferred.Clear();
			prefabCache.Clear(); scenes.Clear(); prefabs.Clear();
			buildingPrefab = false; buildingScene = 0;
			pendingScene = null; pendingOp = null;
			Application.loadedLevelName = "";
			Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0; Time.fixedDeltaTime = 0.02f; now = fixedTime = 0;
			QuitRequested = false;
			OpenedUrls.Clear();
			PlayerPrefs.Forget();
			Resources.Forget();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
		}

		static void Forget(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		// One frame: fixed steps, Update, coroutines, LateUpdate, OnGUI, then destroys and a pending scene load.
		public static void Frame()
		{
			Input.BeginFrame();
			Time.frameCount++;
			// Every frame advances time by this fixed step, unlike Unity, where deltaTime is the
			// real time the last frame took.
			Time.deltaTime = FrameTime;
			now += FrameTime;
			Time.time = (float)now;
			RunStarts();
			while (fixedTime + Time.fixedDeltaTime <= now + 1e-6)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics.Step();
			}
			Time.deltaTime = FrameTime;
			RunStarts();
			CallAll("Update");
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeSelf)
					foreach (Coroutine co in b.coroutines.ToArray()) co.Resume();
			CallAll("LateUpdate");
			GUI.BeginFrame();
			// OnGUI is called once per frame here, unlike Unity, which calls it for each GUI
			// event, usually at least a layout pass and a repaint pass.
			CallAll("OnGUI");
			GUI.EndFrame();
			EndOfFrame();
		}

		// Sends OnApplicationPause(paused) to the scripts, as the engine does when the app is paused or resumed.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && b.gameObject.activeSelf) Call(b, "OnApplicationPause", paused);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.enabledCalled && !b.started)
				{
					b.started = true;
					IEnumerator routine = Call(b, "Start") as IEnumerator;
					if (routine != null) b.StartCoroutine(routine);
				}
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.enabledCalled && b.started) Call(b, method);
		}

		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingScene != null) LoadScene();
		}

		static void LoadScene()
		{
			string name = pendingScene;
			AsyncOperation op = pendingOp;
			pendingScene = null; pendingOp = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			Application.loadedLevelName = name;
			Action build;
			if (scenes.TryGetValue(name, out build)) BuildScene(build);
			else Console.Error.WriteLine("engine: no scene registered under the name " + name);
			if (op != null) op.done = true;
		}

		// Builds a scene as the engine loads one: every object exists before the first Awake.
		static void BuildScene(Action build)
		{
			buildingScene++;
			try { build(); }
			finally { buildingScene--; }
			if (buildingScene > 0) return;
			Component[] list = deferred.ToArray();
			deferred.Clear();
			foreach (Component c in list) Activate(c);
		}

		internal static GameObject LoadPrefab(string path)
		{
			GameObject go;
			if (prefabCache.TryGetValue(path, out go)) return go;
			Func<GameObject> build;
			if (!prefabs.TryGetValue(path, out build)) return null;
			bool was = buildingPrefab;
			buildingPrefab = true;
			try { go = build(); }
			finally { buildingPrefab = was; }
			prefabCache[path] = go;
			return go;
		}

		// A component was added: Awake and OnEnable now if its object is active (after the build
		// when a scene is being built).
		internal static void Added(Component c)
		{
			if (c.gameObject.template) return;
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (buildingScene > 0) deferred.Add(c);
			else Activate(c);
		}

		// After Instantiate: registers the clones' scripts and wakes the active ones.
		internal static void ActivateTree(GameObject root)
		{
			if (root.template) return;
			var all = new List<Component>();
			Collect(root.transform, all);
			foreach (Component c in all) if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (buildingScene > 0) { deferred.AddRange(all); return; }
			foreach (Component c in all) Activate(c);
		}

		static void Collect(Transform t, List<Component> all)
		{
			all.AddRange(t.gameObject.components);
			foreach (Transform ch in t.children) Collect(ch, all);
		}

		internal static void ActivateObject(GameObject go)
		{
			if (go.template) return;
			foreach (Component c in go.components.ToArray()) Activate(c);
		}

		internal static void DeactivateObject(GameObject go)
		{
			if (go.template) return;
			foreach (Component c in go.components.ToArray())
			{
				Deactivate(c);
				if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			}
		}

		internal static void Activate(Component c)
		{
			if (c.destroyed || c.gameObject.template || !c.gameObject.activeSelf) return;
			if (buildingScene > 0 && deferred.Contains(c)) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
				if (c.destroyed || !c.gameObject.activeSelf) return;
			}
			if (!c.enabledCalled && (!(c is Behaviour) || ((Behaviour)c).isEnabled))
			{
				c.enabledCalled = true;
				Call(c, "OnEnable");
			}
		}

		internal static void Deactivate(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			Call(c, "OnDisable");
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.transform.AttachTo(null);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (comp != null && !(comp is Transform))
			{
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
			}
			else if (comp == null) o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			Deactivate(c);
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) { b.StopAllCoroutines(); behaviours.Remove(b); }
		}

		// Calls a script method found by name (public or private, inherited too), as the engine does.
		internal static object Call(Component c, string name, params object[] args)
		{
			if (!(c is MonoBehaviour)) return null;
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null || m.GetParameters().Length > args.Length) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { LogException(e.InnerException, c.GetType().Name + "." + name); }
			catch (ArgumentException e) { LogException(e, c.GetType().Name + "." + name); }
			return null;
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!methods.TryGetValue(type, out cache)) methods[type] = cache = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (cache.TryGetValue(name, out m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			return cache[name] = m;
		}

		// A script's exception is reported and the frame goes on, as in the engine.
		internal static void LogException(Exception e, string where)
		{
			Console.Error.WriteLine("engine: exception in " + where + ": " + e);
		}
	}
}
