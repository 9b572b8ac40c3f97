// Stand-in for the offer-wall plugin. The offer wall is unavailable here: startTapjoy opens
// nothing and is recorded in Calls.
using System.Collections.Generic;
using UnityEngine;

public class TapjoyController : MonoBehaviour
{
	public static bool ReadyToShowDialog;
	public static List<string> Calls = new List<string>();

	public void startTapjoy()
	{
		Calls.Add("startTapjoy");
	}
}
