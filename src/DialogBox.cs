/*
 * Extends the message box with a toolbar of up to two labelled buttons. Show stores the labels,
 * puts the toolbar at its hidden position and opens the box. After 0.1 s, ShowToolbar places the
 * toolbar under the background by measuring both sprites. Each click hides the dialog first and
 * then raises LeftButtonClicked or RightButtonClicked.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class DialogBox : MessageBox
{
    #region Events

    public event Action LeftButtonClicked;

    public event Action RightButtonClicked;

    #endregion

    #region Fields

    private Transform _toolbar;
    private UILabel _leftButtonUILabel;
    private UILabel _rightButtonUILabel;
    private string _leftBtnText;
    private string _rightBtnText;

    public bool IsShowLeftButton;

    protected Vector3 ShowToolbarPosition;
    protected Vector3 HideToolbarPosition = new Vector3(0, -55, 0);

    #endregion

    #region Properties

    /// <summary>
    /// A button appears only if it has non-empty text. The left one also needs IsShowLeftButton, so
    /// an empty or null label hides its button even when value is true.
    /// </summary>
    private bool Buttons
    {
        set
        {
            LeftButton.SetActiveRecursively(value && IsShowLeftButton && !string.IsNullOrEmpty(_leftBtnText));
            RightButton.SetActiveRecursively(value && !string.IsNullOrEmpty(_rightBtnText));
        }
    }

    public GameObject LeftButton { get; private set; }
    public GameObject RightButton { get; protected set; }

    #endregion

    #region Methods

    #region UnityMethods

    protected void Awake()
    {
        // Set before base.Awake. Callers can clear this public flag afterwards to keep the left
        // button hidden.
        IsShowLeftButton = true;
        base.Awake();
        LeftButton = transform.FindChildRecursively("Button1").gameObject;
        _leftButtonUILabel = LeftButton.GetComponentInChildren<UILabel>();
        RightButton = transform.FindChildRecursively("Button2").gameObject;
        _rightButtonUILabel = RightButton.GetComponentInChildren<UILabel>();
        _toolbar = transform.FindChildRecursively("Toolbar").GetComponent<Transform>();

        UIEventListener.Get(LeftButton).onClick += OnLeftButtonClicked;
        UIEventListener.Get(RightButton).onClick += OnRightButtonClicked;

        Buttons = false;
    }

    #endregion

    public override void Hide(bool click = true)
    {
        Buttons = false;
        base.Hide(click);
    }

    public void Show(string leftBtnText,
                     string rightBtnText,
                     bool tweenScaleAndPosition = true,
                     bool resize = false)
    {
        // Stored before Buttons is set, because that setter reads them.
        _leftBtnText = leftBtnText;
        _rightBtnText = rightBtnText;

        _toolbar.localPosition = HideToolbarPosition;

        Buttons = true;
        _leftButtonUILabel.text = leftBtnText;
        _rightButtonUILabel.text = rightBtnText;
        Show(tweenScaleAndPosition, resize, true);

        // With resize and no tween, the toolbar is placed at once and placed again after the
        // delay. The delay lets the background reach its new scale before it is measured.
        if (resize)
        {
            if (!tweenScaleAndPosition)
            {
                ShowToolbar(false);
            }
            this.DelayedStart(() => ShowToolbar(tweenScaleAndPosition), 0.1f);
        }
        else
        {
            this.DelayedStart(() => ShowToolbar(tweenScaleAndPosition), 0.1f);
        }
    }

    private void ShowToolbar(bool tweenScaleAndPosition)
    {
        var rightButtonSprite = RightButton.GetComponentInChildren<UISprite>();
        var leftButtonSprite =  LeftButton.GetComponentInChildren<UISprite>();
        // Prefers the right button's sprite, then the left's. With neither, the height counts as
        // 0.
        var buttonSpriteSizeY = rightButtonSprite != null
                                    ? rightButtonSprite.transform.localScale.y
                                    : leftButtonSprite != null ? leftButtonSprite.transform.localScale.y : 0;
        // The toolbar's y is half the background height plus half a button height, both negated.
        // For example, background 200 and button 60 give -(100 + 30) = -130.
        ShowToolbarPosition = new Vector3(0, -(BackgroundSprite.transform.localScale.y * 0.5f + buttonSpriteSizeY * 0.5f), 0);

        // The one-second tween ignores Time.timeScale, so it still runs while the game is paused.
        if (tweenScaleAndPosition)
            HOTween.To(_toolbar, 1, new TweenParms().Prop("localPosition", ShowToolbarPosition)
                .UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(EaseType.EaseOutBack));
        else
            _toolbar.localPosition = ShowToolbarPosition;
    }

    protected void OnLeftButtonClicked(GameObject go)
    {
        // Hides first, so handlers run with the dialog already closed and may open it again.
        Hide();
        if (LeftButtonClicked != null)
        {
            LeftButtonClicked();
        }
    }

    protected void OnRightButtonClicked(GameObject go)
    {
        Hide();
        if (RightButtonClicked != null)
        {
            RightButtonClicked();
        }
    }

    #endregion
}
