/*
 * Gathers game-wide values in one static class: z depths for layered scene objects, numbered order
 * slots, achievement limits, and string keys whose names tie them to saved progress, shop visits,
 * helpers, lottery times and settings. It also holds one runtime toggle and a network check.
 * Nothing here is per instance, so every member is read through the class name.
 */
using UnityEngine;

public class Config
{
	/// <summary>
	/// This is the only field here that is not const, so any code can change it at runtime and
	/// every reader sees the shared value.
	/// </summary>
	public static bool drawGUIButtons = true;

	// numbers
	public const int LIFES = 2;

	/// <summary>
	/// Light, portal and fan share z = 0, while tile decor, decoration and light decor step by 0.1
	/// from -0.2 down to -0.4.
	/// </summary>
	public const float DEPTH_TILEDECOR = -0.2f;
	public const float DEPTH_DECORATION = -0.3f;
	public const float DEPTH_LIGHT = 0f;
	public const float DEPTH_PORTAL = 0.0f;
	public const float DEPTH_FAN = 0f;
	public const float DEPTH_LIGHTDECOR = -0.4f;

	public const float INITIAL_GLOW_TIME = 1.5f;
	public const float INITIAL_GLOW_SPEED = 1.0f;

	/// <summary>
	/// These are nine distinct slots numbered 0 to 8 with no gaps, so they fit indexes into a
	/// nine-entry array.
	/// </summary>
	public const int ORDER_FAN_OUT_DISTANCE = 0;
	public const int ORDER_FAN_OUT_FORCE = 1;
	public const int ORDER_FAN_IN_DISTANCE = 2;
	public const int ORDER_FAN_IN_FORCE = 3;
	public const int ORDER_AVATAR_VELOCITY = 4;
	public const int ORDER_LIGHT = 5;
	public const int ORDER_LIGHT_FORCE = 6;
	public const int ORDER_MAGNES = 7;
	public const int ORDER_GATE = 8;

	public const int ACHV_LIGHTS_LIMIT = 100;
	public const int ACHV_PORTALS_LIMIT = 75;
	public const int ACHV_HEARTS_LIMIT = 200;

	/// <summary>
	/// These are short numeric-text keys, unlike the descriptive keys below. Every key in this
	/// class must keep distinct text, since two constants with equal text would name the same
	/// entry.
	/// </summary>
	public const string INDEX_LIGHTS = "1";
	public const string INDEX_LEVELS_COMPLETED = "2";
	public const string INDEX_PORTALS = "3";
	public const string INDEX_HEARTS = "4";
	public const string INDEX_STARS = "5";

	public const string INDEX_AVATAR_TYPE = "AvatarTypePlayerPrefs";
	public const string INDEX_MAGNES_HELPER = "MagnesHelperPlayerPrefsXYZ";
	public const string INDEX_LIGHT_HELPER = "LightHelperPlayerPrefs";
	public const string INDEX_LIFE_HELPER = "LifeHelperPlayerPrefs";
	public const string INDEX_WAS_MAGNES_USED = "WasMagnesUsedPlayerPrefs";
	public const string INDEX_WAS_LIFE_USED = "WasLifeUsedPlayerPrefs";
	public const string INDEX_WAS_LIGHT_USED = "WasLightUsedPlayerPrefs";
	public const string INDEX_AVATARS = "AvatarPlayerPrefs";
	public const string INDEX_WORLDS = "WorldsPlayerPrefs";
	public const string INDEX_LEVELS = "LevelsPlayerPrefs";

	public const string INDEX_FIRST_VISIT_AVATARS_SHOP = "FirstVisitAvatarsShopPlayerPrefs";
	public const string INDEX_FIRST_VISIT_HELPERS_SHOP = "FirstVisitHelpersShopPlayerPrefs";
	public const string INDEX_FIRST_VISIT_WORLDS_SHOP = "FirstVisitWorldsShopPlayerPrefs";
	public const string INDEX_FIRST_VISIT_STARS_SHOP = "FirstVisitStarsShopPlayerPrefs";
	public const string INDEX_FIRST_BUY_HELPER = "FirstBuyHelperPlayerPrefs";

	/// <summary>
	/// The last lottery time is spread over six keys, one per component from year to second, so a
	/// reader has to combine all six to rebuild it.
	/// </summary>
	public const string INDEX_FIRST_LOTTERY = "FirstLotteryPlayerPrefs";
	public const string INDEX_LAST_LOTTERY_YEAR = "LastLotteryYearPlayerPrefs";
	public const string INDEX_LAST_LOTTERY_MONTH = "LastLotteryMonthPlayerPrefs";
	public const string INDEX_LAST_LOTTERY_DAY = "LastLotteryDayPlayerPrefs";
	public const string INDEX_LAST_LOTTERY_HOUR = "LastLotteryHourPlayerPrefs";
	public const string INDEX_LAST_LOTTERY_MINUTE = "LastLotteryMinutePlayerPrefs";
	public const string INDEX_LAST_LOTTERY_SECOND = "LastLotterySecondPlayerPrefs";

	public const string INDEX_LAST_WORLD = "LastWorldPlayerPrefs";
	public const string INDEX_LAST_LEVEL = "LastLevelPlayerPrefs";

	public const string INDEX_SHOW_RATE = "ShouldShowRatePlayerPrefs";
	public const string INDEX_SOUND_ENABLED = "SoundEnabledPlayerPrefs";

	public const string INDEX_LANGUAGE = "LanguagePlayerPrefs";

	public const string INDEX_FIRST_LIFE_LOST = "FirstLifeLost";
	public const string INDEX_CURR_DATE = "CurrentDate";
	public const string INDEX_LIFE_TIMER = "LifeTimer";

	public const string INDEX_TAPJOY_TRANSACTION = "TapjoyTransaction";

	/// <summary>
	/// Only NotReachable counts as offline, so both carrier data and a local area network return
	/// true. The result tells which kind of link exists, not that a given server answers.
	/// </summary>
	public static bool IsNetworkAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public const string basePingURL = "http://ping.example/login.php/gdc?";
	public const string sid = "YOUR_SID";
}
