using Xunit;

public class PlayTests
{
	[Fact]
	public void ChoosesTheFirstLevelThroughTheSplashToPlay()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			string screen = run.Do("return", "wait 2");
			Assert.Contains("\"1. Sunny Meadow\"", screen);
			Assert.Contains("\"Easy\"", screen);
			screen = run.Do("return", "wait 2");
			Assert.Contains("\"1-1. First Roll\"", screen);
			run.Do("return");
			run.WaitForMode(5);
			screen = run.WaitForText("Tap the screen");
			Assert.Contains("\"Level 1-1\"", screen);
			Assert.Contains("\"First Roll\"", screen);
			Assert.Contains("\"Swipe to roll.\"", screen);
			run.Do("return");
			run.WaitForMode(7);
			Assert.Equal(1, run.App.m_pScoreManager.Group());
			Assert.Equal(1, run.App.m_pScoreManager.Level());
		}
	}
}
