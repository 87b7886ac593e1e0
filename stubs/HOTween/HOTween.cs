// Stand-in for HOTween: HOTween.To/From/Kill/IsTweening and the Tweener they return. A tween sets a
// public field or property (float, Vector2, Vector3, Quaternion, Color) of its target by reflection
// each frame, driven by a hidden runner behaviour on a DontDestroyOnLoad object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween
	{
		private static readonly List<Tweener> Tweens = new List<Tweener>();
		private static HOTweenRunner _runner;
		private static bool _runnerMade;

		/// <summary>
		/// Tweens the properties in p_parms from their values when the tween starts to the given ones.
		/// </summary>
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			return Add(p_target, p_duration, p_parms, false);
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return Add(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal), false);
		}

		/// <summary>
		/// Sets the properties in p_parms to the given values now and tweens them back to the values
		/// they had.
		/// </summary>
		public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
		{
			return Add(p_target, p_duration, p_parms, true);
		}

		/// <summary>
		/// Stops every tween of this target where it is; returns how many there were.
		/// </summary>
		public static int Kill(object p_target)
		{
			DropIfRunnerGone();
			var count = 0;
			foreach (var tweener in Tweens)
			{
				if (!tweener.killed && !tweener.complete && ReferenceEquals(tweener.target, p_target))
				{
					tweener.killed = true;
					count++;
				}
			}
			Tweens.RemoveAll(t => t.killed);
			return count;
		}

		/// <summary>
		/// Whether a tween of this target is running or waiting for its delay.
		/// </summary>
		public static bool IsTweening(object p_target)
		{
			DropIfRunnerGone();
			foreach (var tweener in Tweens)
			{
				if (!tweener.killed && !tweener.complete && ReferenceEquals(tweener.target, p_target))
				{
					return true;
				}
			}
			return false;
		}

		private static Tweener Add(object target, float duration, TweenParms parms, bool from)
		{
			EnsureRunner();
			var tweener = new Tweener(target, duration, parms ?? new TweenParms(), from);
			if (!tweener.complete)
			{
				Tweens.Add(tweener);
			}
			return tweener;
		}

		/// <summary>
		/// Makes the runner on first use, and again when the old one has been destroyed (the tweens
		/// of that time went with it).
		/// </summary>
		private static void EnsureRunner()
		{
			if (_runner != null)
			{
				return;
			}
			DropIfRunnerGone();
			var go = new GameObject("HOTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<HOTweenRunner>();
			_runnerMade = true;
		}

		/// <summary>
		/// A runner that was made and is now destroyed (the engine was reset) leaves only stale
		/// tweens behind: they are dropped.
		/// </summary>
		private static void DropIfRunnerGone()
		{
			if (!_runnerMade || _runner != null)
			{
				return;
			}
			foreach (var tweener in Tweens)
			{
				tweener.killed = true;
			}
			Tweens.Clear();
			_runnerMade = false;
		}

		/// <summary>
		/// One frame: advances every tween by the game or real time since it last ran.
		/// </summary>
		internal static void Step()
		{
			var gameTime = Time.time;
			var realTime = Time.realtimeSinceStartup;
			foreach (var tweener in Tweens.ToArray())
			{
				if (tweener.killed || tweener.complete)
				{
					continue;
				}
				var unityTarget = tweener.target as UnityEngine.Object;
				if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
				{
					// The target has been destroyed.
					tweener.killed = true;
					continue;
				}
				tweener.Advance(gameTime, realTime);
			}
			Tweens.RemoveAll(t => t.killed || t.complete);
		}
	}

	/// <summary>
	/// The part of a tween that coroutines can wait for.
	/// </summary>
	public abstract class ABSTweenComponent
	{
		internal bool complete;
		internal bool killed;

		/// <summary>
		/// Yields null each frame until the tween has completed (or was killed); use it as
		/// yield return StartCoroutine(tweener.WaitForCompletion()).
		/// </summary>
		public IEnumerator WaitForCompletion()
		{
			while (!complete && !killed)
			{
				yield return null;
			}
		}
	}

	public class Tweener : ABSTweenComponent
	{
		internal readonly object target;
		private readonly float _duration;
		private readonly TweenParms _parms;
		private readonly List<TweenedMember> _members = new List<TweenedMember>();
		private float _lastClock;
		private float _elapsed;
		private bool _started;

		internal Tweener(object target, float duration, TweenParms parms, bool from)
		{
			this.target = target;
			_duration = duration;
			_parms = parms;
			_lastClock = Clock(Time.time, Time.realtimeSinceStartup);
			if (target == null)
			{
				Debug.LogWarning("HOTween: no target to tween");
				complete = true;
				return;
			}
			foreach (var prop in parms.props)
			{
				var member = TweenedMember.Find(target, prop.Key, prop.Value);
				if (member == null)
				{
					continue;
				}
				if (from)
				{
					// Starts at the given value now and goes back to the current one.
					member.end = member.Get(target);
					member.start = member.given;
					member.Set(target, member.start);
				}
				else
				{
					member.end = member.given;
				}
				_members.Add(member);
			}
			if (from)
			{
				_started = true;
			}
		}

		private float Clock(float gameTime, float realTime)
		{
			return _parms.updateType == UpdateType.TimeScaleIndependentUpdate ? realTime : gameTime;
		}

		internal void Advance(float gameTime, float realTime)
		{
			var clock = Clock(gameTime, realTime);
			var delta = clock - _lastClock;
			_lastClock = clock;
			if (delta > 0f)
			{
				_elapsed += delta;
			}
			if (_elapsed < _parms.delay)
			{
				return;
			}
			if (!_started)
			{
				_started = true;
				foreach (var member in _members)
				{
					member.start = member.Get(target);
				}
			}

			var time = _elapsed - _parms.delay;
			var loops = _parms.loops == 0 ? 1 : _parms.loops;
			bool done;
			int loop;
			float t;
			if (_duration <= 0f)
			{
				done = true;
				loop = loops > 0 ? loops - 1 : 0;
				t = 1f;
			}
			else if (loops > 0 && time >= _duration * loops)
			{
				done = true;
				loop = loops - 1;
				t = 1f;
			}
			else
			{
				done = false;
				loop = (int)Math.Floor(time / _duration);
				t = (time - loop * _duration) / _duration;
			}

			float share;
			var backwards = loop % 2 == 1;
			switch (_parms.loopType)
			{
				case LoopType.Yoyo:
					share = backwards ? Easing.Apply(_parms.easeType, 1f - t) : Easing.Apply(_parms.easeType, t);
					break;
				case LoopType.YoyoInverse:
					share = backwards ? 1f - Easing.Apply(_parms.easeType, t) : Easing.Apply(_parms.easeType, t);
					break;
				default:
					share = Easing.Apply(_parms.easeType, t);
					break;
			}

			try
			{
				foreach (var member in _members)
				{
					member.Set(target, TweenedMember.Interpolate(member.start, member.end, share));
				}
			}
			catch (Exception e)
			{
				Debug.LogError("HOTween: " + e);
				killed = true;
				return;
			}

			if (done)
			{
				complete = true;
				if (_parms.onComplete != null)
				{
					try
					{
						_parms.onComplete();
					}
					catch (Exception e)
					{
						Debug.LogError(e.ToString());
					}
				}
			}
		}
	}

	/// <summary>
	/// A public field or property of the target, with its start and end values.
	/// </summary>
	internal class TweenedMember
	{
		private PropertyInfo _property;
		private FieldInfo _field;
		public object given;
		public object start;
		public object end;

		public static TweenedMember Find(object target, string name, object value)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				var property = type.GetProperty(name, flags);
				if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
				{
					return Make(new TweenedMember { _property = property }, property.PropertyType, name, value);
				}
				var field = type.GetField(name, flags);
				if (field != null && !field.IsInitOnly)
				{
					return Make(new TweenedMember { _field = field }, field.FieldType, name, value);
				}
			}
			Debug.LogWarning("HOTween: " + target.GetType().Name + " has no public field or property " + name);
			return null;
		}

		private static TweenedMember Make(TweenedMember member, Type type, string name, object value)
		{
			member.given = Convert(value, type);
			if (member.given == null)
			{
				Debug.LogWarning("HOTween: can't tween " + name + " of type " + type.Name);
				return null;
			}
			return member;
		}

		public object Get(object target)
		{
			return _property != null ? _property.GetValue(target, null) : _field.GetValue(target);
		}

		public void Set(object target, object value)
		{
			if (_property != null)
			{
				_property.SetValue(target, value, null);
			}
			else
			{
				_field.SetValue(target, value);
			}
		}

		/// <summary>
		/// The value as the member's type, or null for a type that can't be tweened.
		/// </summary>
		private static object Convert(object value, Type type)
		{
			if (type == typeof(float))
			{
				return value is IConvertible ? (object)System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			if (type == typeof(Vector3))
			{
				if (value is Vector3)
				{
					return value;
				}
				if (value is Vector2)
				{
					var v = (Vector2)value;
					return new Vector3(v.x, v.y, 0f);
				}
				return null;
			}
			if (type == typeof(Vector2))
			{
				if (value is Vector2)
				{
					return value;
				}
				if (value is Vector3)
				{
					var v = (Vector3)value;
					return new Vector2(v.x, v.y);
				}
				return null;
			}
			if (type == typeof(Quaternion))
			{
				if (value is Quaternion)
				{
					return value;
				}
				if (value is Vector3)
				{
					var v = (Vector3)value;
					return Quaternion.Euler(v.x, v.y, v.z);
				}
				return null;
			}
			if (type == typeof(Color))
			{
				return value is Color ? value : null;
			}
			return null;
		}

		/// <summary>
		/// The value at share t of the way (t may leave 0..1 for overshooting eases).
		/// </summary>
		public static object Interpolate(object from, object to, float t)
		{
			if (from is float)
			{
				var a = (float)from;
				return a + ((float)to - a) * t;
			}
			if (from is Vector3)
			{
				var a = (Vector3)from;
				return a + ((Vector3)to - a) * t;
			}
			if (from is Vector2)
			{
				var a = (Vector2)from;
				return a + ((Vector2)to - a) * t;
			}
			if (from is Color)
			{
				var a = (Color)from;
				var b = (Color)to;
				return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
			}
			if (from is Quaternion)
			{
				return Slerp((Quaternion)from, (Quaternion)to, t);
			}
			return t < 1f ? from : to;
		}

		/// <summary>
		/// Spherical interpolation along the shorter arc, also outside 0..1.
		/// </summary>
		private static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			var dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			if (dot > 0.9995f)
			{
				return Normalize(new Quaternion(
					a.x + (b.x - a.x) * t,
					a.y + (b.y - a.y) * t,
					a.z + (b.z - a.z) * t,
					a.w + (b.w - a.w) * t));
			}
			// c: the unit quaternion orthogonal to a in the plane of a and b.
			var c = Normalize(new Quaternion(b.x - a.x * dot, b.y - a.y * dot, b.z - a.z * dot, b.w - a.w * dot));
			var angle = (float)Math.Acos(dot) * t;
			var cos = (float)Math.Cos(angle);
			var sin = (float)Math.Sin(angle);
			return new Quaternion(a.x * cos + c.x * sin, a.y * cos + c.y * sin, a.z * cos + c.z * sin, a.w * cos + c.w * sin);
		}

		private static Quaternion Normalize(Quaternion q)
		{
			var length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (length < 1e-6f)
			{
				return Quaternion.identity;
			}
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}
	}

	/// <summary>
	/// The hidden behaviour that drives the tweens from the frame loop.
	/// </summary>
	internal class HOTweenRunner : MonoBehaviour
	{
		private void Update()
		{
			HOTween.Step();
		}
	}
}
