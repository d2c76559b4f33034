using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The main menu (keys, taps, back), the Options menu (sound, tips, language) and what of it is kept in options.save.
public class MenuTests
{
	// the visible labels with their place on the screen, as example/ prints them
	static List<(string text, float x, float y, dfLabel label)> Labels()
	{
		List<(string, float, float, dfLabel)> labels = new List<(string, float, float, dfLabel)>();
		foreach (dfControl c in GameObject.Find("DF UI Root").GetComponent<dfGUIManager>().Controls)
		{
			Labels(c, 0, 0, labels);
		}
		return labels;
	}

	static void Labels(dfControl c, float x, float y, List<(string, float, float, dfLabel)> labels)
	{
		if (!c.IsVisible)
		{
			return;
		}
		x += c.RelativePosition.x;
		y += c.RelativePosition.y;
		if (c is dfLabel label && label.Text.Length > 0)
		{
			labels.Add((label.Text, x, y, label));
		}
		foreach (dfControl child in c.Controls)
		{
			Labels(child, x, y, labels);
		}
	}

	// the texts on the screen (labels moved out above the screen are left out)
	static string[] OnScreen()
	{
		return Labels().Where(l => l.y >= 0).Select(l => l.text).ToArray();
	}

	// the texts of the selected item, in alphabetical order: drawn in the dark-board colour, the others in the
	// light-board one
	static string Highlighted()
	{
		uint rgb = Dfn.DARK_HORZ_BOARD_TEXT_COLORS._c1;
		return string.Join("|", Labels().Where(l => l.label.Color.r == Util.GET_RED(rgb) && l.label.Color.g == Util.GET_GREEN(rgb)
			&& l.label.Color.b == Util.GET_BLUE(rgb)).Select(l => l.text).OrderBy(t => t, StringComparer.Ordinal));
	}

	// the middle of the label, in the example's pointer coordinates (the screen is the canvas' size)
	static string Middle(string text)
	{
		var l = Labels().First(t => t.text == text);
		return (int)(l.x + l.label.Size.x / 2) + " " + (int)(l.y + l.label.Size.y / 2);
	}

	// the menu music: the first sound the game plays (the splash's theme) and the one it plays again on menus
	static AudioSource Theme()
	{
		return GameObject.Find("JSoundManager").GetComponent<AudioSource>();
	}

	// runs frames until the coin wipe between modes is over (keys count again)
	static void WaitForCoins(GameRun run)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!run.App.m_coinTransitionComplete)
		{
			Assert.True(DateTime.Now < end, "coin transition\n" + Player.Show());
			Player.Frames(0);
		}
	}

	// the game at the main menu, on the saves of the earlier run if given
	static GameRun Start(string dir = null)
	{
		return GameRun.AtMainMenu(dir);
	}

	[Fact]
	public void MainMenuArrowsMoveTheSelectorReturnOpensTheChosenMenuAndEscapeQuits()
	{
		using (GameRun run = Start())
		{
			Assert.Equal("Play", Highlighted());
			run.Do("down");
			Assert.Equal("Store", Highlighted());	// Continue and the bonus group are not shown: skipped
			run.Do("down");
			Assert.Equal("Options", Highlighted());
			run.Do("up");
			Assert.Equal("Store", Highlighted());
			run.Do("up", "up");
			Assert.Equal("Help", Highlighted());	// wraps round
			run.Do("up");
			Assert.Equal("Stats", Highlighted());
			run.Do("return");
			run.WaitForText("\"Leaderboards\"");
			run.Do("escape");
			run.WaitForText("\"Play\"");
			run.WaitForInput();
			Assert.Equal("Stats", Highlighted());
			run.Do("escape", "wait 1");
			Assert.True(Host.QuitRequested);
		}
	}

	[Fact]
	public void TapOnAMainMenuItemSelectsIt()
	{
		using (GameRun run = Start())
		{
			string at = Middle("Options");
			run.Do("press " + at);
			Assert.Equal("Options", Highlighted());	// the press moves the selector
			Assert.DoesNotContain("\"Sound\"", Player.Show());
			run.Do("release " + at);
			run.WaitForText("\"Select language\"");
		}
	}

	[Fact]
	public void OptionsSoundAndTipsAreKeptAcrossARestartAndTheVolumeIsReadBack()
	{
		string dir;
		using (GameRun run = Start())
		{
			dir = run.m_saveDir;
			run.Do("down", "down", "return");
			run.WaitForText("\"Select language\"");
			run.WaitForInput(1);
			Assert.Contains("Med", OnScreen());	// the defaults: medium volume, tips off
			Assert.Contains("Off", OnScreen());
			Assert.Equal(2f / 3, Theme().volume, 3);
			run.Do("right");
			Assert.Contains("High", OnScreen());
			Assert.Equal(4, run.App.m_pSoundManager.GetVolume());
			Assert.True(Theme().isPlaying);
			Assert.Equal(1f, Theme().volume, 3);
			run.Do("down", "right");
			Assert.Equal("On|Tips", Highlighted());
			Assert.True(run.App.m_pTipManager.TipsEnabled());
			run.Do("escape");	// leaving the menu saves the options
			run.WaitForText("\"Play\"");
		}
		using (GameRun run = Start(dir))
		{
			Assert.Equal(4, run.App.m_pSoundManager.GetVolume());	// JSoundManager.Load read the saved level back
			Assert.True(Theme().isPlaying);
			Assert.Equal(1f, Theme().volume, 3);
			Assert.True(run.App.m_pTipManager.TipsEnabled());
			run.Do("down", "down", "return");
			run.WaitForText("\"Select language\"");
			run.WaitForInput(1);
			string[] shown = OnScreen();
			Assert.Contains("High", shown);
			Assert.Contains("On", shown);
			Assert.DoesNotContain("Off", shown);
		}
	}

	// the Vibrate choice is unavailable where the device can't vibrate (here): left and right step over it; Off
	// stops the music, another level starts it again
	[Fact]
	public void SoundChoiceSkipsVibrateWithoutAVibratorAndOffStopsTheMusic()
	{
		using (GameRun run = Start())
		{
			Assert.False(SystemInfo.supportsVibration);
			run.Do("down", "down", "return");
			run.WaitForText("\"Select language\"");
			run.WaitForInput(1);
			run.Do("left");
			Assert.Equal("Low|Sound", Highlighted());
			Assert.Equal(1f / 3, Theme().volume, 3);
			run.Do("left");
			Assert.Equal("Off|Sound", Highlighted());
			Assert.Equal(0, run.App.m_pSoundManager.GetVolume());
			Assert.False(run.App.m_pSoundManager.IsSoundPlaying(34));
			run.Do("right");
			Assert.Equal("Low|Sound", Highlighted());
			Assert.Equal(2, run.App.m_pSoundManager.GetVolume());
			Assert.True(run.App.m_pSoundManager.IsSoundPlaying(34));
		}
	}

	// per language (TextMgr order): its name in the language menu, then Sound, Play, the first group's name and
	// the start of the How to play page in it
	static readonly string[][] LANGUAGES =
	{
		new[] { "English", "Sound", "Play", "1. Sunny Meadow", "How to play", "Swipe across" },
		new[] { "Español", "Sonido", "Jugar", "1. Prado soleado", "Cómo jugar", "Desliza el" },
		new[] { "Français", "Son", "Jouer", "1. Pré ensoleillé", "Comment jouer", "Glisse le" },
		new[] { "Italiano", "Suono", "Gioca", "1. Prato soleggiato", "Come giocare", "Scorri sullo" },
		new[] { "Deutsch", "Ton", "Spielen", "1. Sonnige Wiese", "Spielanleitung", "Wische über" },
	};

	[Fact]
	public void EachLanguageChoiceTurnsTheGameIntoThatLanguageAndIsKeptAcrossARestart()
	{
		string dir;
		int current = 0;
		using (GameRun run = Start())
		{
			dir = run.m_saveDir;
			run.Do("down", "down");	// Play -> Options
			foreach (int lang in new[] { 1, 2, 3, 0, 4 })
			{
				// Options, Select language, the language
				run.Do("return");
				run.WaitForText("\"" + LANGUAGES[current][1] + "\"");
				run.Do("down", "down", "return");
				run.WaitForText("\"Italiano\"");	// opens on the current language
				for (int i = current; i != lang; i = (i + 1) % 6)
				{
					run.Do("down");
				}
				run.Do("return");
				run.WaitForText("\"" + LANGUAGES[lang][1] + "\"");
				current = lang;

				// the main menu, the first group's name, the How to play page
				run.Do("escape");
				run.WaitForText("\"" + LANGUAGES[lang][2] + "\"");
				run.Do("up", "up", "return");
				run.WaitForText("\"" + LANGUAGES[lang][3] + "\"");
				run.Do("escape");
				run.WaitForText("\"" + LANGUAGES[lang][2] + "\"");
				run.Do("up", "return");
				run.WaitForText("\"" + LANGUAGES[lang][4] + "\"");
				run.Do("return");
				run.WaitForMode(8);
				run.WaitForText("\"" + LANGUAGES[lang][5]);
				WaitForCoins(run);
				run.Do("escape");
				run.WaitForMode(2);
				run.WaitForText("\"" + LANGUAGES[lang][4] + "\"");
				WaitForCoins(run);
				run.Do("escape");
				run.WaitForText("\"" + LANGUAGES[lang][2] + "\"");
				run.Do("up", "up");	// Help -> Options
			}
		}

		// German is kept, though the system language is now French (detection is only for a first start)
		string system = Environment.GetEnvironmentVariable("AGR_LANGUAGE");
		Environment.SetEnvironmentVariable("AGR_LANGUAGE", "French");
		try
		{
			using (GameRun run = Start(dir))
			{
				Assert.Contains("Spielen", OnScreen());
				Assert.Equal(4, run.App.m_language);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("AGR_LANGUAGE", system);
		}
	}
}
