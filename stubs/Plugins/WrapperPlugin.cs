// Stand-in for the platform wrapper plugin (wrapper overlay, player nickname, leaderboards). The
// service is unavailable here: nothing opens, no nickname; each call is recorded in Calls.
using System.Collections.Generic;
using UnityEngine;

public class WrapperPlugin : MonoBehaviour
{
	public static bool wrapperShown;
	public static List<string> Calls = new List<string>();

	public static string getWrapperNickname()
	{
		return string.Empty;
	}

	public void RealAwake()
	{
		Calls.Add("RealAwake");
	}

	public void startWrapper()
	{
		Calls.Add("startWrapper");
	}

	public void showLeaderboards()
	{
		Calls.Add("showLeaderboards");
	}
}
