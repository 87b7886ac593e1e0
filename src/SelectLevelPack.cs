/*
 * Runs the horizontal level-pack selection screen. Awake builds one textured cube per pack, 9
 * units apart, and marks the packs that still need unlocking. Drags move the camera freely through
 * _cameraX, which LateUpdate applies whenever no iTween move is running; swipes, scroll input and
 * taps instead pick a pack index and tween the camera to it. Tapping the centered cube opens that
 * pack's levels or offers to unlock it for crystals, and the modal flag with ModalWindow blocks
 * input while dialogs or animations run. The camera x is kept in a static field, so it survives
 * scene reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class SelectLevelPack : MonoBehaviour
{
	/// <summary>
	/// The camera's x range runs from CameraLeft to _cameraXMax, which Start computes.
	/// </summary>
	private const float CameraLeft = -3f;
	/// <summary>
	/// Distance between pack cubes; pack i sits at x = 9*i, and centering the camera on it uses the
	/// same x.
	/// </summary>
	private const int LevelPackCubeOffset = 9;
	private static readonly Vector3 ShowPosition = new Vector3(0, -2.3f, 8);
	private static readonly Vector3 HidePosition = new Vector3(0, -6, 8);
	/// <summary>
	/// Crystal price of a locked pack: 50 in full builds, 10 in lite.
	/// </summary>
	private readonly byte _unlockLevelPackAmount = FullOrLite.IsFull ? (byte) 50 : (byte) 10;
	/// <summary>
	/// Index of the centered pack; Awake reloads it from Common.CurrentLevelPack.
	/// </summary>
	private static int _currentLevelPack;
	/// <summary>
	/// Target x of the centered pack, kept at multiples of LevelPackCubeOffset.
	/// </summary>
	private static float _currentX;
	private static float _prevCameraX;
	/// <summary>
	/// When false, Awake drops the MoreLevels entry from LevelPacks.
	/// </summary>
	public bool AddMoreTowersComingCube;

	public AudioClip ErrorSound;
	public LevelPack_Texture[] LevelPacks;
	public DialogBox MessageBox;
	public GUISkin Skin;
	public GameObject TexturedCubePrefab;
	public Texture ToMenu;
	private GameObject _camera;
	private float _cameraX;
	private float _cameraXMax;
	/// <summary>
	/// Cube tapped when the unlock dialog opened; the confirm handler reruns LoadLevelPack on it.
	/// </summary>
	private Collider _currentLevelCube;

	private InAppService _inAppService;
	private PageIndicator _indicator;
	private InputController _input;
	private bool _isModalWindow;
	private int _levelPackLength;
	private DialogBox _dialogBox;
	private UnlockAllButton _unlockBtn;
	private VisualButton _appStoreLogo;
	private DialogBox _unlockLevelDlgBox;
	private List<VisualButton> _visualButtons;
	private StoreHUD.StoreHUDButton _button;

	private void Awake()
	{
		if (LevelPacks.Length == 0)
			throw new ArgumentException("Backgrounds array is empty!");

		//hide MoreLevels level pack
		if (!AddMoreTowersComingCube)
			LevelPacks = LevelPacks.Where(lp => lp.LevelPack != LevelPack.MoreLevels).ToArray();

		// Full builds also drop the FullVersion entry; all indexes below refer to this filtered
		// array.
		if (FullOrLite.IsFull)
			LevelPacks = LevelPacks.Where(lp => lp.LevelPack != LevelPack.FullVersion).ToArray();

		//TexturedCube init
		_levelPackLength = LevelPacks.Length;

		for (var i = 0; i < _levelPackLength; i++)
		{
			// Since i stays below _levelPackLength, x is 9*i and y is 0: the third cube sits at x
			// = 18.
			var lcube = (Instantiate(TexturedCubePrefab,
				new Vector3(LevelPackCubeOffset*(i%_levelPackLength), 2*(i/_levelPackLength), 1.7f),
				Quaternion.Euler(270, 0, 0)) as GameObject).GetComponent<TexturedCube>();
			// Value holds the index into the filtered LevelPacks array; OnHit and LoadLevelPack
			// read it back.
			lcube.Value = i;
			// A copy of the prefab's back material carries the pack texture and is shared by the
			// face and both sides.
			var mat = new Material(lcube.Back);
			var text = (lcube.transform.Find("BackgroundCubeLabelFront")).GetComponent<TextMesh>();
			var faceLockedPlane = lcube.transform.FindChild("FaceLockedPlane");
			mat.mainTexture = LevelPacks[i].Texture;
			text.text = LevelPacks[i].Text;

			// The lock overlay and price appear only for unavailable ordinary packs; the
			// FullVersion and MoreLevels entries are never shown locked.
			if (!Common.IsLevelPackAvailable(LevelPacks[i].LevelPack) &&
			    LevelPacks[i].LevelPack != LevelPack.FullVersion && LevelPacks[i].LevelPack != LevelPack.MoreLevels)
			{
				faceLockedPlane.gameObject.SetActiveRecursively(true);
				lcube.Price.text = _unlockLevelPackAmount.ToString();
			}
			else
				faceLockedPlane.gameObject.SetActiveRecursively(false);

			lcube.SetMaterial(TexturedCube.Side.Back,
				new Material(lcube.Back) {mainTexture = LevelPacks[i].BackgroundTexture});
			text.renderer.enabled = true;
			// OnHit accepts only colliders with this tag.
			lcube.tag = "BlueFigure";
			lcube.SetMaterial(TexturedCube.Side.Face, mat);
			lcube.SetMaterial(TexturedCube.Side.Left, mat);
			lcube.SetMaterial(TexturedCube.Side.Right, mat);
		}

		_visualButtons = FindObjectsOfType(typeof (VisualButton)).Cast<VisualButton>().ToList();
		// Left sends +1 and right -1 to OnScroll, which turns each into a full-width swipe: left
		// goes to the previous pack, right to the next. Both buttons are then deactivated.
		VisualButton.GetButtonByName<VisualButton>("NavigationLeft").Clicked += (sender, args) => OnScroll(1f);
		VisualButton.GetButtonByName<VisualButton>("NavigationRight").Clicked += (sender, args) => OnScroll(-1f);

		var navigationLeft = VisualButton.GetButtonByName<VisualButton>("NavigationLeft");
		var navigationRight = VisualButton.GetButtonByName<VisualButton>("NavigationRight");
		navigationLeft.gameObject.SetActiveRecursively(false);
		navigationRight.gameObject.SetActiveRecursively(false);

		_indicator = PageIndicator.Instance;
		_currentLevelPack = (int) Common.CurrentLevelPack;
		_indicator.SelectPage(_currentLevelPack);

		_unlockBtn = (UnlockAllButton) FindObjectOfType(typeof (UnlockAllButton));

		// The logo starts disabled and parked below view; SetAppStoreLogoState tweens it in and
		// out.
		_appStoreLogo = VisualButton.GetButtonByName<ColliderButton>("AppStoreLogo");
		_appStoreLogo.Enabled = false;
		_appStoreLogo.transform.localPosition = HidePosition;
		_appStoreLogo.gameObject.SetActiveRecursively(false);
		_unlockBtn.gameObject.SetActiveRecursively(false);

		_unlockLevelDlgBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox, new Vector2(0f, 100f));
		// These handlers are attached once, while the store dialog attaches its handlers on each
		// use.
		_unlockLevelDlgBox.LeftButtonClicked += OnUnlockLevelDlgBoxOnLeftButtonClicked;
		_unlockLevelDlgBox.RightButtonClicked += OnUnlockLevelDlgBoxOnRightButtonClicked;
	}

	private void Start()
	{
		//input
		_input = GetComponent<InputController>();
		_input.Drag += OnDrag;
		_input.Hit += OnHit;
		_input.Swipe += OnSwipe;
		_input.Scroll += OnScroll;

		Time.timeScale = 1;

		//HUD event handler
		StoreHUD.Instance.Back += OnBack;
		StoreHUD.Instance.OnButtonClicked += OnHUDButtonClicked;

		_camera = GameObject.FindGameObjectWithTag("MainCamera");
		// _cameraX resumes the saved x; GoToCurrentCube then moves to the current pack after 0.2
		// s.
		_cameraX = _prevCameraX;
		// The right limit is 3 units past the last cube: with 5 packs, 4*9 + 3 = 39.
		_cameraXMax = (_levelPackLength - 1)*LevelPackCubeOffset + 3;
		_currentX = LevelPackCubeOffset*_currentLevelPack;
		GoToCurrentCube(0.2f);

		//hide banners
		if (AdsManager.Instance != null)
			AdsManager.Instance.Hide();
	}

	private void GoToCurrentCube(float delay)
	{
		// After the delay the camera tweens over 0.8 s. _cameraX is set to the clamped target at
		// once, so LateUpdate holds that x when the tween ends.
		this.DelayedStart(() =>
		{
			iTween.MoveTo(_camera.gameObject,
				new Vector3(_currentX, _camera.transform.position.y,
					_camera.transform.position.z), 0.8f);
			_cameraX = _currentX;
			_cameraX = Mathf.Clamp(_cameraX, CameraLeft, _cameraXMax);
		}, delay);
	}

	private void OnDisable()
	{
		// Saved statically for the next visit; the HUD subscriptions from Start are removed.
		_prevCameraX = _cameraX;

		StoreHUD.Instance.Back -= OnBack;
		StoreHUD.Instance.OnButtonClicked -= OnHUDButtonClicked;
	}

	private void LateUpdate()
	{
		// While an iTween move runs it owns the camera, so _cameraX is not applied.
		if (iTween.Count(_camera.gameObject) > 0) return;

		_camera.transform.position = new Vector3(_cameraX, _camera.transform.position.y, _camera.transform.position.z);
	}

	private void OnDrag(Vector2 delta, bool fading)
	{
		if (_isModalWindow)
			return;

		//if fling is in process then stop fling - if user touches screen when is fling process
		if (fading) return;

		// A new drag stops any running move so the finger takes over.
		if (iTween.Count(_camera.gameObject) > 0)
			iTween.Stop(_camera.gameObject);

		// Drags map to 2.9 world units per screen width: a 320-pixel drag on a 640-pixel screen
		// moves the camera 1.45 left. The step starts from the current x, so steps add up.
		_cameraX = _camera.transform.position.x - delta.x*2.9f/Screen.width;
		_cameraX = Mathf.Clamp(_cameraX, CameraLeft, _cameraXMax);
	}

	private void OnHit(Collider[] colliders)
	{
		if (_isModalWindow) return;
		foreach (var coll in colliders)
		{
			if (coll.tag != "BlueFigure") continue;
			var cube = coll.GetComponent<TexturedCube>();
			// A tap on an off-center cube only centers it; a tap on the centered cube opens it.
			if (cube.Value != _currentLevelPack)
			{
				_currentLevelPack = cube.Value;
				_currentX = LevelPackCubeOffset*_currentLevelPack;
				_indicator.SelectPage(_currentLevelPack);
				GoToCurrentCube(0.0f);
			}
			else
				StartCoroutine(LoadLevelPack(coll));
			break;
		}
	}

	private void OnSwipe(Vector2 distance)
	{
		if (_isModalWindow)
			return;

		//if camera moves ignore swiping
		if (iTween.Count(_camera.gameObject) > 0) return;
		// Only swipes longer than 20% of the screen width change pack; shorter ones just tween the
		// camera back to _currentX.
		if (Mathf.Abs(distance.x) > Screen.width*0.2f)
		{
			if (distance.x < 0)
			{
				// Moving right stops at the last cube, _cameraXMax + CameraLeft = (n-1)*9: with 5
				// packs at x = 36, a further swipe stays at 36 and keeps the index.
				_currentX += LevelPackCubeOffset;
				if (_currentX > _cameraXMax + CameraLeft)
					_currentX = _cameraXMax + CameraLeft;
				else
					_currentLevelPack++;
			}
			else
			{
				_currentX -= LevelPackCubeOffset;
				if (_currentX < 0)
					_currentX = 0;
				else
					_currentLevelPack--;
			}
		}

		_cameraX = _currentX;

		iTween.MoveTo(_camera.gameObject,
			new Vector3(_currentX, _camera.transform.position.y, _camera.transform.position.z), 0.5f);

		_indicator.SelectPage(_currentLevelPack);
		// The pack index is cast straight to the LevelPack enum and stored globally.
		Common.CurrentLevelPack = (LevelPack) _currentLevelPack;
	}

	private void SetAppStoreLogoState()
	{
		// Only lite builds show the logo, and only while pack index 4 is centered.
		if (FullOrLite.IsFull)
			return;
		if (_currentLevelPack == 4)
		{
			if (_appStoreLogo.Enabled) return;
			_appStoreLogo.transform.localPosition = HidePosition;
			_appStoreLogo.gameObject.SetActiveRecursively(true);
			// Enabled turns true only when the show tween completes; hiding clears it first and
			// then tweens the logo back down.
			HOTween.To(_appStoreLogo.transform, 0.5f, new TweenParms()
				.Prop("localPosition", ShowPosition)
				.Ease(EaseType.EaseOutBack)
				.OnComplete(() => _appStoreLogo.Enabled = true)
				);
		}
		else if (_appStoreLogo.Enabled)
		{
			_appStoreLogo.Enabled = false;
			_appStoreLogo.transform.localPosition = ShowPosition;
			HOTween.To(_appStoreLogo.transform, 0.5f, new TweenParms()
				.Prop("localPosition", HidePosition)
				.Ease(EaseType.EaseOutBack)
				);
		}
	}

	private void OnHUDButtonClicked(StoreHUD.StoreHUDButton button)
	{
		if (!StoreSwitch.Enabled && button == StoreHUD.StoreHUDButton.Crystals)
			return;

		Audio.Click(false);
		_isModalWindow = true;

		_button = button;

		// Created on first use and reused afterwards.
		if (_dialogBox == null)
			_dialogBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox, new Vector2(0f, 100f));

		_dialogBox.Message = Common.GetStoreMessage(button);
		_dialogBox.Title = string.Empty;

		_dialogBox.Show("Yes", "No");
		// Dropped first, so a press while the dialog is already open does not add them twice.
		_dialogBox.LeftButtonClicked -= GoToStoreYesButtonClicked;
		_dialogBox.RightButtonClicked -= GoToStoreNoButtonClicked;
		_dialogBox.LeftButtonClicked += GoToStoreYesButtonClicked;
		_dialogBox.RightButtonClicked += GoToStoreNoButtonClicked;
	}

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
		// Lives and Freezes open their own store items; any other button opens the crystals item.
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

	private IEnumerator LoadLevelPack(Collider coll)
	{
		var levelCube = coll.GetComponent<TexturedCube>();
		// Value is compared with the MoreLevels and FullVersion enum values; MoreLevels is refused
		// with a shake and the error sound.
		switch (levelCube.Value)
		{
			case (int) LevelPack.MoreLevels:
				iTween.ShakePosition(levelCube.gameObject, new Vector3(0.3f, 0.3f), 0.7f);
				Audio.Instance.PlayAudioClip(ErrorSound);
				yield return new WaitForFixedUpdate();
				yield break;
			case (int) LevelPack.FullVersion:
				Common.LoadFullVersion();
				break;
			default:
				// Saved so the unlock confirmation can rerun this coroutine on the same cube.
				_currentLevelCube = coll;
				var cube = coll.GetComponent<Transform>();
				var defaultScale = cube.localScale;
				Audio.Click();
				Common.CurrentLevelPack = LevelPacks[_currentLevelPack].LevelPack;
				// General is always open, whatever its saved availability.
				if (Common.CurrentLevelPack == LevelPack.General || Common.IsLevelPackAvailable(Common.CurrentLevelPack))
				{
					// Input is blocked while the cube grows 10%, flips to (270, 180, 0) over 0.5 s
					// and shrinks back. Each tween finishes before the next starts, and then the
					// level screen loads.
					_isModalWindow = true;
					yield return
						StartCoroutine(HOTween.To(cube, 0.1f, "localScale", defaultScale*1.1f).WaitForCompletion());
					yield return
						StartCoroutine(HOTween.To(cube, 0.5f, "localRotation", Quaternion.Euler(270, 180, 0)).WaitForCompletion());
					yield return StartCoroutine(HOTween.To(cube, 0.1f, "localScale", defaultScale).WaitForCompletion());
					Application.LoadLevel("SelectLevel");
				}
				else
				{
					iTween.ShakePosition(levelCube.gameObject, new Vector3(0.3f, 0.3f), 0.7f);
					ModalWindow(true);
					_unlockLevelDlgBox.Title = "Unlock level pack";

					// With too few crystals the dialog gets only an OK button, whose handler just
					// releases the modal state.
					if (Common.Crystals >= _unlockLevelPackAmount)
					{
						_unlockLevelDlgBox.Message =
							string.Format(
								"It will cost {0} Crystals to unlock this level pack. You have {1} Crystals. Are you sure you want to proceed?",
								_unlockLevelPackAmount, Common.Crystals);
						_unlockLevelDlgBox.Show("Yes", "No");
					}
					else
					{
						_unlockLevelDlgBox.Message =
							string.Format("You need {0} Crystals to unlock this level pack but you only have {1} Crystals. Earn more Crystals on the earlier levels.",
								_unlockLevelPackAmount, Common.Crystals);
						_unlockLevelDlgBox.Show(null, "OK");
					}
				}
				break;
		}
	}

	/// <summary>
	/// Going modal takes effect at once, but releasing waits 0.3 s, so input in that window is
	/// still ignored; every VisualButton found in Awake follows the flag.
	/// </summary>
	private void ModalWindow(bool state)
	{
		if (state)
		{
			_isModalWindow = true;
			foreach (var btn in _visualButtons)
			{
				btn.Enabled = false;
			}
		}
		else
			this.DelayedStart(() =>
			{
				_isModalWindow = false;
				foreach (var btn in _visualButtons)
				{
					btn.Enabled = true;
				}
			}, 0.3f);
	}

	private void OnBack()
	{
		StoreHUD.Instance.Active = false;
		Main.LoadMainMenu(true);
	}

	private void OnScroll(float amount)
	{
		// An amount of ±1 becomes a swipe of a full screen width, always past OnSwipe's 20%
		// threshold.
		OnSwipe(new Vector2(amount*Screen.width, 0));
	}

	private void OnUnlockLevelDlgBoxOnRightButtonClicked()
	{
		ModalWindow(false);
	}


	private void OnUnlockLevelDlgBoxOnLeftButtonClicked()
	{
		// The balance is checked again because crystals may have changed since the dialog opened.
		// Coins are removed and the pack marked available before the flip starts; the screen stays
		// modal through the flip until the next scene loads.
		if (Common.Crystals >= _unlockLevelPackAmount)
		{
			Common.RemoveCrystals(_unlockLevelPackAmount);
			Common.SetLevelPackAvailable(Common.CurrentLevelPack);
			// LoadLevelPack now finds the pack available and runs the flip and scene load.
			StartCoroutine(LoadLevelPack(_currentLevelCube));
		}
		else
		{
			// With too few crystals the store opens on the unlock-all item and input is released.
			Main.LoadStore(Constants.Flurry.ReferrerValues.CantWait, "com.briritec.crystaltower.unlockall");
			ModalWindow(false);
		}
	}
}
