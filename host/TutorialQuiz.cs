// Scene builders: the level's tutorial prefab and the tower quiz.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static Tutorial TutorialPrefab()
	{
		return null;
	}

	/// <summary>
	/// The quiz object of a level of the USATowers and WorldTowers packs.
	/// </summary>
	public static void BuildQuiz(int level)
	{
	}
}
