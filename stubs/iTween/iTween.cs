// Stand-in for iTween: each animation is an iTween component on the animated GameObject that moves,
// rotates, scales, shakes or fades it over time, calls `oncomplete` by SendMessage when it ends
// and then removes itself. Arguments come as a Hashtable (iTween.Hash) with case-insensitive keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		/// <summary>The curve used when no easetype is given.</summary>
		easeOutExpo,
		easeOutBack,
		easeOutElastic,
	}

	public enum LoopType
	{
		none,
		/// <summary>Starts again from the start value each time.</summary>
		loop,
		/// <summary>Goes back and forth.</summary>
		pingPong,
	}

	private enum Kind
	{
		MoveTo,
		MoveBy,
		RotateTo,
		ScaleTo,
		ShakePosition,
		CameraFade,
	}

	private static GameObject _cameraFade;

	private bool _configured;
	private bool _stopped;
	private Kind _kind;
	private Dictionary<string, object> _args;
	private float _duration = 1f;
	private float _delay;
	private EaseType _ease = EaseType.easeOutExpo;
	private LoopType _loopType = LoopType.none;
	private bool _realTime;
	private bool _isLocal;

	private float _last;
	private float _elapsed;
	private bool _started;
	private int _legsDone;
	private Vector3 _from;
	private Vector3 _to;
	private float _lastShare;

	#region Public API

	/// <summary>
	/// A Hashtable of the key/value pairs given one after the other.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: an odd number of arguments; the last one is ignored");
		}
		for (var i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// Prepares the object for tweening; nothing needs to be prepared here.
	/// </summary>
	public static void Init(GameObject target)
	{
	}

	/// <summary>
	/// How many animations are running (or waiting for their delay) on the object.
	/// </summary>
	public static int Count(GameObject target)
	{
		if (target == null)
		{
			return 0;
		}
		var count = 0;
		foreach (var tween in target.GetComponents<iTween>())
		{
			if (tween != null && tween.IsRunning)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Ends every animation on the object where it is, without calling oncomplete.
	/// </summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (var tween in target.GetComponents<iTween>())
		{
			if (tween != null)
			{
				tween.Kill();
			}
		}
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (!includechildren || target == null)
		{
			return;
		}
		foreach (Transform child in target.transform)
		{
			Stop(child.gameObject, true);
		}
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	/// <summary>
	/// Keys: position (Vector3 or Transform) or x/y/z, time or speed, delay, easetype, looptype,
	/// islocal, ignoretimescale, oncomplete, oncompletetarget, oncompleteparams.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.MoveTo, args);
	}

	/// <summary>
	/// Moves by the amount in the object's own axes, on top of any other movement.
	/// </summary>
	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.MoveBy, Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// Called every frame: moves the object a step towards the position; the step is the share
	/// of the way that this frame is of `time`. Adds no component.
	/// </summary>
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			return;
		}
		var d = Normalize(args);
		var isLocal = GetBool(d, "islocal", false);
		var t = target.transform;
		var current = isLocal ? t.localPosition : t.position;
		var goal = TargetVector(d, "position", current, isLocal, Kind.MoveTo);
		var time = GetFloat(d, "time", 1f);
		var step = time > 0f ? Mathf.Clamp01(Time.deltaTime / time) : 1f;
		var next = current + (goal - current) * step;
		if (isLocal)
		{
			t.localPosition = next;
		}
		else
		{
			t.position = next;
		}
	}

	/// <summary>
	/// Keys: rotation (Euler degrees, or a Transform) or x/y/z, islocal, time, and the common keys.
	/// </summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.RotateTo, args);
	}

	/// <summary>
	/// Keys: scale (Vector3 or Transform) or x/y/z, time, and the common keys.
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ScaleTo, args);
	}

	/// <summary>
	/// Shakes the object by random offsets within the amount, fading out, and puts it back where it
	/// was at the end.
	/// </summary>
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakePosition, Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// A full-screen GUITexture, transparent black, for CameraFadeTo.
	/// </summary>
	public static GameObject CameraFadeAdd()
	{
		if (_cameraFade != null)
		{
			return _cameraFade;
		}
		_cameraFade = new GameObject("iTween Camera Fade");
		_cameraFade.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		var texture = _cameraFade.AddComponent<GUITexture>();
		texture.texture = new Texture2D(1, 1);
		texture.pixelInset = new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
		texture.color = new Color(0f, 0f, 0f, 0f);
		return _cameraFade;
	}

	/// <summary>
	/// Fades the camera fade texture to the alpha amount (0 clear, 1 opaque) over time seconds;
	/// does nothing while there is no fade texture (before CameraFadeAdd, or after its scene went).
	/// </summary>
	public static void CameraFadeTo(float amount, float time)
	{
		if (_cameraFade == null)
		{
			return;
		}
		Launch(_cameraFade, Kind.CameraFade, Hash("amount", amount, "time", time));
	}

	#endregion

	#region The animation component

	private bool IsRunning
	{
		get { return _configured && !_stopped; }
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogWarning("iTween: no target to animate");
			return;
		}
		// A new absolute animation of the same kind replaces a running one, so the two don't fight.
		if (kind != Kind.MoveBy)
		{
			foreach (var old in target.GetComponents<iTween>())
			{
				if (old != null && old.IsRunning && old._kind == kind)
				{
					old.Kill();
				}
			}
		}
		var tween = target.AddComponent<iTween>();
		tween.Configure(kind, Normalize(args));
	}

	private void Configure(Kind kind, Dictionary<string, object> args)
	{
		_kind = kind;
		_args = args;
		_duration = GetFloat(args, "time", 1f);
		_delay = GetFloat(args, "delay", 0f);
		_ease = GetEnum(args, "easetype", EaseType.easeOutExpo);
		_loopType = GetEnum(args, "looptype", LoopType.none);
		_realTime = GetBool(args, "ignoretimescale", false);
		_isLocal = GetBool(args, "islocal", false);
		_last = Clock();
		_configured = true;
	}

	private void Kill()
	{
		_stopped = true;
		Destroy(this);
	}

	private float Clock()
	{
		return _realTime ? Time.realtimeSinceStartup : Time.time;
	}

	private void OnEnable()
	{
		// Time spent inactive doesn't count.
		_last = Clock();
	}

	private void Update()
	{
		if (!_configured)
		{
			// A copy made by Instantiate carries no animation.
			if (!_stopped)
			{
				Kill();
			}
			return;
		}
		if (_stopped)
		{
			return;
		}
		var now = Clock();
		var delta = now - _last;
		_last = now;
		if (delta > 0f)
		{
			_elapsed += delta;
		}
		if (_elapsed < _delay)
		{
			return;
		}
		if (!_started)
		{
			_started = true;
			Begin();
		}

		var active = _elapsed - _delay;
		if (_loopType == LoopType.none || _duration <= 0f)
		{
			if (_duration <= 0f || active >= _duration)
			{
				Apply(1f, true);
				_stopped = true;
				CallComplete();
				Destroy(this);
				return;
			}
			Apply(Ease(active / _duration), false);
			return;
		}

		// Looping: oncomplete is sent at the end of each leg.
		while (active >= (_legsDone + 1) * _duration)
		{
			var backwards = _loopType == LoopType.pingPong && _legsDone % 2 == 1;
			Apply(backwards ? 0f : 1f, false);
			_legsDone++;
			if (_loopType == LoopType.loop)
			{
				Restart();
			}
			CallComplete();
			if (_stopped)
			{
				return;
			}
		}
		var t = (active - _legsDone * _duration) / _duration;
		var reverse = _loopType == LoopType.pingPong && _legsDone % 2 == 1;
		Apply(reverse ? Ease(1f - t) : Ease(t), false);
	}

	/// <summary>
	/// Reads the start and end values when the animation starts (after its delay).
	/// </summary>
	private void Begin()
	{
		var t = transform;
		switch (_kind)
		{
			case Kind.MoveTo:
				_from = _isLocal ? t.localPosition : t.position;
				_to = TargetVector(_args, "position", _from, _isLocal, _kind);
				break;
			case Kind.MoveBy:
				_from = Vector3.zero;
				_to = TargetVector(_args, "amount", Vector3.zero, _isLocal, _kind);
				_lastShare = 0f;
				break;
			case Kind.RotateTo:
				_from = (_isLocal ? t.localRotation : t.rotation).eulerAngles;
				_to = TargetVector(_args, "rotation", _from, _isLocal, _kind);
				break;
			case Kind.ScaleTo:
				_from = t.localScale;
				_to = TargetVector(_args, "scale", _from, _isLocal, _kind);
				break;
			case Kind.ShakePosition:
				_from = _isLocal ? t.localPosition : t.position;
				_to = TargetVector(_args, "amount", Vector3.zero, _isLocal, _kind);
				break;
			case Kind.CameraFade:
			{
				var texture = GetComponent<GUITexture>();
				var alpha = texture != null ? texture.color.a : 0f;
				_from = new Vector3(alpha, 0f, 0f);
				_to = new Vector3(GetFloat(_args, "amount", alpha), 0f, 0f);
				break;
			}
		}
		// speed: units (degrees for rotations) per second instead of a time.
		if (_args.ContainsKey("speed") && _kind != Kind.ShakePosition)
		{
			var speed = GetFloat(_args, "speed", 0f);
			if (speed > 0f)
			{
				_duration = (_to - _from).magnitude / speed;
			}
		}
	}

	private void Restart()
	{
		if (_kind == Kind.MoveBy)
		{
			_lastShare = 0f;
		}
		else
		{
			Apply(0f, false);
		}
	}

	/// <summary>
	/// Shows the animation at share of the way (eased); `end` puts exact end values in place.
	/// </summary>
	private void Apply(float share, bool end)
	{
		var t = transform;
		switch (_kind)
		{
			case Kind.MoveTo:
			{
				var v = end ? _to : _from + (_to - _from) * share;
				if (_isLocal)
				{
					t.localPosition = v;
				}
				else
				{
					t.position = v;
				}
				break;
			}
			case Kind.MoveBy:
			{
				var step = _to * (share - _lastShare);
				_lastShare = share;
				t.Translate(step.x, step.y, step.z);
				break;
			}
			case Kind.RotateTo:
			{
				var euler = end ? _to : _from + (_to - _from) * share;
				var q = Quaternion.Euler(euler.x, euler.y, euler.z);
				if (_isLocal)
				{
					t.localRotation = q;
				}
				else
				{
					t.rotation = q;
				}
				break;
			}
			case Kind.ScaleTo:
				t.localScale = end ? _to : _from + (_to - _from) * share;
				break;
			case Kind.ShakePosition:
			{
				var v = _from;
				if (!end)
				{
					// The shake fades out evenly over its time, whatever the easing.
					var strength = _duration > 0f ? 1f - Mathf.Clamp01((_elapsed - _delay) / _duration) : 0f;
					v += new Vector3(
						UnityEngine.Random.Range(-_to.x, _to.x),
						UnityEngine.Random.Range(-_to.y, _to.y),
						UnityEngine.Random.Range(-_to.z, _to.z)) * strength;
				}
				if (_isLocal)
				{
					t.localPosition = v;
				}
				else
				{
					t.position = v;
				}
				break;
			}
			case Kind.CameraFade:
			{
				var texture = GetComponent<GUITexture>();
				if (texture != null)
				{
					var c = texture.color;
					c.a = end ? _to.x : _from.x + (_to.x - _from.x) * share;
					texture.color = c;
				}
				break;
			}
		}
	}

	private void CallComplete()
	{
		object method;
		if (!_args.TryGetValue("oncomplete", out method) || method == null)
		{
			return;
		}
		object receiverValue;
		_args.TryGetValue("oncompletetarget", out receiverValue);
		var receiver = receiverValue as GameObject;
		if (receiverValue == null)
		{
			receiver = gameObject;
		}
		if (receiver == null)
		{
			return;
		}
		object parameter;
		if (_args.TryGetValue("oncompleteparams", out parameter))
		{
			receiver.SendMessage(method.ToString(), parameter, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			receiver.SendMessage(method.ToString(), SendMessageOptions.DontRequireReceiver);
		}
	}

	#endregion

	#region Easing and arguments

	private float Ease(float t)
	{
		t = Mathf.Clamp01(t);
		switch (_ease)
		{
			case EaseType.linear:
				return t;
			case EaseType.easeOutBack:
			{
				const float s = 1.70158f;
				var u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			}
			case EaseType.easeOutElastic:
			{
				if (t <= 0f || t >= 1f)
				{
					return t;
				}
				const float period = 0.3f;
				const float shift = period / 4f;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - shift) * (2 * Math.PI) / period)) + 1f;
			}
			default:
				return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		}
	}

	/// <summary>
	/// The end vector: the key's Vector3 (or the Transform's matching value), else the start value,
	/// then with any x/y/z keys put in.
	/// </summary>
	private static Vector3 TargetVector(Dictionary<string, object> args, string key, Vector3 start, bool isLocal, Kind kind)
	{
		var v = start;
		object value;
		if (args.TryGetValue(key, out value) && value != null)
		{
			if (value is Vector3)
			{
				v = (Vector3)value;
			}
			else if (value is Vector2)
			{
				var v2 = (Vector2)value;
				v = new Vector3(v2.x, v2.y, start.z);
			}
			else if (value is Transform)
			{
				var t = (Transform)value;
				switch (kind)
				{
					case Kind.RotateTo:
						v = (isLocal ? t.localRotation : t.rotation).eulerAngles;
						break;
					case Kind.ScaleTo:
						v = t.localScale;
						break;
					default:
						v = isLocal ? t.localPosition : t.position;
						break;
				}
			}
		}
		v.x = GetFloat(args, "x", v.x);
		v.y = GetFloat(args, "y", v.y);
		v.z = GetFloat(args, "z", v.z);
		return v;
	}

	private static Dictionary<string, object> Normalize(Hashtable args)
	{
		var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		if (args == null)
		{
			return d;
		}
		foreach (DictionaryEntry entry in args)
		{
			if (entry.Key != null)
			{
				d[entry.Key.ToString()] = entry.Value;
			}
		}
		return d;
	}

	private static float GetFloat(Dictionary<string, object> args, string key, float fallback)
	{
		object value;
		if (!args.TryGetValue(key, out value) || value == null)
		{
			return fallback;
		}
		try
		{
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			Debug.LogWarning("iTween: " + key + " is not a number: " + value);
			return fallback;
		}
	}

	private static bool GetBool(Dictionary<string, object> args, string key, bool fallback)
	{
		object value;
		if (!args.TryGetValue(key, out value) || value == null)
		{
			return fallback;
		}
		if (value is bool)
		{
			return (bool)value;
		}
		bool parsed;
		return bool.TryParse(value.ToString(), out parsed) ? parsed : fallback;
	}

	private static T GetEnum<T>(Dictionary<string, object> args, string key, T fallback) where T : struct
	{
		object value;
		if (!args.TryGetValue(key, out value) || value == null)
		{
			return fallback;
		}
		if (value is T)
		{
			return (T)value;
		}
		T parsed;
		if (Enum.TryParse(value.ToString(), true, out parsed) && Enum.IsDefined(typeof(T), parsed))
		{
			return parsed;
		}
		Debug.LogWarning("iTween: unknown " + key + " " + value);
		return fallback;
	}

	#endregion
}
