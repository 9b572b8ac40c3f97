using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The balance values, kept apart from PlayerPrefs in their own file (localFilePath, one
/// "key=value" a line) so that the file can be uploaded to and downloaded from the config server.
/// Changes reach the file on Flush; Init reads the file again.
/// </summary>
public class AppConfigPreferences
{
	public const string CONFIG_FILE_NAME = "AppConfig.txt";

	private static Dictionary<string, string> values;

	public static string localFilePath
	{
		get { return Path.Combine(Application.persistentDataPath, CONFIG_FILE_NAME); }
	}

	public static void Init()
	{
		values = new Dictionary<string, string>();
		if (!File.Exists(localFilePath))
			return;
		foreach (string line in File.ReadAllLines(localFilePath))
		{
			int at = line.IndexOf('=');
			if (at > 0)
				values[line.Substring(0, at)] = line.Substring(at + 1);
		}
	}

	public static void Flush()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> pair in Values)
			lines.Add(pair.Key + "=" + pair.Value);
		File.WriteAllLines(localFilePath, lines.ToArray());
	}

	/// <summary>
	/// Forgets every value until the next Init; the file changes only on Flush.
	/// </summary>
	public static void DeleteAll()
	{
		values = new Dictionary<string, string>();
	}

	public static bool HasKey(string key)
	{
		return Values.ContainsKey(key);
	}

	public static float GetFloat(string key)
	{
		return HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : 0f;
	}

	public static int GetInt(string key)
	{
		return HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : 0;
	}

	public static void SetFloat(string key, float value)
	{
		Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
	}

	public static void SetInt(string key, int value)
	{
		Values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public static void SetString(string key, string value)
	{
		Values[key] = value;
	}

	private static Dictionary<string, string> Values
	{
		get
		{
			if (values == null)
				Init();
			return values;
		}
	}
}
