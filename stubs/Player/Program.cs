// Stand-in for the engine's player: it does the engine's part of the start and no more. It names the folder that
// PlayerPrefs and persistentDataPath live in, points the server-info request at a server through its PlayerPrefs
// setting, makes the boot scene's one GameObject with ManagerInit and the inspector values the scene would hold,
// then runs frames in real time. Typed commands (Commands.cs) are read on a background thread and run on the frame
// thread between two frames, in place of touch, keys and a screen.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

static class Program
{
	const string Usage =
		"Player [--server <server-info URL>] [--data <folder>] [--connection <ServerTypes name>] [--version <game version code>]\n" +
		"  --server      sets the PlayerPrefs setting GameValidator posts to (kept in the data folder; default: the game's own URL)\n" +
		"  --data        the folder of PlayerPrefs and persistentDataPath (default: <temp>/GameClientPlayer)\n" +
		"  --connection  ManagerInit.ConnectionType (default: the scene's Release)\n" +
		"  --version     ManagerInit._gameVersionCode (default: the scene's 0)\n" +
		"Then type commands on standard input (or redirect a file); 'help' lists them.";

	static int Main(string[] args)
	{
		string server = null, data = Path.Combine(Path.GetTempPath(), "GameClientPlayer");
		ServerTypes? connection = null;
		int? version = null;
		try
		{
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--server": server = args[++i]; break;
					case "--data": data = args[++i]; break;
					case "--connection": connection = Enum.Parse<ServerTypes>(args[++i], true); break;
					case "--version": version = int.Parse(args[++i]); break;
					case "--help": System.Console.Out.WriteLine(Usage); return 0;
					default: throw new ArgumentException(args[i]);
				}
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
		{
			System.Console.Error.WriteLine("Bad argument: " + e.Message + "\n" + Usage);
			return 2;
		}

		Application.DataFolder = data;
		if (server != null) PlayerPrefs.SetString(GameValidator.ServerInfoUrlKey, server);
		System.Console.Out.WriteLine("Player: data folder " + Application.DataFolder + ", server info from "
			+ PlayerPrefs.GetString(GameValidator.ServerInfoUrlKey, "the game's default URL"));

		// The boot scene: one GameObject with ManagerInit. Awake runs on activation, Start on the first frame.
		var boot = new GameObject("ManagerInit");
		boot.SetActive(false);
		ManagerInit init = boot.AddComponent<ManagerInit>();
		if (connection != null) init.ConnectionType = connection.Value;
		if (version != null) init._gameVersionCode = version.Value;
		boot.SetActive(true);

		var typed = new ConcurrentQueue<string>();
		new Thread(() =>
		{
			string line;
			while ((line = System.Console.In.ReadLine()) != null) typed.Enqueue(line);
		}) { IsBackground = true, Name = "Typed commands" }.Start();

		var commands = new Commands();
		var clock = Stopwatch.StartNew();
		double nextFrame = 0;
		bool running = true;
		while (running)
		{
			// A typed command is input, as a touch is: the game sees one finger down for this frame.
			bool touched = false;
			while (commands.Ready && typed.TryDequeue(out string line))
				touched |= commands.Run(line);
			if (touched) Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, tapCount = 1 });
			KeyCode[] keys = commands.TakeKeys();
			if (keys.Length > 0) Input.SetKeysDown(keys);
			running = Engine.RunFrame();
			if (touched) Input.SetTouches();
			if (keys.Length > 0) Input.SetKeysDown();

			int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			nextFrame = Math.Max(nextFrame + 1000.0 / fps, clock.Elapsed.TotalMilliseconds);
			int sleep = (int)(nextFrame - clock.Elapsed.TotalMilliseconds);
			if (sleep > 0) Thread.Sleep(sleep);
		}
		return 0;
	}
}
