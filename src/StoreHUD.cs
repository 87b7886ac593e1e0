using System;
using UnityEngine;

/// <summary>
/// Top bar of the menu screens (level packs, levels, store, options, help): a Back button, a
/// caption and the Lives, Crystals and Freezes counters. Each scene that uses it has its own one,
/// reached through Instance; screens subscribe to Back and OnButtonClicked and hide the bar with
/// Active = false when they are left.
/// </summary>
public class StoreHUD : MonoBehaviour
{
	#region Enumerations
	/// <summary>
	/// The counters a player can tap. The names are shown to the user by Common.GetStoreMessage.
	/// </summary>
	public enum StoreHUDButton
	{
		Purchase,
		Lives,
		Freezes,
		Crystals
	}
	#endregion Enumerations

	#region Fields
	public GameObject BackButton;
	public GameObject LivesButton;
	public GameObject CrystalsButton;
	public GameObject FreezesButton;

	public UILabel TitleLabel;
	public UILabel LivesLabel;
	public UILabel CrystalsLabel;
	public UILabel FreezesLabel;

	private static StoreHUD _instance;
	#endregion Fields

	#region Events
	/// <summary>
	/// The Back button was clicked (or, on Android, the Back key pressed) while the bar is shown.
	/// </summary>
	public event Action Back;

	/// <summary>
	/// The Lives, Crystals or Freezes counter was clicked.
	/// </summary>
	public event Action<StoreHUDButton> OnButtonClicked;
	#endregion Events

	#region Properties
	/// <summary>
	/// The bar of the current scene. Set in Awake; a screen whose Awake runs first finds it in the
	/// scene instead. While a scene is unloaded the last bar is still returned (destroyed), so the
	/// screens' OnDisable can unsubscribe from it.
	/// </summary>
	public static StoreHUD Instance
	{
		get
		{
			if (_instance == null)
			{
				var found = (StoreHUD) FindObjectOfType(typeof (StoreHUD));
				if (found != null)
				{
					_instance = found;
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Shows or hides the whole bar with its buttons. A hidden bar raises no events.
	/// </summary>
	public bool Active
	{
		set
		{
			// A bar already destroyed with its scene has nothing left to show or hide.
			if (this == null)
			{
				return;
			}
			gameObject.SetActiveRecursively(value);
		}
	}
	#endregion Properties

	#region Methods
	/// <summary>
	/// Sets the caption in the middle of the bar, e.g. the level pack name.
	/// </summary>
	public void SetTitle(string title)
	{
		if (TitleLabel != null)
		{
			TitleLabel.text = title ?? string.Empty;
		}
	}

	private void Refresh()
	{
		SetCount(LivesLabel, Common.Lives);
		SetCount(CrystalsLabel, Common.Crystals);
		SetCount(FreezesLabel, Common.Freezes);
	}

	private static void SetCount(UILabel label, int count)
	{
		if (label != null)
		{
			label.text = count.ToString();
		}
	}

	private static void Listen(GameObject button, UIEventListener.VoidDelegate handler)
	{
		if (button != null)
		{
			UIEventListener.Get(button).onClick += handler;
		}
	}

	private void RaiseBack()
	{
		var handler = Back;
		if (handler != null)
		{
			handler();
		}
	}

	private void RaiseButtonClicked(StoreHUDButton button)
	{
		var handler = OnButtonClicked;
		if (handler != null)
		{
			handler(button);
		}
	}
	#endregion Methods

	#region Handlers
	private void OnBackClicked(GameObject go)
	{
		RaiseBack();
	}

	private void OnLivesClicked(GameObject go)
	{
		RaiseButtonClicked(StoreHUDButton.Lives);
	}

	private void OnCrystalsClicked(GameObject go)
	{
		RaiseButtonClicked(StoreHUDButton.Crystals);
	}

	private void OnFreezesClicked(GameObject go)
	{
		RaiseButtonClicked(StoreHUDButton.Freezes);
	}

	private void OnLivesChanged(int amount, int total)
	{
		SetCount(LivesLabel, total);
	}

	private void OnCrystalChanged(int amount, int total)
	{
		SetCount(CrystalsLabel, total);
	}

	private void OnFreezeChanged(int amount, int total)
	{
		SetCount(FreezesLabel, total);
	}
	#endregion Handlers

	#region MonoBehaviour Messages
	private void Awake()
	{
		_instance = this;
		Listen(BackButton, OnBackClicked);
		Listen(LivesButton, OnLivesClicked);
		Listen(CrystalsButton, OnCrystalsClicked);
		Listen(FreezesButton, OnFreezesClicked);
	}

	/// <summary>
	/// The counters follow Common's change events while the bar is shown, and are read afresh each
	/// time it is shown, because some changes (ResetLives, loading) raise no event.
	/// </summary>
	private void OnEnable()
	{
		Common.LivesChanged += OnLivesChanged;
		Common.CrystalChanged += OnCrystalChanged;
		Common.FreezeChanged += OnFreezeChanged;
		Refresh();
	}

	private void OnDisable()
	{
		Common.LivesChanged -= OnLivesChanged;
		Common.CrystalChanged -= OnCrystalChanged;
		Common.FreezeChanged -= OnFreezeChanged;
	}

	/// <summary>
	/// Android's Back key works as the Back button, as it does in the menu and the game (which
	/// poll Escape on Android only).
	/// </summary>
	private void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			RaiseBack();
		}
	}
	#endregion MonoBehaviour Messages
}
