/*
 * Runs the looping horizontal hint animation between two local x positions.
 */
using UnityEngine;

public class RotateTutorial : TutorialSprite
{
	public void Show(float posFrom, float posTo, float time)
	{
		StartCoroutine(Show(Axis.X, posFrom, posTo, time));
	}
}
