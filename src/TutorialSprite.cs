/*
 * Base class for tutorial hint sprites. The Show coroutine loops while Run is set. Each pass puts
 * the sprite at posFrom on one axis, tweens it to posTo in real time, and waits time ×
 * delayMultiplier, doubled for ping-pong. Hide, named as the tween's onComplete, makes the sprite
 * invisible so the next pass restarts it. Enabled ties visibility to a ScreenTouchBegan
 * subscription, so the first touch stops the animation and returns to play, while ShowNext
 * advances the Tutorial once on touch end.
 */
using System.Collections;
using UnityEngine;

public class TutorialSprite : MonoBehaviour
{
	public enum Axis
	{
		X,
		Y,
		Z
	}

	protected bool Run;

	private float _initX;
	private float _initY;
	private int _hideCount = 1;

	private UISprite _uiSprite;

	protected virtual bool Enabled
	{
		get { return Visible; }
		set
		{
			Visible = value;
			if (value)
				Main.ScreenTouchBegan += MainOnScreenTouchBegan;
			else
				Main.ScreenTouchBegan -= MainOnScreenTouchBegan;
		}
	}

	private bool Visible
	{
		// The getter needs a UISprite on this object, but the setter ignores a missing one.
		get { return _uiSprite.enabled; }
		set
		{
			if (_uiSprite)
				_uiSprite.enabled = value;
		}
	}

	protected virtual void Awake()
	{
		_initX = transform.localPosition.x;
		_initY = transform.localPosition.y;
		_uiSprite = gameObject.transform.GetComponent<UISprite>();
	}

	private void Start()
	{
		Enabled = false;
	}

	/// <summary>
	/// Acts only while a hint is running, and stopping it also hands the game back to play.
	/// </summary>
	protected void MainOnScreenTouchBegan()
	{
		if (!Run)
			return;
		StopAllCoroutines();
		iTween.Stop(gameObject);
		Run = false;
		Enabled = false;
		Common.GamePhase = GamePhase.Play;
	}

	protected IEnumerator Show(Axis axis, float posFrom, float posTo, float time, bool showNext = true, float delayMultiplier = 1.6f, iTween.LoopType loopType = iTween.LoopType.none)
	{
		Run = true;
		Enabled = true;
		// Enabled subscribes the touch handler, then Visible is reset so the first pass positions
		// the sprite and starts the tween.
		Visible = false;

		if (showNext)
			Main.ScreenTouchEnded += ShowNext;

		iTween.Stop(gameObject, true);

		while (Run)
		{
			if (Visible)
			{
				var pauseEndTime = Time.realtimeSinceStartup + 0.2f;
				while (Time.realtimeSinceStartup < pauseEndTime)
				{
					yield return 0;
				}
			}
			else
			{
				// With ping-pong, Hide must be called twice before the sprite hides.
				_hideCount = loopType == iTween.LoopType.pingPong ? 2 : 1;
				Visible = true;
				switch (axis)
				{
					case Axis.X:
						transform.localPosition = new Vector3(posFrom, _initY);
						break;
					case Axis.Y:
						transform.localPosition = new Vector3(_initX, posFrom);
						break;
				}
				iTween.MoveTo(gameObject, iTween.Hash(axis.ToString(), posTo, "time", time, "isLocal", true, "easeType", iTween.EaseType.linear, "ignoretimescale", true, "looptype", loopType, "onComplete", "Hide"));
				// ZoomTutorial with time 0.8, factor 1.2 and ping-pong waits 0.8 × 1.2 × 2 = 1.92
				// s of real time per pass.
				var pauseEndTime = Time.realtimeSinceStartup + time * delayMultiplier * (loopType == iTween.LoopType.pingPong ? 2 : 1);
				while (Time.realtimeSinceStartup < pauseEndTime)
				{
					yield return 0;
				}
			}
		}
	}

	protected void Show(bool showNext = false)
	{
		Run = true;
		Visible = true;
		if (showNext)
			Main.ScreenTouchEnded += ShowNext;
	}

	/// <summary>
	/// Unsubscribes after one call, so each registration advances the tutorial only once.
	/// </summary>
	private void ShowNext()
	{
		Tutorial.Instance.ShowNextTip();
		Main.ScreenTouchEnded -= ShowNext;
	}

	protected void Hide()
	{
		_hideCount--;
		if (_hideCount > 0)
			return;
		iTween.Stop(gameObject, true);
		Visible = false;
	}
}
