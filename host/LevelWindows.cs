// Scene builders: the level's window prefabs (complete, pause, game over) that Main shows, with the
// children their scripts look up. Blank placeholders only.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static Main.UIWindowsHolder LevelWindows()
	{
		return new Main.UIWindowsHolder
		{
			LevelCompleteWindowPrefab = LevelCompletePrefab(),
			PauseWindowWindowPrefab = PausePrefab(),
			GameOverWindowPrefab = GameOverPrefab(),
		};
	}

	/// <summary>
	/// An NGUI button whose clicks reach a UIEventListener (the windows look the listener up).
	/// </summary>
	private static GameObject ListenerButton(string name, GameObject parent, string text, Vector3 position)
	{
		var button = Button(name, parent, text);
		button.transform.localPosition = position;
		button.AddComponent<UIEventListener>();
		return button;
	}

	private static GameObject Window(string name, string title, params string[] buttons)
	{
		var root = Make(name, null);
		Make("Background", root, typeof(UISprite)).transform.localScale = new Vector3(600, 500, 1);
		if (title != null)
			Label("Title", root, title).transform.localPosition = new Vector3(0, 220, 0);
		for (var i = 0; i < buttons.Length; i++)
			ListenerButton(string.Format("{0} {1} btn", i + 1, buttons[i]), root, buttons[i], new Vector3(-210 + 140 * i, -200, 0));
		return root;
	}

	private static LevelCompleteWindow LevelCompletePrefab()
	{
		var root = Window("LevelCompleteWindow", null, "Menu", "Select", "Replay", "Next");
		var table = Make("Table", root, new Vector3(-250, 200, 0), typeof(UITable));
		foreach (var name in new[] { "Level", "LevelResult", "Crystals", "YourScore", "BestScore", "TotalScore" })
			Label(name, table).transform.localScale = new Vector3(30, 30, 1);
		foreach (var name in new[] { "2PerfectCompletionHint", "3LastLevelHint", "HighscoreBanner" })
			Make(name, root, new Vector3(0, 120, 0), typeof(UISprite));
		// Three normal crystals for the first pack, six small ones for the others, each over its
		// silhouette, with flares and particles.
		for (var i = 0; i < 9; i++)
		{
			var small = i >= 3;
			var position = small ? new Vector3(-150 + 60 * (i - 3), 60, 0) : new Vector3(-120 + 120 * i, 60, 0);
			Make(small ? "Sprite (CrystalSilhouette) Small" : "Sprite (CrystalSilhouette)", root, position, typeof(UISprite));
			var crystal = Make(small ? "CrystalSmall" + (i - 2) : "Crystal" + (i + 1), root, position);
			crystal.transform.localScale = Vector3.one * (small ? 40 : 80);
			crystal.AddComponent<CrystalAward>().CrystalSize = small ? CrystalAward.Size.Small : CrystalAward.Size.Normal;
			Make("Flare", crystal, typeof(Animation));
			Make("Particles", crystal, typeof(ParticleSystem));
		}
		var window = root.AddComponent<LevelCompleteWindow>();
		window.CrystalTones = new[] { Clip("CrystalTone1", 0.5f), Clip("CrystalTone2", 0.5f), Clip("CrystalTone3", 0.5f) };
		window.PerfectVoice = Clip("PerfectVoice", 1.5f);
		window.HighscoreVoice = Clip("HighscoreVoice", 1.5f);
		window.LevelCompleteSound = Clip("LevelComplete", 2f);
		Prefab(root);
		return window;
	}

	private static GameOverWindow GameOverPrefab()
	{
		var root = Window("GameOverWindow", "Game Over", "Menu", "Select", "Replay", "Store");
		var window = root.AddComponent<GameOverWindow>();
		Prefab(root);
		return window;
	}

	/// <summary>
	/// The pause menu: level caption, Resume, the Music, Sounds, Opacity and Quiz toggles (each
	/// with its red cross) and the Levels, Menu and Store exits.
	/// </summary>
	private static PauseWindow PausePrefab()
	{
		var root = Make("PauseWindow", null);
		Make("Background", root, typeof(UISprite)).transform.localScale = new Vector3(400, 500, 1);
		var window = root.AddComponent<PauseWindow>();
		window.LevelLabel = Label("LevelLabel", root);
		window.LevelLabel.transform.localPosition = new Vector3(0, 200, 0);
		Func<string, float, float, UIButton> button = (text, x, y) =>
		{
			var go = Button("Pause" + text, root, text);
			go.transform.localPosition = new Vector3(x, y, 0);
			return go.GetComponent<UIButton>();
		};
		window.Resume = button("Resume", 0, 120);
		window.Music = button("Music", -90, 40);
		window.Sounds = button("Sounds", 0, 40);
		window.Opacity = button("Opacity", 90, 40);
		window.Quiz = button("Quiz", 90, -20);
		foreach (var toggle in new[] { window.Music, window.Sounds, window.Opacity, window.Quiz })
			Make("Sprite (RedCross)", toggle.gameObject, typeof(UISprite));
		window.Levels = button("Levels", 0, -80);
		window.MainMenu = button("Menu", 0, -140);
		window.Store = button("Store", 0, -200);
		Prefab(root);
		return window;
	}
}
