/*
 * Shows a yes/no prompt drawn with Unity's immediate-mode GUI. Show records the texts, picks a
 * font by screen width, computes every layout size from the screen size, builds the label and
 * toggle styles, then calls the parameterless Show. OnGUI then redraws from those cached fields on
 * each GUI event. A button click plays a click sound, stores Result and closes through the base
 * page.
 */
using System.ComponentModel;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class YesNoUIPage : UIPageBase {
    #region Private Fields
    #region Layout variables
    /// <summary>
    /// These stay zero until Show fills them, and OnGUI's rects are relative to the group opened at
    /// (_left, _top).
    /// </summary>
    private int _width = 0;
    private int _textureWidth = 0;
    private int _height = 0;
    private int _top = 0;
    private int _left = 0;
    private int _space = 0;
    private float _windowHeight;
    private int _buttonWidth = 0;
    private int _buttonHeight = 0;
    #endregion

    private string _text;
    private string _yesText;
    private string _noText;
    private GUIStyle _customTogleStyle;
    private bool _showDontShowAgain = false;
    private GUIStyle _labelStyle;
    private GUIStyle _yesButtonStyle;
    private GUIStyle _noButtonStyle;
    #endregion

    #region Properties
    public Results Result {
        get;
        private set;
    }

    /// <summary>
    /// OnGUI writes this only while the "Do not show again" toggle is drawn, so a preset value
    /// becomes the toggle's starting state.
    /// </summary>
    public bool ToggleValue {
        get;
        set;
    }
    #endregion

    #region Public Methods
    public void Show(string text, string yesText = "Yes", string noText = "No", bool showDontShowAgain = false, float height = .5f) {
        _showDontShowAgain = showDontShowAgain;

        _yesText = yesText;
        _noText = noText;

        // Wider screens get a larger font index, e.g. a 640-wide screen fails the 700 test, passes
        // the 580 test and uses Fonts[3].
        int screenWidth = Screen.width;
        int index = 1;
        if (screenWidth > 700)
            index = 3;
        else if (screenWidth > 580)
            index = 3;
        else if (screenWidth > 420)
            index = 2;
        Parent.Skin.label.font = Parent.Fonts[index];

        // Example for a 1000x800 screen with height .5: width 800, space 80, height 400, left 80,
        // top 160, buttons 400x80.
        _width = ((int) (Screen.width*.8f));
        _space = (int) (_width*.1f);
        _height = ((int) (Screen.height*height));
        _left = _space;
        _top = 2*_space;
        _buttonWidth = ((int) (_width*.5f));
        _buttonHeight = ((int) (_width*.1f));

        _text = text;
        _labelStyle = new GUIStyle() {
            alignment = TextAnchor.UpperCenter,
            font = Parent.Skin.label.font,
            normal = Parent.Skin.label.normal,
            wordWrap = true
        };

        // On a 1000-wide screen the offset is 50, giving left padding 140, right padding 50 and
        // right overflow -568.
        int togleOffset = (int) (Screen.width*.05f);
        _customTogleStyle = new GUIStyle(Parent.Skin.FindStyle("toggle")) {
            alignment = TextAnchor.MiddleCenter,
            padding = new RectOffset(Mathf.RoundToInt(togleOffset*2.8f), togleOffset, 0, 0),
            overflow = new RectOffset(0, Mathf.RoundToInt(-_width*0.71f), 0, 0),
            font = Parent.Fonts[index]
        };
        // This call comes last, so every field OnGUI reads is set before the page shows.
        Show();
    }

    public void OnGUI() {
        GUI.skin = Parent.Skin;
        GUI.BeginGroup(new Rect(_left, _top, _width, _height));
        GUI.DrawTexture(new Rect(0, 0, _width, _height), Parent.PageTexture);

        // The label's height leaves room below it for the buttons plus two spaces.
        GUI.Label(new Rect(_space,
                           _space,
                           _width - 2*_space,
                           _height - (2*_space+_buttonHeight)),
            _text,
            _labelStyle);
        if (_showDontShowAgain)
            ToggleValue = GUI.Toggle(new Rect(_space, _height - 3*_space, _width - 2*_space, _buttonHeight), ToggleValue, "Do not show again", _customTogleStyle);

        // Button styles are rebuilt on every OnGUI call from the current skin.
        _yesButtonStyle = new GUIStyle(GUI.skin.button) {
            alignment = TextAnchor.MiddleLeft,
            normal = {background = Parent.ButtonTexture},
            font = Parent.Skin.label.font
        };
        if (GUI.Button(new Rect(_space, _height - 2*_buttonHeight, _buttonWidth, _buttonHeight), _yesText, _yesButtonStyle))
            Close(Results.Yes);

        // Passing null or empty noText leaves only the Yes button.
        if (!string.IsNullOrEmpty(_noText)) {
            _noButtonStyle = new GUIStyle(GUI.skin.button) {
                alignment = TextAnchor.MiddleRight,
                normal = {background = Parent.ButtonTexture},
                font = Parent.Skin.label.font
            };
            if (GUI.Button(new Rect(_width - (_space + _buttonWidth), _height - 2*_buttonHeight, _buttonWidth, _buttonHeight), _noText, _noButtonStyle))
                Close(Results.No);
        }
        GUI.EndGroup();
    }
    #endregion

    #region Private Methods
    private void Close(Results result) {
        PlayClickSound();
        // Result is assigned before base.Close, so it already holds the choice when the base close
        // runs.
        Result = result;
        base.Close(result);
    }
    #endregion

    #region Enums
    /// <summary>
    /// No is 0 and Yes is 1.
    /// </summary>
    public enum Results {
        [Description("No")]
        No = 0,
        [Description("Yes")]
        Yes
    }
    #endregion
}
