/*
 * A dialog box holding achievements and leaderboards buttons. Awake finds the buttons by name,
 * hooks their clicks and hides them. Show reveals them and opens the box titled for Game Center.
 * Each click plays the click sound, then raises its event if anyone has subscribed.
 */
using System;
using UnityEngine;

public class GameCenterBox : DialogBox
{
    private GameObject _achievementsButton;
    private GameObject _leaderboardsButton;

    public event Action LeaderboardsButtonClick;

    public event Action AchievementsButtonClick;

    protected new void Awake()
    {
        // The base Awake runs first, so the labels, table and transparent widgets are set up as
        // for any box before the buttons are looked up.
        base.Awake();
        _achievementsButton = transform.FindChildRecursively("AchievementsButton").gameObject;
        _leaderboardsButton = transform.FindChildRecursively("LeaderboardsButton").gameObject;

        UIEventListener.Get(_achievementsButton).onClick += OnAchievementsButtonClick;
        UIEventListener.Get(_leaderboardsButton).onClick += OnLeaderboardsButtonClick;
        _achievementsButton.SetActiveRecursively(false);
        _leaderboardsButton.SetActiveRecursively(false);
    }

    public void Show()
    {
        _achievementsButton.SetActiveRecursively(true);
        _leaderboardsButton.SetActiveRecursively(true);
        Title = "Game Center";
        // No left button; "Done" is the dismiss text on the right.
        Show(null, "Done");
    }

    #region HUDUI publishers

    private void OnLeaderboardsButtonClick(GameObject go)
    {
        Audio.Click();
        if (LeaderboardsButtonClick != null)
        {
            LeaderboardsButtonClick();
        }
    }

    private void OnAchievementsButtonClick(GameObject go)
    {
        Audio.Click();
        if (AchievementsButtonClick != null)
        {
            AchievementsButtonClick();
        }
    }

    #endregion
}
