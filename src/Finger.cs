/*
 * Places a finger hint over the named scene object by mapping its main-camera viewport position
 * into the tutorial UI camera, then shows it.
 */
using UnityEngine;

public class Finger : TutorialSprite
{
	public void Show(string blockName, bool showNext)
	{
		var blockToShow = GameObject.Find(blockName);
		if (blockToShow == null)
			return;
		Enabled = true;
		var pov = Camera.mainCamera.WorldToViewportPoint(blockToShow.transform.position);
		transform.position = Tutorial.Instance.UICamera.camera.ViewportToWorldPoint(new Vector3(pov.x, pov.y, 0));
		Show(showNext);
	}
}
