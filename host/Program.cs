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
		int width = 1024, height = 768;
		for (var i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--platform")
				platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
			else if (args[i] == "--prefs")
				prefs = args[++i];
			else if (args[i] == "--screen")
			{
				var size = args[++i].Split('x');
				width = int.Parse(size[0]);
				height = int.Parse(size[1]);
			}
		}

		var player = new Player(prefs, platform, Console.WriteLine, width, height);
		string line;
		while (!player.Finished && (line = Console.ReadLine()) != null)
		{
			player.Command(line);
		}
		player.Quit();
		return 0;
	}
}
