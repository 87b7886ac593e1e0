/*
 * Slides a banner in from above: Awake parks it at y 150, Show sets the text and eases it down to
 * y -200 with an overshoot, and Hide moves it back; both tweens ignore the time scale.
 */
using Holoville.HOTween;
using UnityEngine;

public class TopMessage : MonoBehaviour
{
    public UILabel UILabel;

    void Awake()
    {
        transform.localPosition = new Vector3(0.0f, 150.0f, 0.0f);
    }

    public void Show(string message)
    {
        // A null or empty message leaves the banner where it is.
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        UILabel.text = message;
        
        HOTween.To(transform, 0.5f, 
            new TweenParms().Prop("localPosition", 
            new Vector3(transform.localPosition.x, -200.0f)).
            Ease(EaseType.EaseOutBack).UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    public void Hide()
    {
        HOTween.To(transform, 0.5f, 
            new TweenParms().Prop("localPosition", 
            new Vector3(transform.localPosition.x, 150.0f)).
            UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }
    
}
