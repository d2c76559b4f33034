using System;
using System.IO;
using Soomla.Store;
using Xunit;

// The store (menu 3) against the store stand-in, which never completes a purchase; the screen rebuilt on a resize;
// the stats saved when the app is paused.
public class StoreTests
{
	const string REMOVE_ADS = "remove_ads_item_id";
	const string UNLOCK_ALL = "unlock_all_levels_item_id";

	static string OpenStore(GameRun run)
	{
		// Store is the second item of the main menu.
		return run.Do("down", "wait 0.5", "return", "wait 2");
	}

	[Fact]
	public void StoreItemsAnswerUnpaidAndStayOfferedAndGroupsStayLocked()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			Assert.Contains("\"Remove ads \"", OpenStore(run));
			// Remove ads, Unlock all levels, Restore purchases
			string s = run.Do("return", "wait 0.5", "down", "wait 0.5", "return", "wait 0.5", "down", "wait 0.5", "return", "wait 1");
			Assert.Contains("\"Remove ads \"", s);
			Assert.Contains("\"Unlock all levels \"", s);
			Assert.DoesNotContain("Ads removed", s);
			Assert.DoesNotContain("All levels unlocked", s);
			Assert.True(run.App.m_pGameData.AreAdsEnabled());
			Assert.False(run.App.m_pGameData.IsUnlockAllLevelsSet());

			// Back (Store stays selected), Play, the second group: its first level is locked and does not start
			run.Do("escape", "wait 2", "up", "wait 0.5", "return", "wait 2", "down", "wait 0.5", "return", "wait 2");
			s = run.Do("return", "wait 1");
			Assert.Contains("\"2-1. Locked\"", s);
			Assert.Contains("\"Beat 2 more levels\"", s);
			Assert.Equal(2, run.Mode);
		}
	}

	// With a balance left by an earlier purchase, the check that follows the store's start takes the paid path
	[Fact]
	public void BoughtItemsAreNoLongerOfferedAndOpenTheGroups()
	{
		// The balances are static and shared across tests. They are set before the run starts and
		// reset in finally.
		StoreInventory.SetItemBalance(REMOVE_ADS, 1);
		StoreInventory.SetItemBalance(UNLOCK_ALL, 1);
		try
		{
			using (GameRun run = GameRun.AtMainMenu())
			{
				string s = OpenStore(run);
				Assert.Contains("\"Ads removed\"", s);
				Assert.Contains("\"All levels unlocked\"", s);
				Assert.DoesNotContain("Remove ads", s);
				Assert.False(run.App.m_pGameData.AreAdsEnabled());
				Assert.Equal(0, run.App.m_pGameData.GetNumLevelsToUnlock(2));
			}
		}
		finally
		{
			StoreInventory.SetItemBalance(REMOVE_ADS, 0);
			StoreInventory.SetItemBalance(UNLOCK_ALL, 0);
		}
	}

	[Fact]
	public void ResizeOnASubMenuKeepsTheMenuAndSelection()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			string portrait = OpenStore(run);
			// Three Downs from Remove ads reach Back.
			run.Do("down", "wait 0.3", "down", "wait 0.3", "down", "wait 0.3");	// Back
			string landscape = run.Do("size 1024 800", "wait 1");
			Assert.Equal(2, run.Mode);
			Assert.Contains("\"Restore purchases\"", landscape);
			// The title moves on the rebuilt screen, which shows the layout was redone.
			Assert.NotEqual(Line(portrait, "\"Store\""), Line(landscape, "\"Store\""));
			Assert.DoesNotContain("[StatusBar]", landscape);
			// Back is still the selected item
			Assert.Contains("\"Play\"", run.Do("return", "wait 2"));
		}
	}

	[Fact]
	public void ResizeInPlayKeepsTheLevelAndThePauseMenu()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			run.Do("return", "wait 2", "return", "wait 2", "return");
			run.WaitForMode(5);
			run.Do("wait 3", "return");
			run.WaitForMode(7);
			run.Do("wait 1", "right", "wait 1");
			JObject player = run.App.m_pObjectManager.m_pPlayerObject;
			AARect at = new AARect(player.m_sBRect);
			Assert.Equal(1, run.App.m_pScoreManager.GetNumMoves());

			// The resize comes with Restart selected. The level, the move and the menu must
			// survive it.
			string s = run.Do("escape", "wait 1", "down", "wait 0.3", "size 1024 800", "wait 1");	// pause menu, Restart
			Assert.Equal(7, run.Mode);
			Assert.Contains("\"1-1 Paused\"", s);
			Assert.Contains("[StatusBar]", s);
			Assert.Equal(at.x, run.App.m_pObjectManager.m_pPlayerObject.m_sBRect.x);
			Assert.Equal(at.y, run.App.m_pObjectManager.m_pPlayerObject.m_sBRect.y);
			Assert.Equal(1, run.App.m_pScoreManager.GetNumMoves());

			// Restart is still the selected item
			run.Do("return", "wait 1");
			Assert.Equal(0, run.App.m_pScoreManager.GetNumMoves());
		}
	}

	[Fact]
	public void PauseAndResumeWriteTheStatsFile()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			string file = Dfn.STATS_FILE_NAME;
			run.Do("return", "wait 2", "return", "wait 2", "return");
			run.WaitForMode(5);
			run.Do("wait 3", "return");
			run.WaitForMode(7);
			run.Do("wait 1", "right", "wait 1");
			// Both the write time and the contents must change.
			byte[] before = File.ReadAllBytes(file);
			DateTime time = File.GetLastWriteTimeUtc(file);

			run.Do("pause", "resume", "wait 0.5");
			Assert.NotEqual(time, File.GetLastWriteTimeUtc(file));
			Assert.NotEqual(before, File.ReadAllBytes(file));
		}
	}

	static string Line(string screen, string text)
	{
		foreach (string line in screen.Split('\n'))
		{
			if (line.Contains(text))
			{
				return line;
			}
		}
		// With null for a missing text, two missing lines would compare equal.
		return null;
	}
}
