using UnityEngine;

/// <summary>
/// Grants each achievement once: the stars of AchievementReward go to the counter, the pop-up is
/// queued and the achievement is reported to the platform. Saved per type in PlayerPrefs: 1 once
/// granted, 2 once the platform has taken the report.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	private const int GRANTED = 1;
	private const int REPORTED = 2;

	private static AchievementManager instance;
	private static GameObject container;

	public static AchievementManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = (AchievementManager)FindObjectOfType(typeof(AchievementManager));
				if (!instance)
				{
					container = new GameObject();
					container.name = "AchievementManager";
					instance = container.AddComponent(typeof(AchievementManager)) as AchievementManager;
				}
			}
			return instance;
		}
	}

	public void OnAchievement(AchievementType type)
	{
		if (PlayerPrefs.GetInt(Key(type), 0) != 0)
			return;
		PlayerPrefs.SetInt(Key(type), GRANTED);

		int stars = AchievementReward.StarsReward[type];
		StatisticsController stats = FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
		stats.IncrementStars(stars);
		stats.NotifySave();

		AchievementStars popup = FindObjectOfType(typeof(AchievementStars)) as AchievementStars;
		if (popup != null)
			popup.showAchivement(stars, type);

		Report(type);
	}

	/// <summary>
	/// Reports again the granted achievements the platform has not taken yet (e.g. while signed out).
	/// </summary>
	public void PostNotAddedAchivments()
	{
		foreach (AchievementType type in System.Enum.GetValues(typeof(AchievementType)))
		{
			if (PlayerPrefs.GetInt(Key(type), 0) == GRANTED)
				Report(type);
		}
	}

	private void Report(AchievementType type)
	{
		SocialManager.Instance.ReportAchievement(type, delegate(bool success)
		{
			if (success)
			{
				PlayerPrefs.SetInt(Key(type), REPORTED);
				PlayerPrefs.Save();
			}
		});
	}

	private static string Key(AchievementType type)
	{
		return "Achievement" + type;
	}
}
