/*
 * Drives the menu screens end to end and checks what they print, save and load. Steps played
 * through Open run in this process and return a Player, so the test can inspect live scene
 * objects. Session.Run instead starts a separate host process on the same prefs file, so Lines
 * holds only the output of that last run. Prefs written with Set before a run are what that run
 * starts from, and GetInt or HasKey read back what it left behind.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// "click Camera" taps the middle of the view: the current pack cube, or the level cube under the
// centre of the level grid.
public class MenuScreensTests
{
	/// <summary>
	/// Starts in-process play on the session's prefs file and discards its output, then opens one
	/// main-menu screen. The Player is returned so callers can keep sending commands and inspect
	/// objects through the engine's finders.
	/// </summary>
	private static Player Open(Session s, string menuButton)
	{
		var player = new Player(s.PrefsPath, RuntimePlatform.WindowsPlayer, _ => { });
		foreach (var command in new[] { "wait 2", "click " + menuButton, "wait 3" })
			player.Command(command);
		return player;
	}

	[Fact]
	public void LevelPacksShowLocksMoveUnlockOpenAndLeave()
	{
		using (var s = new Session())
		{
			var player = Open(s, "MenuNewGame");
			foreach (var command in new[] { "scroll 1", "wait 1", "scroll 1", "wait 1", "scroll -1", "wait 1", "drag Camera -400 0", "wait 1" })
				player.Command(command);
			// After two scrolls forward, one back and a leftward drag, exactly one Point sprite is
			// white, and it is Point3; a second white sprite, or none, fails the equality.
			Assert.Equal(new[] { "Point3" }, Object.FindObjectsOfType(typeof(UISprite)).Cast<UISprite>().Where(p => p.name.StartsWith("Point") && p.color == Color.white).Select(p => p.name));
			foreach (var command in new[] { "scroll 1", "wait 1", "scroll 1" })
				player.Command(command); // back at the first pack: Common keeps it for later tests in this process

			// Starting with 60 Crystals, the first locked pack is bought through its confirm
			// dialog (60 - 50 leaves 10) and the second locked pack is refused. The two
			// TexturedCube clicks and the centre click then end on Crystal Towers, as the last
			// TitleLabel shows.
			s.Set("CollectedCrystals", 60).Run("wait 2", "click MenuNewGame", "wait 3", "show",
				"scroll -1", "wait 1", "click FaceLockedPlane", "wait 1", "show", "click Button1", "wait 3", "show",
				"click BackButton", "wait 2", "scroll -1", "wait 1", "click FaceLockedPlane", "wait 1", "show", "click Button2", "wait 1",
				"click TexturedCube(Clone) 2", "wait 1", "click TexturedCube(Clone)", "wait 1", "click Camera", "wait 3", "show");
			// Substring(26) drops the "BackgroundCubeLabelFront: " prefix, leaving the pack names
			// in the order the run first prints them.
			Assert.Equal(new[] { "Crystal Towers", "US Towers", "World Towers" }, s.Lines.Where(l => l.StartsWith("BackgroundCubeLabelFront")).Take(3).Select(l => l.Substring(26)));
			// Counts only the lines before the first dialog message, so both locked packs must
			// print Price: 50 before any unlock is offered.
			Assert.Equal(2, s.Lines.TakeWhile(l => !l.StartsWith("2-Message")).Count(l => l == "Price: 50"));
			Assert.Contains("2-Message: It will cost 50 Crystals to unlock this level pack. You have 60 Crystals. Are you sure you want to proceed?", s.Lines);
			Assert.Contains("TitleLabel: US Towers", s.Lines);
			Assert.Contains("2-Message: You need 50 Crystals to unlock this level pack but you only have 10 Crystals. Earn more Crystals on the earlier levels.", s.Lines);
			Assert.Equal("TitleLabel: Crystal Towers", s.Lines.Last(l => l.StartsWith("TitleLabel")));
			// The unlock is saved as a pack flag of 1 and the price is taken off: 60 - 50 = 10.
			Assert.Equal(1, s.GetInt("USATowers_LevelPack"));
			Assert.Equal(10, s.GetInt("CollectedCrystals"));

			// A fresh process opens, leaves and reopens the pack screen, then asks for lives
			// there, and the dialog's first button must lead into the store.
			s.Run("wait 2", "click MenuNewGame", "wait 3", "click BackButton", "wait 2", "click MenuNewGame", "wait 3",
				"click LivesButton", "wait 1", "show", "click Button1", "wait 3");
			// Lists every scene load of this run in order; Substring(12) strips "Load scene: ".
			Assert.Equal(new[] { "GameMenu", "SelectLevelPack", "GameMenu", "SelectLevelPack", "Store" }, s.Lines.Where(l => l.StartsWith("Load scene: ")).Select(l => l.Substring(12)));
			Assert.Contains("2-Message: Would you like to get more Lives from the Game's Store?", s.Lines);
			// The store is opened with its referrer logged as the lives status button.
			Assert.Contains("Flurry: Store1_Show {Referrer=StatusLife}", s.Lines);
		}
	}

	[Fact]
	public void LevelsShowThePackLockOpenWithOffsetScrollAndGoBack()
	{
		using (var s = new Session())
		{
			// Unlocks the US pack and gives level 61 two saved stars and level 71 none before
			// entering.
			s.Set("USATowers_LevelPack", 1).Set("61_Stars", 2).Set("71_Stars", 0);
			// Shared entry: start a new game, move one pack and open the pack at the centre.
			var enter = new[] { "wait 2", "click MenuNewGame", "wait 3", "scroll -1", "wait 1", "click Camera", "wait 3" };
			s.Run(enter.Concat(new[] { "show", "click Camera", "wait 2", "drag Camera 0 2000", "wait 1", "scroll 1", "scroll 1", "scroll 1", "scroll 1", "click Camera", "wait 2" }).ToArray());
			Assert.Contains("TitleLabel: US Towers", s.Lines);
			// The level grid prints the labels 1 to 21, each once and in order.
			Assert.Equal(Enumerable.Range(1, 21).Select(n => "Text: " + n), s.Lines.Where(l => l.StartsWith("Text: ")));
			// Single fails on zero loads or on more than one. So the first centre click opened no
			// level, and only the click after the drag and four scrolls loaded one: Level071.
			Assert.Equal("Load scene: Level071", s.Lines.Single(l => l.StartsWith("Load scene: Level")));

			// After going back to the pack list and in again, Silhouette1 opens the same level
			// that the scrolled grid did.
			s.Run(enter.Concat(new[] { "click BackButton", "wait 2", "click Camera", "wait 3", "click Silhouette1", "wait 2" }).ToArray());
			// SelectLevelPack loads once on entry and once from BackButton.
			Assert.Equal(2, s.Lines.Count(l => l == "Load scene: SelectLevelPack"));
			Assert.Equal("Load scene: Level071", s.Lines.Single(l => l.StartsWith("Load scene: Level")));
		}
	}

	[Fact]
	public void OptionsSlidersToggleBackgroundStepsResetAsksAndEverythingIsSaved()
	{
		using (var s = new Session())
		{
			// Each show prints the three option labels. Between the shows, the two sliders are
			// dragged, then each indicator is clicked, and the background selector is clicked
			// twice.
			s.Run("wait 2", "click MenuOptions", "wait 3", "show", "drag SoundLevel/Slider 150 0", "drag MusicLevel/Slider -150 0",
				"click TransparencyLevel/Indicator", "show", "click SoundLevel/Indicator", "click MusicLevel/Indicator", "show",
				"click SelectorCube", "wait 1", "click SelectorCube", "wait 1", "click BackButton", "wait 2");
			// Each starts at 50%: a +150 drag takes Sound to 100% and a -150 drag turns Music OFF.
			// The indicator clicks then give Opacity ON, Sound OFF and Music 75%.
			Assert.Equal(new[] { "Sound: 50%", "Music: 50%", "Opacity: 50%", "Sound: 100%", "Music: OFF", "Opacity: ON", "Sound: OFF", "Music: 75%", "Opacity: ON" },
				s.Lines.Where(l => l.StartsWith("Sound") || l.StartsWith("Music") || l.StartsWith("Opacity")));
			Assert.Equal("Load scene: GameMenu", s.Lines.Last(l => l.StartsWith("Load scene")));
			// On/off flags and levels are saved separately: Sound is saved off (0) while
			// SoundLevel keeps 1, and the two selector clicks leave BackgroundIndex at 2.
			Assert.Equal(new[] { 0, 1, 2 }, new[] { s.GetInt("Sound"), s.GetInt("Music"), s.GetInt("BackgroundIndex") });
			Assert.Equal(new[] { 1f, 0.75f, 1f }, new[] { s.GetFloat("SoundLevel"), s.GetFloat("MusicLevel"), s.GetFloat("TransparencyLevel") });

			s.Set("CollectedCrystals", 30).Set("PurchasedCrystals", 20).Set("1_Stars", 3);
			// The first ResetButton dialog is dismissed with Button2; the second is confirmed with
			// Button1.
			s.Run("wait 2", "click MenuOptions", "wait 3", "click ResetButton", "wait 1", "show", "click Button2", "wait 1", "show",
				"click ResetButton", "wait 1", "click Button1", "wait 2");
			// The dialog title appears in only one show, so Button2 closed the dialog before the
			// second show.
			Assert.Single(s.Lines, "1-Title: Reset");
			Assert.Equal("Load scene: GameMenu", s.Lines.Last(l => l.StartsWith("Load scene")));
			// Reset removes stars and earned Crystals outright but keeps the purchased ones.
			Assert.False(s.HasKey("1_Stars") || s.HasKey("CollectedCrystals"));
			Assert.Equal(20, s.GetInt("PurchasedCrystals"));

			// The quiz turned off in a level's pause window is saved with the options.
			s.Set("NextLevel", 61).Set("ShowTutorial", 0).Run("wait 2", "click MenuContinue", "wait 3", "click Flare", "click PauseButton",
				"click PauseQuiz", "click PauseMenu", "wait 2", "click MenuOptions", "wait 3", "click BackButton", "wait 2");
			// The default of 1 makes an absent key fail, so the quiz flag must be stored as 0.
			Assert.Equal(0, s.GetInt("QuizEnabled", 1));

			// A slider running from 0.25 puts its knob at the start for 0.25, and a drag steps on from there.
			var player = Open(s, "MenuOptions");
			var slider = GameObject.Find("SoundLevel").GetComponent<CustomSlider>();
			slider.FromValue = 0.25f;
			slider.Value = 0.25f;
			// From a start of 25%, a 45-pixel drag to the right reads 30%.
			player.Command("drag SoundLevel/Slider 45 0");
			Assert.Contains("Sound: 30%", Player.Show());
		}
	}

	[Fact]
	public void HelpPagesTutorialAndBack()
	{
		using (var s = new Session())
		{
			var player = Open(s, "MenuHelp");
			// Select is lazy: the clicks run only when ToArray enumerates xs inside the assert,
			// one button per element in order. Enumerating xs a second time would click again.
			var xs = new[] { "NextButton", "NextButton", "NextButton", "PrevButton" }.Select(button =>
			{
				player.Command("click " + button);
				player.Command("wait 1");
				return Mathf.RoundToInt(Camera.main.transform.position.x);
			});
			// Each page step moves the camera 20 units. The third NextButton leaves it at 40, so
			// it goes no further, and PrevButton brings it back to 20.
			Assert.Equal(new[] { 20, 40, 40, 20 }, xs.ToArray());

			s.Set("ShowTutorial", 0).Set("BonusHelpFreeze", 1);
			// TutorialButton starts Level001, and both keys set beforehand are gone afterwards.
			s.Run("wait 2", "click MenuHelp", "wait 3", "click BackButton", "wait 2", "click MenuHelp", "wait 3", "click TutorialButton", "wait 2");
			Assert.Equal(new[] { "GameMenu", "Help", "GameMenu", "Help", "Level001" }, s.Lines.Where(l => l.StartsWith("Load scene: ")).Select(l => l.Substring(12)));
			Assert.False(s.HasKey("ShowTutorial") || s.HasKey("BonusHelpFreeze"));
		}
	}

	[Fact]
	public void StoreSellsForCrystalsScrollsAndJumpsToItems()
	{
		using (var s = new Session())
		{
			// The first BuyButton is the 1 Life item's: it takes clicks only while on screen.
			s.Set("CollectedCrystals", 25).Run("wait 2", "click MenuStore", "wait 3", "show", "click BuyButton", "wait 1",
				"drag Camera 0 1000", "wait 1", "click BuyButton", "wait 1", "click LivesButton", "wait 1", "click BuyButton", "wait 1",
				"click FreezesButton", "wait 1", "click BuyButton", "wait 1", "click LivesButton", "wait 1", "click BuyButton", "wait 1", "show",
				"click Button2", "wait 1", "click BackButton", "wait 2");
			// Reads the price list from the first show, before any purchase is logged; Split(":
			// ")[1] keeps the value after each label.
			Assert.Equal(new[] { "1 LIFE", "10", "5 LIVES", "45", "10 LIVES", "80", "1 FREEZE", "20", "5 FREEZES", "90", "10 FREEZES", "160", "EARN 100", "0" },
				s.Lines.TakeWhile(l => !l.StartsWith("Flurry: Store1_Buy")).Where(l => l.StartsWith("Title: ") || l.StartsWith("Price: ")).Select(l => l.Split(": ")[1]));
			Assert.DoesNotContain(s.Lines, l => l.Contains("Crystals to the Game"));
			Assert.Contains("2-Message: You need 10 Crystals to buy this item but you only have 5 Crystals.", s.Lines);
			// Three of the five BuyButton clicks log a 1 Life purchase: two pay 10 each (25 → 15 →
			// 5) and the third is refused with the message above. The clicks after the drag and
			// after FreezesButton log nothing.
			Assert.Equal(3, s.Lines.Count(l => l == "Flurry: Store1_Buy {Purchase=1 Life}"));
			Assert.Equal("Load scene: GameMenu", s.Lines.Last(l => l.StartsWith("Load scene")));
			// Two lives are bought. The two Crystal counts are summed, so which of them pays is
			// not checked.
			Assert.Equal(new[] { 2, 5 }, new[] { s.GetInt("PurchasedLives"), s.GetInt("CollectedCrystals") + s.GetInt("PurchasedCrystals") });
		}
	}
}
