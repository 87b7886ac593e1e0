// Scene builders: the menu screens (level packs, levels, options, help, store) with their top bar,
// cubes, sliders and store items. Blank placeholders only. Each screen's script sits on the camera,
// which is named "Camera" and looks along +z.
using System;
using UnityEngine;

public static partial class Scenes
{
	private static readonly string[] CubePlanes = { "FacePlane", "BackPlane", "LeftPlane", "RightPlane", "TopPlane", "BottomPlane", "FaceLockedPlane", "CubeMesh", "Text" };

	#region Helpers

	public static TextMesh Text(string name, GameObject parent, Vector3 localPosition, string text = "")
	{
		var mesh = Make(name, parent, localPosition, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// A pack's caption: its description in the game's enum, else its name.
	/// </summary>
	private static string PackText(LevelPack pack)
	{
		var description = EnumDescription.GetAttributes(pack);
		return description != null ? description.Description : pack.ToString();
	}

	/// <summary>
	/// A 3D button: a box collider, its Box01 mesh and a ColliderButton.
	/// </summary>
	public static GameObject Button3D(string name, GameObject parent, Vector3 localPosition, Vector3 size)
	{
		var button = Make(name, parent, localPosition, typeof(BoxCollider));
		Box(button, size);
		Mesh("Box01", button);
		button.AddComponent<ColliderButton>();
		return button;
	}

	private static GameObject Tagged(GameObject go, string tag, Vector3 size)
	{
		go.tag = tag;
		Box(go, size);
		return go;
	}

	private static void OnesideText(GameObject go)
	{
		go.AddComponent<LabelsOnCube>().OnesideTextShader = Shader.Find("OnesideText");
	}

	/// <summary>
	/// The top bar of the menu screens with the 2D UI: Back, a title and the Lives, Crystals and
	/// Freezes counters.
	/// </summary>
	public static StoreHUD StoreHud()
	{
		var root = Make("StoreHUD", null, UIOrigin, typeof(UIPanel));
		var hud = root.AddComponent<StoreHUD>();
		hud.BackButton = Button("BackButton", root, "Back");
		hud.TitleLabel = Label("TitleLabel", root);
		hud.LivesLabel = Label("LivesLabel", hud.LivesButton = Button("LivesButton", root));
		hud.CrystalsLabel = Label("CrystalsLabel", hud.CrystalsButton = Button("CrystalsButton", root));
		hud.FreezesLabel = Label("FreezesLabel", hud.FreezesButton = Button("FreezesButton", root));
		for (var i = 0; i < 5; i++)
			root.transform.GetChild(i).localPosition = new Vector3(i == 0 ? -440 : i * 130 - 10, 340, 0);
		return hud;
	}

	#endregion

	#region SelectLevelPack

	// Pack cubes stand 9 apart at z 1.7; from z -12 the neighbours are in view.
	private static void BuildSelectLevelPack()
	{
		BuildShared();
		StoreHud();
		var indicator = Make("PageIndicator", null, typeof(PageIndicator));
		for (var i = 1; i <= 4; i++)
			Make("Point" + i, indicator, new Vector3(20 * i, 0, 0), typeof(UISprite));
		var camera = Camera("Camera", "MainCamera", new Vector3(0, 0.5f, -12), typeof(InputController), typeof(SelectLevelPack));
		Button3D("NavigationLeft", camera, new Vector3(-7, 0, 14), Vector3.one);
		Button3D("NavigationRight", camera, new Vector3(7, 0, 14), Vector3.one);
		Button3D("AppStoreLogo", camera, new Vector3(0, -6, 8), new Vector3(3, 1, 0.2f));
		var unlock = Button3D("UnlockAllButton", camera, new Vector3(2.5f, -8, 11.6f), new Vector3(3, 1, 0.2f));
		Text("Label", unlock, Vector3.zero, "Unlock All");
		unlock.AddComponent<UnlockAllButton>().OnesideTextShader = Shader.Find("OnesideText");

		var screen = camera.GetComponent<SelectLevelPack>();
		screen.ErrorSound = Clip("Error", 0.5f);
		screen.Skin = new GUISkin();
		screen.ToMenu = Texture("ToMenu");
		screen.TexturedCubePrefab = TexturedCubePrefab();
		screen.LevelPacks = Array.ConvertAll((LevelPack[])Enum.GetValues(typeof(LevelPack)), pack => new LevelPack_Texture
		{
			LevelPack = pack, Text = PackText(pack), Texture = Texture(pack + "Pack"), BackgroundTexture = Texture(pack + "Back")
		});
	}

	/// <summary>
	/// A pack cube: a side plane per TexturedCube.Side, the cube mesh, the caption and, on the
	/// locked face, the price.
	/// </summary>
	public static GameObject TexturedCubePrefab()
	{
		var root = Make("TexturedCube", null, typeof(BoxCollider));
		Box(root, new Vector3(3, 3, 3));
		foreach (var plane in CubePlanes)
			Mesh(plane, root);
		Text("BackgroundCubeLabelFront", root, Vector3.zero);
		var cube = root.AddComponent<TexturedCube>();
		cube.Price = Text("Price", root.transform.Find("FaceLockedPlane").gameObject, Vector3.zero);
		cube.Face = Material("PackFace");
		cube.Back = Material("PackBack");
		cube.Left = Material("PackLeft");
		cube.Right = Material("PackRight");
		cube.Top = Material("PackTop");
		cube.Bottom = Material("PackBottom");
		cube.FaceLocked = Material("PackLocked");
		cube.Cube = Material("PackCube");
		OnesideText(root);
		return Prefab(root);
	}

	#endregion

	#region SelectLevel

	// Level cubes stand in rows of three, 1.3 apart, from y 2.4 down at z 0; the camera scrolls in y.
	private static void BuildSelectLevel()
	{
		BuildShared();
		Make("InAppService", null, typeof(InAppService));
		Button("FullVersionButton", StoreHud().gameObject, "Full Version");
		var camera = Camera("Camera", "MainCamera", new Vector3(0, 0.42f, -5), typeof(InputController), typeof(SelectLevel));
		Button3D("NavigationUp", camera, new Vector3(2.8f, 2, 5), Vector3.one * 0.5f);
		Button3D("NavigationDown", camera, new Vector3(2.8f, -2, 5), Vector3.one * 0.5f);
		var screen = camera.GetComponent<SelectLevel>();
		screen.MusicSound = Clip("LevelsMusic", 60f);
		screen.ErrorSound = Clip("Error", 0.5f);
		screen.Skin = new GUISkin();
		screen.ToMenu = Texture("ToMenu");
		screen.LevelCubePrefab = LevelCubePrefab();
	}

	/// <summary>
	/// A level cube: number, front cover, box, and the 6- and 3-crystal star rows.
	/// </summary>
	public static GameObject LevelCubePrefab()
	{
		var root = Make("LevelCube", null, typeof(BoxCollider));
		root.tag = "BlueFigure";
		Text("Text", root, Vector3.zero);
		Mesh("Front", root);
		Mesh("Box02", root);
		foreach (var count in new[] { 6, 3 })
		{
			var pack = Make(count + "CrystalsPack", root);
			for (var i = 1; i <= count; i++)
			{
				Mesh("CrystalIcon" + i, pack);
				Mesh("Silhouette" + i, pack);
			}
		}
		root.AddComponent<LevelCube>();
		OnesideText(root);
		return Prefab(root);
	}

	#endregion

	#region Options

	private static void BuildOptions()
	{
		BuildShared();
		StoreHud();
		var camera = Camera("Camera", "MainCamera", new Vector3(0, 1, -10), typeof(AudioSource), typeof(OptionsWindow));
		camera.GetComponent<OptionsWindow>().Backgrounds = Textures("Sky", Enum.GetValues(typeof(SkyboxType)).Length);
		OptionSlider("SoundLevel", "Sound", new Vector3(-3, 4, 0), 0, camera);
		OptionSlider("MusicLevel", "Music", new Vector3(-3, 2.5f, 0), 0, camera);
		OptionSlider("TransparencyLevel", "Opacity", new Vector3(-3, 1, 0), 1, camera);
		Button3D("SelectorCube", null, new Vector3(0, -2, 0), Vector3.one * 2).AddComponent<SelectorCube>();
		Button3D("ResetButton", null, new Vector3(3, -4, 0), new Vector3(2, 0.8f, 0.2f));
		Button3D("RestorePurchases", null, new Vector3(-3, -4, 0), new Vector3(2, 0.8f, 0.2f));
	}

	/// <summary>
	/// A CustomSlider: the knob (Slider) in front of its bar, the Indicator with the value text to
	/// the right, the Title (for opacity a block that shows it) and the hidden OkButton. The opacity
	/// slider is off at 1, the others at 0.
	/// </summary>
	private static void OptionSlider(string name, string caption, Vector3 position, int offValue, GameObject camera)
	{
		var root = Make(name, null, position, typeof(InputController), typeof(CustomSlider));
		var slider = root.GetComponent<CustomSlider>();
		slider.Camera = camera.GetComponent<Camera>();
		slider.OffValue = offValue;
		slider.TransparentBackground = offValue == 1;
		Tagged(Make("Slider", root), "TransparencyLevelSlider", new Vector3(0.6f, 0.6f, 0.1f));
		Tagged(Make("Bar", root, new Vector3(1.3f, 0, 0.2f)), "TransparencyLevel", new Vector3(3.2f, 0.6f, 0.1f));
		Text(caption, Tagged(Make("Indicator", root, new Vector3(4.5f, 0, 0)), "CustomSliderIndicator", new Vector3(1.2f, 0.6f, 0.1f)), Vector3.zero);
		Tagged(Make("OkButton", root, new Vector3(6.5f, 0, 0)), "Ok", new Vector3(1, 0.6f, 0.1f));
		var title = Make("Title", root, new Vector3(-1.5f, 0, 0));
		Mesh("Box01", title);
		if (slider.TransparentBackground)
		{
			title.tag = "BlueFigureNonGame";
			title.AddComponent<Rigidbody>().isKinematic = true; // the scene holds it still
			title.AddComponent<Block2x2x1>();
		}
	}

	#endregion

	#region Help

	// The pages lie side by side at camera height 17.69; the buttons travel with the camera.
	private static void BuildHelp()
	{
		BuildShared();
		StoreHud();
		var camera = Camera("Camera", "MainCamera", new Vector3(0, 17.69218f, -10), typeof(Help));
		var buttons = new[] { "PrevButton", "TutorialButton", "NextButton" };
		for (var i = 0; i < buttons.Length; i++)
		{
			var go = Make(buttons[i], camera, new Vector3(4 * i - 4, -4, 10));
			Box(go, new Vector3(2, 0.8f, 0.2f));
			Mesh("Box01", go);
		}
	}

	#endregion

	#region Store

	// Items run down from y 25.6 at z 10.4 (real-money ones 18.5 to the right); the camera starts at
	// the top of the list.
	private static void BuildStore()
	{
		BuildShared();
		BuildSocial();
		Make("InAppService", null, typeof(InAppService));
		var hud = StoreHud();
		var camera = Camera("Camera", "MainCamera", new Vector3(0, 21.5f, 0), typeof(StoreWindow));
		Button3D("NavigationUp", camera, new Vector3(7, 4, 10.4f), Vector3.one);
		Button3D("NavigationDown", camera, new Vector3(7, -4, 10.4f), Vector3.one);
		var store = camera.GetComponent<StoreWindow>();
		store.Cash = Clip("Cash", 1f);
		store.GetCrystalsButton = Button("GetCrystalsButton", hud.gameObject, "Get Crystals").AddComponent<UIImageButton>();
		store.RestorePuchasesButton = Button3D("RestorePurchasesButton", null, new Vector3(18.5f, 23, 10.4f), new Vector3(3, 1, 0.2f)).GetComponent<ColliderButton>();
		store.GetMoreCrystalsTop = Button3D("GetMoreCrystalsTop", null, new Vector3(0, 27, 10.4f), new Vector3(3, 1, 0.2f)).GetComponent<ColliderButton>();
		store.GetMoreCrystalsBottom = Button3D("GetMoreCrystalsBottom", null, new Vector3(0, -4, 10.4f), new Vector3(3, 1, 0.2f)).GetComponent<ColliderButton>();
		store.LoadingIcon = Make("LoadingIcon", camera, new Vector3(0, 0, 8), typeof(LoadingIcon)).GetComponent<LoadingIcon>();
		Mesh("Box01", store.LoadingIcon.gameObject);
		store.NoInternetLabel = Text("NoInternetLabel", null, Vector3.zero, "No Internet Connection");
		store.NoInternetLabel.gameObject.active = false;
		var delimiter = Make("Delimiter", null, typeof(Delimiter));
		Mesh("Line", delimiter);
		store.DelimiterPrefab = Prefab(delimiter).GetComponent<Delimiter>();
		store.PurchaseIconPrefabs = Array.ConvertAll((PurchaseService.PurchaseIcon[])Enum.GetValues(typeof(PurchaseService.PurchaseIcon)), icon =>
		{
			var prefab = Make(icon + "Icon", null);
			Mesh("Box01", prefab);
			return new PurchaseIcon_GameObject { PurchaseIcon = icon, Prefab = Prefab(prefab) };
		});
		store.PurchasePrefab = PurchasePrefab();
	}

	/// <summary>
	/// A store item 2.2 tall hanging below its position: icon, title, description, price with its
	/// currency sign and crystal icon, the sale label and the buy button with its loading icon.
	/// </summary>
	public static GameObject PurchasePrefab()
	{
		var root = Make("Purchase", null, typeof(BoxCollider));
		Box(root, new Vector3(12, 2.2f, 0.2f)).center = new Vector3(0, -1.1f, 0);
		Make("Icon", root, new Vector3(-5, -1.1f, -0.3f));
		var purchase = root.AddComponent<Purchase>();
		purchase.TitleMesh = Text("Title", root, new Vector3(-3.5f, -0.3f, -0.1f));
		purchase.DescriptionMesh = Text("Description", root, new Vector3(-3.5f, -1.2f, -0.1f));
		purchase.PriceMesh = Text("Price", root, new Vector3(2, -1.1f, -0.1f));
		purchase.CurrencySignMesh = Text("CurrencySign", root, new Vector3(1.5f, -1.1f, -0.1f));
		purchase.CrystalIcon = Mesh("CrystalIcon", root).gameObject;
		purchase.SaleLabel = Mesh("SaleLabel", root);
		purchase.SaleMesh = Text("Sale", purchase.SaleLabel.gameObject, Vector3.zero);
		purchase.SaleMesh.gameObject.AddComponent<Sale>();
		purchase.BuyButton = Button3D("BuyButton", root, new Vector3(4.5f, -1.1f, -0.2f), new Vector3(2.5f, 1.2f, 0.2f)).GetComponent<ColliderButton>();
		Make("LoadingIcon", purchase.BuyButton.gameObject);
		return Prefab(root);
	}

	#endregion
}
