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

	public Player(string prefsPath, RuntimePlatform platform, Action<string> output, int width = 1024, int height = 768)
	{
		_output = output;
		Engine.Reset(prefsPath);
		Engine.Output = output;
		Engine.Platform = platform;
		Engine.SetScreen(width, height);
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
				var last = words.Length > 2 ? Index(words[words.Length - 1]) : 0;
				var name = string.Join(" ", words, 1, words.Length - (last > 0 ? 2 : 1)); // names may hold spaces ("1 Menu btn")
				Click(Find(name, Math.Max(last, 1)));
				break;
			case "drag":
				Drag(Find(words[1], words.Length > 4 ? Index(words[4]) : 1), Number(words[2]), Number(words[3]));
				break;
			case "tap":
				Engine.MousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
				Press();
				break;
			case "touch":
				Touch(words);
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
				Engine.Run(Number(words[1]), words.Length > 2 ? Number(words[2]) : FrameTime);
				break;
			case "background":
			case "foreground":
				Engine.SendApplicationPause(words[0] == "background");
				Frame();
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
				Quit();
				break;
			default:
				_output("Unknown command: " + line);
				break;
		}
	}

	/// <summary>
	/// Ends as the player does: OnApplicationQuit, then every object disabled and destroyed.
	/// </summary>
	public void Quit()
	{
		if (_quit)
			return;
		_quit = true;
		Application.Quit();
		Engine.DestroyAll();
	}

	/// <summary>
	/// The scene name, then the text of every active, enabled, not fully transparent UILabel and
	/// TextMesh, the IMGUI controls of the last frame and the shown GUITextures, with the point to tap.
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
		lines.AddRange(Engine.Drawn);
		foreach (GUITexture texture in Object.FindObjectsOfType(typeof(GUITexture)))
		{
			var rect = texture.GetScreenRect();
			if (texture.enabled && texture.texture != null && texture.color.a > 0.01f && rect.xMax > 0 && rect.yMax > 0 && rect.x < Screen.width && rect.y < Screen.height)
				lines.Add(string.Format("GUITexture {0} {1}x{2} (tap {3:0} {4:0})", texture.name, rect.width, rect.height, rect.x + rect.width / 2, rect.y + rect.height / 2));
		}
		return lines;
	}

	/// <summary>
	/// The Nth active object of that name, in the order the scene made them (level N's cube, the
	/// store's Nth item).
	/// </summary>
	public static GameObject Find(string name, int n = 1)
	{
		var go = n == 1 ? GameObject.Find(name) : Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(o => o.name == name).Skip(n - 1).FirstOrDefault();
		if (go == null)
			throw new ArgumentException("No active object " + name + (n == 1 ? "" : " " + n));
		return go;
	}

	/// <summary>
	/// NGUI receivers get OnClick as UICamera sends it, with the pointer over them; anything else
	/// gets a mouse press at its screen point for one frame and a release the next.
	/// </summary>
	public void Click(GameObject go)
	{
		Engine.MousePosition = ScreenPoint(go);
		if (HasClickReceiver(go))
		{
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Frame();
			return;
		}
		Press();
	}

	/// <summary>
	/// A left press for one frame and its release the next, where the pointer is.
	/// </summary>
	private static void Press()
	{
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
	/// `touch P DX DY [P DX DY]`: one or two fingers go down at their points (an object's name or
	/// X,Y in screen pixels) in one frame, move by their offsets over several frames and lift.
	/// </summary>
	private static void Touch(string[] words)
	{
		var fingers = (words.Length - 1) / 3;
		var starts = new Vector2[fingers];
		var moves = new Vector2[fingers];
		for (var f = 0; f < fingers; f++)
		{
			var point = words[1 + 3 * f].Split(',');
			starts[f] = point.Length == 2 ? new Vector2(Number(point[0]), Number(point[1])) : (Vector2)ScreenPoint(Find(point[0]));
			moves[f] = new Vector2(Number(words[2 + 3 * f]), Number(words[3 + 3 * f]));
		}
		var steps = moves.Any(m => m != Vector2.zero) ? DragSteps : 0;
		for (var i = 0; i <= steps + 1; i++)
		{
			var step = Math.Min(i, steps);
			Engine.Touches = Enumerable.Range(0, fingers).Select(f => new Touch
			{
				fingerId = f,
				position = starts[f] + moves[f] * ((float)step / Math.Max(steps, 1)),
				phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved
			}).ToArray();
			Frame();
		}
		Engine.Touches = new Touch[0];
	}

	/// <summary>
	/// Where the object is seen on screen: the centre of its collider, else its position, through
	/// the main camera or, when that one doesn't see it, the first camera that does. A player
	/// touches only what is on screen: an object that no camera shows is not reached. A camera
	/// itself is the middle of the view.
	/// </summary>
	public static Vector3 ScreenPoint(GameObject go)
	{
		if (go.GetComponent<Camera>() != null)
			return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); // a camera: the middle of its view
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
		throw new ArgumentException(go.name + " is not on screen");
	}

	private static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	private static int Index(string text)
	{
		int n;
		return int.TryParse(text, out n) ? n : 0;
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
