// The start: plays the engine's part. It loads _START, runs the frames and passes on what the player types.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string server = null, prefs = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		int width = 720, height = 1280;
		// Arguments are read as flag-value pairs; unknown flags and a last flag with no value are
		// skipped.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--screen")
			{
				// The value is WIDTHxHEIGHT: 1080x1920 gives 1080 by 1920; other forms throw out
				// of Main, since only Do catches parse errors.
				string[] size = args[i + 1].Split('x');
				width = int.Parse(size[0]);
				height = int.Parse(size[1]);
			}
			else if (args[i] == "--server") server = args[i + 1];
			else if (args[i] == "--prefs") prefs = Path.GetFullPath(args[i + 1]);
		}
		Begin(width, height, server ?? DefaultServer(), prefs);
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null) Do(line);
	}

	/// <summary>Opens the game as a player does: saved prefs, _START, then frames until the home screen (or for the given seconds).</summary>
	public static void Begin(int width, int height, string server, string prefs, float seconds = 1.5f)
	{
		// Reset goes first: it puts the screen back to 720x1280 and loads empty prefs, so the size
		// and PrefsPath, whose setter loads the file, come after it.
		Host.Reset();
		Screen.width = width;
		Screen.height = height;
		Host.PrefsPath = prefs;
		// The trailing slash is cut so Register's suffixes such as /_apps/{0}/ join with a single
		// slash.
		Scenes.Register(server.TrimEnd('/'));
		Host.Start("_START");
		Host.Run(seconds);
	}

	/// <summary>The file URL of stubs/server, found above the program's folder.</summary>
	public static string DefaultServer()
	{
		// Climbs from the program folder toward the root; the nearest folder with stubs/server
		// wins and is returned as a file URI.
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (Directory.Exists(Path.Combine(dir.FullName, "stubs", "server")))
				return new Uri(Path.Combine(dir.FullName, "stubs", "server")).AbsoluteUri;
		throw new DirectoryNotFoundException("stubs/server");
	}

	/// <summary>One typed command; each but wait and show is one frame of input.</summary>
	public static void Do(string line)
	{
		// Splits once, at the first space: "axis Horizontal 0.5" gives the command axis and the
		// argument "Horizontal 0.5".
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string arg = words.Length > 1 ? words[1].Trim() : "";
		try
		{
			// Input commands only set Host fields; the one Frame below reads them, and Frame
			// clears them at its end.
			switch (words[0])
			{
				case "tap": Host.touches = new[] { new Touch { position = Centre(arg), phase = TouchPhase.Began } }; break;
				case "click": Host.mousePosition = Centre(arg); Host.mouseDown = true; break;
				case "key": Host.key = arg; break;
				case "button": Host.button = arg; break;
				case "axis":
					string[] axis = arg.Split(' ');
					Host.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
					break;
				// jump and wait run their own frames and show only prints, so these return before
				// the Frame below.
				case "jump": Jump(float.Parse(arg, CultureInfo.InvariantCulture)); return;
				case "hit": Host.Contact(Find("Player"), Find(arg)); break;
				case "type": Host.Type(arg); break;
				case "wait": Host.Run(float.Parse(arg, CultureInfo.InvariantCulture)); return;
				case "show": Show(); return;
				default: Host.Print("[error] unknown command: " + words[0]); return;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
		{
			// Only bad arguments, unparsable numbers and missing words land here: the error is
			// printed and no frame runs.
			Host.Print("[error] " + e.Message);
			return;
		}
		Host.Frame();
	}

	// The touch is held, away from every button, then released.
	static void Jump(float seconds)
	{
		// A 0.5 s hold gives 30, so the loop runs 31 frames: Began, 29 Stationary, then Ended;
		// Math.Max keeps at least Began and Ended.
		int frames = Math.Max(1, (int)Math.Round(seconds * Host.FPS));
		for (int i = 0; i <= frames && !Host.quit; i++)
		{
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : TouchPhase.Stationary;
			// The top-right pixel misses every button: at 720x1280 the last grid cell's box
			// reaches x 705 and y about 1257.
			Host.touches = new[] { new Touch { position = new Vector2(Screen.width - 1, Screen.height - 1), phase = phase } };
			Host.Frame();
		}
	}

	static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null) throw new ArgumentException("no such object: " + path);
		return go;
	}

	static Vector2 Centre(string path)
	{
		GUITexture button = Find(path).GetComponent<GUITexture>();
		if (button == null) throw new ArgumentException("not a button: " + path);
		Vector3 p = button.transform.position;
		// Screen fraction times size, plus the inset's left edge and half its width: cell 16 on a
		// 720-wide screen gives 45 - 30 + 30 = 45 px.
		return new Vector2(p.x * Screen.width + button.pixelInset.x + button.pixelInset.width / 2, p.y * Screen.height + button.pixelInset.y + button.pixelInset.height / 2);
	}

	static void Show()
	{
		Host.Print("scene " + Application.loadedLevelName);
		foreach (GameObject go in Host.Objects.Where(g => g.activeInHierarchy))
		{
			GUIText text = go.GetComponent<GUIText>();
			if (text != null && text.enabled && text.text != "") Host.Print("  text " + PathOf(go) + ": " + text.text.Replace(Environment.NewLine, " | "));
			GUITexture button = go.GetComponent<GUITexture>();
			if (button != null && button.enabled) Host.Print("  button " + PathOf(go));
		}
	}

	static string PathOf(GameObject go)
	{
		// The path begins with a slash, as in /Managers/MsgBox/title, so GameObject.Find reads it
		// as rooted and the names show prints can be passed to tap.
		return (go.transform.parent == null ? "" : PathOf(go.transform.parent.gameObject)) + "/" + go.name;
	}
}
