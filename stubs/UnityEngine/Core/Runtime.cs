// Plain stand-in of the game engine's scripting API (not the engine): time, screen, application, resources, logging.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>Advanced by Engine.Step: game delta = real delta * timeScale.</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1136;
		public static int height { get; internal set; } = 640;
		public static float dpi { get; internal set; } = 326f;
		public static Resolution currentResolution { get; internal set; } = new Resolution { width = 1136, height = 640, refreshRate = 60 };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			Engine.Write("[screen] " + width + "x" + height);
		}

		internal static void Reset()
		{
			Engine.ScreenSize(1136, 640);
			dpi = 326f;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Engine.DeviceModel; } }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; }
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static SystemLanguage systemLanguage { get { return Engine.Language; } }
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }

		/// <summary>The load happens at the start of the next frame, through the host's loader.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }

		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }

		/// <summary>Sends OnApplicationQuit to every script at once and sets Engine.QuitRequested for the host.</summary>
		public static void Quit()
		{
			Engine.Write("[quit]");
			Engine.QuitRequested = true;
			Engine.SendToAll("OnApplicationQuit", null);
		}
	}

	/// <summary>Loads placeholder files of Engine.ResourcesPath: images as Texture2D, text files as TextAsset.</summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			if (loaded.TryGetValue(path, out asset)) return asset;
			string full = Path.Combine(Engine.ResourcesPath, path);
			string[] files = Directory.Exists(Path.GetDirectoryName(full)) ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*") : new string[0];
			if (files.Length == 0) return null;
			string ext = Path.GetExtension(files[0]).ToLowerInvariant();
			if (ext == ".png" || ext == ".jpg") asset = new Texture2D();
			else if (ext == ".txt" || ext == ".xml" || ext == ".bytes") asset = new TextAsset(File.ReadAllText(files[0]));
			else return null;
			asset.name = Path.GetFileName(path);
			loaded[path] = asset;
			return asset;
		}

		/// <summary>Every object of the type, inactive ones and prefab assets too.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return (Object[])Engine.TypedArray(type, new List<Object>(Engine.LiveObjects(type, true)));
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}
	}

	/// <summary>One line each on Engine.Write (standard output by default).</summary>
	public static class Debug
	{
		public static void Log(object message) { Engine.Write("[log] " + message); }
		public static void LogWarning(object message) { Engine.Write("[warning] " + message); }
		public static void LogError(object message) { Engine.Write("[error] " + message); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Handheld
	{
		public static void Vibrate() { Engine.Write("[vibrate]"); }
	}
}
