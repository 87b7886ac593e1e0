/*
 * Runs the level-selection screen for the current level pack. Awake lays out one numbered cube per
 * level in rows of three and fixes the camera's vertical range. Input events from InputController
 * then move the camera or pick a cube. Vertical drags and scrolls only change _cameraY, which
 * LateUpdate writes to the camera each frame; static fields carry that value across scene reloads
 * as long as the pack stays the same. A tap on a cube starts LoadLevel, which blocks levels beyond
 * the lite limit with a dialog and otherwise loads the level scene, while HUD and purchase-service
 * events drive the store and unlock dialogs.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using Object = UnityEngine.Object;

public class SelectLevel : MonoBehaviour
{
	//camera position
	private const float CameraTop = 0.42f;
	/// <summary>
	/// Static so the scroll position outlives the scene; OnDisable saves it and Awake reads it
	/// back, clamped.
	/// </summary>
	private static float _prevCameraY = CameraTop;
	/// <summary>
	/// Pack whose scroll position _prevCameraY currently holds.
	/// </summary>
	private static LevelPack _lastLevelPack;

	public GUISkin Skin;
	public GameObject LevelCubePrefab;

	//assets
	public AudioClip MusicSound;
	public AudioClip ErrorSound;
	public Texture ToMenu;

	//particles
	public GameObject DebrisPrefab;

	//camera
	private float _cameraBottom;
	private GameObject _camera;
	private float _cameraY;
	private Vector3 _coords;

	//slide variables
	private float _deltaAbs;

	//general
	private StoreHUD.StoreHUDButton _button;
	private DialogBox _dialogBox;
	private DialogBox _fullVersionDialogBox;
	private UIButton _fullVersionHUDButton;
	private InAppService _inAppService;
	private InputController _input;
	/// <summary>
	/// Set while a dialog or purchase is open; OnHit and LoadLevel ignore taps while it is true.
	/// </summary>
	private bool _isModalWindow;
	/// <summary>
	/// Set once a level load has begun, blocking further taps for the rest of this scene.
	/// </summary>
	private bool _loading;
	private bool _prevClicked;
	private float _prevPosition;
	/// <summary>
	/// Set by LoadSelectLevelPack so taps are ignored during the transition back to the pack
	/// screen.
	/// </summary>
	private bool _toMenu;

	private void Awake()
	{
		Time.timeScale = 1;

		Application.targetFrameRate = 30;
		_camera = GameObject.FindGameObjectWithTag("MainCamera");

		// Returning to the same pack keeps the saved scroll position; a different pack starts at
		// the top.
		if (_lastLevelPack != Common.CurrentLevelPack)
		{
			_prevCameraY = CameraTop;
			_lastLevelPack = Common.CurrentLevelPack;
		}

		//create cubes with numbers for levels
		for (var k = 0; k < Common.LevelsCount; k++)
		{
			// Cubes sit in rows of three, 1.3 apart horizontally and 1.2 vertically: k = 4 gives
			// column 1, row 1, so position (0, 1.2).
			var cubeObject = Instantiate(LevelCubePrefab,
				new Vector3(-1.3f + 1.3f*(k%3), 2.4f - 1.2f*(k/3), 0f),
				Quaternion.Euler(0, 180, 0)) as GameObject;
			var cube = cubeObject.GetComponent<LevelCube>();
			var level = k + 1;
			// Stars are stored under the pack-wide level number, and a missing key reads as -1.
			// The very first level overall (offset plus level equal to 1) is raised to at least 0,
			// so it is never drawn with -1.
			var stars = PlayerPrefs.GetInt(string.Format("{0}_Stars", level + Common.LevelPackOffset), -1);
			cube.Redraw(level, level + Common.LevelPackOffset == 1 ? Mathf.Max(0, stars) : stars);
		}

		// Lowest camera y: with 30 levels, 30/3 = 10 rows, so -1.2*(10-5) - 0.42 = -6.42. Integer
		// division leaves a partial last row out of the count.
		_cameraBottom = -1.2f*(Common.LevelsCount/3 - 5) - CameraTop;
		// Clamped because the saved value may lie outside this pack's range.
		_cameraY = Mathf.Clamp(_prevCameraY, _cameraBottom, CameraTop);

		_dialogBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox, new Vector2(0f, 100f));
		_inAppService = InAppService.Instance;
		// These handlers go on the shared purchase service: cancel clears the modal flag, failure
		// offers a retry, and success unlocks everything and reloads this scene.
		_inAppService.Cancel += (s, s1) => InAppServiceOnCancel();
		_inAppService.Fail += (s, s1) => InAppServiceOnFail();
		_inAppService.Success += (s, s1, arg3) => StartCoroutine(InAppServiceOnSuccess());
		_fullVersionHUDButton = GameObject.Find("FullVersionButton").GetComponent<UIButton>();
		// Lite builds wire the HUD button to the full-version page; full builds hide it.
		if (!FullOrLite.IsFull)
		{
			UIEventListener.Get(_fullVersionHUDButton.gameObject).onClick += a => Common.LoadFullVersion();
		}
		else
			_fullVersionHUDButton.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Applies the target y computed by OnDrag; x and z stay as they are.
	/// </summary>
	private void LateUpdate()
	{
		//move camera
		_camera.transform.position = new Vector3(_camera.transform.position.x, _cameraY, _camera.transform.position.z);
	}

	private void OnApplicationQuit()
	{
		Flurry.EndSession();
	}

	private void OnDisable()
	{
		// Saves the scroll position for the next visit; the HUD subscriptions made in Start are
		// removed here.
		_prevCameraY = _cameraY;

		StoreHUD.Instance.OnButtonClicked -= OnHUDButtonClicked;
		StoreHUD.Instance.Back -= LoadSelectLevelPack;
	}

	private void Start()
	{
		//music
		if (Audio.Instance != null)
			if (Audio.Instance.audio.clip == null || Audio.Instance.audio.clip.name != MusicSound.name)
			{
				Audio.Instance.audio.clip = MusicSound;
				Audio.Instance.audio.PlayIfNeed(false);
			}

		//hide banners
		if (AdsManager.Instance != null)
			AdsManager.Instance.Hide();

		//input
		_input = GetComponent<InputController>();
		_input.Drag += OnDrag;
		_input.Hit += OnHit;
		_input.Scroll += OnScroll;

		//HUD
		var navigationUp = VisualButton.GetButtonByName<VisualButton>("NavigationUp");
		var navigationDown = VisualButton.GetButtonByName<VisualButton>("NavigationDown");
		// The vertical navigation buttons are hidden; scrolling uses drag and scroll input only.
		navigationUp.gameObject.SetActiveRecursively(false);
		navigationDown.gameObject.SetActiveRecursively(false);

		//selectlevelpack event handler
		StoreHUD.Instance.Back += LoadSelectLevelPack;

		//HUD event handler
		StoreHUD.Instance.OnButtonClicked += OnHUDButtonClicked;

		// The title is the Description attribute of the current pack's enum value; lite builds
		// show an empty title.
		if (FullOrLite.IsFull)
			StoreHUD.Instance.SetTitle(EnumDescription.GetAttributes(
				((LevelPack) Enum.Parse(typeof (LevelPack), Common.CurrentLevelPack.ToString()))).Description);
		else StoreHUD.Instance.SetTitle(string.Empty);
	}

	/// <summary>
	/// Both store-dialog handlers are removed on either answer, because _dialogBox is shared with
	/// the purchase-error prompt, which attaches different handlers.
	/// </summary>
	private void GoToStoreNoButtonClicked()
	{
		_isModalWindow = false;
		_dialogBox.LeftButtonClicked -= GoToStoreYesButtonClicked;
		_dialogBox.RightButtonClicked -= GoToStoreNoButtonClicked;
	}

	private void GoToStoreYesButtonClicked()
	{
		_dialogBox.LeftButtonClicked -= GoToStoreYesButtonClicked;
		_dialogBox.RightButtonClicked -= GoToStoreNoButtonClicked;
		// _button was saved by OnHUDButtonClicked; Lives and Freezes open their own store items,
		// and any other button opens the crystals item.
		switch (_button)
		{
			case StoreHUD.StoreHUDButton.Lives:
				Main.LoadStore(Constants.Flurry.ReferrerValues.StatusLife, "com.briritec.crystaltower.life");
				break;
			case StoreHUD.StoreHUDButton.Freezes:
				Main.LoadStore(Constants.Flurry.ReferrerValues.StatusFreeze, "com.briritec.crystaltower.freeze");
				break;
			default:
				Main.LoadStore(Constants.Flurry.ReferrerValues.StatusCrystal, "com.briritec.crystaltower.crystalsn");
				break;
		}
	}

	/// <summary>
	/// Eases the camera as if flung: 20 frames of drag, each 1.5 times smaller than the last,
	/// adding up to just under 3 times amount, then clears the modal flag after 0.3 s.
	/// </summary>
	private IEnumerator ImitateScroll(float amount)
	{
		for (var i = 0; i < 20; i++)
		{
			OnDrag(new Vector2(0f, amount), false);
			yield return null;
			amount /= 1.5f;
		}

		yield return new WaitForSeconds(0.3f);
		_isModalWindow = false;
	}

	private void InAppServiceOnCancel()
	{
		_isModalWindow = false;
	}

	private void InAppServiceOnFail()
	{
		_dialogBox.Title = "Purchase Error";
		_dialogBox.Message = "Cannot connect to iTunes Store. Please, check your Internet Connection and try again.";
		// Retry and Cancel reuse the unlock-all handlers, so Retry starts the same purchase again
		// and Cancel ends the modal state.
		_dialogBox.LeftButtonClicked += UnlockAllLevelsYesButtonClicked;
		_dialogBox.RightButtonClicked += UnlockAllLevelsNoButtonClicked;
		_dialogBox.Show("Retry", "Cancel");
	}

	private IEnumerator InAppServiceOnSuccess()
	{
		_isModalWindow = false;
		_dialogBox.Title = "Purchase successful";
		_dialogBox.Message = string.Empty;
		_dialogBox.Show();
		// After 1.5 s everything is unlocked and the current scene reloads so the cubes redraw
		// with the new state.
		yield return new WaitForSeconds(1.5f);
		_dialogBox.Hide();
		Common.UnlockAllLevelsAndPacks();
		Application.LoadLevel(Application.loadedLevel);
	}

	private IEnumerator LoadLevel(LevelCube cube, int level)
	{
		yield return new WaitForSeconds(0.1f);

		//workaround: do not load levels when click is still registered
		if (_loading || _isModalWindow)
		{
			yield return new WaitForFixedUpdate();
			yield break;
		}


		// Lite builds allow levels only up to the pack's lite count; beyond that a full-version
		// prompt appears. The prompt is built once and reused; both its buttons clear the modal
		// flag, and the left one also opens the full version.
		if (!FullOrLite.IsFull && level > Common.LevelsCountDictLite[Common.CurrentLevelPack])
		{
			if (_fullVersionDialogBox == null)
			{
				_fullVersionDialogBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox);
				_fullVersionDialogBox.Message =
					"This level and many more levels available in full version of the Game";
				if (!DeviceInfo.IsTablet)
					_fullVersionDialogBox.Size = new Vector2(40f, 40f);

				_fullVersionDialogBox.RightButtonClicked += () => _isModalWindow = false;
				_fullVersionDialogBox.LeftButtonClicked += () =>
				{
					_isModalWindow = false;
					Common.LoadFullVersion();
				};
			}

			_fullVersionDialogBox.Show("Full Version", "Later");
			_isModalWindow = true;
			yield break;
		}
		

		// cube.Rotate() decides whether the level loads: on true the load state is recorded and
		// the scene loads after 0.7 s, on false only the error sound plays.
		if (cube.Rotate())
		{
			Audio.Click();
			_loading = true;
			Common.CurrentLevel = level;
			Common.OnLevelLoad();
			Common.BlueBlocksBroken = 0;
			yield return new WaitForSeconds(0.7f);
			// Scene names use the pack-wide number padded to three digits: offset 30 and level 5
			// load Level035.
			Application.LoadLevel(string.Format("Level{0:000}", Common.LevelPackOffset + level));
			yield break;
		}

		Audio.Instance.PlayAudioClip(ErrorSound);
		yield return new WaitForFixedUpdate();
	}

	/// <summary>
	/// Hides the HUD and its button, sets _toMenu so OnHit ignores further taps, plays the scene
	/// animation and loads SelectLevelPack after 0.5 s.
	/// </summary>
	private void LoadSelectLevelPack()
	{
		StoreHUD.Instance.Active = false;
		_fullVersionHUDButton.gameObject.SetActiveRecursively(false);
		_toMenu = true;

		Main.LoadScene(animate: true);

		CommonObject.DelayedStart(() => Application.LoadLevel("SelectLevelPack"), 0.5f);
	}

	private void OnHUDButtonClicked(StoreHUD.StoreHUDButton button)
	{
		// With the store switched off, the crystals button does nothing.
		if (!StoreSwitch.Enabled && button == StoreHUD.StoreHUDButton.Crystals)
			return;

		Audio.Click(false);
		_isModalWindow = true;

		_button = button;

		_dialogBox.Message = Common.GetStoreMessage(button);
		_dialogBox.Title = string.Empty;

		_dialogBox.Show("Yes", "No");
		_dialogBox.LeftButtonClicked += GoToStoreYesButtonClicked;
		_dialogBox.RightButtonClicked += GoToStoreNoButtonClicked;
	}


	private void OnScroll(float amount)
	{
		// One scroll unit becomes a 60-pixel drag, negated so that positive amounts move the
		// camera up.
		OnDrag(new Vector2(0f, -amount*60), false);
	}

	private void UnlockAll()
	{
		_isModalWindow = true;
		// The screen stays modal until the purchase service reports cancel, failure or success.
		_inAppService.Purchase("com.briritec.crystaltower.unlockall", 1);
	}

	private void UnlockAllLevelsNoButtonClicked()
	{
		_isModalWindow = false;
		_dialogBox.LeftButtonClicked -= UnlockAllLevelsYesButtonClicked;
		_dialogBox.RightButtonClicked -= UnlockAllLevelsNoButtonClicked;
	}

	private void UnlockAllLevelsYesButtonClicked()
	{
		_inAppService.Purchase("com.briritec.crystaltower.unlockall", 1);
		_dialogBox.LeftButtonClicked -= UnlockAllLevelsYesButtonClicked;
		_dialogBox.RightButtonClicked -= UnlockAllLevelsNoButtonClicked;
	}

	private void OnDrag(Vector2 delta, bool fading)
	{
		// Drags map to 3.9 world units per screen height: a 240-pixel drag on a 960-pixel screen
		// lowers the camera by 0.975. The step starts from the camera's current y, so repeated
		// calls add up.
		_cameraY = _camera.transform.position.y - delta.y*3.9f/Screen.height;
		_cameraY = Mathf.Clamp(_cameraY, _cameraBottom, CameraTop);
	}

	/// <summary>
	/// Only the first collider tagged BlueFigure counts; LoadLevel checks the flags again after its
	/// short wait.
	/// </summary>
	private void OnHit(Collider[] colliders)
	{
		if (_loading || _isModalWindow) return;
		if (_toMenu) return;

		foreach (var collider in colliders)
		{
			if (_loading) return;
			if (collider.tag != "BlueFigure") continue;
			var cube = collider.GetComponent<LevelCube>();
			StartCoroutine(LoadLevel(collider.gameObject.GetComponent<LevelCube>(), cube.Level));
			break;
		}
	}
}
