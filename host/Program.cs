// The start: does the Unity player's part. It loads scene GameMenu, then runs frames of 1/30 s and
// reads one command a line from standard input until quit, end of input or Application.Quit.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = null;
		var platform = RuntimePlatform.WindowsPlayer;
		for (var i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--platform")
				platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
			else if (args[i] == "--prefs")
				prefs = args[++i];
		}

		var player = new Player(prefs, platform, Console.WriteLine);
		string line;
		while (!player.Finished && (line = Console.ReadLine()) != null)
		{
			player.Command(line);
		}
		return 0;
	}
}
