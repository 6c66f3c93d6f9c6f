// The host example's console: options, then one command per line from standard input (see HostCommands).
using System;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Returns 1 after printing the option list for an unknown option or a missing value. Otherwise
	/// it returns 0 once the input ends or the game quits.
	/// </summary>
	static int Main(string[] args)
	{
		string data = System.IO.Path.Combine(Environment.CurrentDirectory, "savedata");
		RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		string device = "PC";
		SystemLanguage language = SystemLanguage.English;
		bool debug = false;
		for(int i = 0; i < args.Length; i++)
		{
			// Null for the last argument, so a value option given last falls through to the usage
			// message.
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch(args[i])
			{
				// A flag without a value: continue skips the i++ that otherwise steps over an
				// option's value.
				case "--debug": debug = true; continue;
				case "--data" when value != null: data = value; break;
				case "--device" when value != null: device = value; break;
				case "--platform" when value != null: platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value, true); break;
				case "--language" when value != null: language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), value, true); break;
				default:
					Console.Error.WriteLine("options: --platform <RuntimePlatform> --device <model> --data <folder> --language <SystemLanguage> --debug");
					return 1;
			}
			i++;
		}

		HostCommands host = HostCommands.Start(data, platform, device, language, debug);
		Console.WriteLine("Mainmenu loaded (" + platform + ", " + device + ", data in " + data + "). Type help for the commands.");
		// One frame runs before the first command is read.
		host.Step();
		string line;
		while(!host.HasQuit && (line = Console.ReadLine()) != null)
		{
			host.Execute(line, Console.Out);
		}
		// Input ended without a quit command; quitting here writes the savegame as the quit
		// command would.
		if(!host.HasQuit)
		{
			host.Quit();
		}
		return 0;
	}
}
