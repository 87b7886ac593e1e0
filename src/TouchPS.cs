/*
 * Drives a single touch-feedback particle effect. Show places it at a screen point and plays it,
 * Position follows the finger, and Stop halts emission and schedules Clear after one particle
 * lifetime. The _stopping flag freezes movement during that wind-down, and Show cancels a pending
 * Clear.
 */
using UnityEngine;

public class TouchPS : MonoBehaviour
{
	public static TouchPS Instance;

	private Camera _camera;
	private bool _stopping;

	private void Awake()
	{
		if (Instance == null)
			Instance = this;
		else
			Destroy(this);

		_camera = GameObject.Find("TouchPS").camera;
	}

	public void Show(Vector3 position)
	{
		CancelInvoke("Clear");
		_stopping = false;
		Position(position);
		particleSystem.Play();
	}

	public void Stop()
	{
		if (_stopping)
			return;
		_stopping = true;
		particleSystem.Stop();
		Invoke("Clear", particleSystem.startLifetime);
	}

	private void Clear()
	{
		iTween.Stop(gameObject);
		particleSystem.Stop();
		particleSystem.Clear();
		transform.localPosition = Vector3.zero;
		_stopping = false;
	}

	public void Position(Vector3 position)
	{
		if (_stopping)
			return;
		// The screen point is placed 25 units in front of the TouchPS camera.
		transform.position = _camera.ScreenToWorldPoint(new Vector3(position.x, position.y, 25));
	}
}
