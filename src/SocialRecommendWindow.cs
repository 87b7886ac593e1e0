/*
 * Shows a picker with a Facebook logo button, a Twitter logo button or both, in a horizontally
 * centred panel. It closes with a ResultType naming the chosen network, or with Cancel when the
 * user taps or clicks outside the panel.
 */
using System;
using UnityEngine;

public class SocialRecommendWindow : UIPageBase
{
    /// <summary>
    /// The values are bit flags. Show takes their sum, so 3 means both networks.
    /// </summary>
    public enum ResultType
	{
		Facebook = 1,
		Twitter = 2,
        Cancel = 4
	}

	public Texture FacebookLogo;
    public Texture TwitterLogo;

	private GUIStyle _customBtnStyle;

	private int _height;

	private int _left;

	private int _padding;

	private int _space;

	private int _textLeft;

	private int _textWidth;

	private int _top;

	private int _width;

    private int _facebookLeft;
    private int _facebookTop;
    private int _facebookSize;

    private int _twitterLeft;

    private bool _showFacebook;
    private bool _showTwitter;

    public void Show(int networks)
    {
        _showFacebook = false;
        _showTwitter = false;

        // Example for an 800 by 600 screen: size 600, width 360, height 180, top 180 and left 220.
        var size = Mathf.Min(Screen.width, Screen.height);
        _width = (int) (size*0.6f);
		_height = (int)(_width * 0.5f);

        _top = _height;
		_left = (int)((Screen.width - _width) * 0.5f);

        // Layout uses fourteenths of the panel width. A button is 4/14 wide, so a single button at
        // 5/14 is centred. Two buttons at 2/14 and 8/14 leave equal 2/14 margins. Any other
        // networks value shows no button.
        switch (networks)
        {
            case (int)ResultType.Facebook :
                _showFacebook = true;
                _facebookLeft = (int) (_width*5/14f);
                break;

            case (int)ResultType.Twitter:
                _showTwitter = true;
                _twitterLeft = (int)(_width * 5 / 14f);
                break;

            case (int)ResultType.Facebook + (int)ResultType.Twitter:
				_showFacebook = true;
				_showTwitter = true;
                _facebookLeft = (int)(_width * 1/7f);
                _twitterLeft = _facebookLeft * 4;
                break;
        }

        // Buttons are width/3.5 square, and their top is half the panel height minus width/7,
        // which centres them vertically. For width 360 that gives size 102 and top 90 - 51 = 39.
        _facebookTop = _height / 2 - (int)( _width / 7f);
        _facebookSize = (int)(_width / 3.5f);

        _customBtnStyle = new GUIStyle(Parent.Skin.button)
		{
			wordWrap = true,
			alignment = TextAnchor.MiddleCenter,
			padding = new RectOffset(0, 0, 0, 0)
		};

        Show();
    }

	
	/// <summary>
	/// Input positions have their origin at the bottom-left, so y is flipped to match the top-left
	/// GUI rectangle. Presses inside the panel are left to the buttons.
	/// </summary>
	private void Update()
	{
		Vector2 mousePosition;
		// Any active touch is checked every frame, whereas the mouse is checked only on button
		// release.
		if (Input.touchCount != 0)
		{
			mousePosition = new Vector2(Input.GetTouch(0).position.x, Screen.height - Input.GetTouch(0).position.y);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		}
		else
		{
			return;
		}

		var rect = new Rect(_left, _top, _width, _height);
		if (rect.Contains(mousePosition))
			return;

        PlayClickSound();
		Close(ResultType.Cancel);
	}

	private void OnGUI()
	{
		GUI.BeginGroup(new Rect(_left, _top, _width, _height));

		GUI.DrawTexture(new Rect(0, 0, _width, _height), Parent.PageTexture);

	    if (_showFacebook)
	    {
	        if (GUI.Button(new Rect(_facebookLeft, _facebookTop, _facebookSize, _facebookSize), FacebookLogo, _customBtnStyle))
	        {
	            PlayClickSound();
	            Close(ResultType.Facebook);
	        }
	    }

	    if (_showTwitter)
	    {
	        if (GUI.Button(new Rect(_twitterLeft, _facebookTop, _facebookSize, _facebookSize), TwitterLogo, _customBtnStyle))
	        {
	            PlayClickSound();
	            Close(ResultType.Twitter);
	        }
	    }

		GUI.EndGroup();
	}
}
