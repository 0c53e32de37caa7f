// Stand-in of the Unity engine (values, input, screen, files, sound, physics, GUI): not Unity, only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator *(Vector2 v, float f) { return new Vector2(v.x * f, v.y * f); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>Scaled, as in the engine: 1/60 of a second times timeScale.</summary>
		public static float deltaTime { get { return timeScale / Host.FPS; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Width and height can be set here, unlike Unity's read-only Screen size; they start at
		/// 720 by 1280.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public static class QualitySettings
	{
		/// <summary>
		/// The body is empty, so nothing changes, while Unity switches to the given quality level.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public enum SystemLanguage { Unknown, Dutch, English, French, German, Hungarian, Indonesian, Italian, Japanese, Korean, Portuguese, Spanish, Turkish, Vietnamese }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate;
		public static SystemLanguage systemLanguage { get { return Host.language; } }

		static readonly string[] codes = { "nl", "en", "fr", "de", "hu", "id", "it", "ja", "ko", "pt", "es", "tr", "vi" };

		internal static SystemLanguage LanguageOf(CultureInfo culture)
		{
			int i = Array.IndexOf(codes, culture.TwoLetterISOLanguageName);
			return i < 0 ? SystemLanguage.English : (SystemLanguage)(i + 1);
		}

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.pendingLevel = name; }

		public static void Quit()
		{
			foreach (MonoBehaviour b in Host.behaviours.ToList())
				Host.Call(b, "OnApplicationQuit");
			Host.Print("[quit]");
			Host.quit = true;
		}

		public static void OpenURL(string url) { Host.Print("[open URL] " + url); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static Touch[] touches { get { return Host.touches; } }
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
		/// <summary>
		/// Only button 0 can read as pressed here; Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }
		/// <summary>
		/// GetKey and GetKeyDown test the same current key, and GetButton and GetButtonDown the
		/// same current button, while in Unity the Down forms hold only in the frame of the press.
		/// </summary>
		public static bool GetKey(KeyCode key) { return GetKeyDown(key.ToString()); }
		public static bool GetKeyDown(string name) { return string.Equals(Host.key, name, StringComparison.OrdinalIgnoreCase); }
		public static float GetAxis(string name) { return Host.axes.TryGetValue(name, out float v) ? v : 0; }
		public static bool GetButton(string name) { return Host.button == name; }
		public static bool GetButtonDown(string name) { return Host.button == name; }
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		public string text;
		public bool active = true, done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type)
		{
			Host.Print("[keyboard] open");
			return Host.keyboard = new TouchScreenKeyboard { text = text };
		}
	}

	public class Logger
	{
		public bool logEnabled = true;
	}

	public static class Debug
	{
		public static readonly Logger unityLogger = new Logger();
		public static void Log(object message) { if (unityLogger.logEnabled) Host.Print("[log] " + message); }
	}

	public static class Random
	{
		/// <summary>max is left out.</summary>
		public static int Range(int min, int max) { return max > min ? Host.random.Next(min, max) : min; }
		/// <summary>
		/// NextDouble stays below 1, so max itself never comes back, whereas Unity's float Range
		/// can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)Host.random.NextDouble() * (max - min); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public byte[] bytes;
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>A prefab the host registered, else a text asset from Resources/ beside the program.</summary>
		public static Object Load(string path, Type type)
		{
			if (Host.prefabs.TryGetValue(path, out Object prefab) && type.IsInstanceOfType(prefab)) return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file)) return new TextAsset { name = path, text = File.ReadAllText(file) };
			return null;
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }

		/// <summary>Writes every key to the host's file, one "key type value" a line.</summary>
		public static void Save()
		{
			if (Host.PrefsPath == null) return;
			File.WriteAllLines(Host.PrefsPath, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "int" : "float") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
		}

		internal static void Load(string path)
		{
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string[] f in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(f => f.Length == 3))
				values[f[0]] = f[1] == "int" ? (object)int.Parse(f[2], CultureInfo.InvariantCulture) : float.Parse(f[2], CultureInfo.InvariantCulture);
		}
	}

	/// <summary>http(s) through HttpClient; file:// read from disk at once.</summary>
	public class WWW : IDisposable
	{
		/// <summary>
		/// Requests here fail after 10 seconds, which error reports as "timed out"; Unity's WWW
		/// sets no such limit.
		/// </summary>
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> task;
		readonly byte[] bytes;
		readonly string failure;

		public WWW(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile) bytes = File.ReadAllBytes(uri.LocalPath);
				else task = http.GetByteArrayAsync(uri);
			}
			catch (Exception e) { failure = e.Message; }
		}

		public bool isDone { get { return task == null || task.IsCompleted; } }

		public string error
		{
			get
			{
				if (task == null) return failure;
				if (task.IsFaulted) return task.Exception.InnerException.Message;
				return task.IsCanceled ? "timed out" : null;
			}
		}

		byte[] data { get { return task == null ? bytes : task.IsCompletedSuccessfully ? task.Result : null; } }

		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

		/// <summary>
		/// The texture only holds the downloaded bytes, while Unity decodes them into an image.
		/// </summary>
		public Texture2D texture { get { return data == null ? null : new Texture2D { bytes = data }; } }

		/// <summary>
		/// The body is empty, so a request still running goes on, while Unity's Dispose aborts it.
		/// </summary>
		public void Dispose() { }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
		public Vector2 pixelOffset;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color;
		public Rect pixelInset;

		/// <summary>Inside (position.x*width + inset.x, position.y*height + inset.y, inset.width, inset.height).</summary>
		public bool HitTest(Vector3 point)
		{
			Vector3 p = transform.position;
			float x = p.x * Screen.width + pixelInset.x, y = p.y * Screen.height + pixelInset.y;
			return point.x >= x && point.x < x + pixelInset.width && point.y >= y && point.y < y + pixelInset.height;
		}
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	/// <summary>Remembers the clip played; nothing moves.</summary>
	public class Animation : Behaviour
	{
		public string playing;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public void Play() { playing = "default"; }
		public void Play(string clip) { playing = clip; }
		public void Stop() { playing = null; }

		public AnimationState this[string clip]
		{
			get
			{
				if (!states.TryGetValue(clip, out AnimationState s)) states[clip] = s = new AnimationState();
				return s;
			}
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// This is a plain field that only Play and Stop change, so it stays true after a clip
		/// would end; Unity's isPlaying is read-only and turns false when the clip ends.
		/// </summary>
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Prints the clip's name and volume and plays nothing.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volume) { Host.Print(string.Format(CultureInfo.InvariantCulture, "[sound] {0} {1}", clip.name, volume)); }
	}

	/// <summary>An awake body that is not kinematic moves by its velocity under gravity each frame.</summary>
	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		internal bool awake = true;
		Vector2 _velocity;

		public Vector2 velocity { get { return _velocity; } set { _velocity = value; awake = true; } }
		public void Sleep() { awake = false; _velocity = new Vector2(); }
		public void WakeUp() { awake = true; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D { }

	public class Collision2D
	{
		public GameObject gameObject { get; }
		public Transform transform { get { return gameObject.transform; } }
		internal Collision2D(GameObject other) { gameObject = other; }
	}

	public static class Social
	{
		public static SocialPlatforms.ISocialPlatform Active { get; set; }
		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievement, double progress, Action<bool> callback) { Active.ReportProgress(achievement, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievement, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	/// <summary>Nothing of Game Center is called; the namespace only has to exist.</summary>
	public class GameCenterPlatform { }
}
