// The host's scene and prefab tables: each scene the game loads and each prefab it loads is a
// method marked [Scene("name")] or [Prefab("path")] that builds blank objects holding only the
// names, tags, children, components and Inspector values the scripts look up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute
{
	public readonly string Name;
	public SceneAttribute(string name) { Name = name; }
}

[AttributeUsage(AttributeTargets.Method)]
public class PrefabAttribute : Attribute
{
	public readonly string Path;
	public PrefabAttribute(string path) { Path = path; }
}

public static partial class World
{
	/// <summary>Build order: index 0 is the first scene.</summary>
	static readonly string[] Order = {
		"screens", "instructions", "leaderboards", "intro", "arcadeSelection", "arcadeVersus",
		"SnowBrawlArcade", "arcadeEndScreen", "outro", "ending", "login", "lobby", "teamSelection",
		"characterSelection_mp", "SnowBrawl", "AtlasTest"
	};

	public static void Register()
	{
		var scenes = new Dictionary<string, MethodInfo>();
		var prefabs = new Dictionary<string, MethodInfo>();
		foreach (MethodInfo m in typeof(World).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			SceneAttribute s = m.GetCustomAttribute<SceneAttribute>();
			if (s != null) scenes[s.Name] = m;
			PrefabAttribute p = m.GetCustomAttribute<PrefabAttribute>();
			if (p != null) prefabs[p.Path] = m;
		}
		Engine.SceneNames = Order;
		Engine.BuildScene = name => {
			MethodInfo m;
			if (!scenes.TryGetValue(name, out m)) return false;
			m.Invoke(null, null);
			return true;
		};
		Engine.LoadPrefab = path => {
			MethodInfo m;
			return prefabs.TryGetValue(path, out m) ? (GameObject)m.Invoke(null, null) : null;
		};
	}

	// Builders shared by the tables.

	/// <summary>A blank object under parent (at local 0 when no position is given).</summary>
	public static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		if (tag != null) go.tag = tag;
		return go;
	}

	/// <summary>The scene's camera, tagged MainCamera, holding the scene's GlobalDispatcher first.</summary>
	public static GameObject Cam(string name = "Main Camera")
	{
		GameObject go = Go(name, null, 0, 0, -10, "MainCamera");
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = Global.CAMERA_SIZE;
		go.AddComponent<GlobalDispatcher>();
		return go;
	}

	/// <summary>A button as the scripts find it: tagged Button, a collider, a renderer and an atlas.</summary>
	public static Button Btn(string name, GameObject parent, float x = 0, float y = 0, string atlasName = "buttonAtlas", bool toggle = false)
	{
		GameObject go = Go(name, parent, x, y, 0, "Button");
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>();
		Button b = go.AddComponent<Button>();
		b.atlasPath = "UI/";
		b.atlasName = atlasName;
		b.isToggle = toggle;
		return b;
	}

	/// <summary>A text: a TextMesh and its renderer.</summary>
	public static TextMesh Text(string name, GameObject parent, float x = 0, float y = 0, string text = "")
	{
		GameObject go = Go(name, parent, x, y);
		go.AddComponent<MeshRenderer>();
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>A movie clip drawn from an atlas (blank name: the code sets it).</summary>
	public static MovieClip Clip(string name, GameObject parent, string atlasPath = "", string atlasName = "", float x = 0, float y = 0)
	{
		GameObject go = Go(name, parent, x, y);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<MeshFilter>();
		MovieClip mc = go.AddComponent<MovieClip>();
		mc.atlasPath = atlasPath;
		mc.atlasName = atlasName;
		return mc;
	}

	/// <summary>A root prefab asset: it and its children get no messages and are not in the scene.</summary>
	public static GameObject Asset(string name)
	{
		return Engine.CreatePrefab(name);
	}
}
