using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Turns the pointer (the first touch, or else the left mouse button) and the mouse wheel into
/// gestures for the menu screens: a tap raises Hit with the colliders under it, a drag raises Drag
/// each frame and Swipe on release, followed by a fading fling of Drag(…, true) events. Nothing is
/// raised while the component is disabled.
/// </summary>
public class InputController : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// A press that moves no farther than this (pixels) from where it started is a tap.
	/// </summary>
	private const float TapDistance = 10f;

	/// <summary>
	/// Fraction of the fling speed lost per second.
	/// </summary>
	private const float FlingDeceleration = 8f;

	/// <summary>
	/// Releases slower than this (pixels per second) start no fling.
	/// </summary>
	private const float MinFlingSpeed = 50f;

	/// <summary>
	/// The fling ends once a frame would move it less than this many pixels.
	/// </summary>
	private const float MinFlingStep = 0.5f;
	#endregion Constants

	#region Fields
	private bool _wasDown;
	private bool _pressed;
	private bool _dragging;
	private Vector3 _startPosition;
	private Vector3 _lastPosition;
	private float _velocityX;
	private float _velocityY;
	private bool _flinging;
	private float _lastTime = -1f;
	#endregion Fields

	#region Events
	/// <summary>
	/// Pointer movement in screen pixels since the last frame. The flag is false while the pointer
	/// drags and true for the fling that follows a release.
	/// </summary>
	public event Action<Vector2, bool> Drag;

	/// <summary>
	/// A tap: every collider under the point, nearest first.
	/// </summary>
	public event Action<Collider[]> Hit;

	/// <summary>
	/// A drag was released: the whole distance from press to release, in screen pixels.
	/// </summary>
	public event Action<Vector2> Swipe;

	/// <summary>
	/// The mouse wheel turned this frame: +1 up, -1 down (callers scale it as one wheel unit).
	/// </summary>
	public event Action<float> Scroll;
	#endregion Events

	#region Public
	/// <summary>
	/// Ends a fling in progress.
	/// </summary>
	public void StopKineticScroll()
	{
		_flinging = false;
		_velocityX = _velocityY = 0f;
	}
	#endregion Public

	#region Non-Public
	/// <summary>
	/// Whether the pointer is down and where it is. The first touch wins over the mouse.
	/// </summary>
	private static bool ReadPointer(out Vector3 position)
	{
		if (Input.touchCount > 0)
		{
			var touch = Input.GetTouch(0);
			position = touch.position;
			return touch.phase != TouchPhase.Ended;
		}
		position = Input.mousePosition;
		return Input.GetMouseButton(0);
	}

	/// <summary>
	/// Real seconds since the last frame, so gestures do not depend on Time.timeScale.
	/// </summary>
	private float FrameTime()
	{
		var now = Time.realtimeSinceStartup;
		var dt = _lastTime < 0f ? 0f : now - _lastTime;
		_lastTime = now;
		if (dt <= 0f)
		{
			return 1f / 30f;
		}
		return Mathf.Min(dt, 0.1f);
	}

	private void Press(Vector3 position)
	{
		StopKineticScroll();
		_pressed = true;
		_dragging = false;
		_startPosition = _lastPosition = position;
	}

	private void Move(Vector3 position, float dt)
	{
		var dx = position.x - _lastPosition.x;
		var dy = position.y - _lastPosition.y;

		if (!_dragging)
		{
			if ((position - _startPosition).magnitude <= TapDistance)
			{
				return;
			}
			// The first drag event carries everything moved since the press.
			_dragging = true;
			dx = position.x - _startPosition.x;
			dy = position.y - _startPosition.y;
		}

		_lastPosition = position;

		if (Mathf.Approximately(dx, 0f) && Mathf.Approximately(dy, 0f))
		{
			// Holding still slows the fling that a release would start.
			_velocityX *= 0.5f;
			_velocityY *= 0.5f;
			return;
		}

		_velocityX = (_velocityX + dx / dt) * 0.5f;
		_velocityY = (_velocityY + dy / dt) * 0.5f;
		RaiseDrag(dx, dy, false);
	}

	private void Release(Vector3 position)
	{
		_pressed = false;
		if (!_dragging)
		{
			RaiseHit(position);
			return;
		}

		_dragging = false;
		RaiseSwipe(position - _startPosition);
		_flinging = new Vector2(_velocityX, _velocityY).magnitude >= MinFlingSpeed;
	}

	private void Fling(float dt)
	{
		var dx = _velocityX * dt;
		var dy = _velocityY * dt;
		if (new Vector2(dx, dy).magnitude < MinFlingStep)
		{
			StopKineticScroll();
			return;
		}

		var keep = Mathf.Max(0f, 1f - FlingDeceleration * dt);
		_velocityX *= keep;
		_velocityY *= keep;
		RaiseDrag(dx, dy, true);
	}

	private void RaiseDrag(float dx, float dy, bool fading)
	{
		var handler = Drag;
		if (handler != null)
		{
			handler(new Vector2(dx, dy), fading);
		}
	}

	private void RaiseSwipe(Vector2 distance)
	{
		var handler = Swipe;
		if (handler != null)
		{
			handler(distance);
		}
	}

	private void RaiseHit(Vector3 position)
	{
		var handler = Hit;
		var camera = Camera.main;
		if (handler == null || camera == null)
		{
			return;
		}

		var ray = camera.ScreenPointToRay(position);
		var colliders = Physics.RaycastAll(ray, camera.farClipPlane)
			.Select(h => h.collider)
			.Where(c => c != null)
			.OrderBy(c => (c.transform.position - ray.origin).magnitude)
			.ToArray();
		handler(colliders);
	}

	private void RaiseScroll(float amount)
	{
		var handler = Scroll;
		if (handler != null)
		{
			handler(amount);
		}
	}
	#endregion Non-Public

	#region MonoBehaviour Messages
	private void Update()
	{
		var dt = FrameTime();

		Vector3 position;
		var down = ReadPointer(out position);

		if (down && !_wasDown)
		{
			Press(position);
		}
		else if (down && _pressed)
		{
			Move(position, dt);
		}
		else if (!down && _pressed)
		{
			Release(position);
		}
		_wasDown = down;

		if (_flinging && !_pressed)
		{
			Fling(dt);
		}

		var wheel = Input.GetAxis("Mouse ScrollWheel");
		if (!Mathf.Approximately(wheel, 0f))
		{
			RaiseScroll(wheel > 0f ? 1f : -1f);
		}
	}

	/// <summary>
	/// A disabled controller forgets the gesture in progress. A pointer still held when it is
	/// enabled again counts only from its next press.
	/// </summary>
	private void OnDisable()
	{
		_pressed = false;
		_dragging = false;
		_wasDown = true;
		_lastTime = -1f;
		StopKineticScroll();
	}
	#endregion MonoBehaviour Messages
}
