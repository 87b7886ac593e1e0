/*
 * Drives the options screen: a rotating cube picks the background, three sliders set transparency,
 * sound and music in the shared Common settings, and a reset button asks for confirmation before
 * wiping progress. Awake finds the scene buttons and dialogs, Start loads the saved background
 * index and pushes Common values into the sliders, and OnDisable writes everything back to
 * PlayerPrefs. Dragging a slider sets a level and derives the on/off flag from it, while pressing
 * a slider's indicator flips the flag and picks a level to show. While the reset dialog is open
 * every button is disabled and the sliders are locked, and both dialog answers undo that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityObject = UnityEngine.Object;

[RequireComponent(typeof(AudioSource))]
public class OptionsWindow : MonoBehaviour
{
    /// <summary>
    /// Must match the OnRotationComplete method's name, because iTween calls that method by name on
    /// this GameObject when the cube's rotation tween ends.
    /// </summary>
    const string OnRotationCompleteName = "OnRotationComplete";

    const string ResetConfirmation = "This will reset all game progress!\nAre you sure?";

    public Texture2D[] Backgrounds;

    public Debris DebrisPrefab;

    private SelectorCube                _backgroundCube;

    private ColliderButton              _backgroundCubeButton;

    private DialogBox                   _dlgBox;

    private MessageBox                  _msgBox;

    private CustomSlider                _musicSlider;

    private int                         _rotationAngle;

    private CustomSlider                _soundSlider;

    private CustomSlider                _transparencySlider;

    /// <summary>
    /// Last transparency level below 1, restored when transparency is switched back on from the
    /// indicator; Start sets it to 0.65 on tablets and 0.75 elsewhere.
    /// </summary>
    private float                       _prevTranspValue;

    private InAppService                _inAppService;

    private IEnumerable<VisualButton>   _visualButtons;

    private void Awake()
    {
        if (Backgrounds.Length == 0)
        {
            throw new ArgumentException("Backgrounds array is empty!");
        }

        // GetButtonByName throws if the named object or its button component is missing, so a
        // broken scene fails here in Awake.
        var resetButton = VisualButton.GetButtonByName<ColliderButton>("ResetButton");
        resetButton.Clicked += ResetClicked;

        _backgroundCubeButton = VisualButton.GetButtonByName<ColliderButton>("SelectorCube");
        _backgroundCubeButton.Clicked += BackgroundCubeButtonOnClicked;
        _backgroundCube = _backgroundCubeButton.GetComponent<SelectorCube>();
        _backgroundCube.Items = Backgrounds;

        _dlgBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox, new Vector2(0, 100));
        _msgBox = GUIFactory.Instance.Get<MessageBox>(GUIFactory.Instance.MessageBox);

        // The RestorePurchases button is destroyed only at the end of this frame, so the snapshot
        // below still holds it; walking the snapshot skips destroyed buttons, so it never comes up.
        UnityObject.Destroy(VisualButton.GetButtonByName<ColliderButton>("RestorePurchases").gameObject);
        _visualButtons = UnityObject.FindObjectsOfType(typeof (VisualButton)).Cast<VisualButton>().Where(b => b);

        iTween.Init(_backgroundCubeButton.gameObject);
    }

    private void OnDisable()
    {
        SavePrefs();
    }

    private void Start()
    {
        // Needs _backgroundCube, which Awake has already set; restores the saved background index,
        // or 0 when none is saved.
        LoadPrefs();
        
        StoreHUD.Instance.Back += OnBack;

        _transparencySlider = GameObject.Find("TransparencyLevel").GetComponent<CustomSlider>();
        // Each slider shows the stored level only when its feature is on; otherwise transparency
        // shows 1, and sound and music show 0.
        _transparencySlider.Value = Common.Transparency ? Common.TransparencyLevel : 1f;
        _transparencySlider.ValueChanged += TransparencySliderOnValueChanged;
        _transparencySlider.IndicatorPressed += TransparencySliderOnIndicatorPressed;

        _soundSlider = GameObject.Find("SoundLevel").GetComponent<CustomSlider>();
        _soundSlider.Value = Common.Sound ? Common.SoundLevel : 0f;
        _soundSlider.ValueChanged += SoundSliderOnValueChanged;
        _soundSlider.IndicatorPressed += SoundSliderOnIndicatorPressed;

        _musicSlider = GameObject.Find("MusicLevel").GetComponent<CustomSlider>();
        _musicSlider.Value = Common.Music ? Common.MusicLevel : 0f;
        _musicSlider.ValueChanged += MusicSliderOnValueChanged; 
        _musicSlider.IndicatorPressed += MusicSliderOnIndicatorPressed;

        _prevTranspValue = DeviceInfo.IsTablet ? 0.65f : 0.75f;

        UICamera.fallThrough = gameObject;
    }

    private void BackgroundCubeButtonOnClicked(object sender, EventArgs eventArgs)
    {
        // The cube and its button share one GameObject, so a click while the previous rotation is
        // still running is ignored and each click advances one item.
        if (iTween.Count(_backgroundCubeButton.gameObject) > 0)
        {
            return;
        }

        _rotationAngle += 90;

        // The angle cycles 90, 180, 270, 360; the next step gives 450, which is over 360, so it
        // wraps to 90 instead of growing without limit.
        if (_rotationAngle > 360)
        {
            _rotationAngle = 90;
        }

        iTween.RotateTo(_backgroundCube.gameObject, iTween.Hash(
            "rotation", new Vector3(270, _rotationAngle),
            "time", 0.5f,
            "oncompletetarget", gameObject,
            "oncomplete", OnRotationCompleteName)
        );
    }

    private void LoadPrefs()
    {
        _backgroundCube.CurrentItemIndex = PlayerPrefs.GetInt("BackgroundIndex", 0);
    }

    private void SavePrefs()
    {
        // Runs from OnDisable, so leaving the screen persists the audio settings, the other Common
        // preferences and the chosen background index.
        Common.SaveAudioPreferences();
        Common.SavePreferences();
        PlayerPrefs.SetInt("BackgroundIndex", _backgroundCube.CurrentItemIndex);
        PlayerPrefs.SetInt("BackgroundIndex", _backgroundCube.CurrentItemIndex);
    }

    private void OnBack()
    {
        Main.LoadMainMenu(true);
        StoreHUD.Instance.Active = false;
    }

    /// <summary>
    /// Yes: wipes preferences, shows the first background, and returns to the main menu after a 0.7
    /// delay; removing both handlers keeps a later reset click from stacking them.
    /// </summary>
    private void OnResetDlgBoxOnLeftButtonClicked()
    {
        Common.ResetPreferences();
        _backgroundCube.CurrentItemIndex = 0;

        this.DelayedStart(() => Main.LoadMainMenu(true), 0.7f);

        SetVisualButtonState(true);

        _dlgBox.LeftButtonClicked -= OnResetDlgBoxOnLeftButtonClicked;
        _dlgBox.RightButtonClicked -= OnResetDlgBoxOnRightButtonClicked;
    }

    private void OnResetDlgBoxOnRightButtonClicked()
    {
        SetVisualButtonState(true);

        // ResetClicked adds both handlers on each click, so either answer removes both to leave
        // none attached.
        _dlgBox.LeftButtonClicked -= OnResetDlgBoxOnLeftButtonClicked;
        _dlgBox.RightButtonClicked -= OnResetDlgBoxOnRightButtonClicked;
    }

    private void OnRotationComplete()
    {
        _backgroundCube.SelectNextItem();
    }

    private void ResetClicked(object sender, EventArgs args)
    {
        Audio.Click(false);
        SetVisualButtonState(false);
        _dlgBox.Title = "Reset";
        _dlgBox.Message = ResetConfirmation;
        _dlgBox.Show("Yes", "No");

        _dlgBox.LeftButtonClicked += OnResetDlgBoxOnLeftButtonClicked;
        _dlgBox.RightButtonClicked += OnResetDlgBoxOnRightButtonClicked;
    }

    private void MusicSliderOnIndicatorPressed(CustomSlider slider)
    {
        Common.Music = !Common.Music;

        // Switching music on while its stored level equals the slider's off value would leave it
        // silent, so the level jumps to 0.75 first.
        if (Common.Music && Mathf.Approximately(Common.MusicLevel, slider.OffValue))
        {
            Common.MusicLevel = 0.75f;
        }

        slider.Value = Common.Music ? Common.MusicLevel : slider.OffValue;
    }

    private void MusicSliderOnValueChanged(float newValue)
    {
        Common.MusicLevel = newValue;

        // Dragging to 0 turns music off; any level above 0 turns it on.
        Common.Music = Common.MusicLevel > 0;
    }

    private void SoundSliderOnIndicatorPressed(CustomSlider slider)
    {
        Common.Sound = !Common.Sound;

        // Works like the music indicator, but the fallback level for sound is 0.5.
        if (Common.Sound && Mathf.Approximately(Common.SoundLevel, slider.OffValue))
        {
            Common.SoundLevel = 0.5f;
        }

        slider.Value = Common.Sound ? Common.SoundLevel : slider.OffValue;
    }

    private void SoundSliderOnValueChanged(float newValue)
    {
        Common.SoundLevel = newValue;

        Common.Sound = Common.SoundLevel > 0;
    }

    private void TransparencySliderOnIndicatorPressed(CustomSlider slider)
    {
        // Remembers the level before the toggle so that switching back on can restore it; a level
        // of 1 is not remembered.
        if (Common.TransparencyLevel < 1f)
        {
            _prevTranspValue = Common.TransparencyLevel;
        }

        Common.Transparency = !Common.Transparency;
        // Switching on from a level equal to the off value restores _prevTranspValue, or the
        // device default when that is 1 or more; every other case, switching off included, sets
        // the level to 1.
        if (Common.Transparency && Mathf.Approximately(Common.TransparencyLevel, slider.OffValue))
        {
            Common.TransparencyLevel = _prevTranspValue < 1f ? _prevTranspValue : (DeviceInfo.IsTablet ? 0.65f : 0.75f);
        }
        else
        {
            Common.TransparencyLevel = 1f;
        }

        Common.CurrentLevelShowTransparency = Common.Transparency;

        slider.Value = Common.Transparency ? Common.TransparencyLevel : slider.OffValue;
    }

    private void TransparencySliderOnValueChanged(float newValue)
    {
        Common.TransparencyLevel = newValue;

        // Any value below 1 turns transparency on, for the setting and for the current level;
        // exactly 1 turns it off.
        Common.Transparency = newValue < 1f;
        Common.CurrentLevelShowTransparency = newValue < 1f;

        _prevTranspValue = Common.TransparencyLevel;
    }

    private void SetVisualButtonState(bool state)
    {
        // Disabling is immediate, but re-enabling waits 0.7, so the release that closed the dialog
        // has passed before the buttons poll input again.
        if (state)
        {
            this.DelayedStart(() =>
                                  {
                                      foreach (var visualButton in _visualButtons)
                                      {
                                          visualButton.Enabled = true;
                                      }

                                      _transparencySlider.Lock = _soundSlider.Lock = _musicSlider.Lock = false;
                                  }, 0.7f);
        }
        else
        {
            foreach (var visualButton in _visualButtons)
            {
                visualButton.Enabled = false;
            }

            _transparencySlider.Lock = _soundSlider.Lock = _musicSlider.Lock = true;
        }
    }
}
