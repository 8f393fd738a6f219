// Stand-in for the game engine's runtime (UnityEngine): the script life cycle, Invoke, coroutines,
// scene loading and copying objects. The scripts never call EngineHost; the example plays the host
// with it: it registers the scenes and prefabs, runs the frames and sets the touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		internal static Touch[] touches = new Touch[0];
		internal static string levelToLoad;
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		private static readonly List<GameObject> toDestroy = new List<GameObject>();
		private static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
		private static readonly List<Tuple<MonoBehaviour, IEnumerator, int>> coroutines = new List<Tuple<MonoBehaviour, IEnumerator, int>>();
		private static List<Component> pendingAwake;
		private static bool buildingAsset;
		private static int frameCount;

		public static string loadedLevel { get; private set; }

		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		/// <summary>
		/// Quits whatever runs (OnDisable for each live script) and forgets scenes, prefabs, timers
		/// and touches, as a new start of the program would.
		/// </summary>
		public static void Reset()
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			objects.Clear();
			prefabs.Clear();
			scenes.Clear();
			toDestroy.Clear();
			invokes.Clear();
			coroutines.Clear();
			touches = new Touch[0];
			levelToLoad = null;
			loadedLevel = null;
			Time.timeScale = 1f;
			Time.time = 0;
			Application.targetFrameRate = 60;
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>
		/// Builds a prefab for Resources.Load: its objects stay out of the scene and its scripts
		/// wake only in the copies Instantiate makes.
		/// </summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			buildingAsset = true;
			try { prefabs[path] = build(); }
			finally { buildingAsset = false; }
		}

		public static void SetTouches(params Touch[] newTouches)
		{
			touches = newTouches;
		}

		/// <summary>
		/// Builds a scene at once: every script of it wakes once all of them are in place.
		/// </summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!Root(go).kept)
					DestroyNow(go);
			pendingAwake = new List<Component>();
			loadedLevel = name;
			scenes[name]();
			List<Component> waking = pendingAwake;
			pendingAwake = null;
			foreach (Component component in waking)
				Awake(component);
		}

		/// <summary>
		/// One frame: Start where due, Update, due invokes, one step of each coroutine, then the
		/// objects destroyed and the level asked for this frame.
		/// </summary>
		public static void Frame()
		{
			frameCount++;
			Time.unscaledDeltaTime = 1f / Application.targetFrameRate;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			List<Behaviour> scripts = LiveScripts();
			foreach (Behaviour script in scripts)
				if (!script.started && Live(script))
				{
					script.started = true;
					Call(script, "Start", null);
				}
			foreach (Behaviour script in scripts)
				if (script.started && Live(script))
					Call(script, "Update", null);
			RunInvokes();
			foreach (Tuple<MonoBehaviour, IEnumerator, int> routine in coroutines.ToArray())
				if (routine.Item3 != frameCount && !Step(routine.Item1, routine.Item2))
					coroutines.Remove(routine);
			while (toDestroy.Count > 0)
			{
				GameObject go = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(go);
			}
			if (levelToLoad != null)
			{
				string level = levelToLoad;
				levelToLoad = null;
				LoadScene(level);
			}
		}

		private static void RunInvokes()
		{
			List<Tuple<MonoBehaviour, string, double>> due = invokes.FindAll(invoke => invoke.Item3 <= Time.time);
			due.Sort((a, b) => a.Item3.CompareTo(b.Item3));
			foreach (Tuple<MonoBehaviour, string, double> invoke in due)
			{
				invokes.Remove(invoke);
				if (!invoke.Item1.gameObject.destroyed)
					Call(invoke.Item1, invoke.Item2, null);
			}
		}

		private static List<Behaviour> LiveScripts()
		{
			List<Behaviour> scripts = new List<Behaviour>();
			foreach (GameObject go in objects)
				foreach (Component component in go.components)
					if (component is Behaviour script)
						scripts.Add(script);
			return scripts;
		}

		private static bool Live(Behaviour script)
		{
			return script.enabled && !script.gameObject.destroyed && script.gameObject.activeInHierarchy;
		}

		private static GameObject Root(GameObject go)
		{
			return go.transform.parent == null ? go : Root(go.transform.parent.gameObject);
		}

		internal static void Register(GameObject go)
		{
			go.asset = buildingAsset;
			if (!buildingAsset)
				objects.Add(go);
		}

		/// <summary>
		/// A script added while the game runs wakes at once; one added while a scene or prefab is
		/// built waits until its fields are set.
		/// </summary>
		internal static void Added(Component component)
		{
			if (component.gameObject.asset)
				return;
			if (pendingAwake != null)
				pendingAwake.Add(component);
			else
				Awake(component);
		}

		private static void Awake(Component component)
		{
			component.awake = true;
			if (component is MonoBehaviour)
				Call(component, "Awake", null);
		}

		internal static void Destroy(GameObject go)
		{
			if (go != null && !toDestroy.Contains(go))
				toDestroy.Add(go);
		}

		private static void DestroyNow(GameObject go)
		{
			if (go.destroyed)
				return;
			foreach (Transform child in go.transform.children.ToArray())
				DestroyNow(child.gameObject);
			foreach (Component component in go.components.ToArray())
				if (component is MonoBehaviour script && script.awake && Live(script))
					Call(script, "OnDisable", null);
			go.destroyed = true;
			objects.Remove(go);
			go.transform.SetParent(null);
		}

		/// <summary>
		/// Copies the object with its children and scripts; references that lead inside the
		/// original lead to their copies. The copies wake at once.
		/// </summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, copies);
			foreach (Object item in copies.Values)
				if (item is Component component && !(item is Transform))
					for (Type type = item.GetType(); type != typeof(Object); type = type.BaseType)
						foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (field.GetValue(component) is Object target && copies.ContainsKey(target))
								field.SetValue(component, copies[target]);
			foreach (Object item in new List<Object>(copies.Values))
				if (item is Component component && !(item is Transform))
					Added(component);
			return copy;
		}

		private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject go = new GameObject(original.name);
			go.tag = original.tag;
			go.active = original.active;
			copies[original] = go;
			copies[original.transform] = go.transform;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			go.transform.eulerAngles = original.transform.eulerAngles;
			go.transform.SetParent(parent);
			foreach (Component component in original.components)
				if (!(component is Transform))
				{
					Component copy = component.Copy();
					copy.awake = copy.started = false;
					go.components.Add(copy);
					copies[component] = copy;
				}
			foreach (Transform child in original.transform.children)
				CopyTree(child.gameObject, go.transform, copies);
			return go;
		}

		internal static void AddInvoke(MonoBehaviour script, string methodName, float time)
		{
			invokes.Add(Tuple.Create(script, methodName, Time.time + time));
		}

		internal static void AddCoroutine(MonoBehaviour script, IEnumerator routine)
		{
			if (Step(script, routine))
				coroutines.Add(Tuple.Create(script, routine, frameCount));
		}

		private static bool Step(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.gameObject.destroyed)
				return false;
			try { return routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); return false; }
		}

		/// <summary>
		/// Calls a script's method by name, private ones too, with the value where it takes one
		/// that fits it. An exception is logged and the game goes on, as in the engine.
		/// </summary>
		internal static bool Call(Component script, string methodName, object value)
		{
			string key = script.GetType().FullName + "." + methodName;
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type type = script.GetType(); type != null; type = type.BaseType)
					foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (method.Name == methodName && method.GetParameters().Length < 2)
							list.Add(method);
				methods[key] = found = list.ToArray();
			}
			MethodInfo withValue = Array.Find(found, m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			MethodInfo chosen = withValue ?? Array.Find(found, m => m.GetParameters().Length == 0) ?? (found.Length > 0 ? found[0] : null);
			if (chosen == null)
				return false;
			object[] args = new object[chosen.GetParameters().Length];
			if (args.Length == 1)
				args[0] = withValue != null ? value : null;
			try { chosen.Invoke(script, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			return true;
		}
	}
}
