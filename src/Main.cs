/*
 * Runs one level scene from load to exit. Awake registers the single instance, measures the
 * camera's distance to the platform and resets the per-level counters in Common. Start then
 * chooses between the tutorial and direct play, wires the transparency slider and places bonuses
 * on blue blocks. Each frame, Update turns touch, mouse, wheel and key input into orbit angles,
 * zoom distance and a vertical offset, raycasts short taps to touch blocks or take the bonus, and
 * polls for completion; LateUpdate then clamps the offset and places the camera. Bonus effects run
 * as coroutines that set and clear Common.BonusEffecting, and scene changes go through static
 * loaders that show a loading box first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Runtime.CompilerServices;

public class Main : MonoBehaviour
{
    #region Constants
    
    /// <summary>
    /// Pixels of vertical travel per frame that both fingers must exceed before a two-finger drag
    /// counts as a pan rather than noise.
    /// </summary>
    private const float EpsilonMove = 5f;

    /// <summary>
    /// Pixels by which the two-finger span must differ from the span at the last zoom step before
    /// the change is treated as a pinch.
    /// </summary>
    private const float EpsilonScale = 5f;

    /// <summary>
    /// The Freeze coroutine is started and stopped by this name, because Unity's
    /// StopCoroutine(string) only stops coroutines that were started through the string overload.
    /// </summary>
    private const string FreezeMethodName = "Freeze";

    private const string MousewheelAxisName = "Mouse ScrollWheel";

    /// <summary>
    /// On phones, one random bonus is placed per this many blue blocks; tablets and desktop use 10
    /// instead (see AssignBonuses).
    /// </summary>
    private const int OneBonusForBlocksCount = 5;

    /// <summary>
    /// Seconds between showing the loading box and calling Application.LoadLevel in the static
    /// loaders.
    /// </summary>
    private const float Delay = 0.8f;

    #endregion

    #region Serialized fields
    
    public Tutorial TutorialPrefab;

    public UIPanel UIPanel;

    #endregion

    #region Static fields

    /// <summary>
    /// Component of the scene's single bonus object; it is static so that static helpers such as
    /// StopAll and AssignBonuses' callers can reach it.
    /// </summary>
    public static Bonus Bonus;

    private static Indicator _bonusIndicator;

    private static GameObject _bonusObj;

    private static GameObject _camera;

    private static Light _light;

    /// <summary>
    /// Cumulative thresholds: GetRandomBonusType returns the first entry whose key exceeds the
    /// random value, so 0.1 gives Magnet and 0.6 gives Shuffle. The table is reached only after the
    /// life and freeze branches have declined the value, and a value of exactly 1 falls through to
    /// the last entry.
    /// </summary>
    private static readonly KeyValuePair<float, BonusType>[] BonusProbabilityTable =
    {
        new KeyValuePair<float, BonusType>(0.25f, BonusType.Magnet),
        new KeyValuePair<float, BonusType>(0.50f, BonusType.ScoreX2),
        new KeyValuePair<float, BonusType>(0.75f, BonusType.Shuffle),
        new KeyValuePair<float, BonusType>(1.00f, BonusType.Random)
    };

    /// <summary>
    /// Shuffle retags blocks only between these two tags; blocks with any other tag keep their
    /// colour.
    /// </summary>
    private static readonly string[] ShuffleBonusTypes = { "BlueFigure", "RedFigure" };

    /// <summary>
    /// Last screen positions of the first and second distinct fingers; the distance between them is
    /// the pinch span that is compared with _deltaScale.
    /// </summary>
    private readonly Vector2[] _prevPositionScale = new Vector2[2];

    #endregion

    #region Audio

    public AudioClip FreezeSound;
    public AudioClip[] GameMusic;
    public AudioClip IndicatorStopSound;

    public AudioClip LifeSound;

    public AudioClip MagnetSound;

    public AudioClip ShuffleBonusSound;

    public AudioClip X2Sound;
    #endregion

    #region UI

    /// <summary>
    /// Window prefabs handed to the static Show methods of the level complete, pause and game over
    /// windows.
    /// </summary>
    [Serializable]
    public class UIWindowsHolder
    {
        public LevelCompleteWindow LevelCompleteWindowPrefab;

        public PauseWindow PauseWindowWindowPrefab;

        public GameOverWindow GameOverWindowPrefab;
    }

    public UIWindowsHolder UIWindows;

    #endregion
    
    /// <summary>
    /// Time.time at the latest press; a release less than 0.2 s later counts as a tap and is sent
    /// to CheckTheHit.
    /// </summary>
    private float _beginTouch;
    private int _completeCounter;

    /// <summary>
    /// Camera-relative world point near the top centre of the screen, computed in Start, to which a
    /// crystal bonus flies when hit.
    /// </summary>
    private Vector3 _crystalPositionAfterHit;
    /// <summary>
    /// Freeze button position in camera local space, the starting point of the freeze animation
    /// when the freeze is bought from the HUD.
    /// </summary>
    private Vector3 _freezeButtonLocalPosition;
    /// <summary>
    /// Vertical movement of each finger in the last frame it moved, measured as previous minus
    /// current, so moving a finger down gives a positive value.
    /// </summary>
    private float _deltaFinger0Y;
    private float _deltaFinger1Y;
    /// <summary>
    /// Pinch span at the last zoom step; a zoom happens only when the current span differs from it
    /// by more than EpsilonScale.
    /// </summary>
    private float _deltaScale;
    /// <summary>
    /// Total zoom applied during the current touch; above 0.2 the release is not treated as a tap.
    /// </summary>
    private float _deltaScaleDistance;
    /// <summary>
    /// Current camera distance from the platform, kept within [_minDistance, _maxDistance] by both
    /// the pinch code and SetZoom.
    /// </summary>
    private float _distance;
    /// <summary>
    /// Vertical camera offset added to the platform position; input changes it and LateUpdate
    /// clamps it.
    /// </summary>
    private float _initY;
    private bool _isMagnet;
    private Vector3 _lifesPositionAfterHit;
    private Vector3 _longActingBonusPosition; //ice and magnet
    private float _maxDistance;
    /// <summary>
    /// Height of the first block; _maxY is refreshed by SetMaxY, while _maxYInitial keeps the value
    /// at load and scales the pan speed.
    /// </summary>
    private float _maxY, _maxYInitial;
    private float _minDistance;
    /// <summary>
    /// Lower bound for _initY, set in Start from the starting camera height.
    /// </summary>
    private float _minY;
    private MultiClick _multiClick;
    private float _pauseSize;
    private GameObject _platform;
    private float _prevFinger0Y;
    private float _prevFinger1Y;
    private Vector2 _prevPosition;
    private bool _wasScaling;
    private bool _wheelDragStarted;
    /// <summary>
    /// Yaw (_x) and pitch (_y) of the orbit camera in degrees; the pitch is clamped to -30..90
    /// wherever it changes.
    /// </summary>
    private float _x, _y;
    /// <summary>
    /// Red blocks present at load in non-General packs; LevelComplete divides by it to turn falls
    /// into a star percentage.
    /// </summary>
    private int _initialRedBlocksCount;
    /// <summary>
    /// Set when a block is touched; SetMaxY reads a new tower height only after that, and then
    /// clears it.
    /// </summary>
    private bool _blockWasTouchedY;
    private CustomSlider _transparencySlider;
    /// <summary>
    /// While true, Update still processes gameplay input outside Play, but CheckTheHit ignores
    /// every tap.
    /// </summary>
    public static bool IsQuizShowing;
    /// <summary>
    /// Guards OnApplicationPause against opening the pause window again; the Resume result in
    /// PauseButtonClicked clears it.
    /// </summary>
    private bool _pause;
    public GUISkin Skin;
    /// <summary>
    /// Last partial transparency level, restored when transparency is switched back on from the
    /// slider indicator.
    /// </summary>
    private float _prevTranspValue;
    /// <summary>
    /// Shows the debug buttons and the FPS slider in OnGUI when true; PauseButtonClicked clears it.
    /// </summary>
    private bool _devOptions;

    #region Other

    public static Main Instance { get; private set; }

    #region Lock

    /// <summary>
    /// Which two-finger gesture owns the current touch: the first gesture to act claims it and it
    /// returns to None when a finger lifts, so a pinch cannot turn into a pan mid-gesture or the
    /// reverse.
    /// </summary>
    public enum Lock
    {
        None,

        Zoom,

        Pan
    }

    /// <summary>
    /// Raised from the top of Update for input start and end whenever the game is not paused,
    /// regardless of whether the input hits anything.
    /// </summary>
    public static event Action ScreenTouchEnded;

    public static event Action ScreenTouchBegan;

    #endregion

    #endregion

    #region Unity events
    
    /// <summary>
    /// Previous top height; LateUpdate caps the offset with it once the offset reaches _maxY,
    /// lowering it each frame to the capped offset.
    /// </summary>
    private float _maxYPrev;
    /// <summary>
    /// Allowance of life bonuses; AssignBonuses derives it from two Common counters and
    /// GetRandomBonusType spends it when it hands out a life bonus.
    /// </summary>
    private static int _livesBonusCount;
    private static int _freezeBonusCount;
    /// <summary>
    /// Per-level PlayerPrefs key, e.g. "CurrentLevelLivesInitial_7" for level 7, holding the number
    /// of life bonuses in the first layout that had any.
    /// </summary>
    private static string _currentLevelLivesInitialPref;
    /// <summary>
    /// Lets one life bonus through when Common.Lives is already 5 or more; this class only ever
    /// sets it to true.
    /// </summary>
    private static bool _isLivesBonusAppeared;
    private StoreHUD.StoreHUDButton _icon;
    private Lock _lock;
    /// <summary>
    /// True when the press already took the bonus, which stops the quick-release tap check from
    /// touching a block with the same press.
    /// </summary>
    private bool _isBonusTouched;

    #region Lifecycle

    /// <summary>
    /// Sets up the level before Start runs: Start relies on _camera, _platform and _bonusIndicator
    /// being found here. The order matters too: the stats snapshot is taken only after the level
    /// counters are reset.
    /// </summary>
    private void Awake()
    {
        // A second Main in the scene throws, so only one controller ever drives the static Common
        // state and the static fields below.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            throw new InvalidOperationException("Duplicate main!");
        }
        Application.targetFrameRate = 60;
        PauseWindow.ButtonClicked += PauseButtonClicked;
        PauseWindow.AdditionalTowerName = string.Empty;
        HUDUI.AdditionalTowerName = string.Empty;
        // The level with offset 2 keeps the camera placement stored in its scene; every other
        // level calls AutoPosition.
        if (Common.CurrentLevelWithOffset != 2)
        {
            CameraAutoposition.FindInstance().AutoPosition();
        }
        
         // Each flare animation starts after its own random delay between 0 and 1 s, so the flares
         // do not pulse in step.
         var animations = GameObject.Find("SkySphere").transform.FindChildsRecursively("Flare")
                             .Select(fl => fl.GetComponent<Animation>());

        foreach (var anim in animations)
        {
            // The loop variable is copied into a local so each delayed lambda plays its own
            // animation; older C# compilers share one foreach variable across iterations.
            var a = anim;
            this.DelayedStart(() => a.Play(), UnityEngine.Random.value);
        }

        if (Common.CurrentLevelPack != LevelPack.General)
        {
            // Only non-General packs grade stars by the share of red blocks that did not fall, so
            // only they need this count.
            _initialRedBlocksCount = GameObject.FindGameObjectsWithTag("RedFigure").Count();
        }

        Input.multiTouchEnabled = true;
        Time.timeScale = 1.0f;

        _camera = GameObject.FindGameObjectWithTag("MainCamera");
        _platform = GameObject.FindGameObjectWithTag("Platform");
        // Zoom range comes from the starting distance: with the platform at z 0 and the camera at
        // z -20, _distance is 20, the maximum 25 and the minimum 10 (5 on small screens).
        _distance = Mathf.Abs(_platform.transform.position.z - _camera.transform.position.z);
        _maxDistance = _distance * 1.25f;
        _minDistance = _distance * (DeviceInfo.IsSmallScreen ? 0.25f : 0.5f);

        // Tablets in the General pack and desktops start fully zoomed out at _maxDistance.
        if ((DeviceInfo.IsTablet && Common.CurrentLevelPack == LevelPack.General) ||
            DeviceInfo.IsDesktop)
        {
            _distance = _maxDistance;
        }

        _initY = _camera.transform.position.y;
        _bonusObj = GameObject.FindGameObjectWithTag("Bonus");        
        _light = _camera.transform.Find("MainLight").light;
        _light.intensity = Constants.Game.LightIntensity;
        _bonusIndicator = GameObject.FindGameObjectWithTag("Indicator").GetComponent<Indicator>();

        HUDUI.PauseButtonClicked += HUDOnPauseButtonClicked;
        HUDUI.FreezeButtonClicked += HudOnFreeze;
        HUDUI.RestartButtonClicked += HUDUIOnRestartButtonClicked;
        HUDUI.IconClicked += HUDUIOnIconClicked;

        _multiClick = new MultiClick();

        if (_bonusObj != null)
        {
            Bonus = _bonusObj.GetComponent<Bonus>();
        }
        Bonus.Hided += HUDUI.BonusOnHided;

        // The level counters are reset before SaveStatsAtLevelStart, so the saved snapshot holds
        // zero score and zero falls.
        Common.CurrentLevelScore = 0;
        Common.CurrentLevelFalls = 0;
        Common.BonusEffecting = BonusEffecting.None;
        Common.BonusQueue.Clear();
        Common.SaveStatsAtLevelStart();

        // Raises the stored NextLevel to this level if it is further along, and saves the lives
        // count.
        SaveCurrentState();

        // A level cannot start with fewer than one life; SetMinLives restores the minimum.
        if (Common.Lives < 1)
        {
            Common.SetMinLives();
        }

        Common.IsFreeze = false;
        
        if (Audio.Instance != null)
        {
            // The music is replaced only when no clip is loaded or a clip other than the first
            // game track is set, so a matching track keeps playing without a restart.
            if (Audio.Instance.audio.clip == null || Audio.Instance.audio.clip.name != GameMusic[0].name)
            {
                Audio.Instance.audio.clip = GameMusic[0];
                Audio.Instance.audio.PlayIfNeed(false);
            }
        }

        Flurry.LogEventWithParameters("Level_Started", new Dictionary<string, string>
                                                           {
                                                               { "Level", Common.CurrentLevelWithOffset.ToString() },
                                                               { "Crystals", Common.Crystals.ToString() },
                                                               { "Lives", Common.Lives.ToString() },
                                                           });

        // All three height fields start from the first block returned; with no blocks they stay at
        // 0.
        IList<Block> blocks = Block.GetBlocks();
        if (blocks.Count != 0)
        {
            _maxYPrev = _maxYInitial = _maxY = blocks[0].transform.position.y;
        }
    }

    #region Launching

    /// <summary>
    /// Places the camera after Update has changed the angles, distance and offset. The offset is
    /// first raised to _minY; below _maxY it is capped at _maxY, and otherwise it is capped at
    /// _maxYPrev, which then drops to the result. For example, with _maxY 4, _maxYPrev 6 and _initY
    /// 5, the offset stays 5 and _maxYPrev becomes 5, so a later push to 5.5 is held at 5.
    /// </summary>
    private void LateUpdate()
    {
         _initY = Mathf.Max(_minY, _initY);
        if (_initY < _maxY)
        {
            _initY = Mathf.Min(_maxY, _initY);
        }
        else
        {
            _initY = Mathf.Min(_maxYPrev, _initY);
            _maxYPrev = _initY;
        }

        // Orbit placement: a vector of length _distance pointing back along -z is rotated by pitch
        // _y and yaw _x, then moved to the platform and lifted by _initY. With both angles at 0,
        // the camera sits _distance behind the platform on -z and looks along +z.
        var rotation = Quaternion.Euler(_y, _x, 0);
        Vector3 position = rotation * new Vector3(0, 0, -_distance) + _platform.transform.position 
                         + new Vector3(0, _initY); 

        _camera.transform.rotation = rotation;
        _camera.transform.position = position;
    }

    private void OnApplicationQuit()
    {
        Flurry.EndSession();
    }

    /// <summary>
    /// The HUD, pause window and Bonus events are static, so these handlers must be removed here;
    /// otherwise they would keep this Main referenced and be called after the scene is gone.
    /// </summary>
    private void OnDisable()
    {
        Common.OnLevelClose();
        Common.BonusEffecting = BonusEffecting.None;
        HUDUI.PauseButtonClicked -= HUDOnPauseButtonClicked;
        HUDUI.FreezeButtonClicked -= HudOnFreeze;
        HUDUI.RestartButtonClicked -= HUDUIOnRestartButtonClicked;
        HUDUI.IconClicked -= HUDUIOnIconClicked;

        PauseWindow.ButtonClicked -= PauseButtonClicked;

        Bonus.Hided -= HUDUI.BonusOnHided;

        _transparencySlider.OkButtonPressed -= TransparencySliderOnOkButtonPressed;
    }

    /// <summary>
    /// Play starts at once only when both tutorial flags are cleared. The tutorial tips run only
    /// when "ShowTutorial" is still 1 and the level is below 5; the ads then wait for
    /// TutorialEnded. If only the bonus tutorial is pending, the Tutorial object is still created,
    /// but play and ads start immediately.
    /// </summary>
    private void Start()
    {
        if (PlayerPrefs.GetInt("ShowTutorial", 1) == 0
            && PlayerPrefs.GetInt("ShowBonusTutorial", 1) == 0)
        {
            DelayedPhaseToPlay();
            ShowAds();
        }
        else
        {
            Instantiate(TutorialPrefab, new Vector3(333, 333, 333), Quaternion.identity);
            if (PlayerPrefs.GetInt("ShowTutorial", 1) == 1
                && Common.CurrentLevelWithOffset < 5)
            {
                Common.GamePhase = GamePhase.Tutorial;
                // In tutorial mode the ads are shown from TutorialOnTutorialEnded rather than
                // here.
                Tutorial.Instance.TutorialEnded += TutorialOnTutorialEnded;

                this.DelayedStart(Tutorial.Instance.ShowNextTip, .5f);
            }
            else
            {
                DelayedPhaseToPlay();
                ShowAds();
            }
        }

        // The slider starts disabled; PauseButtonClicked enables it for the transparency option
        // and its OK button disables it again.
        _transparencySlider = GameObject.Find("TransparencyLevel").GetComponent<CustomSlider>();
        _transparencySlider.Value = Common.TransparencyLevel;
        _transparencySlider.OkButtonPressed += TransparencySliderOnOkButtonPressed;
        _transparencySlider.IndicatorPressed += TransparencySliderOnIndicatorPressed;
        _transparencySlider.ValueChanged += TransparencySliderOnValueChanged;
        _transparencySlider.Enabled = false;
        // Default partial transparency used until the player picks a level below 1.
        _prevTranspValue = DeviceInfo.IsTablet ? 0.65f : 0.75f;

        var skySphere = GameObject.Find("SkySphere");
        var skybox = GetSkybox();
        skySphere.renderer.material.mainTexture = skybox;

        var euler = transform.eulerAngles;
        _x = euler.y;
        _y = euler.x;
        // The offset's lower bound is 0 on small screens and otherwise a quarter of the starting
        // camera height.
        _minY = _camera.transform.position.y * (DeviceInfo.IsSmallScreen ? 0 : 0.25f);

        Common.UpdateCurrentLevelPack();

        // Freeze bonus budget for the layout: 2 in complex packs, 1 otherwise; GetRandomBonusType
        // spends it.
        _freezeBonusCount = Common.IsComplexLevelPack ? 2 : 1;
        // Crystal bonuses left in the level: the pack's total (1 in General, 3 otherwise) minus
        // crystals already collected here, e.g. 3 - 1 = 2.
        AssignBonuses((Common.CurrentLevelPack == LevelPack.General ? 1 : 3) - Common.CurrentLevelCrystals);
        // Fly-to points are stored relative to the camera position and sit just beyond the
        // indicator's depth; lives go to screen point (100, top - 20).
        _lifesPositionAfterHit = _camera.camera.ScreenToWorldPoint(new Vector3(100, Screen.height - 20, _bonusIndicator.transform.localPosition.z + 0.5f)) - _camera.transform.position;
        _crystalPositionAfterHit = _camera.camera.ScreenToWorldPoint(new Vector3(Screen.width*0.5f, Screen.height*0.95f, _bonusIndicator.transform.localPosition.z + 0.5f)) - _camera.transform.position;
        // The freeze button's screen point is taken at the indicator's distance from the camera,
        // so the freeze animation starts in the indicator's plane.
        var fbp = new Vector3(HUDUI.FreezeButtonPosition.x, HUDUI.FreezeButtonPosition.y,
                              (_bonusIndicator.transform.position - _camera.transform.position).magnitude);

        var v = _camera.camera.ScreenToWorldPoint(fbp);
        _freezeButtonLocalPosition = _camera.transform.InverseTransformPoint(v);
        // Long-acting bonuses (freeze, magnet, score x2, shuffle) park 0.38 units left of the
        // indicator, in the indicator's local coordinates.
        _longActingBonusPosition = new Vector3(_bonusIndicator.transform.localPosition.x - 0.38f, _bonusIndicator.transform.localPosition.y, _bonusIndicator.transform.localPosition.z);


        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.AdShowing += AdsManagerOnAdShowing;
        }

        StoreHUD.Instance.Active = false;
    }

    #endregion

    #region Updating

    /// <summary>
    /// Works in three stages. First, unless paused, raw input becomes ScreenTouchBegan and
    /// ScreenTouchEnded events. Then, only in Play or during a quiz, input drives the camera and
    /// taps. Last, the completion check runs. Two-finger handling comes before single-finger
    /// handling and returns early once it has processed two fingers or ended a pinch.
    /// </summary>
    private void Update()
    {
        // The Android back key opens the main menu in every game phase.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            LoadMainMenu();
        }

        #region Touch

        if (Common.GamePhase != GamePhase.Pause)
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch's phase is checked, and Moved also raises ScreenTouchBegan,
                // so listeners receive it again on each frame of a drag.
                switch (Input.GetTouch(0).phase)
                {
                    case TouchPhase.Began:
                    case TouchPhase.Moved:
                    {
                            OnScreenTouchBegan();
                            break;
                    }
                    case TouchPhase.Ended:
                    {
                        OnScreenTouchEnded();
                        break;
                    }
                }
            }
            else if (!Mathf.Approximately(Input.GetAxis(MousewheelAxisName), 0))
            {
                // A wheel movement counts as a complete gesture: begin and end are raised in the
                // same frame.
                OnScreenTouchBegan();
                OnScreenTouchEnded();
            }
            else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                OnScreenTouchBegan();
            }
            else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                OnScreenTouchEnded();
            }
            else if (Input.GetKeyDown(KeyCode.Plus) 
                    || Input.GetKeyDown(KeyCode.Equals) 
                    || Input.GetKeyDown(KeyCode.KeypadPlus) 
                    || Input.GetKeyDown(KeyCode.Minus) 
                    || Input.GetKeyDown(KeyCode.Underscore) 
                    || Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                OnScreenTouchBegan();
            }
            else if (Input.GetKeyUp(KeyCode.Plus) 
                    || Input.GetKeyUp(KeyCode.Equals) 
                    || Input.GetKeyUp(KeyCode.KeypadPlus) 
                    || Input.GetKeyUp(KeyCode.Minus) 
                    || Input.GetKeyUp(KeyCode.Underscore) 
                    || Input.GetKeyUp(KeyCode.KeypadMinus))
            {
                OnScreenTouchEnded();
            }
            else if (Input.GetKeyDown(KeyCode.LeftShift))
            {
                // Shift is also handled here, so multi-click mode can be switched while the game
                // is outside Play.
                _multiClick.IsMultiClickMode = true;
            }
            else if (Input.GetKeyUp(KeyCode.LeftShift))
            {
                _multiClick.IsMultiClickMode = false;
            }
        }

        // Everything below is gameplay input and the completion check, which run only in Play or
        // while a quiz is showing.
        if (Common.GamePhase != GamePhase.Play && !IsQuizShowing)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            // Pinch zoom and two-finger pan. The ids list holds distinct finger ids in the order
            // they appear, and the loop handles only touches whose id matches ids[j].
            if (Input.touchCount > 1)
            {
                var ids = new List<int>();
                var hashSet = new HashSet<int>();

                foreach (Touch t in Input.touches)
                {
                    int fingerId = t.fingerId;

                    if (hashSet.Add(fingerId))
                    {
                        ids.Add(fingerId);
                    }
                }

                if (ids.Count > 1)
                {
                    // j is 0 while the first finger is handled and 1 for the second; returning
                    // after the second skips the single-finger loop below.
                    int j = 0;
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        Touch touch = Input.GetTouch(i);

                        if (touch.fingerId != ids[j])
                        {
                            continue;
                        }

                        switch (touch.phase)
                        {
                            case TouchPhase.Began:
                            {
                                _beginTouch = Time.time;
                                _prevPositionScale[j] = touch.position;
                                // The span is recomputed on a new touch, so a zoom measures only
                                // changes made after this finger went down.
                                _deltaScale = Mathf.Abs((_prevPositionScale[1] - _prevPositionScale[0]).magnitude);
                                _deltaScaleDistance = 0;
                                _prevFinger1Y = touch.position.y;

                                break;
                            }

                            case TouchPhase.Moved:
                            {
                                if (j > 0)
                                {
                                    // Both stored positions are read before index 1 is updated, so
                                    // the span combines the first finger's position from this
                                    // frame with the second finger's position from the last frame.
                                    _deltaFinger1Y = _prevFinger1Y - touch.position.y;

                                    float delta = Mathf.Abs((_prevPositionScale[1] - _prevPositionScale[0]).magnitude);
                                    bool zoomed = false;
                                    if (Mathf.Abs(delta - _deltaScale) > EpsilonScale)
                                    {
                                        if (_lock == Lock.Zoom || _lock == Lock.None)
                                        {
                                            _lock = Lock.Zoom;

                                            float dist;
                                            // Zoom is half as fast closer than half the maximum
                                            // distance. Example: the span grows 100 px on a 1000
                                            // px wide phone with range 10..25, so dist is 100 * 15
                                            // / 1000 = 1.5 and the camera moves 1.5 closer (0.75
                                            // when close). Tablets divide by half the width, which
                                            // doubles the rate.
                                            if (_distance >= _maxDistance * 0.5f)
                                            {
                                                dist = (delta - _deltaScale) * (_maxDistance - _minDistance)
                                                       / (DeviceInfo.IsTablet ? 0.5f * Screen.width : Screen.width);
                                            }
                                            else
                                            {
                                                dist = (delta - _deltaScale) * (_maxDistance - _minDistance) * 0.5f
                                                       / (DeviceInfo.IsTablet ? 0.5f * Screen.width : Screen.width);
                                            }

                                            // The absolute amount is accumulated so that the
                                            // release of this gesture can be recognised as a pinch
                                            // and not as a tap.
                                            _deltaScaleDistance += Mathf.Abs(dist);
                                            _distance -= dist;
                                            _distance = Mathf.Min(_distance, _maxDistance);
                                            _distance = Mathf.Max(_distance, _minDistance);

                                            _deltaScale = delta;

                                            zoomed = true;
                                        }
                                    }

                                    // A pan needs no zoom in this frame and both fingers moving
                                    // vertically by more than EpsilonMove; the first finger's
                                    // delta is set earlier in the same frame because it is handled
                                    // before the second.
                                    if (!zoomed
                                        && Mathf.Abs(_deltaFinger0Y) > EpsilonMove
                                        && Mathf.Abs(_deltaFinger1Y) > EpsilonMove)
                                    {
                                        if (_lock == Lock.Pan || _lock == Lock.None)
                                        {
                                            _lock = Lock.Pan;
                                            // Refreshes the tower height before panning if a block
                                            // was touched since the last refresh.
                                            SetMaxY();
                                            // Dragging down raises the camera: a drag of a full
                                            // screen height (half on tablets) moves the offset by
                                            // _maxYInitial - _minY, which LateUpdate then clamps.
                                            _initY += _deltaFinger1Y * (_maxYInitial - _minY)
                                                      / (DeviceInfo.IsTablet ? 0.5f * Screen.height : Screen.height);
                                        }
                                    }

                                    _prevPositionScale[1] = touch.position;
                                    _prevFinger1Y = touch.position.y;
                                }
                                else
                                {
                                    _prevPosition = touch.position;
                                    _prevPositionScale[0] = touch.position;
                                    _deltaFinger0Y = _prevFinger0Y - touch.position.y;
                                    _prevFinger0Y = touch.position.y;
                                }

                                break;
                            }
                            case TouchPhase.Ended:
                            {
                                // Lifting either finger releases the gesture lock.
                                _lock = Lock.None;
                                // A release after a pinch returns straight away, so neither the
                                // tap check nor the single-finger code runs for it.
                                if (_deltaScaleDistance > 0.2f)
                                {
                                    return;
                                }

                                if (Time.time - _beginTouch < 0.2f)
                                {
                                   _isBonusTouched = CheckTheHit(touch.position);
                                }
                                break;
                            }
                        }

                        // Stops after the second matched finger, so the single-finger loop runs
                        // only when fewer than two fingers were handled above.
                        if (j++ > 0)
                        {
                            return;
                        }
                    }
                }
            }

            // Single-finger orbit and taps. A press can take the bonus immediately, but a block is
            // touched only on a release within 0.2 s.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                switch (touch.phase)
                {
                   
                    case TouchPhase.Began:
                     
                        _beginTouch = Time.time;
                        _deltaScaleDistance = 0;
                        _prevPosition = touch.position;
                        _prevPositionScale[0] = touch.position;
                        _prevFinger0Y = touch.position.y;
                        // bonusOnly is true here, so a press that lands on a block does nothing
                        // until the quick-release check decides it was a tap.
                        _isBonusTouched = CheckTheHit(touch.position, true);

                        break;

                    case TouchPhase.Ended:

                        // A quick release is a tap unless the same press already took the bonus.
                        if (Time.time - _beginTouch < 0.2f && !_isBonusTouched)
                        {
                            _isBonusTouched = CheckTheHit(touch.position);
                        }
                        TouchPS.Instance.Stop();
                        break;

                    case TouchPhase.Moved:

                        // Only finger id 0 rotates the camera; a move from any other finger
                        // returns from Update.
                        if (touch.fingerId != 0)
                        {
                            return;
                        }
                        var deltaX = touch.position.x - _prevPosition.x;
                        var deltaY = touch.position.y - _prevPosition.y;
                        // A drag across the full screen width turns the yaw by 180 degrees, e.g.
                        // 100 px on an 800 px screen adds 22.5 degrees; the pitch works the same
                        // way against the height and is clamped to -30..90.
                        _x += (touch.position.x - _prevPosition.x) * 180 / Screen.width;
                        _y -= (touch.position.y - _prevPosition.y) * 180 / Screen.height;
                        _y = Mathf.Clamp(_y, -30, 90);
                        _prevPosition = touch.position;

                        // The touch particle follows a finger that is nearly still (3 px or less
                        // per frame) and stops once the finger really drags.
                        if (Mathf.Abs(deltaX) > 3 || Mathf.Abs(deltaY) > 3)
                        {
                            TouchPS.Instance.Stop();
                        }
                        else
                        {
                            TouchPS.Instance.Position(touch.position);
                        }
                        break;
                }
            }
        }
        else if (!Input.GetKey(KeyCode.LeftControl) 
                  && !Input.GetKey(KeyCode.LeftAlt) 
                  && !Input.GetKey(KeyCode.RightAlt))
        {
            // Mouse handling mirrors the touch path and is skipped while Ctrl (vertical pan) or
            // Alt (zoom drag) is held.
            if (Input.GetMouseButtonDown(0))
            {
                _beginTouch = Time.time;
                _prevPosition = Input.mousePosition;
                _isBonusTouched = CheckTheHit(Input.mousePosition, true);
            }
            else if (Input.GetMouseButton(0))
            {
                // In multi-click mode dragging does not rotate, but _prevPosition is still updated
                // so leaving the mode causes no jump.
                if (!_multiClick.IsMultiClickMode)
                {
                    var deltaX = Input.mousePosition.x - _prevPosition.x;
                    var deltaY = Input.mousePosition.y - _prevPosition.y;
                    _x += deltaX * 180 / Screen.width;
                    _y -= deltaY * 180 / Screen.height;
                    _y = Mathf.Clamp(_y, -30, 90);

                    if (Mathf.Abs(deltaX) > 3 || Mathf.Abs(deltaY) > 3)
                    {
                        TouchPS.Instance.Stop();
                    }
                    else
                    {
                        TouchPS.Instance.Position(Input.mousePosition);
                    }
                }

                _prevPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (Time.time - _beginTouch < 0.2f && !_isBonusTouched)
                {
                    _isBonusTouched = CheckTheHit(Input.mousePosition);
                }
                TouchPS.Instance.Stop();
            }
        }

        // The wheel axis goes straight to SetZoom; keys give fixed steps of 0.1 in (plus, equals,
        // keypad plus) or out (minus, keypad minus).
        if (!Mathf.Approximately(Input.GetAxis(MousewheelAxisName), 0))
        {
            SetZoom(Input.GetAxis(MousewheelAxisName));
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                SetZoom(0.1f);
            }
            else if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                SetZoom(-0.1f);
            }
        }

        // Alt plus left drag zooms: dragging down half the screen height calls SetZoom(0.5), which
        // moves the camera 5 units closer when far out.
        if ((Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) && Input.GetMouseButtonDown(0))
        {
            _prevPosition = Input.mousePosition;
        }
        else if ((Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) && Input.GetMouseButton(0))
        {
            SetZoom((_prevPosition.y - Input.mousePosition.y) / Screen.height);
            _prevPosition = Input.mousePosition;
        }

        #region Camera offset
        
        // && binds tighter than ||, so the right button alone or Ctrl with the left button starts
        // a vertical drag; the flag is set only on the press, so a drag begun elsewhere is
        // ignored.
        if (Input.GetMouseButtonDown(1) || Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButtonDown(0))
        {
            _wheelDragStarted = true;
            _prevPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(1) || Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButtonUp(0))
        {
            _wheelDragStarted = false;
        }
        else if (Input.GetMouseButton(1) || Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButton(0))
        {
            if (_wheelDragStarted)
            {
                SetMaxY();
                // A mouse drag of half the screen width moves the offset by _maxYInitial - _minY;
                // dragging down raises the camera.
                _initY += (_prevPosition.y - Input.mousePosition.y) * (_maxYInitial - _minY) / (0.5f * Screen.width);
                _prevPosition = Input.mousePosition;
            }
        }
        
        #endregion

        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            _multiClick.IsMultiClickMode = true;
        }
        else if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            _multiClick.IsMultiClickMode = false;
        }

        #endregion

        #region Check complete

        // The level is complete when no blue or green figures remain and every red figure with a
        // rigidbody moves slower than 0.2 for more than 60 frames in a row, or at once while
        // freeze is on.
        if (GameObject.FindGameObjectsWithTag("BlueFigure").Length == 0
            && GameObject.FindGameObjectsWithTag("GreenFigure").Length == 0)
        {
            var objects = GameObject.FindGameObjectsWithTag("RedFigure");

            var isBloksUnmoved =
                objects.Where(o => o.rigidbody != null).All(obj => obj.rigidbody.velocity.magnitude < 0.2f);

            if (isBloksUnmoved)
            {
                _completeCounter++;

                if (_completeCounter > 60 || Common.IsFreeze)
                {
                    // Completion waits while an important bonus is still flying; once
                    // LevelComplete leaves Play, the early return above stops these checks.
                    if (!Bonus.IsMoving || (Bonus.IsMoving && !Bonus.IsImportantBonus))
                    {
                        LevelComplete();
                    }
                }
            }
            else
            {
                _completeCounter = 0;
            }
        }

        #endregion
    }

    /// <summary>
    /// A positive value brings the camera closer: 10 units per unit of value when at least half the
    /// maximum distance away, else 5. For example, 0.1 at distance 20 of 25 gives 19, and at
    /// distance 10 gives 9.5; the result is then clamped to the zoom range.
    /// </summary>
    private void SetZoom(float value)
    {
        float delta;
        if (_distance >= _maxDistance * 0.5f)
        {
            delta = value * 10;
        }
        else
        {
            delta = value * 5;
        }

        _distance -= delta;
        _distance = Mathf.Min(_distance, _maxDistance);
        _distance = Mathf.Max(_distance, _minDistance);
    }

    #endregion

    #region System events
    
    /// <summary>
    /// Acts only during Play with a HUD present, and at most once: HUDOnPauseButtonClicked switches
    /// the phase to Pause, so a later call returns at the phase check, and _pause stays set until
    /// Resume.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (Common.GamePhase != GamePhase.Play)
        {
            return;
        }

        if (HUDUI.Instance == null)
        {
            return;
        }

        if (_pause)
        {
            return;
        }
        _pause = pause;


        HUDOnPauseButtonClicked();
    }

    #endregion

    #region GUI
    
    /// <summary>
    /// Debug-build tools: +100 adds lives, -100 removes lives one at a time and stops at 1, and the
    /// slider sets Common.FPSRate between 30 and 60.
    /// </summary>
    private void OnGUI()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        if (_devOptions)
        {
            if (GUI.Button(new Rect(Screen.width * 0.03f, Screen.height * 0.84f, 50, 30), "+100"))
            {
                Common.AddLives(100);
            }

            if (GUI.Button(new Rect(Screen.width * 0.03f, Screen.height * 0.88f, 50, 30), "-100"))
            {
                for (int i = 0; i < 100; i++)
                {
                    if (Common.Lives == 1)
                    {
                        break;
                    }
                    Common.DecreaseLives();
                }
            }

            GUI.skin = Skin;

            GUI.Label(new Rect(Screen.width * 0.45f, Screen.height * 0.005f, Screen.width * 0.8f, 30), Common.FPSRate.ToString());
            Common.FPSRate = (int) GUI.HorizontalSlider(new Rect(Screen.width * .1f, Screen.height * .05f, Screen.width * 0.8f, Screen.height * .05f), Common.FPSRate, 30f, 60f);
        }
    }

    #endregion

    /// <summary>
    /// Toggles transparency from the slider indicator. A partial level is remembered before the
    /// toggle. Switching on while the level equals the slider's off value restores the remembered
    /// level, or the device default when the remembered level is 1; every other case sets the level
    /// to 1, which is opaque.
    /// </summary>
    private void TransparencySliderOnIndicatorPressed(CustomSlider slider)
    {
        if (Common.TransparencyLevel < 1)
        {
            _prevTranspValue = Common.TransparencyLevel;
        }

        Common.Transparency = !Common.Transparency;

        if (Common.Transparency && Mathf.Approximately(Common.TransparencyLevel, slider.OffValue))
        {
            Common.TransparencyLevel = _prevTranspValue < 1
                                           ? _prevTranspValue
                                           : DeviceInfo.IsTablet ? 0.65f : 0.75f;
        }
        else
        {
            Common.TransparencyLevel = 1;
        }

        Common.CurrentLevelShowTransparency = Common.Transparency;
        slider.Value = Common.Transparency ? Common.TransparencyLevel : slider.OffValue;
    }

    #region Screen events

    /// <summary>
    /// Dragging the slider switches the level-wide transparency flag on for any level below 1 and
    /// remembers the level for the indicator toggle.
    /// </summary>
    private void TransparencySliderOnValueChanged(float newValue)
    {
        Common.TransparencyLevel = _transparencySlider.Value;
        Common.CurrentLevelShowTransparency = Common.TransparencyLevel < 1;
        _prevTranspValue = Common.TransparencyLevel;
    }

    #endregion

    #region HUD events

    /// <summary>
    /// The phase changes before the window opens, so Update stops gameplay input at once; the last
    /// argument tells the window whether a quiz is present.
    /// </summary>
    private void HUDOnPauseButtonClicked()
    {
        Common.GamePhase = GamePhase.Pause;
        PauseWindow.Show(UIWindows.PauseWindowWindowPrefab, this.UIPanel, Quiz.Instance != null);
    }

    #endregion

    #region Window events
    
    /// <summary>
    /// Saves both transparency settings and returns to play after DelayedPhaseToPlay's short pause.
    /// </summary>
    private void TransparencySliderOnOkButtonPressed()
    {
        _transparencySlider.Enabled = false;
        Common.SaveTransparecy();
        Common.SaveTransparencyLevel();

        DelayedPhaseToPlay();
    }

    #endregion

    #region Tutorial events

    private void TutorialOnTutorialEnded()
    {
        ShowAds();
    }

    #endregion

    #region FunctionalityCounterparts

    /// <summary>
    /// Asks the ads manager, if one exists, to show an ad 0.21 s later.
    /// </summary>
    private void ShowAds()
    {
        this.DelayedStartPause(() =>
                                   {
                                       if (AdsManager.Instance != null)
                                       {
                                           AdsManager.Instance.Show();
                                       }
                                   }, 0.21f);
    }

    #endregion

    /// <summary>
    /// Reads a new tower height from the first block only once after each block touch, keeping the
    /// old height in _maxYPrev for LateUpdate's clamp; with no blocks, nothing changes.
    /// </summary>
    private void SetMaxY()
    {
        if (!_blockWasTouchedY)
        {
            return;
        }

        IList<Block> blocks = Block.GetBlocks();
        if (blocks.Count == 0)
        {
            return;
        }
        _maxYPrev = _maxY;
        _maxY = blocks[0].transform.position.y;
        _blockWasTouchedY = false;
    }

    /// <summary>
    /// Clears and redistributes bonuses over the blue blocks; the level with offset 1 keeps its
    /// layout. The count is blue blocks / 5 on phones (/ 10 on tablets and desktop) plus
    /// crystalBonusCount, and the first crystalBonusCount are crystals. For example, 23 blue blocks
    /// on a phone with 2 crystals gives 4 + 2 = 6 bonuses: 2 crystals and 4 random ones.
    /// </summary>
    private static void AssignBonuses(int crystalBonusCount = 1)
    {
        if (Common.CurrentLevelWithOffset == 1)
        {
            return;
        }

        _currentLevelLivesInitialPref = string.Format("CurrentLevelLivesInitial_{0}", Common.CurrentLevelWithOffset);
        // GetRandomBonusType offers life bonuses only while this difference of the two Common
        // counters is positive, once the per-level key exists.
        _livesBonusCount = Common.CurrentLevelLivesInitial - Common.CurrentLevelLives;
        var blocks = Block.GetBlueBlocks().ToArray();
        if (blocks.Length < 1)
        {
            return;
        }
        foreach (var b in blocks)
        {
            b.BonusType = null;
        }

        int bonusCount = blocks.Length / (DeviceInfo.IsTablet || DeviceInfo.IsDesktop ? 10 : OneBonusForBlocksCount) + crystalBonusCount; 
        var bonusTypes = new List<BonusType>();
        int livesBonusCountInCurrentLevel = 0;
        for (int i = 0; i < bonusCount; i++)
        {
            if (i < crystalBonusCount)
            {
                bonusTypes.Add(BonusType.Crystal);
                continue;
            }
            var bonus = GetRandomBonusType();
            bonusTypes.Add(bonus);
            if (bonus == BonusType.Plus1Life || bonus == BonusType.Plus2Lives)
            {
                livesBonusCountInCurrentLevel++;
            }
        }
        // Only the first layout with life bonuses writes the key; later layouts, such as those
        // after Shuffle, are then limited by _livesBonusCount.
        if (livesBonusCountInCurrentLevel > 0 && !PlayerPrefs.HasKey(_currentLevelLivesInitialPref))
        {
            PlayerPrefs.SetInt(_currentLevelLivesInitialPref, livesBonusCountInCurrentLevel);
        }

        // Random blocks are drawn until one without a bonus is found, and bonuses are handed out
        // in list order, crystals first.
        while (bonusTypes.Count > 0)
        {
            var block = blocks[Random.Range(0, blocks.Length)];
            if (block.BonusType.HasValue)
            {
                continue;
            }
            block.BonusType = bonusTypes[0];
            bonusTypes.RemoveAt(0);
        }
    }

    /// <summary>
    /// One random value r decides. When the level key is missing or _livesBonusCount is positive, r
    /// below 1/7 gives +1 life and below 2/7 gives +2 lives, if Lives is under 5 or no life bonus
    /// has appeared yet. A declined value falls through: below 3/7 it gives Freeze while the budget
    /// lasts, otherwise the table decides. For example, r = 0.35 with no freeze budget gives
    /// ScoreX2.
    /// </summary>
    private static BonusType GetRandomBonusType()
    {
        float rndBonus = UnityEngine.Random.value;

        if (!PlayerPrefs.HasKey(_currentLevelLivesInitialPref) || _livesBonusCount > 0 && PlayerPrefs.HasKey(_currentLevelLivesInitialPref))
        {
            if (rndBonus < 1.0f / 7.0f)
            {
                if (Common.Lives < 5)
                {
                    _livesBonusCount--;
                    return BonusType.Plus1Life;
                }
                if (!_isLivesBonusAppeared)
                {
                    _isLivesBonusAppeared = true;
                    return BonusType.Plus1Life;
                }
            }
            if (rndBonus < 1.0f / 7.0f * 2)
            {
                if (Common.Lives < 5)
                {
                    _livesBonusCount--;
                    return BonusType.Plus2Lives;
                }
                if (!_isLivesBonusAppeared)
                {
                    _isLivesBonusAppeared = true;
                    return BonusType.Plus2Lives;
                }
            }
        }
        if (rndBonus < 1.0f / 7.0f * 3 && _freezeBonusCount > 0)
        {
            _freezeBonusCount--;
            return BonusType.Freeze;
        }

        foreach (var pair in BonusProbabilityTable)
        {
            if (rndBonus < pair.Key)
            {
                return pair.Value;
            }
        }

        return BonusProbabilityTable.Last().Value;
    }

    /// <summary>
    /// Applies the hit bonus once play is active, checking every 0.5 s while paused or in another
    /// phase. Timed bonuses park at the long-acting spot and run an indicator plus a coroutine;
    /// life and crystal bonuses fly to the HUD and count at once.
    /// </summary>
    public IEnumerator BonusHit() 
    { 
        while (Common.GamePhase != GamePhase.Play)
        {
            yield return new WaitForSeconds(0.5f);
        }

        switch (Bonus.BonusType)
        {
            case BonusType.Freeze:
                Bonus.MoveTo(_longActingBonusPosition, Quaternion.Euler(348, 342, 0), false);
                _bonusIndicator.Go(Constants.Game.BonusFreezeSeconds, Constants.Game.BeforeBonusEndSeconds);
                // Started by name so HudOnFreeze can stop this coroutine by the same name.
                StartCoroutine(FreezeMethodName);
                break;
            case BonusType.Magnet:
                Bonus.MoveTo(_longActingBonusPosition, Quaternion.Euler(0, 247, 10), false);
                _bonusIndicator.Go(Constants.Game.BonusMagnetSeconds, Constants.Game.BeforeBonusEndSeconds);
                StartCoroutine(Magnet());
                break;
            case BonusType.Plus1Life:

                Common.BonusEffecting = BonusEffecting.Lifes;
                Bonus.MoveTo(_lifesPositionAfterHit, Quaternion.Euler(320, 0, 0));
                Audio.Instance.PlayAudioClip(LifeSound);
                Common.AddLives(1);
                Common.CurrentLevelLives++;

                break;
            case BonusType.Plus2Lives:

                Common.BonusEffecting = BonusEffecting.Lifes;
                Bonus.MoveTo(_lifesPositionAfterHit, Quaternion.Euler(320, 0, 0));
                Audio.Instance.PlayAudioClip(LifeSound);
                Common.AddLives(2);
                Common.CurrentLevelLives++;

                break;
            case BonusType.ScoreX2:
                Common.BonusEffecting = BonusEffecting.ScoreX2;
                Bonus.MoveTo(_longActingBonusPosition, Quaternion.Euler(350, 327, 7), false);
                _bonusIndicator.Go(Constants.Game.BonusScoreX2Seconds, Constants.Game.BeforeBonusEndSeconds);
                StartCoroutine(ScoreX2());
                break;
            case BonusType.Random:
                // Rerolls until the type is no longer Random, shows the new type and applies it
                // through a fresh BonusHit.
                while (Bonus.BonusType == BonusType.Random)
                {
                    Bonus.BonusType = (BonusType) Random.Range(0, Enum.GetValues(typeof (BonusType)).Length - 1);
                }
                Bonus.BonusVisibility();
                StartCoroutine(BonusHit());
                break;
            case BonusType.Shuffle:
                Bonus.MoveTo(_longActingBonusPosition, Quaternion.Euler(0, 247, 10));
                StartCoroutine(Shuffle());
                break;
            case BonusType.Crystal:
                Common.BonusEffecting = BonusEffecting.Lifes;
                Bonus.MoveTo(_crystalPositionAfterHit, Quaternion.Euler(344, 0, 0));
                Audio.Click(false);
                // A tutorial crystal flies to the HUD but is not counted as collected.
                if (Bonus.IsTutorialBonus)
                {
                    break;
                }

                Common.AddCollectedCrystals(1);
                Common.CurrentLevelCrystals++;

                break;
        }
    }

    /// <summary>
    /// Kills the blocks one after another over about 3 s, with at most 0.5 s between them: 12
    /// blocks go 0.25 s apart and 4 blocks 0.5 s apart. Entries already destroyed are skipped, but
    /// the wait still happens.
    /// </summary>
    private static IEnumerator BlockExplosionCoroutine(IList<Block> blocks)
    {
        int count = blocks.Count();

        float delay = (3.0f / count);
        if (delay > 0.5)
        {
            // if less than 6 blocks
            delay = 0.5f;
        }

        for (int i = 0; i < count; ++i)
        {
            if (blocks[i] != null)
            {
                blocks[i].KillTheBlock(touch: false);
            }
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Returns true only when the bonus is taken, which callers store in _isBonusTouched. The ray
    /// reaches to the camera's far clip plane; a miss shows the touch particle. The bonus can be
    /// taken only while no bonus effect is active, and figures are handled only when bonusOnly is
    /// false.
    /// </summary>
    private bool CheckTheHit(Vector3 position, bool bonusOnly = false)
    {
        if (Common.GamePhase != GamePhase.Play || IsQuizShowing)
        {
            return false;
        }

        var ray = _camera.camera.ScreenPointToRay(position);
        RaycastHit hit;
        Physics.Raycast(ray.origin, ray.direction, out hit, _camera.camera.far);

        if (hit.collider == null)
        {
            TouchPS.Instance.Show(position);
            return false;
        }

        if (string.IsNullOrEmpty(hit.collider.gameObject.tag))
        {
            return false;
        }

        if (Common.BonusEffecting == BonusEffecting.None && hit.collider.gameObject.tag.Contains("Bonus"))
        {
            Bonus.OnHitting();
            Bonus.Stop();
            StartCoroutine(BonusHit());
            return true;
        }
        if (!bonusOnly && hit.collider.gameObject.tag.Contains("Figure"))
        {
            Block block;
            // A ChildFigure collider belongs to a compound block, so its Block component is looked
            // up on the parent.
            if (hit.collider.gameObject.tag != "ChildFigure")
            {
                block = hit.collider.gameObject.GetComponent<Block>();
            }
            else
            {
                block = hit.collider.transform.parent.gameObject.GetComponent<Block>();
            }

            if (_multiClick.IsMultiClickMode)
            {
                _multiClick.AddBlock(block);
            }
            else
            {
                block.TouchTheBlock();
                // Marks the tower height as stale so the next pan refreshes it through SetMaxY.
                _blockWasTouchedY = true;
            }
        }
        return false;
    }

    /// <summary>
    /// Switches to Pause now and to Play 0.2 s later, so Update ignores gameplay input during that
    /// gap, including the input that caused the switch.
    /// </summary>
    private void DelayedPhaseToPlay()
    {
        Common.GamePhase = GamePhase.Pause;

        this.DelayedStart(() => Common.GamePhase = GamePhase.Play, 0.2f);
    }

    /// <summary>
    /// Works only in Play, so a switch-off made while paused would be lost, which is why Freeze
    /// waits out the pause. It sets both freeze flags, freezes the current blocks, and hides the
    /// freeze button while the freeze is on.
    /// </summary>
    private static void DoFreeze(bool on)
    {
        if (Common.GamePhase != GamePhase.Play)
        {
            return;
        }

        Common.BonusEffecting = on ? BonusEffecting.Freeze : BonusEffecting.None;
        Common.IsFreeze = on;
        foreach (var block in Block.GetBlocks())
        {
            block.IsFrozen = on;
        }

        HUDUI.SetFreezeButtonVisibility(!Common.IsFreeze);
    }

    /// <summary>
    /// Same Play-only guard as DoFreeze; the magnet effect here is only the BonusEffecting flag,
    /// which other code reads.
    /// </summary>
    private void DoMagnet(bool on)
    {
        if (Common.GamePhase != GamePhase.Play)
        {
            return;
        }
        Common.BonusEffecting = on ? BonusEffecting.Magnet : BonusEffecting.None;
    }

    private IEnumerator Freeze()
    {
        Audio.Instance.PlayAudioClip(FreezeSound, volume: 0.5f);

        DoFreeze(true);
        yield return new WaitForSeconds(Constants.Game.BonusFreezeSeconds);
        // A pause when the timer runs out holds the switch-off until play resumes.
        while (Common.GamePhase == GamePhase.Pause)
            yield return null;
        DoFreeze(false);
    }

    /// <summary>
    /// Ends play: sets the GameOver phase, disables the HUD, dims the light, stops the bonus and
    /// sounds, shows the window whose result picks the next scene, and then blows up the remaining
    /// blocks.
    /// </summary>
    public void GameOver()
    {
        Audio.Instance.PlayAudioClip(Audio.Instance.GameOverSound, Vector3.zero, false);

        Common.GamePhase = GamePhase.GameOver;

        HUDUI.Enabled = false;
        HUDUI.SetFreezeButtonVisibility(false);

        if (_light != null)
        {
            _light.intensity = 0.5f;
        }
        else
        {
            Debug.Log("Light is null exception!");
        }

        StopAll();

        var gameOverWindow = GameOverWindow.Show(UIWindows.GameOverWindowPrefab, this.UIPanel);
        gameOverWindow.ButtonClicked += wnd =>
            {
                switch (wnd.Result)
                {
                    case GameOverWindow.Results.MainMenu:
                        LoadMainMenu();
                        break;
                    case GameOverWindow.Results.SelectLevel:
                        LoadSelectLevel();
                        break;
                    case GameOverWindow.Results.Replay:
                        ReloadLevel();
                        break;
                    case GameOverWindow.Results.Store:
                        LoadStore(Constants.Flurry.ReferrerValues.GameOver);
                        break;
                }
            };

        StartCoroutine(BlockExplosionCoroutine(Block.GetBlocks()));
    }

    /// <summary>
    /// The background comes from the stored "BackgroundIndex" pref, with 0 as the default.
    /// </summary>
    private static Texture2D GetSkybox()
    {

        return CommonObject.GetSkybox((SkyboxType)PlayerPrefs.GetInt("BackgroundIndex", 0));
    }

    /// <summary>
    /// Buying a freeze from the HUD stops any running bonus indicator and bonus motion, and also a
    /// running Freeze coroutine; the bonus is hidden and the freeze animates from the button to the
    /// long-acting spot. The timer and the Freeze coroutine then restart, and one stored freeze is
    /// spent and saved.
    /// </summary>
    private void HudOnFreeze()
    {
        if (Common.BonusEffecting != BonusEffecting.None)
        {
            _bonusIndicator.Stop();
            Bonus.Stop();
            StopCoroutine(FreezeMethodName);
        }

        _bonusIndicator.Stop();
        Bonus.Stop();

        Bonus.Hide();
        Bonus.ActivateFreeze(_freezeButtonLocalPosition, _longActingBonusPosition);
        _bonusIndicator.Go(Constants.Game.BonusFreezeSeconds, Constants.Game.BeforeBonusEndSeconds);
        StartCoroutine(FreezeMethodName);

        Common.RemoveFreeze();
        Common.SaveFreezesCount();

        Flurry.LogEventWithParameters("Freeze_Invoked", 
                                      new Dictionary<string, string> { { "Level", Common.CurrentLevelWithOffset.ToString() } });
    }

    private void HUDUIOnRestartButtonClicked()
    {
        ReloadLevel();
    }

    private DialogBox _dlgBox;
    
    private int _prevAdHeight;
    
    /// <summary>
    /// Pauses and asks whether to open the store for the clicked icon. The dialog is created once
    /// and reused, and its handlers are added on each click and removed by either answer, so they
    /// do not pile up.
    /// </summary>
    private void HUDUIOnIconClicked(StoreHUD.StoreHUDButton icon)
    {
        _icon = icon;
        Common.GamePhase = GamePhase.Pause;
        if (_dlgBox == null)
        {
            _dlgBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox, new Vector2(0, 100));
        }
        _dlgBox.Title = string.Empty;
        _dlgBox.Message = Common.GetStoreMessage(icon);
        _dlgBox.LeftButtonClicked += StoreDlgBoxOnYesButtonClicked;
        _dlgBox.RightButtonClicked += StoreDlgBoxOnNoButtonClicked;
        _dlgBox.Show("Yes", "No");
    }

    /// <summary>
    /// Declining resumes play after DelayedPhaseToPlay's short pause.
    /// </summary>
    private void StoreDlgBoxOnNoButtonClicked()
    {
        DelayedPhaseToPlay();
        _dlgBox.LeftButtonClicked -= StoreDlgBoxOnYesButtonClicked;
        _dlgBox.RightButtonClicked -= StoreDlgBoxOnNoButtonClicked;
    }

    /// <summary>
    /// Accepting opens the store with the lives item for the Lives icon and the crystals item for
    /// any other icon.
    /// </summary>
    private void StoreDlgBoxOnYesButtonClicked()
    {
         _dlgBox.LeftButtonClicked -= StoreDlgBoxOnYesButtonClicked;
        _dlgBox.RightButtonClicked -= StoreDlgBoxOnNoButtonClicked;
         switch (_icon)
        {
            case StoreHUD.StoreHUDButton.Lives:
                LoadStore(Constants.Flurry.ReferrerValues.LevelLife, "com.briritec.crystaltower.life");
                break;
            default:
                LoadStore(Constants.Flurry.ReferrerValues.LevelCrystal, "com.briritec.crystaltower.crystalsn");
                break;
        }
    }

    /// <summary>
    /// Runs only while lives remain. It freezes the red figures in place, grades stars, pays
    /// crystals for stars above the previous best, saves progress and best score, and shows the
    /// result window.
    /// </summary>
    private void LevelComplete()
    {
        if (Common.Lives > 0)
        {
            Common.GamePhase = GamePhase.Complete;

            StopAll();
            HUDUI.SetFreezeButtonVisibility(false);
            HUDUI.Enabled = false;

            foreach (var obj in GameObject.FindGameObjectsWithTag("RedFigure"))
            {
                obj.rigidbody.useGravity = false;
                obj.rigidbody.isKinematic = true;
            }

            if (_light != null)
            {
                _light.intensity = 0.5f;
            }
            else
            {
                Debug.Log("Light is null exception!");
            }
            // Creates the next level's star key with 0 if missing; LoadNextLevel treats 0 stars as
            // a level that has not been completed.
            if (!PlayerPrefs.HasKey(string.Format("{0}_Stars", Common.CurrentLevelWithOffset + 1)))
            {
                PlayerPrefs.SetInt(string.Format("{0}_Stars", Common.CurrentLevelWithOffset + 1), 0);
            }
            int stars;
            // General pack: StarsQuantity minus falls, at least 1. Other packs: 6 stars with no
            // falls, otherwise graded by the share of red blocks that stayed, e.g. 10 red with 3
            // falls gives 70% and 4 stars.
            if (Common.CurrentLevelPack == LevelPack.General)
            {
                stars = Mathf.Max(Constants.Game.StarsQuantity - Common.CurrentLevelFalls, 1);
            }
            else
            {
                if (Common.CurrentLevelFalls == 0)
                {
                    stars = 6;
                }
                else
                {
                    int percents = ((_initialRedBlocksCount - Common.CurrentLevelFalls)*100)
                                   /_initialRedBlocksCount;

                    if (percents >= 80)
                    {
                        stars = 5;
                    }
                    else if (percents >= 60)
                    {
                        stars = 4;
                    }
                    else if (percents >= 40)
                    {
                        stars = 3;                        
                    }
                    else if (percents >= 20)
                    {
                        stars = 2;
                    }
                    else
                    {
                        stars = 1;
                    }
                }


            }

            // int.MinValue marks a level that has never been completed, which also makes this the
            // first-time run.
            int prevScore = PlayerPrefs.GetInt(string.Format("{0}_Score", Common.CurrentLevelWithOffset), int.MinValue);
            Common.CurrentLevelIsFirstTime = prevScore == int.MinValue;

            int prevStars = PlayerPrefs.GetInt(string.Format("{0}_Stars", Common.CurrentLevelWithOffset), 0);
            // Only an improvement pays: best 3 and now 5 gives 2 crystals and stores 5, while a
            // lower result changes nothing.
            int newStars = stars - prevStars;
            if (newStars > 0)
            {
                PlayerPrefs.SetInt(string.Format("{0}_Stars", Common.CurrentLevelWithOffset), stars);
                Common.AddCollectedCrystals(newStars);
            }

            SaveCurrentState(Common.CurrentLevelWithOffset + 1);

            var changeTop = false;

            // The best score is kept. The global score grows by the improvement, or by the full
            // score the first time: best 800 and now 1000 adds 200.
            int score = Common.CurrentLevelScore - prevScore;
            if (prevScore == int.MinValue || score > 0)
            {
                PlayerPrefs.SetInt(string.Format("{0}_Score", Common.CurrentLevelWithOffset),
                                   Common.CurrentLevelScore);

                Common.GlobalScoreAdd(prevScore == int.MinValue ? Common.CurrentLevelScore : score);

                prevScore = Common.CurrentLevelScore;
                changeTop = true;
            }

            // The crystals and lives collected in this level are stored per level.
            PlayerPrefs.SetInt(string.Format("CurrentLevelCrystals_{0}", Common.CurrentLevelWithOffset), Common.CurrentLevelCrystals);
            PlayerPrefs.SetInt(string.Format("CurrentLevelLives_{0}", Common.CurrentLevelWithOffset), Common.CurrentLevelLives);

            var levelCompleteWindow = LevelCompleteWindow.Show(UIWindows.LevelCompleteWindowPrefab, this.UIPanel, stars, newStars,
                                                             Common.CurrentLevelScore, prevScore, Common.GlobalScore, changeTop,
                                                             Common.CurrentLevelWithOffset == Constants.Game.WholeLevelsCount);
            levelCompleteWindow.ButtonClicked += LevelCompleteButtonClicked;
        }
    }

    #region Level complete window events
    
    /// <summary>
    /// Hides any ad before acting on the chosen result.
    /// </summary>
    private void LevelCompleteButtonClicked(LevelCompleteWindow window)
    {
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.Hide();
        }

        switch (window.Result)
        {
            case LevelCompleteWindow.Results.SelectLevel:
                LoadSelectLevel();
                break;
            case LevelCompleteWindow.Results.Replay:
                ReloadLevel();
                break;
            case LevelCompleteWindow.Results.MainMenu:
                LoadMainMenu();
                break;
            case LevelCompleteWindow.Results.Next:
                LoadNextLevel();
                break;
        }
    }

    #endregion

    /// <summary>
    /// At the last level overall, the lite version switches to the FullVersion pack and opens pack
    /// selection. The full version shows a closing dialog only if every level has stars, otherwise
    /// pack selection. At the last level of a pack, the next pack is selected; otherwise the next
    /// level is loaded.
    /// </summary>
    private void LoadNextLevel()
    {
        int count = FullOrLite.IsFull ? Common.LevelsCount : Common.LevelsCountLite;

        if (Common.CurrentLevelWithOffset == Constants.Game.WholeLevelsCount)
        {
            if (!FullOrLite.IsFull)
            {
                Common.CurrentLevelPack = LevelPack.FullVersion;

                LoadSelectLevelPack();
                return;
            }
            else
            {
                bool noFreeLevels = true;
                // noFreeLevels stays true only if every level from 1 to WholeLevelsCount has a
                // nonzero star entry.
                for (int i = 1; i <= Constants.Game.WholeLevelsCount; ++i)
                {
                    if (PlayerPrefs.GetInt(string.Format("{0}_Stars", i), 0) == 0)
                    {
                        noFreeLevels = false;
                        break;
                    }
                }

                if (noFreeLevels)
                {
                    if (_dlgBox == null)
                    {
                        _dlgBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox,
                                                                     new Vector2(0, 100));
                    }
                    _dlgBox.Title = "Congratulations!";
                    _dlgBox.Message =
                        "You have completed all Levels in the Game!\n\nStay tuned for the upcoming updates with many more\n interesting and challeging levels.";
                    _dlgBox.RightButtonClicked += () => LoadMainMenu();
                    if (!DeviceInfo.IsTablet)
                    {
                        _dlgBox.Size = new Vector2(40, 40);
                    }
                    _dlgBox.Show(null, "OK");
                    return;
                }

                LoadSelectLevelPack();
                return;
            }
        }

        if (Common.CurrentLevel == count)
        {
            Common.CurrentLevelPack = (LevelPack) ((int) Common.CurrentLevelPack + 1);

            LoadSelectLevelPack();
        }
        else
        {
            // Common's level state is closed and reloaded for the new number before the loading
            // box appears and the scene loads after Delay.
            Common.CurrentLevel++;
            Common.OnLevelClose();
            Common.OnLevelLoad();
            LoadScene(true);

            CommonObject.DelayedStart(() => Application.LoadLevel(Common.CurrentLevelString), Delay);
        }
    }

    #region CurrentStatic components
    
    /// <summary>
    /// Each loader shows the loading box immediately and loads the target scene after Delay.
    /// </summary>
    public static void LoadMainMenu(bool animate = true)
    {
        LoadScene(animate);
        CommonObject.DelayedStartPause(() => Application.LoadLevel("GameMenu"), Delay);
    }

    public static void LoadLevel(int level)
    {
        Common.CurrentLevel = level;

        LoadScene();
        // The scene name pads the level number to three digits, e.g. 7 becomes "Level007".
        CommonObject.DelayedStart(() => Application.LoadLevel(string.Format("Level{0:000}", level)), Delay);
    }

    public static void LoadSelectLevelPack(bool animate = true)
    {
        LoadScene(animate);
        CommonObject.DelayedStart(() => Application.LoadLevel("SelectLevelPack"), Delay);
    }

    public static void LoadSelectLevel(bool animate = true)
    {
        LoadScene(animate);
        CommonObject.DelayedStartPause(() => Application.LoadLevel("SelectLevel"), Delay);
    }

    /// <summary>
    /// Plays a click unless asked not to, and shows the shared loading box reset to its initial
    /// size.
    /// </summary>
    public static void LoadScene(bool animate = true, bool click = true)
    {
        if (click)
        {
            Audio.Click();
        }

        var msgBox = GUIFactory.Instance.Get<MessageBox>(GUIFactory.Instance.MessageBox);
        msgBox.Title = "Loading...";
        msgBox.Size = msgBox.InitialSize;
        msgBox.Show(animate); //don't use show delayed here 
    }

    /// <summary>
    /// Logs one of two analytics events depending on the referrer, passes the item to the store
    /// through StoreWindow.CurrentPurchaseItem, and plays the loading click only when no item is
    /// given.
    /// </summary>
    public static void LoadStore(Constants.Flurry.ReferrerValues referrer, string item = null, bool showLoading = true, bool animate = true)
    {
        if (referrer == Constants.Flurry.ReferrerValues.CantWait || referrer == Constants.Flurry.ReferrerValues.GetMoreCrystals)
        {
            Flurry.LogEventWithParameters("Store2_Show", new Dictionary<string, string> { { "Referrer", referrer.ToString() } });
        }
        else
        {
            Flurry.LogEventWithParameters("Store1_Show", new Dictionary<string, string> { { "Referrer", referrer.ToString() } });
        }

        StoreWindow.CurrentPurchaseItem = item;
        if (showLoading)
        {
            LoadScene(animate, item == null);
        }

        CommonObject.DelayedStartPause(() => Application.LoadLevel("Store"), Delay);
    }

    #endregion

    /// <summary>
    /// Holds the magnet effect for BonusMagnetSeconds with the freeze button hidden; BonusHit has
    /// already started its indicator.
    /// </summary>
    private IEnumerator Magnet()
    {
        Audio.Instance.PlayAudioClip(MagnetSound);

        DoMagnet(true);
        HUDUI.SetFreezeButtonVisibility(false);
        yield return new WaitForSeconds(Constants.Game.BonusMagnetSeconds);
        HUDUI.SetFreezeButtonVisibility(true);
        DoMagnet(false);
    }

    /// <summary>
    /// Hides the pause window and acts on the result. Resume clears _pause so OnApplicationPause
    /// can pause again, and the transparency option opens the slider, whose OK button later resumes
    /// play. Every result is logged with the level and button, under "Settings_Clicked" for the
    /// transparency option.
    /// </summary>
    private void PauseButtonClicked(PauseWindow pauseWindow, PauseWindow.Result result)
    {
        _devOptions = false;

        pauseWindow.Hide();

        switch (result)
        {
            case PauseWindow.Result.MainMenu:
                LoadMainMenu(animate: false);
                break;
            case PauseWindow.Result.SelectLevel:
                LoadSelectLevel(false);
                break;
            case PauseWindow.Result.Resume:
                Audio.Click();
                DelayedPhaseToPlay();

                _pause = false;

                break;
            case PauseWindow.Result.TransparencyOption:
                Audio.Click();

                // The slider shows the current level, or 1 when transparency is off.
                _transparencySlider.Value = Common.Transparency
                                                ? Common.TransparencyLevel
                                                : 1;

                _transparencySlider.Enabled = true;
                break;
            case PauseWindow.Result.Store:
                LoadStore(Constants.Flurry.ReferrerValues.Pause, animate:false);
                break;

        }

        Flurry.LogEventWithParameters(result == PauseWindow.Result.TransparencyOption ? "Settings_Clicked" : "Paused_Window",
                                      new Dictionary<string, string>
                                          {
                                              {"Level", Common.CurrentLevelWithOffset.ToString()},
                                              {"Button", result.ToString()}
                                          });
    }

    /// <summary>
    /// Hides the ad and HUD, logs the restart, and after Delay reloads the current scene and calls
    /// Common.ReloadLevel.
    /// </summary>
    public static void ReloadLevel()
    {
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.Hide();
        }

        HUDUI.Enabled = false;
        HUDUI.SetFreezeButtonVisibility(false);

        Flurry.LogEventWithParameters("Level_Restarted",
                                      new Dictionary<string, string>
                                          {
                                              {"Level", 
                                                  Common.CurrentLevelWithOffset.ToString()}
                                          });

        LoadScene();
        CommonObject.DelayedStart(() => { Application.LoadLevel(Application.loadedLevel); Common.ReloadLevel(); }, Delay);
    }

    /// <summary>
    /// Raises the stored "NextLevel" to the given level if it is higher; past the last level the
    /// key is deleted and 1 is stored. In the lite version, a level beyond the pack's lite count
    /// sets CurrentLevel to the pack's full count and stores the level after it, so the rest of the
    /// pack is skipped. Lives are saved in every case.
    /// </summary>
    private static void SaveCurrentState(int level)
    {
        if (level > Constants.Game.WholeLevelsCount)
        {
            PlayerPrefs.DeleteKey("NextLevel");
            level = 1;
        }
        int nextLevel = PlayerPrefs.GetInt("NextLevel", 0);

        if (level > nextLevel)
        {
            if (!FullOrLite.IsFull
                &&
                level - Common.LevelPackOffset > Common.LevelsCountDictLite[Common.CurrentLevelPack])
            {
                Common.CurrentLevel = Common.LevelsCountDict[Common.CurrentLevelPack];
                level = Common.CurrentLevelWithOffset + 1;
            }
            PlayerPrefs.SetInt("NextLevel", level);
        }

        Common.SaveLivesCount();
    }

    private static void SaveCurrentState()
    {
        SaveCurrentState(Common.CurrentLevelWithOffset);
    }

    /// <summary>
    /// BonusHit sets ScoreX2 before starting this; the effect and the hidden freeze button last
    /// BonusScoreX2Seconds.
    /// </summary>
    private IEnumerator ScoreX2()
    {
        Audio.Instance.PlayAudioClip(X2Sound);
        HUDUI.SetFreezeButtonVisibility(false);
        yield return new WaitForSeconds(Constants.Game.BonusScoreX2Seconds);
        HUDUI.SetFreezeButtonVisibility(true);
        Common.BonusEffecting = BonusEffecting.None;
    }

    /// <summary>
    /// Freezes every block, then runs 17 rounds that randomly retag blue and red blocks with a
    /// pause between rounds. Afterwards it restores the original blue count, reassigns bonuses with
    /// the same crystal count, and unfreezes the blocks.
    /// </summary>
    private IEnumerator Shuffle()
    {
        HUDUI.SetFreezeButtonVisibility(false);
        Common.BonusEffecting = BonusEffecting.Shuffle;

        foreach (var block in Block.GetBlocks())
        {
            block.IsFrozen = true;
        }
        Audio.Instance.PlayAudioClip(ShuffleBonusSound, Vector3.zero);

        _bonusIndicator.Go(time: Constants.Game.BonusShuffleDuration, warningDelay: 0);

        var blocks = Block.GetBlocks().ToArray();

        // The blue count and the crystal and freeze bonus counts are taken before shuffling; the
        // freeze count becomes the new freeze budget for AssignBonuses.
        int blueCount = blocks.Count(b => b.tag == "BlueFigure");
        int crystalBonusCount = blocks.Count(b => b.BonusType == BonusType.Crystal && b.BonusType != null);
        _freezeBonusCount = blocks.Count(b => b.BonusType == BonusType.Freeze && b.BonusType != null);

        for (int i = 0; i < 17; i++)
        {
            foreach (var block in blocks)
            {
                if (block == null)
                {
                    continue;
                }

                if (!ShuffleBonusTypes.Contains(block.tag))
                {
                    continue;
                }

                var newTag = ShuffleBonusTypes[Random.Range(0, ShuffleBonusTypes.Length)];
                if (block.gameObject.CompareTag(newTag))
                {
                    continue;
                }

                block.gameObject.tag = newTag;
                block.ApplyMaterial();
            }

            yield return new WaitForSeconds(Constants.Game.BonusShuffleDelay * Time.timeScale);
        }

        int newBlueCount = blocks.Count(b => b != null && b.tag == "BlueFigure");
        // Restores the blue count by retagging random blocks: starting from 8 blue, a shuffle that
        // ends with 11 turns 3 random blues red.
        if (newBlueCount > blueCount)
        {
            // Destroyed blocks stay in the array as null, so this Where and the red Where below
            // skip them.
            List<Block> blues = blocks.Where(b => b != null && b.tag == "BlueFigure").ToList();
            do
            {
                Block randomBlock = blues[Random.Range(0, blues.Count)];
                randomBlock.tag = "RedFigure";
                randomBlock.ApplyMaterial();
                newBlueCount--;
                blues.Remove(randomBlock);
            } while (newBlueCount > blueCount);
        }
        else if (newBlueCount < blueCount)
        {
            List<Block> reds = blocks.Where(b => b != null && b.tag == "RedFigure").ToList();
            do
            {
                Block randomBlock = reds[Random.Range(0, reds.Count)];
                randomBlock.tag = "BlueFigure";
                randomBlock.ApplyMaterial();
                newBlueCount++;
                reds.Remove(randomBlock);
            } while (newBlueCount < blueCount);
        }

        // Bonuses are laid out again on the new blue set, keeping the crystal count found before
        // the shuffle.
        AssignBonuses(crystalBonusCount);

        Common.BonusEffecting = BonusEffecting.None;

        foreach (var block in Block.GetBlocks())
        {
            block.IsFrozen = false;
        }

        HUDUI.SetFreezeButtonVisibility(true);
    }

    /// <summary>
    /// Stops and hides the bonus, silences sounds and stops the indicator; used by both GameOver
    /// and LevelComplete.
    /// </summary>
    private static void StopAll()
    {
        Bonus.Stop();
        Bonus.Hide();
        Audio.StopSounds();
        _bonusIndicator.Stop();
    }

    /// <summary>
    /// Lets other objects claim or release the two-finger gesture lock that Update uses.
    /// </summary>
    public void SetLock(Lock lockType)
    {
        _lock = lockType;
    }

    #region Event handling

    private static void OnScreenTouchEnded()
    {
        if (ScreenTouchEnded != null)
        {
            ScreenTouchEnded();
        }
    }

    private static void OnScreenTouchBegan()
    {
        if (ScreenTouchBegan != null)
        {
            ScreenTouchBegan();
        }
    }

    /// <summary>
    /// Lifts the bottom HUD when the ad height changes and reaches at least 8% of the screen height
    /// (6% on tablets).
    /// </summary>
    private void AdsManagerOnAdShowing(int height)
    {
        if (height == _prevAdHeight || height < (DeviceInfo.IsTablet ? 0.06f : 0.08f) * Screen.height) //too hardcoded
        {
            return;
        }

        HUDUI.Instance.LiftBottomHUD(height);
        _prevAdHeight = height;
    }

    private void CommonOnAchievementUnlocked(string achievementName)
    {
        HUDUI.Instance.ShowTopMessage(string.Format("Achievement unlocked:\n{0}", achievementName));
    }

    #endregion

    #endregion

    #endregion
}
