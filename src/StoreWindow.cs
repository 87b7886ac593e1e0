/*
 * Builds a two-column in-game store: items paid in crystals (lives, freezes) are laid out top-down
 * at x = 0, and real-money items at x = CameraXStep, with a delimiter object between neighbouring
 * items. The camera scrolls vertically between a computed minimum and maximum Y, keeping a
 * separate remembered Y for each side. Horizontal swipes or HUD buttons move it between the two
 * columns. A buy click passes through OnPurchaseBuyClickedCoroutine, which either shows a
 * not-enough-crystals dialog, grants a game item at once through OnPurchaseSuccessful, or hands
 * the earn-crystal item to the social recommender; dialog handlers and FinishPurchaseProcessing
 * then unlock input. When the real column is empty, loading coroutines poll PurchaseService for up
 * to TimeOut seconds and rebuild the whole list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#pragma warning disable 0169

/// <summary>
/// Guarantees the InputController that Awake fetches with GetComponent and subscribes to.
/// </summary>
[RequireComponent(typeof(InputController))]
public class StoreWindow : MonoBehaviour
{
	#region Static Fields
	/// <summary>
	/// World-unit X of the real column and the camera X target while the real side is shown; the
	/// game column sits at X 0.
	/// </summary>
	private const float CameraXStep = 18.5f;
	private const string LoadingText = "Loading";
	/// <summary>
	/// Used with string-based StartCoroutine/StopCoroutine, so it must match the coroutine method
	/// name exactly; the same holds for the next constant.
	/// </summary>
	private const string LoadingCoroutineName = "LoadingCoroutine";
	private const string RefreshPurchasesCoroutineName = "RefreshPurchasesCoroutine";
	/// <summary>
	/// Seconds; the loading loops add 0.5 per half-second wait, so they give up after at most 30
	/// waits.
	/// </summary>
	private const int TimeOut = 15;
	/// <summary>
	/// Camera X target for the current side, set when the side changes and reused by the refresh
	/// coroutine.
	/// </summary>
	private static float _currentX;
	#endregion Static Fields

	#region Fields
#pragma warning disable 0649
	public AudioClip Cash;
	public Delimiter DelimiterPrefab;
	public UIImageButton GetCrystalsButton;
	public LoadingIcon LoadingIcon;
	public TextMesh NoInternetLabel;
	public PurchaseIcon_GameObject[] PurchaseIconPrefabs;
	public GameObject PurchasePrefab;
	public ColliderButton RestorePuchasesButton;
	public ColliderButton GetMoreCrystalsTop;
	public ColliderButton GetMoreCrystalsBottom;
#pragma warning restore 0649

	private Camera _camera;
	private GameObject _cameraFade;
	/// <summary>
	/// Taken from the camera's starting Y in Awake; it is the top of the scroll range.
	/// </summary>
	private float _cameraMaxYPosition;
	/// <summary>
	/// Bottom of the scroll range, computed by SetCameraMinYPosition; it is raised when the
	/// earn-crystal item is removed and collapsed to the top when the real side goes offline.
	/// </summary>
	private float _cameraMinYPosition;
	/// <summary>
	/// Remembered scroll Y for each side, read and written only through CameraPositionY apart from
	/// direct jumps.
	/// </summary>
	private float _cameraPositionYGame;
	private float _cameraPositionYReal;
	/// <summary>
	/// Layout cursors for the next item slot in each column; they only move downward and are reset
	/// by ClearPurchases.
	/// </summary>
	private Vector3 _currentGamePurchasePosition;
	private Vector3 _currentRealPurchasePosition;
	private DialogBox _dialogBox;
	/// <summary>
	/// Where the earn-crystal item is moved when the other real items are hidden: 5 units below the
	/// real column's start.
	/// </summary>
	private Vector3 _firsRealPurchasePositionNoInternet;
	private Delimiter _firstRealDelimiter;
	private bool _hasRealPurchases;
	/// <summary>
	/// Camera target for the item named by CurrentPurchaseItem; a zero vector means no such item
	/// was laid out, which AddPurchases checks.
	/// </summary>
	private Vector3 _initialCameraPosition;
	private InputController _input;
	/// <summary>
	/// Set once Back leaves for the main menu, after which buy clicks are ignored.
	/// </summary>
	private Boolean _isAnyAction;
	private Side _currentSide;
	/// <summary>
	/// Side after the previous swipe; the Back handler is swapped only when the side actually
	/// changes.
	/// </summary>
	private Side _prevSide;
	private string _noInternetLabelDefaultText;
	/// <summary>
	/// Purchase in progress; while it is non-null, the buy coroutine ignores every new click.
	/// </summary>
	private Purchase _processedPurchase;
	/// <summary>
	/// Item currently being laid out; it selects the column for CurrentPurchasePosition and
	/// ChangeCurrentPurchasePosition.
	/// </summary>
	private PurchaseService.PurchaseItem _purchaseItem;
	private List<Purchase> _purchases = new List<Purchase>();
	private List<VisualButton> _visualButtons;
	private Vector3 _life1Position;
	private Vector3 _freeze1Position;
	private Vector3 _crystals200Position;
	private Transform _loadingIcon;
	/// <summary>
	/// False while a dialog or purchase is pending; drag and swipe handlers return early while it
	/// is false.
	/// </summary>
	private bool _unlockState = true;
	#endregion Fields

	#region Enumerations
	public enum Side
	{
		Game,
		Real
	};
	#endregion Enumerations

	#region Static Methods
	#region Static Polymorphic
	// for delayed start 
	private void SetState()
	{
		// Re-enables every collected visual button; it is run after a delay by
		// SetVisualButtonState.
		foreach (var visualButton in _visualButtons)
		{
			visualButton.Enabled = true;
		}
	}

	#endregion Static Polymorphic
	#endregion Static Methods

	#region Fields
	/// <summary>
	/// Start of the game column; the real column uses the same Y and Z shifted right by
	/// CameraXStep.
	/// </summary>
	private static readonly Vector3 FirstPurchasePosition = new Vector3(0f, 25.63304f, 10.39937f);
	private static readonly Vector3 FirstRealPurchasePosition = new Vector3(CameraXStep, 25.63304f, 10.39937f);
	/// <summary>
	/// Vertical gap of one unit placed on both sides of every delimiter.
	/// </summary>
	private static readonly Vector3 ItemsSpace = new Vector3(0f, 1f, 0f);
	#endregion Fields

	#region Properties
	/// <summary>
	/// In-app id to focus when the store opens; InstantiatePurchaseItem clears it once the matching
	/// item is laid out.
	/// </summary>
	public static string CurrentPurchaseItem { get; set; }

	#region Polymorphic
	private float CameraPositionY
	{
		get
		{
			// Each column keeps its own scroll Y, so switching sides restores where the user left
			// off.
			return _currentSide == Side.Real ? _cameraPositionYReal : _cameraPositionYGame;
		}
		set
		{
			if (_currentSide == Side.Real)
				_cameraPositionYReal = value;
			else
				_cameraPositionYGame = value;
		}
	}
	#endregion Polymorphic
	#endregion Properties

	#region Methods
	#region Non-Public
	/// <summary>
	/// Closing the not-enough-crystals dialog detaches both handlers, so the next Show does not
	/// fire them twice.
	/// </summary>
	private void BuyMoreCrystalsDlgBoxOnNoClicked()
	{
		Fade = false;
		SetVisualButtonState(true);
		_dialogBox.RightButtonClicked -= BuyMoreCrystalsDlgBoxOnNoClicked;
		_dialogBox.LeftButtonClicked -= BuyMoreCrystalsDlgBoxOnYesClicked;
	}

	private void BuyMoreCrystalsDlgBoxOnYesClicked()
	{
		Fade = false;
		SetVisualButtonState(true);
		// Yes jumps to the real column, scrolled to the 200-crystal pack's recorded position.
		GoToRealPurchases(_crystals200Position);
		_dialogBox.LeftButtonClicked -= BuyMoreCrystalsDlgBoxOnYesClicked;
		_dialogBox.RightButtonClicked -= BuyMoreCrystalsDlgBoxOnNoClicked;
	}

	private void GoToRealPurchases(Vector3 position = new Vector3())
	{
		// A zero vector keeps the remembered Y. A full negative screen width passes
		// MoveCameraByXAxis's 25% threshold and selects the real side.
		if (position != new Vector3())
		{
			_cameraPositionYReal = position.y;
		}
		_input.StopKineticScroll();
		MoveCameraByXAxis(new Vector2(-Screen.width, 0f));
	}

	private void GoToGamePurchases()
	{
		GoToGamePurchases(new Vector3());
	}

	private void GoToGamePurchases(bool silent)
	{
		GoToGamePurchases(new Vector3(), silent);
	}

	/// <summary>
	/// A full positive screen width selects the game side; silent skips the click sound for callers
	/// that already played it.
	/// </summary>
	private void GoToGamePurchases(Vector3 position, bool silent = false)
	{
		if (position != new Vector3())
		{
			_cameraPositionYGame = position.y;
		}
		if (!silent)
		{
			Audio.Click();
		}
		_input.StopKineticScroll();
		MoveCameraByXAxis(new Vector2(Screen.width, 0f));
	}

	private void InputOnDrag(Vector2 delta, bool fading)
	{
		// Dragging is ignored while input is locked or while a camera tween is running.
		if (!_unlockState || iTween.Count(_camera.gameObject) > 0)
		{
			return;
		}

		// A drag over the full screen height moves the camera 20 units. For example, with a screen
		// height of 800 and delta.y of 40, Y drops by 1 before clamping.
		CameraPositionY = _camera.transform.position.y - delta.y * (20f / Screen.height);
		CameraPositionY = Mathf.Clamp(CameraPositionY, _cameraMinYPosition, _cameraMaxYPosition);
		_camera.transform.position = new Vector3(_camera.transform.position.x, CameraPositionY,
			_camera.transform.position.z);
	}

	private void InputOnScroll(float amount)
	{
		// Wheel amount is scaled by -40. For example, 0.5 on an 800-pixel-high screen gives
		// delta.y -20, and the camera rises by 0.5.
		InputOnDrag(new Vector2(0, -amount * 40), false);
	}

	private void OnHUDOnBack()
	{
		// Back on the game side leaves the store; the flag then blocks late buy clicks.
		StoreHUD.Instance.Active = false;
		Main.LoadMainMenu(true);
		_isAnyAction = true;
	}

	private void OnRecommendingFinished(SocialNetwork socialNetwork, bool succeeded)
	{
		// Input disabled for the recommender is restored, and after 0.5 s the pending purchase is
		// released so new buys are accepted.
		_input.enabled = true;
		_processedPurchase.IsPurchaseProcessing = false;
		this.DelayedStart(() =>
		{
			_processedPurchase = null;
			SetVisualButtonState(true);
		}, .5f);
		Fade = false;
		RecommendViaSocial.Instance.Finished -= OnRecommendingFinished;
		RecommendViaSocial.Instance.enabled = false;
		if (succeeded)
		{
			Common.AddPurchasedCrystals(Constants.Game.CrystalsForBroadcastRecommend);
			// Accumulates the network's enum value; exactly 3 ends the offer and removes the
			// earn-crystal item from the list.
			Common.RecommendedSocials += (int)socialNetwork;
			if (Common.RecommendedSocials == 3)
			{
				var earnCrystalItem = PurchaseService.Items.First(i => i.InAppId == "com.briritec.crystaltower.earncrystal");
				if (earnCrystalItem != null)
				{
					var earnCrystalObject = GameObject.FindGameObjectWithTag("EarnCrystalPurchase");
					var purchase = earnCrystalObject.GetComponent<Purchase>();
					// The list lost one item block (its height, the gaps above and below, and the
					// 0.1 delimiter thickness), so the lower scroll limit rises by that amount and
					// the camera is placed there.
					_cameraMinYPosition += purchase.PurchaseObjectHeight + ItemsSpace.y*2 + .1f;
					_camera.transform.position = new Vector3(_camera.transform.position.x, _cameraMinYPosition,
						_camera.transform.position.z);
					Destroy(earnCrystalObject);
					Destroy(GameObject.FindGameObjectWithTag("EarnCrystalPurchaseDelimiter"));
				}
			}
		}
	}
	#region Polymorphic
	private Vector3 CurrentPurchasePosition
	{
		get
		{
			return _purchaseItem.IsReal ? _currentRealPurchasePosition : _currentGamePurchasePosition;
		}
	}
	#endregion Polymorphic

	/// <summary>
	/// Body of initialization
	/// </summary>
	/// <param name="items">Collection of needed objects</param>
	private void AddPurchases(List<PurchaseService.PurchaseItem> items)
	{
		// Null or empty input leaves the scene and the scroll limits untouched.
		if (items == null || items.Count == 0)
		{
			return;
		}

		// Items are laid out in Order; Purchase objects from a previous build are expected to be
		// cleared by the caller.
		items = items.OrderBy(i => i.Order).ToList();
		_purchases = new List<Purchase>();

		_hasRealPurchases = false;
		// Top delimiter of the game column; the cursor then steps past its 0.1 thickness and one
		// gap.
		Instantiate(DelimiterPrefab, _currentGamePurchasePosition, Quaternion.identity);
		_currentGamePurchasePosition -= new Vector3(0f, .1f, 0f);
		_currentGamePurchasePosition -= ItemsSpace;
		PurchaseService.PurchaseItem earnCrystalItem = null;
		// Captured before the real column's top delimiter is placed, so it refers to the column's
		// start.
		_firsRealPurchasePositionNoInternet = _currentRealPurchasePosition - new Vector3(0f, 5f, 0f); 
		foreach (var item in items)
		{
			// The earn-crystal item is held back and placed last, and only while fewer than 3
			// recommendations are counted.
			if (item.InAppId == "com.briritec.crystaltower.earncrystal")
			{
				earnCrystalItem = item;
				continue;
			}
			// Unlock-all is hidden once levels are unlocked, and remove-ads is hidden when ads are
			// off or the ads manager is missing or unavailable.
			if (item.InAppId == "com.briritec.crystaltower.unlockall" && Common.IsLevelsUnlocked) continue;
			if (item.InAppId == "com.briritec.crystaltower.removeads" && (!Common.ShowAds || AdsManager.Instance == null || !AdsManager.Instance.IsAvailable)) continue;
			
			// The first real item gets the real column's top delimiter, which is kept so it can be
			// destroyed when the real side goes offline.
			if (item.IsReal && !_hasRealPurchases)
			{
				_hasRealPurchases = true;
				_firstRealDelimiter = (Delimiter)Instantiate(DelimiterPrefab, _currentRealPurchasePosition,
					Quaternion.identity);
				_currentRealPurchasePosition -= new Vector3(0f, .1f, 0f);
				_currentRealPurchasePosition -= ItemsSpace;
			}

			InstantiatePurchaseItem(item);
		}
		if (earnCrystalItem != null && Common.RecommendedSocials < 3)
		{
			InstantiatePurchaseItem(earnCrystalItem, "EarnCrystalPurchase");
		}
		// Adds 1.5 gaps of bottom padding, which SetCameraMinYPosition includes in the scroll
		// range.
		_currentGamePurchasePosition -= ItemsSpace * 1.5f;
		_currentRealPurchasePosition -= ItemsSpace * 1.5f;
		SetCameraMinYPosition();
		// Collected after instantiation so that the buttons of the new items are included in
		// locking and unlocking.
		_visualButtons = FindObjectsOfType(typeof(VisualButton)).Cast<VisualButton>().ToList();

		// A focus target was found: its Y is clamped into the scroll range and the camera moves
		// silently to its side.
		if (_initialCameraPosition != new Vector3())
		{
			CameraPositionY = Mathf.Clamp(_initialCameraPosition.y, _cameraMinYPosition, _cameraMaxYPosition);
			if (_currentSide == Side.Real)
			{
				GoToRealPurchases();
			}
			else
			{
				GoToGamePurchases(true);
			}
		}
		else if (!String.IsNullOrEmpty(CurrentPurchaseItem))
		{
			// The requested item was not laid out, but for the crystal pack or unlock-all the
			// store still opens on the real side.
			if (CurrentPurchaseItem == "com.briritec.crystaltower.crystalsn" || CurrentPurchaseItem == "com.briritec.crystaltower.unlockall")
			{
				GoToRealPurchases();
			}
		}
	}

	private void ChangeCurrentPurchasePosition(Vector3 value)
	{
		// Subtracting means positive Y values move the cursor of the current item's column
		// downward.
		if (_purchaseItem.IsReal)
			_currentRealPurchasePosition -= value;
		else
			_currentGamePurchasePosition -= value;
	}

	private void ClearPurchases()
	{
		// Removes every Purchase and Delimiter in the scene and resets both cursors to the column
		// starts.
		var purchases = (Purchase[])FindSceneObjectsOfType(typeof(Purchase));
		foreach (var purchase in purchases)
		{
			Destroy(purchase.gameObject);
		}
		var delimiters = (Delimiter[])FindSceneObjectsOfType(typeof(Delimiter));
		foreach (var delimiter in delimiters)
		{
			Destroy(delimiter.gameObject);
		}
		_currentGamePurchasePosition = FirstPurchasePosition;
		_currentRealPurchasePosition = FirstRealPurchasePosition;
		if (_purchases != null)
		{
			_purchases.Clear();
		}
	}

	private void FinishPurchaseProcessing(string message, bool silentMode)
	{
		// Silent mode skips the dialog. A real purchase is released after 0.7 s; a game purchase
		// is released at once.
		if (silentMode)
		{
			// Unity's object bool test is false for null or destroyed components.
			if (_processedPurchase && _processedPurchase.IsReal)
			{
				_processedPurchase.IsPurchaseProcessing = false;
				this.DelayedStart(() =>
				{
					_processedPurchase = null;
					SetVisualButtonState(true);
				}, .7f);
			}
			else
			{
				_processedPurchase = null;
				SetVisualButtonState(true);
			}
			Fade = false;
		}
		else
		{
			// The non-silent path keeps the purchase pending until the OK handler runs.
			_dialogBox.Title = string.Empty;
			_dialogBox.Message = message;
			_dialogBox.RightButtonClicked += OnFinishedDialogBoxOkButtonClicked;
			_dialogBox.Show(null, "OK", true, false);
		}
	}

	private void OnFinishedDialogBoxOkButtonClicked()
	{
		// The handler detaches itself so a later dialog does not call it again.
		_dialogBox.RightButtonClicked -= OnFinishedDialogBoxOkButtonClicked;
		if (_processedPurchase != null)
		{
			if (_processedPurchase.IsPurchaseProcessing)
			{
				_processedPurchase.IsPurchaseProcessing = false;
				// The pending reference is cleared after 1 s, keeping the buy coroutine blocked
				// briefly.
				this.DelayedStart(() => { _processedPurchase = null; }, 1f);

				// Unlock-all and remove-ads hide themselves once applied, so the list is rebuilt
				// from the cached items without reloading.
				if (_processedPurchase.InAppId == "com.briritec.crystaltower.unlockall" || _processedPurchase.InAppId == "com.briritec.crystaltower.removeads")
				{
					RefreshPurchases(false);
				}
			}
			else
			{
				_processedPurchase = null;
			}
		}
		SetVisualButtonState(true);
		Fade = false;
	}

	private void InstantiatePurchaseItem(PurchaseService.PurchaseItem purchaseItem, string newTag = null)
	{
		_purchaseItem = purchaseItem;
		// The camera target sits 4.27 (real) or 2.123 (game) units below the item's top edge.
		if (purchaseItem.InAppId == CurrentPurchaseItem)
		{
			_initialCameraPosition = new Vector3(CurrentPurchasePosition.x,
				CurrentPurchasePosition.y - (purchaseItem.IsReal ? 4.27f : 2.123f), _camera.transform.position.z);
			// Equivalent to checking IsReal, because the two cursors keep different X values.
			_currentSide = (CurrentPurchasePosition == _currentRealPurchasePosition) ? Side.Real : Side.Game;
			CurrentPurchaseItem = null;
		}

		var purchaseObject = (GameObject)Instantiate(PurchasePrefab, CurrentPurchasePosition, Quaternion.identity);
		var purchase = purchaseObject.GetComponent<Purchase>();
		// The icon prefab is the first whose PurchaseIcon matches; LINQ First throws if none
		// matches. The flag is true only for unlock-all.
		purchase.Init(purchaseItem,
			(GameObject)
			Instantiate(
				PurchaseIconPrefabs.First(kv => kv.PurchaseIcon == purchaseItem.Icon).Prefab),
					purchaseItem.InAppId == "com.briritec.crystaltower.unlockall");
		purchase.BuyClicked += PurchaseOnBuyClicked;
		// Example: with the cursor at 25.63 and an item height of 2, the delimiter goes at 22.63
		// and the next item at 21.53 after the 0.1 thickness and gap.
		ChangeCurrentPurchasePosition(new Vector3(0f, purchase.PurchaseObjectHeight, 0f));
		ChangeCurrentPurchasePosition(ItemsSpace);
		var delimiter = (Delimiter)Instantiate(DelimiterPrefab, CurrentPurchasePosition, Quaternion.identity);
		purchase.Delimiter = delimiter;
		_purchases.Add(purchase);
		// HUD shortcuts later scroll to these recorded delimiter positions below the items.
		switch (purchaseItem.InAppId)
		{
			case "com.briritec.crystaltower.crystalsn":
				_crystals200Position = new Vector3(CurrentPurchasePosition.x, CurrentPurchasePosition.y, _camera.transform.position.z);
				break;
			case "com.briritec.crystaltower.life":
				_life1Position = new Vector3(CurrentPurchasePosition.x, CurrentPurchasePosition.y, _camera.transform.position.z);
				break;
			case "com.briritec.crystaltower.freeze":
				_freeze1Position = new Vector3(CurrentPurchasePosition.x, CurrentPurchasePosition.y, _camera.transform.position.z);
				break;
		}
		ChangeCurrentPurchasePosition(new Vector3(0f, .1f, 0f));
		ChangeCurrentPurchasePosition(ItemsSpace);
		if (String.IsNullOrEmpty(newTag))
		{
			return;
		}
		// Tags let OnRecommendingFinished find and destroy this item and its delimiter.
		delimiter.tag = newTag + "Delimiter";
		purchaseObject.tag = newTag;
	}

	private void PurchaseOnBuyClicked(Purchase sender)
	{
		// Logs an analytics event on every click; whether the buy proceeds is decided in the
		// coroutine.
		string eventName = sender.IsReal ? "Store1_Purchase" : "Store1_Buy";
		var parameters = new Dictionary<string, string> {{"Purchase", sender.Title}};
		Flurry.LogEventWithParameters(eventName, parameters);
		StartCoroutine(OnPurchaseBuyClickedCoroutine(sender));
	}

	private IEnumerator OnPurchaseBuyClickedCoroutine(Purchase sender)
	{
		// Ignored without a sender, while another purchase is pending, after leaving the store, or
		// while the camera moves.
		if (sender == null || _processedPurchase != null || _isAnyAction || iTween.Count(_camera.gameObject) > 0) yield break;
		// Example: price 50 with 1 crystal shows "only have 1 Crystal". With StoreSwitch enabled,
		// Yes/No is offered; otherwise there is a single Ok.
		if (!sender.IsReal && sender.Price > Common.Crystals)
		{
			if (StoreSwitch.Enabled)
			{
				Fade = true;
				_dialogBox.Message =
					string.Format(
						"You need {0} Crystals to buy this item but you only have {1} {2}.\n\nWould you like to purchase more Crystals?",
						sender.Price, Common.Crystals, Common.Crystals == 1 ? "Crystal" : "Crystals");
				_dialogBox.Show("Yes", "No", true, false);
				_dialogBox.RightButtonClicked += BuyMoreCrystalsDlgBoxOnNoClicked;
				_dialogBox.LeftButtonClicked += BuyMoreCrystalsDlgBoxOnYesClicked;
				SetVisualButtonState(false);
				yield break;
			}
			_dialogBox.Message =
				string.Format(
					"You need {0} Crystals to buy this item but you only have {1} {2}.\n\nEarn more Crystals in the game.",
					sender.Price, Common.Crystals, Common.Crystals == 1 ? "Crystal" : "Crystals");
			_dialogBox.Show(null, "Ok", true, false);
			_dialogBox.RightButtonClicked += BuyMoreCrystalsDlgBoxOnNoClicked;
			yield break;
		}
		// Buttons are locked and the purchase is marked pending before either branch runs.
		SetVisualButtonState(false);
		_processedPurchase = sender;
		if (sender.IsReal)
		{
			Fade = true;
			_processedPurchase.IsPurchaseProcessing = true;
			// After the fade delay, only the earn-crystal item continues here, asking for the
			// remaining 3 - RecommendedSocials recommendations.
			yield return new WaitForSeconds(.8f);
			if (sender.InAppId == "com.briritec.crystaltower.earncrystal")
			{
				RecommendViaSocial.Instance.enabled = true;
				_input.enabled = false;
				RecommendViaSocial.Instance.Finished += OnRecommendingFinished;
				RecommendViaSocial.Instance.Run(3 - Common.RecommendedSocials);
				SetVisualButtonState(true);
				yield break;
			}
		}
		else
		{
			// Game items are granted and paid for immediately.
			OnPurchaseSuccessful(sender.InAppId, sender.Title, 1);
		}
	}

	private void OnPurchaseCancelled(string error)
	{
		// A cancel closes silently, with no message.
		FinishPurchaseProcessing("Purchase canceled!", true);
	}

	private void OnPurchaseFailed(string error)
	{
		// A connection error offers Retry or Cancel; any other error is shown through
		// FinishPurchaseProcessing.
		if (error.Contains("Cannot connect to iTunes Store"))
		{
			_dialogBox.Message =
				"Unable to connect to iTunes Store. Check your Internet connection and try again.";
			_dialogBox.RightButtonClicked += PurchaseFailedDlgBoxOnRightBtnClicked;
			_dialogBox.LeftButtonClicked += PurchaseFailedDlgBoxOnLeftBtnClicked;
			_dialogBox.Show("Retry", "Cancel", true, false);
		}
		else
		{
			FinishPurchaseProcessing(string.Format("There was a problem during purchase: {0}.", error), false);
		}
	}

	private void PurchaseFailedDlgBoxOnLeftBtnClicked()
	{
		// The purchase is captured before _processedPurchase is cleared, since the coroutine bails
		// while it is non-null; the retry starts after 1 s.
		var processedPurchase = _processedPurchase;
		_processedPurchase.IsPurchaseProcessing = false;
		_processedPurchase = null;
		this.DelayedStart(() => StartCoroutine(OnPurchaseBuyClickedCoroutine(processedPurchase)), 1f);
		_dialogBox.LeftButtonClicked -= PurchaseFailedDlgBoxOnLeftBtnClicked;
		_dialogBox.RightButtonClicked -= PurchaseFailedDlgBoxOnRightBtnClicked;
	}

	private void PurchaseFailedDlgBoxOnRightBtnClicked()
	{
		// Cancel treats the real side as offline. It hides the real items except earn-crystal,
		// which is moved up, clears the service items, and collapses the scroll range to the top.
		Destroy(_firstRealDelimiter.gameObject);
		FinishPurchaseProcessing(null, true);
		NoInternetLabel.gameObject.SetActiveRecursively(true);
		SetRealPurchaseState(false, true);
		_hasRealPurchases = false;
		RestorePuchasesButton.gameObject.SetActiveRecursively(false);
		PurchaseService.ClearPurchases();
		CameraPositionY = _cameraMaxYPosition;
		_cameraMinYPosition = _cameraMaxYPosition;
		_camera.transform.position = new Vector3(_camera.transform.position.x, CameraPositionY,
			_camera.transform.position.z);
		_dialogBox.LeftButtonClicked -= PurchaseFailedDlgBoxOnLeftBtnClicked;
		_dialogBox.RightButtonClicked -= PurchaseFailedDlgBoxOnRightBtnClicked;
	}

	private void OnPurchaseSuccessful(string productIdentifier, string receipt, int quantity)
	{
		// Real crystal packs grant 200, 600, 1000 or 2000. Earn-crystal returns early, with no
		// sound and no finish step.
		if (_processedPurchase.IsReal)
		{
			switch (_processedPurchase.InAppId)
			{
				case "com.briritec.crystaltower.crystalsn":
					Common.AddPurchasedCrystals(200);
					break;
				case "com.briritec.crystaltower.crystals3n":
					Common.AddPurchasedCrystals(600);
					break;
				case "com.briritec.crystaltower.crystals5n":
					Common.AddPurchasedCrystals(1000);
					break;
				case "com.briritec.crystaltower.crystals10n":
					Common.AddPurchasedCrystals(2000);
					break;
				case "com.briritec.crystaltower.earncrystal":
					return;
				case "com.briritec.crystaltower.unlockall":
					Common.UnlockAllLevelsAndPacks();
					break;
				case "com.briritec.crystaltower.removeads":
					Common.ShowAds = false;
					break;
			}
		}
		else
		{
			switch (_processedPurchase.InAppId)
			{
				case "com.briritec.crystaltower.life":
					Common.AddPurchasedLives(1);
					break;
				case "com.briritec.crystaltower.lifes5":
					Common.AddPurchasedLives(5);
					break;
				case "com.briritec.crystaltower.lives":
					Common.AddPurchasedLives(10);
					break;
				case "com.briritec.crystaltower.freeze":
					Common.AddFreezes(1);
					break;
				case "com.briritec.crystaltower.freezes5":
					Common.AddFreezes(5);
					break;
				case "com.briritec.crystaltower.freezes":
					Common.AddFreezes(10);
					break;
			}
			// Game items are paid after the reward; they finish silently, while real ones show a
			// dialog.
			Common.RemoveCrystals(Convert.ToInt32(_processedPurchase.Price));
		}
		Audio.Instance.PlayAudioClip(Cash);
		FinishPurchaseProcessing(_processedPurchase.Title + "\nPurchase successful!", !_processedPurchase.IsReal);
	}

	/// <summary>
	/// Method used for dynamically counting of CameraMinYPosition
	/// </summary>
	private void SetCameraMinYPosition()
	{
		// The camera is moved temporarily to max Y to find the world Y of the viewport's bottom
		// edge at the column's depth. Example: bottom at 22 and cursor at 10 with max 30 gives min
		// 18. The camera is restored afterward.
		var oldPos = _camera.transform.position;
		_camera.transform.position = new Vector3(_camera.transform.position.x, _cameraMaxYPosition,
			_camera.transform.position.z);
		var purchasePosition = _currentSide == Side.Real
			? _currentRealPurchasePosition
			: _currentGamePurchasePosition;
		var point = _camera.ViewportToWorldPoint(new Vector3(0f, 0f,
			Mathf.Abs(_camera.transform.position.z - purchasePosition.z)));
		if (point.y > purchasePosition.y)
		{
			_cameraMinYPosition = _cameraMaxYPosition + (purchasePosition.y - point.y);
		}
		else
		{
			_cameraMinYPosition = _cameraMaxYPosition;
		}
		_camera.transform.position = oldPos;
	}

	private bool Fade
	{
		set
		{
			// Stops any running fade, then fades the overlay to 0.15 or back to clear over 0.5 s;
			// there is no getter.
			iTween.Stop(_cameraFade);
			iTween.CameraFadeTo(value ? 0.15f : 0f, 0.5f);
		}
	}
	#endregion Non-Public 
	#endregion Methods

	#region MonoBehaviour Messages
	private void Awake()
	{
		// The top scroll limit is the camera's scene-start Y; input and HUD events are wired here
		// once.
		Time.timeScale = 1f;
		Application.targetFrameRate = 30;
		_noInternetLabelDefaultText = NoInternetLabel.text;
		_camera = Camera.mainCamera;
		_cameraMaxYPosition = _camera.transform.position.y;
		_dialogBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox, new Vector2(0f, 100f));
		_input = GetComponent<InputController>();
		_input.Drag += InputOnDrag;
		_input.Scroll += InputOnScroll;
		_input.Swipe += MoveCameraByXAxis;
		StoreHUD.Instance.OnButtonClicked += OnHUDButtonClicked;
		Destroy(GetCrystalsButton.gameObject);
		Destroy(RestorePuchasesButton);
		Destroy(InAppService.Instance);
		Destroy(GetMoreCrystalsBottom.gameObject);
		Destroy(GetMoreCrystalsTop.gameObject);
		StoreHUD.Instance.Back += OnHUDOnBack;
		_cameraFade = iTween.CameraFadeAdd();

		var up = VisualButton.GetButtonByName<VisualButton>("NavigationUp");
		var down = VisualButton.GetButtonByName<VisualButton>("NavigationDown");
		up.gameObject.SetActiveRecursively(false);
		down.gameObject.SetActiveRecursively(false);

		// Clicks on these buttons are limited to the middle 80% of the screen height.
		RestorePuchasesButton.MinYClick = GetMoreCrystalsBottom.MinYClick = GetMoreCrystalsTop.MinYClick = Screen.height * 0.1f;
		RestorePuchasesButton.MaxYClick = GetMoreCrystalsBottom.MaxYClick = GetMoreCrystalsTop.MaxYClick = Screen.height * 0.9f;
	}

	private void OnApplicationPause(bool pause)
	{
		// Only on resume, with no real items, while the real side is shown, is the list reloaded.
		if (pause || _hasRealPurchases)
		{
			return;
		}
		if (_currentSide == Side.Game)
		{
			return;
		}
		RefreshPurchases();
	}

	private void OnDisable()
	{
		// Counters are saved whenever the store is disabled.
		Common.SaveCrystalsCount();
		Common.SaveFreezesCount();
		Common.SaveLivesCount();
	}

	private void Start()
	{
		ClearPurchases();
		// The no-internet label sits where the first real item would be.
		NoInternetLabel.transform.position = FirstRealPurchasePosition;
		AddPurchases(PurchaseService.Items);
		// Both remembered Y values are set to the camera's Y after the list is built.
		_cameraPositionYReal = _cameraPositionYGame = _camera.transform.position.y;
		// Taps that hit no UI widget are delivered to this object.
		UICamera.fallThrough = gameObject;

		if (AdsManager.Instance != null)
		{
			AdsManager.Instance.Hide();
		}
	}
	#endregion MonoBehaviour Messages

	#region HUD
	/// <summary>
	/// Handler for HUD button clicked callback
	/// </summary>
	private void OnHUDButtonClicked(StoreHUD.StoreHUDButton button)
	{
		// Lives and Freezes scroll the game column to the first such item; every other button goes
		// to the crystal pack, but only when StoreSwitch is enabled.
		switch (button)
		{
			case StoreHUD.StoreHUDButton.Lives:
				Audio.Click();
				GoToGamePurchases(_life1Position, true);
				break;

			case StoreHUD.StoreHUDButton.Freezes:
				Audio.Click();
				GoToGamePurchases(_freeze1Position, true);
				break;

			default:
				if (StoreSwitch.Enabled)
				{
					GoToRealPurchases(_crystals200Position);
					Audio.Click();
				}
				break;
		}
	}
	
	#endregion HUD

	#region Coroutines
	private IEnumerator ImitateScroll(float amount)
	{
		// Runs 20 frames and divides the step by 1.5 each frame; for example 30, 20, 13.3 and so
		// on.
		for (int i = 0; i < 20; ++i)
		{
			InputOnDrag(new Vector2(0, amount), false);
			yield return null;
			amount /= 1.5f;
		}
	}

	private IEnumerator LoadingCoroutine()
	{
		PurchaseService.Instance.LoadPurchases(true);
		var time = 0f;
		NoInternetLabel.text = LoadingText.ToUpper();
		// Polls every 0.5 s until loading ends or TimeOut passes, then forces IsLoading off and
		// rebuilds with whatever items exist.
		while (PurchaseService.IsLoading && time < TimeOut)
		{
			time += 0.5f;
			yield return new WaitForSeconds(0.5f);
		}
		PurchaseService.IsLoading = false;
		ClearPurchases();
		AddPurchases(PurchaseService.Items);
		LoadingIcon.Animate = Fade = false;
		NoInternetLabel.text = _noInternetLabelDefaultText.ToUpper();
		// The label stays visible when no real items arrived.
		if (_hasRealPurchases)
		{
			NoInternetLabel.gameObject.SetActiveRecursively(false);
		}
	}
	#endregion Coroutines

	#region Public
	private void MoveCameraByXAxis(Vector2 distance)
	{
		// Swipes shorter than a quarter of the screen width are ignored; a negative X selects the
		// real side.
		if (!_unlockState || Mathf.Abs(distance.x) < Screen.width * 0.25f || iTween.Count(_camera.gameObject) > 0)
		{
			return;
		}

		if (Mathf.Abs(distance.x) > Screen.width * 0.2f)
		{
			_currentSide = (distance.x < 0f) ? Side.Real : Side.Game;
			// On a side change, Back is rewired: on the real side it returns to the game column,
			// and on the game side it leaves the store. The scroll limit is then recomputed for
			// the new column.
			if (_prevSide != _currentSide)
			{
				if (_currentSide == Side.Real)
				{
					StoreHUD.Instance.Back -= OnHUDOnBack;
					StoreHUD.Instance.Back += GoToGamePurchases;
					if (GetCrystalsButton) GetCrystalsButton.gameObject.SetActiveRecursively(false);
					_currentX = CameraXStep;
				}
				else
				{
					StoreHUD.Instance.Back -= GoToGamePurchases;
					StoreHUD.Instance.Back += OnHUDOnBack;
					if (GetCrystalsButton) GetCrystalsButton.gameObject.SetActiveRecursively(true);
					_currentX = 0f;
				}
				SetCameraMinYPosition();
			}
			_prevSide = _currentSide;
			iTween.MoveTo(_camera.gameObject,
				new Vector3(_currentX, CameraPositionY, _camera.transform.position.z), 0.5f);
			if (_currentSide == Side.Real)
			{
				if (!_hasRealPurchases)
				{
					// With no real items shown, the list is rebuilt if the service holds more
					// items; loading starts only if it is still empty.
					if (_purchases.Count < PurchaseService.Items.Count)
					{
						ClearPurchases();
						AddPurchases(PurchaseService.Items);
					}
					if (!_hasRealPurchases)
					{
						ShowLoad(true);
					}
				}
			}
			else
			{
				ShowLoad(false);
			}
		}
	}
	#endregion Public

	#region Purchases
	/// <summary>
	/// Clears purchases and loads actual data from Apple Store
	/// </summary>
	/// <param name="reload">Needed to reload actual data from Apple Stor</param>
	private void RefreshPurchases(bool reload = true)
	{
		// Only one load runs at a time. The loading coroutine is stopped, and the refresh
		// coroutine is restarted so only one instance runs.
		if (PurchaseService.IsLoading)
		{
			return;
		}
		if (reload)
		{
			PurchaseService.Instance.LoadPurchases(true);
		}
		ShowLoad(false);
		LoadingIcon.Animate = Fade = true;
		NoInternetLabel.text = LoadingText.ToUpper();
		NoInternetLabel.gameObject.SetActiveRecursively(true);
		StopCoroutine(RefreshPurchasesCoroutineName);
		StartCoroutine(RefreshPurchasesCoroutineName);
	}

	private IEnumerator RefreshPurchasesCoroutine()
	{
		var loadingTime = 0f;
		while (PurchaseService.IsLoading && loadingTime < TimeOut)
		{
			loadingTime += 0.5f;
			yield return new WaitForSeconds(0.5f);
		}
		PurchaseService.IsLoading = false;
		ClearPurchases();
		AddPurchases(PurchaseService.Items);
		LoadingIcon.Animate = Fade = false;
		// After rebuilding, the camera slides to the new lower limit, the bottom of the current
		// column.
		iTween.MoveTo(_camera.gameObject, new Vector3(_currentX, _cameraMinYPosition, _camera.transform.position.z),
			0.5f);
		SetVisualButtonState(true);
	}

	/// <summary>
	/// Sets activity state of real purchases and cilds except at purchases
	/// </summary>
	/// <param name="state">orly?</param>
	/// <param name="exceptingRecommend">if false - recommend purchase is added to exception list</param>
	private void SetRealPurchaseState(bool state, bool exceptingRecommend = false)
	{
		// Toggles real items together with their delimiters. With exceptingRecommend, earn-crystal
		// stays visible, moved to the offline slot with its delimiter a height plus one gap below.
		foreach (var item in _purchases)
		{
			if (item.IsReal)
			{
				if (exceptingRecommend && item.InAppId == "com.briritec.crystaltower.earncrystal")
				{
					item.transform.position = _firsRealPurchasePositionNoInternet;
					item.Delimiter.transform.position = _firsRealPurchasePositionNoInternet - new Vector3(0f, item.PurchaseObjectHeight, 0f) - ItemsSpace;
				}
				else
				{
					item.gameObject.SetActiveRecursively(state);
					item.Delimiter.gameObject.SetActiveRecursively(state);
				}
			}
		}
	}

	private void SetVisualButtonState(bool state)
	{
		// Locking disables buttons immediately; unlocking sets the flag now but re-enables the
		// buttons after 0.7 s.
		_unlockState = state;
		
		if (_unlockState)
		{
			this.DelayedStart(SetState, .7f);
		}
		else
		{
			foreach (var visualButton in _visualButtons)
			{
				visualButton.Enabled = false;
			}
		}
	}

	private void ShowLoad(bool state)
	{
		// The icon animation and fade follow the state, and the loading coroutine is started or
		// stopped by name.
		LoadingIcon.Animate = Fade = state;
		if (state)
		{
			StartCoroutine(LoadingCoroutineName);
		}
		else
		{
			StopCoroutine(LoadingCoroutineName);
		}
	}
	#endregion Purchases
}
