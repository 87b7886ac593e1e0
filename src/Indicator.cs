/*
 * Shows a timed indicator. Go stretches the animation over the given time, shows the child
 * renderers and starts a coroutine that plays a warning sound shortly before the end and then
 * hides everything; Stop cancels it early.
 */
using System.Collections;
using UnityEngine;

public class Indicator : MonoBehaviour
{
	float _warningDelay;
	float _time;

	const string ProcessMethodName = "Process";
	const string AnimationName = "Play";

	public AudioClip IndicatorStopSound;
	
	#region For iddle
	void Start()
	{
		Visibility(false);
	}
	
	public void Go(float time, float warningDelay = 0.5f)
	{
		AnimationState state = animation[AnimationName];
		// Speed stretches the clip over time: a 2 s clip with time 4 and timeScale 1 plays at 0.5.
		state.speed = state.length / (time * Time.timeScale);
		_warningDelay = warningDelay;
		_time = time;
		Visibility(true);
		animation.Play(AnimationName);
		// Started by name so that Stop can cancel it by the same name.
		StartCoroutine(ProcessMethodName);
	}
	
	public void Stop()
	{
		StopCoroutine(ProcessMethodName);
		animation.Stop(AnimationName);
		Visibility(false);
	}
	#endregion

	void Play()
	{
		StartCoroutine(Process());
	}

	void Visibility(bool show)
	{
		foreach (Transform child in transform) 
		{
            child.renderer.enabled = show;
		}
		if (!show)
			Bonus.Instance.Hide();
	}

	IEnumerator Process()
	{
		if(_warningDelay != 0)
		{
			yield return new WaitForSeconds(_time-_warningDelay);

			if(Common.GamePhase == GamePhase.Play)
				Audio.Instance.PlayAudioClip(IndicatorStopSound);

			yield return new WaitForSeconds(_warningDelay);
		}
		else
		{
			yield return new WaitForSeconds(_time);
		}
		Visibility(false);
	}
}
