/*
 * Help screen of three side-by-side pages. Taps and clicks are raycast into the scene: the next
 * and previous buttons slide the camera between pages, and the tutorial button clears saved
 * tutorial flags and reloads the first level. Awake records the camera height, Start resets to
 * page zero and hides ads, and Update passes each press to the hit test.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof (InputController))]
public class Help : HUDWindow
{
	// Temporary variables
	float _cameraY;
    int _pageIndex;

	#region Prepair or finish level
	void Awake ()
	{
		BaseAwake();

		_cameraY = Camera.transform.position.y;
		CameraMinYPosition = _cameraY - 20.5f;
	}

	void Start()
	{
		_pageIndex = 0;
		BaseStart();

		if(AdsManager.Instance != null)
			AdsManager.Instance.Hide();
	}

	void Update()
	{
		BaseUpdate();

		// Only the Began phase of the first touch counts; the mouse is read only when no finger is
		// down.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began)
				CheckTheHit(touch.position);
		}
		else if(Input.GetButtonDown("Fire1"))
		{
			CheckTheHit(Input.mousePosition);
		}
	}

	void CheckTheHit(Vector3 position)
	{
		Ray ray = Camera.ScreenPointToRay(position);
		List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(ray.origin, ray.direction, Camera.far));
		if(hits.Count < 1)
			return;
								
		// The first hit with a matching name acts and returns, so one press moves at most one
		// page.
		foreach(RaycastHit hit in hits)
		{
			switch(hit.collider.gameObject.name)
			{
			case "NextButton":
				_pageIndex++;
				// Clamped to 0..2, so Next on page 2 shows page 2 again and plays its click.
				if(_pageIndex > 2)
					_pageIndex = 2;
				ShowPage(_pageIndex);
				return;
			case "PrevButton":
				_pageIndex--;
				if(_pageIndex < 0)
					_pageIndex = 0;
				ShowPage(_pageIndex);
				return;
			case "TutorialButton":
				PlayerPrefs.DeleteKey("ShowTutorial");
				PlayerPrefs.DeleteKey("BonusHelpFreeze");
				PlayerPrefs.DeleteKey("BonusHelpMagnet");
				PlayerPrefs.DeleteKey("BonusHelpLife");
				PlayerPrefs.DeleteKey("BonusHelpRandom");
				PlayerPrefs.DeleteKey("BonusHelpScoreX2");
                PlayerPrefs.DeleteKey("BonusHelpShuffle");
				Common.LevelPackOffset = 0;
				Common.CurrentLevel = 1;
				Common.CurrentLevelQuizAsked = false;
                Common.CurrentLevelShowTransparency = true;
				Main.LoadLevel(Common.LevelPackOffset + Common.CurrentLevel);
				return;
			}
		}
	}

	#endregion

	public void ShowPage(int pageIndex)
	{
		Audio.Click();

		// Each page sits at a fixed camera x and a shared height, reached by a 0.5 s tween; any
		// other index moves nothing but still clicks.
		switch(pageIndex)
		{
		case 0:
			iTween.MoveTo(Camera.gameObject, new Vector3(0, 17.69218f, Camera.transform.position.z), 0.5f);
			break;
		case 1:
			iTween.MoveTo(Camera.gameObject, new Vector3(20.40406f, 17.69218f, Camera.transform.position.z), 0.5f);
			break;
		case 2:
			iTween.MoveTo(Camera.gameObject, new Vector3(40, 17.69218f, Camera.transform.position.z), 0.5f);
			break;
		}
	}


}
