/*
 * A popup box built from child widgets found by name. Awake caches every UIWidget and makes it
 * transparent. Show fades the widgets in, with the background taking BackgroundColor, optionally
 * pops the box in with an overshooting scale, and lays out the optional table a moment later. Hide
 * fades everything to transparent and raises Closed at once. Reposition centres the table and fits
 * the background around it once the message size differs from its initial value or a resize is
 * requested.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class MessageBox : MonoBehaviour
{

    #region Events

    public event Action Closed;

    #endregion

    #region Props    

    public bool CanBeHiddenByClick
    {
        get;
        private set;
    }

    public bool Showing
    {
        get; set;
    }

    public string Message
    {
        get
        {
            return MessageLabel.text;
        }

        set
        {
            MessageLabel.text = value;
        } 
    }

    public string Title
    {
        get
        {
            return TitleLabel.text;
        }

        set
        {
            TitleLabel.text = value;
        }
    }

    public Color BackgroundColor
    {
        get; set;
    }

    public float PositionOff
    {
        get; set;
    }
    
    /// <summary>
    /// Size is the message label's local scale, not a measured text size.
    /// </summary>
    public Vector2 Size
    {
        get
        {            
            return MessageLabel.transform.localScale;
        }

        set
        {
            MessageLabel.transform.localScale = value;
        }
    }

    /// <summary>
    /// Pivot applied to the message label on the next Show, which then resets it to Center.
    /// </summary>
    public UIWidget.Pivot MessagePivot
    {
        get; set;
    }

    protected UIWidget.Pivot MessageLabelPivot
    {
        get { return  MessageLabel.pivot; }
        set { MessageLabel.pivot = value; }
    }

    /// <summary>
    /// Found by name or type in Awake; Table stays null when the box has no child named Table.
    /// </summary>
    protected UISprite BackgroundSprite;
    protected UILabel MessageLabel;
    protected UILabel TitleLabel;
    protected UITable Table;


    private IEnumerable<UIWidget> _visuals;

    protected float ScaleMultiplier
    {
        get { return _scaleMultiplier; }
        set { _scaleMultiplier = value; }
    }

    public Vector2 InitialSize
    {
        get { return _initialSize; }
    }

    protected int EnlargedBackground
    {
        get { return _enlargedBackground; }
        set { _enlargedBackground = value; }
    }

    private Vector2 _initialSize;
    /// <summary>
    /// Extra background height, in local units, added after scaling.
    /// </summary>
    private int _enlargedBackground = 20;
    /// <summary>
    /// Background size as a multiple of the table bounds.
    /// </summary>
    private float _scaleMultiplier = 1.2f;
    /// <summary>
    /// Scale that the pop-in tween returns to; it is kept across Show calls while a scale tween is
    /// still running.
    /// </summary>
    private Vector3 _restingScale;

    #endregion

    public MessageBox()
    {
        CanBeHiddenByClick = true;
    }

    protected void Awake()
    {
        BackgroundColor = Color.white;
        MessageLabel = transform.FindChildRecursively("2-Message").GetComponent<UILabel>();
        TitleLabel = transform.FindChildRecursively("1-Title").GetComponent<UILabel>();
        var tableTransform = transform.FindChildRecursively("Table");
        // Unity's Transform bool conversion: a missing child leaves Table null, which makes
        // Reposition return early.
        if (tableTransform)
        {
            Table = tableTransform.GetComponent<UITable>();
        }
        // The background is the first UISprite among the children, so sprite order in the prefab
        // decides which one it is.
        BackgroundSprite = GetComponentInChildren<UISprite>();
        _visuals = transform.GetComponentsInChildren<UIWidget>();
        foreach (var visual in _visuals)
        {
            // Every widget starts fully transparent; only Show makes the box visible.
            visual.alpha = 0;
        }
        // The initial size is taken before the non-tablet override, so on those devices Size
        // differs from it unless it was already 40 by 40, and Reposition then resizes the
        // background.
        _initialSize = Size;
        if(!DeviceInfo.IsTablet)
        {
            Size = new Vector2(40, 40);
        }
        MessagePivot = MessageLabelPivot;
    }

    private void Start()
    {
        Reposition();
    }

    private void Reposition(bool resize = false)
    {        
        if (!Table)
        {
            return;
        }
        Table.Reposition();
        var bound = NGUIMath.CalculateRelativeWidgetBounds(Table.transform);        
        // If the content grows right and down from the table origin, this shift of minus half the
        // width and plus half the height centres it on the box; PositionOff then raises it.
        Table.transform.localPosition = new Vector2 (-bound.extents.x, bound.extents.y + PositionOff);
        if (Size != _initialSize || resize)
        {
            // Example: table bounds of 200 by 100 give a background of 240 by 140, that is 1.2
            // times plus 20 in height.
            var size = new Vector2(bound.size.x * ScaleMultiplier, bound.size.y * ScaleMultiplier + EnlargedBackground);
            BackgroundSprite.transform.localScale = size;
        }
    }
    
    public void Show(bool tweenScale = true, bool resize = false, bool canBeHiddenByClick = true)
    {
        CanBeHiddenByClick = canBeHiddenByClick;
        Showing = true;
        foreach (var visual in _visuals)
        {
            // Kills running fades, including a Hide fade, so the new fade starts from the current
            // colour.
            HOTween.Kill(visual);
        }
        if (transform.parent == null)
        {
            Debug.Log("Message box don't childed to NGUI hierarchy!");
        }
        if (MessageLabel != null)
        {
            // An empty message or title hides its label.
            MessageLabel.gameObject.SetActiveRecursively(!string.IsNullOrEmpty(Message));
            // A pivot request is applied once, after which MessagePivot returns to Center.
            if (MessageLabelPivot != MessagePivot)
            {
                MessageLabelPivot = MessagePivot;
                MessagePivot = UIWidget.Pivot.Center;
            }
        }
        if (TitleLabel != null)
        {
            TitleLabel.gameObject.SetActiveRecursively(!string.IsNullOrEmpty(Title));
        }
        // The table layout runs through DelayedStart 0.02 s later, not during this call.
        this.DelayedStart(() => Reposition(resize), 0.02f);
        foreach (var visual in _visuals)
        {
            // The background is matched by name, so any widget with the same name also fades to
            // BackgroundColor; all others fade to opaque white over 0.2 s.
            HOTween.To(visual, 0.2f, new TweenParms().Prop("color", visual.name == BackgroundSprite.name ? BackgroundColor : Color.white).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }

        if (tweenScale)
        {
            // Starts at half scale and overshoots back to the resting scale: the current one, unless
            // the scale tween of an earlier Show is still running (it is killed, its target kept).
            if (HOTween.Kill(transform) == 0)
                _restingScale = transform.localScale;
            transform.localScale = _restingScale*0.5f;
            HOTween.To(transform, 0.5f,
                       new TweenParms().Prop("localScale", _restingScale).UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(
                           EaseType.EaseOutBack));
        }
    }

    public virtual void Hide(bool click = true)
    {
        if (click)
        {
            // The click sound plays unless Hide is called with click false.
            Audio.Click(true);
        }
        foreach (var visual in _visuals)
        {
            HOTween.Kill(visual);
        }
        Showing = false;
        foreach (var visual in _visuals)
        {
            HOTween.To(visual, 0.2f, new TweenParms().Prop("color", new Color (1, 1, 1, 0)).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }
        // Closed is raised immediately, while the 0.2 s fade is still running.
        if (Closed != null)
        {
            Closed();
        }
    }
}
