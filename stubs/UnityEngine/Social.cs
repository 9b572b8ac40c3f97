// Stand-in for the engine's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): no social platform here;
// the user is never signed in and every request calls back failed. Reports are recorded in Reported.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }

		public static System.Collections.Generic.List<string> Reported = new System.Collections.Generic.List<string>();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Reported.Add(achievementID); if (callback != null) callback(false); }

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }

		public static void ShowAchievementsUI() { }

		class LocalUser : ILocalUser
		{
			public string id { get { return ""; } }
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		long value { get; }
		string userID { get; }
	}
}
