/*
 * Shows a tap-to-dismiss message box drawn with immediate-mode GUI. Show sizes the box and picks a
 * font from the screen size. OnGUI draws the page texture with the wrapped text on top, and Update
 * closes the box on any touch or mouse release.
 */
using UnityEngine;

public class MessageBoxUIPage : UIPageBase
{
    private GUIStyle _customBtnStyle;
    private int _height;
    private int _left;
    private int _padding;
    private int _space;
    private int _textLeft;
    private int _textWidth;
    private int _top;
    private int _width;
    private string _message;

    public void Show(string message)
    {
        var smallestSide = Mathf.Min(Screen.width, Screen.height);

        // The font index grows with the smaller screen side. For example, a 640-pixel side exceeds
        // 580 but not 700, so it uses font 3.
        var fontIndex = 1;
        if (smallestSide > 700) 
            fontIndex = 4;
        else if (smallestSide > 580)
            fontIndex = 3;
        else if (smallestSide > 420)
            fontIndex = 2;

        // The box width scales with the smaller side, but padding scales with the full screen
        // width. A 640x960 screen gives a 429-pixel box with 32-pixel padding.
        _width = (int)(smallestSide * 0.671814f);
        _left = (int) ((Screen.width - _width)*0.5f);

        _padding = (int) (Screen.width*0.05f);
        _textWidth = _width - 2*_padding;

        _customBtnStyle = new GUIStyle(Parent.Skin.FindStyle("button"))
                     {
                         wordWrap = true,
                         alignment = TextAnchor.MiddleCenter,
                         padding = new RectOffset(_padding, _padding, _padding, _padding),
                         font = Parent.Fonts[fontIndex],
                     };

        // The height is measured with the same style OnGUI draws with, so wrapped text fits the
        // box.
        _height = (int) _customBtnStyle.CalcHeight(new GUIContent(message), _textWidth);
        // The box sits 10% of the way down the free vertical space rather than centered.
        _top = (int) ((Screen.height - _height) * 0.1f);
        _message = message;

        Show();
    }

    void Update()
    {
        // Any frame with a touch, or with the left mouse button released, plays the click sound
        // and closes the box.
        if (Input.touchCount == 0 && !Input.GetMouseButtonUp(0))
            return;

        PlayClickSound();
        Close();
    }

    void OnGUI()
    {
        GUI.BeginGroup(new Rect(_left, _top, _width, _height));

        GUI.DrawTexture(new Rect(0, 0, _width, _height), Parent.PageTexture);

        GUI.Label(new Rect(0, 0, _width, _height), _message, _customBtnStyle);

        GUI.EndGroup();
    }
}
