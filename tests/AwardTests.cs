using System;
using System.IO;
using System.Text.RegularExpressions;
using Soomla.Store;
using Xunit;

// After a level: the award pages and the remove-ads popup; tips in play; the unlock-all easter egg in the pause menu.
public class AwardTests
{
	// the solutions in the levels' comments (levels_txt.xml)
	static readonly string[] LEVEL_1_1 = { "right", "down", "left" };
	static readonly string[] LEVEL_1_2 = { "right", "down", "left", "up" };
	static readonly string[] EASTER_EGG = { "left", "left", "right", "right", "left", "left", "right", "right", "up", "down", "up", "down" };
	const string FIRST_TIP = "Swipe or use the arrow keys to roll. Collect all the coins!";

	// from the main menu: Play, the first group, its first level, to the level's splash
	static void ToFirstLevel(GameRun run)
	{
		run.Do("return", "wait 2", "return", "wait 2", "return");
	}

	// from the level's splash into play (the timer has not started yet)
	static string StartPlay(GameRun run)
	{
		run.WaitForMode(5);
		run.WaitForText("Tap the screen");
		run.Do("return");
		run.WaitForMode(7);
		return run.Do("wait 1");
	}

	// from the level's splash: rolls the solution, then on past level success (the first Return skips its counting)
	static void WinLevel(GameRun run, string[] moves)
	{
		StartPlay(run);
		foreach (string move in moves)
		{
			run.Do(move, "wait 1.5");
		}
		run.Do("return");
		run.WaitForMode(3);
		run.Do("wait 1", "return", "wait 1", "return");
	}

	// the main menu's remove-ads popup after a level: "No, thanks" tapped; what the program printed meanwhile
	static string TapNoThanks(GameRun run)
	{
		string screen = run.WaitForText("No, thanks");
		Match at = Regex.Match(screen, "\"No, thanks\" at (\\d+),(\\d+)");
		string place = (int.Parse(at.Groups[1].Value) + 20) + " " + (int.Parse(at.Groups[2].Value) + 20);
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			run.Do("wait 1", "press " + place, "release " + place, "wait 2");
		}
		finally
		{
			Console.SetOut(stdout);
		}
		return output.ToString();
	}

	[Fact]
	public void BeatingAGroupsLastLevelShowsTheAwardPagesWithTheTotalScoreThenTheMainMenu()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			ToFirstLevel(run);
			WinLevel(run, LEVEL_1_1);
			run.WaitForMode(2);
			TapNoThanks(run);
			run.Do("return");	// Play on 1-2, now selected
			WinLevel(run, LEVEL_1_2);

			run.WaitForMode(4);
			string total = "\"Your total score is " + run.App.m_pGameData.GetTotalScore(false) + ".\"";
			run.WaitForText("\"You unlocked a new group of\"");	// group 2 opens at 2 levels beaten
			run.WaitForText(total);
			run.Do("wait 1", "return");
			run.WaitForText("\"You beat every level in this\"");
			string screen = run.WaitForText(total);
			Assert.Equal(4, run.Mode);
			Assert.Contains("\"Congratulations!\"", screen);
			Assert.DoesNotContain("PPPPPPPPP", screen);

			run.Do("wait 1", "return");
			run.WaitForMode(2);
		}
	}

	// Every level beaten: the ending page comes first (not the group pages), with the number of levels, and is the last.
	[Fact]
	public void BeatingTheLastLevelShowsTheEndingWithTheNumberOfLevels()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			PeldaVioData data = run.App.m_pGameData;
			JLevelsFileReader levels = run.App.m_pLevelsFileReader;
			for (int group = 1; group <= levels.GetNumGroups(false); group++)
			{
				for (int level = (group == 1) ? 2 : 1; level <= levels.GetNumLevelsInGroup(group); level++)
				{
					data.IncrementNumTimesBeaten(group, level);
				}
			}
			ToFirstLevel(run);
			WinLevel(run, LEVEL_1_1);

			run.WaitForMode(4);
			run.WaitForText("beat all " + levels.GetTotalNumLevels(false) + "\"");	// "You did it! You beat all XX" / "levels."
			string screen = run.WaitForText("\"Your total score is " + data.GetTotalScore(false) + ".\"");
			Assert.DoesNotContain("You unlocked", screen);
			Assert.DoesNotContain("You beat every level in", screen);
			run.Do("wait 1", "return");
			run.WaitForMode(2);
		}
	}

	[Fact]
	public void AfterALevelTheRemoveAdsPopupShowsAndNoThanksGoesToLevelSelect()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			ToFirstLevel(run);
			WinLevel(run, LEVEL_1_1);
			run.WaitForMode(2);
			string screen = run.WaitForText("No, thanks");
			Assert.Contains("\"Enjoying the game? Remove all ads for .\"", screen);	// the market never tells the price here
			Assert.Contains("\"Yes, please\"", screen);

			string output = TapNoThanks(run);
			Assert.DoesNotContain("purchase", output);
			screen = run.WaitForText("Select level");
			Assert.DoesNotContain("Enjoying", screen);
			Assert.Contains("\"1-2. The Stopper\"", screen);
			Assert.Contains("\"Tap here to remove ads\"", screen);
		}
	}

	// Ads removed (bought before: the store's start turns them off): a level goes straight on to level select.
	[Fact]
	public void WithoutAdsALevelGoesStraightToLevelSelect()
	{
		StoreInventory.SetItemBalance("remove_ads_item_id", 1);
		try
		{
			using (GameRun run = GameRun.AtMainMenu())
			{
				Assert.False(run.App.m_pGameData.AreAdsEnabled());
				ToFirstLevel(run);
				WinLevel(run, LEVEL_1_1);
				run.WaitForMode(2);
				string screen = run.WaitForText("\"1-2. The Stopper\"");
				Assert.DoesNotContain("Enjoying", screen);
				Assert.DoesNotContain("remove ads", screen);
			}
		}
		finally
		{
			StoreInventory.SetItemBalance("remove_ads_item_id", 0);
		}
	}

	[Fact]
	public void TipsOnShowTheFirstTipThatReturnDismissesTipsOffShowNone()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			Assert.False(run.App.m_pTipManager.TipsEnabled());	// off by default
			ToFirstLevel(run);
			string screen = StartPlay(run);
			Assert.DoesNotContain(FIRST_TIP, screen);
			Assert.False(run.App.m_pTipManager.TipActive());
		}
		using (GameRun run = GameRun.AtMainMenu())
		{
			run.Do("down", "down", "return", "wait 2", "down", "right", "wait 1");	// Options, Tips: On
			Assert.True(run.App.m_pTipManager.TipsEnabled());
			run.Do("escape", "wait 2", "up", "up");
			ToFirstLevel(run);
			string screen = StartPlay(run);
			Assert.Contains(FIRST_TIP, screen);
			Assert.True(run.App.m_pTipManager.TipActive());

			screen = run.Do("return", "wait 0.5");
			Assert.DoesNotContain(FIRST_TIP, screen);
			Assert.False(run.App.m_pTipManager.TipActive());
		}
	}

	[Fact]
	public void PauseMenuCodeUnlocksEveryGroupAndSurvivesARestart()
	{
		string saveDir;
		using (GameRun run = GameRun.AtMainMenu())
		{
			saveDir = run.m_saveDir;
			string screen = run.Do("return", "wait 2", "right", "wait 1");
			Assert.Contains("\"2. Locked\"", screen);
			run.Do("left", "wait 1", "return", "wait 2", "return");
			StartPlay(run);

			// a stray arrow before the code spoils it; reopening the menu starts the keys again
			run.Do("escape", "wait 1", "down");
			screen = run.Do(EASTER_EGG);
			Assert.False(run.App.m_pGameData.IsUnlockAllLevelsSet());
			Assert.Contains("Paused", screen);
			run.Do("escape", "wait 1", "escape", "wait 1");
			run.Do(EASTER_EGG);
			screen = run.Do("wait 1");
			Assert.True(run.App.m_pGameData.IsUnlockAllLevelsSet());
			Assert.DoesNotContain("Paused", screen);

			run.Do("escape", "wait 1", "up", "return");	// Save and exit, to level select
			run.WaitForMode(2);
			screen = run.Do("wait 2", "escape", "wait 2", "right", "wait 1");
			Assert.Contains("\"2. Desert Trail\"", screen);
		}
		using (GameRun run = GameRun.AtMainMenu(saveDir))
		{
			Assert.True(run.App.m_pGameData.IsUnlockAllLevelsSet());
			string screen = run.Do("return", "wait 2", "right", "wait 1");
			Assert.Contains("\"2. Desert Trail\"", screen);
			Assert.Contains("\"Select\"", screen);
		}
	}
}
