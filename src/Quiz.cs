/*
 * Runs the tower-name quiz for the current level through a single Instance: ShowQuiz asks once
 * whether to play, goes straight to the three-choice tower dialog, or does nothing, depending on
 * the stored QuizEnabled preference. Every dialog button acts half a second after its click. An OK
 * answer is compared with the real tower name; a match adds crystals, marks the level as solved
 * and shows the name in the pause window. Each judged answer is logged to Flurry before a result
 * notice appears. The game phase is Pause while a dialog is up and goes back to Play when one is
 * dismissed.
 */
using System;
using UnityEngine;

public class Quiz : MonoBehaviour
{
    public int TowerNumber;

    public static Quiz Instance { get; set; }

    private CheckboxDialogBox _quizProposalCBDB;

    private DialogBox         _notificationDialogBox;

    private bool              _isCorrectName;

    private bool              _isEmptyName;

    private TowerDialogBox    _towerDialogBox;

    private string[]          _answers;

    public string TowerName
    {
        get
        {
            return GetTowerName(TowerNumber);
        }
    }

    /// <summary>
    /// A tower's name is the Description of the enum member whose number equals the level, and 0
    /// means the current level: with CurrentLevelWithOffset 12, level 0 parses "12" to the member
    /// numbered 12. Any other level pack gives an empty string, which makes ShowQuiz do nothing.
    /// </summary>
    private string GetTowerName(int levelNumber)
    {
        switch (Common.CurrentLevelPack)
        {
            case LevelPack.USATowers:
                
                return
                    EnumDescription.GetAttributes(
                        ((USATowerNames) Enum.Parse(typeof (USATowerNames), (levelNumber == 0 ? Common.CurrentLevelWithOffset : levelNumber).ToString())))
                                   .Description;

            case LevelPack.WorldTowers:
                return
                    EnumDescription.GetAttributes(
                        ((WorldTowerNames)Enum.Parse(typeof(WorldTowerNames), (levelNumber == 0 ? Common.CurrentLevelWithOffset : levelNumber).ToString())))
                                   .Description;
            default:
                return string.Empty;
        }
    }

    private void Awake()
    {
        // The first Quiz becomes Instance; any later one removes only this component and leaves
        // its GameObject alive.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Start()
    {
        // The pause window shows the tower name on a new line only once this level's quiz is
        // solved.
        PauseWindow.AdditionalTowerName = IsSolved(Common.CurrentLevelWithOffset) ? string.Format("\n {0}", TowerName) : string.Empty;

        var scale = Vector2.one;

        // On phones, dialogs scale by 1.5 on iOS and 1.2 on Android; tablets and other platforms
        // keep a scale of 1.
        if(!DeviceInfo.IsTablet)
        {
            switch (DeviceInfo.PlatformType)
            {
                case Platform.IOS:
                scale = Vector2.one*1.5f;
                break;

                case Platform.Android:
                scale = Vector2.one * 1.2f;
                break;
            }  
        }

        _quizProposalCBDB = GUIFactory.Instance.Get<CheckboxDialogBox>(GUIFactory.Instance.CheckboxDialogBox,
                                                              Vector3.zero, scale);

        _towerDialogBox = GUIFactory.Instance.Get<TowerDialogBox>(GUIFactory.Instance.TowerDialogBox,
                                                              new Vector2(0, 100), scale);

        _notificationDialogBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox,
                                                              Vector3.zero, scale);

        // Each handler runs half a second after the click through DelayedStart, not at once.
        _notificationDialogBox.RightButtonClicked += () =>
        {
            this.DelayedStart(OnNotificationDialogBoxOnRightButtonClicked, 0.5f);
        };

        _towerDialogBox.RightButtonClicked += () =>
        {
            this.DelayedStart(OnTowerDialogBoxOnRightButtonClicked, 0.5f);
        };

        _towerDialogBox.LeftButtonClicked += () =>
        {
            this.DelayedStart(OnTowerDialogBoxOnLeftButtonClicked, 0.5f);
        };

        _quizProposalCBDB.LeftButtonClicked += () =>
        {
            this.DelayedStart(OnQuizProposalCBDBOnLeftButtonClicked, 0.5f);
        };

        _quizProposalCBDB.RightButtonClicked += () =>
        {
            this.DelayedStart(OnQuizProposalCBDBOnRightButtonClicked, 0.5f);
        };
    }

    private void OnQuizProposalCBDBOnRightButtonClicked()
    {
        Common.GamePhase = GamePhase.Play;
        // No: play resumes, and the choice is stored only when the checkbox is ticked, so without
        // it the proposal comes back at the next ShowQuiz.
        if (_quizProposalCBDB.IsChecked)
        {
            Common.QuizEnabled = false;
            PlayerPrefs.SetInt("QuizEnabled", Common.QuizEnabled ? 1 : 0); 
        }
    }

    private void OnQuizProposalCBDBOnLeftButtonClicked()
    {
        Common.GamePhase = GamePhase.Play;

        if (_quizProposalCBDB.IsChecked)
        {
            Common.QuizEnabled = true;
            PlayerPrefs.SetInt("QuizEnabled", Common.QuizEnabled ? 1 : 0);
        }

        // ShowTower sets the phase back to Pause right after Play is set above.
        ShowTower();
    }

    private void OnNotificationDialogBoxOnRightButtonClicked()
    {
        // An empty answer reopens the same choices, because _answers is kept; a judged answer
        // resumes play.
        if (_isEmptyName)
        {
            ShowTower();
        }
        else
        {
            Common.GamePhase = GamePhase.Play;
        }
    }

    private void OnTowerDialogBoxOnLeftButtonClicked()
    {
        Common.GamePhase = GamePhase.Play;
        if (_towerDialogBox.IsChecked)
        {
            Common.QuizEnabled = false;
            PlayerPrefs.SetInt("QuizEnabled", Common.QuizEnabled ? 1 : 0); 
        }
        Main.IsQuizShowing = false;
    }

    private void OnTowerDialogBoxOnRightButtonClicked()
    {
        Common.GamePhase = GamePhase.Play;

        Main.IsQuizShowing = false;

        // With the checkbox ticked the quiz is switched off, and the answer is neither judged nor
        // logged.
        if (_towerDialogBox.IsChecked)
        {
            Common.QuizEnabled = false;
            PlayerPrefs.SetInt("QuizEnabled", Common.QuizEnabled ? 1 : 0);

            return;
        }

        _isEmptyName = string.IsNullOrEmpty(_towerDialogBox.Answer);

        // Exact, case-sensitive string match against the real name.
        if (TowerName == _towerDialogBox.Answer)
        {
            Common.AddCollectedCrystals(Constants.Game.CrystalsForQuiz);
            Common.SaveCrystalStatsAtLevelStart(); 
            HUDUI.CrystalChanged();
            // Uses the same key that IsSolved reads, for example "12_QuizSolved" for level 12, so
            // the name shows in the pause window from now on.
            PlayerPrefs.SetInt(string.Format("{0}_QuizSolved", Common.CurrentLevelWithOffset), 1);
            PauseWindow.AdditionalTowerName = IsSolved(Common.CurrentLevelWithOffset) ? string.Format("\n {0}", TowerName) : string.Empty;
            _isCorrectName = true;
        }
        else
        {
            _isCorrectName = false;
        }

        var eventName = "Quiz";
        var parameters = new System.Collections.Generic.Dictionary<string, string>();
        parameters.Add("Level", Common.CurrentLevelWithOffset.ToString());
        // Guessed is the bool's text, True or False.
        parameters.Add("Guessed", _isCorrectName.ToString());
        Flurry.LogEventWithParameters(eventName, parameters);

        ShowHelp();
    }

    public static bool IsSolved(int level)
    {
        return PlayerPrefs.GetInt(string.Format("{0}_QuizSolved", level), 0) == 1;
    }

    public void ShowHelp()
    {
        Common.GamePhase = GamePhase.Pause;

        _notificationDialogBox.Title = "Tower Quiz";
        // The empty check comes first: an empty answer asks the player to pick a tower, whatever
        // _isCorrectName holds.
        if (!_isEmptyName)
        {
            _notificationDialogBox.Message = _isCorrectName
                                                 ? "Great! Correct answer - you earned one Crystal!"
                                                 : "Wrong name - try again next time.";         
        }
        else
        {
            _notificationDialogBox.Message = "Select correct tower";
        }
        // Only the right button, labelled OK, is shown; its handler either reopens the choices or
        // resumes play.
        _notificationDialogBox.IsShowLeftButton = false;
        _notificationDialogBox.Show("SKIP","OK", false);
    }

    public void ShowQuiz()
    {
        if (string.IsNullOrEmpty(Instance.TowerName))
        {
            return;
        }

        Common.CurrentLevelQuizAsked = true;

        // Three stored states: enabled goes straight to the choices, disabled skips the quiz, and
        // no key yet asks first.
        if (PlayerPrefs.HasKey("QuizEnabled") && Common.QuizEnabled)
        {
            ShowTower();
            return;
        }

        if (PlayerPrefs.HasKey("QuizEnabled") && !Common.QuizEnabled)
        {
            return;
        }

        if(!PlayerPrefs.HasKey("QuizEnabled"))
        { 
            Common.GamePhase = GamePhase.Pause;

            _quizProposalCBDB.Title = "Tower Quiz";
            _quizProposalCBDB.Message = "Would you like to earn more Crystals by guessing the name of the tower?";
            _quizProposalCBDB.Show("YES", "NO", "Do not show again", false);
        }
    }

    public void ShowTower()
    {
        Common.GamePhase = GamePhase.Pause;

        // The choices are built once per Quiz and reused, so reopening after an empty answer keeps
        // the same order.
        if (_answers == null)
        {
            _answers = new string[3];

            // Three distinct slots from 0 to 2. Each slot is derived from the previous one, so the
            // real name lands in a random position. The first call cleans the shared history, so
            // values left from an earlier quiz cannot use up the three slots.
            var positions = new[]{ UnityEngine.Random.Range(0, 3), 0,0};

            positions[1] = MonoBehaviourExtensions.GetNextRandom(positions[0], 0, 3, true);
            positions[2] = MonoBehaviourExtensions.GetNextRandom(positions[1], 0, 3, false);

            _answers[positions[0]] = TowerName;

            // Decoys are other tower numbers from LevelPackOffset + 1 to LevelPackOffset +
            // LevelsCount; the first starts from this tower's number with the history cleaned, the
            // second from the first decoy.
            var towerNumber = MonoBehaviourExtensions.GetNextRandom(Instance.TowerNumber, Common.LevelPackOffset+1, Common.LevelPackOffset + Common.LevelsCount, true);
            _answers[positions[1]] = GetTowerName(towerNumber);

            towerNumber = MonoBehaviourExtensions.GetNextRandom(towerNumber, Common.LevelPackOffset + 1, Common.LevelPackOffset + Common.LevelsCount, false);
            _answers[positions[2]] = GetTowerName(towerNumber);      
        }

        _towerDialogBox.Title = "Select Correct Name";
        _towerDialogBox.Message = string.Empty;
        _towerDialogBox.Show("SKIP", "OK",
            _answers[0], _answers[1], _answers[2], false, DeviceInfo.IsTablet ? 80 : 100);

        // Cleared again by either tower dialog button.
        Main.IsQuizShowing = true;
    }
}
