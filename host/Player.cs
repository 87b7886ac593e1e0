// The host's frame loop and typed commands (see README): what the player does, turned into the
// engine stand-in's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class Player
{
	public const float FrameTime = 1f / 30f;
	private const int DragSteps = 10;

	private readonly Action<string> _output;
	private bool _quit;

	public Player(string prefsPath, RuntimePlatform platform, Action<string> output)
	{
		_output = output;
		Engine.Reset(prefsPath);
		Engine.Output = output;
		Engine.Platform = platform;
		Scenes.Register();
		Engine.LoadScene("GameMenu");
		Frame();
	}

	public bool Finished
	{
		get { return _quit || Engine.QuitRequested; }
	}

	public void Command(string line)
	{
		var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		try
		{
			Run(words, line);
		}
		catch (ArgumentException e)
		{
			_output(e.Message);
		}
	}

	private void Run(string[] words, string line)
	{
		switch (words[0])
		{
			case "click":
				Click(Find(string.Join(" ", words, 1, words.Length - 1))); // names may hold spaces ("1 Menu btn")
				break;
			case "drag":
				Drag(Find(words[1]), Number(words[2]), Number(words[3]));
				break;
			case "key":
				Engine.SetKey(Key(words[1]), true);
				Frame();
				Engine.SetKey(Key(words[1]), false);
				Frame();
				break;
			case "hold":
				Engine.SetKey(Key(words[1]), true);
				Frame();
				break;
			case "release":
				Engine.SetKey(Key(words[1]), false);
				Frame();
				break;
			case "scroll":
				Engine.MouseWheel = Number(words[1]);
				Frame();
				Engine.MouseWheel = 0;
				break;
			case "wait":
				Engine.Run(Number(words[1]));
				break;
			case "move": // stands in for the toppling that the plain physics does not compute
				Find(words[1]).transform.position += new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
				Frame();
				break;
			case "show":
				foreach (var text in Show())
					_output(text);
				break;
			case "quit":
				_quit = true;
				break;
			default:
				_output("Unknown command: " + line);
				break;
		}
	}

	/// <summary>
	/// The scene name, then the text of every active, enabled, not fully transparent UILabel and
	/// TextMesh.
	/// </summary>
	public static List<string> Show()
	{
		var lines = new List<string> { "Scene: " + Application.loadedLevelName };
		foreach (UILabel label in Object.FindObjectsOfType(typeof(UILabel)))
		{
			if (label.enabled && label.color.a > 0.01f && !string.IsNullOrEmpty(label.text))
				lines.Add(label.name + ": " + label.text);
		}
		foreach (TextMesh mesh in Object.FindObjectsOfType(typeof(TextMesh)))
		{
			var renderer = mesh.GetComponent<Renderer>();
			if ((renderer == null || renderer.enabled) && !string.IsNullOrEmpty(mesh.text))
				lines.Add(mesh.name + ": " + mesh.text);
		}
		return lines;
	}

	public static GameObject Find(string name)
	{
		var go = GameObject.Find(name);
		if (go == null)
			throw new ArgumentException("No active object " + name);
		return go;
	}

	/// <summary>
	/// NGUI receivers get OnClick as UICamera sends it, with the pointer over them; anything else
	/// gets a mouse press at its screen point for one frame and a release the next.
	/// </summary>
	public void Click(GameObject go)
	{
		if (HasClickReceiver(go))
		{
			Engine.MousePosition = ScreenPoint(go);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Frame();
			return;
		}
		Engine.MousePosition = ScreenPoint(go);
		Engine.SetMouseButton(0, true);
		Frame();
		Engine.SetMouseButton(0, false);
		Frame();
	}

	public void Drag(GameObject go, float dx, float dy)
	{
		var start = ScreenPoint(go);
		Engine.MousePosition = start;
		Engine.SetMouseButton(0, true);
		Frame();
		for (var i = 1; i <= DragSteps; i++)
		{
			Engine.MousePosition = start + new Vector3(dx * i / DragSteps, dy * i / DragSteps, 0);
			Frame();
		}
		Engine.SetMouseButton(0, false);
		Frame();
	}

	private static bool HasClickReceiver(GameObject go)
	{
		return go.GetComponents<MonoBehaviour>().Any(b => b != null && b.GetType().GetMethod("OnClick",
			System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null);
	}

	/// <summary>
	/// Where the object is seen on screen: the centre of its collider, else its position, through
	/// the main camera or, when that one doesn't see it, the first camera that does.
	/// </summary>
	public static Vector3 ScreenPoint(GameObject go)
	{
		var collider = go.GetComponent<Collider>();
		var point = collider != null ? collider.bounds.center : go.transform.position;
		var cameras = new List<Camera>();
		if (Camera.main != null)
			cameras.Add(Camera.main);
		cameras.AddRange(Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled));
		foreach (var camera in cameras)
		{
			var screen = camera.WorldToScreenPoint(point);
			if (screen.z > 0 && screen.x >= 0 && screen.y >= 0 && screen.x <= Screen.width && screen.y <= Screen.height)
				return new Vector3(screen.x, screen.y, 0);
		}
		var fallback = cameras.Count > 0 ? cameras[0].WorldToScreenPoint(point) : point;
		return new Vector3(fallback.x, fallback.y, 0);
	}

	private static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	private static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	public static void Frame()
	{
		Engine.Frame(FrameTime);
	}
}
