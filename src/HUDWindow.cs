using UnityEngine;

/// <summary>
/// Base of the scrolling menu windows (Help): drags and the mouse wheel move the main camera up and
/// down between CameraMinYPosition and the height it starts at, and the StoreHUD's Back returns to
/// the main menu. Needs an InputController on the same object; the subclass calls BaseAwake,
/// BaseStart and BaseUpdate from its own Awake, Start and Update.
/// </summary>
public class HUDWindow : MonoBehaviour
{
	#region Fields
	private InputController _input;
	private float _cameraMaxYPosition;
	private bool _leaving;
	#endregion Fields

	#region Properties
	/// <summary>
	/// The scene's main camera, set by BaseAwake.
	/// </summary>
	protected Camera Camera { get; private set; }

	/// <summary>
	/// Lowest camera height a drag may reach. The highest is the height at BaseAwake.
	/// </summary>
	protected float CameraMinYPosition { get; set; }
	#endregion Properties

	#region Base Messages
	protected void BaseAwake()
	{
		Camera = Camera.main;
		_cameraMaxYPosition = Camera.transform.position.y;
		CameraMinYPosition = _cameraMaxYPosition;
		_input = GetComponent<InputController>();
	}

	protected void BaseStart()
	{
		Time.timeScale = 1f;

		if (_input != null)
		{
			_input.Drag += InputOnDrag;
			_input.Scroll += InputOnScroll;
		}

		if (StoreHUD.Instance != null)
		{
			StoreHUD.Instance.Back += OnBack;
		}
	}

	/// <summary>
	/// Nothing each frame: the StoreHUD answers the Back key.
	/// </summary>
	protected void BaseUpdate()
	{
	}
	#endregion Base Messages

	#region Non-Public
	/// <summary>
	/// A drag of one screen height moves the camera 20 units, as in the store; the camera is left
	/// alone while an iTween (a page change) moves it.
	/// </summary>
	private void InputOnDrag(Vector2 delta, bool fading)
	{
		if (_leaving || iTween.Count(Camera.gameObject) > 0)
		{
			return;
		}

		var y = Camera.transform.position.y - delta.y * (20f / Screen.height);
		y = Mathf.Clamp(y, CameraMinYPosition, _cameraMaxYPosition);
		Camera.transform.position = new Vector3(Camera.transform.position.x, y, Camera.transform.position.z);
	}

	private void InputOnScroll(float amount)
	{
		InputOnDrag(new Vector2(0f, -amount * 40f), false);
	}

	private void OnBack()
	{
		if (_leaving)
		{
			return;
		}
		_leaving = true;

		if (StoreHUD.Instance != null)
		{
			StoreHUD.Instance.Active = false;
		}
		Main.LoadMainMenu(true);
	}

	private void OnDestroy()
	{
		if (StoreHUD.Instance != null)
		{
			StoreHUD.Instance.Back -= OnBack;
		}
	}
	#endregion Non-Public
}
