// Stand-in of the Unity engine (objects, hierarchy, life cycle, coroutines, frames): not Unity, only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool IsNull(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Instantiate copies components field by field, so a list or object reference on a clone
		/// still points at the prefab's own, unlike Unity, which copies serialized fields and
		/// points references inside the copied object at the copies.
		/// </summary>
		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject may be passed here; a component throws InvalidCastException,
			// unlike Unity, which clones the component's object and returns the copied component.
			GameObject go = ((GameObject)original).Clone(null, "(Clone)");
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}

		public static void Destroy(Object obj, float t = 0f) { Host.destroys.Add((obj, Host.time + t)); }

		public static void DontDestroyOnLoad(Object obj) { ((obj as Component)?.gameObject ?? (GameObject)obj).keep = true; }
	}

	public sealed class GameObject : Object
	{
		/// <summary>
		/// Any string is taken as a tag here, unlike Unity, which throws for a tag that is not
		/// defined.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) Host.Added(b);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		internal IEnumerable<GameObject> Subtree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList())
				foreach (GameObject g in child.gameObject.Subtree()) yield return g;
		}

		public void SetActive(bool value) { Change(() => active = value); }

		public void SetActiveRecursively(bool value) { Change(() => { foreach (GameObject g in Subtree()) g.active = value; }); }

		// Flags change first; then each object whose place on screen changed hears of it.
		void Change(Action act)
		{
			HashSet<GameObject> was = Subtree().Where(g => g.activeInHierarchy).ToHashSet();
			act();
			if (asset) return;
			foreach (GameObject g in Subtree().ToList())
				if (g.activeInHierarchy != was.Contains(g)) Host.Activated(g, g.activeInHierarchy);
		}

		internal GameObject Clone(Transform parent, string suffix)
		{
			GameObject go = new GameObject(name + suffix) { tag = tag, active = active };
			go.transform.parent = parent;
			go.transform.local = transform.local;
			go.transform.rotation = transform.rotation;
			foreach (Component c in components.Where(c => !(c is Transform)))
				go.Attach((Component)c.Copy());
			foreach (Transform child in transform.children) child.gameObject.Clone(go.transform, "");
			return go;
		}

		// "Name" anywhere, "a/b" ending anywhere, "/a/b" from a root; active objects only.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Host.objects.ToList())
			{
				if (g.destroyed || !g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i > 0 && t.parent != null && t.parent.gameObject.name == parts[i - 1]) { t = t.parent; i--; }
				if (i == 0 && (!rooted || t.parent is null)) return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: setting it calls neither OnEnable nor OnDisable, unlike Unity,
		/// though a disabled script still gets no Update.
		/// </summary>
		public bool enabled = true;
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 local;
		public Quaternion rotation;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 world = position;
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			// World position is the parent's position plus the local offset; parent rotation and
			// scale are ignored, unlike Unity.
			get { return _parent is null ? local : _parent.position + local; }
			set { local = _parent is null ? value : value - _parent.position; }
		}

		// Inactive children are found too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
				if (t is null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enabledCalled, started;
		internal int enabledFrame = -1;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { routine.done = true; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;

		internal bool Ready()
		{
			if (wait is WaitForSeconds) return Host.time >= until;
			if (wait is Coroutine c) return c.done;
			if (wait is WWW w) return w.isDone;
			return Host.frame > frame;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>The host's side of the engine: scenes, prefabs, frames, input and what is printed.</summary>
	public static class Host
	{
		public const int FPS = 60;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> waking = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly List<(int frame, Action act)> later = new List<(int, Action)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static bool building;
		internal static string pendingLevel;
		internal static System.Random random = new System.Random();

		public static int frame;
		public static float time;
		public static bool quit;
		public static SystemLanguage language = Application.LanguageOf(System.Globalization.CultureInfo.CurrentUICulture);
		public static readonly List<string> output = new List<string>();
		public static readonly List<Exception> errors = new List<Exception>();
		public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }

		// input for the next frame
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool mouseDown;
		public static string key, button;
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static TouchScreenKeyboard keyboard;

		static string prefsPath;
		public static string PrefsPath { get { return prefsPath; } set { prefsPath = value; PlayerPrefs.Load(value); } }

		/// <summary>Ends every object and forgets scenes, prefabs, time, input and the stand-ins' state.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) if (g.transform.parent is null) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); waking.Clear(); coroutines.Clear(); destroys.Clear(); later.Clear();
			scenes.Clear(); prefabs.Clear(); output.Clear(); errors.Clear(); axes.Clear();
			pendingLevel = null; frame = 0; time = 0; quit = false; keyboard = null;
			touches = new Touch[0]; mouseDown = false; key = button = null;
			Time.timeScale = 1;
			Screen.width = 720; Screen.height = 1280;
			Application.loadedLevelName = "";
			Debug.unityLogger.logEnabled = true;
			PlayerPrefs.Load(prefsPath = null);
			ChartboostSDK.Chartboost.Reset();
			Services.Store.Reset();
			Services.Twitter.Reset();
		}

		public static void Print(string line)
		{
			output.Add(line);
			Console.WriteLine(line);
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach (GameObject g in prefab.Subtree()) { g.asset = true; objects.Remove(g); }
			prefabs[path] = prefab;
		}

		/// <summary>Loads a scene at once, as the engine does with the first one.</summary>
		public static void Start(string scene) { Load(scene); }

		public static void Run(float seconds)
		{
			for (int i = 0; i < (int)Math.Round(seconds * FPS) && !quit; i++) Frame();
		}

		public static void Frame()
		{
			frame++;
			foreach (MonoBehaviour b in behaviours.ToList())
				if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in behaviours.ToList())
				if (Live(b) && b.started && b.enabledFrame != frame) Call(b, "Update");

			foreach (GameObject g in objects.ToList())
			{
				Rigidbody2D body = g.GetComponent<Rigidbody2D>();
				if (body == null || body.isKinematic || !body.awake || !g.activeInHierarchy) continue;
				body.velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * Time.deltaTime);
				g.transform.position = g.transform.position + (Vector3)(body.velocity * Time.deltaTime);
			}

			foreach ((int frame, Action act) l in later.ToList())
				if (l.frame <= frame) { later.Remove(l); Guard(l.act); }

			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && c.Ready()) Step(c);
			coroutines.RemoveAll(c => c.done);

			foreach ((Object obj, float at) d in destroys.ToList())
				if (d.at <= time)
				{
					destroys.Remove(d);
					// Destroying a component removes its whole game object here, unlike Unity,
					// which removes only that component.
					DestroyNow((d.obj as Component)?.gameObject ?? (GameObject)d.obj);
				}

			time += Time.deltaTime;
			touches = new Touch[0]; mouseDown = false; key = button = null; axes.Clear();

			if (pendingLevel != null && !quit)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
		}

		/// <summary>The first object touches the second: its scripts hear of it while both colliders are on.</summary>
		public static void Contact(GameObject a, GameObject b)
		{
			Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
			if (ca == null || cb == null || !ca.enabled || !cb.enabled || !a.activeInHierarchy || !b.activeInHierarchy) return;
			foreach (MonoBehaviour m in a.components.OfType<MonoBehaviour>().ToList())
				if (Live(m))
				{
					// Only the first object's scripts are told, and the trigger call needs the
					// second collider to be the trigger; Unity tells both objects and uses the
					// trigger call when either collider is one.
					if (cb.isTrigger) Call(m, "OnTriggerEnter2D", cb);
					else Call(m, "OnCollisionEnter2D", new Collision2D(b));
				}
		}

		/// <summary>The player finishes typing on the on-screen keyboard.</summary>
		public static void Type(string text)
		{
			if (keyboard == null) return;
			keyboard.text = text;
			keyboard.done = true;
			keyboard.active = false;
		}

		internal static void After(float seconds, Action act) { later.Add((frame + (int)Math.Round(seconds * FPS), act)); }

		static void Load(string level)
		{
			foreach (GameObject g in objects.ToList())
				if (g.transform.parent is null && !g.keep) DestroyNow(g);
			Application.loadedLevelName = level;
			Print("[scene] " + level);
			building = true;
			try { scenes[level](); }
			finally { building = false; }
			List<MonoBehaviour> wake = waking.ToList();
			waking.Clear();
			foreach (MonoBehaviour b in wake)
				if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) Awaken(b);
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabledCalled && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Added(MonoBehaviour b)
		{
			behaviours.Add(b);
			if (building) waking.Add(b);
			else if (!b.gameObject.asset && b.gameObject.activeInHierarchy) Awaken(b);
		}

		static void Awaken(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
			if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Enable(b);
		}

		static void Enable(MonoBehaviour b)
		{
			if (b.enabledCalled) return;
			b.enabledCalled = true;
			b.enabledFrame = frame;
			Call(b, "OnEnable");
		}

		static void Disable(MonoBehaviour b)
		{
			if (b.enabledCalled)
			{
				b.enabledCalled = false;
				Call(b, "OnDisable");
			}
			foreach (Coroutine c in coroutines) if (c.owner == b) c.done = true;
		}

		internal static void Activated(GameObject g, bool on)
		{
			if (building) return;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (!on) Disable(b);
				else if (!b.awoken) Awaken(b);
				else if (b.enabled) Enable(b);
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			List<GameObject> all = go.Subtree().ToList();
			foreach (GameObject g in all)
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>())
				{
					Disable(b);
					if (b.awoken) Call(b, "OnDestroy");
				}
			go.transform.parent?.children.Remove(go.transform);
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
				objects.Remove(g);
				behaviours.RemoveAll(b => b.gameObject == g);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (!owner.gameObject.activeInHierarchy || owner.destroyed)
			{
				Print("[error] Coroutine couldn't be started because " + owner.gameObject.name + " is inactive");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more = false;
			Guard(() => more = c.routine.MoveNext());
			if (c.done) return;
			if (!more) { c.done = true; return; }
			c.wait = c.routine.Current;
			c.frame = frame;
			if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
		}

		internal static void Call(MonoBehaviour b, string message, params object[] args)
		{
			Type type = b.GetType();
			if (!messages.TryGetValue(type, out Dictionary<string, MethodInfo> found))
			{
				found = new Dictionary<string, MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!found.ContainsKey(m.Name)) found[m.Name] = m;
				messages[type] = found;
			}
			if (found.TryGetValue(message, out MethodInfo method)) Guard(() => method.Invoke(b, args));
		}

		// A fault in a script is printed and the game goes on, as in the engine.
		static void Guard(Action act)
		{
			try { act(); }
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException ? e.InnerException : e;
				errors.Add(inner);
				Print("[error] " + inner);
			}
		}
	}
}
