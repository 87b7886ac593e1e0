/*
 * Pause menu shown as a single NGUI child of a panel. The first call to Show creates it, caches
 * the red-cross sprites that mark disabled options, wires the click handlers and sets the initial
 * button positions; every call then scales, activates and fills it in. Resume, Levels, Store, Main
 * Menu and Opacity only report a Result through the static ButtonClicked event, which leaves the
 * action to subscribers. Music, Sound and Quiz toggle the shared Common settings in place, update
 * their marker and log a Settings_Clicked analytics event with the current level. Hide calls
 * Audio.PlaySounds, deactivates the window and saves the audio preferences.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PauseWindow : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Level pack and level number; Show appends AdditionalTowerName, e.g. pack index 0 and level 3
    /// give Level 1-3.
    /// </summary>
    private const string LevelFormat = "Level {0}-{1}";

    /// <summary>
    /// Music and Sounds x positions applied by Reposition when the window is first created.
    /// </summary>
    private const int MusicXPositionInitial = -90;
    private const int SoundXPositionInitial = 0;

    private const int MusicXPositionShifted = -45;
    private const int SoundXPositionShifted = 45;

    public UILabel LevelLabel;
    public UIButton Levels;
    public UIButton MainMenu;
    public UIButton Music;
    public UIButton Opacity;
    public UIButton Resume;
    public UIButton Sounds;
    public UIButton Store;
    public UIButton Quiz;

    /// <summary>
    /// Suffix added to the level title; any value other than the empty string, null included,
    /// shrinks the title label from 50 to 22.
    /// </summary>
    public static string AdditionalTowerName;

    public enum Result { MainMenu, SelectLevel, Resume, TransparencyOption, Store };

    private UISprite _disabledMusic;
    private UISprite _disabledOpacity;
    private UISprite _disabledSounds;
    private UISprite _disabledQuiz;

    /// <summary>
    /// Single shared instance created by the first Show; later calls reuse it, so their prefab and
    /// panel arguments have no effect.
    /// </summary>
    private static PauseWindow _window;

    #endregion

    #region Events

    public static event Action<PauseWindow, Result> ButtonClicked;

    #endregion

    #region Methods

    /// <summary>
    /// A red cross is shown for each of music, sound and transparency that is switched off.
    /// </summary>
    private void SetRedCrosses()
    {
        _disabledMusic.gameObject.SetActiveRecursively(!Common.Music);
        _disabledSounds.gameObject.SetActiveRecursively(!Common.Sound);
        _disabledOpacity.gameObject.SetActiveRecursively(!Common.Transparency);
    }

    /// <summary>
    /// Must run only once per window, since each call adds another full set of click handlers.
    /// </summary>
    private void Init()
    {
        UIEventListener.Get(Resume.gameObject).onClick += delegate
        {
            OnButtonClicked(Result.Resume);
        };

        UIEventListener.Get(Levels.gameObject).onClick += delegate
        {
            OnButtonClicked(Result.SelectLevel);
        };

        UIEventListener.Get(Store.gameObject).onClick += delegate
        {
            OnButtonClicked(Result.Store);
        };

        UIEventListener.Get(MainMenu.gameObject).onClick += delegate
        {
            OnButtonClicked(Result.MainMenu);
        };

        UIEventListener.Get(Music.gameObject).onClick += delegate
        {
            // The click sound depends on the sound setting as it was before the toggle.
            if (Common.Sound)
            {
                Audio.Click();
            }

            Common.Music = !Common.Music;

            // Turning music on while its level is zero sets the level to 0.5, so enabling it is
            // not silent.
            if (Common.Music && Mathf.Approximately(Common.MusicLevel, 0.0f))
            {
                Common.MusicLevel = 0.5f;
            }

            _disabledMusic.gameObject.SetActiveRecursively(!Common.Music);

            string eventName = "Settings_Clicked";
            var eventParams = new Dictionary<string, string>();
            eventParams.Add("Level", Common.CurrentLevelWithOffset.ToString());
            eventParams.Add("Button", "MusicOption");
            Flurry.LogEventWithParameters(eventName, eventParams);
        };

        UIEventListener.Get(Sounds.gameObject).onClick += delegate
        {
            if (Common.Sound)
            {
                Audio.Click();
            }

            Common.Sound = !Common.Sound;

            // Same rule as music: a zero sound level becomes 0.5 when sound is turned on.
            if (Common.Sound && Mathf.Approximately(Common.SoundLevel, 0.0f))
            {
                Common.SoundLevel = 0.5f;
            }

            _disabledSounds.gameObject.SetActiveRecursively(!Common.Sound);

            string eventName = "Settings_Clicked";
            var eventParams = new Dictionary<string, string>();
            eventParams.Add("Level", Common.CurrentLevelWithOffset.ToString());
            eventParams.Add("Button", "SoundOptions");
            Flurry.LogEventWithParameters(eventName, eventParams);
        };

        UIEventListener.Get(Opacity.gameObject).onClick += delegate
        {
            OnButtonClicked(Result.TransparencyOption);
        };

        UIEventListener.Get(Quiz.gameObject).onClick += QuizCheckBoxOnClick;
    }

    /// <summary>
    /// Shows the Quiz button only when asked to; with it, all four option labels shrink to 22 and
    /// Sounds moves to x -30.
    /// </summary>
    private void SetQuizOptions(bool isQuizOption)
    {
        Quiz.gameObject.SetActiveRecursively(isQuizOption);
        if (isQuizOption)
        {
            _disabledQuiz.gameObject.SetActiveRecursively(Common.QuizEnabled);
            Sounds.transform.FindChildRecursively("Label").localScale = new Vector3(22.0f, 22.0f, 1.0f);
            Music.transform.FindChildRecursively("Label").localScale = new Vector3(22.0f, 22.0f, 1.0f);
            Opacity.transform.FindChildRecursively("Label").localScale = new Vector3(22.0f, 22.0f, 1.0f);
            Quiz.transform.FindChildRecursively("Label").localScale = new Vector3(22.0f, 22.0f, 1.0f);

            Sounds.transform.localPosition = new Vector2(-30.0f, Sounds.transform.localPosition.y);
            // Opacity takes the Sounds y, so it sits on the same row as Sounds.
            Opacity.transform.localPosition = new Vector2(30.0f, Sounds.transform.localPosition.y);
        }
    }

    private void QuizCheckBoxOnClick(GameObject go)
    {
        // Toggles the quiz setting; turning it on also deletes the QuizEnabled PlayerPrefs key.
        Common.QuizEnabled = !Common.QuizEnabled;
        if (Common.QuizEnabled)
        {
            PlayerPrefs.DeleteKey("QuizEnabled");
        }
        _disabledQuiz.gameObject.SetActiveRecursively(Common.QuizEnabled);

        string eventName = "Settings_Clicked";
        var eventParams = new Dictionary<string, string>();
        eventParams.Add("Level", Common.CurrentLevelWithOffset.ToString());
        eventParams.Add("Button", "QuizOption");
        Flurry.LogEventWithParameters(eventName, eventParams);
    }

    /// <summary>
    /// Raises ButtonClicked with this window and the result; does nothing when there are no
    /// subscribers.
    /// </summary>
    public void OnButtonClicked(Result result)
    {
        if (ButtonClicked != null)
        {
            ButtonClicked(this, result);
        }
    }

    public void Hide()
    {
        Audio.PlaySounds();
        gameObject.SetActiveRecursively(false);
        Common.SaveAudioPreferences();
    }

    public static PauseWindow Show(PauseWindow prefab, UIPanel uiPanel, bool isQuizOption)
    {
        if (_window == null)
        {
            _window =
                NGUITools.AddChild(uiPanel.gameObject, prefab.gameObject).GetComponent<PauseWindow>();

            _window._disabledMusic = _window.Music.transform.FindChild("Sprite (RedCross)").GetComponent<UISprite>();
            _window._disabledSounds = _window.Sounds.transform.FindChild("Sprite (RedCross)").GetComponent<UISprite>();
            _window._disabledOpacity = _window.Opacity.transform.FindChild("Sprite (RedCross)").GetComponent<UISprite>();
            _window._disabledQuiz = _window.Quiz.transform.FindChild("Sprite (RedCross)").GetComponent<UISprite>();

            _window.Init();
            _window.Reposition();
        }

        // On devices that are not tablets the window is enlarged to 1.3.
        if (!DeviceInfo.IsTablet)
        {
            _window.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        }
        
        // Activation must come before SetQuizOptions, since SetActiveRecursively(true) would
        // otherwise turn the Quiz button back on after SetQuizOptions hides it.
        _window.gameObject.SetActiveRecursively(true);
        _window.SetQuizOptions(isQuizOption);
        
        _window.LevelLabel.transform.localScale = AdditionalTowerName != String.Empty ? 
            new Vector3(22.0f, 22.0f, 1.0f) : new Vector3(50.0f, 50.0f, 1.0f);
        
        // The pack is a zero-based value, so 1 is added for display.
        _window.LevelLabel.text = string.Format(LevelFormat + AdditionalTowerName, 
            (int)Common.CurrentLevelPack + 1, Common.CurrentLevel);
        
        // Crosses are refreshed on every Show to match the current Common settings.
        _window.SetRedCrosses();

        return _window;
    }

    private void Reposition()
    {
        // Only x changes; y is kept, and SetQuizOptions may move Sounds again afterwards.
        Music.transform.localPosition = new Vector2(MusicXPositionInitial, Music.transform.localPosition.y);
        Sounds.transform.localPosition = new Vector2(SoundXPositionInitial, Sounds.transform.localPosition.y);
    }
    #endregion
}
