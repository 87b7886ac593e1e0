// Scene builders: the level's tutorial prefab and the tower quiz.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The Tutorial template Main instantiates: its own UI camera and the gesture hint sprites
	/// (blank UISprites) that Tutorial plays, all inside the copied hierarchy.
	/// </summary>
	public static Tutorial TutorialPrefab()
	{
		var root = Make("Tutorial", null, typeof(UIPanel));
		var tutorial = root.AddComponent<Tutorial>();
		tutorial.UICamera = Make("TutorialCamera", root, typeof(Camera), typeof(UICamera)).GetComponent<UICamera>();
		tutorial.UICamera.camera.orthographic = true;
		Func<string, Type, Component> sprite = (name, type) => Make(name, root, typeof(UISprite), type).GetComponent(type);
		tutorial.RotateTutorialSprite = (RotateTutorial)sprite("RotateTutorial", typeof(RotateTutorial));
		tutorial.ZoomTutorialSprite1 = (ZoomTutorial)sprite("ZoomTutorial1", typeof(ZoomTutorial));
		tutorial.ZoomTutorialSprite2 = (ZoomTutorial)sprite("ZoomTutorial2", typeof(ZoomTutorial));
		tutorial.MoveTutorial = (MoveTutorial)sprite("MoveTutorial", typeof(MoveTutorial));
		tutorial.ForeFinger = (Finger)sprite("ForeFinger", typeof(Finger));
		tutorial.MiddleFinger = (Finger)sprite("MiddleFinger", typeof(Finger));
		Prefab(root);
		return tutorial;
	}

	/// <summary>
	/// The quiz object of a level of the USATowers and WorldTowers packs: its tower is the level.
	/// </summary>
	public static void BuildQuiz(int level)
	{
		Make("Quiz", null, typeof(Quiz)).GetComponent<Quiz>().TowerNumber = level;
	}
}
