// Scene builders: the social recommendation objects of the Store scene.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static void BuildSocial()
	{
	}
}
