// Scene builders: what every scene shares (audio, common object, GUI factory and its dialog
// prefabs, the persistent services) and the main menu scene. Blank placeholders only.
using System;
using UnityEngine;

public static partial class Scenes
{
	private static readonly Vector3 UIOrigin = new Vector3(10000, 0, 0);

	/// <summary>
	/// The objects every scene holds. Audio, PurchaseService and AdsManager keep the first copy
	/// across scene loads and drop later ones themselves.
	/// </summary>
	public static void BuildShared()
	{
		var audio = Make("Audio", null, typeof(AudioSource), typeof(Audio)).GetComponent<Audio>();
		audio.BlueHitSound = new[] { Clip("BlueHit1", 0.5f), Clip("BlueHit2", 0.5f) };
		audio.RedHitSound = new[] { Clip("RedHit1", 0.5f), Clip("RedHit2", 0.5f) };
		audio.GreenHitSound = new[] { Clip("GreenHit1", 0.5f), Clip("GreenHit2", 0.5f) };
		audio.ClickSound = Clip("Click", 0.2f);
		audio.GameOverSound = Clip("GameOver", 3f);

		// The 2D UI lies far off the 3D scene, seen by its own orthographic camera one unit a pixel.
		var uiCamera = Camera("UICamera", "Untagged", new Vector3(UIOrigin.x, 0, -100), typeof(UICamera));
		uiCamera.camera.orthographic = true;
		uiCamera.camera.orthographicSize = 384;
		var gui = Make("GUI", null, UIOrigin, typeof(UIPanel), typeof(GUIFactory)).GetComponent<GUIFactory>();
		gui.MessageBox = DialogPrefab<MessageBox>("MessageBox", false);
		gui.DialogBox = DialogPrefab<DialogBox>("DialogBox", true);
		gui.CheckboxDialogBox = DialogPrefab<CheckboxDialogBox>("CheckboxDialogBox", true, "Checkbox");
		gui.TowerDialogBox = DialogPrefab<TowerDialogBox>("TowerDialogBox", true, "Checkbox1", "Checkbox2", "Checkbox3", "CheckboxDontShowAgain");
		gui.GameCenterBox = DialogPrefab<GameCenterBox>("GameCenterBox", true);
		Button("AchievementsButton", gui.GameCenterBox.gameObject);
		Button("LeaderboardsButton", gui.GameCenterBox.gameObject);

		var common = Make("CommonObject", null, typeof(CommonObject)).GetComponent<CommonObject>();
		common.BlueShattersTexture = Texture("BlueShatters");
		common.RedShattersTexture = Texture("RedShatters");
		common.GreenShattersTexture = Texture("GreenShatters");
		common.DesktopBlocksMaterials = Materials("Desktop", "Blue", "Red", "Green", "Static");
		common.MobileBlocksMaterials = Materials("Mobile", "Blue", "Red", "Green", "Static");
		common.CubemapMobileBlocksMaterials = Materials("Cubemap", "Blue", "Red", "Green", "Static");
		common.SkySphereTextures = Textures("Sky", 5);
		common.DebrisPrefab = DebrisPrefab();

		Make("PurchaseService", null, typeof(PurchaseService));
		var ads = Make("AdsManager", null, typeof(GUITexture), typeof(AdsManager)).GetComponent<AdsManager>();
		ads.BriritecAdsId = new BriritecAdsId { Play = "play", Amazon = "amazon", AmazonLite = "amazonlite", IOS = "ios", IOSLite = "ioslite", MacOS = "macos", Windows = "windows", Default = "default" };
		// The banner sits at the bottom centre (viewport x 0.5) and waits below the screen.
		ads.HiddenPosition = new Vector3(0.5f, -1, 0);
		ads.Position = new Vector3(0.5f, 0, 0);
		// ADS_SERVICE (when set) replaces the ad list address format; {0} is the platform's id.
		ads.BriritecAdsServiceFormat = Environment.GetEnvironmentVariable("ADS_SERVICE") ?? ads.BriritecAdsServiceFormat;
		ads.PixelInsertMul = new Vector2(-0.5f, 0);
	}

	public static GameObject DebrisPrefab()
	{
		var debris = Make("Debris", null, typeof(Debris));
		Mesh("Shard", debris).transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		return Prefab(debris);
	}

	/// <summary>
	/// The MessageBox family's prefab: background sprite, a table with title and message, and for
	/// dialogs a toolbar with Button1 and Button2; named checkboxes carry a label each.
	/// </summary>
	public static T DialogPrefab<T>(string name, bool buttons, params string[] checkboxes) where T : MessageBox
	{
		var root = Make(name, null);
		Make("Background", root, typeof(UISprite)).transform.localScale = new Vector3(400, 200, 1);
		var table = Make("Table", root, typeof(UITable));
		Label("1-Title", table);
		Label("2-Message", table).transform.localScale = new Vector3(30, 30, 1);
		if (buttons)
		{
			var toolbar = Make("Toolbar", root);
			Button("Button1", toolbar);
			Button("Button2", toolbar);
		}
		foreach (var checkbox in checkboxes)
		{
			var box = Make(checkbox, root, typeof(BoxCollider), typeof(UICheckbox));
			Label("Label", box);
		}
		var component = root.AddComponent<T>();
		Prefab(root);
		return component;
	}

	#region GameMenu

	// MenuHelp comes last: Menu gives it a collider 4 units tall, which must not reach the others.
	private static readonly string[] MenuButtons = { "MenuNewGame", "MenuContinue", "MenuStore", "MenuOptions", "MenuMore", "MenuExit", "MenuFullVersion", "MenuGameCenter", "MenuHelp" };

	private static void BuildGameMenu()
	{
		BuildShared();
		var camera = Camera("Main Camera", "MainCamera", Vector3.zero, typeof(AudioSource), typeof(Menu));
		var menu = camera.GetComponent<Menu>();
		menu.DebrisPrefab = DebrisPrefab();
		menu.MusicSound = Clip("MenuMusic", 60f);
		menu.DarkBlueMaterial = Material("DarkBlue");
		menu.ButtonTexture = Texture("MenuButton");
		menu.Skin = new GUISkin();
		menu.Fonts = new[] { new Font("MenuFont") };
		menu.CubePrefab = CubePrefab();

		// The buttons wait off screen on the left and slide in to x 2.111 in a column.
		for (var i = 0; i < MenuButtons.Length; i++)
		{
			var button = Make(MenuButtons[i], null, new Vector3(-16, 5 - i - (i == MenuButtons.Length - 1 ? 2 : 0), 12), typeof(BoxCollider));
			button.tag = MenuButtons[i];
			Box(button, new Vector3(4, 0.8f, 1));
			Mesh("Box01", button);
			Make("Label", button);
			Make("FullVersion", button).active = false;
		}
		foreach (var logo in new[] { "AppStoreLogo", "PlayStoreLogo", "AmazonStoreLogo" })
			Button3D(logo, null, new Vector3(-5, -3, 12), Vector3.one);
		Make("CubeRain", null, typeof(CubeRainGenerator)).GetComponent<CubeRainGenerator>().CubePrefab = CubePrefab();
	}

	/// <summary>
	/// A unit cube block (the game's Cube class) with a rigidbody, a collider and its Box02 mesh.
	/// </summary>
	public static GameObject CubePrefab()
	{
		var cube = Make("Cube", null, typeof(Rigidbody), typeof(BoxCollider));
		Mesh("Box02", cube);
		cube.AddComponent<Cube>();
		cube.tag = "BlueFigure";
		return Prefab(cube);
	}

	#endregion
}
