/*
 * Runs the in-game heads-up display as a single instance reached through static members. It shows
 * score, lives, crystals, freezes and the level name, and turns button and icon clicks into static
 * events for other code. Start subscribes to static MultiClick and Common events, which OnDisable
 * releases, and hides the stats and buttons through Enabled. Each stat label change re-runs the
 * three DockUI placements, because new text changes widget widths. Score changes also spawn pooled
 * floating labels that rise and fade over the last destroyed block, then return to the pool when
 * their colour tween ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Holoville.HOTween;
using UnityEngine;

public class HUDUI : MonoBehaviour
{
    #region Inspector
    public UIButton PauseButton;
    public UIButton RestartButton;
    public UILabel ScoreLabel;
    public UILabel ScoreChangeLabelPrefab;    
    public UILabel MulticlickLabel;
    public UILabel LevelNumberLabel;
    public UICamera UICamera;  
    public TopMessage TopMessage;    
    #endregion
        
    /// <summary>
    /// Lives icon scale captured in Awake; each lives pulse resets the icon to it before starting.
    /// </summary>
    private Vector3 _initialLivesIconScale;
    /// <summary>
    /// Static and appended to the level label text; Start sets it when this level's quiz is marked
    /// solved.
    /// </summary>
    public static string AdditionalTowerName;

    public static HUDUI Instance
    {
        get; private set;
    }

    private string _showScore;
    private const string ScoreFormat = "Score: {0}";
    public UIButton FreezeButton;
    private UILabel _freezeButtonLabel;
    /// <summary>
    /// The docked stat elements that RelocateStats relocates together: the lives icon, the crystal
    /// label and the crystal icon.
    /// </summary>
    private List<DockUI> _dockUis;        
    public UILabel CrystalIconLabel;
    public UILabel LivesIconLabel;
    private Transform _crystalIcon;
    private Transform _lifeIcon;
    private Transform _scoreChangeAnchor;

    /// <summary>
    /// Screen-pixel position of the freeze button: its world position through the UI camera's
    /// viewport, scaled to the screen.
    /// </summary>
    public static Vector2 FreezeButtonPosition
    {
        get
        {
            // Example: a viewport point of (0.5, 0.1) on a 1024x768 screen gives (512, 76.8).
            var viewport = Instance.UICamera.camera.WorldToViewportPoint(Instance.FreezeButton.transform.position);
            return new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
        }
    }

    private void Awake()
    {
        // A second HUDUI throws here, before any of its own setup runs.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            throw new InvalidOperationException("Duplicate HUDUI!");
        }
        _freezeButtonLabel = transform.FindChildRecursively("FreezeLabel").GetComponent<UILabel>();
        _lifeIcon = transform.FindChildRecursively("2LifeIcon");
        _crystalIcon = transform.FindChildRecursively("4CrystalIcon");
        _dockUis = new List<DockUI>()
                   {
                       _lifeIcon.GetComponent<DockUI>(), 
                       CrystalIconLabel.GetComponentInChildren<DockUI>(), 
                       _crystalIcon.GetComponentInChildren<DockUI>(), 
                   };

              
        // Non-tablet devices get the freeze, pause and restart buttons at 1.2 times scale.
        if (!DeviceInfo.IsTablet)
        {            
            SetButtonsScale(1.2f);
        }

        _initialLivesIconScale = _lifeIcon.transform.localScale;            
        NGUITools.SetActive(MulticlickLabel.gameObject, false);
        // Parent that score-change labels are placed under before they are moved to the block's
        // position.
        _scoreChangeAnchor = transform.FindChildRecursively("BottomLeftAnchor");
    }
    
    private void Start()
    {
        UIEventListener.Get(FreezeButton.gameObject).onClick += a => FreezeButtonOnClick();
        UIEventListener.Get(PauseButton.gameObject).onClick += a => PauseButtonOnClick();
        UIEventListener.Get(RestartButton.gameObject).onClick += a => RestartButtonOnClick();
        if (StoreSwitch.Enabled)
        {
            // The crystal icon raises IconClicked only when StoreSwitch.Enabled; the lives icon is
            // wired either way.
            UIEventListener.Get(_crystalIcon.gameObject).onClick += a => IconOnClick(StoreHUD.StoreHUDButton.Crystals);
        }
        UIEventListener.Get(_lifeIcon.gameObject).onClick += a => IconOnClick(StoreHUD.StoreHUDButton.Lives);        
        // Shows the freeze button only when Common.Freezes is above zero, and fills in its count.
        SetFreezeButtonVisibility(true);       
        SetCrystalIconLabel(Common.Crystals.ToString(), false);
        SetLivesIconLabel(Common.Lives.ToString(), false);
        ScoreLabel.text = string.Format(ScoreFormat, Common.GlobalScore + Common.CurrentLevelScore);
        MultiClick.MultiClickStateChanged += MultiClickOnMultiClickStateChanged;
        Common.LivesChanged += CommonOnLivesChanged;
        Common.ScoreChanged += CommonOnScoreChanged;        
        // _enabled starts true, so this first assignment gets past the setter's equality check and
        // hides the icons, labels, pause, restart and score until Enabled is set to true.
        Enabled = false;
        // The quiz flag is read from PlayerPrefs under the current level with offset followed by
        // _QuizSolved; only the value 1 counts.
        if (PlayerPrefs.GetInt(string.Format("{0}_QuizSolved", Common.CurrentLevelWithOffset), 0) == 1)
        {
            AdditionalTowerName = string.Format("\n{0}", Quiz.Instance.TowerName);
        }
        // A tower name adds a second line, so the label and its TweenScale use 25 to 50 instead of
        // 50 to 75.
        if (!string.IsNullOrEmpty(AdditionalTowerName))
        {
            LevelNumberLabel.transform.localScale = new Vector3(25, 25, 1);
            LevelNumberLabel.GetComponent<TweenScale>().from = new Vector3(25, 25, 1);
            LevelNumberLabel.GetComponent<TweenScale>().to = new Vector3(50, 50, 1);
        }
        else
        {
            LevelNumberLabel.transform.localScale = new Vector3(50, 50, 1);
            LevelNumberLabel.GetComponent<TweenScale>().from = new Vector3(50, 50, 1);
            LevelNumberLabel.GetComponent<TweenScale>().to = new Vector3(75, 75, 1);
        }
        // AdditionalTowerName is static; Main.Awake clears it on every level load, before this
        // Start, so only this level's solved quiz sets it.
        LevelNumberLabel.text = string.Format("Level: {0}-{1}" + AdditionalTowerName, (int) Common.CurrentLevelPack + 1, Common.CurrentLevel);        
    }
    
    /// <summary>
    /// Removes the static subscriptions made in Start, so Common and MultiClick stop calling a
    /// disabled HUD. The button listeners stay attached to their objects.
    /// </summary>
    private void OnDisable()
    {
        Common.LivesChanged -= CommonOnLivesChanged;
        Common.ScoreChanged -= CommonOnScoreChanged;
        MultiClick.MultiClickStateChanged -= MultiClickOnMultiClickStateChanged;
    }

    private void MultiClickOnMultiClickStateChanged(bool state)
    {
        MulticlickLabel.gameObject.SetActiveRecursively(state);
    }
 
    private void OnFreezeButtonClicked()
    {
        if (FreezeButtonClicked != null)
        {
            FreezeButtonClicked();
        }
    }

    /// <summary>
    /// Plays the click sound before raising PauseButtonClicked; the restart path raises its event
    /// without a sound.
    /// </summary>
    private static void OnPauseButtonClicked()
    {
        Audio.Click();
        if (PauseButtonClicked != null)
        {
            PauseButtonClicked();
        }
    }

    private static void OnRestartButtonClicked()
    {
        if (RestartButtonClicked != null)
        {
            RestartButtonClicked();
        }
    }

    private static void OnIconClicked(StoreHUD.StoreHUDButton icon)
    {
        if (IconClicked != null)
        {
            IconClicked(icon);
        }
    }

    private void FreezeButtonOnClick()
    {
        OnFreezeButtonClicked();
    }

    private void PauseButtonOnClick()
    {
        // A press over an object whose tag contains Figure counts as a game touch, not a pause.
        if (CheckBlockUnder()) return;
        OnPauseButtonClicked();
    }
    
    private void RestartButtonOnClick()
    {
        // Same guard as pause: a press over a Figure-tagged object does not restart.
        if (CheckBlockUnder()) return;
        OnRestartButtonClicked();
    }

    private void IconOnClick(StoreHUD.StoreHUDButton icon)
    {
        OnIconClicked(icon);
    }

    #region Data publishers processessing

    private void CommonOnScoreChanged(int amount, int total)
    {
        // The label shows global plus current-level score; the total argument is not used.
        ScoreLabel.text = string.Format(ScoreFormat, Common.GlobalScore + Common.CurrentLevelScore);
        // Positive amounts get an explicit plus sign, so 5 becomes +5; zero and negatives use
        // invariant formatting, so -3 stays -3.
        _showScore = (amount > 0 ? string.Format("+{0}", amount) : amount.ToString(CultureInfo.InvariantCulture));
        if (string.IsNullOrEmpty(_showScore)) return;
        UILabel scoreLabel;
               
        // Labels are pooled: a label whose fade has finished is reused before a new prefab
        // instance is created.
        if (_scoreLabelsCache.Count > 0)
        {
            scoreLabel = _scoreLabelsCache.Dequeue();
        }
        else
        {
            scoreLabel = Instantiate(ScoreChangeLabelPrefab) as UILabel;
        }
        scoreLabel.transform.parent = _scoreChangeAnchor;
        scoreLabel.transform.localPosition = Vector3.zero;
        // Maps the last destroyed block from the main camera's viewport into the UI camera's world
        // space, so the label appears over the block on screen.
        var blockPosition = Camera.mainCamera.WorldToViewportPoint(Block.LastKilledBlockPosition);
        scoreLabel.transform.position = UICamera.camera.ViewportToWorldPoint(new Vector3(blockPosition.x, blockPosition.y, 0));
        scoreLabel.transform.localScale = new Vector3(60, 60, 1);
        scoreLabel.text = _showScore;
        // Red for losses and blue for gains and zero, both at half alpha.
        scoreLabel.color = amount < 0 ? new Color(1f, 0f, 0f, 0.5f) : new Color(0f, 0f, 1f, 0.5f);
        // DisposeLabel releases the oldest active label, so this queue stays correct only while
        // labels finish fading in the order they started.
        _scoreChangeLabelsActive.Enqueue(scoreLabel);

        var tweenAlpha = scoreLabel.GetComponent<TweenColor>();
        // When the fade ends, TweenColor calls DisposeLabel on this HUD's object by name.
        tweenAlpha.callWhenFinished = "DisposeLabel";
        tweenAlpha.eventReceiver = gameObject;
        tweenAlpha.from = scoreLabel.color;
        // The fade keeps the hue and only takes alpha from 0.5 to 0; Reset rewinds a reused
        // label's tween before it plays forward.
        tweenAlpha.to = scoreLabel.color;
        tweenAlpha.to.a = 0;
        tweenAlpha.Reset();
        tweenAlpha.Play(true);
        
        // Rises by a quarter of the screen height in local space (192 units on a 768-pixel screen)
        // at iTween speed 100; DisposeLabel stops the move.
        iTween.MoveTo(scoreLabel.gameObject, iTween.Hash("islocal", true,"y", scoreLabel.transform.localPosition.y + Screen.height*0.25f,"speed", 100));
    }

    public void DisposeLabel()
    {       
        // Dequeue throws if no label is active, so this must run exactly once per started fade.
        UILabel scoreLabel = _scoreChangeLabelsActive.Dequeue();       
        iTween.Stop(scoreLabel.gameObject);
        _scoreLabelsCache.Enqueue(scoreLabel);
    }

    private readonly Queue<UILabel> _scoreChangeLabelsActive = new Queue<UILabel>();
    private readonly Queue<UILabel> _scoreLabelsCache = new Queue<UILabel>(); 

    public static void SetFreezeButtonLabel(string text)
    {
        Instance._freezeButtonLabel.text = text;
        Instance.RelocateStats();
    }

    public static void SetFreezeButtonVisibility(bool state)
    {
        // The button and its label both need Freezes above zero and state true; the count text is
        // refreshed even when they are hidden.
        Instance.FreezeButton.gameObject.SetActiveRecursively(Common.Freezes > 0 && state);
        Instance._freezeButtonLabel.gameObject.SetActiveRecursively(Common.Freezes > 0 && state);
        SetFreezeButtonLabel(Common.Freezes.ToString());
        Instance.RelocateStats();
    }

    public static void CrystalChanged()
    {
        // Scales the crystal icon to 1.2 times and back over two yoyo loops of 0.2 s each,
        // independent of Time.timeScale.
        HOTween.To(Instance._crystalIcon.transform, 0.2f, new TweenParms().Prop("localScale", Instance._crystalIcon.transform.localScale * 1.2f).UpdateType(UpdateType.TimeScaleIndependentUpdate).Loops(2, LoopType.Yoyo));
        SetCrystalIconLabel(Common.Crystals.ToString());
    }        

    private static void SetCrystalIconLabel(string text, bool animate = true)
    {
        Instance.CrystalIconLabel.text = text;
        // Relocation runs before the pulse, using the new text width.
        Instance.RelocateStats();
        if (!animate) return;
        HOTween.To(Instance.CrystalIconLabel.transform, 0.2f, new TweenParms().Prop("localScale", Instance.CrystalIconLabel.transform.localScale * 1.1f).UpdateType(UpdateType.TimeScaleIndependentUpdate).Loops(2, LoopType.Yoyo));
    }

    private void CommonOnLivesChanged(int amount, int total)
    {
        // Zero and negative amounts animate as a decrease; gains are animated through BonusOnHided
        // instead.
        if (amount > 0) return;
        LivesDecreased();
    }

    private static void LivesDecreased()
    {
        HOTween.Kill(Instance._lifeIcon.gameObject);
        // Resetting to the Awake scale first keeps back-to-back pulses from compounding the 0.8
        // shrink.
        Instance._lifeIcon.transform.localScale = Instance._initialLivesIconScale;
        HOTween.To(Instance._lifeIcon.transform, 0.2f, new TweenParms().Prop("localScale", Instance._lifeIcon.transform.localScale * 0.8f).UpdateType(UpdateType.TimeScaleIndependentUpdate).Loops(2, LoopType.Yoyo));
        SetLivesIconLabel(Common.Lives.ToString());
    }

    private static void LivesIncreased()
    {
        HOTween.Kill(Instance._lifeIcon.gameObject);
        Instance._lifeIcon.transform.localScale = Instance._initialLivesIconScale;
        HOTween.To(Instance._lifeIcon.transform, 0.2f,
            new TweenParms().Prop("localScale", Instance._lifeIcon.transform.localScale*1.2f).UpdateType(
                UpdateType.TimeScaleIndependentUpdate).Loops(2, LoopType.Yoyo));
        SetLivesIconLabel(Common.Lives.ToString());
    }

    public static void SetLivesIconLabel(string text, bool animate = true)
    {
        Instance.LivesIconLabel.text = text;
        Instance.RelocateStats();
        if (!animate) return;
        HOTween.To(Instance.LivesIconLabel.transform, 0.2f, new TweenParms().Prop("localScale", Instance.LivesIconLabel.transform.localScale * 1.1f).UpdateType(UpdateType.TimeScaleIndependentUpdate).Loops(2, LoopType.Yoyo));
    }

    private bool _enabled = true;

    public static bool Enabled
    {
        set
        {
            // Assigning the current value does nothing; the property has no getter.
            if (Instance._enabled == value) return;
            Instance._enabled = value;
            Instance._lifeIcon.gameObject.SetActiveRecursively(value);
            Instance._crystalIcon.gameObject.SetActiveRecursively(value);
            Instance.CrystalIconLabel.gameObject.SetActiveRecursively(value);
            Instance.LivesIconLabel.gameObject.SetActiveRecursively(value);
            Instance.PauseButton.gameObject.SetActiveRecursively(value);
            Instance.RestartButton.gameObject.SetActiveRecursively(value);
            Instance.ScoreLabel.gameObject.SetActiveRecursively(value);
        }
    }
    #endregion

    public static event Action FreezeButtonClicked;
    public static event Action PauseButtonClicked;
    public static event Action RestartButtonClicked;   
    public static event Action<StoreHUD.StoreHUDButton> IconClicked;

    /// <summary>
    /// Crystal bonuses pulse the crystal icon and refresh its count, one- and two-life bonuses do
    /// the same for lives, and other bonus types are ignored.
    /// </summary>
    public static void BonusOnHided(BonusType bonusType)
    {
        switch (bonusType)
        {
            case BonusType.Crystal:
                CrystalChanged();
                break;
            case BonusType.Plus1Life:
            case BonusType.Plus2Lives:
                LivesIncreased();
                break;
        }
    }

    private void RelocateStats()
    {
        // Each Locate starts forced, so widgets already located are recomputed for the new label
        // widths.
        foreach (DockUI dockUI in _dockUis)
        {
            StartCoroutine(dockUI.Locate());
        }
    }

    private void SetButtonsScale(float scale)
    {
        FreezeButton.transform.localScale = new Vector3(scale, scale, scale);
        PauseButton.transform.localScale = new Vector3(scale, scale, scale);
        RestartButton.transform.localScale = new Vector3(scale, scale, scale);
    }

    private bool CheckBlockUnder()
    {
        Vector3 position;
        // Casts from the main camera through the first touch, or through the mouse when there are
        // no touches, up to the camera's far plane.
        if (Input.touches.Length > 0)
        {
            position = Input.GetTouch(0).position;
        }
        else
        {
            position = Input.mousePosition;
        }
        var touchRay = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        Physics.Raycast(touchRay.origin, touchRay.direction, out hit, Camera.main.far);
        // Returns true only when the hit object's tag contains Figure; no hit gives false.
        if (hit.collider != null && hit.collider.gameObject.tag.Contains("Figure"))
        {
            return true;
        }
        return false;
    }

    public void LiftBottomHUD(int to)
    {
        // A running lift of the multi-click label is the guard against a double lift.
        if (HOTween.IsTweening(MulticlickLabel.transform)) return;
        // Each of the three tweens waits 1.5 s, then runs for 0.7 s, independent of time scale.
        HOTween.To(MulticlickLabel.transform, 0.7f, new TweenParms().Prop("localPosition", MulticlickLabel.transform.localPosition + new Vector3(0, to, 0)).UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(1.5f));
        var scoreLabelAnchor = ScoreLabel.GetComponent<UIAnchor>();
        // Anchor offsets are screen fractions, so pixels are divided by screen height: a lift of
        // 100 on an 800-pixel screen adds 0.125.
        HOTween.To(scoreLabelAnchor, 0.7f, new TweenParms().Prop("relativeOffset", new Vector2(scoreLabelAnchor.relativeOffset.x, scoreLabelAnchor.relativeOffset.y + (float) to / Screen.height)).UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(1.5f));
        var pauseButtonAnchor = PauseButton.GetComponent<UIAnchor>();
        HOTween.To(pauseButtonAnchor, 0.7f, new TweenParms().Prop("relativeOffset", new Vector2(pauseButtonAnchor.relativeOffset.x, pauseButtonAnchor.relativeOffset.y + (float) to / Screen.height)).UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(1.5f));
    }

    public void ShowTopMessage(string message)
    {
        TopMessage.Show(message);
        // Hide is passed to DelayedStartPause with 2.0 s.
        this.DelayedStartPause(TopMessage.Hide, 2.0f);
    }
}
