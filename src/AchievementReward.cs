/*
 * Holds a static table mapping each listed achievement type to the stars it awards, filled once by
 * the static constructor before the class is first used.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementReward {

	public static Dictionary<AchievementType, int> StarsReward;
	
	static AchievementReward () {
		
		StarsReward = new Dictionary<AchievementType, int>();
		// Add throws on a duplicate key, so each type can appear only once here.
		StarsReward.Add(AchievementType.ACHV_LOST_AND_FOUND,   1);
		StarsReward.Add(AchievementType.ACHV_LIGHTS_OUT, 	   1);
		StarsReward.Add(AchievementType.ACHV_FLIGHT_CONTROL,   3);
		StarsReward.Add(AchievementType.ACHV_88_MILES_PER_SEC, 3);
		StarsReward.Add(AchievementType.ACHV_LOVE_IS_IN_THE_AIR, 3);
		StarsReward.Add(AchievementType.ACHV_SOCIAL_FLY, 		 3);
		StarsReward.Add(AchievementType.ACHV_THE_COOLER, 		 0);
		StarsReward.Add(AchievementType.ACHV_PROJECT_RUNWAY, 	 3);
		StarsReward.Add(AchievementType.ACHV_TWINKLE, 			 3);
		StarsReward.Add(AchievementType.ACHV_STAR_CROSSED,  5);

		
	}
}
