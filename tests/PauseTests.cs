using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The pause menu in play (Esc), leaving a level saved and coming back with Continue, and peek mode.
public class PauseTests
{
	// from the main menu through Play, the group's and the level's menus and the splash, into play
	static void StartLevel(GameRun run, int group = 1, int level = 1)
	{
		run.Do("return", "wait 2");
		// Group and level count from 1, so the defaults press Right zero times and take the first
		// group and the first level.
		for (int i = 1; i < group; i++)
		{
			run.Do("right", "wait 1");
		}
		run.Do("return", "wait 2");
		for (int i = 1; i < level; i++)
		{
			run.Do("right", "wait 1");
		}
		run.Do("return");
		run.WaitForMode(5);
		run.WaitForText("Tap the screen");
		run.Do("return");
		run.WaitForMode(7);
		run.Do("wait 2");
	}

	// the top of a label, as example/ prints it
	static int LabelY(string screen, string text)
	{
		// The text goes into the pattern as is. A label that isn't on screen leaves the group
		// empty, and int.Parse then throws FormatException.
		return int.Parse(Regex.Match(screen, "\"" + text + "\" at -?\\d+,(-?\\d+)").Groups[1].Value);
	}

	static AARect PlayerPlace(GameRun run)
	{
		return new AARect(run.App.m_pObjectManager.m_pPlayerObject.m_sBRect);
	}

	// the left edge of the part of the level the window shows
	static int ViewX(GameRun run)
	{
		return run.App.m_pObjectManager.m_cView.m_sWindowBRectWC.x;
	}

	[Fact]
	public void PauseMenuResumesRestartsAndComesBackFromHelp()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			StartLevel(run);
			// Only the roll to the right counts as a move.
			run.Do("return", "right", "wait 2");
			Assert.Equal(1, run.App.m_pScoreManager.GetNumMoves());

			string screen = run.Do("escape", "wait 1");
			foreach (string item in new[] { "\"1-1 Paused\"", "\"Resume\"", "\"Restart\"", "\"Peek mode\"", "\"Sound\"" })
			{
				Assert.Contains(item, screen);
			}
			Assert.True(run.App.m_pTimer.Paused());

			screen = run.Do("return", "wait 1");	// Resume
			Assert.DoesNotContain("Paused", screen);

			// the left overlay button opens it too
			AARect button = run.App.m_leftOverlayButton.m_sBRect;
			// The centre of the overlay button: x 10 and dx 40 give 30.
			string at = (button.x + button.dx / 2) + " " + (button.y + button.dy / 2);
			Assert.Contains("\"1-1 Paused\"", run.Do("press " + at, "release " + at, "wait 1"));
			// Down from Resume lands on Restart. Restart zeroes the moves and the score and puts
			// the player back at 64,64.
			screen = run.Do("down", "return", "wait 1");	// Restart
			Assert.DoesNotContain("Paused", screen);
			Assert.Equal(0, run.App.m_pScoreManager.GetNumMoves());
			Assert.Equal(0, run.App.m_pScoreManager.Score());
			Assert.Equal("64,64", PlayerPlace(run).x + "," + PlayerPlace(run).y);

			run.Do("right", "wait 2");
			AARect place = PlayerPlace(run);
			screen = run.Do("escape", "wait 1", "down", "down", "down", "right", "wait 1");	// Tips (Peek mode is passed over: 1-1 fits the window)
			Assert.Contains("\"On\"", screen);
			Assert.True(run.App.m_pTipManager.TipsEnabled());
			run.Do("down", "return");	// Help
			// Help leaves play. Escape comes back to the pause menu with Help still selected and
			// the level left as it was.
			run.WaitForMode(8);
			Assert.Contains("\"How to play\"", run.WaitForText("How to play"));
			run.Do("wait 2", "escape");
			run.WaitForMode(7);
			screen = run.Do("wait 1");
			Assert.Contains("\"1-1 Paused\"", screen);
			Assert.Contains("\"Help\"", screen);
			Assert.Equal(1, run.App.m_pScoreManager.GetNumMoves());
			// place was read after the roll ended, so an equal rectangle shows Help didn't reset
			// the level.
			Assert.True(place.RectsAreEqual(PlayerPlace(run)));

			Assert.DoesNotContain("Paused", run.Do("escape", "wait 1"));
		}
	}

	[Fact]
	public void ExitSavesTheLevelAndContinueResumesItAfterARestart()
	{
		string saveDir;
		int score, time;
		AARect place;
		using (GameRun run = GameRun.AtMainMenu())
		{
			saveDir = run.m_saveDir;
			StartLevel(run);
			run.Do("return", "right", "wait 2");
			score = run.App.m_pScoreManager.Score();
			place = PlayerPlace(run);
			// Time is read once paused, so it should equal the value restored by Continue.
			run.Do("escape", "wait 1");
			time = run.App.m_pScoreManager.Time();
			// Both must be non-zero, or a fresh level would pass the comparisons after Continue.
			Assert.True(score > 0 && time > 0);
			// Up from Resume wraps to the last item.
			Assert.Contains("\"Save and exit\"", run.Do("up", "wait 1"));
			run.Do("return");
			run.WaitForMode(2);
			// Two Escapes back out of the level and group menus to the main menu.
			string screen = run.Do("wait 2", "escape", "wait 2", "escape", "wait 2");
			Assert.Contains("\"Continue\"", screen);
		}
		using (GameRun run = GameRun.AtMainMenu(saveDir))
		{
			Assert.Contains("\"Continue\"", run.Do());
			// Continue is the second item.
			run.Do("down", "return");
			run.WaitForMode(5);
			Assert.Contains("\"Level 1-1\"", run.WaitForText("Tap the screen"));
			run.Do("return");
			run.WaitForMode(7);
			run.Do("wait 1");
			Assert.Equal(1, run.App.m_pScoreManager.Group());
			Assert.Equal(1, run.App.m_pScoreManager.Level());
			Assert.Equal(1, run.App.m_pScoreManager.GetNumMoves());
			Assert.Equal(score, run.App.m_pScoreManager.Score());
			Assert.Equal(time, run.App.m_pScoreManager.Time());
			Assert.True(place.RectsAreEqual(PlayerPlace(run)));

			// the rest of 1-1's solution (Right, Down, Left) takes the last coins where they were left
			run.Do("down", "wait 2", "left", "wait 2");
			// The restored move plus the two made here.
			Assert.Equal(3, run.App.m_pScoreManager.GetNumMoves());
			Assert.True(run.App.m_pObjectManager.GotLastCoin());
		}
	}

	[Fact]
	public void PeekModePansTheViewWithTheArrowsAndReturnLeavesIt()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			// This is set before the menus are walked, so 2-2 can be started.
			run.App.m_pGameData.SetUnlockAllLevels(true);	// as the store's Unlock all levels does: 2-2 is bigger than the window
			StartLevel(run, 2, 2);
			Assert.Equal(2, run.App.m_pScoreManager.Group());
			Assert.Equal(2, run.App.m_pScoreManager.Level());
			AARect window = run.App.m_pObjectManager.GetWindowBRectSC();
			int x = ViewX(run);
			// While peek mode is off, its label sits at or below the bottom edge of the window.
			Assert.True(LabelY(run.Do(), "PEEK MODE") >= window.y + window.dy);

			// On a level bigger than the window Peek mode isn't passed over, so two Downs reach
			// it.
			string screen = run.Do("escape", "wait 1", "down", "down", "return", "wait 1");	// Peek mode
			Assert.DoesNotContain("Paused", screen);
			Assert.True(LabelY(screen, "PEEK MODE") < window.y + window.dy);

			// an arrow held down pans the view and doesn't roll the armadillo
			Input.SetKey("right", true);
			Player.Frames(0.5);
			Input.SetKey("right", false);
			Player.Frames(0);
			Assert.True(ViewX(run) > x);
			Assert.Equal(0, run.App.m_pScoreManager.GetNumMoves());

			screen = run.Do("return", "wait 1");
			Assert.True(LabelY(screen, "PEEK MODE") >= window.y + window.dy);
			// Leaving peek mode puts the view back where it was.
			Assert.Equal(x, ViewX(run));
			run.Do("right", "wait 2");
			// After peek mode, an arrow rolls the armadillo again.
			Assert.Equal(1, run.App.m_pScoreManager.GetNumMoves());
		}
	}

	[Fact]
	public void ContinueAndPeekModeAreOfferedOnlyWhenTheyApply()
	{
		using (GameRun run = GameRun.AtMainMenu())
		{
			Assert.DoesNotContain("\"Continue\"", run.Do());	// nothing saved yet
			StartLevel(run);
			Assert.False(run.App.m_pTimer.Started());

			// 1-1 fits the window: Peek mode is passed over to Sound, and Space doesn't start it
			string screen = run.Do("escape", "wait 1", "down", "down", "return", "wait 1");
			Assert.Contains("\"1-1 Paused\"", screen);
			Assert.Contains("\"High\"", screen);
			AARect window = run.App.m_pObjectManager.GetWindowBRectSC();
			// Escape closes the pause menu first, so Space is pressed in play.
			screen = run.Do("escape", "wait 1", "space", "wait 1");
			Assert.True(LabelY(screen, "PEEK MODE") >= window.y + window.dy);

			// left before the timer started: nothing to continue
			Assert.False(run.App.m_pTimer.Started());
			// Up wraps from Resume to Save and exit.
			run.Do("escape", "wait 1", "up", "return");
			run.WaitForMode(2);
			screen = run.Do("wait 2", "escape", "wait 2", "escape", "wait 2");
			Assert.Contains("\"Play\"", screen);
			Assert.DoesNotContain("\"Continue\"", screen);
		}
	}
}
