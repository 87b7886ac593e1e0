/*
 * Plays level 5 (pack 1) and checks its score, lives, bonuses, freezes, camera and touch effect.
 * Each test builds a fresh session from Level5, so every run starts from the same prefs. Tests
 * that only read printed output run a command script through Session.Run and search its lines or
 * its per-scene "show" snapshots. Tests that need live engine objects go through InLevel5, where
 * the Player is driven command by command and the engine state is inspected between commands.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level. Level 5 (pack 1) has Blue1..Blue8, Red1..Red3 and Green1; its only bonus on
/// a desktop is one crystal on a blue block. The tutorials are off.
/// </summary>
public class LevelTests
{
	/// <summary>
	/// The script that leads from the menu into the level; every test starts with it, and the waits
	/// give the menu and then the scene time to load.
	/// </summary>
	private static readonly string[] Start = { "wait 2", "click MenuContinue", "wait 3" };

	private static Session Level5()
	{
		var s = new Session();
		// NextLevel 5 makes MenuContinue open level 5, and the two freezes are what the freeze
		// tests expect the HUD to show at the start.
		s.Set("NextLevel", 5).Set("ShowTutorial", 0).Set("ShowBonusTutorial", 0).Set("Freezes", 2);
		return s;
	}

	/// <summary>
	/// Plays level 5 in this process through the host's Player, then clears the engine.
	/// </summary>
	private static void InLevel5(Action<Player> play)
	{
		using var s = Level5();
		// Printed lines are dropped here, so the in-process tests check engine objects instead.
		s.InProcess(Start, line => { }, play);
	}

	[Fact]
	public void LevelStartsWithTheHudAndACrystalOnABlueBlock()
	{
		using var s = Level5();
		// Eight blue taps at 10 points each give the 80 asserted below; the wait lets the crystal
		// bonus rise before it is clicked.
		s.Run(Start.Concat(new[] { "show", "click Blue1", "click Blue2", "click Blue3", "click Blue4", "click Blue5", "click Blue6", "click Blue7", "click Blue8", "wait 1.5", "click Bonus", "wait 3", "show" }).ToArray());
		Assert.Contains("Load scene: Level005", s.Output);
		Assert.Contains("Flurry: Level_Started {Level=5, Crystals=0, Lives=10}", s.Output);
		// The seven lines after the first scene header are the HUD labels of the first show.
		var first = s.Lines.SkipWhile(l => l != "Scene: Level005").Take(7).ToArray();
		Assert.Contains("LivesLabel: 10", first);
		Assert.Contains("CrystalsLabel: 0", first);
		Assert.Contains("ScoreLabel: Score: 0", first);
		Assert.Contains("LevelLabel: Level: 1-5", first);
		Assert.Contains("Flurry: Bonus {Type=Crystal}", s.Output);
		Assert.Contains("ScoreLabel: Score: 80", s.Output);
		Assert.Contains("CrystalsLabel: 1", s.Output);
	}

	[Fact]
	public void TappedBlocksScoreCostLivesOrChangeColour()
	{
		using var s = Level5();
		// Blue1 scores 10; Red1 takes 10 back and one life, giving 0 and 9; Green1 tapped twice
		// ends at 10 if it turned blue, or at -10 with 8 lives if it turned red.
		s.Run(Start.Concat(new[] { "click Blue1", "show", "click Red1", "show", "click Green1", "click Green1", "show" }).ToArray());
		var shows = s.Shows("Level005");
		Assert.Contains("ScoreLabel: Score: 10", shows[0]);
		Assert.Contains("LivesLabel: 10", shows[0]);
		Assert.Contains("ScoreLabel: Score: 0", shows[1]);
		Assert.Contains("LivesLabel: 9", shows[1]);
		Assert.True(shows[2].Contains("ScoreLabel: Score: 10") || shows[2].Contains("ScoreLabel: Score: -10") && shows[2].Contains("LivesLabel: 8"), shows[2]);
	}

	[Fact]
	public void BlocksMovedOffThePlatformFallAndDieUntouched()
	{
		using var s = Level5();
		// Both moved blocks fall off the platform; together they cost 30 points and one life.
		s.Run(Start.Concat(new[] { "move Red1 4 0 0", "move Blue8 4 0 0", "wait 2", "show" }).ToArray());
		var shown = s.Shows("Level005")[0];
		Assert.Contains("ScoreLabel: Score: -30", shown);
		Assert.Contains("LivesLabel: 9", shown);
	}

	/// <summary>
	/// Gives a blue block without a bonus the given bonus, taps it and catches the bonus as it rises.
	/// </summary>
	private static void Catch(Player player, BonusType type)
	{
		// A block without a bonus is preferred so its crystal is kept; if every blue has a bonus,
		// the first one is overwritten.
		var block = Block.GetBlueBlocks().FirstOrDefault(b => b.BonusType == null) ?? Block.GetBlueBlocks().First();
		block.BonusType = type;
		player.Command("click " + block.name);
		player.Command("wait 1.5");
		player.Command("click Bonus");
	}

	[Fact]
	public void CaughtBonusesTakeEffect()
	{
		InLevel5(player =>
		{
			var lives = Common.Lives;
			Catch(player, BonusType.Plus2Lives);
			Assert.Equal(lives + 2, Common.Lives);
			player.Command("wait 3");

			Catch(player, BonusType.Freeze);
			// Single fails unless exactly one source plays the freeze clip; it plays at half the
			// sound level.
			var freezeSound = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Single(a => a.clip == Main.Instance.FreezeSound);
			Assert.Equal(Common.SoundLevel * 0.5f, freezeSound.volume, 3);
			Assert.All(Block.GetBlocks(), b => Assert.True(b.IsFrozen));
			Assert.Null(GameObject.Find("FreezeButton"));
			// The freeze lasts ten seconds, so after 10.5 the blocks have thawed and the button is
			// back.
			player.Command("wait 10.5");
			Assert.All(Block.GetBlocks(), b => Assert.False(b.IsFrozen));
			Assert.NotNull(GameObject.Find("FreezeButton"));

			Catch(player, BonusType.ScoreX2);
			player.Command("wait 3");
			var score = Common.CurrentLevelScore;
			var block = Block.GetBlueBlocks().First(b => b.BonusType == null);
			block.BonusType = BonusType.Magnet;
			player.Command("click " + block.name);
			// With the doubled score still running, a blue tap scores 20 instead of 10, and the
			// magnet goes into the queue instead of taking effect.
			Assert.Equal(score + 20, Common.CurrentLevelScore);
			Assert.Equal(new[] { BonusType.Magnet }, Common.BonusQueue.ToArray());
			player.Command("wait 7.5");

			player.Command("click " + Block.GetBlueBlocks().First(b => b.BonusType == null).name);
			player.Command("wait 1.5");
			player.Command("click Bonus");
			player.Command("wait 3");
			Assert.Equal(BonusEffecting.Magnet, Common.BonusEffecting);
			player.Command("wait 7.5");
			Assert.Equal(BonusEffecting.None, Common.BonusEffecting);

			// Catch breaks one blue block, so the shuffle must keep one fewer than the current
			// count.
			var blue = Block.GetBlueBlocks().Count() - 1;
			Catch(player, BonusType.Shuffle);
			player.Command("wait 3");
			Assert.Equal(blue, Block.GetBlueBlocks().Count());
			// Nulls sort last, so the two remaining blues must be one with a crystal and one with
			// no bonus.
			Assert.Equal(new BonusType?[] { BonusType.Crystal, null }, Block.GetBlueBlocks().Select(b => b.BonusType).OrderBy(t => t == null));

			Catch(player, BonusType.Random);
			Assert.NotEqual(BonusType.Random, Main.Bonus.BonusType);
		});
	}

	[Fact]
	public void FreezeButtonUsesAFreezeForTenSeconds()
	{
		using var s = Level5();
		s.Run(Start.Concat(new[] { "show", "click FreezeButton", "show", "wait 10", "show" }).ToArray());
		var shows = s.Shows("Level005");
		Assert.Contains("FreezeLabel: 2", shows[0]);
		Assert.Contains("Flurry: Freeze_Invoked {Level=5}", s.Output);
		Assert.DoesNotContain("FreezeLabel", shows[1]);
		Assert.Contains("FreezeLabel: 1", shows[2]);
		Assert.Equal(1, s.GetInt("Freezes"));
	}

	[Fact]
	public void ShiftCollectsBlocksThatBreakTogetherOnRelease()
	{
		using var s = Level5();
		s.Run(Start.Concat(new[] { "hold LeftShift", "click Blue1", "click Blue2", "show", "release LeftShift", "show" }).ToArray());
		var shows = s.Shows("Level005");
		Assert.Contains("MulticlickLabel: Multi-click", shows[0]);
		Assert.Contains("ScoreLabel: Score: 0", shows[0]);
		Assert.DoesNotContain("MulticlickLabel", shows[1]);
		Assert.Contains("ScoreLabel: Score: 20", shows[1]);
	}

	[Fact]
	public void CameraOrbitsZoomsAndPans()
	{
		InLevel5(player =>
		{
			var camera = Camera.main.transform;
			var platform = GameObject.FindGameObjectWithTag("Platform").transform.position;
			Func<float> distance = () => (camera.position - platform - new Vector3(0, camera.position.y - platform.y, 0)).magnitude;
			var far = distance();
			player.Command("drag Flare 200 -100");
			// A 200-pixel sideways drag turns the camera by 200 × 180 / Screen.width degrees of
			// yaw; the 100 pixels down give 100 × 180 / Screen.height degrees of pitch.
			Assert.Equal(200 * 180.0 / Screen.width, camera.eulerAngles.y, 0.01);
			Assert.Equal(100 * 180.0 / Screen.height, camera.eulerAngles.x, 0.01);
			player.Command("drag Flare -200 100 2"); // the other flare: the first left the view

			// A 0.1 scroll brings the camera one unit closer; Minus moves it back out, but never
			// past the starting distance.
			player.Command("scroll 0.1");
			Assert.Equal(far - 1, distance(), 0.01);
			player.Command("key Minus");
			Assert.Equal(far, distance(), 0.01);
			player.Command("key Minus");
			Assert.Equal(far, distance(), 0.01);
			player.Command("touch 400,384 -150 0 624,384 150 0"); // two fingers spread apart
			Assert.InRange(distance(), far * 0.4, far - 1);
			// Scrolling and Equals both zoom in, but the distance stops at 40% of the start.
			player.Command("scroll 1");
			player.Command("key Equals");
			Assert.Equal(far * 0.4, distance(), 0.01);

			var top = Block.GetBlocks()[0].transform.position.y;
			// With Control held, dragging down pans the camera vertically; here it stops at the
			// height of the first block.
			player.Command("hold LeftControl");
			player.Command("drag Flare 0 -700");
			player.Command("release LeftControl");
			Assert.Equal(top, camera.position.y, 0.01);
		});
	}

	/// <summary>
	/// On a phone held upright the width decides: the tower's front spans the middle 80% of the
	/// view.
	/// </summary>
	[Fact]
	public void TheCameraFitsTheTowerWidthOnAnUprightPhone()
	{
		using var s = Level5();
		// An upright 480×800 Android screen, where the width limits the fit.
		var player = new Player(s.PrefsPath, RuntimePlatform.Android, _ => { }, 480, 800);
		foreach (var command in Start)
			player.Command(command);
		var bounds = Block.GetBlocks().Select(b => b.GetComponentInChildren<Renderer>().bounds).ToArray();
		var front = bounds.Min(b => b.min.z);
		// At height 3 on the front face, the tower's left edge should map to 10% of the viewport
		// width and its right edge to 90%.
		Assert.Equal(0.1, Camera.main.WorldToViewportPoint(new Vector3(bounds.Min(b => b.min.x), 3, front)).x, 0.005);
		Assert.Equal(0.9, Camera.main.WorldToViewportPoint(new Vector3(bounds.Max(b => b.max.x), 3, front)).x, 0.005);
	}

	[Fact]
	public void TapOnEmptySpaceShowsTheTouchEffectUntilReleased()
	{
		InLevel5(player =>
		{
			var touch = TouchPS.Instance.particleSystem;
			player.Command("click Blue1");
			Assert.False(touch.isPlaying);

			// Pressing on the sky rather than a block starts the effect under the pointer;
			// releasing stops new particles, and the live ones fade within a second.
			Engine.MousePosition = Player.ScreenPoint(GameObject.Find("Flare"));
			Engine.SetMouseButton(0, true);
			Player.Frame();
			Assert.True(touch.isPlaying);
			Assert.Equal(Engine.MousePosition.x, GameObject.Find("TouchPS").camera.WorldToScreenPoint(touch.transform.position).x, 0.5);
			Engine.SetMouseButton(0, false);
			Player.Frame();
			Assert.False(touch.isPlaying);
			Assert.True(touch.particleCount > 0);
			player.Command("wait 1");
			Assert.Equal(0, touch.particleCount);
		});
	}
}
