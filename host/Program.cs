// The host: the engine's player and the game's start. It builds the scenes the game loads (see
// Scenes*.cs, blank objects holding only what the scripts look up), runs frames of game time and
// carries out the steps given on the command line the way a person would use mouse and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "screens";
		string data = Path.Combine(AppContext.BaseDirectory, "data");
		var steps = new List<string>();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else steps.Add(args[i]);
		}
		Start(scene, data);
		foreach (string step in steps) Do(step);
		Quit();
		return 0;
	}

	/// <summary>Registers the scenes and prefabs with the engine and loads the first scene.</summary>
	public static void Start(string scene, string data)
	{
		World.Register();
		Application.dataPath = Path.GetFullPath(data);
		Engine.LoadScene(scene);
	}

	/// <summary>Carries out one step: click:NAME, hover:NAME, key:KEY[:SECONDS], wait:SECONDS, screen.</summary>
	public static void Do(string step)
	{
		string[] p = step.Split(':');
		switch (p[0])
		{
			case "wait": Engine.Run(Seconds(p, 1)); break;
			case "click": Click(p[1], true); break;
			case "hover": Click(p[1], false); break;
			case "key": Key(p[1], p.Length > 2 ? Seconds(p, 2) : Engine.FrameTime); break;
			case "screen": Screen(); break;
			default: Console.WriteLine("unknown step " + step); break;
		}
	}

	static float Seconds(string[] p, int i)
	{
		return float.Parse(p[i], CultureInfo.InvariantCulture);
	}

	/// <summary>The point on the screen of an active, enabled button, or null where the pointer cannot reach it (out of the camera's view).</summary>
	static Vector3? Reach(GameObject go)
	{
		Button button = go.GetComponent<Button>();
		if (!go.activeInHierarchy || go.tag != "Button" || button == null || !button.enabled) return null;
		Camera cam = button.cam != null ? button.cam : Camera.main;
		Collider box = button.collider;
		Vector3 point = cam.WorldToScreenPoint(box != null ? box.bounds.center : button.transform.position);
		if (point.x < 0 || point.x > UnityEngine.Screen.width || point.y < 0 || point.y > UnityEngine.Screen.height) return null;
		return point;
	}

	/// <summary>The button of that name in view: the pointer goes over its collider, then it is pressed and released.</summary>
	static void Click(string name, bool press)
	{
		Vector3? point = Engine.SceneObjects().Where(go => go.name == name).Select(Reach).FirstOrDefault(p => p != null);
		if (point == null)
		{
			Console.WriteLine("no button " + name);
			return;
		}
		Input.mousePosition = point.Value;
		Engine.Step();
		if (!press) return;
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Engine.Step();
	}

	/// <summary>Holds a key (a KeyCode name, Mouse0 for the mouse button) for that long.</summary>
	static void Key(string name, float seconds)
	{
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		if (key == KeyCode.Mouse0) Input.SetMouseButton(0, true);
		else Input.SetKey(key, true);
		Engine.Run(seconds);
		if (key == KeyCode.Mouse0) Input.SetMouseButton(0, false);
		else Input.SetKey(key, false);
		Engine.Step();
	}

	/// <summary>Prints the scene's name, every active text and every button a click can reach.</summary>
	static void Screen()
	{
		Console.WriteLine("screen: " + Application.loadedLevelName);
		foreach (GameObject go in Engine.SceneObjects().Where(o => o.activeInHierarchy))
		{
			TextMesh text = go.GetComponent<TextMesh>();
			if (text != null) Console.WriteLine("  text " + go.name + ": " + text.text);
			if (Reach(go) != null) Console.WriteLine("  button " + go.name + (go.GetComponent<Button>().toggled ? " (toggled)" : ""));
		}
	}

	public static void Quit()
	{
		foreach (GameObject go in Engine.SceneObjects().ToList())
			go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
	}
}
