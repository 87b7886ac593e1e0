/*
 * Runs the looping vertical hint animation between two local y positions.
 */
using UnityEngine;

public class MoveTutorial : TutorialSprite
{
	public void Show(float posFrom, float posTo, float time)
	{
		StartCoroutine(Show(Axis.Y, posFrom, posTo, time));
	}
}
