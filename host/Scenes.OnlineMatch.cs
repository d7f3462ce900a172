// The host's tables for the online match: scene SnowBrawl (the shared match objects with
// NetworkManager, PlayerManager and SBGameManager's snowball spawn points) and the six end screens.
using UnityEngine;

public static partial class World
{
	/// <summary>Where the server's snowballs appear (SpawnPoints index = bulletGame id): along the
	/// middle line, 1 apart, each 3 wide so a fighter of either team reaches it from its own side
	/// (x is held at -1 or 1): the one snowball the server gives at a time goes to whoever runs to it.</summary>
	const int SnowballPoints = 8;

	/// <summary>The online match: the arcade's match objects with SnowBrawl.isOnline, NetworkManager
	/// and PlayerManager (with the network fighter) on the game camera, and SBGameManager with its
	/// SpawnPoints child holding one BulletSpawn trigger per snowball point.</summary>
	[Scene("SnowBrawl")]
	static void SnowBrawlOnline()
	{
		GameObject game = MatchScene(true);
		game.AddComponent<NetworkManager>();
		PlayerManager players = game.AddComponent<PlayerManager>();
		players.cam = game.GetComponent<Camera>();
		players.playerPrefab = Player("NetworkPlayer", true);

		GameObject manager = Go("SBGameManager");
		SpawnPoints points = Go("SpawnPoints", manager).AddComponent<SpawnPoints>();
		points.bullets = new BulletSpawn[SnowballPoints];
		for (int i = 0; i < SnowballPoints; i++)
		{
			GameObject point = Go("BulletSpawn" + i, points.gameObject, 0, 0.5f, i - 3.5f, "Item");
			point.AddComponent<MeshRenderer>();
			BoxCollider box = point.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(3, 1, 1);
			points.bullets[i] = point.AddComponent<BulletSpawn>();
		}
		manager.AddComponent<SBGameManager>();
	}

	/// <summary>An end screen in front of the HUD camera: the master's ends or restarts the match,
	/// the others' leaves it.</summary>
	static GameObject EndScreen(string name, bool master)
	{
		GameObject go = Asset(name);
		go.transform.position = new Vector3(0, 15, -1);
		if (master)
		{
			Btn("btn_end", go, -0.4f, -0.3f);
			Btn("btn_restart", go, 0.4f, -0.3f);
		}
		else Btn("btn_leave", go, 0, -0.3f);
		return go;
	}

	[Prefab("endScreenMasterRed")] static GameObject EndScreenMasterRed() { return EndScreen("endScreenMasterRed", true); }
	[Prefab("endScreenMasterBlue")] static GameObject EndScreenMasterBlue() { return EndScreen("endScreenMasterBlue", true); }
	[Prefab("endScreenDrawMaster")] static GameObject EndScreenDrawMaster() { return EndScreen("endScreenDrawMaster", true); }
	[Prefab("endScreenRed")] static GameObject EndScreenRed() { return EndScreen("endScreenRed", false); }
	[Prefab("endScreenBlue")] static GameObject EndScreenBlue() { return EndScreen("endScreenBlue", false); }
	[Prefab("endScreenDraw")] static GameObject EndScreenDraw() { return EndScreen("endScreenDraw", false); }
}
