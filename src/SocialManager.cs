using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Leaderboards (one per world, "world" + number) and achievements on the platform's social
/// service, for the signed-in local user.
/// </summary>
public class SocialManager : MonoBehaviour
{
	private static SocialManager instance;
	private static GameObject container;

	public static SocialManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = (SocialManager)FindObjectOfType(typeof(SocialManager));
				if (!instance)
				{
					container = new GameObject();
					container.name = "SocialManager";
					instance = container.AddComponent(typeof(SocialManager)) as SocialManager;
				}
			}
			return instance;
		}
	}

	public ILocalUser User
	{
		get { return Social.localUser; }
	}

	/// <summary>
	/// Shows the achievements when signed in and returns true; otherwise asks to sign in and
	/// returns false.
	/// </summary>
	public bool ShowAchievements()
	{
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(delegate(bool success) { });
			return false;
		}
		Social.ShowAchievementsUI();
		return true;
	}

	/// <summary>
	/// Hands the user's score on the world's leaderboard to the callback, null when there is none.
	/// </summary>
	public void LoadScoresForUser(int theme, IUserProfile user, Action<IScore> callback)
	{
		Social.LoadScores(BoardId(theme), delegate(IScore[] scores)
		{
			IScore found = null;
			foreach (IScore score in scores)
			{
				if (score.userID == user.id)
					found = score;
			}
			callback(found);
		});
	}

	public void ReportScore(int theme, long score)
	{
		Social.ReportScore(score, BoardId(theme), delegate(bool success) { });
	}

	public void ReportAchievement(AchievementType type, Action<bool> callback)
	{
		Social.ReportProgress(type.ToString(), 100.0, callback);
	}

	private static string BoardId(int theme)
	{
		return "world" + theme;
	}
}
