/*
 * Stand-in for the Unity player: the frame loop, scene loading, taps and picking, and the engine
 * services that the scripts call (Time, Input, Screen, Application, Debug, PlayerPrefs, Resources,
 * SceneManager, Physics, Physics2D). A host drives it through Player.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		public const float step = 1f / 60f;
		internal static float time;
		internal static int frameCount;
		internal static bool loading;
		internal static string dataPath;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static List<(Action action, int frame)> later = new List<(Action, int)>();
		internal static GameObject tapTarget;
		internal static bool tapped;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Object[]> resources = new Dictionary<string, Object[]>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingScene;

		/// <summary>Starts an empty world whose saved data lives in dataPath, as a new run does.</summary>
		public static void Reset(string persistentDataPath)
		{
			time = 0;
			frameCount = 0;
			objects = new List<GameObject>();
			destroyQueue = new List<(Object, float)>();
			coroutines = new List<Coroutine>();
			invokes = new List<(MonoBehaviour, string, float)>();
			later = new List<(Action, int)>();
			scenes = new Dictionary<string, Action>();
			resources = new Dictionary<string, Object[]>();
			pendingScene = null;
			tapTarget = null;
			tapped = false;
			AudioListener.pause = false;
			dataPath = persistentDataPath;
			Directory.CreateDirectory(dataPath);
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void RegisterResources(string path, params Object[] items) { resources[path] = items; }

		internal static Object[] LoadResources(string path) { return resources.TryGetValue(path, out Object[] items) ? items : new Object[0]; }

		/// <summary>Takes a template object out of the world, as a prefab asset that only Instantiate copies.</summary>
		public static GameObject Prefab(GameObject template)
		{
			template.asset = true;
			objects.Remove(template);
			foreach (Transform child in template.transform.children)
				Prefab(child.gameObject);
			return template;
		}

		/// <summary>The objects that are active now, in creation order.</summary>
		public static IEnumerable<GameObject> ActiveObjects { get { return objects.Where(o => !o.destroyed && o.activeInHierarchy).ToList(); } }

		/// <summary>Queues a tap for the next frame, on an object or, with null, on empty space.</summary>
		public static void Tap(GameObject target)
		{
			tapTarget = target;
			tapped = true;
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject root in objects.Where(o => o.transform.parent is null && !o.keptOnLoad).ToList())
				root.MarkDestroyed();
			objects.RemoveAll(o => o.destroyed);
			int first = objects.Count;
			loading = true;
			scenes[name]();
			loading = false;
			Debug.Log("scene " + name + " loaded");
			foreach (GameObject o in objects.Skip(first).ToList())
				WakeOwn(o);
		}

		public static void Frame()
		{
			time += step;
			frameCount++;
			List<MonoBehaviour> scripts = objects.Where(o => !o.destroyed && o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.awoken && s.enabled).ToList();
			foreach (MonoBehaviour script in scripts.Where(s => !s.started && !s.destroyed))
			{
				script.started = true;
				Call(script, "Start");
			}
			foreach (MonoBehaviour script in scripts.Where(s => !s.destroyed && s.enabled && s.gameObject.activeInHierarchy))
				Call(script, "Update");
			foreach (var invoke in invokes.Where(i => i.at <= time).ToList())
			{
				invokes.Remove(invoke);
				if (!invoke.owner.destroyed)
					Call(invoke.owner, invoke.method);
			}
			foreach (Coroutine c in coroutines.Where(c => !c.atEndOfFrame && c.resumeAt <= time).ToList())
				Step(c);
			// Gravity is added once per frame, after Update, invokes and coroutines, and bodies
			// move without any collision, whereas Unity steps physics in FixedUpdate before
			// Update.
			foreach (Rigidbody body in objects.Where(o => !o.destroyed).Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null && !b.isKinematic))
			{
				body.velocity = body.velocity + new Vector3(0, -9.81f, 0) * step;
				body.transform.position = body.transform.position + body.velocity * step;
			}
			foreach (Coroutine c in coroutines.Where(c => c.atEndOfFrame).ToList())
				Step(c);
			foreach (var entry in later.Where(l => l.frame < frameCount).ToList())
			{
				later.Remove(entry);
				try { entry.action(); }
				catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message); }
			}
			foreach (var entry in destroyQueue.Where(d => d.at <= time).ToList())
			{
				destroyQueue.Remove(entry);
				entry.target.MarkDestroyed();
				if (entry.target is GameObject go)
					go.transform.SetParentLocal(null);
			}
			objects.RemoveAll(o => o.destroyed);
			tapped = false;
			tapTarget = null;
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		/// <summary>Runs an action at the end of the next frame.</summary>
		internal static void Later(Action action) { later.Add((action, frameCount)); }

		internal static void Wake(GameObject root)
		{
			if (root.asset || !root.activeInHierarchy)
				return;
			WakeOwn(root);
			foreach (Transform child in root.transform.children.ToList())
				Wake(child.gameObject);
		}

		static void WakeOwn(GameObject o)
		{
			if (o.asset || !o.activeInHierarchy)
				return;
			foreach (MonoBehaviour script in o.components.OfType<MonoBehaviour>().ToList())
				WakeScript(script);
		}

		internal static void WakeScript(MonoBehaviour script)
		{
			if (!script.awoken)
			{
				script.awoken = true;
				Call(script, "Awake");
			}
			if (script.enabled)
				Call(script, "OnEnable");
		}

		internal static void Step(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
			{
				coroutines.Remove(c);
				return;
			}
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
			if (!more)
			{
				coroutines.Remove(c);
				return;
			}
			c.atEndOfFrame = c.routine.Current is WaitForEndOfFrame;
			// Any yielded value other than WaitForSeconds or WaitForEndOfFrame, a nested coroutine
			// included, resumes on the next frame, unlike Unity, which waits for a yielded
			// coroutine to finish.
			c.resumeAt = time + (c.routine.Current is WaitForSeconds wait ? wait.seconds : step / 2);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo found))
			{
				for (Type t = type; found is null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				methods[(type, name)] = found;
			}
			return found;
		}

		internal static void Call(MonoBehaviour script, string name)
		{
			MethodInfo method = FindMethod(script.GetType(), name);
			if (method is null)
				return;
			try
			{
				method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { null });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + " in " + script.GetType().Name + "." + name + ": " + e.InnerException.Message);
			}
		}

		internal static bool Picks(int layerMask, Func<GameObject, bool> hasCollider)
		{
			return tapped && tapTarget != null && tapTarget.activeInHierarchy && hasCollider(tapTarget) && (layerMask & (1 << tapTarget.layer)) != 0;
		}
	}

	public static class Time
	{
		/// <summary>
		/// This is fixed at one step of 1/60 s per frame, whatever real time passes.
		/// </summary>
		public static float deltaTime { get { return Player.step; } }
		public static float time { get { return Player.time; } }
	}

	public static class Input
	{
		/// <summary>
		/// This is always the centre of the screen, not where a tap landed.
		/// </summary>
		public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Player.tapped; }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed here, whatever the window or device.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isShowingSplashScreen { get { return false; } }
		public static string persistentDataPath { get { return Player.dataPath; } }
		/// <summary>
		/// This only logs the URL, and nothing is opened.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("open URL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public static class Resources
	{
		public static Object[] LoadAll(string path) { return Player.LoadResources(path); }
	}

	/// <summary>Saved as key, type letter and value, one per line, in persistentDataPath/prefs.txt.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string File { get { return Path.Combine(Player.dataPath, "prefs.txt"); } }

		internal static void Load()
		{
			values = new Dictionary<string, string>();
			if (System.IO.File.Exists(File))
				foreach (string line in System.IO.File.ReadAllLines(File))
					values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
		}

		static void Set(string key, string typed)
		{
			values[key] = typed;
			// Every set rewrites the whole file at once, unlike Unity, which writes prefs to disk
			// on Save or on quit.
			System.IO.File.WriteAllLines(File, values.Select(v => v.Key + "\t" + v.Value));
		}

		static string Get(string key, char type)
		{
			return values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null;
		}

		public static int GetInt(string key) { return int.Parse(Get(key, 'i') ?? "0"); }
		public static float GetFloat(string key) { return float.Parse(Get(key, 'f') ?? "0", System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return Get(key, 's') ?? ""; }
		public static void SetInt(string key, int value) { Set(key, "i\t" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f\t" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s\t" + value); }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public struct RaycastHit2D
	{
		public Transform transform;
		public static implicit operator bool(RaycastHit2D hit) { return hit.transform != null; }
	}

	public static class Physics
	{
		/// <summary>
		/// The ray and maxDistance are ignored: a hit only means that this frame has a tap on an
		/// active object with an enabled Collider whose layer is in layerMask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			bool picked = Player.Picks(layerMask, o => o.GetComponent<Collider>() is Collider c && c.enabled);
			hit = new RaycastHit { transform = picked ? Player.tapTarget.transform : null };
			return picked;
		}
	}

	public static class Physics2D
	{
		/// <summary>
		/// The origin, direction and distance are ignored, as in Physics.Raycast.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			bool picked = Player.Picks(layerMask, o => o.GetComponent<Collider2D>() is Collider2D c && c.enabled);
			return new RaycastHit2D { transform = picked ? Player.tapTarget.transform : null };
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Player.RequestScene(sceneName); }
	}
}
