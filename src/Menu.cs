/*
 * Runs the main menu scene. Awake chooses the store link, builds the exit dialog and runs a
 * one-time save migration. Start finds the tagged menu buttons, adapts them to the platform and
 * the full or lite build, starts the music and then the slide-in and bobbing animation. Update
 * turns a tap or click into a raycast, and CheckTheHit acts on each hit by its collider tag.
 * LoadTheLevel and ExitGame call Animate, which sets _animating to end input and idle motion.
 * ModalWindow blocks menu input while a dialog is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Menu window class
/// </summary>
public class Menu : MonoBehaviour
{   
    #region Constants

    private const string ConfirmExitMessage = "Do you really want to exit the Game?";

    #endregion

    #region Fields

    public GameObject DebrisPrefab; //debris prefab
    public AudioClip MusicSound; //music sound
    public Material DarkBlueMaterial; //standard material for menu
    public Texture ButtonTexture; //texture button menu
    public GUISkin Skin; //standard skin
    public Font[] Fonts; //font array
    public GameObject CubePrefab;

    private GameObject _continueButton;
	private GameObject _optionsButton;
	private GameObject _exitButton;
    private GameObject _fullVersionButton;
	private GameObject _newGameButton;
    private GameObject _storeButton;
    private GameObject _moreButton;
    private GameObject _helpButton;

    /// <summary>
    /// True once the menu is leaving. Update then ignores taps and clicks, and the bob loop ends.
    /// </summary>
    private bool _animating;
	/// <summary>
	/// True only when a saved next level is in range.
	/// </summary>
	private bool _continueEnabled;
    private Rect _windowRect;

    /// <summary>
    /// Chosen in Awake from the store build. CheckTheHit opens it for the More button.
    /// </summary>
    private string PromotionIos = "itms-apps://itunes.com/apps/BririTec/";

    /// <summary>
    /// Time of the last handled Android back press, used for the 0.5 s debounce in Update.
    /// </summary>
    private float _lastBackTime;
    /// <summary>
    /// Set only on non-mobile platforms. Its x is the target the exit button slides to.
    /// </summary>
    private Vector3 _exitCoord;
    /// <summary>
    /// The saved "NextLevel" value. Continue hands it to Common.LoadCurrenLevelAndPack.
    /// </summary>
    private int _loadedCurrentLevel;
    private DialogBox _exitDialogBox;
    /// <summary>
    /// While true, CheckTheHit ignores all input.
    /// </summary>
    private bool _isModalWindow;
    private List<VisualButton> _visualButtons;
    private float _fullVersionXCoord;
    /// <summary>
    /// Only ever grows. ModalWindow uses it to tell whether a dialog opened again after one closed.
    /// </summary>
    private int _modalCount;
    private GameCenterBox _gameCenterBox;
    private MessageBox _loading;

    #endregion

    #region Methods

    #region Unity

    void Awake()
    {
        // Inapp
        if(PlayOrAmazon.IsPlay)
        {
            PromotionIos = "https://play.google.com/store/apps/developer?id=Briritec";
        }
        else
        {
            PromotionIos = "http://www.amazon.com/gp/mas/dl/android?p=com.briritec.crystaltower&showAll=1";
        }
        // end

        //set fps
        Application.targetFrameRate = 30;
        //Time.time may read 0 at this time
        Time.timeScale = 1;
        _lastBackTime = Time.time;

        // The left button exits and the right button closes the dialog. DialogBox hides itself
        // before either handler runs.
        _exitDialogBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox);
        _exitDialogBox.Message = ConfirmExitMessage;
        _exitDialogBox.Size = new Vector2(40, 40);
        _exitDialogBox.LeftButtonClicked += () =>
        {
            StartCoroutine(ExitGame());
        };
        _exitDialogBox.RightButtonClicked += () =>
        {
            ModalWindow(false);
        };

        // Only VisualButtons present at Awake are collected, so only these are toggled by
        // ModalWindow.
        _visualButtons = FindObjectsOfType(typeof(VisualButton)).Cast<VisualButton>().ToList();

        Common.RecalcGlobalScore();

        //Подсчитывает очки игрока
        if (!PlayerPrefs.HasKey("Version") || PlayerPrefs.GetFloat("Version", 1.3f) < 2)
        {
            Common.ResetLives();
            for (int i = 0; i < Common.LevelsCountDict[LevelPack.General]; i++)
            {
                if (PlayerPrefs.GetInt(String.Format("{0}_Score", i + 1), 0) > 0)
                {
                    Common.AddCollectedCrystals(1);
                }
            }

            PlayerPrefs.SetFloat("Version", 2f);
        }

        var appStore = VisualButton.GetButtonByName<ColliderButton>("AppStoreLogo");
        var playStore = VisualButton.GetButtonByName<ColliderButton>("PlayStoreLogo");
        var amazonStore = VisualButton.GetButtonByName<ColliderButton>("AmazonStoreLogo");
        // All three store logos start hidden.
        appStore.gameObject.SetActiveRecursively(false);
        amazonStore.gameObject.SetActiveRecursively(false);
        playStore.gameObject.SetActiveRecursively(false);
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        //To prevent LoadCurrentLevelAndPack() error, according to context
        yield return null;

        _animating = false;

        //Flurry Analytics
        Flurry.StartSession();
		if (AdsManager.Instance != null)
	        AdsManager.Instance.Hide();

        ////Start animation
        _newGameButton = GameObject.FindGameObjectWithTag("MenuNewGame");
        _continueButton = GameObject.FindGameObjectWithTag("MenuContinue");
        _optionsButton = GameObject.FindGameObjectWithTag("MenuOptions");
        _storeButton = GameObject.FindGameObjectWithTag("MenuStore");
        _loadedCurrentLevel = PlayerPrefs.GetInt("NextLevel", 0);
        // A NextLevel of 1 up to WholeLevelsCount enables Continue. The default 0, or any value
        // past the last level, disables it.
        _continueEnabled = _loadedCurrentLevel <= Constants.Game.WholeLevelsCount && _loadedCurrentLevel > 0;
        _moreButton = GameObject.FindGameObjectWithTag("MenuMore");
        _helpButton = GameObject.FindGameObjectWithTag("MenuHelp");
        _fullVersionButton = GameObject.FindGameObjectWithTag("MenuFullVersion");

        // Only the lite branch below reads this. In the full build that button is destroyed.
        if (FullOrLite.IsFull)
        {
            _fullVersionXCoord = 2.111f;
        }

        Destroy(GameObject.FindGameObjectWithTag("MenuGameCenter"));

        // Reshapes the help button's box and collider. The collider is 4 units tall, so the whole
        // stretched box responds to taps.
        _helpButton.transform.FindChild("Box01").transform.localScale = Vector3.one;
        _helpButton.transform.FindChild("Box01").localPosition = new Vector3(0, 0, -.5f);
        _helpButton.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0.03f);
        _helpButton.GetComponent<BoxCollider>().size = new Vector3(1, 4, 1);
        if (FullOrLite.IsFull)
        {
            Destroy(_fullVersionButton);
        }
        else
        {
            // In the lite build the full-version button becomes a half-width box with its own
            // label and slides to x 3.3.
            _fullVersionButton.transform.FindChild("Box01").transform.localScale = new Vector3(.5f, 1, 1);
            _fullVersionButton.transform.FindChild("Box01").localPosition = new Vector3(0, 1, -.5f);
            _fullVersionButton.GetComponent<BoxCollider>().center = new Vector3(0, 1.03f, 0.03f);
            _fullVersionButton.GetComponent<BoxCollider>().size = new Vector3(1, 1.82f, 1);
            _fullVersionButton.transform.FindChild("Label").gameObject.SetActiveRecursively(false);
            _fullVersionButton.transform.FindChild("FullVersion").gameObject.active = true;
            _fullVersionXCoord = 3.3f;

            _fullVersionButton.transform.localPosition = new Vector3(_fullVersionButton.transform.localPosition.x, 0.13f, _fullVersionButton.transform.localPosition.z);
        }

        Common.ShownZoomHelp = PlayerPrefs.HasKey("ShownZoomHelp");

        // A disabled Continue is only recoloured. CheckTheHit still receives its hits and ignores
        // them.
        if (!_continueEnabled)
            _continueButton.transform.Find("Box01").renderer.material = DarkBlueMaterial;


        // Only non-mobile platforms look up the exit button. On Android and iPhone it stays null,
        // and every use of it is skipped.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            //non-mobile device
            _exitButton = GameObject.FindGameObjectWithTag("MenuExit");
            Camera currentCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
            // Converts the screen's bottom-right corner to world space, using the button's z as
            // the depth, so the button lines up with the right edge.
            _exitCoord = currentCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, _exitButton.transform.position.z));
        }

        //music
        if (Audio.Instance.audio.clip == null || Audio.Instance.audio.clip.name != MusicSound.name)
        {
            Audio.Instance.audio.clip = MusicSound;
            Audio.Instance.audio.PlayIfNeed(false);
        }

        CubeRainGenerator.Instance.Run(new Vector3(-1, 17, 12.5f), 2, 1.5f);

        // Started by name, so Animate can stop it.
        StartCoroutine("StartAnimation");


        _loading = GUIFactory.Instance.Get<MessageBox>(GUIFactory.Instance.MessageBox);
        // The loading box is created now but shown only by LoadTheLevel.
        _loading.Size = _loading.InitialSize;
    }

    // Update is called once per frame
    private void Update()
    {
        // Android back key. Because it is read while held, it fires at most once per 0.5 s. It is
        // checked before the _animating return, so it still works while the menu is leaving.
        if (Application.platform == RuntimePlatform.Android && Time.time - _lastBackTime > 0.5f && Input.GetKey(KeyCode.Escape))
        {
            _lastBackTime = Time.time;
            ModalWindow(true);
            _exitDialogBox.Show("Yes", "No", true);
        }

        if (_animating)
            return;

        // Only the first touch's Began phase counts. While any finger is down, mouse clicks are
        // ignored.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                CheckTheHit(touch.position);
            }
        }
        else if (Input.GetButtonDown("Fire1"))
            CheckTheHit(Input.mousePosition);
    }

    private void OnApplicationQuit()
    {
        Flurry.EndSession();
    }

    #endregion

    #region GameCenter
 
    /// <summary>
    /// Logs only when sign-in fails.
    /// </summary>
    private static void GameCenterAutentificateCallback(bool result)
    {
        if (!result)
            Debug.LogError("Authentification failed");
    }

    #endregion

    /// <summary>
    /// Animation of the beginning
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartAnimation()
    {
        var objects = new List<GameObject>();
        //Buttons
        if (_newGameButton != null)
        {
            // Each button slides to x 2.111 over 0.6 s, starting 0.05 s after the one before.
            objects.Add(_newGameButton);
            //tween and position
            iTween.MoveTo(_newGameButton, iTween.Hash("position", new Vector3(2.111f, _newGameButton.transform.position.y, _newGameButton.transform.position.z), "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.05f);
        }

        if (_continueButton != null)
        {
            objects.Add(_continueButton);
            iTween.MoveTo(_continueButton, iTween.Hash("position", new Vector3(2.111f, _continueButton.transform.position.y, _continueButton.transform.position.z), "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.05f);
        }

        if (_storeButton != null)
        {
            objects.Add(_storeButton);
            iTween.MoveTo(_storeButton, iTween.Hash("position", new Vector3(2.111f, _storeButton.transform.position.y, _storeButton.transform.position.z), "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.05f);
        }

        if (_optionsButton != null)
        {
            objects.Add(_optionsButton);
            iTween.MoveTo(_optionsButton, iTween.Hash("position", new Vector3(2.111f, _optionsButton.transform.position.y, _optionsButton.transform.position.z), "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.05f);
        }

        if (_helpButton != null)
        {
            objects.Add(_helpButton);
            iTween.MoveTo(_helpButton, iTween.Hash("position", new Vector3(2.111f, _helpButton.transform.position.y, _helpButton.transform.position.z), "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.05f);
        }

        if (_moreButton != null)
        {
            objects.Add(_moreButton);
            iTween.MoveTo(_moreButton, iTween.Hash("position", new Vector3(2.111f, _moreButton.transform.position.y, _moreButton.transform.position.z), "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.05f);
        }

        // The exit button slides to the screen edge but is not added to objects, so it does not
        // bob.
        if (_exitButton != null)
        {
            iTween.MoveTo(_exitButton, iTween.Hash("position", new Vector3(_exitCoord.x, _exitButton.transform.position.y, _exitButton.transform.position.z), "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.05f);
        }

        if (_fullVersionButton != null)
        {
            objects.Add(_fullVersionButton);
            iTween.MoveTo(_fullVersionButton, iTween.Hash("position", new Vector3(_fullVersionXCoord, _fullVersionButton.transform.position.y, _fullVersionButton.transform.position.z), "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.05f);
        }

        // Each button first rises 0.1 units. The loop below then moves it 0.2 down, then 0.2 up.
        // Its height therefore swings between -0.1 and +0.1 around where it started.
        foreach (var o in objects)
        {
            iTween.MoveBy(o, new Vector3(0, 0.1f, 0), 1);
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);

        var dir = -1;
        //loops up and down
        while (!_animating)
        {
            foreach (var o in objects)
            {
                // Each button starts 0.1 s after the previous one, and each pass waits 1.5 s more.
                // The 2 s moves of consecutive passes can therefore overlap.
                if (!_animating) iTween.MoveBy(o, new Vector3(0, dir * 0.2f, 0), 2);
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(1.5f);
            dir *= -1;
        }
    }

    /// <summary>
    /// Animates button
    /// </summary>
    /// <param name="button"></param>
	private void AnimateButton(GameObject button)
    {
        // The same slide to x 2.111 that StartAnimation applies to each button.
        iTween.MoveTo(button, iTween.Hash("position", new Vector3(2.111f, button.transform.position.y, button.transform.position.z), "time", 0.6f, "easetype", iTween.EaseType.easeOutBack));
	}

    /// <summary>
    /// Checks what button was clicked
    /// </summary>
    /// <param name="position"></param>
    private void CheckTheHit(Vector3 position)
    {
        if (_isModalWindow)
        {
            return;
        }

        // Uses the camera on this object. Physics.RaycastAll returns hits in no fixed order, hence
        // the sort.
        Ray ray = camera.ScreenPointToRay(position);
        // Hits are handled nearest first. Cases that return stop at the first match. Cases that
        // break let later hits in the same ray act as well.
        var hits = new List<RaycastHit>(Physics.RaycastAll(ray.origin, ray.direction, camera.far));
        hits.Sort((a, b) => a.distance.CompareTo(b.distance));
        if (hits.Count < 1)
            return;

        foreach (RaycastHit hit in hits)
        {
            switch (hit.collider.tag)
            {
                //NewGame button wat clicked
                case "MenuNewGame":
                    audio.PlayIfNeed(true);

                    StartCoroutine(LoadTheLevel(hit.collider.gameObject, "SelectLevelPack"));
                    return;

                //Continue button was clicked
                case "MenuContinue":
                    // Returning here also ends the loop, so objects behind a disabled Continue get
                    // no hit.
                    if (!_continueEnabled)
                        return;

                    this.audio.PlayIfNeed(true);

                    // Sets the current level and pack from the saved number before
                    // CurrentLevelString is read. The count of broken blue blocks is reset for the
                    // new run.
                    Common.LoadCurrenLevelAndPack(_loadedCurrentLevel);
                    Common.BlueBlocksBroken = 0;

                    StartCoroutine(LoadTheLevel(hit.collider.gameObject, Common.CurrentLevelString));
                    return;

                //Exit button was clicked
                case "MenuExit":
                    audio.PlayIfNeed(true);

                    // The dialog is shown before input is blocked. Update does the same two steps
                    // in the other order.
                    _exitDialogBox.Show("Yes", "No", true);
                    ModalWindow(true);

                    return;

                //Options button was clicked
                case "MenuOptions":
                    audio.PlayIfNeed(true);

                    StartCoroutine(LoadTheLevel(hit.collider.gameObject, "Options"));
                    return;

                //Shop button was clicked
                case "MenuStore":
                    audio.PlayIfNeed(true);

                    StartCoroutine(LoadTheLevel(hit.collider.gameObject, "Store"));
                    return;

                //More button was clicked
                case "MenuMore":
                    audio.PlayIfNeed(true);

                    Application.OpenURL(PromotionIos);
                    break;

                //Help button was clicked
                case "MenuHelp":
                    audio.PlayIfNeed(true);

                    StartCoroutine(LoadTheLevel(hit.collider.gameObject, "Help"));
                    break;

                case "MenuGameCenter":
                    audio.PlayIfNeed(true);

                    ShowGameCenter();
                    break;

                case "MenuFullVersion":
                    audio.PlayIfNeed(true);

                    Common.LoadFullVersion();
                    break;
                //Breaks the blocks
                case "RedFigure":
                case "BlueFigure":
                    // Taps on falling blocks break them. Menu buttons behind the block are not
                    // reached.
                    hit.collider.gameObject.GetComponent<SimpleBlock>().Kill();
                    return;
            }
        }
    }

    private void ShowGameCenter()
    {
        // If signed in, the box is created on first use only, so its handlers are attached once.
        // If not, sign-in is requested and its callback calls this method again, which shows the
        // box if sign-in worked.
        if (Social.localUser.authenticated)
        {
            ModalWindow(true);
            if (_gameCenterBox == null)
            {
                _gameCenterBox = GUIFactory.Instance.Get<GameCenterBox>(GUIFactory.Instance.GameCenterBox);

                _gameCenterBox.LeftButtonClicked += () =>
                {
                    ModalWindow(false);
                };
                _gameCenterBox.LeaderboardsButtonClick += GameCenterBoxOnLeaderboardsButtonClick;
                _gameCenterBox.AchievementsButtonClick += GameCenterBoxOnAchievementsButtonClick;
            }

            _gameCenterBox.Show();
        }
        else
        {
            Social.localUser.Authenticate(GameCenterAutentificateCallbackByButton);   
        }
    }

    /// <summary>
    /// When not signed in, this signs in and then opens the game-center box, not the achievements
    /// view.
    /// </summary>
    private void GameCenterBoxOnAchievementsButtonClick()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Social.localUser.Authenticate(GameCenterAutentificateCallbackByButton);
        }
    }

    private void GameCenterBoxOnLeaderboardsButtonClick()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Social.localUser.Authenticate(GameCenterAutentificateCallbackByButton);
        }
    }

    /// <summary>
    /// Ignores result and calls ShowGameCenter again, which checks the sign-in state itself.
    /// </summary>
    private void GameCenterAutentificateCallbackByButton(bool result)
    {
        ShowGameCenter();
    }


    private IEnumerator ExitGame()
    {
        // On desktop the exit button breaks apart and the menu flies off for 1.5 s before
        // quitting. On mobile the game waits one physics step and quits.
        if (_exitButton != null)
        {
            GameObject debris = (GameObject)Instantiate(DebrisPrefab, _exitButton.transform.position, Quaternion.identity);
            debris.GetComponent<Debris>().Go("BlueFigure");
            Destroy(_exitButton);
            Animate();
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForFixedUpdate();
        }

        Application.Quit();
    }

    /*
     * Loads desired level (Options, Game?)
     */

    #region LoadTheLevel

    private IEnumerator LoadTheLevel(GameObject button, string level)
    {
        // The pressed button is replaced by debris, and Animate sends the others off screen. The
        // 1.5 s wait lets that and the loading box show before the scene changes.
        GameObject debris = (GameObject)Instantiate(DebrisPrefab, button.transform.position, Quaternion.identity);
        debris.GetComponent<Debris>().Go("BlueFigure");
        Destroy(button);
        Animate();
        _loading.Title = "Loading...";
        _loading.Show();
        yield return new WaitForSeconds(1.5f);

        // "Store" goes through Main.LoadStore with the main-menu referrer. Any other value is
        // loaded as a scene name.
        if (level == "Store")
        {
            Main.LoadStore(Constants.Flurry.ReferrerValues.MainMenu, null, false, true);
        }
        else
        {
            Application.LoadLevel(level);
        }
    }

    #endregion

    #region Animate

    /// <summary>
    /// Animates the menu before leaving
    /// </summary>
	private void Animate()
    {
        // Stops both Update's hit checks and the bob loop in StartAnimation. Stopping StartAnimation
        // itself keeps a tap during its first second from starting more slide-in or lift tweens.
        _animating = true;
        StopCoroutine("StartAnimation");
        // The side flips after each button present, so the buttons fly out to x = -16, 16, -16 and
        // so on.
        int side = -1;

        if (_newGameButton != null)
        {
            iTween.MoveTo(_newGameButton, iTween.Hash("position", new Vector3(side * 16, _newGameButton.transform.position.y, 11.75f), "time", 0.7f, "easetype", iTween.EaseType.linear));
            side = -side;
        }
        if (_continueButton != null)
        {
            iTween.MoveTo(_continueButton, iTween.Hash("position", new Vector3(side * 16, _continueButton.transform.position.y, 11.63f), "time", 0.7f, "easetype", iTween.EaseType.linear));
            side = -side;
        }

        if (_optionsButton != null)
        {
            iTween.MoveTo(_optionsButton, iTween.Hash("position", new Vector3(side * 16, _optionsButton.transform.position.y, 12.37f), "time", 0.7f, "easetype", iTween.EaseType.linear));
            side = -side;
        }

        if (_storeButton != null)
        {
            iTween.MoveTo(_storeButton, iTween.Hash("position", new Vector3(side * 16, _storeButton.transform.position.y, 12.37f), "time", 0.7f, "easetype", iTween.EaseType.linear));
            side = -side;
        }

        if (_helpButton != null)
        {
            iTween.MoveTo(_helpButton, iTween.Hash("position", new Vector3(side * 16, _helpButton.transform.position.y, 12.37f), "time", 0.7f, "easetype", iTween.EaseType.linear));
            side = -side;
        }

        if (!FullOrLite.IsFull && _fullVersionButton != null)
        {
            iTween.MoveTo(_fullVersionButton, iTween.Hash("position", new Vector3(side * 16, _fullVersionButton.transform.position.y, 12.37f), "time", 0.7f, "easetype", iTween.EaseType.linear));
            side = -side;
        }

        if (_moreButton != null)
        {
            iTween.MoveTo(_moreButton, iTween.Hash("position", new Vector3(side * 16, _moreButton.transform.position.y, 12.37f), "time", 0.7f, "easetype", iTween.EaseType.linear));
        }

        if (_exitButton != null)
        {
            // The exit button's slide is stopped first. It then moves 5 units along -z over 0.7 s,
            // so it does not drift to the sides.
            iTween.Stop(_exitButton);
            iTween.MoveBy(_exitButton, new Vector3(0, 0, -5f), 0.7f);
        }
    }

    #endregion

    /// <summary>
    /// Disabling happens at once. Re-enabling waits 0.3 s, so the tap that closed a dialog does not
    /// also hit a menu button; it is dropped if a dialog opens again meanwhile.
    /// </summary>
    private void ModalWindow(bool state)
    {
        if (state)
        {
            _isModalWindow = true;
            _modalCount++;
            foreach (var button in _visualButtons)
            {
                button.Enabled = false;
            }
        }
        else
        {
            // The counter value when the dialog closed. For example, a close at count 3 runs only
            // if no dialog has raised the count to 4 within the 0.3 s.
            var modalCount = _modalCount;
            this.DelayedStart(() =>
            {
                // A dialog opened again during the delay keeps the menu disabled.
                if (modalCount != _modalCount) return;
                _isModalWindow = false;
                foreach (var button in _visualButtons)
                {
                    button.Enabled = true;
                }
            }, 0.3f);
        }
    }
    
    #endregion
}
