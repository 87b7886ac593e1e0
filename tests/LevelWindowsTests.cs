using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Level end and in-level windows. Level 5 (pack 1) has Blue1..Blue8, Red1..Red3 and Green1. The
/// tutorials are off. HUD buttons ignore a click while the pointer is over a block, so the sky
/// (Flare) is clicked first.
/// </summary>
public class LevelWindowsTests
{
	private static readonly string[] Start = { "wait 2", "click MenuContinue", "wait 3" };

	private static Session Level(int level, int lives = 10)
	{
		var s = new Session();
		s.Set("NextLevel", level).Set("ShowTutorial", 0).Set("ShowBonusTutorial", 0).Set("CollectedLives", lives).Set("Version", 2f);
		return s;
	}

	private static string[] Commands(params string[] commands)
	{
		return Start.Concat(commands).ToArray();
	}

	/// <summary>
	/// Plays a level in this process through the host's Player; lines gets what it prints.
	/// </summary>
	private static void InLevel(Session s, Action<Player, List<string>> play)
	{
		var lines = new List<string>();
		s.InProcess(Start, lines.Add, player => play(player, lines));
	}

	/// <summary>
	/// Level 60 is the last of pack 1 (Blue1..Blue4, stars: 3 less the falls); level 61 opens pack 2
	/// (Blue1..Blue7, two reds; stars: 6 without falls, else by the share of reds saved). Green1
	/// turns blue or red at random: the second tap breaks it either way (a red: a fall).
	/// </summary>
	[Theory]
	[InlineData(60, 4, "4 Next btn", "SelectLevelPack")]
	[InlineData(61, 7, "4 Next btn", "Level062")]
	public void LevelCompletePaysNewStarsSavesProgressAndItsButtonsLeave(int level, int blues, string button, string scene)
	{
		using var s = Level(level);
		s.Set(level + "_Stars", 1).Set(level + "_Score", 5).Set("CollectedCrystals", 4).Set("QuizEnabled", 0);
		var clicks = Enumerable.Range(1, blues).Select(i => "click Blue" + i).Concat(new[] { "click Green1", "wait 0.5", "click Green1", "show" });
		var watch = Enumerable.Range(0, 30).SelectMany(i => new[] { "wait 0.3", "show" });
		s.Run(Commands(clicks.Concat(watch).Concat(new[] { "click " + button, "wait 2" }).ToArray()));
		var falls = s.Output.Contains("LivesLabel: 9") ? 1 : 0;
		var best = level > 60 ? 6 : 3;
		var stars = level > 60 ? (falls == 0 ? 6 : 3) : 3 - falls;
		var score = 10 * blues + (falls == 0 ? 10 : -10);
		var shows = s.Output.Split(string.Format("Scene: Level{0:000}", level)).Skip(1).ToArray();
		Assert.DoesNotContain("completed", shows[0]);
		// The crystals count up from 4 by the stars above the best of 1.
		var counts = s.Lines.Where(l => l.StartsWith("Crystals: Crystals: ")).Select(l => int.Parse(l.Substring(20))).Distinct().ToList();
		Assert.Equal(4, counts.First());
		Assert.Equal(4 + stars - 1, counts.Last());
		Assert.Equal(counts.OrderBy(c => c), counts);
		var last = shows.Last();
		Assert.Contains(string.Format("Level: Level {0}-{1} completed", level > 60 ? 2 : 1, level > 60 ? level - 60 : level), last);
		Assert.Contains("LevelResult: " + (stars == best ? "Excellent!" : "Good."), last);
		Assert.Contains("YourScore: Your score: " + score, last);
		Assert.Contains("BestScore: Best score: " + score, last);
		Assert.Contains("TotalScore: Total score: " + score, last);
		Assert.Equal("Load scene: " + scene, s.Lines.Last(l => l.StartsWith("Load scene:")));
		Assert.Equal(stars, s.GetInt(level + "_Stars"));
		Assert.Equal(score, s.GetInt(level + "_Score"));
		Assert.Equal(level + 1, s.GetInt("NextLevel"));
		Assert.True(s.HasKey((level + 1) + "_Stars"));
	}

	[Fact]
	public void LosingTheLastLifeDimsTheLightBlowsUpTheBlocksAndOffersGameOverButtons()
	{
		using var s = Level(5, 1);
		InLevel(s, (player, lines) =>
		{
			var light = Camera.main.transform.Find("MainLight").light;
			Assert.Equal(1, light.intensity);
			player.Command("click Red1");
			Assert.Equal(0.5f, light.intensity);
			Assert.Contains("Flurry: Level_Failed {Level=5}", lines);
			player.Command("wait 4");
			Assert.Empty(Block.GetBlocks());
			var show = Player.Show();
			Assert.Contains("Title: Game Over", show);
			Assert.DoesNotContain(show, l => l.StartsWith("ScoreLabel"));
			player.Command("click 4 Store btn");
			player.Command("wait 2");
			Assert.Equal("Load scene: Store", lines.Last(l => l.StartsWith("Load scene:")));
		});
	}

	/// <summary>
	/// A first completion without a fall earns the pack's full three crystals: the perfect voice
	/// plays. Green1 is tapped until it breaks or turns red (kept).
	/// </summary>
	[Fact]
	public void AFirstPerfectCompletionPlaysThePerfectVoice()
	{
		using var s = Level(5);
		InLevel(s, (player, lines) =>
		{
			for (var i = 1; i <= 8; i++)
				player.Command("click Blue" + i);
			player.Command("click Green1");
			if (GameObject.Find("Green1").tag == "BlueFigure")
				player.Command("click Green1");
			var heard = false; // a one-shot sound lasts as long as its clip
			for (var i = 0; i < 80 && !heard; i++)
			{
				player.Command("wait 0.1");
				heard = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Any(a => a.clip != null && a.clip.name == "PerfectVoice");
			}
			Assert.Contains("Flurry: Level_Completed {Level=5, CrystalsEarned=3,", string.Join("\n", lines));
			Assert.True(heard);
		});
	}

	[Fact]
	public void RestartReloadsTheLevelWithTheStatsOfItsStart()
	{
		using var s = Level(5);
		s.Set("Freezes", 2);
		s.Run(Commands("click Red1", "click Blue1", "click Blue2", "click FreezeButton", "wait 0.5", "show", "click Flare", "click RestartButton", "wait 3", "show"));
		var shows = s.Shows("Level005");
		Assert.Contains("LivesLabel: 9", shows[0]);
		Assert.Contains("ScoreLabel: Score: 10", shows[0]);
		Assert.Contains("Flurry: Freeze_Invoked {Level=5}", s.Output);
		Assert.Contains("Flurry: Level_Restarted {Level=5}", s.Output);
		Assert.Equal(2, s.Lines.Count(l => l == "Load scene: Level005"));
		Assert.Contains("LivesLabel: 10", shows[1]);
		Assert.Contains("ScoreLabel: Score: 0", shows[1]);
		Assert.Contains("FreezeLabel: 2", shows[1]);
		Assert.Equal(10, s.GetInt("CollectedLives"));
		Assert.Equal(2, s.GetInt("Freezes"));
	}

	[Theory]
	[InlineData(5, "PauseMenu", "GameMenu")]
	[InlineData(61, "PauseStore", "Store")]
	public void PauseWindowResumesTogglesSoundSetsOpacityAndLeaves(int level, string button, string scene)
	{
		using var s = Level(level);
		InLevel(s, (player, lines) =>
		{
			// Losing focus during play opens the window once.
			player.Command("background");
			player.Command("background");
			player.Command("wait 0.5");
			var show = Player.Show();
			Assert.Contains(level > 60 ? "LevelLabel: Level 2-1" : "LevelLabel: Level 1-5", show);
			Assert.Contains("Label: Resume", show);
			// The Quiz toggle only on the levels with a tower quiz.
			Assert.Equal(level > 60, show.Contains("Label: Quiz"));
			if (level > 60)
			{
				player.Command("click PauseQuiz");
				Assert.False(Common.QuizEnabled);
				Assert.Contains("Flurry: Settings_Clicked {Level=61, Button=QuizOption}", lines);
			}
			Assert.Equal(GamePhase.Pause, Common.GamePhase);
			Assert.Null(GameObject.Find("PauseMusic/Sprite (RedCross)"));
			player.Command("click PauseMusic");
			player.Command("click PauseSounds");
			Assert.NotNull(GameObject.Find("PauseMusic/Sprite (RedCross)"));
			Assert.NotNull(GameObject.Find("PauseSounds/Sprite (RedCross)"));
			player.Command("click PauseResume");
			player.Command("wait 0.5");
			Assert.Equal(GamePhase.Play, Common.GamePhase);
			Assert.DoesNotContain(Player.Show(), l => l.StartsWith("LevelLabel: Level "));
			Assert.Equal(0, PlayerPrefs.GetInt("Music"));
			Assert.Equal(0, PlayerPrefs.GetInt("Sound"));

			player.Command("click Flare");
			player.Command("click PauseButton");
			player.Command("click PauseOpacity");
			Assert.Contains("Text: 50%", Player.Show());
			player.Command("drag TransparencyLevel/Slider 100 0");
			var opacity = Common.TransparencyLevel;
			Assert.True(opacity > 0.5f, "opacity " + opacity);
			Assert.Equal(opacity, GameObject.Find("Blue1").GetComponentInChildren<Renderer>().material.color.a);
			player.Command("click TransparencyLevel/Indicator");
			Assert.False(Common.Transparency);
			Assert.Contains("Text: ON", Player.Show());
			player.Command("click TransparencyLevel/Indicator");
			Assert.True(Common.Transparency);
			Assert.Equal(opacity, Common.TransparencyLevel);
			player.Command("click OkButton");
			player.Command("wait 0.5");
			Assert.Equal(GamePhase.Play, Common.GamePhase);
			Assert.Equal(opacity, PlayerPrefs.GetFloat("TransparencyLevel"));

			player.Command("click Flare");
			player.Command("click PauseButton");
			player.Command("click " + button);
			player.Command("wait 2");
			Assert.Equal("Load scene: " + scene, lines.Last(l => l.StartsWith("Load scene:")));
		});
	}

	[Fact]
	public void HudLivesIconOffersTheStore()
	{
		using var s = Level(5);
		s.Run(Commands("click 2LifeIcon", "show", "click Button2", "wait 1", "show", "click 2LifeIcon", "click Button1", "wait 2"));
		var shows = s.Shows("Level005");
		Assert.Contains("2-Message: Would you like to get more Lives from the Game's Store?", shows[0]);
		Assert.Contains("Label: Yes", shows[0]);
		Assert.DoesNotContain("ScoreLabel", shows[0]);
		Assert.Contains("ScoreLabel: Score: 0", shows[1]);
		Assert.DoesNotContain("Would you like", shows[1]);
		Assert.Contains("Flurry: Store1_Show {Referrer=LevelLife}", s.Output);
		Assert.Equal("Load scene: Store", s.Lines.Last(l => l.StartsWith("Load scene:")));
	}

	/// <summary>
	/// On a desktop the offer comes past level 3: Yes with the box ticked turns the blocks opaque
	/// for good; No keeps them see-through and saves nothing.
	/// </summary>
	[Theory]
	[InlineData(3, null)]
	[InlineData(4, "Button1")]
	[InlineData(5, "Button2")]
	public void LowFrameRateOffersOpaqueBlocksAndSavesTheTickedChoice(int level, string answer)
	{
		using var s = Level(level);
		InLevel(s, (player, lines) =>
		{
			var box = GameObject.Find("Blue1").GetComponentInChildren<Renderer>();
			Assert.StartsWith("Desktop", box.material.name);
			player.Command("wait 3 0.1"); // a slow device: 10 frames a second
			player.Command("wait 0.5");
			var show = Player.Show();
			Assert.Equal(answer != null, show.Contains("2-Message: Would you like to improve 3D performance by turning Block Opacity On?"));
			Assert.Equal(answer != null ? GamePhase.Pause : GamePhase.Play, Common.GamePhase);
			if (answer == null)
				return;
			Assert.Contains("Label: Do not show again", show);
			if (answer == "Button1")
				player.Command("click Checkbox");
			player.Command("click " + answer);
			Assert.Equal(GamePhase.Play, Common.GamePhase);
			Assert.StartsWith(answer == "Button1" ? "Mobile" : "Desktop", box.material.name);
			Assert.Equal(answer == "Button1", PlayerPrefs.HasKey("TransparencyDontShowAgain"));
			Assert.Equal(answer == "Button1" ? 1f : 0.5f, PlayerPrefs.GetFloat("TransparencyLevel", 0.5f));
		});
	}
}
