/*
 * Draws a modal prompt through OnGUI that asks the player whether to turn on the tower-name quiz,
 * with YES and NO buttons and a "Do not show again" toggle. Show sizes everything from the smaller
 * screen side, builds the label and toggle styles and measures the text before enabling the
 * component. OnGUI then draws from those cached values. Either button stores Result and closes the
 * page. When the toggle is checked, the choice is also saved to Common.QuizEnabled and
 * PlayerPrefs. Show hides the base Show rather than overriding it, so the layout only runs when it
 * is called through a QuizUIPage reference.
 */
using UnityEngine;

public class QuizUIPage : UIPageBase
{
    private const string Text = "Would you like to earn more Crystals by guessing the name of the tower?";

    private GUIStyle _customButtonStyle;
    private GUIStyle _customLabelStyle;
    private GUIStyle _customTogleStyle;

    public Results Result { get; private set; }

    private int _height;
    private int _left;
    private int _oneStringHeight;
    private int _padding;
    private int _space;
    private int _textHeight;
    private int _textLeft;
    private int _textWidth;
    private bool _toggleValue;
    private int _top;
    private int _width;

    private void Close(Results result)
    {
        // Result is set before the base Close raises Closed, because handlers receive a null
        // argument and must read the answer from Result.
        Result = result;
        Close();

        if (_toggleValue)
        {
            // This runs only when the toggle is checked; YES stores 1 and NO stores 0.
            Common.QuizEnabled = result == Results.Yes;
            PlayerPrefs.SetInt("QuizEnabled", Common.QuizEnabled ? 1 : 0);
        }
    }

    private void OnGUI()
    {
        GUI.DrawTexture(new Rect(_left, _top, _width, _height), Parent.PageTexture); ;
        GUI.Label(new Rect(_left, _top, _width, _textHeight), Text, _customLabelStyle);

        // The button row starts at 90% of the text height, slightly overlapping the text block,
        // and each button takes half the width.
        if (GUI.Button(new Rect(_left, _top + _textHeight * 0.9f, _width * 0.5f, _oneStringHeight), "YES", _customLabelStyle))
            Close(Results.Yes);

        if (GUI.Button(new Rect(_left + _width * 0.5f, _top + _textHeight * 0.9f, _width * 0.5f, _oneStringHeight), "NO", _customLabelStyle))
            Close(Results.No);

        // The toggle sits one row below the buttons, so the texture height of text plus two rows
        // covers it.
        _toggleValue = GUI.Toggle(new Rect(_left, _top + _textHeight * 0.9f + _oneStringHeight, _width, _oneStringHeight), _toggleValue, "Do not show again", _customTogleStyle);
    }

    public new void Show()
    {
        var minSide = Mathf.Min(Screen.width, Screen.height);

        // The font index steps with the smaller side, for example 600 gives 3 and 400 gives 1.
        // Index 0 is never used, so Parent.Fonts needs at least five entries.
        int fontSize = 1;
        if (minSide > 700)
            fontSize = 4;
        else if (minSide > 580)
            fontSize = 3;
        else if (minSide > 420)
            fontSize = 2;

        // For example, on a 1080x1920 screen minSide is 1080, width is 725 and left is 177.
        // Padding is 54 because it uses Screen.width, which leaves a text width of 617.
        _width = (int)(minSide * 0.671814f);
        _left = (int)((Screen.width - _width) * 0.5f);
        _padding = (int)(Screen.width * 0.05f);
        _textWidth = _width - 2 * _padding;

        _customLabelStyle = new GUIStyle(Parent.Skin.FindStyle("label"))
        {
            wordWrap = true,
            alignment = TextAnchor.MiddleCenter,
            padding = new RectOffset(_padding, _padding, 0, 0),
            font = Parent.Fonts[fontSize],
        };

        _customTogleStyle = new GUIStyle(Parent.Skin.FindStyle("toggle"))
        {
            alignment = TextAnchor.MiddleCenter,
            padding = new RectOffset(Mathf.RoundToInt(_padding * 2.8f), _padding, 0, 0),
            overflow = new RectOffset(Mathf.RoundToInt(-_width * 0.05f), Mathf.RoundToInt(-_width * 0.835f), 0, 0),
            font = Parent.Fonts[fontSize],
        };

        // Heights come from the wrapping label style at the text width, so a longer message gives
        // more lines. "OK" measures the height of one line.
        _textHeight = (int)_customLabelStyle.CalcHeight(new GUIContent(Text), _textWidth);
        _oneStringHeight = (int)_customLabelStyle.CalcHeight(new GUIContent("OK"), _textWidth);

        _height = _textHeight + _oneStringHeight * 2;
        // The box is placed at 10% of the leftover vertical space, which keeps it near the top.
        _top = (int)((Screen.height - _height) * 0.1f);

        base.Show();
    }
}
