// Stand-in for NGUI: the simple tweens (IgnoreTimeScale, UITweener, TweenScale, TweenColor). They
// run in unscaled time while enabled, linearly from `from` to `to`, and when they end they switch
// themselves off and send `callWhenFinished` to `eventReceiver`.
using UnityEngine;

/// <summary>
/// A behaviour that measures real time between its updates, so it keeps going while the game is
/// paused with Time.timeScale = 0.
/// </summary>
public class IgnoreTimeScale : MonoBehaviour
{
	private float mLastTime;
	private bool mTimeStarted;

	protected virtual void OnEnable()
	{
		mLastTime = Time.realtimeSinceStartup;
		mTimeStarted = true;
	}

	protected virtual void OnDisable()
	{
		mTimeStarted = false;
	}

	/// <summary>
	/// Real seconds since the previous call (or since the behaviour was enabled).
	/// </summary>
	protected float UpdateRealTimeDelta()
	{
		var now = Time.realtimeSinceStartup;
		if (!mTimeStarted)
		{
			mTimeStarted = true;
			mLastTime = now;
			return 0f;
		}
		var delta = now - mLastTime;
		mLastTime = now;
		return delta > 0f ? delta : 0f;
	}
}

public abstract class UITweener : IgnoreTimeScale
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	// 0 at `from`, 1 at `to`.
	private float mFactor;
	// +1 playing forward, -1 playing in reverse.
	private int mDirection = 1;

	/// <summary>
	/// Plays towards `to` (forward) or back towards `from`, from where the tween is now.
	/// </summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		enabled = true;
	}

	/// <summary>
	/// Goes back to the start of the current direction and shows that value.
	/// </summary>
	public void Reset()
	{
		mFactor = mDirection > 0 ? 0f : 1f;
		OnUpdate(mFactor);
	}

	protected virtual void Update()
	{
		var delta = UpdateRealTimeDelta();
		if (duration > 0f)
		{
			mFactor += delta / duration * mDirection;
		}
		else
		{
			mFactor = mDirection > 0 ? 1f : 0f;
		}
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor);

		var finished = mDirection > 0 ? mFactor >= 1f : mFactor <= 0f;
		if (finished)
		{
			// Switched off first, so the receiver may play the tween again.
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Shows the value at the given factor (0 = from, 1 = to).
	/// </summary>
	protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}
}

/// <summary>
/// Tweens the colour of the UIWidget on its object.
/// </summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private UIWidget mWidget;

	protected override void OnUpdate(float factor)
	{
		if (mWidget == null)
		{
			mWidget = GetComponent<UIWidget>();
			if (mWidget == null)
			{
				return;
			}
		}
		mWidget.color = new Color(
			from.r + (to.r - from.r) * factor,
			from.g + (to.g - from.g) * factor,
			from.b + (to.b - from.b) * factor,
			from.a + (to.a - from.a) * factor);
	}
}
