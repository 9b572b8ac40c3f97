// Stand-in for the cross-promotion ads plugin. No ads are available here: the widget call opens
// nothing and is recorded in Calls.
using System.Collections.Generic;
using UnityEngine;

public class PlayHavenManager : MonoBehaviour
{
	public static List<string> Calls = new List<string>();
	private static PlayHavenManager _instance;

	public static PlayHavenManager instance
	{
		get
		{
			if (!_instance)
			{
				_instance = (PlayHavenManager)FindObjectOfType(typeof(PlayHavenManager));
				if (!_instance)
					_instance = new GameObject("PlayHavenManager").AddComponent<PlayHavenManager>();
			}
			return _instance;
		}
	}

	public void ShowCrossPromotionWidget()
	{
		Calls.Add("ShowCrossPromotionWidget");
	}
}
