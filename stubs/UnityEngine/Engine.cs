// Stand-in for the engine (UnityEngine): the player loop. Engine (the host-facing frame runner:
// scenes, prefab assets, messages by name, coroutines, end-of-frame Destroy), Time, Application,
// Debug and coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the imitated player loop. Step advances the clock by FrameTime and runs, in order,
	/// FixedUpdate, trigger checks, Start, Update, coroutines, LateUpdate, end-of-frame coroutines,
	/// queued destroys and a queued scene load. Messages are found by name through cached
	/// reflection and invoked by Call, which prints exceptions and turns returned enumerators into
	/// coroutines. LoadScene destroys non-kept roots and lets the host's BuildScene fill the scene
	/// while Building holds back Awake; it then awakes every active live behaviour at once.
	/// </summary>
	public static class Engine
	{
		public static float FrameTime = 1f / 30f;
		public static string[] SceneNames;
		public static Func<string, bool> BuildScene;
		public static Func<string, GameObject> LoadPrefab;
		public static Action<string> Output = Console.WriteLine;
		public static bool Building { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static string pendingLoad;
		internal static double now;
		internal static int frame;

		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.assetRoot = true;
			return go;
		}

		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => o.Live).ToList(); }

		public static void Run(float seconds)
		{
			double end = now + seconds - 1e-6;
			while (now < end) Step();
		}

		public static void Step()
		{
			frame++;
			now += FrameTime;
			Time.deltaTime = FrameTime;
			// FixedUpdate runs exactly once per frame with the same delta as Update, while Unity
			// runs it zero or more times per frame on its own fixed timestep.
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Runs(b)) Call(b, "FixedUpdate");
			Physics.Triggers();
			Starts();
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Runs(b)) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.stepFrame < frame && !(c.wait is WaitForEndOfFrame) && c.Ready()) Resume(c);
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Runs(b)) Call(b, "LateUpdate");
			Starts(); // objects activated this frame are set up before its end, as the engine does
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.wait is WaitForEndOfFrame) Resume(c);
			coroutines.RemoveAll(c => c.done);
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (pendingLoad != null) { string s = pendingLoad; pendingLoad = null; LoadScene(s); }
			Input.EndFrame();
		}

		static void Starts()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (b.awakened && !b.started && Runs(b)) { b.started = again = true; Call(b, "Start"); }
			}
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.Live && b.gameObject.activeInHierarchy; }

		// ---- scenes
		internal static string loadedName = "";
		internal static int loadedIndex = -1;
		internal static void QueueLoad(string name) { pendingLoad = name; }

		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (ReferenceEquals(go.transform.parent, null) && !go.kept && !go.assetRoot) DestroyNow(go);
			loadedName = name;
			loadedIndex = SceneNames == null ? -1 : Array.IndexOf(SceneNames, name);
			Building = true;
			bool known;
			try { known = BuildScene != null && BuildScene(name); }
			finally { Building = false; }
			if (!known) { Output("unknown scene " + name); return; }
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.gameObject.Live && b.gameObject.activeInHierarchy) Awake(b);
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.awakened && !b.destroyed && b.gameObject.Live && b.gameObject.activeInHierarchy) Call(b, "OnLevelWasLoaded", loadedIndex, true);
			Output("scene: " + name);
		}

		/// <summary>Destroys everything, kept objects too, and clears time, input and caches.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (ReferenceEquals(go.transform.parent, null)) DestroyNow(go);
			pendingDestroy.Clear();
			pendingLoad = null;
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			now = 0;
			frame = 0;
			Time.deltaTime = 0;
			loadedName = "";
			loadedIndex = -1;
			Input.Clear();
			Resources.Clear();
			Physics.Clear();
		}

		// ---- lifetime
		internal static void Awake(Component c)
		{
			if (c.awakened || c.destroyed) return;
			c.awakened = true;
			if (c is MonoBehaviour) Call(c, "Awake");
		}

		internal static void AwakeHierarchy(GameObject go)
		{
			if (Building || !go.Live || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) Awake(c);
			foreach (Transform t in go.transform.children.ToArray()) AwakeHierarchy(t.gameObject);
		}

		internal static void QueueDestroy(Object o)
		{
			// Destroying a Transform or an asset is skipped silently here, whereas Unity logs an
			// error for both.
			if (ReferenceEquals(o, null) || o.destroyed || o is Transform) return;
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (go != null && go.IsAsset) return;
			if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray()) if (c.awakened && c is MonoBehaviour) Call(c, "OnDestroy");
				if (!ReferenceEquals(go.transform.parent, null)) go.transform.SetParentRaw(null);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components) Forget(c);
					objects.Remove(g);
				}
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				if (comp.awakened && comp is MonoBehaviour) Call(comp, "OnDestroy");
				comp.gameObject.components.Remove(comp);
				Forget(comp);
				return;
			}
			o.destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform t in go.transform.children) Collect(t.gameObject, all);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (ReferenceEquals(b, null)) return; // b == null is true once destroyed
			behaviours.Remove(b);
			foreach (Coroutine co in coroutines) if (co.owner == (object)b) co.done = true;
		}

		// ---- messages by name
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>The most-derived method of that name on the script (private and base-class ones too).</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			var key = (type, name, hasArg);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
			{
				MethodInfo[] found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).ToArray();
				m = found.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? found.FirstOrDefault();
			}
			return methods[key] = m;
		}

		/// <summary>Calls the message on the component; an exception is printed and the frame goes on.</summary>
		internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = FindMethod(c.GetType(), name, hasArg);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
				if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, null);
			}
			catch (Exception e) { Print(e); }
			return true;
		}

		internal static void Print(Exception e)
		{
			string at = "";
			foreach (StackFrame f in new StackTrace(e, true).GetFrames())
			{
				MethodBase mb = f.GetMethod();
				Assembly a = mb == null || mb.DeclaringType == null ? null : mb.DeclaringType.Assembly;
				if (a == null || a == typeof(Engine).Assembly || a.GetName().Name.StartsWith("System") || a == typeof(object).Assembly) continue;
				Type t = mb.DeclaringType;
				string method = mb.Name;
				if (t.Name.StartsWith("<") && t.DeclaringType != null) { method = t.Name.Substring(1, t.Name.IndexOf('>') - 1); t = t.DeclaringType; }
				at = " at " + t.FullName + "." + method + (f.GetFileName() == null ? "" : " (" + Path.GetFileName(f.GetFileName()) + ":" + f.GetFileLineNumber() + ")");
				break;
			}
			Output("exception: " + e.GetType().Name + ": " + e.Message + at);
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		/// <summary>A component class by its name, searched in every loaded assembly.</summary>
		internal static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				t = all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && (x.Namespace == null || x.Namespace == "UnityEngine"));
				if (t != null) break;
			}
			if (t != null) types[name] = t;
			return t;
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			GameObject go = owner.gameObject;
			if (!ReferenceEquals(go, null) && !go.activeInHierarchy)
			{
				Output("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, name = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			c.stepFrame = frame;
			c.wait = null;
			while (!c.done && c.stack.Count > 0)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Print(ex); c.done = true; break; }
				if (c.done) break;
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) ((WaitForSeconds)y).until = now + ((WaitForSeconds)y).seconds - 1e-6;
				c.wait = y;
				return;
			}
			c.done = true;
		}

		internal static void StopInactiveCoroutines()
		{
			foreach (Coroutine c in coroutines)
			{
				GameObject go = c.owner.gameObject;
				if (!ReferenceEquals(go, null) && !go.activeInHierarchy) c.done = true;
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int stepFrame;
		internal bool done;

		internal bool Ready()
		{
			if (wait is WaitForSeconds) return Engine.now >= ((WaitForSeconds)wait).until;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is WWW) return ((WWW)wait).isDone;
			// Any other yield, WaitForFixedUpdate included, resumes in the pass after Update;
			// Unity resumes WaitForFixedUpdate after the next FixedUpdate instead.
			return true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		internal double until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public static class Time
	{
		public static float time { get { return (float)Engine.now; } }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return Engine.FrameTime; } }
		public static int frameCount { get { return Engine.frame; } }
	}

	public static class Application
	{
		public static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
		public static bool runInBackground;
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get { return Engine.loadedName; } }
		public static int loadedLevel { get { return Engine.loadedIndex; } }
		/// <summary>Loads at the end of the current frame.</summary>
		public static void LoadLevel(string name) { Engine.QueueLoad(name); }
		public static void LoadLevel(int index) { Engine.QueueLoad(Engine.SceneNames[index]); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Warnings and errors print exactly like Log, with no level marker, unlike Unity's
		/// console, which tells the levels apart.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
		/// <summary>Prints the exception as the engine prints a script's exception.</summary>
		public static void LogException(Exception e) { Engine.Print(e); }
	}
}
