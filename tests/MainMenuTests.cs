/*
 * Tests of the main menu scene, each with a fresh Session and its own prefs file. Five tests drive
 * the host as a separate process through Session.Run and check its printed lines. The other two
 * build a Player in this process on the Windows platform, so that they can inspect live scene
 * objects and audio. Every Run starts with "wait 2" so the menu can settle before the first click.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void MenuOpensWithButtonsSlidingInMusicSetAndContinueGreyed()
	{
		using (var s = new Session())
		{
			new Player(s.PrefsPath, RuntimePlatform.WindowsPlayer, _ => { }).Command("wait 2");
			// A precision of 1 compares after rounding to one decimal place, so the button has
			// slid in to about x 2.1.
			Assert.Equal(2.111f, GameObject.FindGameObjectWithTag("MenuNewGame").transform.position.x, 1);
			Assert.Equal("MenuMusic", Audio.Instance.audio.clip.name);
			Assert.Equal("DarkBlue", GameObject.FindGameObjectWithTag("MenuContinue").transform.Find("Box01").renderer.material.name);
		}
	}

	[Fact]
	public void NewGameShowsLoadingThenLoadsLevelPacks()
	{
		using (var s = new Session())
		{
			// The show after 0.5 seconds catches the loading window before the later wait lets the
			// scene change.
			s.Run("wait 2", "click MenuNewGame", "wait 0.5", "show", "wait 2");
			Assert.Contains("1-Title: Loading...", s.Lines);
			Assert.Contains("Load scene: SelectLevelPack", s.Lines);
		}
	}

	[Fact]
	public void ContinueLoadsTheSavedLevelAndNothingWithoutOne()
	{
		using (var s = new Session())
		{
			s.Run("wait 2", "click MenuContinue", "wait 2");
			Assert.DoesNotContain(s.Lines, l => l.StartsWith("Load scene: Level"));
			// The first run has no NextLevel saved, so Continue loads nothing. Set writes
			// NextLevel 5 to the same prefs file before the second run, which loads Level005,
			// zero-padded to three digits.
			s.Set("NextLevel", 5).Run("wait 2", "click MenuContinue", "wait 2");
			Assert.Contains("Load scene: Level005", s.Lines);
		}
	}

	[Fact]
	public void MoreOpensTheDeveloperPage()
	{
		using (var s = new Session())
		{
			s.Run("wait 2", "click MenuMore");
			Assert.Contains(s.Lines, l => l.StartsWith("Open URL: https://play.google.com/store/apps/developer"));
		}
	}

	[Fact]
	public void ExitAsksFirstNoKeepsTheMenuYesQuits()
	{
		using (var s = new Session())
		{
			// Button2 answers No; the MenuMore click still opening a URL shows that the menu kept
			// responding.
			s.Run("wait 2", "click MenuExit", "wait 0.5", "show", "click Button2", "wait 1", "click MenuMore");
			Assert.Contains("2-Message: Do you really want to exit the Game?", s.Lines);
			Assert.Contains(s.Lines, l => l.StartsWith("Open URL:"));
			// Button1 answers Yes and ends the session, so the later show never prints the
			// GameMenu scene.
			s.Run("wait 2", "click MenuExit", "wait 0.5", "click Button1", "wait 3", "show");
			Assert.Contains("Flurry: session ended", s.Lines);
			Assert.DoesNotContain("Scene: GameMenu", s.Lines);
		}
	}

	[Fact]
	public void TappingAFallingCubeBreaksIt()
	{
		using (var s = new Session())
		{
			var player = new Player(s.PrefsPath, RuntimePlatform.WindowsPlayer, _ => { });
			player.Command("wait 1.7"); // the first cube has fallen into view
			var cube = Object.FindObjectsOfType(typeof(SimpleBlock)).Cast<SimpleBlock>().First();
			// Cubes fall within 2 of x -1, partly behind the menu buttons' column (x 0.1 to 4.1), where
			// a tap goes to the button in front: this one is moved clear of it, to x -2.
			cube.transform.position += new Vector3(-2 - cube.transform.position.x, 0, 0);
			// The tap is handled a frame later, when the cube has fallen about half its size further,
			// so the player taps where it will be then.
			var velocity = cube.rigidbody.velocity + new Vector3(0, -9.81f * Player.FrameTime, 0);
			var point = Camera.main.WorldToScreenPoint(cube.transform.position + velocity * Player.FrameTime);
			// Invariant formatting keeps a dot as the decimal separator under any culture, so the
			// coordinates read back the same.
			player.Command(System.FormattableString.Invariant($"tap {point.x} {point.y}"));
			// Unity's overloaded equality makes a destroyed object compare equal to null.
			Assert.True(cube == null);
			Assert.NotEmpty(Object.FindObjectsOfType(typeof(Debris)));
		}
	}

	[Fact]
	public void FirstRunResetsLivesGivesCrystalsForScoredLevelsAndSavesVersion()
	{
		using (var s = new Session())
		{
			// There are two scored levels, so 5 crystals become 7. With no Version saved, lives
			// are reset from 2 to 10.
			s.Set("1_Score", 120).Set("3_Score", 40).Set("CollectedLives", 2).Set("CollectedCrystals", 5);
			s.Run("wait 2", "click MenuNewGame", "wait 3", "show");
			Assert.Equal(10, s.GetInt("CollectedLives"));
			Assert.Equal(2f, s.GetFloat("Version"));
			Assert.Contains("CrystalsLabel: 7", s.Lines);
		}
	}
}
