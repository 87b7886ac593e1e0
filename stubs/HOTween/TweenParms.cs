// Stand-in for HOTween: the tween settings (TweenParms), the option enums, the callback delegate and
// the easing curves.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInCubic,
		EaseOutBack,
		EaseInOutBack,
	}

	public enum LoopType
	{
		/// <summary>Each loop starts again from the start value.</summary>
		Restart,
		/// <summary>Every second loop plays the first one backwards in time.</summary>
		Yoyo,
		/// <summary>Every second loop goes back with the easing curve turned upside down.</summary>
		YoyoInverse,
	}

	public enum UpdateType
	{
		/// <summary>Game time: Time.timeScale applies.</summary>
		Update,
		/// <summary>Real time: runs on while the game is paused.</summary>
		TimeScaleIndependentUpdate,
	}

	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	/// <summary>
	/// Settings of one tween, written as a chain: new TweenParms().Prop(...).Ease(...)...
	/// </summary>
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.Linear;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		// The enum's first value: Update.
		internal global::Holoville.HOTween.UpdateType updateType;
		internal float delay;
		internal TweenDelegate.TweenCallback onComplete;

		/// <summary>
		/// A public field or property of the target and the value it tweens to (or from).
		/// </summary>
		public TweenParms Prop(string p_propName, object p_endValOrPlugin)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endValOrPlugin));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		/// <summary>
		/// How many times the tween plays (-1: forever) and how each repeat goes.
		/// </summary>
		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			loops = p_loops;
			loopType = p_loopType;
			return this;
		}

		public TweenParms UpdateType(global::Holoville.HOTween.UpdateType p_updateType)
		{
			updateType = p_updateType;
			return this;
		}

		/// <summary>
		/// Seconds to wait before the tween starts.
		/// </summary>
		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		/// <summary>
		/// Called once when the tween (all its loops) has finished.
		/// </summary>
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}
	}

	/// <summary>
	/// The easing curves: the share of the way (0..1, back eases overshoot) at the share of time t.
	/// </summary>
	internal static class Easing
	{
		private const float Back = 1.70158f;

		public static float Apply(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseInCubic:
					return t * t * t;
				case EaseType.EaseOutBack:
				{
					var u = t - 1f;
					return u * u * ((Back + 1f) * u + Back) + 1f;
				}
				case EaseType.EaseInOutBack:
				{
					var s = Back * 1.525f;
					var u = t * 2f;
					if (u < 1f)
					{
						return 0.5f * (u * u * ((s + 1f) * u - s));
					}
					u -= 2f;
					return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
				}
				default:
					return t;
			}
		}
	}
}
