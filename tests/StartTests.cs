/*
 * Starts the game on an emptied save folder and checks that it passes from mode 0 through mode 1
 * to the main menu (mode 2), where Escape requests quit.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void StartsFromTheCompanySplashToTheMainMenu()
	{
		using (GameRun run = new GameRun())
		{
			Assert.Equal(0, run.Mode);
			run.WaitForMode(1);
			string screen = run.WaitForText("Help");
			Assert.Equal(2, run.Mode);
			foreach (string item in new[] { "\"Play\"", "\"Store\"", "\"Options\"", "\"Stats\"" })
			{
				Assert.Contains(item, screen);
			}
			run.WaitForInput();
			Assert.True(Player.Command("wait"));		// a command without its numbers is passed over
			// Likewise a press whose first number isn't a number.
			Assert.True(Player.Command("press x 10"));
			run.Do("escape", "wait 1");
			Assert.True(UnityEngine.Host.QuitRequested);
		}
	}
}
