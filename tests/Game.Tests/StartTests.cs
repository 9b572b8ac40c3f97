using Xunit;

public class StartTests
{
	[Fact]
	public void SplashFirstThenATapOpensWorldSelectionWithNoStars()
	{
		TestGame.Start();
		string splash = TestGame.Run();
		Assert.Contains("scene: scn_menu", splash);
		Assert.Contains("menu: SplashMenu", splash);
		Assert.Contains("sprite SplashMenu/Hand: hand", splash);

		string world = TestGame.Run("tap 480 320", "frames 30");
		Assert.Contains("menu: WorldSelectionMenu", world);
		Assert.Contains("text WorldSelectionMenu/StarsCounter/Text: 0", world);
		Assert.DoesNotContain("SplashMenu/", world);

		// The loader's screen, as the preload scene shows it while the menu scene loads, until the menu is there.
		Loader.Instance.LoadScene("scn_menu");
		string loading = TestGame.Run();
		Assert.Contains("sprite Loader/LoadingBackground", loading);
		Assert.Contains("sprite Loader/LoadingAnimation", loading);
		Assert.DoesNotContain("Loader/", TestGame.Run("frames 15"));
	}
}
