// Stand-in for the engine's Resources.Load: text assets from the Resources folder on disk, prefabs the
// host registered, and blank placeholders for art and sound that have no file here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			GameObject prefab = Engine.LoadPrefab(path);
			if (prefab != null && type.IsAssignableFrom(typeof(GameObject))) return prefab;
			if (type == typeof(Object)) type = GuessType(path) ?? typeof(TextAsset);
			if (type == typeof(TextAsset)) return LoadText(path);
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (!typeof(Texture).IsAssignableFrom(type) && type != typeof(Material) && type != typeof(AudioClip)) return null;
			Object o;
			string key = type.Name + ":" + path;
			if (!placeholders.TryGetValue(key, out o))
			{
				placeholders[key] = o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileName(path);
			}
			return o;
		}

		// textures, materials and sounds are known by their folder when the caller names no type
		static Type GuessType(string path)
		{
			string top = path.Split('/')[0].ToLowerInvariant();
			if (path.ToLowerInvariant().EndsWith("_material")) return typeof(Material);
			if (top.Contains("texture")) return typeof(Texture2D);
			if (top.Contains("material")) return typeof(Material);
			if (top.Contains("sound") || top.Contains("audio") || top.Contains("music")) return typeof(AudioClip);
			return null;
		}

		static TextAsset LoadText(string path)
		{
			string full = Path.Combine(Engine.ResourcesFolder, path);
			string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string found = File.Exists(full) ? full : null;
			if (found == null)
				foreach (string f in Directory.GetFiles(dir, file + ".*"))
					if (Path.GetFileNameWithoutExtension(f) == file) { found = f; break; }
			return found == null ? null : new TextAsset(file, File.ReadAllBytes(found));
		}

		internal static void Forget() { placeholders.Clear(); }
	}
}
