// Scene builders: the level's window prefabs (complete, pause, game over) that Main shows.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static Main.UIWindowsHolder LevelWindows()
	{
		return new Main.UIWindowsHolder();
	}
}
