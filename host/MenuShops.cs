using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// scn_menu's shops (helpers, avatars, stars), the lottery and the achievement pop-up: the objects
/// their scripts look up, in the menus' own units like the rest of the menu scene.
/// </summary>
public static partial class Scenes
{
	/// <summary>A shop's name line under its window and the star with the price beside it.</summary>
	static void NameAndPrice(string m, string name, int id)
	{
		Label(m + name, 0, -95, id);
		Sprite(m + "PriceStar", 120, -95, "star", 30, 30);
		Text(m + "PriceStar/Price", 30, 0, "");
	}

	static void ShopHelpers(string m, float x)
	{
		Shop(m, x);
		Arrows(m);
		string[] helpers = { "life", "light", "magnet" };
		Window(m + "Ekran", 300, 160, 300, "Helper", 3, p =>
		{
			string n = p.Substring(p.Length - 1);
			Sprite(p + "/Button" + n, 0, 0, "helper_" + helpers[int.Parse(n) - 1], 100, 100, Icon);
		});
		NameAndPrice(m, "HelperName", 136);
		// Set in the scene like the other shops set theirs in Awake: its back path reads it.
		Make(m, 0, 0, Menu, typeof(ShopHelpersMenuEventCallback)).GetComponent<ShopHelpersMenuEventCallback>().DisabledButtonName = "HelpersButton";
	}

	static void ShopAvatars(string m, float x)
	{
		Shop(m, x);
		Arrows(m);
		// One page per avatar the shop sells (AvatarOrder.AvatarsCount) and the trailing "more to come" page.
		Window(m + "Ekran", 300, 160, 300, "Avatar", AvatarOrder.AvatarsCount + 1, p =>
		{
			int n = int.Parse(p.Substring(p.Length - 1));
			if (n > AvatarOrder.AvatarsCount)
			{
				Sprite(p + "/Soon", 0, 0, "avatar_soon", 100, 100);
				return;
			}
			Sprite(p + "/Button" + n, 0, 0, "avatar_" + AvatarOrder.NumberToAvatar(n - 1).ToString().ToLower(), 100, 100, Icon);
			Sprite(p + "/Button" + n + "/Lock", 30, -30, "lock", 30, 30);
		});
		NameAndPrice(m, "AvatarName", 118);
		Sprite(m + "Unlocked", -120, -95, "selected", 60, 30);
		Make(m, 0, 0, Menu, typeof(ShopAvatarsMenuEventCallback));
	}

	/// <summary>The offer wall page first, then a page per star pack; the pack buttons are unit sprites the script scales.</summary>
	static void ShopStars(string m, float x)
	{
		Shop(m, x);
		Arrows(m);
		ScrollableWindow window = Sprite(m + "Ekran", 0, 0, "window", 300, 160, typeof(ScrollableWindow)).GetComponent<ScrollableWindow>();
		window.ElementOffset = new Vector3(300, 0, 0);
		Sprite(m + "Ekran/Tapjoy/ButtonTap", 0, 0, "offerwall", 1, 1, Icon).transform.localScale = new Vector3(120, 120, 1);
		List<ScrollableWindowElement> pages = new List<ScrollableWindowElement> { Add<ScrollableWindowElement>(m + "Ekran/Tapjoy") };
		for (int i = 1; i <= 4; i++)
		{
			string b = m + "Ekran/Star" + i + "/Button" + i;
			Sprite(b, 0, 0, "starpack" + i, 1, 1, Icon).transform.localScale = new Vector3(120, 120, 1);
			Text(b + "/Count", 0, -0.4f, "");
			pages.Add(Make(m + "Ekran/Star" + i, 0, 0, typeof(MenuElement), typeof(ScrollableWindowElement)).GetComponent<ScrollableWindowElement>());
		}
		window.Elements = pages.ToArray();
		window.UpdateElementPositions();
		Text(m + "HelperName", 0, -95, "");
		Text(m + "Price", 120, -95, "");
		Make(m, 0, 0, Menu, typeof(ShopStarsMenuEventCallback));
	}

	/// <summary>
	/// Three reels of seven pages; page k shows the prize with reel symbol k % 6. The script stops a
	/// reel at LotteryMenu.NumberToPosition(symbol), which lies 1.7 pages before the page, so each
	/// symbol sits that far along on its page and a stopped reel shows its result in the middle.
	/// The tap background covers the reels until a spin starts.
	/// </summary>
	static void Lottery(string m, float x)
	{
		Shop(m, x);
		Sprite(m + "LeftCourtain", -200, 130, "curtain_left", 200, 40);
		Sprite(m + "RightCourtain", 200, 130, "curtain_right", 200, 40);
		Vector3 step = new Vector3(0, 200, 0);
		for (int f = 1; f <= 3; f++)
		{
			string reel = m + "Field" + f;
			Window(reel, 90, 120, 0, "Page", 7, p => Sprite(p + "/Prize", 0, -1.7f * step.y, "prize_" + ((LotteryMenu.Prize)(int.Parse(p.Substring(p.Length - 1)) % 6)).ToString().ToLower(), 80, 80));
			ScrollableWindow window = Make(reel, -100 + 100 * (f - 1), 0).GetComponent<ScrollableWindow>();
			window.ElementOffset = step;
			window.ResponseForEvents = false;
		}
		Sprite(m + "TapBackground", 0, 0, "lottery_tap", 300, 130, Icon).transform.localPosition = new Vector3(0, 0, -5);
		Sprite(m + "Center", 0, 0, "lottery_center", 120, 120, Icon).transform.localPosition = new Vector3(0, 0, -6);
		Text(m + "TapText", 0, 20, "");
		Text(m + "TapText2", 0, -20, "");
		Sprite(m + "PriceStar", 120, -95, "star", 30, 30);
		Text(m + "Price", 150, -95, "");
		Make(m, 0, 0, Menu, typeof(LotteryMenu));
	}

	/// <summary>
	/// The achievement pop-up rides on the camera, just below the picture, and slides up into view
	/// when its script shows one.
	/// </summary>
	static void AchievementPopup(string camera)
	{
		Text(camera + "/AchievementStars", -180, -200, "");
		Text(camera + "/AchievementStars/AchivementName", 60, 10, "");
		Text(camera + "/AchievementStars/AchivementDescription", 60, -10, "");
		Make(camera + "/AchievementStars", 0, 0, typeof(AchievementStars));
	}
}
