/*
 * Drives the shops reached from world selection through TestGame scripts. Each test starts a save
 * with Open, taps past the intro dialog and through the shop's pages, and checks the text dump
 * that TestGame.Run returns for dialogs, prices, counters and sprites. State is checked on the
 * live StatisticsController through Stats, and again after GameHost.Start reloads the save
 * directory that Open returned, so only saved state passes that second check. Billing and the
 * offer wall are steered through static fields on WrapperPurchaseControllerBehaviour and
 * TapjoyController, and the lottery through UnityEngine.Random.seed.
 */
using System;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Looked up on every access rather than cached, so after GameHost.Start restarts the game the
	/// assertions read the controller that exists at that moment.
	/// </summary>
	static StatisticsController Stats
	{
		get { return (StatisticsController)UnityEngine.Object.FindObjectOfType(typeof(StatisticsController)); }
	}

	/// <summary>Starts on a new save holding the stars and opens a menu from world selection.</summary>
	static string Open(string button, int stars)
	{
		string data = TestGame.Start();
		// NotifySave writes the count into the save, so a restart from the returned directory
		// starts from these stars and not from zero.
		Stats.CounterStars = stars;
		Stats.NotifySave();
		// The tap at 480 320 and the 30 frames bring up world selection before the named button is
		// tapped. The wait of 3 leaves the menu's intro dialog on screen for the caller to read or
		// answer.
		TestGame.Run("tap 480 320", "frames 30", "tap WorldSelectionMenu/" + button, "wait 3");
		return data;
	}

	/// <summary>
	/// Answers whatever question dialog is open. The first Yes in each test only dismisses a shop's
	/// intro dialog.
	/// </summary>
	static string Yes = "tap DialogQuestionWindow/YesButton";

	/// <summary>Runs frames (up to ten seconds) until the screen shows the part.</summary>
	static string WaitFor(string part)
	{
		// Reads the current screen first, so a part already shown costs no frames.
		string shown = TestGame.Run();
		// Stops after 300 single frames even if the part never appears, and returns the last dump
		// so the caller's assertion can fail on it.
		for (int i = 0; i < 300 && !shown.Contains(part); i++)
			shown = TestGame.Run("frames 1");
		return shown;
	}

	[Fact]
	public void AvatarShopBuysALockedAvatarAfterConfirmingSelectsOwnedOnesAndKeepsThem()
	{
		string data = Open("AvatarsButton", 100);
		Assert.Contains("Dialog: Avatars shop: buy new avatars with stars.", TestGame.Run());
		// Fly is on the second page, so one Next tap moves there from the first avatar.
		string fly = TestGame.Run(Yes, "tap ShopAvatarsMenu/NextElementButton", "wait 1");
		Assert.Contains("text ShopAvatarsMenu/AvatarName: Fly", fly);
		Assert.Contains("text ShopAvatarsMenu/PriceStar/Price: 25", fly);
		Assert.Contains("sprite ShopAvatarsMenu/Ekran/Avatar2/Button2/Lock: lock", fly);

		Assert.Contains("Dialog: Buy Fly for 25 stars?", TestGame.Run("tap ShopAvatarsMenu/Ekran/Avatar2/Button2"));
		string bought = TestGame.Run(Yes);
		// 100 stars minus Fly's price of 25 leaves 75.
		Assert.Contains("text ShopAvatarsMenu/StarsCounter/Text: 75", bought);
		Assert.Contains("sprite ShopAvatarsMenu/Unlocked: selected", bought);
		// Checks the whole dump, so no avatar is left showing a lock.
		Assert.DoesNotContain("Lock: lock", bought);
		Assert.Equal(AvatarType.Fly, Stats.Avatar);

		// An owned avatar is selected at once, with no dialog and no charge.
		string basic = TestGame.Run("tap ShopAvatarsMenu/PreviousElementButton", "wait 1", "tap ShopAvatarsMenu/Ekran/Avatar1/Button1", "frames 1");
		Assert.DoesNotContain("dialog:", basic);
		Assert.Contains("sprite ShopAvatarsMenu/Unlocked: selected", basic);
		Assert.Equal(AvatarType.Basic, Stats.Avatar);
		// Selects Fly again, with no charge because it is owned, so the restart below must bring
		// back Fly and not Basic.
		TestGame.Run("tap ShopAvatarsMenu/NextElementButton", "wait 1", "tap ShopAvatarsMenu/Ekran/Avatar2/Button2");

		GameHost.Start(data);
		Assert.Equal(AvatarType.Fly, Stats.Avatar);
		Assert.True(Stats.AvatarAvailable[AvatarType.Fly]);
		Assert.Equal(75, Stats.CounterStars);
		// The intro dialog was answered once, and that is saved as well.
		Assert.False(Stats.FirstVisitShopAvatars);
		// Every level flies the chosen avatar, the second as the first.
		TestGame.Play(WorldTheme.Theme1, 1);
		// The first level is played and thrown away. The avatar must still be Fly when the same
		// level is played a second time.
		Assert.Contains("avatar: 1.5 -4.5 (Fly)", TestGame.Play(WorldTheme.Theme1, 1));
	}

	[Fact]
	public void BuyingTheLastAvatarGrantsItsAchievement()
	{
		// Starting with exactly the Zombie's price and marking Fly and Ladybug owned makes the
		// Zombie the last avatar still locked.
		Open("AvatarsButton", Prices.AvatarZombie);
		Stats.AvatarAvailable[AvatarType.Fly] = true;
		Stats.AvatarAvailable[AvatarType.Ladybug] = true;
		TestGame.Run(Yes);
		// Three Next taps move from the first page to the fourth, where Avatar4 is.
		for (int i = 0; i < 3; i++)
			TestGame.Run("tap ShopAvatarsMenu/NextElementButton", "wait 1");
		string shown = TestGame.Run("tap ShopAvatarsMenu/Ekran/Avatar4/Button4", Yes, "wait 1");
		Assert.Contains("text Main Camera/AchievementStars: +3", shown);
		Assert.Contains("text Main Camera/AchievementStars/AchivementName: Project runway", shown);
		// Buying spends every star, so the 3 left are the achievement's reward shown in the popup.
		Assert.Equal(3, Stats.CounterStars);
	}

	[Fact]
	public void TooFewStarsInAShopOffersTheStarsShop()
	{
		// 24 is one star short of Fly's price of 25.
		Open("AvatarsButton", 24);
		string offer = TestGame.Run(Yes, "tap ShopAvatarsMenu/NextElementButton", "wait 1", "tap ShopAvatarsMenu/Ekran/Avatar2/Button2");
		Assert.Contains("Dialog: You do not have enough stars. Do you want to get more?", offer);
		Assert.Contains("menu: ShopStarsMenu", TestGame.Run(Yes, "wait 3"));
		// The stars shop opened from a shortfall is marked forced, and the refused purchase leaves
		// the 24 stars untouched.
		Assert.True(ShopStarsMenuEventCallback.forced);
		Assert.Equal(24, Stats.CounterStars);
	}

	[Fact]
	public void HelpersShopSellsPacksForStarsAndKeepsTheCounters()
	{
		string data = Open("HelpersButton", 10);
		Assert.Contains("Dialog: Helpers shop: buy lives, lights and magnets with stars.", TestGame.Run());
		string life = TestGame.Run(Yes);
		Assert.Contains("text ShopHelpersMenu/HelperName: x3 Life", life);
		// The life pack is the first helper page, so the price is read without paging.
		Assert.Contains("text ShopHelpersMenu/PriceStar/Price: 2", life);
		// A drag that settles back on the same pack shows its price star again.
		Assert.Contains("sprite ShopHelpersMenu/PriceStar: star", TestGame.Run("drag 480 320 220 320", "wait 1"));

		// Prices traced: 10 stars minus 2 for lives gives 8, then minus 3 for magnets gives 5.
		Assert.Contains("Dialog: Buy 3 x Life for 2 stars?", TestGame.Run("tap ShopHelpersMenu/Ekran/Helper1/Button1"));
		Assert.Contains("text ShopHelpersMenu/StarsCounter/Text: 8", TestGame.Run(Yes));
		// Two Next taps skip the light pack on the second page to reach the magnets on the third.
		TestGame.Run("tap ShopHelpersMenu/NextElementButton", "wait 1", "tap ShopHelpersMenu/NextElementButton", "wait 1");
		Assert.Contains("Dialog: Buy 3 x Magnet for 3 stars?", TestGame.Run("tap ShopHelpersMenu/Ekran/Helper3/Button3"));
		TestGame.Run(Yes);
		Assert.Equal(5, Stats.CounterStars);

		GameHost.Start(data);
		Assert.Equal(Prices.InitLifeCount + 3, Stats.CounterLifeHelper);
		Assert.Equal(Prices.InitMagnesCount + 3, Stats.CounterMagnesHelper);
		// No lights were bought, so that counter stays at its initial value while the other two
		// gain exactly one pack of 3.
		Assert.Equal(Prices.InitLightCount, Stats.CounterLightHelper);
		// After the restart the helpers shop opens with no intro dialog, because having answered
		// it once was saved.
		Assert.DoesNotContain("dialog:", TestGame.Run("tap 480 320", "frames 30", "tap WorldSelectionMenu/HelpersButton", "wait 3"));
	}

	[Fact]
	public void StarsShopPurchaseAnswersUnpaidAndLeavesTheStars()
	{
		Open("StarsButton", 5);
		TestGame.Run(Yes, "tap ShopStarsMenu/NextElementButton", "wait 1");
		// The purchase goes through a second confirmation in DialogWindowSms and then waits on
		// billing.
		Assert.Contains("Dialog: Please wait...", TestGame.Run("tap ShopStarsMenu/Ekran/Star1/Button1", "tap DialogWindowSms/YesButton"));
		// By default billing answers unpaid, so two frames later the failure shows and the count
		// stays at 5.
		string failed = TestGame.Run("frames 2");
		Assert.Contains("Dialog: The purchase failed.", failed);
		Assert.Contains("text ShopStarsMenu/StarsCounter/Text: 5", failed);
		Assert.Equal(5, Stats.CounterStars);
		// The billing wrapper recorded the buy request even though nothing was paid.
		Assert.Contains("buyItem 0", WrapperPurchaseControllerBehaviour.Calls);
	}

	[Fact]
	public void StarsShopAddsThePackOnlyWhenTheTestMakesBillingPay()
	{
		string data = Open("StarsButton", 5);
		// Must be set before the purchase, because billing is answered within the next frames.
		WrapperPurchaseControllerBehaviour.AnswerPaid = true;
		TestGame.Run(Yes, "tap ShopStarsMenu/NextElementButton", "wait 1", "tap ShopStarsMenu/NextElementButton", "wait 1");
		string paid = TestGame.Run("tap ShopStarsMenu/Ekran/Star2/Button2", "tap DialogWindowSms/YesButton", "frames 2");
		Assert.Contains("Dialog: Thank you! Your stars have been added.", paid);
		// 45 on screen minus the 5 held gives the 40 stars of the second pack, and the restart
		// shows that the new count was saved.
		Assert.Contains("text ShopStarsMenu/StarsCounter/Text: 45", paid);
		GameHost.Start(data);
		Assert.Equal(5 + Prices.StarPack2Count, Stats.CounterStars);
	}

	[Fact]
	public void OfferWallButtonAndDialogStartTheOfferWall()
	{
		Open("StarsButton", 0);
		TestGame.Run(Yes, "tap ShopStarsMenu/Ekran/Tapjoy/ButtonTap");
		// The offer wall starts on the button tap alone.
		Assert.Equal(new[] { "startTapjoy" }, TapjoyController.Calls);

		// The dialog shows on a later visit once the offer wall is ready and two worlds are open.
		Stats.WorldAvailable[LevelOrder.NumberToTheme(1)] = true;
		TapjoyController.ReadyToShowDialog = true;
		string dialog = TestGame.Run("tap ShopStarsMenu/BackButton", "wait 3", "tap WorldSelectionMenu/StarsButton", "wait 3");
		Assert.Contains("dialog: DialogTapjoyWindow", dialog);
		Assert.Contains("Dialog: Free stars with TapJoy\\n", dialog);
		TestGame.Run("tap DialogTapjoyWindow/YesButton", "wait 0.5");
		// The dialog's Yes starts the offer wall again, a second call after the button's.
		Assert.Equal(2, TapjoyController.Calls.Count);
	}

	[Fact]
	public void LotteryWinAddsItsPrizeAfterTheReelsStopOneByOne()
	{
		Open("LotteryButton", 5);
		Assert.Contains("Dialog: Lottery: spin it to win stars and helpers.", TestGame.Run("wait 0.5"));
		// A fixed seed makes the draw the same on every run.
		UnityEngine.Random.seed = 13; // the draw falls on the biggest star pack
		string spinning = TestGame.Run(Yes, "tap LotteryMenu/TapBackground", "wait 0.5");
		// The spin costs one star at once: 5 becomes 4 before the reels stop.
		Assert.Contains("text LotteryMenu/StarsCounter/Text: 4", spinning);
		Assert.Contains("sprite LotteryMenu/Diodes/Diode", spinning);
		// Waits until all reels stop. The win dialog shows 9, which is the 4 left plus the prize
		// stars.
		string won = WaitFor("Dialog: You won stars! You now have 9 stars.");
		// All three reels show the same prize once stopped, which is what makes this spin a win.
		Assert.Equal(3, CountOf(won, "/Prize: prize_lightpack3"));
		Assert.DoesNotContain("Diodes/Diode", won);
		// The lottery win's achievement popup comes a second after the prize dialog.
		Assert.Contains("AchivementName: The cooler", TestGame.Run("wait 1"));
		Assert.Equal(4 + Prices.LotteryStarPack3Count, Stats.CounterStars);
	}

	/// <summary>The prize the reel shows.</summary>
	static string Reel(string shown, int field)
	{
		// Takes the first match for the reel, whichever page it is on. Group 1 is an empty string
		// when nothing matches.
		return System.Text.RegularExpressions.Regex.Match(shown, "Field" + field + "/Page./Prize: (\\S+)").Groups[1].Value;
	}

	static int CountOf(string text, string part)
	{
		// Counts occurrences that do not overlap: for example "a x a" split on "a" gives three
		// pieces, so 2.
		return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
	}

	[Fact]
	public void LotteryLossShowsTheFailStateAndOnlyCostsTheTicket()
	{
		Open("LotteryButton", 5);
		// This seed gives a spin whose reels do not all match.
		UnityEngine.Random.seed = 1;
		TestGame.Run(Yes, "tap LotteryMenu/TapBackground");
		string lost = WaitFor("sprite LotteryMenu/Center: lottery_center");
		// A loss shows no dialog: the centre sprite changing is its only sign.
		Assert.DoesNotContain("Dialog:", lost);
		// The first two reels differ, so the spin cannot be a win.
		Assert.NotEqual(Reel(lost, 1), Reel(lost, 2));
		Assert.Equal(4, Stats.CounterStars);
		// Nor does a dialog appear later, when the tap button comes back.
		Assert.DoesNotContain("Dialog:", WaitFor("sprite LotteryMenu/TapBackground: lottery_tap"));
	}

	[Fact]
	public void ForcedSpinIsFreeOnceAndTooFewStarsOffersTheStarsShop()
	{
		// The forced spin needs no stars.
		Open("LotteryButton", 0);
		LotteryMenu lottery = (LotteryMenu)UnityEngine.Object.FindObjectOfType(typeof(LotteryMenu));
		// Set after the menu opened, so only the spin that follows is free.
		lottery.forced = true;
		UnityEngine.Random.seed = 1;
		Assert.DoesNotContain("Dialog:", TestGame.Run(Yes, "tap LotteryMenu/TapBackground"));
		Assert.Equal(0, Stats.CounterStars);
		// The first spin clears the flag, so the next one costs a star again.
		Assert.False(lottery.forced);
		WaitFor("sprite LotteryMenu/Center");
		// Once the free spin ends, the tap button shows the normal price of 1.
		Assert.Contains("text LotteryMenu/TapText2: Price: 1", WaitFor("sprite LotteryMenu/TapBackground: lottery_tap"));
		Stats.CounterStars = 1;
		UnityEngine.Random.seed = 1;
		// With exactly one star the second spin is allowed and brings the count to 0.
		TestGame.Run("wait 1", "tap LotteryMenu/TapBackground");
		Assert.Equal(0, Stats.CounterStars);
		WaitFor("sprite LotteryMenu/Center");
		WaitFor("sprite LotteryMenu/TapBackground: lottery_tap");
		TestGame.Run("wait 1");

		// The third spin finds no stars and offers the stars shop instead of spinning.
		Assert.Contains("Dialog: You do not have enough stars.", TestGame.Run("tap LotteryMenu/TapBackground"));
		Assert.Contains("menu: ShopStarsMenu", TestGame.Run(Yes, "wait 4"));
	}

	[Fact]
	public void AchievementIsGrantedOnceSavedAndReported()
	{
		string data = Open("LotteryButton", 0);
		Transform popup = GameObject.Find("Main Camera/AchievementStars").transform;
		// The popup's resting position, for checking that it slides back after showing.
		Vector3 home = popup.localPosition;
		// Cleared so that only this test's reports are counted.
		Social.Reported.Clear();
		AchievementManager.Instance.OnAchievement(AchievementType.ACHV_TWINKLE);
		AchievementManager.Instance.OnAchievement(AchievementType.ACHV_TWINKLE);
		// The second OnAchievement grants nothing: the reward of 3 stars and the report each
		// happen once.
		Assert.Equal(3, Stats.CounterStars);
		Assert.Equal(new[] { "ACHV_TWINKLE" }, Social.Reported);
		string shown = TestGame.Run("wait 1");
		Assert.Contains("AchivementName: Twinkle", shown);
		Assert.Contains("AchivementDescription: Collect all stars in a level.", shown);
		// It slides out back to where it came from.
		TestGame.Run("wait 5");
		// Compared to 3 decimal places, since the slide ends on a float position.
		Assert.Equal(home.y, popup.localPosition.y, 3);

		// The platform took no report (nobody signed in): the achievements button reports it again.
		GameHost.Start(data);
		// The achievement is already saved, so it is not granted or paid again after the restart.
		AchievementManager.Instance.OnAchievement(AchievementType.ACHV_TWINKLE);
		Assert.Equal(3, Stats.CounterStars);
		TestGame.Run("tap 480 320", "frames 30", "tap WorldSelectionMenu/AchievementButton");
		// The achievements button reports the saved achievement a second time.
		Assert.Equal(new[] { "ACHV_TWINKLE", "ACHV_TWINKLE" }, Social.Reported);
	}

	[Fact]
	public void CountersFireTheirAchievementsAtTheirThresholds()
	{
		// A fresh save with no stars, so every star counted below comes from an achievement.
		TestGame.Start();
		StatisticsController stats = Stats;
		// Each loop stops one call short of its threshold (74 portals, 199 diamonds, 99 lights)
		// and no reward has fired yet.
		for (int i = 1; i < 75; i++)
			stats.IncrementPortals();
		for (int i = 1; i < 200; i++)
			stats.IncrementDiamonds();
		for (int i = 1; i < 100; i++)
			stats.IncrementLights();
		Assert.Equal(0, stats.CounterStars);
		stats.IncrementPortals();
		stats.IncrementDiamonds();
		stats.IncrementLights();
		// Each single call after the loops reaches its threshold: 75 portals and 200 diamonds pay
		// 3 stars each, 100 lights pay 1.
		Assert.Equal(3 + 3 + 1, stats.CounterStars);
		// Each achievement granted is also stored as a PlayerPrefs flag under "Achievement"
		// followed by its name.
		Assert.Equal(1, PlayerPrefs.GetInt("AchievementACHV_88_MILES_PER_SEC"));
		Assert.Equal(1, PlayerPrefs.GetInt("AchievementACHV_LOVE_IS_IN_THE_AIR"));
		Assert.Equal(1, PlayerPrefs.GetInt("AchievementACHV_LIGHTS_OUT"));
	}
}
