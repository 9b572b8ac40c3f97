/// <summary>
/// The achievements. The value picks the texts: name 159 + 2 * value, description right after it.
/// </summary>
public enum AchievementType
{
	ACHV_LOST_AND_FOUND,
	ACHV_LIGHTS_OUT,
	ACHV_FLIGHT_CONTROL,
	ACHV_88_MILES_PER_SEC,
	ACHV_LOVE_IS_IN_THE_AIR,
	ACHV_SOCIAL_FLY,
	ACHV_THE_COOLER,
	ACHV_PROJECT_RUNWAY,
	ACHV_TWINKLE,
	ACHV_STAR_CROSSED
}
