using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part (resources, profile, device language, layers, the game server
/// stand-in on loopback, scenes and prefabs), loads scene 0 and then runs typed commands from
/// standard input, one a line: wait S, tap X Y, tapat NAME, drag NAME DX DY, click NAME,
/// type NAME TEXT, back, state, quit.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string resources = null, profile = null, lang = null, serverVersion = null;
		int serverPort = 0;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--resources") resources = args[i + 1];
			else if (args[i] == "--profile") profile = args[i + 1];
			else if (args[i] == "--lang") lang = args[i + 1];
			else if (args[i] == "--server-version") serverVersion = args[i + 1];
			// A game server already running on loopback (a test's), shared by several runs.
			else if (args[i] == "--server") serverPort = int.Parse(args[i + 1]);
			else { Console.Error.WriteLine("usage: Example [--resources DIR] [--profile DIR] [--lang LANGUAGE] [--server-version V] [--server PORT]"); return 2; }
		}
		resources = Path.GetFullPath(resources ?? FindResources());
		profile = Path.GetFullPath(profile ?? Path.Combine(Path.GetTempPath(), "example-profile"));
		Directory.CreateDirectory(profile);
		EngineHost.ResourcesPath = resources;
		EngineHost.PersistentDataPath = profile;
		if (lang != null) EngineHost.SystemLanguage = (SystemLanguage) Enum.Parse(typeof(SystemLanguage), lang, true);
		EngineHost.LoadLayers(Path.Combine(resources, "..", "ProjectSettings", "TagManager.txt"));

		using (var server = serverPort == 0 ? GameServer.Server.Start() : null)
		{
			if (server != null) serverPort = server.Port;
			if (server != null && serverVersion != null) server.LatestVersion = serverVersion;
			EngineHost.MapHost("www.game-server.example", serverPort);
			EngineHost.MapHost("www.google.com", serverPort);
			Scenes.RegisterAll();
			Application.LoadLevel(0);
			EngineHost.Run(1);
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				if (line == "quit") break;
				try { Run(line); }
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
			// The player closes: the game gets OnApplicationQuit (a no-op when it quit itself).
			Application.Quit();
			PlayerPrefs.Save();
		}
		return 0;
	}

	/// <summary>Resources of the repository, searched upward from the program.</summary>
	static string FindResources()
	{
		for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		{
			var r = Path.Combine(d.FullName, "Resources");
			if (Directory.Exists(r)) return r;
		}
		throw new DirectoryNotFoundException("Resources");
	}

	static void Run(string line)
	{
		var w = line.Split(new[] { ' ' }, 2);
		var rest = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0])
		{
			case "wait": EngineHost.Run(F(rest)); return;
			case "tap": var xy = rest.Split(' '); Tap(new Vector3(F(xy[0]), F(xy[1]))); break;
			case "tapat": Tap(ScreenPoint(rest)); break;
			case "drag": Drag(rest); break;
			case "click": Click(rest); break;
			case "type": Type(rest); break;
			case "back": Key(KeyCode.Escape); break;
			case "state": State(); return;
			default: Console.WriteLine("error: unknown command " + w[0]); return;
		}
		Frames(5);
	}

	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	static void Frames(int n) { for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.Step(); }

	static GameObject Find(string name)
	{
		var go = GameObject.Find(name);
		if (!go) throw new ArgumentException("no active object " + name);
		return go;
	}

	static Vector3 ScreenPoint(string name)
	{
		var p = Camera.main.WorldToScreenPoint(Find(name).transform.position);
		Console.WriteLine("screen: " + name + " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
		return new Vector3(p.x, p.y);
	}

	static void Tap(Vector3 p)
	{
		EngineHost.SetMouse(p, true);
		EngineHost.Step();
		EngineHost.SetMouse(p, false);
		EngineHost.Step();
	}

	/// <summary>Press on NAME, move by DX, DY pixels over ten frames, release.</summary>
	static void Drag(string args)
	{
		var a = args.Split(' ');
		var name = string.Join(" ", a.Take(a.Length - 2));
		var from = ScreenPoint(name);
		var by = new Vector3(F(a[a.Length - 2]), F(a[a.Length - 1]));
		EngineHost.SetMouse(from, true);
		EngineHost.Step();
		for (int i = 1; i <= 10; i++)
		{
			EngineHost.SetMouse(from + by * (i / 10f), true);
			EngineHost.Step();
		}
		EngineHost.SetMouse(from + by, false);
		EngineHost.Step();
	}

	/// <summary>
	/// The named button; failing that, an active toggle of that name flips, or the active,
	/// interactable button whose label reads NAME (the language buttons are clones of one).
	/// </summary>
	static void Click(string name)
	{
		if (EngineHost.ClickButton(name)) return;
		var go = GameObject.Find(name);
		var toggle = go ? go.GetComponent<Toggle>() : null;
		if (toggle && toggle.isActiveAndEnabled && toggle.IsInteractable()) { toggle.isOn = !toggle.isOn; return; }
		var button = UnityEngine.Object.FindObjectsOfType<Button>()
			.FirstOrDefault(b => b.isActiveAndEnabled && b.IsInteractable() && b.GetComponentsInChildren<Text>().Any(t => t.text == name));
		if (!button) throw new ArgumentException("no clickable " + name);
		button.onClick.Invoke();
	}

	/// <summary>type NAME TEXT: the text typed into the input field NAME, then the edit ends.</summary>
	static void Type(string args)
	{
		var field = UnityEngine.Object.FindObjectsOfType<InputField>()
			.Where(f => f.isActiveAndEnabled && f.IsInteractable() && (args.StartsWith(f.name + " ") || args == f.name))
			.OrderByDescending(f => f.name.Length).FirstOrDefault();
		if (!field) throw new ArgumentException("no input field in: " + args);
		var text = args.Substring(field.name.Length).Trim();
		field.text = text;
		field.onEndEdit.Invoke(text);
	}

	static void Key(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Step();
		EngineHost.SetKey(key, false);
	}

	static void State()
	{
		var level = global::Level.currentLevel;
		Console.WriteLine("scene: " + Application.loadedLevelName);
		Console.WriteLine("level: " + (level == null ? "none" : level.formattedName + " " + level.sceneName));
		var win = Window.ActiveWindow;
		Console.WriteLine("window: " + (win ? win.name : "none"));
		if (win)
			foreach (var t in win.GetComponentsInChildren<Text>())
				if (!string.IsNullOrEmpty(t.text)) Console.WriteLine("label: " + t.text.Replace("\n", "\\n"));
		if (win)
			foreach (var i in win.GetComponentsInChildren<Image>())
				if (i.sprite) Console.WriteLine("image: " + i.name + " " + i.sprite.name);
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Toggle>())
			if (t.isActiveAndEnabled) Console.WriteLine("toggle: " + t.name + " " + (t.isOn ? "on" : "off"));
		foreach (var st in UnityEngine.Object.FindObjectsOfType<StoryTeller>())
			Console.WriteLine("story: " + st.textGo.GetComponent<Text>().text.Replace("\n", "\\n"));
		if (GameController.HasInstance())
			foreach (var walker in GameController.Instance.Walkers)
				Console.WriteLine("walker: " + walker.name + " at " + (walker.currPoint ? walker.currPoint.name : "none"));
		World();
	}

	/// <summary>
	/// `world:` each Movable's value, the open doors of the main world, the tap markers' places;
	/// `camera:` the main camera's place and size, the background's sprite and colour.
	/// </summary>
	static void World()
	{
		var facts = UnityEngine.Object.FindObjectsOfType<Movable>().Select(m => m.name + " " + F(m.Value) + (m is Rotatable ? " turned " + F(((Rotatable) m).GetAngleZ()) : "")).ToList();
		var msc = UnityEngine.Object.FindObjectOfType<MainSceneController>();
		if (msc) facts.Add("doors open " + string.Join(" ", Enumerable.Range(1, msc.doors.Count - 1).Where(i => msc.doors[i].Completed)));
		var ti = UnityEngine.Object.FindObjectOfType<TapIndication>();
		if (ti) facts.AddRange(new[] { ti.TapInner, ti.TapUnreachable }.Select(e => e.name + " at " + V(e.transform.position)));
		foreach (var st in UnityEngine.Object.FindObjectsOfType<StoryTeller>())
			facts.Add("characters " + string.Join(" ", new[] { st.robotHolder, st.cassetteHolder, st.bytePeopleHolder, st.byteDeadHolder }.Where(h => h.activeSelf).Select(h => h.name)));
		foreach (var ct in UnityEngine.Object.FindObjectsOfType<CassetteTutorialController>())
			facts.Add("tutorial move " + ct.currIndex + (ct.dragAttractor.Completed ? " hint " + V(ct.dragAttractorHolder.forward) : " no hint"));
		Console.WriteLine("world: " + string.Join("; ", facts));
		var cam = Camera.main;
		var bg = GameObject.Find("bg");
		var img = bg ? bg.GetComponent<Image>() : null;
		if (cam) Console.WriteLine("camera: " + V(cam.transform.position) + " size " + F(cam.orthographicSize)
			+ (img ? " bg " + (img.sprite ? img.sprite.name : "none") + " " + img.color : ""));
	}

	static string V(Vector3 v)
	{
		return string.Join(" ", new[] { v.x, v.y, v.z }.Select(F));
	}

	// + 0f turns -0 into 0.
	static string F(float f) { return (Mathf.Round(f * 100) / 100 + 0f).ToString(System.Globalization.CultureInfo.InvariantCulture); }
}
