// Stand-in for the social sharing plugin (Facebook, Twitter). Sharing is unavailable here: a post
// is not sent, only recorded in Posts as "PLATFORM: message".
using System.Collections.Generic;
using UnityEngine;

public class SocialControllerBehaviour : MonoBehaviour
{
	public enum SocialPlatform { FACEBOOK, TWITTER }

	public static List<string> Posts = new List<string>();

	class Platform : IMySocialPlatform
	{
		public SocialPlatform kind;

		public void Post(string message)
		{
			Posts.Add(kind + ": " + message);
		}
	}

	public string ComposeSocialMessage(string text)
	{
		return text;
	}

	public IMySocialPlatform GetPlatform(SocialPlatform platform)
	{
		Platform p = new Platform();
		p.kind = platform;
		return p;
	}
}
