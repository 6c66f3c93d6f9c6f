// The tests' fixture: one run of the game on the engine stand-in, started the way the host starts it
// (HostCommands: engine reset, data folder, "Mainmenu"), driven with the host's own commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public HostCommands Host;
	public readonly string Data;
	public readonly List<string> Log = new List<string>();
	/// <summary>
	/// The host's debug mode for the next (re)start.
	/// </summary>
	public bool Debug;
	readonly RuntimePlatform platform;
	readonly string device;
	readonly SystemLanguage language;
	readonly float frameStep;
	int checkedLines;

	public Game(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, string device = "PC",
		SystemLanguage language = SystemLanguage.English, float frameStep = 1.0f / 30.0f, bool debug = false)
	{
		Debug = debug;
		this.platform = platform;
		this.device = device;
		this.language = language;
		this.frameStep = frameStep;
		Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Data);
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Engine.Output = null;
		Engine.Logged += Log.Add;
		Restart();
	}

	/// <summary>
	/// A new start of the program on the same data folder (the savegame stays).
	/// </summary>
	public void Restart()
	{
		Host = HostCommands.Start(Data, platform, device, language, Debug, frameStep);
		// the host seeds the random numbers from the clock; the tests' runs repeat with a fixed seed
		UnityEngine.Random.seed = 0;
		Step();
	}

	public void Step()
	{
		Host.Step();
		Check();
	}

	public void Run(float seconds)
	{
		Host.Run(seconds);
		Check();
	}

	/// <summary>
	/// Runs frames until the condition holds; fails after the given seconds of frames.
	/// </summary>
	public void RunUntil(Func<bool> condition, float maxSeconds, string what)
	{
		for(float t = 0; !condition(); t += Host.FrameStep)
		{
			Assert.True(t < maxSeconds, "timed out waiting for " + what);
			Step();
		}
	}

	/// <summary>
	/// A host command; its reply (errors like an inactive or missing object) fails the test.
	/// </summary>
	public void Do(string command)
	{
		StringWriter reply = new StringWriter();
		Host.Execute(command, reply);
		Assert.True(reply.ToString().Length == 0, command + ": " + reply);
		Check();
	}

	public void Click(string path)
	{
		Do("click " + path);
	}

	public static GameObject Find(string path)
	{
		GameObject go = HostCommands.Find(path);
		Assert.True(go != null, "no object " + path);
		return go;
	}

	public static bool Active(string path)
	{
		return Find(path).activeInHierarchy;
	}

	public static string Text(string path)
	{
		return Find(path).GetComponent<UILabel>().text;
	}

	public static T Get<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	public int Count(string line)
	{
		return Log.Count(l => l.StartsWith(line));
	}

	/// <summary>
	/// Lines logged since the mark (Log.Count taken before).
	/// </summary>
	public IEnumerable<string> Since(int mark)
	{
		return Log.Skip(mark);
	}

	/// <summary>
	/// A script exception fails the test at the command that raised it.
	/// </summary>
	void Check()
	{
		for(; checkedLines < Log.Count; checkedLines++)
		{
			Assert.False(Log[checkedLines].StartsWith("[exception]"), Log[checkedLines]);
		}
	}

	public void Dispose()
	{
		Engine.Logged -= Log.Add;
		Engine.Reset();
		try
		{
			Directory.Delete(Data, true);
		}
		catch(IOException)
		{
		}
	}
}
