/*
 * Runs the per-level tutorial dialogs and the one-time bonus explanations. ShowNextTip is the
 * driver. GetHelpString fills in the text, button labels, hint animation and break flag for the
 * current level and step, and it advances _helpStep. A new DialogBox is then built: its left
 * button steps back, and its right button continues, starts a hint animation through ShowExtra, or
 * throws a bonus. _helpSteps gives the number of tips per level; reaching it, a break step, or a
 * confirmed skip raises TutorialEnded. A bonus hit shows a dialog the first time each bonus type
 * is caught, tracked in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	private enum ExtraType
	{
		None,
		Rotate,
		Zoom,
		Move,
		MultiTouch
	}

	public MoveTutorial MoveTutorial;
	public RotateTutorial RotateTutorialSprite;
	public ZoomTutorial ZoomTutorialSprite1;
	public ZoomTutorial ZoomTutorialSprite2;
	public Finger ForeFinger;
	public Finger MiddleFinger;
	public UICamera UICamera;

	private DialogBox _dialogBox;
	private ExtraType _extraType;
	/// <summary>
	/// Index of the next tip. While a dialog is open it is one past the tip shown, because
	/// GetHelpString bumps it. -1 selects the skip confirmation, and -2 means the skip was
	/// confirmed.
	/// </summary>
	private int _helpStep;
	/// <summary>
	/// Maps the level with offset to its tip count. The key count, 4, also marks the last tutorial
	/// level. ShowNextTip looks levels up here, so other levels throw KeyNotFoundException.
	/// </summary>
	private readonly Dictionary<int, int> _helpSteps;
	private bool _isBonusHit;
	private string _helpString;
	private string _leftButtonString;
	private string _righButtonString;
	/// <summary>
	/// When the shown tip sets this, the next ShowNextTip resumes play and raises TutorialEnded
	/// instead of advancing. Continue and the back button clear it.
	/// </summary>
	private bool _breakHelpSequence;

	public Tutorial()
	{
		_helpSteps = new Dictionary<int, int>
		{
			{1, 5},
			{2, 5},
			{3, 1},
			{4, 1}
		};
	}

	public event Action TutorialEnded;

	public static Tutorial Instance { get; private set; }

	/// <summary>
	/// Each flag is set to 1 once that bonus has been explained; a missing key reads as 0, so
	/// false.
	/// </summary>
	public bool BonusHelpFreeze { get { return PlayerPrefs.GetInt("BonusHelpFreeze") == 1; } }
	public bool BonusHelpMagnet { get { return PlayerPrefs.GetInt("BonusHelpMagnet") == 1; } }
	public bool BonusHelpLife { get { return PlayerPrefs.GetInt("BonusHelpLife") == 1; } }
	public bool BonusHelpRandom { get { return PlayerPrefs.GetInt("BonusHelpRandom") == 1; } }
	public bool BonusHelpScoreX2 { get { return PlayerPrefs.GetInt("BonusHelpScoreX2") == 1; } }
	public bool BonusHelpShuffle { get { return PlayerPrefs.GetInt("BonusHelpShuffle") == 1; } }

	private void Awake()
	{
		// Instance is set once, and any later Tutorial's Awake throws while it is set.
		if (Instance == null)
			Instance = this;
		else
			throw new InvalidOperationException("Duplicate Tutorial Instance!");
	}

	private void Start()
	{
		Main.Bonus.Hit += BonusOnHit;
	}

	private void BonusOnHit(BonusType bonusType)
	{
		// The default is 1, so bonus help stays on until all six bonuses are explained or the
		// tutorial is skipped.
		if (PlayerPrefs.GetInt("ShowBonusTutorial", 1) == 0)
			return;
		_isBonusHit = true;
		// Cleared so that an already-explained bonus leaves it null and no dialog opens.
		_helpString = null;
		switch (bonusType)
		{
			// Crystal is explained as tip 3 of the level-2 tutorial instead.
			case BonusType.Crystal:
				return;
			case BonusType.Freeze:
				if (!BonusHelpFreeze)
				{
					PlayerPrefs.SetInt("BonusHelpFreeze", 1);
					_helpString =
						"This is Freeze Bonus. It gives you one Freeze item. You can use Freeze items to freeze a tower and turn the gravity off for several seconds.";
				}
				break;
			case BonusType.Magnet:
				if (!BonusHelpMagnet)
				{
					PlayerPrefs.SetInt("BonusHelpMagnet", 1);
					_helpString =
						"This is Magnet Bonus. It attracts all blocks to the center of the tower's platform for several seconds.";
				}
				break;
			case BonusType.Plus1Life:
			case BonusType.Plus2Lives:
				if (!BonusHelpLife)
				{
					PlayerPrefs.SetInt("BonusHelpLife", 1);
					_helpString =
						"This is Life Bonus. It gives you one or two Life items. You loose one Life item if a red block is broken. If you run out of Lives the game will be over unless you get more Life items from the Game's Store.";
				}
				break;
			case BonusType.Random:
				if (!BonusHelpRandom)
				{
					PlayerPrefs.SetInt("BonusHelpRandom", 1);
					_helpString =
						"This is Random Bonus. It randomly becomes one of the available bonuses in the game.";
				}
				break;
			case BonusType.ScoreX2:
				if (!BonusHelpScoreX2)
				{
					PlayerPrefs.SetInt("BonusHelpScoreX2", 1);
					_helpString =
						"This is Double Score Bonus. It doubles your score for several seconds.";
				}
				break;
			case BonusType.Shuffle:
				if (!BonusHelpShuffle)
				{
					PlayerPrefs.SetInt("BonusHelpShuffle", 1);
					_helpString =
						"This is Color Mix Bonus. It randomly mixes colors of the blocks.";
				}
				break;
		}

		// With nothing new to explain, once all six flags are set the bonus tutorial is switched
		// off, so later hits return at the first check.
		if (string.IsNullOrEmpty(_helpString))
		{
			if (BonusHelpFreeze && BonusHelpMagnet && BonusHelpLife && BonusHelpRandom && BonusHelpScoreX2 && BonusHelpShuffle)
				PlayerPrefs.SetInt("ShowBonusTutorial", 0);
			return;
		}

		Common.GamePhase = GamePhase.Tutorial;
		_leftButtonString = null;
		_righButtonString = "OK";
		_dialogBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox);
		_dialogBox.Message = _helpString;
		if (!DeviceInfo.IsTablet)
			_dialogBox.Size = new Vector2(40, 40);
		_dialogBox.Show(_leftButtonString, _righButtonString, false, true);
		_dialogBox.RightButtonClicked += delegate
		{
			Common.GamePhase = GamePhase.Play;
		};
	}

	private void GetHelpString()
	{
		// Picks the tip by level and step; levels 3 and 4 ignore the step. A pair not listed
		// leaves the previous strings in place, but _helpStep is still incremented.
		switch (Common.CurrentLevelWithOffset)
		{
			case 1:
				switch (_helpStep)
				{
					case -1:
						_helpString = "Are you sure you want to skip interactive Tutorial?\r\n(You can always see it again using \"Tutorial\" button in the Help menu.)";
						_leftButtonString = "Yes";
						_righButtonString = "No";
						_extraType = ExtraType.None;
						_breakHelpSequence = false;
						break;
					case 0:
						_helpString = "The main goal of the game is to break all blue blocks and save all red blocks.";
						_leftButtonString = "Skip";
						_righButtonString = "Next";
						_extraType = ExtraType.None;
						_breakHelpSequence = false;
						break;
					case 1:
						_helpString = "You can rotate the tower 360 degrees using one finger swipe.";
						_leftButtonString = "Back";
						_righButtonString = "Next";
						_extraType = ExtraType.Rotate;
						_breakHelpSequence = false;
						break;
					case 2:
						_helpString = "You can also zoom the tower in and out using two fingers pinch.";
						_leftButtonString = "Back";
						_righButtonString = "Next";
						_extraType = ExtraType.Zoom;
						_breakHelpSequence = false;
						break;
					case 3:
						_helpString = "Finally you can move the tower up and down using two fingers tap and move.";
						_leftButtonString = "Back";
						_righButtonString = "OK";
						_extraType = ExtraType.Move;
						_breakHelpSequence = false;
						break;
					case 4:
						_helpString = "Now break all blue blocks by touching them with your finger.";
						_leftButtonString = "Back";
						_righButtonString = "OK";
						_extraType = ExtraType.None;
						_breakHelpSequence = false;
						break;
				}
				break;
			case 2:
				switch (_helpStep)
				{
					case -1:
						_helpString = "Are you sure you would like to skip interactive Tutorial?\r\n(You can always see it again using \"Tutorial\" button in the Help menu)";
						_leftButtonString = "Yes";
						_righButtonString = "No";
						_extraType = ExtraType.None;
						_breakHelpSequence = false;
						break;
					case 0:
						_helpString = "You will get +10 score points for every broken blue block.\r\n\r\nDo not break red blocks! You will loose -10 score points if you break a red block and -30 points if the red block is broken via gravity!";
						_leftButtonString = "Skip";
						_righButtonString = "Next";
						_extraType = ExtraType.None;
						_breakHelpSequence = false;
						break;
					case 1:
						_helpString = "You will also loose one Life item if a red block is broken.\r\nIf you run out of Lives the game will be over unless you get more Lives from the Game's Store.";
						_leftButtonString = "Back";
						_righButtonString = "OK";
						_extraType = ExtraType.None;
						_breakHelpSequence = true;
						break;
					case 2:
						_helpString = "Sometimes you will get bonuses raising from the bottom when you break a blue block.\r\nBe quick and catch a bonus by tapping it with your finger!";
						_leftButtonString = null;
						_righButtonString = "OK";
						_extraType = ExtraType.None;
						_breakHelpSequence = true;
						break;
					case 3:
						_helpString = "This is Crystal Bonus. It gives you one more Crystal.\r\n\r\nUse Crystals to get Life and Freeze items in the Game's Store and unlock other level packs.";
						_leftButtonString = null;
						_righButtonString = "Next";
						_extraType = ExtraType.None;
						_breakHelpSequence = false;
						break;
					case 4:
						_helpString = "Play wisely! The less red blocks are broken on the level the more Crystals you earn when the level is completed.\r\n\r\nUse Crystals to get Life and Freeze items in the Game's Store.";
						_leftButtonString = "Back";
						_righButtonString = "Next";
						_extraType = ExtraType.None;
						_breakHelpSequence = false;
						break;
				}
				break;
			case 3:
				_helpString = "Green blocks randomly change their color to red or blue.";
				_leftButtonString = null;
				_righButtonString = "OK";
				_extraType = ExtraType.None;
				_breakHelpSequence = false;
				break;
			case 4:
				_helpString = "You can break two or more blocks at the same time using multi-touch.";
				_leftButtonString = null;
				_righButtonString = "OK";
				_extraType = ExtraType.MultiTouch;
				_breakHelpSequence = false;
				break;
		}
		_helpStep++;
	}

	/// <summary>
	/// Starts the hint animation for the shown tip. The sprites' touch-end handlers, not this
	/// method, then call ShowNextTip.
	/// </summary>
	private void ShowExtra()
	{
		switch (_extraType)
		{
			case ExtraType.Rotate:
				RotateTutorialSprite.Show(-Screen.width * 0.3f, Screen.width * 0.3f, 1);
				break;
			case ExtraType.Zoom:
				// Only the first zoom sprite registers the advance handler, so one touch advances
				// once. The two sprites move in opposite directions.
				ZoomTutorialSprite1.Show(0, -Screen.height * 0.05f, 0.8f);
				ZoomTutorialSprite2.Show(0, Screen.height * 0.05f, 0.8f, false);
				Main.Instance.SetLock(Main.Lock.Zoom);
				break;
			case ExtraType.Move:
				MoveTutorial.Show(Screen.height * 0.2f, -Screen.height * 0.2f, 1.5f);
				Main.Instance.SetLock(Main.Lock.Pan);
				break;
			case ExtraType.MultiTouch:
				// Only the forefinger advances the tutorial, for the same single-advance reason.
				ForeFinger.Show("Stick2(ForeFinger)", true);
				MiddleFinger.Show("Stick2(MiddleFinger)", false);
				break;
		}
	}

	public void ShowNextTip()
	{
		// -2 is reached only by pressing Yes on the skip confirmation (-1, then minus 2 after the
		// bump to 0). Both tutorials are switched off and this object is destroyed.
		if (_helpStep == -2) // help skipped
		{
			PlayerPrefs.SetInt("ShowTutorial", 0);
			PlayerPrefs.SetInt("ShowBonusTutorial", 0);
			Destroy();
			OnTutorialEnded();
			return;
		}

		if (_breakHelpSequence)
		{
			Common.GamePhase = GamePhase.Play;
			OnTutorialEnded();
			return;
		}

		// The level is finished. Level 1 has 5 tips, so after tip 4 _helpStep is 5 and the next
		// call ends here. ShowTutorial is cleared only after level 4, whose number equals the
		// dictionary's count.
		if (_helpStep == _helpSteps[Common.CurrentLevelWithOffset])
		{
			if (Common.CurrentLevelWithOffset == _helpSteps.Count)
				PlayerPrefs.SetInt("ShowTutorial", 0);
			Common.GamePhase = GamePhase.Play;
			OnTutorialEnded();
			return;
		}

		GetHelpString();

		Common.GamePhase = GamePhase.Tutorial;
		// The previous tip's dialog is destroyed before the next one is built.
		if (_dialogBox != null)
			Destroy(_dialogBox.gameObject);
		_dialogBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox);
		_dialogBox.Message = _helpString;

		_dialogBox.LeftButtonClicked += delegate
		{
			// Undoes GetHelpString's bump and goes back one more. From tip 1 (_helpStep 2) this
			// shows tip 0, and from tip 0 (_helpStep 1) it reaches -1, the skip confirmation.
			_helpStep -= 2;
			_breakHelpSequence = false;
			ShowNextTip();
		};
		// After level 2's bonus tip (tip 2, which leaves _helpStep at 3), OK throws a bonus
		// instead of advancing.
		if (_breakHelpSequence && _helpStep == 3 && Common.CurrentLevelWithOffset == 2)
			_dialogBox.RightButtonClicked += Block.ThrowBonus;
		else
			_dialogBox.RightButtonClicked += _extraType == ExtraType.None ? (Action)ShowNextTip : ShowExtra;
		if (!DeviceInfo.IsTablet)
			_dialogBox.Size = new Vector2(40, 40);
		_dialogBox.Show(_leftButtonString, _righButtonString, false, true);
	}

	/// <summary>
	/// The inner Destroy calls pass an argument, so they resolve to Unity's Object.Destroy, not to
	/// this method.
	/// </summary>
	public void Destroy()
	{
		if (_dialogBox != null)
			Destroy(_dialogBox.gameObject);
		if (this.gameObject != null)
			Destroy(gameObject);
		Common.GamePhase = GamePhase.Play;
	}

	/// <summary>
	/// Resumes at the given step, so 2 shows the level's tip 2. Clearing the break flag keeps
	/// ShowNextTip from ending at once.
	/// </summary>
	public void Continue(int helpStep)
	{
		_helpStep = helpStep;
		_breakHelpSequence = false;
		ShowNextTip();
	}

	public void OnTutorialEnded()
	{
		if (TutorialEnded != null)
			TutorialEnded();
	}
}
