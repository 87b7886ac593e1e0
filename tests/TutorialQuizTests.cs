/*
 * Plays levels from the continue button with chosen prefs and checks the tutorial tips, bonus
 * explanations and tower quiz. Play sends a whole command list to a host process and returns what
 * each show printed in a Level scene. InLevel plays in this process instead, so the test can read
 * blocks and labels before choosing its next command, with logged lines collected in a builder.
 * Each run starts from the prefs set just before it, and the saved flags are read back afterwards.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial tips of levels 1 to 4, the one-time bonus explanations and the tower quiz.
/// </summary>
public class TutorialQuizTests
{
	/// <summary>
	/// Continue loads the level saved as NextLevel.
	/// </summary>
	private static readonly string[] Start = { "wait 2", "click MenuContinue", "wait 4" };

	private static string[] Play(Session s, params string[] commands)
	{
		s.Run(Start.Concat(commands).ToArray());
		// Each element holds one show's text plus whatever was printed after it until the next
		// show, so an event logged after a show lands in that show's element.
		return s.Shows("Level");
	}

	/// <summary>
	/// Plays in this process through the host's Player (the test reads the scene to pick its next
	/// command), then clears the engine.
	/// </summary>
	private static void InLevel(Session s, Action<Player, StringBuilder> play)
	{
		var output = new StringBuilder();
		// One builder collects every output line and is also handed to play, so the test can look
		// for logged events.
		s.InProcess(Start, line => output.AppendLine(line), player => play(player, output));
	}

	private static void Do(Player player, params string[] commands)
	{
		foreach (var command in commands)
			player.Command(command);
	}

	private static string Shown()
	{
		// Joins the lines with newlines so a label spanning two lines can be matched as one
		// string.
		return string.Join("\n", Player.Show());
	}

	[Fact]
	public void TipsComeInOrderHintsEndOnATouchAndSkipTurnsTheTutorialOff()
	{
		using var s = new Session();
		s.Set("NextLevel", 1);
		// Produces nine shows, indexed 0 to 8 below. Show 0 is the skip dialog; after Button2 on
		// it, the tips follow in turn. Shows 2 and 3 are taken while no tip is up, and the tips
		// resume after a touch on Platform.
		var shows = Play(s, "click Button1", "wait 1", "show", "click Button2", "wait 1", "show",
			"click Button2", "wait 1", "click Button2", "wait 2", "show", "wait 3", "show", "click Platform", "wait 1", "show",
			"click Button1", "wait 1", "show", "click Button2", "wait 1", "click Platform", "wait 1",
			"click Button2", "wait 2", "scroll 1", "wait 1", "show", "click Button2", "wait 2", "click Platform", "wait 1", "show",
			"click Button2", "wait 1", "show");
		Assert.Contains("2-Message: Are you sure you want to skip interactive Tutorial?", shows[0]);
		Assert.Contains("Label: Yes", shows[0]);
		Assert.Contains("2-Message: The main goal of the game", shows[1]);
		Assert.All(new[] { shows[2], shows[3] }, show => Assert.DoesNotContain("2-Message", show));
		Assert.Contains("2-Message: You can also zoom the tower", shows[4]);
		Assert.Contains("2-Message: You can rotate the tower", shows[5]);
		Assert.Contains("2-Message: Finally you can move the tower", shows[6]);
		Assert.Contains("2-Message: Now break all blue blocks", shows[7]);
		Assert.DoesNotContain("2-Message", shows[8]);
		Assert.Contains("ScoreLabel: Score: 0", shows[8]);
		// Playing level 1 through without skipping leaves ShowTutorial on.
		Assert.Equal(1, s.GetInt("ShowTutorial", 1));

		s.Set("NextLevel", 2);
		shows = Play(s, "click Button2", "wait 1", "click Button2", "wait 1", "click Blue1", "wait 1", "show",
			"click Button2", "wait 1.5", "click Bonus", "wait 1", "show", "click Button2", "wait 1", "show", "click Button2", "wait 1", "show");
		Assert.Contains("2-Message: Sometimes you will get bonuses", shows[0]);
		// The bonus event is logged by the catch after shows[0], so it falls in that element.
		Assert.Contains("Flurry: Bonus {Type=Crystal}", shows[0]);
		Assert.Contains("2-Message: This is Crystal Bonus.", shows[1]);
		Assert.Contains("2-Message: Play wisely!", shows[2]);
		Assert.DoesNotContain("2-Message", shows[3]);

		s.Set("NextLevel", 4);
		shows = Play(s, "show", "click Button2", "wait 2", "show", "scroll 1", "wait 1", "show");
		Assert.Contains("2-Message: You can break two or more blocks at the same time using multi-touch.", shows[0]);
		Assert.DoesNotContain("2-Message", shows[1]);
		Assert.Contains("ScoreLabel", shows[2]);
		// After level 4's tip, ShowTutorial is saved off while ShowBonusTutorial stays on.
		Assert.Equal(0, s.GetInt("ShowTutorial", 1));
		Assert.Equal(1, s.GetInt("ShowBonusTutorial", 1));

		s.Set("NextLevel", 1).Set("ShowTutorial", 1);
		// Clicking Button1 twice answers yes to the skip dialog: no tip shows, and both tutorial
		// flags are saved off.
		shows = Play(s, "click Button1", "wait 1", "click Button1", "wait 1", "show");
		Assert.DoesNotContain("2-Message", shows[0]);
		Assert.Equal(0, s.GetInt("ShowTutorial", 1));
		Assert.Equal(0, s.GetInt("ShowBonusTutorial", 1));
	}

	/// <summary>
	/// Gives a blue block without a bonus the given bonus, taps it and catches the bonus as it
	/// rises.
	/// </summary>
	private static void Catch(Player player, BonusType type)
	{
		// First throws if every blue block already has a bonus. The 1.5-second wait lets the bonus
		// rise before it is clicked.
		var block = Block.GetBlueBlocks().First(b => b.BonusType == null);
		block.BonusType = type;
		Do(player, "click " + block.name, "wait 1.5", "click Bonus");
	}

	[Fact]
	public void FirstCatchOfABonusTypeExplainsItUntilOk()
	{
		using var s = new Session();
		// Marks five bonus types as already explained, leaving Life to be explained here.
		s.Set("NextLevel", 5).Set("ShowTutorial", 0);
		foreach (var seen in new[] { "Freeze", "Magnet", "Random", "ScoreX2", "Shuffle" })
			s.Set("BonusHelp" + seen, 1);
		InLevel(s, (player, output) =>
		{
			Catch(player, BonusType.Plus1Life);
			Assert.Contains("2-Message: This is Life Bonus.", Shown());
			var blue = Block.GetBlueBlocks().First().name;
			// While the explanation is up, a tap does not break the block; after Button2, the same
			// tap does.
			Do(player, "click " + blue);
			Assert.NotNull(GameObject.Find(blue));
			Do(player, "click Button2", "wait 1", "click " + blue);
			Assert.Null(GameObject.Find(blue));
			Assert.DoesNotContain("2-Message", Shown());
			Assert.Equal(1, PlayerPrefs.GetInt("BonusHelpLife"));
			// The default of 1 tells a stored 1 apart from a missing key; the value drops to 0
			// only after the second catch.
			Assert.Equal(1, PlayerPrefs.GetInt("ShowBonusTutorial", 1));

			Do(player, "wait 3");
			Catch(player, BonusType.Plus2Lives);
			Assert.Contains("Flurry: Bonus {Type=Plus2Lives}", output.ToString());
			Assert.DoesNotContain("2-Message", Shown());
			Assert.Equal(0, PlayerPrefs.GetInt("ShowBonusTutorial", 1));
		});
	}

	private static string[] Answers()
	{
		// Reads the labels of Checkbox1 to Checkbox3, the three offered names in checkbox order.
		return Enumerable.Range(1, 3).Select(i => GameObject.Find("Checkbox" + i).GetComponentInChildren<UILabel>().text).ToArray();
	}

	[Fact]
	public void TowerQuizRewardsTheRightNameOnce()
	{
		const string right = "The Trump Building";
		using var s = new Session();
		s.Set("NextLevel", 61).Set("ShowTutorial", 0).Set("ShowBonusTutorial", 0);
		InLevel(s, (player, output) =>
		{
			Do(player, "click Blue1", "wait 1");
			Assert.Contains("2-Message: Would you like to earn more Crystals by guessing the name of the tower?", Shown());
			Assert.Contains("Label: Do not show again", Shown());
			Do(player, "click Button1", "wait 1");
			var answers = Answers();
			Assert.Contains(right, answers);
			Assert.Equal(3, answers.Distinct().Count());
			Assert.All(answers, a => Assert.Contains("Label: " + a, Shown()));
			// Button2 with no box ticked is refused with a prompt; closing the prompt keeps the
			// same answers in the same order.
			Do(player, "click Button2", "wait 1");
			Assert.Contains("2-Message: Select correct tower", Shown());
			Do(player, "click Button2", "wait 1");
			Assert.Equal(answers, Answers());
			// Ticks the first wrong name, numbered from 1: if the right name is first, Checkbox2
			// is clicked.
			Do(player, "click Checkbox" + (Array.FindIndex(answers, a => a != right) + 1), "click Button2", "wait 1");
			Assert.Contains("2-Message: Wrong name - try again next time.", Shown());
			Assert.Contains("Flurry: Quiz {Level=61, Guessed=False}", output.ToString());
			// A later block tap in the same level brings up no further dialog.
			Do(player, "click Button2", "wait 1", "click Blue2", "wait 1");
			Assert.DoesNotContain("2-Message", Shown());
		});
		InLevel(s, (player, output) =>
		{
			new GameObject("Quiz").AddComponent<Quiz>(); // a second quiz destroys itself and leaves the first one in charge
			// Button1 on the quiz offer brings up the quiz title, and Button1 inside the quiz
			// closes it so Blue2 can be broken.
			Do(player, "wait 1", "click Blue1", "click Button1", "wait 1");
			Assert.Contains("1-Title: Select Correct Name", Shown());
			Do(player, "click Button1", "wait 1", "click Blue2", "wait 1");
			Assert.Null(GameObject.Find("Blue2"));
			Assert.DoesNotContain("1-Title", Shown());
		});
		InLevel(s, (player, output) =>
		{
			Do(player, "click Blue1", "click Button1", "wait 1");
			// IndexOf + 1 turns the right name's position into its checkbox number.
			Do(player, "click Checkbox" + (Array.IndexOf(Answers(), right) + 1), "click Button2", "wait 1");
			Assert.Contains("2-Message: Great! Correct answer - you earned one Crystal!", Shown());
			Assert.Contains("Flurry: Quiz {Level=61, Guessed=True}", output.ToString());
			Do(player, "click Button2", "wait 1");
			Assert.Contains("CrystalsLabel: 1", Shown());
			Do(player, "click PauseButton", "wait 1");
			// Once the quiz is solved, the pause window's level label carries the tower name.
			Assert.Contains("LevelLabel: Level 2-1\n " + right, Shown());
		});
		// The solved flag persists across runs, so the fourth run shows no dialog and its level
		// label already carries the name.
		Assert.Equal(1, s.GetInt("61_QuizSolved"));
		InLevel(s, (player, output) =>
		{
			Do(player, "click Blue1", "wait 1");
			Assert.Contains("LevelLabel: Level: 2-1\n" + right, Shown());
			Assert.DoesNotContain("2-Message", Shown());
		});
	}
}
