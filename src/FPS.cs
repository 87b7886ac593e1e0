/*
 * Averages the frame rate over intervals of UpdateInterval seconds and writes it to the attached
 * GUIText in a traffic-light color. It also raises a static event when the average falls below
 * BottomBound or rises above UpperBound. Update does both jobs every frame. The static Enabled
 * flag and a Delay-second cooldown gate only the events; the cooldown restarts at Awake and after
 * each event.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	public static event System.Action BottomBoundReached;

	public static event System.Action UpperBoundReached;

	public const int Delay = 1;
	public int BottomBound = 23;
	public float UpdateInterval = 0.5f;
	public int UpperBound = 25;
	private float _accum;
	private float _fps;
	private int _frames;
	private float _startTime;
	private float _timeleft;

	public static void OnBottomBoundReached()
	{
		if (BottomBoundReached != null)
			BottomBoundReached();
	}

	public static void OnUpperBoundReached()
	{
		if (UpperBoundReached != null)
			UpperBoundReached();
	}

	public static bool Enabled { get; set; }

	private void Awake()
	{
		useGUILayout = false;
		_startTime = Time.time;
		Enabled = true;
		// The readout is shown only in debug builds, but the measurement and the events still run
		// in release. Without a GUIText, Start disables the script.
		if (guiText)
			guiText.enabled = Debug.isDebugBuild;
	}

	private void Start()
	{
		if (!guiText)
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		_timeleft = UpdateInterval;
	}

	private void Update()
	{
		_timeleft -= Time.deltaTime;
		// Sums per-frame rates scaled by time scale: ten frames of 0.05 s at scale 1 add 200 in
		// total, which averages to 20 FPS.
		_accum += Time.timeScale / Time.deltaTime;
		++_frames;

		if (_timeleft <= 0.0)
		{
			_fps = _accum / _frames;
			guiText.text = string.Format("{0:F2} FPS", _fps);
			// Under 10 is red, under 30 yellow, otherwise green.
			if (_fps < 30)
				guiText.material.color = _fps < 10 ? Color.red : Color.yellow;
			else
				guiText.material.color = Color.green;

			_timeleft = UpdateInterval;
			_accum = 0.0f;
			_frames = 0;
		}

		if (!Enabled || Time.time - _startTime < Delay)
			return;

		if (_fps < BottomBound)
		{
			// Restarting the cooldown limits each event to once per Delay second while the rate
			// stays out of the band.
			_startTime = Time.time;
			OnBottomBoundReached();
		}
		else if (_fps > UpperBound)
		{
			_startTime = Time.time;
			OnUpperBoundReached();
		}
	}
}
