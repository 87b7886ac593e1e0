/*
 * Slides a 3D button between a fixed shown position and a hidden position with HOTween, and turns
 * it to a different rotation while IsBusy is true. Show and Hide do nothing when already in the
 * requested state. The button becomes clickable only once it is fully shown. Awake swaps the
 * shader on the child named Label.
 */
using Holoville.HOTween;
using UnityEngine;

public class UnlockAllButton : MonoBehaviour
{
    public Shader OnesideTextShader;
    public VisualButton Button
    {
        // The component is looked up on every access rather than cached.
        get
        {
            return GetComponent<ColliderButton>();
        }
    }

    private static readonly Vector3 ShowPosition = new Vector3(2.5f, -3.2f, 11.6f);
    private static readonly Vector3 HidePosition = new Vector3(2.5f, -8.0f, 11.6f);

    private static readonly Quaternion NormalRotation = Quaternion.Euler(4, 17, 1);
    private static readonly Quaternion BusyRotation = Quaternion.Euler(-13, 197, 178);

    /// <summary>
    /// Starts as shown, so a first Show call is ignored until Hide has run.
    /// </summary>
    private bool _isShown = true;
    private bool _isBusy;

    private void Awake()
    {
        Renderer textRenderer = transform.FindChild("Label").GetComponent<Renderer>();
        textRenderer.material.shader = OnesideTextShader;
    }

    public void Show(bool instant = false)
    {
        if (_isShown)
            return;

        _isShown = true;

        if (instant)
        {
            transform.localPosition = ShowPosition;
            Button.Enabled = true;
        }
        else
        {
            // Snapping to the hidden spot first means the slide always starts from fully off
            // screen, even if a Hide tween was still running.
            transform.localPosition = HidePosition;
            HOTween.To(transform, 0.5f, new TweenParms()
               .Prop("localPosition", ShowPosition)
               .Ease(EaseType.EaseOutBack)
               .OnComplete(() =>
               {
                   // Enabling in OnComplete keeps the button unclickable until the slide-in ends.
                   Button.Enabled = true;
               })
            );
        }
    }

    public void Hide(bool instant = false)
    {
        if (!_isShown)
            return;

        _isShown = false;

        // The button is disabled before the slide-out, so it can't be clicked while leaving; a
        // slide-in still running is killed so it neither fights the slide-out nor re-enables it.
        Button.Enabled = false;
        HOTween.Kill(transform);

        if (instant)
        {
            transform.localPosition = HidePosition;
        }
        else
        {
            // Like Show, this restarts from the full opposite position instead of from wherever
            // the killed tween left the button.
            transform.localPosition = ShowPosition;
            HOTween.To(transform, 0.5f, new TweenParms()
                .Prop("localPosition", HidePosition)
                .Ease(EaseType.EaseOutBack)
               );
        }
    }

    public bool IsBusy
    {
        get
        {
            return _isBusy;
        }
        set
        {
            // An unchanged value returns early, so no duplicate rotation tween starts.
            if (_isBusy == value)
                return;

            _isBusy = value;

            if (_isBusy)
            {
                // BusyRotation differs from NormalRotation by roughly 180 degrees on y and z, so
                // the button turns about half a turn. This tween changes only rotation and runs
                // alongside any position tween.
                HOTween.To(transform, 0.5f, new TweenParms()
                .Prop("localRotation", BusyRotation)
                .Ease(EaseType.EaseInOutBack));
            }
            else
            {
                HOTween.To(transform, 0.5f, new TweenParms()
                    .Prop("localRotation", NormalRotation)
                    .Ease(EaseType.EaseInOutBack));
            }
        }
    }
}
