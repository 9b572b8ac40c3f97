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
	}
}
