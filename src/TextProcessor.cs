using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns a raw language text into the shown one by replacing each key of Changes with its value.
/// The first text processed loads the changes; a subclass adds its own in LoadChanges.
/// </summary>
public class TextProcessor : MonoBehaviour
{
	public Dictionary<string, string> Changes;

	public virtual string ProcessText(int id, string text)
	{
		if (Changes == null)
		{
			Changes = new Dictionary<string, string>();
			LoadChanges();
		}
		foreach (KeyValuePair<string, string> change in Changes)
		{
			text = text.Replace(change.Key, change.Value);
		}
		return text;
	}

	public virtual void LoadChanges()
	{
		LoadStandardChanges();
	}

	/// <summary>A text file holds each text on one line, so a line break is written as \n.</summary>
	public void LoadStandardChanges()
	{
		Changes.Add("\\n", "\n");
	}
}
