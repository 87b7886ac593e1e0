/*
 * Shows a modal page where the user edits a message to post to a social network, and returns a
 * SocialPostResult through the base page's Close. Show must run first: it stores the network, the
 * button texts and the default text, picks the fonts and computes every layout field that OnGUI
 * reads each frame. OnGUI draws the account name, a change-account button, a text area and two
 * buttons. Each of the three buttons closes the page with its own result after a click sound.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SocialPostWindow : UIPageBase
{
    /// <summary>
    /// Returned through Close. Post is the first enum member, so a result built with only Message
    /// set reports Results.Post.
    /// </summary>
    public class SocialPostResult
    {
        public Results Result;
        public string Message = string.Empty;
    }

    public enum Results
    {
        Post,
        Cancel,
        ChangeAccount,
    }

    private const string URL = "http://goo.gl/BiUVO";

    private string _message = string.Empty;

    private int _width;
    private int _textureWidth;
    private int _height;
    private int _top;
    private int _left;
    private int _space;
    private float _windowHeight;
    private int _buttonWidth;
    private int _buttonHeight;

    private string _yesText;
    private string _noText;
    private string _defaultText;

    private Font _smallFont;

    private SocialRecommendBase _social;

    private int _textfieldHeight;
    private int _textMaxLength;

    /// <summary>
    /// Sets the texts, the target network and the layout, then shows the page. The text area starts
    /// out holding defaultText.
    /// </summary>
    public void Show(SocialRecommendBase social, string yesText = "Yes", string noText = "No", string defaultText = "")
    {
        _social = social;
        _yesText = yesText;
        _noText = noText;
        _defaultText = defaultText;
        _message = _defaultText;

        int width = Screen.width;
        int fontSizeIndex = 1;
        // Wider screens get a larger font index: over 700 pixels gives 4, over 580 gives 3, over
        // 420 gives 2, and anything else gives 1. The small font is one index lower, so Fonts
        // needs entries 0 to 4.
        if (width > 700) fontSizeIndex = 4;
        else if (width > 580) fontSizeIndex = 3;
        else
            if (width > 420)
                fontSizeIndex = 2;

        Parent.Skin.label.font = Parent.Fonts[fontSizeIndex];
        _smallFont = Parent.Fonts[fontSizeIndex - 1];

        // Example for a screen 1000 pixels wide: width 800, space 80, left 100 (which centres the
        // panel), top 160 and button width 240.
        _width = (int)(Screen.width * 0.8f);
        _space = (int)(_width * 0.1f);
        _left = (int)(Screen.width * 0.1f);
        _top = 2 * _space;
        _buttonWidth = (int)(_width * 0.3f);
        // Button height is the height the cancel text needs in the label style when wrapped to the
        // button width.
        _buttonHeight = (int)new GUIStyle(Parent.Skin.label).CalcHeight(new GUIContent(noText), _buttonWidth);

        _height = (int)(Screen.height * 0.7f);

        // The text area starts at 2*space and the buttons sit directly below it. The buttons
        // therefore end at _height - _buttonHeight, which leaves one button height of margin at
        // the bottom.
        _textfieldHeight = _height - _space * 2 - 2 * _buttonHeight;

        // Twitter messages are capped at 140 characters in the text area, the same limit the
        // Twitter Post checks. Other networks get no practical cap.
        _textMaxLength = _social is SocialRecommendTwitter ? 140 : int.MaxValue;

        Show();
    }

    public void OnGUI()
    {
        GUI.skin = Parent.Skin;

        GUI.BeginGroup(new Rect(_left, _top, _width, _height));
        GUI.DrawTexture(new Rect(0,
                                 0,
                                 _width,
                                 _height),
                        Parent.PageTexture);

        // The account line appears only once the network knows a user name. It uses the smaller
        // font and is clipped to one line, so it stays clear of the change-account button.
        if (!string.IsNullOrEmpty(_social.UserName))
        {
            GUI.Label(new Rect(_space,
                               _space,
                               _width - _space * 3,
                               _buttonHeight),
                      string.Format("Logged as {0}", _social.UserName),
                      new GUIStyle(Parent.Skin.label) {font = _smallFont, clipping = TextClipping.Clip, wordWrap = false});
        }

        // Square button with a side of _space, placed half a space in from the right edge.
        if (GUI.Button(new Rect(_width - _space * 1.5f,
                                _space,
                                _space,
                                _space),
                       RecommendViaSocial.Instance.ChangeAccountTexture))
        {
            Close(new SocialPostResult {Result = Results.ChangeAccount});
        }

        // When the text area is not focused and has been emptied, the default text is put back.
        // Leaving the field empty therefore restores the default text.
        if (GUI.GetNameOfFocusedControl() != "key")
        {
            if (string.IsNullOrEmpty(_message))
            {
                _message = _defaultText;
            }
        }
        // The name lets the focus check above tell whether this text area holds keyboard focus.
        GUI.SetNextControlName("key");
        _message = GUI.TextArea(new Rect(_space,
                                          _space * 2,
                                          _width - _space * 2,
                                          _textfieldHeight),
                                 _message,
                                 _textMaxLength);

        var leftStyle = new GUIStyle(GUI.skin.button)
                        {
                            alignment = TextAnchor.MiddleLeft,
                            normal = {background = Parent.ButtonTexture},
                            font = Parent.Skin.label.font
                        };
        if (GUI.Button(new Rect(_space,
                                2 * _space + _textfieldHeight,
                                _buttonWidth,
                                _buttonHeight),
                       _yesText,
                       leftStyle))
        {
            // Result keeps its default, Results.Post, so the caller gets Post together with the
            // typed message.
            Close(new SocialPostResult { Message = _message });
        }

        var rightStyle = new GUIStyle(GUI.skin.button)
                         {
                             alignment = TextAnchor.MiddleRight,
                             normal = {background = Parent.ButtonTexture},
                             font = Parent.Skin.label.font
                         };
        if (GUI.Button(new Rect(_width - (_space + _buttonWidth),
                                2 * _space + _textfieldHeight,
                                _buttonWidth,
                                _buttonHeight),
                       _noText,
                       rightStyle))
        {
            Close(new SocialPostResult { Result = Results.Cancel });
        }    

        GUI.EndGroup();
    }

    /// <summary>
    /// Every closing path plays the click sound before it hands the result to the base page.
    /// </summary>
    private void Close(SocialPostResult result)
    {
        PlayClickSound();
        base.Close(result);
    }
}
