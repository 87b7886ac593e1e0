// Scene builders: the host's stand-in for the scenes of the Unity project. Each builder creates the
// objects its scripts look up, out of blank placeholders (empty materials, textures and clips).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

	public static void Register()
	{
		Builders.Clear();
		Builders["GameMenu"] = BuildGameMenu;
		Builders["SelectLevelPack"] = BuildSelectLevelPack;
		Builders["SelectLevel"] = BuildSelectLevel;
		Builders["Options"] = BuildOptions;
		Builders["Help"] = BuildHelp;
		Builders["Store"] = BuildStore;
		Builders["Level"] = BuildLevel;
		Engine.SceneNames.Clear();
		Engine.SceneNames.AddRange(new[] { "GameMenu", "Options", "Help", "Store", "SelectLevelPack", "SelectLevel" });
		for (var i = 1; i <= Constants.Game.WholeLevelsCount; i++)
			Engine.SceneNames.Add(string.Format("Level{0:000}", i));
		Engine.SceneBuilder = Build;
	}

	private static void Build(string name)
	{
		Action builder;
		if (Builders.TryGetValue(name, out builder))
			builder();
		else if (name.StartsWith("Level") && Builders.TryGetValue("Level", out builder))
			builder();
		else
			Debug.Log("Scene " + name + " has no builder yet: it loads empty");
	}

	#region Helpers

	/// <summary>
	/// An object named name under parent, with the given components added in order.
	/// </summary>
	public static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	public static GameObject Make(string name, GameObject parent, Vector3 localPosition, params Type[] components)
	{
		var go = Make(name, parent, components);
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// A template that Instantiate copies: not part of the scene itself.
	/// </summary>
	public static GameObject Prefab(GameObject go)
	{
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>
	/// A box that rays can hit: a BoxCollider of the given size on the object.
	/// </summary>
	public static BoxCollider Box(GameObject go, Vector3 size)
	{
		var box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	/// <summary>
	/// A child holding the object's (blank) mesh renderer.
	/// </summary>
	public static Renderer Mesh(string name, GameObject parent, Material material = null)
	{
		var renderer = Make(name, parent).AddComponent<MeshRenderer>();
		renderer.material = material ?? Material("Default");
		return renderer;
	}

	public static Material Material(string name)
	{
		return new Material(Shader.Find("Diffuse")) { name = name };
	}

	public static Material[] Materials(string prefix, params string[] names)
	{
		return Array.ConvertAll(names, n => Material(prefix + n));
	}

	public static Texture2D Texture(string name)
	{
		return new Texture2D(4, 4) { name = name };
	}

	public static Texture2D[] Textures(string prefix, int count)
	{
		var textures = new Texture2D[count];
		for (var i = 0; i < count; i++)
			textures[i] = Texture(prefix + (i + 1));
		return textures;
	}

	public static AudioClip Clip(string name, float length = 1f)
	{
		return new AudioClip(name, length);
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		var label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// An NGUI button: a collider, a background sprite and a label.
	/// </summary>
	public static GameObject Button(string name, GameObject parent, string text = "")
	{
		var button = Make(name, parent, typeof(BoxCollider), typeof(UIButton));
		Make("Background", button, typeof(UISprite)).transform.localScale = new Vector3(120, 60, 1);
		Label("Label", button, text);
		return button;
	}

	public static GameObject Camera(string name, string tag, Vector3 position, params Type[] components)
	{
		var go = Make(name, null, typeof(Camera));
		go.tag = tag;
		go.transform.position = position;
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	#endregion
}
