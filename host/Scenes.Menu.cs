// The host's tables for the main menu scene and the prefabs every menu page uses.
using System.Collections.Generic;
using UnityEngine;

public static partial class World
{
	/// <summary>The first scene: the sign-in check (Main with its kept AccountController) and the main menu.</summary>
	[Scene("screens")]
	static void Screens()
	{
		GameObject cam = Cam();
		GameObject account = Go("AccountController");
		AccountController acc = account.AddComponent<AccountController>();
		account.AddComponent<SceneLoaded>();
		cam.AddComponent<Main>()._accCtrl = acc;
		MainPage page = cam.AddComponent<MainPage>();
		page.screens = new List<GameObject>();
		for (int i = 0; i < 2; i++) page.screens.Add(Go("screen" + i, null, i == 0 ? 0 : 3.84f));
		Btn("btn_arcade", page.screens[0], -0.5f, 0);
		Btn("btn_multiplayer", page.screens[0], 0.5f, 0);
		Btn("btn_next", page.screens[0], 1.6f, 0);
		Btn("btn_prev", page.screens[1], -1.6f, 0);
		Btn("btn_leaderboards", page.screens[1], -0.5f, 0);
		Btn("btn_instructions", page.screens[1], 0.5f, 0);
		Btn("btn_close", null, 1.6f, 0.8f);
	}

	/// <summary>The input blocker: a collider in front of the camera and its spinner.</summary>
	[Prefab("Disabler")]
	static GameObject Disabler()
	{
		GameObject go = Asset("Disabler");
		go.transform.position = new Vector3(0, 0, -5);
		go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0.1f);
		Go("Circle", go).AddComponent<Rotating>();
		return go;
	}

	[Prefab("Light Snow")]
	static GameObject LightSnow()
	{
		GameObject go = Asset("Light Snow");
		go.AddComponent<ParticleEmitter>();
		go.AddComponent<ParticleAnimator>();
		go.AddComponent<ParticleRenderer>();
		go.AddComponent<SnowFlakesController>();
		return go;
	}

	[Prefab("MenuBg")]
	static GameObject MenuBg()
	{
		GameObject go = Asset("MenuBg");
		GameObject[] lightings = new GameObject[4];
		for (int i = 0; i < lightings.Length; i++) lightings[i] = Go("lighting" + i, go, 0, 0, 5);
		go.AddComponent<MenuBG>().lightings = lightings;
		return go;
	}

	[Prefab("label")]
	static GameObject Label()
	{
		GameObject go = Asset("label");
		go.AddComponent<MeshRenderer>();
		go.AddComponent<TextMesh>();
		go.AddComponent<LabelController>();
		return go;
	}
}
