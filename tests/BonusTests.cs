using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;

// Bonus levels (J8, S1) come from the S3 server; here its stand-in is python3's http.server serving stubs/s3.
public class BonusTests
{
	[Fact]
	public void DownloadsTheBonusLevelsThenKeepsThemOnNotModified()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		ProcessStartInfo info = new ProcessStartInfo("python3", "-u -m http.server -b 127.0.0.1 -p HTTP/1.1 -d stubs/s3 " + port);
		info.WorkingDirectory = RepoDir();
		info.RedirectStandardError = true;
		info.RedirectStandardOutput = true;
		StringBuilder log = new StringBuilder();
		Process server = Process.Start(info);
		server.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
		server.BeginErrorReadLine();
		string s3 = Environment.GetEnvironmentVariable("AGR_S3_URL");
		try
		{
			WaitFor(() => { try { new TcpClient("127.0.0.1", port).Dispose(); return true; } catch (SocketException) { return false; } });
			Environment.SetEnvironmentVariable("AGR_S3_URL", "http://127.0.0.1:" + port + "/");
			string saveDir;
			using (GameRun run = GameRun.AtMainMenu())
			{
				Assert.Contains("\"Treasure Hunt\"", run.Do());
				Assert.True(File.Exists(Dfn.BONUS_LEVELS_FILE_NAME));
				Assert.Contains("\"T-1. The Pond\"", run.Do("down", "wait 1", "return", "wait 2"));
				run.Do("return");
				run.WaitForMode(5);
				Assert.Contains("\"Level T-1\"", run.WaitForText("Tap the screen"));
				saveDir = run.m_saveDir;
			}
			WaitFor(() => { lock (log) return log.ToString().Contains("levels.txt HTTP/1.1\" 200"); });
			using (GameRun run = GameRun.AtMainMenu(saveDir))
			{
				WaitFor(() => { lock (log) return log.ToString().Contains("levels.txt HTTP/1.1\" 304"); });
				Assert.Contains("\"Treasure Hunt\"", run.Do());
			}
		}
		finally
		{
			server.Kill();
			server.WaitForExit(5000);
			Environment.SetEnvironmentVariable("AGR_S3_URL", s3);
			File.Delete(Dfn.BONUS_LEVELS_FILE_NAME);	// the save files' folder is fixed for the process (Dfn)
		}
	}

	[Fact]
	public void StartsWithoutTheBonusItemWhenTheServerCantBeReached()
	{
		string s3 = Environment.GetEnvironmentVariable("AGR_S3_URL");
		Environment.SetEnvironmentVariable("AGR_S3_URL", "http://127.0.0.1:9/");
		try
		{
			using (GameRun run = GameRun.AtMainMenu())
			{
				string screen = run.Do();
				Assert.Contains("\"Store\"", screen);
				Assert.DoesNotContain("Treasure Hunt", screen);
				Assert.False(File.Exists(Dfn.BONUS_LEVELS_FILE_NAME));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("AGR_S3_URL", s3);
		}
	}

	// the folder holding stubs/: above the test program, else (built with another artifacts path) above this file
	static string RepoDir([CallerFilePath] string source = "")
	{
		foreach (string start in new[] { AppContext.BaseDirectory, source })
		{
			for (string dir = start; dir != null; dir = Path.GetDirectoryName(dir))
			{
				if (Directory.Exists(Path.Combine(dir, "stubs")))
				{
					return dir;
				}
			}
		}
		return null;
	}

	static void WaitFor(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done())
		{
			Assert.True(DateTime.Now < end, "timed out");
			System.Threading.Thread.Sleep(50);
		}
	}
}
