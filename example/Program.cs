// The engine's host part: starts the player with the build's scene list and the device's settings,
// makes the persistent object, loads scene 0 and takes typed commands (../shared/DESIGN.md), one a
// line on standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game without a device. Start points the host's output at a writer and registers the
/// scene list and builder. It sets the engine's save, storage and web folders to real paths, fills
/// the store catalogue and the in-memory Facebook graph, and lets a caller change any of these. It
/// then creates the persistent object and loads scene 0 with one frame. Run parses one command line
/// at a time and advances the host by frames: a fixed count for loads, waits and device changes, or
/// until queued input is consumed for taps, keys, clicks and drags. Main feeds standard input into
/// Run until the host reports a quit or input ends.
/// </summary>
public static class Game
{
	/// <summary>Starts the app with its save folder, as a fresh launch of the app on the device; a test
	/// may change the device's or the services' settings before the first frame.</summary>
	public static void Start(string savePath, TextWriter output = null, Action configure = null)
	{
		// Set first, so anything the later steps print goes to the caller's writer.
		Host.Out = output ?? Console.Out;
		Host.Start(Scenes.BuildOrder, Scenes.Build);
		// A relative path is resolved against the current directory, so the default "save" becomes
		// an absolute folder under it.
		Application.persistentDataPath = Path.GetFullPath(savePath);
		Application.bundleIdentifier = "com.example.game";
		AndroidDevice.StoragePath = Path.Combine(Application.persistentDataPath, "storage");
		Directory.CreateDirectory(AndroidDevice.StoragePath);
		WWW.Root = Path.Combine(AppContext.BaseDirectory, "www");
		UnityPurchasing.Catalogue["tapdash.ruby.heap"] = "$0.99";
		UnityPurchasing.Catalogue["tapdash.ruby.sack"] = "$1.99";
		UnityPurchasing.Catalogue["tapdash.ruby.crate"] = "$9.99";
		UnityPurchasing.Catalogue["tapdash.remove.ads"] = "$2.99";
		UnityPurchasing.Catalogue["tapdash.skip"] = "$0.49";
		FacebookSettings.AppId = "100000000000001";
		FacebookGraph.SelfId = "1001";
		FacebookGraph.Players.Add(new FacebookPlayer { Id = "1001", Name = "You", Score = 3 });
		FacebookGraph.Players.Add(new FacebookPlayer { Id = "1002", Name = "Ann", Score = 12 });
		FacebookGraph.Players.Add(new FacebookPlayer { Id = "1003", Name = "Bob", Score = 7 });
		// Runs after the defaults above and before the persistent object or any scene exists, so a
		// caller's changes are in place before any scene script is created.
		configure?.Invoke();
		Scenes.Persistent();
		// Loads scene 0 at once and runs one frame, so the home scene is built and has had a frame
		// before the first command.
		Host.LoadNow(0);
		Host.Frame();
	}

	static void Frames(int count)
	{
		// Stops early once the app quits, so a long wait after a quit runs no further frames.
		for (int i = 0; i < count && !Host.HasQuit; i++)
		{
			Host.Frame();
		}
	}

	static void FramesForInput()
	{
		// Runs at least one frame, then keeps going while queued input remains, so each queued
		// step (a press, then its release) gets its own frame.
		do
		{
			Host.Frame();
		}
		while (Host.InputPending && !Host.HasQuit);
	}

	/// <summary>Runs one command line; false once the app has quit.</summary>
	public static bool Run(string line)
	{
		line = line.Trim();
		// Blank lines and lines starting with # advance no frames and only report whether the app
		// is still running.
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return !Host.HasQuit;
		}
		// Splits only at the first space, so an object name containing spaces stays whole: "click
		// Main Camera" gives "click" and "Main Camera".
		string[] words = line.Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "load":
				// A number loads by build index (0 home, 1 to 100 levels, 101 to 103 menus);
				// anything else is taken as a scene name.
				if (int.TryParse(arg, out int index))
				{
					SceneManager.LoadScene(index);
				}
				else
				{
					SceneManager.LoadScene(arg);
				}
				Frames(1);
				break;
			case "wait":
				// Seconds become frames at 60 per second, rounded, with at least one: "wait 0.5"
				// runs 30 frames and "wait 0.001" runs 1. A missing or malformed number throws
				// FormatException.
				Frames(Math.Max(1, (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60)));
				break;
			case "tap":
				Host.QueueInput(() => Input.SetTouch(TouchPhase.Began), () => Input.SetTouch(TouchPhase.Ended));
				FramesForInput();
				break;
			case "key":
				// The key name is matched to KeyCode ignoring case; an unknown name throws.
				KeyCode key = Enum.Parse<KeyCode>(arg, true);
				Host.QueueInput(() => Input.PressKey(key), () => Input.ReleaseKey(key));
				FramesForInput();
				break;
			case "click":
				WithObject(arg, Host.Click);
				FramesForInput();
				break;
			case "drag":
				string[] parts = arg.Split(' ');
				// The last four words become the two Vector2 values passed to Host.Drag, and the
				// words before them name the object: "drag contentPanel 0 0 -200 0" drags
				// contentPanel with (0, 0) and (-200, 0).
				float[] n = parts.Skip(parts.Length - 4).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
				WithObject(string.Join(" ", parts.Take(parts.Length - 4)), g => Host.Drag(g, new Vector2(n[0], n[1]), new Vector2(n[2], n[3])));
				FramesForInput();
				break;
			case "ok":
				// PressOk reports false when no dialog is showing; the frame still runs either
				// way.
				if (!AndroidDevice.PressOk())
				{
					Host.Print("[error] no dialog on screen");
				}
				Frames(1);
				break;
			case "show":
				Host.Print(Show(arg));
				Frames(1);
				break;
			case "online":
				// Any argument other than exactly "on" turns the network off.
				AndroidDevice.Online = arg == "on";
				Frames(1);
				break;
			case "install":
				AndroidDevice.Installed.Add(arg);
				Frames(1);
				break;
			case "quit":
				Application.Quit();
				Frames(1);
				break;
			default:
				// An unknown command prints an error and runs no frame.
				Host.Print("[error] unknown command: " + line);
				break;
		}
		return !Host.HasQuit;
	}

	static void WithObject(string name, Action<GameObject> act)
	{
		// GameObject.Find sees only active objects, so an inactive window cannot be clicked.
		GameObject g = GameObject.Find(name);
		if (g == null)
		{
			Host.Print("[error] no active object named " + name);
		}
		else
		{
			act(g);
		}
	}

	/// <summary>One line of an object's state: active, text, sprite, colour alpha, interactable, position.</summary>
	public static string Show(string name)
	{
		// Falls back to Host.FindAny when GameObject.Find, which sees only active objects, finds
		// nothing.
		GameObject g = GameObject.Find(name) ?? Host.FindAny(name);
		if (g == null)
		{
			return name + ": no such object";
		}
		string s = name + ": active=" + g.activeInHierarchy.ToString().ToLowerInvariant();
		Text text = g.GetComponent<Text>();
		Image image = g.GetComponent<Image>();
		Selectable selectable = g.GetComponent<Selectable>();
		AudioSource audio = g.GetComponent<AudioSource>();
		Camera cam = g.GetComponent<Camera>();
		Animator animator = g.GetComponent<Animator>();
		if (text != null)
		{
			// The reported alpha is the colour's alpha times the canvas renderer's alpha, so a
			// text whose renderer is faded to 0 shows 0 even when its colour alpha is 1.
			s += " text=\"" + text.text + "\" alpha=" + F(text.color.a * text.canvasRenderer.GetAlpha());
		}
		if (image != null)
		{
			s += " sprite=" + (image.sprite != null ? image.sprite.name : "none") + " alpha=" + F(image.color.a * image.canvasRenderer.GetAlpha());
		}
		if (selectable != null)
		{
			s += " interactable=" + selectable.interactable.ToString().ToLowerInvariant();
		}
		if (selectable is Scrollbar bar)
		{
			s += " value=" + F(bar.value);
		}
		if (audio != null)
		{
			s += " volume=" + F(audio.volume) + " playing=" + audio.isPlaying.ToString().ToLowerInvariant();
		}
		if (cam != null)
		{
			s += " background=(" + F(cam.backgroundColor.r) + ", " + F(cam.backgroundColor.g) + ", " + F(cam.backgroundColor.b) + ")";
		}
		if (animator != null)
		{
			s += " trigger=" + animator.lastTrigger;
		}
		// UI objects report their anchored position and others their world position.
		return s + " position=" + (g.transform is RectTransform rt ? rt.anchoredPosition.ToString() : g.transform.position.ToString());
	}

	/// <summary>
	/// Up to three decimals, always with a dot: 0.5 gives "0.5", 1/3 gives "0.333" and 2 gives "2".
	/// </summary>
	static string F(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);

	public static void Main(string[] args)
	{
		// The first argument, if given, is the save folder; otherwise the folder is "save".
		Start(args.Length > 0 ? args[0] : "save");
		string line;
		// Ends when the app quits or standard input reaches its end.
		while (!Host.HasQuit && (line = Console.ReadLine()) != null)
		{
			Run(line);
		}
	}
}
