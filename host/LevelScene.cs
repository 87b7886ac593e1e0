// Scene builders: a level (Level001…Level105): Main on the orbiting camera with its light, bonus,
// indicator and transparency slider, the platform, the sky, the HUD, the touch effect and a
// placeholder tower of the game's own blocks. Blank placeholders only.
using System;
using UnityEngine;

public static partial class Scenes
{
	private static void BuildLevel()
	{
		var level = int.Parse(Application.loadedLevelName.Substring(5));
		BuildShared();
		var platform = Make("Platform", null, typeof(BoxCollider));
		platform.tag = "Platform";
		Box(platform, new Vector3(4, 0.2f, 4)).center = new Vector3(0, -0.1f, 0); // as wide as the tower: a block shifted off its side falls
		Mesh("Platform01", platform);
		Tower(level);

		var sky = Make("SkySphere", null, typeof(MeshRenderer));
		for (var i = 0; i < 2; i++)
			Make("Flare", sky, new Vector3(i == 0 ? -20 : 25, 15, 60), typeof(Animation)).animation.clip = new AnimationClip("Flare", 2f);

		var camera = Camera("Main Camera", "MainCamera", new Vector3(0, 2, -8), typeof(CameraAutoposition), typeof(Main));
		Make("MainLight", camera, typeof(Light));
		var main = camera.GetComponent<Main>();
		main.GameMusic = new[] { Clip("GameMusic", 60f) };
		main.FreezeSound = Clip("Freeze");
		main.IndicatorStopSound = Clip("IndicatorStop");
		main.LifeSound = Clip("Life");
		main.MagnetSound = Clip("Magnet");
		main.ShuffleBonusSound = Clip("Shuffle");
		main.X2Sound = Clip("X2");
		main.Skin = new GUISkin();
		main.UIWindows = LevelWindows();
		main.TutorialPrefab = TutorialPrefab();

		var bonus = Make("Bonus", camera, new Vector3(0, -10, 2.75f), typeof(AudioSource), typeof(Bonus)).GetComponent<Bonus>();
		bonus.tag = "Bonus";
		Box(bonus.gameObject, new Vector3(0.6f, 0.6f, 0.6f));
		foreach (var type in Enum.GetNames(typeof(BonusType)))
			Mesh(type, bonus.gameObject);
		bonus.Effects = new BonusEffects
		{
			BeamInstance = Make("BonusBeam", null, typeof(BonusBeam)).GetComponent<BonusBeam>(),
			TrailInstance = Make("BonusTrail", null, typeof(BonusTrail)).GetComponent<BonusTrail>(),
			ExplosionInstance = Make("BonusExplosion", null, typeof(ParticleAnimator), typeof(BonusExplosion)).GetComponent<BonusExplosion>()
		};
		var indicator = Make("Indicator", camera, new Vector3(1.6f, 1.2f, 2.75f), typeof(Animation), typeof(Indicator));
		indicator.tag = "Indicator";
		indicator.animation.AddClip(new AnimationClip("Play", 1f), "Play");
		indicator.GetComponent<Indicator>().IndicatorStopSound = Clip("IndicatorStop");
		Mesh("Dial", indicator);
		Slider(camera);

		var hud = Hud();
		main.UIPanel = hud.GetComponent<UIPanel>();
		var touch = Make("TouchEffect", Make("TouchPS", null, new Vector3(-10000, 0, 0), typeof(Camera)), typeof(ParticleSystem), typeof(TouchPS)).particleSystem;
		touch.playOnAwake = false;
		touch.startLifetime = 0.5f;
		touch.emissionRate = 60;
		Make("FPS", null, typeof(GUIText), typeof(FPS));
		Make("StoreHUD", null, typeof(StoreHUD));
		if (level > Common.LevelsCountDict[LevelPack.General])
			BuildQuiz(level);
	}

	/// <summary>
	/// Layers of two blocks side by side (cubes or 2x2x1 slabs); a block's colour follows its
	/// index and the level number: one green, every third red, the rest blue. Named Blue1, Red1...
	/// Levels 4, 9, 14... are taller, so some (14, 24...) have the ten blue blocks that earn a bonus
	/// besides the crystal.
	/// </summary>
	private static void Tower(int level)
	{
		var count = 2 * (4 + level % 3) + (level % 5 == 4 ? 4 : 0);
		var green = level * 5 % count;
		var numbers = new int[3];
		for (var j = 0; j < count; j++)
		{
			var colour = j == green ? 2 : (j + level) % 3 == 0 ? 1 : 0;
			var tag = new[] { "Blue", "Red", "Green" }[colour];
			var cube = (j / 2 + level) % 2 == 0;
			var size = cube ? Vector3.one : new Vector3(2, 1, 2);
			var block = Make(tag + ++numbers[colour], null, new Vector3(j % 2 == 0 ? -1 : 1, j / 2 + 0.5f, 0), typeof(Rigidbody), typeof(BoxCollider));
			if (level == 4 && colour == 0 && (numbers[0] == 2 || numbers[0] == 3)) block.name = numbers[0] == 2 ? "Stick2(ForeFinger)" : "Stick2(MiddleFinger)"; // the multi-touch tip's fingers
			block.tag = tag + "Figure";
			Box(block, size);
			var mesh = Mesh(cube ? "Box02" : "Box01", block);
			mesh.gameObject.AddComponent<MeshFilter>();
			mesh.transform.localScale = size;
			block.AddComponent(cube ? typeof(Cube) : typeof(Block2x2x1));
		}
	}

	/// <summary>
	/// The transparency slider: Ok button, knob, percent indicator and a title with a sample block.
	/// </summary>
	private static void Slider(GameObject camera)
	{
		var slider = Make("TransparencyLevel", camera, new Vector3(-1.3f, 0, 3), typeof(InputController), typeof(CustomSlider)).GetComponent<CustomSlider>();
		slider.Camera = camera.camera;
		slider.OkButtonEnabled = true;
		slider.TransparentBackground = true;
		slider.OffValue = 1;
		// The knob slides on the title (the track) from x 0 to 2.6; Ok below, the percent to the right.
		foreach (var (name, tag, x, y, width) in new[] { ("OkButton", "Ok", 1.3f, -0.8f, 0.4f), ("Slider", "TransparencyLevelSlider", 0f, 0f, 0.4f), ("Indicator", "CustomSliderIndicator", 3.3f, 0f, 0.4f), ("Title", "TransparencyLevel", 1.3f, 0f, 3.2f) })
			Box(Make(name, slider.gameObject, new Vector3(x, y, 0), typeof(BoxCollider)), new Vector3(width, 0.4f, 0.1f)).gameObject.tag = tag;
		Make("Text", slider.transform.Find("Indicator").gameObject, typeof(MeshRenderer), typeof(TextMesh));
		var title = slider.transform.Find("Title").gameObject;
		title.AddComponent<MeshRenderer>();
		var sample = Make("Sample", title, typeof(Rigidbody));
		sample.rigidbody.isKinematic = true; // the scene holds it still
		sample.tag = "BlueFigureNonGame";
		Mesh("Box02", sample);
		sample.AddComponent<Cube>();
	}

	/// <summary>
	/// The in-game HUD with the 2D UI, far off the tower: buttons, score,
	/// level, multi-click and top message labels, and the docked lives and crystals counters.
	/// </summary>
	private static HUDUI Hud()
	{
		var root = Make("HUD", null, UIOrigin, typeof(UIPanel));
		var hud = root.AddComponent<HUDUI>();
		hud.UICamera = GameObject.Find("UICamera").GetComponent<UICamera>();
		hud.PauseButton = Button("PauseButton", root).GetComponent<UIButton>();
		hud.PauseButton.gameObject.AddComponent<UIAnchor>();
		hud.PauseButton.transform.localPosition = new Vector3(450, 330, 0);
		hud.RestartButton = Button("RestartButton", root).GetComponent<UIButton>();
		hud.RestartButton.transform.localPosition = new Vector3(320, 330, 0);
		hud.FreezeButton = Button("FreezeButton", root).GetComponent<UIButton>();
		hud.FreezeButton.transform.localPosition = new Vector3(-450, -300, 0);
		Label("FreezeLabel", hud.FreezeButton.gameObject);
		hud.ScoreLabel = Label("ScoreLabel", root);
		hud.ScoreLabel.gameObject.AddComponent<UIAnchor>();
		hud.LevelNumberLabel = Label("LevelLabel", root);
		hud.LevelNumberLabel.gameObject.AddComponent<TweenScale>();
		hud.MulticlickLabel = Label("MulticlickLabel", root, "Multi-click");
		hud.TopMessage = Make("TopMessage", root, typeof(TopMessage)).GetComponent<TopMessage>();
		hud.TopMessage.UILabel = Label("TopMessageLabel", hud.TopMessage.gameObject);
		Make("BottomLeftAnchor", root);
		var scoreChange = Label("ScoreChange", null);
		scoreChange.gameObject.AddComponent<TweenColor>();
		hud.ScoreChangeLabelPrefab = Prefab(scoreChange.gameObject).GetComponent<UILabel>();

		// The lives and crystals counters in the top bar, each icon a button right of its label.
		hud.LivesIconLabel = Label("LivesLabel", root);
		hud.LivesIconLabel.transform.localPosition = new Vector3(-450, 330, 0);
		GameObject previous = hud.LivesIconLabel.gameObject;
		foreach (var name in new[] { "2LifeIcon", "CrystalsLabel", "4CrystalIcon" })
		{
			var icon = name.EndsWith("Icon");
			var item = icon ? Make(name, root, typeof(UISprite), typeof(BoxCollider)) : Label(name, root).gameObject;
			item.transform.localPosition = new Vector3(0, 330, 0);
			if (icon)
				item.transform.localScale = new Vector3(40, 40, 1);
			var dock = item.AddComponent<DockUI>();
			dock.ParentSpriteUI = previous;
			dock.ParentSide = DockUI.Dock.Right;
			dock.Side = DockUI.Dock.Left;
			previous = dock.gameObject;
		}
		hud.CrystalIconLabel = root.transform.Find("CrystalsLabel").GetComponent<UILabel>();
		return hud;
	}
}
