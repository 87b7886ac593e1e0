/*
 * Runs a looping vertical ping-pong hint; showNext decides whether touch end advances the
 * tutorial.
 */
using UnityEngine;

public class ZoomTutorial : TutorialSprite
{
	public void Show(float posFrom, float posTo, float time, bool showNext = true)
	{
		StartCoroutine(Show(Axis.Y, posFrom, posTo, time, showNext, 1.2f, iTween.LoopType.pingPong));
	}
}
