// The host example's console: options, then one command per line from standard input (see HostCommands).
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string data = System.IO.Path.Combine(Environment.CurrentDirectory, "savedata");
		RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		string device = "PC";
		SystemLanguage language = SystemLanguage.English;
		for(int i = 0; i + 1 < args.Length; i += 2)
		{
			switch(args[i])
			{
				case "--data": data = args[i + 1]; break;
				case "--device": device = args[i + 1]; break;
				case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true); break;
				case "--language": language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1], true); break;
				default: Console.Error.WriteLine("options: --platform <RuntimePlatform> --device <model> --data <folder> --language <SystemLanguage>"); return 1;
			}
		}

		HostCommands host = HostCommands.Start(data, platform, device, language);
		Console.WriteLine("Mainmenu loaded (" + platform + ", " + device + ", data in " + data + "). Type help for the commands.");
		host.Step();
		string line;
		while(!host.HasQuit && (line = Console.ReadLine()) != null)
		{
			host.Execute(line, Console.Out);
		}
		if(!host.HasQuit)
		{
			host.Quit();
		}
		return 0;
	}
}
