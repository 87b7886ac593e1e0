/*
 * Runs the end-of-level results popup. The static Show method instantiates the window, fills its
 * score and crystal fields and records an analytics event. Awake then collects the scene's crystal
 * awards, and Start fills the labels, wires the buttons and slides the window in. Start then
 * launches AnimateCrystals, which counts the crystal label up and, through Animate, pops each
 * earned crystal in. After a perfect result or a new high score, Start plays a voice clip and runs
 * banner effects. A button click stores Result, raises ButtonClicked and hides the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LevelCompleteWindow : MonoBehaviour
{
    private const string IsPerfectCompleteHintShownKey = "IsPerfectCompleteHintShown";
    public AudioClip[] CrystalTones = new AudioClip[3];
    public AudioClip PerfectVoice;
    public AudioClip HighscoreVoice;
    public AudioClip LevelCompleteSound;

    /// <summary>
    /// These sequences are deferred LINQ queries over the list built in Awake. Each enumeration or
    /// ElementAt call re-sorts the crystals by name, so crystals are revealed in name order.
    /// </summary>
    private IEnumerable<CrystalAward> _crystals;
    private IEnumerable<CrystalAward> _crystalsSmall;
    private IEnumerable<CrystalAward> _crystalsNormal;
    private Vector3 _normalScale;
    /// <summary>
    /// Requires at least one crystal of the chosen size in the scene, or First throws. Animate
    /// grows crystals back to this scale after Start shrinks them to zero.
    /// </summary>
    private int _completionQuality;
    private int _initialCompletionQuality;
    private int _crystalsDelta;
    private int _yourScore;
    private int _bestScore;
    private int _totalScore;

    private UILabel _crystalsLabel;
    private bool _isHighScore;
    private Transform _highscoreBanner;
    private int _crystalsOld;

    public event Action<LevelCompleteWindow> ButtonClicked;

    /// <summary>
    /// Awake runs inside AddChild in Show, before Show assigns the score fields. So only scene
    /// lookups belong here, not reads of those fields.
    /// </summary>
    void Awake()
    {
        var crystalAwards = FindObjectsOfType(typeof(CrystalAward)).Cast<CrystalAward>().ToList();
        _crystalsNormal = crystalAwards.OrderBy(c => c.name).Where(c => c.CrystalSize == CrystalAward.Size.Normal);
        _crystalsSmall = crystalAwards.OrderBy(c => c.name).Where(c => c.CrystalSize == CrystalAward.Size.Small);
        _crystals = Common.IsComplexLevelPack ? _crystalsSmall : _crystalsNormal;
        _normalScale = _crystals.First().transform.localScale;

    }

    IEnumerator Start ()
	{
	    Audio.Instance.PlayAudioClip(LevelCompleteSound, Vector3.zero);

        // Crystals start hidden at zero scale so that Animate can grow each one from nothing.
        foreach (var crystal in _crystals)
	    {
            crystal.transform.localScale = Vector3.zero;
            crystal.gameObject.SetActiveRecursively(false);
	    }

        transform.FindChildRecursively("Level").GetComponent<UILabel>().text = string.Format("Level {0}-{1} completed",
                                                  (int) Common.CurrentLevelPack + 1, Common.CurrentLevel);
        _crystalsLabel = transform.FindChildRecursively("Crystals").GetComponent<UILabel>();
	    _crystalsLabel.text = string.Format("Crystals: {0}", _crystalsOld);
        transform.FindChildRecursively("YourScore").GetComponent<UILabel>().text = string.Format("Your score: {0}",
                                                                                                  _yourScore);
        transform.FindChildRecursively("BestScore").GetComponent<UILabel>().text = string.Format("Best score: {0}",
                                                                                                  _bestScore);
        transform.FindChildRecursively("TotalScore").GetComponent<UILabel>().text = string.Format("Total score: {0}",
                                                                                                      _totalScore);

        var levelResultText = string.Empty;
	    // Complex packs grade out of 6 crystals and normal packs out of 3. In a normal pack, a
	    // quality of 0 matches no case, so the result text stays empty.
	    if (Common.IsComplexLevelPack)
	    {
    	    if (_completionQuality == 6)
    	        levelResultText = "Excellent!";
    	    else if (_completionQuality >= 3)
    	        levelResultText = "Good.";
    	    else
    	        levelResultText = "Not Bad...";
	    }
	    else
	    {
	        switch (_completionQuality)
	        {
                case 3: 
                    levelResultText = "Excellent!";
                    break;
                case 2:
                    levelResultText = "Good.";
                    break;
                case 1: 
                    levelResultText = "Not Bad...";
                    break;
            }
	    }

        transform.FindChildRecursively("LevelResult").GetComponent<UILabel>().text = levelResultText;

	    transform.FindChildRecursively("1 Menu btn").GetComponent<UIEventListener>().onClick += go => DoButtonClicked(Results.MainMenu);
        transform.FindChildRecursively("2 Select btn").GetComponent<UIEventListener>().onClick += go => DoButtonClicked(Results.SelectLevel);
        transform.FindChildRecursively("3 Replay btn").GetComponent<UIEventListener>().onClick += go => DoButtonClicked(Results.Replay);

	    // Each branch hides the silhouettes and disables the crystals of the size not in use, so
	    // only one crystal row is visible.
	    if (Common.IsComplexLevelPack)
	    {
	        var crystalSilhouettes = transform.FindChildsRecursively("Sprite (CrystalSilhouette)");
            foreach (var crystalSilhouette in crystalSilhouettes)
                crystalSilhouette.gameObject.SetActiveRecursively(false);

	        foreach (var crystal in _crystalsNormal)
                crystal.Enabled = false;

	    }
	    else
	    {
            var crystalSilhouettes = transform.FindChildsRecursively("Sprite (CrystalSilhouette) Small");
            foreach (var crystalSilhouette in crystalSilhouettes)
                crystalSilhouette.gameObject.SetActiveRecursively(false);
            foreach (var crystal in _crystalsSmall)
                crystal.Enabled = false;
        }

		transform.FindChildRecursively("4 Next btn").GetComponent<UIEventListener>().onClick += go => DoButtonClicked(Results.Next);

        transform.FindChildRecursively("3LastLevelHint").gameObject.SetActiveRecursively(false);

        _highscoreBanner = transform.FindChildRecursively("HighscoreBanner").GetComponent<Transform>();
        _highscoreBanner.gameObject.SetActiveRecursively(false);

        transform.FindChildRecursively("2PerfectCompletionHint").gameObject.SetActiveRecursively(false);

        // Runs after the hint and banner children are deactivated, so the table lays out only the
        // rows still shown.
        transform.FindChildRecursively("Table").GetComponent<UITable>().Reposition();

        // Slides the window in from 1000 units below its current position. The one-second wait
        // lets that finish before crystals appear.
        HOTween.From(transform, 1, new TweenParms().Prop("localPosition", new Vector3(0, -1000, 0)).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(1f);

        // Read before AnimateCrystals, whose first step already lowers _crystalsDelta.
        var isFullPerfect = Common.IsComplexLevelPack ? _crystalsDelta == 6 : _crystalsDelta == 3;
        if (_crystalsDelta > 0 || _completionQuality > 0)
            StartCoroutine(AnimateCrystals());

        if (isFullPerfect)
        {
            Audio.Instance.PlayAudioClip(PerfectVoice, new Vector3());
            // The high-score effects wait until the perfect-voice clip has finished, so the two
            // voices do not overlap.
            yield return new WaitForSeconds(PerfectVoice.length);
        }

        if (_isHighScore && !Common.CurrentLevelIsFirstTime)
        {
            Audio.Instance.PlayAudioClip(HighscoreVoice, new Vector3());
            _highscoreBanner.gameObject.SetActiveRecursively(true);
            // The banner falls in from ten times its scale and 2.5 times its offset over the
            // voice's length.
            HOTween.From(_highscoreBanner, 
                HighscoreVoice.length, 
                new TweenParms().Prop("localScale", Vector3.one*10f).Ease(EaseType.EaseInCubic));
            HOTween.From(_highscoreBanner,
                HighscoreVoice.length,
                new TweenParms().Prop("localPosition", _highscoreBanner.localPosition * 2.5f).Ease(EaseType.EaseInCubic));

            yield return new WaitForSeconds(HighscoreVoice.length);
            
            // A short pulse: the window shrinks to 95% and returns, the yoyo loop running twice.
            HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one*0.95f).Loops(2, LoopType.YoyoInverse));
        }
    }

    /// <summary>
    /// Each pass is one half-second tick with one tone. Both counters drop by one per pass and may
    /// go below zero; the loop stops when neither is positive. The label rises only while
    /// _crystalsDelta is positive, and crystals appear only while _completionQuality is positive.
    /// </summary>
    private IEnumerator AnimateCrystals()
    {
        var normalScale = _crystalsLabel.transform.localScale;
        var tonesCounter = 0;
        var counter = 0;
        do
        {
            if (_crystalsDelta > 0)
            {
                _crystalsLabel.text = string.Format("Crystals: {0}", ++_crystalsOld);
                HOTween.To(_crystalsLabel.transform, 0.25f,
                       new TweenParms().Prop("localScale", normalScale * 1.3f).Loops(2, LoopType.YoyoInverse));
            }

            if (_completionQuality > 0)
                    StartCoroutine(Animate(_crystals.ElementAt(counter++)));

            _completionQuality--;
            _crystalsDelta--;

            // Complex packs with more than three crystals pack two crystals into some ticks, so 4
            // to 6 crystals take three ticks. For example, quality 6 leaves 5, 3 and 1 after each
            // first step; all are odd, so every tick shows a pair. Quality 5 gives pairs, pairs,
            // then one. Quality 4 doubles only the first tick.
            if (Common.IsComplexLevelPack && _initialCompletionQuality > 3)
            {
                var isDouble = (_initialCompletionQuality == 6 && _completionQuality % 2 == 1) ||
                   (_initialCompletionQuality == 4 && _completionQuality == 3) ||
                   (_initialCompletionQuality == 5 && _completionQuality % 2 == 0);

                if (isDouble)
                {
                    if (_crystalsDelta > 0)
                    {
                        _crystalsLabel.text = string.Format("Crystals: {0}", ++_crystalsOld);
                        _crystalsDelta--;
                    }

                    if (_completionQuality > 0)
                    {
                        StartCoroutine(Animate(_crystals.ElementAt(counter++)));
                        _completionQuality--;
                    }
                }
            }

            // tonesCounter rises once per tick, so successive ticks play successive entries of
            // CrystalTones.
            Audio.Instance.PlayAudioClip(CrystalTones[tonesCounter++], new Vector3());
            yield return new WaitForSeconds(0.5f);
        } while (_crystalsDelta > 0 || _completionQuality > 0);
    }

    private IEnumerator Animate(UnityEngine.Component crystal)
    {
        crystal.gameObject.SetActiveRecursively(true);

        iTween.ScaleTo(crystal.gameObject, iTween.Hash("scale", _normalScale, "time", 1, "easeType", iTween.EaseType.easeOutElastic));
        // The short delay lets the crystal start growing before the particle burst fires.
        yield return new WaitForSeconds(0.1f);

        var particles = crystal.transform.GetComponentInChildren<ParticleSystem>();
        // Emits 18 particles when Common.Transparency is set, otherwise 6. Requires a
        // ParticleSystem under the crystal.
        particles.Emit(Common.Transparency ? 18 : 6);       
    }

    /// <summary>
    /// The window's Start runs after this method returns, so the fields set here are already in
    /// place when Start reads them.
    /// </summary>
    public static LevelCompleteWindow Show(LevelCompleteWindow prefab, UIPanel uiPanel, int completionQuality, int crystalsDelta, int yourScore, int bestScore, int totalScore, bool isHighScore, bool isLastLevel)
    {
        var window = NGUITools.AddChild(uiPanel.gameObject, prefab.gameObject).GetComponent<LevelCompleteWindow>();
        window.transform.localPosition = new Vector3(0, 0, 860);
        window._completionQuality = completionQuality;
        window._initialCompletionQuality = completionQuality;
        window._crystalsDelta = crystalsDelta;
        window._yourScore = yourScore;
        window._bestScore = bestScore;
        window._totalScore = totalScore;
        window._isHighScore = isHighScore;

        Flurry.LogEventWithParameters("Level_Completed",
                                  new Dictionary<string, string>
                                      {
                                          {"Level", Common.CurrentLevelWithOffset.ToString()},
                                          {"CrystalsEarned", completionQuality.ToString()},
                                          {"Crystals", Common.Crystals.ToString()},
                                          {"Score", Common.CurrentLevelScore.ToString()}
                                      });

        // The label starts at the old total and counts up to the current one. For example, with
        // Common.Crystals 20 and crystalsDelta 3 it starts at 17 and AnimateCrystals steps it to
        // 20.
        window._crystalsOld = crystalsDelta > 0 ? Common.Crystals - crystalsDelta : Common.Crystals;
        return window;
    }

    private static bool IsPerfectCompleteHintShown
    {
        get { return PlayerPrefs.GetInt(IsPerfectCompleteHintShownKey, 0) != 0; }
        set { PlayerPrefs.SetInt(IsPerfectCompleteHintShownKey, value ? 1 : 0); }
    }

    private void Hide() { gameObject.SetActiveRecursively(false); }
    /// <summary>
    /// Result is set before the event is raised, so handlers can read which button was pressed. The
    /// window hides only after all handlers return.
    /// </summary>
    private void DoButtonClicked(Results result) { Result = result; if (ButtonClicked != null) ButtonClicked(this); Hide(); }

    public Results Result { get; private set; }

    public enum Results { MainMenu, SelectLevel, Replay, Next }
}
