// Stand-in for the local notification plugin's interface.
public interface ILocalPush
{
	void AddNotification(string id, string type, string text, int seconds, string action);
	void CancelNotification(string id);
}
