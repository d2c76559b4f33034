// Does Unity's part for the game: builds the scene objects the code looks up, runs Start once and then Update
// every frame at about 60 frames a second of real time, takes the player's commands from standard input, one a
// line, and prints what the screen shows.
//   up down left right return escape backspace space w a s d   a key pressed and released
//   press X Y | drag X Y | release X Y                          the mouse, in screen pixels from the top left
//   wait SECONDS | size W H | pause | resume | screen | quit
// Settings: AGR_SAVE_DIR (the save folder, default ./save), AGR_SCREEN (the screen size, e.g. 800x1024).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Player
{
	/// <summary>
	/// Frame n is due n/60 s after Start, so frame 120 falls at 2.0 s; when the loop runs late it
	/// skips the sleep and runs frames back to back until it catches up.
	/// </summary>
	const double FRAME_SECONDS = 1.0 / 60;

	static readonly Stopwatch s_clock = new Stopwatch();
	static long s_frames;

	// a new scene with the game in it, after its first frame
	public static void Start()
	{
		// The objects below are created by name, because the game code and Show look them up with
		// GameObject.Find.
		Host.Reset();
		string size = Environment.GetEnvironmentVariable("AGR_SCREEN");
		if (!string.IsNullOrEmpty(size))
		{
			string[] wh = size.Split('x');
			// AGR_SCREEN must be two integers joined by 'x', as in 800x1024; any other form throws
			// here.
			Screen.SetSize(int.Parse(wh[0]), int.Parse(wh[1]));
		}
		new GameObject("DF UI Root").AddComponent<dfGUIManager>();
		new GameObject("UI Camera").AddComponent<Camera>();
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("GoogleAnalyticsManager").AddComponent<GoogleAnalyticsV3>();
		new GameObject("UnityEntry").AddComponent<UnityEntry>();
		s_clock.Restart();
		s_frames = 0;
		// Start ends after exactly one frame, so the first command sees a scene that has already
		// run Start and one Update.
		Frames(0);
	}

	// runs frames for the given real time (at least one), 60 a second
	public static void Frames(double seconds)
	{
		double end = s_clock.Elapsed.TotalSeconds + seconds;
		// A do-while, so even Frames(0) runs one frame; every command that changes input relies on
		// this to let the game see it.
		do
		{
			double next = (s_frames + 1) * FRAME_SECONDS;
			double now = s_clock.Elapsed.TotalSeconds;
			if (next > now)
			{
				Thread.Sleep(TimeSpan.FromSeconds(next - now));
			}
			Host.Step();
			s_frames++;
		}
		while (s_clock.Elapsed.TotalSeconds < end && !Host.QuitRequested);
	}

	// one command; false once the program has quit
	public static bool Command(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
		{
			// A blank line runs no frame.
			return !Host.QuitRequested;
		}
		switch (w[0])
		{
			case "press":
			case "drag":
			case "release":
				if (!Numbers(w, 2))
				{
					break;
				}
				// Screen y counts down from the top and Unity's counts up from the bottom: with a
				// height of 1024, y 0 becomes 1023 and y 1023 becomes 0.
				Input.SetMouse(w[0] != "release", Number(w[1]), Screen.height - 1 - Number(w[2]));
				Frames(0);
				break;
			case "wait":
				if (!Numbers(w, 1))
				{
					break;
				}
				Frames(Number(w[1]));
				break;
			case "size":
				if (!Numbers(w, 2))
				{
					break;
				}
				Screen.SetSize((int)Number(w[1]), (int)Number(w[2]));
				Frames(0);
				break;
			case "pause":
			case "resume":
				Host.SendMessage("OnApplicationPause", w[0] == "pause");
				Frames(0);
				break;
			case "screen":
				Console.Write(Show());
				break;
			case "quit":
				Host.QuitRequested = true;
				break;
			default:
				// The key is down for one frame and up for the next, so the game sees both the
				// press and the release.
				Input.SetKey(w[0], true);
				Frames(0);
				Input.SetKey(w[0], false);
				Frames(0);
				break;
		}
		return !Host.QuitRequested;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// whether the command has at least count arguments after its name, each a number
	static bool Numbers(string[] w, int count)
	{
		// The name plus count arguments are needed: with count 2, "press 5" has two words and
		// fails.
		if (w.Length <= count)
		{
			return false;
		}
		for (int i = 1; i <= count; i++)
		{
			float f;
			// These are the same styles float.Parse applies by default, so any word accepted here
			// also parses in Number.
			if (!float.TryParse(w[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f))
			{
				return false;
			}
		}
		return true;
	}

	// the current mode, then each visible label's text and each visible sprite's name with its place, in drawing order
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		AAModeMgr mgr = AGR.get().m_modeMgr;
		sb.AppendLine("mode " + mgr.GetCurrentModeId() + " " + mgr.m_currentMode?.GetType().Name);
		IList<dfControl> layers = GameObject.Find("DF UI Root").GetComponent<dfGUIManager>().Controls;
		// the board first: the world sprites the main camera draws (the UI camera those on its layer), by sorting layer and order
		List<string> layerNames = layers.Select(c => c.name).ToList();
		Camera uiCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
		foreach (MeshRenderer r in Object.FindObjectsOfType<MeshRenderer>()
			.Where(r => r.gameObject.activeInHierarchy && (r.sharedMaterial == null || r.sharedMaterial.color.a > 0))
			.OrderBy(r => layerNames.IndexOf(r.sortingLayerName)).ThenBy(r => r.sortingOrder))
		{
			Camera camera = r.gameObject.layer == Dfn.UI_CAMERA_LAYER ? uiCamera : Camera.main;
			Vector3 p = camera.WorldToScreenPoint(r.transform.position);
			// p.y counts up from the bottom, so the test keeps 1..height, and height - p.y turns
			// it into 0..height-1 from the top.
			if (p.x >= 0 && p.x < Screen.width && p.y > 0 && p.y <= Screen.height)
			{
				sb.AppendLine("  <" + r.gameObject.name + "> at " + (int)p.x + "," + (int)(Screen.height - p.y));
			}
		}
		foreach (dfControl c in layers)
		{
			Show(c, 0, 0, sb);
		}
		return sb.ToString();
	}

	static void Show(dfControl c, float x, float y, StringBuilder sb)
	{
		// Positions are relative to the parent, so they add up down the tree.
		x += c.RelativePosition.x;
		y += c.RelativePosition.y;
		// hidden, see-through, of no size or wholly off the screen: not shown
		if (!c.IsVisible || c.Opacity <= 0 || c.Width <= 0 || c.Height <= 0
			|| x + c.Width <= 0 || y + c.Height <= 0 || x >= Screen.width || y >= Screen.height)
		{
			return;
		}
		string at = " at " + (int)x + "," + (int)y;
		if (c is dfLabel label && label.Text.Length > 0)
		{
			sb.AppendLine("  \"" + label.Text.Replace("\n", "\\n") + "\"" + at);
		}
		else if (c is dfSprite sprite && !string.IsNullOrEmpty(sprite.SpriteName))
		{
			sb.AppendLine("  [" + sprite.SpriteName + "]" + at);
		}
		else if (c is dfTextureSprite)
		{
			sb.AppendLine("  [" + c.name + "]" + at);
		}
		foreach (dfControl child in c.Controls)
		{
			Show(child, x, y, sb);
		}
	}
}

public static class Program
{
	public static void Main()
	{
		BlockingCollection<string> lines = new BlockingCollection<string>();
		// Input is read on its own thread so frames keep running while no line arrives; being a
		// background thread, it never keeps the process alive.
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Player.Start();
		// The loop ends on quit, or once input is closed and every line read has been taken.
		while (!Host.QuitRequested && !lines.IsCompleted)
		{
			string line;
			if (lines.TryTake(out line))
			{
				Player.Command(line);
			}
			else
			{
				Player.Frames(0);
			}
		}
		// OnDisable goes out once, after the last frame.
		Host.SendMessage("OnDisable");
	}
}
