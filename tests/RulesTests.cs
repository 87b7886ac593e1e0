/*
 * Checks engine-side helpers in this process: the wildcard child search on a small transform tree,
 * and the InputController's gestures on a scene holding only a camera and two colliders. Each
 * Gestures instance rebuilds that scene and records every event as a string. The tests then feed
 * mouse state one frame at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules the jobs rest on, through the game's own classes on objects built as the scenes build them.
/// </summary>
public class RulesTests
{
	/// <summary>
	/// Points the engine at a fixed temp prefs file and makes any scene load run build. It then
	/// loads one scene and steps a frame, so the objects made in build are in place when the caller
	/// continues.
	/// </summary>
	private static void BuildScene(Action build)
	{
		Engine.Reset(Path.Combine(Path.GetTempPath(), "rules-prefs.json"));
		Engine.SceneBuilder = _ => build();
		Engine.LoadScene("Rules");
		Player.Frame();
	}

	[Fact]
	public void WildcardChildSearchMatchesContainsStartsEndsAndExact()
	{
		var root = new GameObject("Root");
		foreach (var name in new[] { "CrystalIcon1", "Silhouette1", "BigCrystal" })
			new GameObject(name).transform.parent = root.transform;
		new GameObject("CrystalIcon2").transform.parent = root.transform.Find("Silhouette1");
		// Returns names in search order; the expectations show a depth-first walk, with
		// CrystalIcon2 under Silhouette1 coming before BigCrystal.
		Func<string, string[]> find = n => root.transform.FindChildsRecursively(n).Select(t => t.name).ToArray();

		// A % on both ends matches a contained part, a trailing % matches a prefix, a leading %
		// matches a suffix, and no % matches only the whole name.
		Assert.Equal(new[] { "CrystalIcon1", "CrystalIcon2", "BigCrystal" }, find("%Crystal%"));
		Assert.Equal(new[] { "CrystalIcon1", "CrystalIcon2" }, find("CrystalIcon%"));
		Assert.Equal(new[] { "BigCrystal" }, find("%Crystal"));
		Assert.Equal(new[] { "Silhouette1" }, find("Silhouette1"));
		Assert.Equal("CrystalIcon2", root.transform.FindChildRecursively("CrystalIcon2").name);
		// The root does not match a search run from itself.
		Assert.Null(root.transform.FindChildRecursively("Root"));
	}

	private sealed class Gestures
	{
		public readonly List<string> Events = new List<string>();
		public InputController Controller;
		public BoxCollider Box;

		public Gestures()
		{
			// build runs inside BuildScene, so Box and Controller are already set when it returns
			// and the handlers below can subscribe.
			BuildScene(() =>
			{
				var camera = new GameObject("Camera");
				camera.AddComponent<Camera>();
				camera.tag = "MainCamera";
				var box = new GameObject("Box");
				// Box sits straight ahead of the camera at depth 10; Aside is 3 units to its side.
				box.transform.position = new Vector3(0, 0, 10);
				Box = box.AddComponent<BoxCollider>();
				var aside = new GameObject("Aside");
				aside.transform.position = new Vector3(3, 0, 10);
				aside.AddComponent<BoxCollider>();
				Controller = new GameObject("Input").AddComponent<InputController>();
			});
			Controller.Hit += c => Events.Add("hit " + string.Join(",", c.Select(x => x.name)));
			Controller.Drag += (d, fading) => Events.Add((fading ? "fling " : "drag ") + d.x);
			Controller.Swipe += d => Events.Add("swipe " + d.x);
			Controller.Scroll += a => Events.Add("scroll " + a);
		}

		/// <summary>
		/// Runs one frame with the pointer at x, y and button 0 held or released.
		/// </summary>
		public void Press(float x, float y, bool down)
		{
			Engine.MousePosition = new Vector3(x, y, 0);
			Engine.SetMouseButton(0, down);
			Player.Frame();
		}
	}

	[Fact]
	public void TapHitsTheCollidersUnderThePointOnly()
	{
		var g = new Gestures();
		g.Press(Screen.width / 2f, Screen.height / 2f, true);
		// The release lands 3 pixels from the press and still counts as a tap; only Box lies under
		// the centre.
		g.Press(Screen.width / 2f + 3, Screen.height / 2f, false);
		Assert.Equal(new[] { "hit Box" }, g.Events);
	}

	[Fact]
	public void DragThenSwipeThenFadingFlingThatStops()
	{
		var g = new Gestures();
		// Five frames move 40 pixels left each, from 500 to 300. The drag deltas add up to -200
		// (to one decimal place), and the release reports a swipe of -200.
		g.Press(500, 300, true);
		for (var i = 1; i <= 5; i++)
			g.Press(500 - 40 * i, 300, true);
		g.Press(300, 300, false);
		Assert.Equal(-200f, g.Events.Where(e => e.StartsWith("drag ")).Sum(e => float.Parse(e.Substring(5))), 1);
		Assert.Contains("swipe -200", g.Events);
		Assert.DoesNotContain(g.Events, e => e.StartsWith("hit"));
		// After the release, the controller keeps emitting fading fling steps that shrink.
		// StopKineticScroll ends them, so half a second more adds no event.
		Engine.Run(0.2f);
		var flings = g.Events.Where(e => e.StartsWith("fling ")).Select(e => Math.Abs(float.Parse(e.Substring(6)))).ToList();
		Assert.True(flings.Count > 1 && flings.Last() < flings.First());
		g.Controller.StopKineticScroll();
		var count = g.Events.Count;
		Engine.Run(0.5f);
		Assert.Equal(count, g.Events.Count);
	}

	[Fact]
	public void DisabledControllerRaisesNothingAndTheWheelScrolls()
	{
		var g = new Gestures();
		// A wheel value of 0.1 held for one frame is reported as scroll 1; the wheel is zeroed
		// after each frame so the scroll does not repeat.
		Engine.MouseWheel = 0.1f;
		Player.Frame();
		Engine.MouseWheel = 0;
		Assert.Equal(new[] { "scroll 1" }, g.Events);
		// Once disabled, the controller reports neither the press and release nor the wheel,
		// leaving only the first scroll.
		g.Controller.enabled = false;
		g.Press(Screen.width / 2f, Screen.height / 2f, true);
		g.Press(Screen.width / 2f, Screen.height / 2f, false);
		Engine.MouseWheel = 0.1f;
		Player.Frame();
		Engine.MouseWheel = 0;
		Assert.Single(g.Events);
	}
}
