// Plain stand-in of the game engine's scripting API (not the engine): the frame loop that a host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's handle on the stand-in: registers the scene loader, feeds input and steps frames.
	/// Each frame: pending scene load, Start of new scripts, fixed steps (FixedUpdate, then Physics.Simulate),
	/// Update, coroutines, Animation.StepAll and Animator.StepAll, LateUpdate, pending Destroy calls.
	/// </summary>
	public static partial class Engine
	{
		static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<GameObject> pendingActivation = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static readonly List<string> levelNames = new List<string>();
		static readonly List<AsyncOperation> loadOperations = new List<AsyncOperation>();
		static Action<string> sceneLoader;
		static string pendingLevel;
		static bool deferring;
		static float fixedAccumulator;

		/// <summary>Where log lines go (null: nowhere); Logged sees every line too.</summary>
		public static TextWriter Output = Console.Out;
		public static event Action<string> Logged;

		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "engine-data");
		public static string DeviceModel = "iPhone5,1";
		public static RuntimePlatform Platform = RuntimePlatform.IPhonePlayer;
		public static SystemLanguage Language = SystemLanguage.English;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>Raised by Reset: the other stand-ins reset their static state here.</summary>
		public static event Action Resetting;

		public static void Write(string line)
		{
			if (Output != null) Output.WriteLine(line);
			if (Logged != null) Logged(line);
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Write("[exception] " + e.GetType().Name + ": " + e.Message + " | " + (e.StackTrace ?? "").Replace(Environment.NewLine, " |"));
		}

		// ---- host: scenes and frames ----

		public static void RegisterSceneLoader(Action<string> loader) { sceneLoader = loader; }

		/// <summary>Marks an object and its hierarchy as a prefab asset: no lifecycle, not found, survives loads.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.prefabAsset = true;
			return go;
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			pendingLevel = name;
			AsyncOperation op = new AsyncOperation();
			loadOperations.Add(op);
			return op;
		}

		/// <summary>
		/// Loads a scene now: destroys the objects not kept by DontDestroyOnLoad (prefab assets stay), runs the
		/// loader, then Awake/OnEnable of the new objects, then OnLevelWasLoaded on the kept ones.
		/// </summary>
		public static void LoadScene(string name)
		{
			Write("[scene] " + name);
			List<GameObject> kept = new List<GameObject>();
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (go.destroyed || go.transform.parentTransform != null) continue;
				if (go.keepOnLoad && !go.prefabAsset) kept.Add(go);
				else if (!go.prefabAsset) DestroyNow(go);
			}
			deferring = true;
			try
			{
				sceneLoader(name);
			}
			finally
			{
				deferring = false;
			}
			if (!levelNames.Contains(name)) levelNames.Add(name);
			Application.loadedLevelName = name;
			GameObject[] created = pendingActivation.ToArray();
			pendingActivation.Clear();
			foreach (GameObject go in created) Activate(go);
			foreach (GameObject go in kept)
			{
				foreach (Transform t in go.transform.Subtree()) Send(t.owner, "OnLevelWasLoaded", levelNames.IndexOf(name));
			}
		}

		/// <summary>Runs one frame with the given real time step.</summary>
		public static void Step(float realDelta)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += realDelta;
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
				foreach (AsyncOperation op in loadOperations) op.done = true;
				loadOperations.Clear();
			}
			float dt = realDelta * Time.timeScale;
			Time.time += dt;
			Time.deltaTime = dt;
			RunStarts();
			fixedAccumulator += dt;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunMessage("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			RunStarts();
			RunMessage("Update");
			RunCoroutines();
			Animation.StepAll(dt);
			Animator.StepAll(dt);
			RunStarts();
			RunMessage("LateUpdate");
			Object[] doomed = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in doomed) DestroyNow(o);
			Input.EndFrame();
			gameObjects.RemoveAll(go => go.destroyed);
			scripts.RemoveAll(s => s.destroyed);
		}

		/// <summary>Drops every object without messages and resets time, input, screen and all static state.</summary>
		public static void Reset()
		{
			foreach (GameObject go in gameObjects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			gameObjects.Clear();
			scripts.Clear();
			startQueue.Clear();
			pendingActivation.Clear();
			pendingDestroy.Clear();
			levelNames.Clear();
			loadOperations.Clear();
			pendingLevel = null;
			deferring = false;
			fixedAccumulator = 0f;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Resources.loaded.Clear();
			Application.loadedLevelName = null;
			Application.targetFrameRate = -1;
			DeviceModel = "iPhone5,1";
			Platform = RuntimePlatform.IPhonePlayer;
			Language = SystemLanguage.English;
			Screen.Reset();
			Physics.ResetStatics();
			if (Resetting != null) Resetting();
		}

		// ---- host: device and input ----

		public static void ScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.currentResolution = new Resolution { width = width, height = height, refreshRate = 60 };
		}

		public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }

		public static void KeyDown(KeyCode key)
		{
			Input.held.Add(key);
			Input.down.Add(key);
		}

		public static void KeyUp(KeyCode key)
		{
			Input.held.Remove(key);
		}

		public static void MouseDown(int button, Vector3 position)
		{
			Input.mousePosition = position;
			Input.mouseHeld[button] = Input.mouseDown[button] = true;
		}

		public static void MouseUp(int button, Vector3 position)
		{
			Input.mousePosition = position;
			Input.mouseHeld[button] = false;
		}

		/// <summary>The touches of the next frame (cleared after it).</summary>
		public static void SetTouches(params Touch[] touches) { Input.currentTouches = touches; }

		/// <summary>Sends a message to every live script (e.g. OnApplicationPause).</summary>
		public static void SendToAll(string message, object value)
		{
			foreach (GameObject go in LiveGameObjects()) Send(go, message, value);
		}

		/// <summary>Every scene GameObject not destroyed, inactive ones too (prefab assets left out), in creation order.</summary>
		public static List<GameObject> GameObjects()
		{
			return gameObjects.FindAll(go => !go.destroyed && !go.transform.root.owner.prefabAsset);
		}

		// ---- registry ----

		internal static void Register(GameObject go) { gameObjects.Add(go); }

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in gameObjects)
			{
				if (go.Live) live.Add(go);
			}
			return live;
		}

		/// <summary>Components of a type on live objects (active in hierarchy, not prefab assets), as a snapshot.</summary>
		internal static List<T> LiveComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (GameObject go in gameObjects)
			{
				if (!go.Live) continue;
				foreach (Component c in go.components)
				{
					T t = c as T;
					if (t != null && !c.destroyed) found.Add(t);
				}
			}
			return found;
		}

		/// <summary>Objects of a type on live objects, or on every object (prefab assets too) when all is set.</summary>
		internal static IEnumerable<Object> LiveObjects(Type type, bool all = false)
		{
			if (type == typeof(GameObject) && !all) return LiveGameObjects();
			List<Object> found = new List<Object>();
			foreach (GameObject go in gameObjects)
			{
				if (all ? go.destroyed : !go.Live) continue;
				if (all && type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
				}
			}
			return found;
		}

		/// <summary>An array of the given element type holding the items.</summary>
		internal static Array TypedArray<T>(Type type, List<T> items)
		{
			Array array = Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
			return array;
		}

		// ---- lifecycle ----

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour script = c as MonoBehaviour;
			if (script == null) return;
			scripts.Add(script);
			Activate(c.owner);
		}

		/// <summary>Called when an object starts or stops being live (active in the scene).</summary>
		internal static void LiveChanged(GameObject go)
		{
			if (go.Live)
			{
				Activate(go);
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour script = c as MonoBehaviour;
				if (script == null) continue;
				UpdateEnabledState(script);
				script.StopAllCoroutines();
			}
		}

		/// <summary>Awake (once) and OnEnable of the scripts of a live object; deferred while a scene loads.</summary>
		static void Activate(GameObject go)
		{
			if (deferring)
			{
				pendingActivation.Add(go);
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour script = c as MonoBehaviour;
				if (script == null || script.destroyed || !go.Live) continue;
				if (!script.awoken)
				{
					script.awoken = true;
					startQueue.Add(script);
					Message(script, "Awake", null);
				}
				UpdateEnabledState(script);
			}
		}

		internal static void UpdateEnabledState(MonoBehaviour script)
		{
			bool on = script.awoken && !script.destroyed && script.enabled && script.owner.Live;
			if (on == script.enabledState) return;
			script.enabledState = on;
			Message(script, on ? "OnEnable" : "OnDisable", null);
		}

		static void RunStarts()
		{
			for (int i = 0; i < startQueue.Count;)
			{
				MonoBehaviour script = startQueue[i];
				if (!script.destroyed && !script.enabledState)
				{
					i++;
					continue;
				}
				startQueue.RemoveAt(i);
				if (script.destroyed) continue;
				script.started = true;
				Message(script, "Start", null);
			}
		}

		static void RunMessage(string name)
		{
			foreach (MonoBehaviour script in scripts.ToArray())
			{
				if (script.started && script.enabledState && !script.destroyed) Message(script, name, null);
			}
		}

		static void RunCoroutines()
		{
			foreach (MonoBehaviour script in scripts.ToArray())
			{
				if (script.coroutines.Count == 0 || script.destroyed || !script.owner.Live) continue;
				foreach (Coroutine c in script.coroutines.ToArray())
				{
					if (!c.done && c.Ready()) c.Advance();
				}
				script.coroutines.RemoveAll(c => c.done);
			}
		}

		// ---- destruction ----

		/// <summary>OnDisable and OnDestroy of the scripts, then the object counts as destroyed.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.destroying) return;
				List<Transform> nodes = go.transform.Subtree();
				foreach (Transform t in nodes) t.owner.destroying = true;
				foreach (Transform t in nodes)
				{
					foreach (Component c in t.owner.components.ToArray()) DestroyComponent(c);
				}
				foreach (Transform t in nodes) t.owner.destroyed = true;
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				return;
			}
			Component component = obj as Component;
			if (component == null) obj.destroyed = true;
			else if (!(component is Transform))
			{
				DestroyComponent(component);
				component.owner.components.Remove(component);
			}
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour script = c as MonoBehaviour;
			if (script != null)
			{
				if (script.enabledState)
				{
					script.enabledState = false;
					Message(script, "OnDisable", null);
				}
				script.StopAllCoroutines();
				if (script.awoken) Message(script, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		// ---- messages ----

		/// <summary>A method of a script class (any access, most derived first) with at most one parameter.</summary>
		static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
			}
			byName[name] = found;
			return found;
		}

		/// <summary>
		/// Calls a message on a script (with the value when the method takes one); a message written as a coroutine
		/// is started as one; exceptions are logged as the engine does.
		/// </summary>
		static bool Message(MonoBehaviour script, string name, object value)
		{
			MethodInfo method = FindMethod(script.GetType(), name);
			if (method == null) return false;
			try
			{
				IEnumerator routine = method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { value }) as IEnumerator;
				if (routine != null) script.StartCoroutine(routine);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return true;
		}

		/// <summary>SendMessage to the scripts of a live object, disabled ones too; false when none has the method.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.Live) return false;
			bool found = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour script = c as MonoBehaviour;
				if (script != null && !script.destroyed) found |= Message(script, name, value);
			}
			return found;
		}
	}
}
