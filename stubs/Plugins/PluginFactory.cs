// Stand-in for the plugin factory that hands out the analytics and local-notification plugins.
// Nothing is sent: page views and events are dropped, and notifications that would be shown are
// kept in Scheduled (id -> seconds until shown) until cancelled; Reminders records each one
// scheduled ("text in N s") and each cancelling, for the host's show.
using System.Collections.Generic;
using UnityEngine;

public class PluginFactory : MonoBehaviour
{
	public static Dictionary<string, int> Scheduled = new Dictionary<string, int>();
	public static List<string> Reminders = new List<string>();

	class Analytics : IAnalytics
	{
		public void trackPageView(string page)
		{
		}

		public void trackEvent(string category, string action, string label, int value)
		{
		}
	}

	class LocalPush : ILocalPush
	{
		public void AddNotification(string id, string type, string text, int seconds, string action)
		{
			Scheduled[id] = seconds;
			Reminders.Add(text + " in " + seconds + " s");
		}

		public void CancelNotification(string id)
		{
			Scheduled.Remove(id);
			Reminders.Add("cancelled");
		}
	}

	static Analytics analytics = new Analytics();
	static LocalPush localPush = new LocalPush();

	public static IAnalytics GetAnalytics()
	{
		return analytics;
	}

	public static ILocalPush GetLocalPush()
	{
		return localPush;
	}
}
