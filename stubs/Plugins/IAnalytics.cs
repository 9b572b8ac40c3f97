// Stand-in for the analytics plugin's interface (page views and events).
public interface IAnalytics
{
	void trackPageView(string page);
	void trackEvent(string category, string action, string label, int value);
}
