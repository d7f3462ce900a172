// The host's tables for the match: the arcade match scene SnowBrawlArcade, the fighter, snowball
// and pickup prefabs it holds, and the sprites and pause screen a match loads. MatchScene and
// Player are shared with the online match scene.
using UnityEngine;

public static partial class World
{
	/// <summary>Match length in seconds (TimerController.startTime).</summary>
	public const float MatchLength = 90;
	/// <summary>The height the code keeps fighters at (ArcadeManager.AddPlayer, SBAIController).</summary>
	const float FighterY = 2.295379f;

	/// <summary>The arcade match: the shared match objects plus ArcadeManager with its prefabs and camera.</summary>
	[Scene("SnowBrawlArcade")]
	static void SnowBrawlArcade()
	{
		ArcadeController arc = ArcadeController.GetInstance();
		if (arc.stats == null)
		{
			// Started directly (--scene): what the menu and the team choice leave behind, team 0.
			SfxController.GetInstance();
			arc.stats = TeamStatsController.GetInstance().GetStats(0);
			arc.teamID = 0;
			arc.Start();
		}
		GameObject game = MatchScene(false);
		ArcadeManager manager = game.AddComponent<ArcadeManager>();
		manager.cam = game.GetComponent<Camera>();
		manager.playerPrefab = Player("ArcadePlayer", false);
		GameObject ammo = Asset("Snowballs");
		ammo.tag = "Item";
		ammo.AddComponent<MeshRenderer>();
		manager.ammoPrefab = ammo;
	}

	/// <summary>
	/// The match objects both match scenes share. The HUD camera at y 15 is the one tagged
	/// MainCamera (so the HUD buttons and the pause screen's buttons use it); the HUD with the
	/// three buttons, score, timer, power gauge and the six avatars; the stage (map, crowd); a floor
	/// whose top is y 0, where fighters stand; walls tagged Boundary that stop the player and
	/// snowballs; the Boundary volume that removes whatever leaves it. Returns the game camera,
	/// which holds SnowBrawl, GameDispatcher, HUDController, TimerController, PowerGaugeController
	/// and BtnMenuController.
	/// </summary>
	public static GameObject MatchScene(bool online)
	{
		Cam().transform.position = new Vector3(0, 15, -10);
		GameObject hud = Go("HUD", null, 0, 15, 0);
		Btn("btnPause", hud, 1.75f, 0.85f);
		Btn("btnBgm", hud, 1.45f, 0.85f);
		Btn("btnSfx", hud, 1.15f, 0.85f);
		for (int i = 0; i < 6; i++)
		{
			MovieClip mc = Clip("avatar" + i, hud, "", "", i < 3 ? -1.8f + 0.3f * i : 0.3f * i, 0.55f);
			mc.gameObject.AddComponent<AvatarController>().movieClip = mc;
		}

		GameObject game = Go("Game Camera", null, 0, 6, -24);
		game.transform.rotation = Quaternion.Euler(12, 0, 0);
		game.AddComponent<Camera>().orthographic = false;
		game.AddComponent<SnowBrawl>().isOnline = online;
		game.AddComponent<GameDispatcher>();
		game.AddComponent<HUDController>().txtScore = Text("txtScore", hud, 0, 0.85f);
		TimerController timer = game.AddComponent<TimerController>();
		timer.startTime = MatchLength;
		timer.txtMinutes = Text("txtMinutes", hud, -0.2f, 0.65f);
		timer.txtSeconds = Text("txtSeconds", hud, 0, 0.65f);
		timer.txtFraction = Text("txtFraction", hud, 0.2f, 0.65f);
		PowerGaugeController power = game.AddComponent<PowerGaugeController>();
		power.bar = Go("bar", hud, -0.4f, -0.85f);
		power.bar.AddComponent<MeshRenderer>();
		power.chargeMc = Clip("chargeMc", hud, "UI/HUD/", "chargeAtlas", -0.9f, -0.85f);
		game.AddComponent<BtnMenuController>();

		GameObject stage = Go("Stage", null, 0, 0, 8);
		stage.AddComponent<StageMapController>();
		stage.AddComponent<NPCDisplayController>();
		Go("Display", stage).AddComponent<MeshRenderer>();
		Box("Floor", 0, -0.5f, 0, 30, 1, 12);
		foreach (float side in new[] { -1f, 1f })
		{
			Box("Wall", 14.5f * side, 5, 0, 1, 10, 12, "Boundary").AddComponent<Wall>();
			Box("Wall", 0, 5, 5.5f * side, 30, 10, 1, "Boundary").AddComponent<Wall>();
		}
		Box("Boundary", 0, 4, 0, 34, 14, 16).AddComponent<Boundary>().collider.isTrigger = true;
		return game;
	}

	/// <summary>A box collider of that world size centred there.</summary>
	static GameObject Box(string name, float x, float y, float z, float sx, float sy, float sz, string tag = null)
	{
		GameObject go = Go(name, null, x, y, z, tag);
		go.AddComponent<BoxCollider>().size = new Vector3(sx, sy, sz);
		return go;
	}

	/// <summary>
	/// A fighter prefab (tag Player): SBArcadePlayer or SBPlayerNetwork, PlayerData,
	/// SBCharacterController (snowball prefab, can jump), PlayerDisplayController, InputController and
	/// a CharacterController from the floor (y 0) to 3 above it when the fighter is at y 2.295;
	/// children BulletSpawn (1 ahead, 1.3 above the floor), the sprite, stats (LifeBar/Bar/Mask and
	/// OtherMask, playerName) and shadow.
	/// </summary>
	public static GameObject Player(string name, bool online)
	{
		GameObject go = Asset(name);
		go.tag = "Player";
		if (online) go.AddComponent<SBPlayerNetwork>();
		else go.AddComponent<SBArcadePlayer>();
		go.AddComponent<PlayerData>();
		SBCharacterController ctrl = go.AddComponent<SBCharacterController>();
		ctrl.canJump = true;
		ctrl.prefabBullet = Asset("Snowball");
		ctrl.prefabBullet.AddComponent<Projectile>();
		ctrl.prefabBullet.AddComponent<BoxCollider>().isTrigger = true;
		ctrl.prefabBullet.AddComponent<Rigidbody>().isKinematic = true;
		PlayerDisplayController display = go.AddComponent<PlayerDisplayController>();
		go.AddComponent<InputController>();
		CharacterController body = go.AddComponent<CharacterController>();
		body.height = 3;
		body.radius = 0.75f;
		body.center = new Vector3(0, 1.5f - FighterY, 0);
		Go("BulletSpawn", go, 0, -1, 1);
		display.movieClip = Clip("sprite", go);
		GameObject stats = Go("stats", go);
		GameObject lifeBar = Go("LifeBar", stats);
		lifeBar.AddComponent<MeshRenderer>();
		GameObject bar = Go("Bar", lifeBar);
		Go("Mask", bar).AddComponent<MeshRenderer>();
		Go("OtherMask", bar).AddComponent<MeshRenderer>();
		display.playerName = Text("playerName", stats, 0, 0.2f);
		lifeBar.AddComponent<LifeBar>()._name = display.playerName.transform;
		display.shadow = Go("shadow", go).transform;
		return go;
	}

	/// <summary>A blank movie clip asset (atlas set by the code that adds it).</summary>
	static GameObject ClipAsset(string name)
	{
		GameObject go = Asset(name);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<MeshFilter>();
		go.AddComponent<MovieClip>();
		return go;
	}

	/// <summary>A thrown snowball's sprite, following its projectile (tag Projectile: turned to the camera).</summary>
	[Prefab("BulletSprite")]
	static GameObject BulletSprite()
	{
		GameObject go = ClipAsset("BulletSprite");
		go.tag = "Projectile";
		go.AddComponent<BulletDisplayController>();
		go.AddComponent<SnowBallDisplayController>();
		return go;
	}

	/// <summary>Hit, defeat and super effects.</summary>
	[Prefab("SnowBallSprite")]
	static GameObject SnowBallSprite()
	{
		GameObject go = ClipAsset("SnowBallSprite");
		go.AddComponent<SnowBallDisplayController>();
		return go;
	}

	/// <summary>The player indicator, the crowd and the countdown.</summary>
	[Prefab("MovieClip")]
	static GameObject MovieClipPrefab()
	{
		return ClipAsset("MovieClip");
	}

	/// <summary>The in-match menu, parented to HUD by the pause button.</summary>
	[Prefab("PauseScreen")]
	static GameObject PauseScreenPrefab()
	{
		GameObject go = Asset("PauseScreen");
		go.AddComponent<PauseScreen>();
		Btn("btnResume", go, 0, 0.35f);
		Btn("btnRestart", go, 0, 0);
		Btn("btnExit", go, 0, -0.35f);
		return go;
	}
}
