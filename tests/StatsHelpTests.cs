using System;
using System.IO;
using Xunit;

// The Stats menu and its screens (mode 6), the Help menu, its pages (mode 8) and Report an issue.
public class StatsHelpTests
{
	// what the program prints on standard output while the action runs (the game starts inside it)
	static string Output(Action action)
	{
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			// Restored in finally, so a failing assertion doesn't leave Console.Out writing into
			// the buffer for later tests.
			Console.SetOut(stdout);
		}
		return output.ToString();
	}

	// from the main menu to the Stats (4th item) or Help (5th item) menu
	static void OpenMenu(GameRun run, string title)
	{
		// Up from Play wraps: once to Help, the last item, twice to Stats.
		run.Do(title == "Stats" ? new[] { "up", "up", "return" } : new[] { "up", "return" });
		run.WaitForText("\"" + title + "\"");
		run.WaitForInput();
	}

	// chooses the item (counted from the first) and waits for the mode it leads to
	static string Choose(GameRun run, int item, int mode)
	{
		// item is the number of Downs from the first item, so 0 chooses the first.
		for (int i = 0; i < item; i++)
		{
			run.Do("down");
		}
		run.Do("return");
		run.WaitForMode(mode);
		run.WaitForInput();
		// With no commands, Do returns the screen as it stands.
		return run.Do();
	}

	[Fact]
	public void APlayedLevelsNumbersShowInRecordsAndLevelStatsAfterARestart()
	{
		string saveDir;
		using (GameRun run = GameRun.AtMainMenu())
		{
			saveDir = run.m_saveDir;
			run.Do("return", "wait 2", "return", "wait 2", "return");
			run.WaitForMode(5);
			run.WaitForText("Tap the screen");
			run.Do("return");
			run.WaitForMode(7);
			run.WaitForInput();
			run.Do("right", "wait 1", "down", "wait 1", "left");	// 1-1's solution
			run.WaitForMode(3);
			run.WaitForText("Tap the screen");		// the records are kept as the success screen counts them up
		}
		// a new start reads them back from stats.save
		using (GameRun run = GameRun.AtMainMenu(saveDir))
		{
			OpenMenu(run, "Stats");
			string screen = Choose(run, 2, 6);
			Assert.Contains("\"Group 1\"", screen);
			Assert.Contains("\"3 ***\"", screen);	// min moves, with the stars earned
			Assert.Contains("\"850 ***\"", screen);
			Assert.Contains("\"-- \"", screen);		// 1-2 not played
			int last = run.App.m_pLevelsFileReader.GetNumGroups(true);
			screen = run.Do("left", "wait 1");		// wraps from the first group to the last
			Assert.Contains("\"Group " + last + "\"", screen);
			Assert.Contains("\"" + last + "-1\"", screen);
			Assert.DoesNotContain("\"3 ***\"", screen);
			screen = run.Do("right", "wait 1");
			Assert.Contains("\"Group 1\"", screen);
			Assert.Contains("\"850 ***\"", screen);
			run.Do("escape");
			run.WaitForMode(2);
			run.WaitForInput();
			screen = Choose(run, 3, 6);		// Level stats: played, beaten, stars, time
			Assert.Contains("\"Played\"", screen);
			Assert.Contains("\"*********\"", screen);
			Assert.Contains("\"1-2\"", screen);
			run.Do("escape");
			run.WaitForMode(2);
			Assert.Contains("\"Leaderboards\"", run.WaitForText("\"Level stats\""));
		}
	}

	[Fact]
	public void LeaderboardsAndAchievementsHandOverToGooglePlayAndTheOtherScreensShowTheirNumbers()
	{
		string output = Output(() =>
		{
			using (GameRun run = GameRun.AtMainMenu())
			{
				OpenMenu(run, "Stats");
				// Leaderboards and Achievements hand over and leave the menu showing.
				run.Do("return", "wait 1", "down", "return", "wait 1");
				Assert.Equal(2, run.Mode);
				string screen = Choose(run, 2, 6);		// Player stats
				Assert.Contains("\"Levels played\"", screen);
				JLevelsFileReader levels = run.App.m_pLevelsFileReader;
				Assert.Contains("\"0/" + levels.GetTotalNumLevels(false) + "\"", screen);
				Assert.Contains("\"1/" + levels.GetNumGroups(false) + "\"", screen);		// groups unlocked
				Assert.DoesNotContain("\"Group 2\"", run.Do("right", "wait 1"));	// no groups on this screen
				run.Do("return");
				run.WaitForMode(2);
				run.WaitForInput();
				screen = Choose(run, 1, 6);		// Group stats
				Assert.Contains("\"Group stats\"", screen);
				// Nine stars per level: a group of 2 levels shows 0/18.
				Assert.Contains("\"0/" + levels.GetNumLevelsInGroup(1) * 9 + "\"", screen);		// stars of group 1
				Assert.Contains("\"Group stats\"", run.Do("left", "wait 1"));
			}
		});
		Assert.Contains("Social.ShowLeaderboardUI", output);
		Assert.Contains("Social.ShowAchievementsUI", output);
		Assert.DoesNotContain("Social.Report", output);		// scores and achievements are reported quietly
	}

	[Fact]
	public void EachHelpPageShowsAndScrollsAndAboutShowsTheVersion()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			OpenMenu(run, "Help");
			string[][] pages =
			{
				new[] { "How to play", "Swipe across the screen, or press an", "arrow key, to roll the armadillo." },
				new[] { "Obstacles", "Walls and hedges stop you in your", "tracks. Rocks, bushes and cacti do" },
				new[] { "Dangers", "Water, lava and holes: roll into one", "and the armadillo falls in. The" },
				new[] { "Specials", "Sticky platforms stop you as soon as", "you roll onto them." },
			};
			for (int i = 0; i < pages.Length; i++)
			{
				// Each later page is one Down from the one before, because the menu keeps its
				// selection after Escape.
				string screen = Choose(run, i == 0 ? 0 : 1, 8);
				Assert.Contains("\"" + pages[i][0] + "\"", screen);
				string top = Place(screen, pages[i][1]);
				Place(screen, pages[i][2]);
				if (i == 0)		// How to play is the page longer than the screen
				{
					screen = run.Do("down", "wait 1");		// one line on: the second line takes the first one's place
					Assert.DoesNotContain("\"" + pages[i][1] + "\"", screen);
					Assert.Equal(top, Place(screen, pages[i][2]));
				}
				run.Do("escape");
				run.WaitForMode(2);
				run.WaitForInput();
			}
			// About follows the last page.
			string about = Choose(run, 1, 8);
			Assert.Contains("\"About\"", about);
			Assert.Contains("\"1.1.3\"", about);		// the "%s" line
			Assert.DoesNotContain("%s", about);
			run.Do("return");
			run.WaitForMode(2);
			Assert.Contains("\"How to play\"", run.WaitForText("\"Report an issue\""));
		}
	}

	// where the label with the text is
	static string Place(string screen, string text)
	{
		// This throws if the label is missing or has no newline after it. It returns the "x,y"
		// after " at ".
		string line = screen.Substring(screen.IndexOf("\"" + text + "\""));
		line = line.Substring(0, line.IndexOf('\n'));
		return line.Substring(line.IndexOf(" at ") + 4);
	}

	[Fact]
	public void ReportAnIssueOpensTheMailtoLinkWithTheFieldsFilled()
	{
		string output = Output(() =>
		{
			using (GameRun run = GameRun.AtMainMenu())
			{
				OpenMenu(run, "Help");
				// Five Downs reach the sixth item, Report an issue.
				for (int i = 0; i < 5; i++)
				{
					run.Do("down");
				}
				run.Do("return", "wait 1");
				Assert.Equal(2, run.Mode);
			}
		});
		// The URL runs to the end of its output line, and 9 skips "OpenURL: ".
		string url = output.Substring(output.IndexOf("OpenURL: ") + 9).Split('\n')[0].Trim();
		Assert.StartsWith("mailto:support@game-help.example?subject=Armadillo%3a%20issue%20report&body=", url);
		Assert.Contains("Version%3a%201.1.3", url);
		Assert.Contains("Device%3a%20PC", url);
		Assert.Contains("OS%3a%20", url);
		Assert.Contains("Language%3a%20EN", url);
		// No "[" left means no placeholder went unfilled. Spaces must come out percent-encoded.
		Assert.DoesNotContain("[", url);		// every field filled in
		Assert.DoesNotContain(" ", url);
	}
}
