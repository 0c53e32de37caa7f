using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test opens the game from _START as a player does, with its own saved prefs.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();
	protected readonly string folder = Directory.CreateTempSubdirectory().FullName;

	protected GameTest()
	{
		GameManager.gameHighScore = 0;
		GameManager.isTV = false;
		GameManager.LANGUAGE = 2;
		Host.language = SystemLanguage.English;
	}

	public void Dispose()
	{
		File.Delete(prefs);
		Directory.Delete(folder, true);
	}

	protected void Start(string saved = "", int width = 720, int height = 1280, string server = null)
	{
		File.WriteAllText(prefs, saved);
		Program.Begin(width, height, server ?? Program.DefaultServer(), prefs);
		Assert.Equal("_HOME", Application.loadedLevelName);
	}

	/// <summary>A server folder of the test's own, with the given files.</summary>
	protected string Server(params (string path, string text)[] files)
	{
		foreach ((string path, string text) in files)
		{
			string file = Path.Combine(folder, path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
		}
		return new Uri(folder).AbsoluteUri;
	}

	protected static GameManager Game { get { return GameObject.Find("Managers").GetComponent<GameManager>(); } }

	protected static void Do(params string[] commands) { foreach (string c in commands) Program.Do(c); }

	protected static GameObject Find(string path) { return GameObject.Find(path); }

	protected static T Get<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

	protected static bool Printed(string text) { return Host.output.Any(l => l.Contains(text)); }

	protected void Play(int level = 1)
	{
		Do("tap /Home/button_play", "wait 1", "tap /LevelSelect/level_" + level, "wait 3");
		Assert.Equal(level.ToString(), Application.loadedLevelName);
	}

	/// <summary>A block of the given type placed ahead, as the level makes them.</summary>
	protected static GameObject Place(int type, float x)
	{
		GameObject block = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("1/" + type, typeof(GameObject)), new Vector3(x, 0, 0), Quaternion.identity);
		block.name = "placed";
		return block;
	}

	/// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
	protected static void Until(Func<bool> done, float seconds = 20)
	{
		for (int i = 0; i < seconds * Host.FPS && !done(); i++) Host.Frame();
		Assert.True(done());
	}

	/// <summary>Where the player lands on block n: its grip, or on type 5 its platform.</summary>
	protected static string Grip(int block)
	{
		return Find("/" + block + "/_collision_grip") != null ? "/" + block + "/_collision_grip" : "/" + block + "/platform/_collision_grip";
	}

	protected static void Fall() { Do("hit MainCamera/_fallout", "hit MainCamera/_reset"); }
}
