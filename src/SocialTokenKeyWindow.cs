/*
 * Shows a page with one text field where the user pastes a token key, plus confirm and cancel
 * buttons. It returns a TokenKeyResult through the base page's Close. Show sets the texts, the
 * font and the layout fields that OnGUI reads each frame. The field shows placeholder text
 * whenever it is unfocused and empty.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SocialTokenKeyWindow : UIPageBase
{
    public class TokenKeyResult
    {
        /// <summary>
        /// Ok is the first member, so a result built with only Key set reports Ok.
        /// </summary>
        public Results Result;
        public string Key;
    }

    public enum Results
    {
        Ok,
        Cancel
    }

    private const string DefaultText = "Paste token key there";

    private string _key = string.Empty;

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

    private int _textfieldHeight;

    public void Show(string yesText = "Yes", string noText = "No")
    {
        _yesText = yesText;
        _noText = noText;

        _key = DefaultText;

        int width = Screen.width;
        int fontSizeIndex = 1;
        // Same font steps as the post window: over 700 pixels gives 4, over 580 gives 3, over 420
        // gives 2, and anything else gives 1.
        if (width > 700) fontSizeIndex = 4;
        else if (width > 580) fontSizeIndex = 3;
        else
            if (width > 420)
                fontSizeIndex = 2;

        Parent.Skin.label.font = Parent.Fonts[fontSizeIndex];

        _width = (int)(Screen.width * 0.8f);
        _space = (int)(_width * 0.1f);
        _left = (int)(Screen.width * 0.1f);
        _top = 2 * _space;
        _buttonWidth = (int)(_width * 0.3f);
        // Here the buttons are a tenth of the panel width high, rather than being sized to their
        // text.
        _buttonHeight = (int)(_width * 0.1f);

        // Field height is what the placeholder text needs when wrapped to the inner width.
        _textfieldHeight = (int)new GUIStyle(Parent.Skin.label).CalcHeight(new GUIContent(DefaultText), _width - _space * 2);

        // The field starts at space and the buttons at 2*space plus the field height. This height
        // leaves one space of margin under the buttons.
        _height = _textfieldHeight + 3 * _space + _buttonHeight;

        base.Show();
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

        // Focusing the field clears the placeholder. Losing focus with an empty field restores it.
        if (GUI.GetNameOfFocusedControl() == "key")
        {
            if (_key == DefaultText)
            {
                _key = string.Empty;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(_key))
            {
                _key = DefaultText;
            }
        }

        GUI.SetNextControlName("key");
        _key = GUI.TextField(new Rect(_space,
                                      _space,
                                      _width - _space * 2,
                                      _textfieldHeight),
                             _key);


        var leftStyle = new GUIStyle(GUI.skin.button)
        {
            alignment = TextAnchor.MiddleLeft,
            normal = { background = Parent.ButtonTexture },
            font = Parent.Skin.label.font
        };
        if (GUI.Button(new Rect(_space,
                                2 * _space + _textfieldHeight,
                                _buttonWidth,
                                _buttonHeight),
                       _yesText,
                       leftStyle))
        {
            // A key still equal to the placeholder is returned as an empty string.
            Close(new TokenKeyResult { Key = _key == DefaultText ? string.Empty : _key });
        }

        var rightStyle = new GUIStyle(GUI.skin.button)
        {
            alignment = TextAnchor.MiddleRight,
            normal = { background = Parent.ButtonTexture },
            font = Parent.Skin.label.font
        };
        if (GUI.Button(new Rect(_width - (_space + _buttonWidth),
                                2 * _space + _textfieldHeight,
                                _buttonWidth,
                                _buttonHeight),
                       _noText,
                       rightStyle))
        {
            Close(new TokenKeyResult { Result = Results.Cancel });
        }

        GUI.EndGroup();
    }

    /// <summary>
    /// Both buttons play the click sound before they hand the result to the base page.
    /// </summary>
    private void Close(TokenKeyResult result)
    {
        PlayClickSound();
        base.Close(result);
    }
}
