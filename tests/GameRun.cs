using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one scene per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as example/ does, with its own save folder, and drives it with the example's commands.
public sealed class GameRun : IDisposable
{
	// the game fixes its save file names once a process (Dfn), so the tests share one save folder
	static readonly string s_saveDir = Path.Combine(Path.GetTempPath(), "agr-test-" + Guid.NewGuid().ToString("N"));

	public readonly string m_saveDir = s_saveDir;

	// a first start on an empty save folder; given the folder of an earlier run, a start that keeps its saves
	public GameRun(string saveDir = null)
	{
		Environment.SetEnvironmentVariable("AGR_SAVE_DIR", s_saveDir);
		if (saveDir == null && Directory.Exists(s_saveDir))
		{
			Directory.Delete(s_saveDir, true);
			Directory.CreateDirectory(s_saveDir);
		}
		if (Environment.GetEnvironmentVariable("AGR_S3_URL") == null)
		{
			Environment.SetEnvironmentVariable("AGR_S3_URL", "http://127.0.0.1:9/");	// no S3 server: the game plays without bonus levels
		}
		// a new process starts with the game's object pools empty
		JList.m_textPool.Clear();
		JObjectManager.m_floatyPool.Clear();
		JObjectManager.m_subFloatyPool.Clear();
		foreach (string pool in new[] { "m_horzBoardPool", "m_vertBoardPool", "m_woodFramePool", "m_paperFramePool" })
		{
			((System.Collections.IList)typeof(JListHelper).GetField(pool, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		}
		Player.Start();
	}

	public static GameRun AtMainMenu(string saveDir = null)
	{
		GameRun run = new GameRun(saveDir);
		run.WaitForMode(2);
		run.WaitForInput();
		return run;
	}

	public AGR App { get { return AGR.get(); } }

	public int Mode { get { return App.m_modeMgr.GetCurrentModeId(); } }

	// the example's commands, one after another; then what the screen shows
	public string Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			Player.Command(c);
		}
		return Player.Show();
	}

	// runs frames until the mode is reached (fails after the timeout)
	public void WaitForMode(int mode, double seconds = 15)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (Mode != mode || App.m_modeMgr.m_currentMode.m_modeState == AAMode.STATE_ENDED)
		{
			Assert.True(DateTime.Now < end, "mode " + Mode + ", waiting for " + mode + "\n" + Player.Show());
			Player.Frames(0);
		}
	}

	// runs frames until the screen takes input again (the coin transition and the menu's motion are over)
	public void WaitForInput(double seconds = 2)
	{
		Player.Frames(seconds);
	}

	// the screen as the example prints it, until it shows the text (fails after the timeout)
	public string WaitForText(string text, double seconds = 15)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		string screen;
		while (!(screen = Player.Show()).Contains(text))
		{
			Assert.True(DateTime.Now < end, "waiting for \"" + text + "\"\n" + screen);
			Player.Frames(0);
		}
		return screen;
	}

	public void Dispose()
	{
		Host.SendMessage("OnDisable");
		Host.Reset();
	}
}
