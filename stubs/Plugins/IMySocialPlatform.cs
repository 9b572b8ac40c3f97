// Stand-in for the social sharing plugin's platform interface (posting a message).
public interface IMySocialPlatform
{
	void Post(string message);
}
