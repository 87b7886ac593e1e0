/*
 * Logs a level-failed analytics event, adds the game-over window under a UI panel, and turns a
 * click on one of four buttons into a stored Result, a ButtonClicked event and hiding the window.
 * Callers take the window from Show and read Result in their ButtonClicked handler.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameOverWindow : MonoBehaviour {
    public event Action<GameOverWindow> ButtonClicked;
    public enum Results {
        MainMenu,
        SelectLevel,
        Replay,
        Store,
    }
    public Results Result {
        get;
        private set;
    }

    void Start () {
        transform.FindChildRecursively("1 Menu btn").GetComponent<UIEventListener>().onClick += go=> {
            DoButtonClicked(Results.MainMenu);
        };
        transform.FindChildRecursively("2 Select btn").GetComponent<UIEventListener>().onClick += go=> {
            DoButtonClicked(Results.SelectLevel);
        };
        transform.FindChildRecursively("3 Replay btn").GetComponent<UIEventListener>().onClick += go=> {
            DoButtonClicked(Results.Replay);
        };
        transform.FindChildRecursively("4 Store btn").GetComponent<UIEventListener>().onClick += go=> {
            DoButtonClicked(Results.Store);
        };

        // Slides the window in over one second from 1000 units below its placed position, with an
        // overshooting ease.
        HOTween.From(transform, 1, new TweenParms()
            .Prop("localPosition", new Vector3(0, -1000, 0))
            .Ease(EaseType.EaseOutBack));
    }

    void DoButtonClicked(Results result) {
        // Result is set before the event is raised so that handlers read the clicked choice.
        Result = result;
        if (ButtonClicked != null)
            ButtonClicked(this);
        Hide();
    }

    void Hide() {
        gameObject.SetActiveRecursively(false);
    }

    public static GameOverWindow Show(GameOverWindow prefab, UIPanel uiPanel) {
    	string EVENT_NAME = "Level_Failed";
    	var parameters = new Dictionary<string, string>();
		parameters.Add("Level", Common.CurrentLevelWithOffset.ToString());
		Flurry.LogEventWithParameters(EVENT_NAME, parameters);

        // Creates a copy of the prefab as a child of the panel; the copy's Start then wires its
        // buttons.
        var gui = NGUITools.AddChild(uiPanel.gameObject, prefab.gameObject);
        return gui.GetComponent<GameOverWindow>();
    }
}
