using System;
using System.Linq;
using Xunit;

// Choosing a level through its splash, playing it to level success, dying and restarting; the move rule.
public class PlayTests
{
	// from the main menu: Play, the first group, the level menu
	static string ToLevelMenu(GameRun run)
	{
		return run.Do("return", "wait 2", "return", "wait 2");
	}

	// from the level menu: the selected level's splash, then into play by Return or a tap
	static void StartPlay(GameRun run, bool tap)
	{
		run.Do("return");
		run.WaitForMode(5);
		run.WaitForText("Tap the screen");
		run.Do(tap ? "press 400 600" : "return");
		// Return needs no release, so wait 0 fills the second step.
		run.Do(tap ? "release 400 600" : "wait 0");
		run.WaitForMode(7);
		run.Do("wait 1");
	}

	// a swipe of dx, dy pixels (press, drag, release) and the roll it starts
	static void Swipe(GameRun run, int dx, int dy)
	{
		// The drag passes the midpoint before the end. For dx 60 it goes to 430, then 460, and
		// releases at 460. The 1.5 s lets the roll finish.
		run.Do("press 400 600", "drag " + (400 + dx / 2) + " " + (600 + dy / 2), "drag " + (400 + dx) + " " + (600 + dy), "release " + (400 + dx) + " " + (600 + dy), "wait 1.5");
	}

	static int[] PlayerPlace(GameRun run)
	{
		AARect r = run.App.m_pObjectManager.m_pPlayerObject.m_sBRect;
		return new[] { r.x, r.y };
	}

	[Fact]
	public void ChoosesTheFirstLevelThroughTheSplashToPlay()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			string screen = run.Do("return", "wait 2");
			foreach (string s in new[] { "[SelectGroup1]", "\"1. Sunny Meadow\"", "\"Easy\"", "\"Levels played\"", "\"0/2\"", "\"Stars earned\"", "\"0/18\"", "\"Total score\"" })
			{
				Assert.Contains(s, screen);
			}
			screen = run.Do("return", "wait 2");
			Assert.Contains("\"1-1. First Roll\"", screen);	// a fresh save selects the first level
			Assert.Contains("[previewframes]", screen);
			Assert.Contains("\"Not played yet\"", screen);
			run.Do("return");
			run.WaitForMode(5);
			screen = run.WaitForText("Tap the screen");
			foreach (string s in new[] { "\"Level 1-1\"", "\"First Roll\"", "\"Swipe to roll. Grab every\"", "\"water.\"" })
			{
				Assert.Contains(s, screen);
			}
			run.Do("return");
			run.WaitForMode(7);
			Assert.Equal(1, run.App.m_pScoreManager.Group());
			Assert.Equal(1, run.App.m_pScoreManager.Level());
			Assert.False(run.App.m_pTimer.Started());	// the clock starts with the first roll
		}
	}

	[Fact]
	public void PlaysALevelToLevelSuccessAndSavesTheRecordsAndTheNextLevel()
	{
		string saveDir;
		int time, score;
		using (GameRun run = GameRun.AtMainMenu())
		{
			saveDir = run.m_saveDir;
			ToLevelMenu(run);
			StartPlay(run, true);
			JScoreManager board = run.App.m_pScoreManager;
			JGraphicalObject greatJob = run.App.m_pObjectManager.m_cGreatJobGObject;
			// The banner's y while hidden, to show that it moves in.
			int hiddenY = greatJob.m_sBRect.y;

			// 1-1's solution by swipes: Right, Down, Left, each over a coin
			Swipe(run, 60, 0);
			Assert.Equal(1, board.GetNumMoves());
			Assert.Equal(1, board.GetNumCoins());
			int firstCoin = board.Score();
			Assert.True(firstCoin > 0);
			Swipe(run, 0, 60);
			Assert.True(board.Score() > firstCoin);
			Swipe(run, -60, 0);
			Assert.Equal(3, board.GetNumMoves());
			Assert.Equal(3, board.GetNumCoins());
			Assert.True(run.App.m_pObjectManager.GotLastCoin());
			Assert.True(greatJob.m_sBRect.y > hiddenY);	// "Great job" (or another of the five) moves in
			Assert.Contains((string)((TextInfo)greatJob.m_nData).m_pText, new[] { 88, 89, 90, 91, 92 }.Select(id => run.App.m_pTxtMgr.Txt(id)));
			time = board.Time();
			score = board.Score();

			// level success comes by itself and counts up the player's values against the records
			run.WaitForMode(3, 10);
			string screen = run.WaitForText("Tap the screen", 20);
			foreach (string s in new[] { "\"Level 1-1\"", "\"Completed\"", "\"Best\"", "\"You\"", "\"New!\"", "\"3\"", "\"" + score + "\"" })
			{
				Assert.Contains(s, screen);
			}
			Assert.Equal(3, run.App.m_pGameData.GetMinMoves(1, 1));
			Assert.Equal(score, run.App.m_pGameData.GetHiScore(1, 1));
			Assert.Equal(time, run.App.m_pGameData.GetBestTime(1, 1));
			int total = run.App.m_pGameData.GetTotalScore(false);
			// A resize rebuilds the success screen, and the total must not grow a second time.
			run.Do("size 1024 800", "wait 1");		// the rebuilt screen counts the score into the total no more
			Assert.Equal(3, run.Mode);
			Assert.Equal(total, run.App.m_pGameData.GetTotalScore(false));
			run.Do("return");
			run.WaitForMode(2);
		}

		// saved: the next level is selected, and 1-1 shows its records
		using (GameRun run = GameRun.AtMainMenu(saveDir))
		{
			string screen = ToLevelMenu(run);
			Assert.Contains("\"1-2. The Stopper\"", screen);
			screen = run.Do("left", "wait 2");
			Assert.Contains("\"1-1. First Roll\"", screen);
			// Time is in tenths of a second: 754 shows as 1:15.4.
			Assert.Contains("\"" + (time / 600) + ":" + (time / 10 % 60).ToString("00") + "." + (time % 10) + "\"", screen);	// best time
			Assert.Equal(time, run.App.m_pGameData.GetBestTime(1, 1));
			Assert.Equal(3, run.App.m_pGameData.GetMinMoves(1, 1));
			Assert.Equal(score, run.App.m_pGameData.GetHiScore(1, 1));
			int last = run.App.m_pLevelsFileReader.GetNumGroups(false);
			screen = run.Do("left", "wait 2");		// wraps from the first level to the last
			Assert.Contains("\"" + last + "-" + run.App.m_pLevelsFileReader.GetNumLevelsInGroup(last) + ". ", screen);
		}
	}

	[Fact]
	public void DyingInAHoleRestartsTheLevelByItselfOrOnATap()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			string screen = run.Do("return", "wait 2", "return", "wait 2", "right", "wait 2");
			Assert.Contains("\"1-2. The Stopper\"", screen);
			StartPlay(run, false);
			int[] start = PlayerPlace(run);

			// Down first falls in the hole; the level restarts once the ghost has risen
			run.Do("down", "wait 1.5");
			Assert.True(run.App.m_pObjectManager.WillBeDead());
			Assert.Equal(1, run.App.m_pScoreManager.GetNumMoves());
			// A real-time limit makes a level that never restarts fail instead of hanging.
			DateTime end = DateTime.Now.AddSeconds(10);
			while (run.App.m_pObjectManager.WillBeDead())
			{
				Assert.True(DateTime.Now < end, "no restart");
				run.Do("wait 0");
			}
			Assert.Equal(7, run.Mode);
			Assert.Equal(0, run.App.m_pScoreManager.GetNumMoves());
			Assert.Equal(start, PlayerPlace(run));

			// again, and a tap half a second after the ghost rises restarts it at once
			run.Do("down");
			end = DateTime.Now.AddSeconds(5);
			// The ghost must exist before the tap is timed from it.
			while (run.App.m_pObjectManager.m_pPlayerGhostObject == null)
			{
				Assert.True(DateTime.Now < end, "no ghost");
				run.Do("wait 0");
			}
			// 0.7 s is past the half second. The tap restarts at once, so the player is no longer
			// dead right after it.
			run.Do("wait 0.7", "press 400 600", "release 400 600");
			Assert.False(run.App.m_pObjectManager.WillBeDead());
			Assert.Equal(0, run.App.m_pScoreManager.GetNumMoves());
			Assert.Equal(start, PlayerPlace(run));
		}
	}

	// A move counts when a roll starts: not against a wall, not for a swipe under 40 px, not during a roll, not once dead.
	[Fact]
	public void AMoveCountsOnlyWhenARollStarts()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			ToLevelMenu(run);
			StartPlay(run, false);
			JScoreManager board = run.App.m_pScoreManager;
			int[] start = PlayerPlace(run);

			run.Do("up", "wait 0.5", "left", "wait 0.5");	// walls above and to the left
			// With walls above and to the left, 30 px is under the 40 px a swipe needs, and no
			// roll starts.
			Swipe(run, 30, 0);
			Assert.Equal(0, board.GetNumMoves());
			Assert.Equal(start, PlayerPlace(run));

			// Only the first Right counts.
			run.Do("right", "right", "wait 1.5");	// the second press comes while rolling
			Assert.Equal(1, board.GetNumMoves());
			Assert.NotEqual(start, PlayerPlace(run));

			run.Do("left", "wait 1.5", "down", "wait 1.5");	// back, then into the water
			// Right, Left and Down each started a roll.
			Assert.Equal(3, board.GetNumMoves());
			Assert.True(run.App.m_pObjectManager.WillBeDead());
			// Once the player is dead, input adds no moves.
			run.Do("right", "wait 0.5");
			Assert.Equal(3, board.GetNumMoves());
		}
	}
}
