using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The online match (scene SnowBrawl) through the host with a game-server stand-in, entered through
/// the selection pages; the game's link to the server passes a recorder that keeps what it sends.
/// </summary>
public class OnlineMatchTests : IDisposable
{
	readonly Server server = new Server("GameServer");
	readonly Recorder wire;

	public OnlineMatchTests()
	{
		wire = new Recorder(server.Port);
		Environment.SetEnvironmentVariable("GAMESERVER_PORT", wire.Port.ToString());
	}

	public void Dispose()
	{
		Program.Quit();
		wire.Dispose();
		server.Dispose();
	}

	/// <summary>Runs game time until the condition holds; the sleep lets the server's replies (and its
	/// snowballs, which come every few seconds of real time) arrive.</summary>
	static void WaitFor(Func<bool> done, int tries = 300, int sleepMs = 10)
	{
		for (int i = 0; i < tries && !done(); i++)
		{
			Host.Do("wait:0.1");
			Thread.Sleep(sleepMs);
		}
		Assert.True(done(), "gave up waiting in scene " + Application.loadedLevelName);
	}

	static bool Ready(string scene)
	{
		return Application.loadedLevelName == scene && !Engine.SceneObjects().Any(go => go.name.StartsWith("Disabler"));
	}

	/// <summary>Signs in, creates a game, keeps the first team slot, picks finn and plays.</summary>
	static void EnterMatch()
	{
		Host.Begin("login");
		WaitFor(() => Ready("lobby"));
		Host.Do("wait:0.6", "click:btn_select");
		WaitFor(() => Ready("teamSelection") && Host.Find<Button>("p1").toggled);
		Host.Do("wait:0.6", "click:btn_next");
		WaitFor(() => Ready("characterSelection_mp"));
		Host.Do("wait:0.6", "click:finn");
		WaitFor(() => PlayerManager.Instance != null && PlayerManager.Instance.players.Count == 6);
	}

	static PlayerManager Players { get { return PlayerManager.Instance; } }

	static SBPlayerNetwork Fighter(int teamSlot)
	{
		return Players.recipients.Values.Single(r => r.data.teamSlotID == teamSlot);
	}

	/// <summary>Walks the local fighter with the arrow keys until it is near the point (x, z) or stop holds.</summary>
	static void WalkTo(float x, float z, Func<bool> stop = null)
	{
		Transform me = Players.me.transform;
		for (int i = 0; i < 200 && (stop == null || !stop()); i++)
		{
			float dx = x - me.position.x, dz = z - me.position.z;
			if (Math.Abs(dx) < 0.3f && Math.Abs(dz) < 0.3f) return;
			string key = Math.Abs(dx) > Math.Abs(dz) ? (dx > 0 ? "RightArrow" : "LeftArrow") : (dz > 0 ? "UpArrow" : "DownArrow");
			Host.Do("key:" + key + ":0.1");
		}
	}

	/// <summary>A snowball of the thrower's (its id, team and power) placed on the target.</summary>
	static void Hit(SBPlayerNetwork thrower, SBPlayerNetwork target, float power)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(thrower.controllerScript.prefabBullet, target.transform.position, Quaternion.identity);
		Projectile p = go.GetComponent<Projectile>();
		p.data.id = thrower.data.id;
		p.data.ownerID = thrower.data.team;
		p.power = power;
		Host.Do("wait:0.1");
	}

	static int Lines(string text)
	{
		return Host.Output.ToString().Split('\n').Count(l => l.StartsWith(text));
	}

	[Fact]
	public void TheMatchPlaysToTheEndScreenRestartsAndClosesBackToTheLobby()
	{
		EnterMatch();
		SBPlayerNetwork me = Players.me;
		Assert.Equal(SmartFoxConnection.Connection.MySelf.Id, me.data.id);
		Assert.Equal(0, me.data.teamSlotID);
		Assert.Equal(5, Players.players.Values.Count(p => p.isAi));
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Players.players.Values.Select(p => p.teamSlotID).OrderBy(t => t));

		// The local fighter walks; its moves go to the server.
		int moves = wire.Count("move");
		Host.Do("key:DownArrow:0.5");
		Assert.True(me.transform.position.z < 3.5f);
		WaitFor(() => wire.Count("move") >= moves + 3 && Math.Abs(me.transform.position.z - (float)wire.Last("move")["player"][1]["z"][1]) < 0.01f);

		// A snowball appears at a spawn point and the fighter runs to it.
		BulletSpawn ball = null;
		WaitFor(() => (ball = SBGameManager.GetInstance().spawnPoints.bullets.FirstOrDefault(b => b.gameObject.activeSelf)) != null, 200, 40);
		WalkTo(ball.transform.position.x, ball.transform.position.z, () => me.controllerScript._bulletCount > 0);
		Assert.False(ball.gameObject.activeSelf);
		Assert.True(me.controllerScript._bulletCount > 0);

		// Thrown down the middle lane, it hits the computer player there; the server lowers its health.
		WalkTo(-4, 0);
		int balls = me.controllerScript._bulletCount;
		Host.Do("key:J:0.1");
		SBPlayerNetwork target = Fighter(4);
		WaitFor(() => target.data.health < 100);
		Assert.Equal(80, target.data.health);
		Assert.Equal(1, wire.Count("aiDamage"));
		Assert.Equal(balls - 1, me.controllerScript._bulletCount);

		// Time runs out: the master's end screen, team 0 ahead on health.
		Host.Do("wait:" + (TimerController.Instance.timer + 4));
		Assert.StartsWith("endScreenMasterRed", HUDController.GetInstance().popup.name);
		Assert.NotNull(Host.Find<Button>("btn_restart"));

		// Restart: full health for everyone, the end screen gone and a countdown.
		Host.Do("click:btn_restart");
		WaitFor(() => GameObject.Find("countdown") != null);
		Assert.All(Players.players.Values, p => Assert.Equal(100, p.health));
		Assert.Null(HUDController.GetInstance().popup);
		Assert.Equal(GameState.GAME, SnowBrawl.Instance.state);

		// The next end: the master ends the game, the room closes and the lobby comes back.
		Host.Do("wait:" + (TimerController.Instance.timer + 4), "click:btn_end");
		WaitFor(() => Application.loadedLevelName == "lobby");
		Assert.Equal(1, wire.Count("close"));
		Assert.Equal(2, Lines("ShowEndScreen"));
		Assert.DoesNotContain("xception", Host.Output.ToString());
	}

	[Fact]
	public void OnlyTheLocalFighterIsMineKillsAndDeathsCountOnceAndTheEndGoesOnce()
	{
		EnterMatch();
		// The fighters watch for the end from 2 s into the match.
		Host.Do("wait:2");
		SBPlayerNetwork me = Players.me;
		Assert.Equal(new[] { me }, Players.recipients.Values.Where(r => NetworkManager.Instance.isMine(r.data.id)));
		Assert.Equal(new[] { me }, Players.recipients.Values.Where(r => r.controllerScript.isControllable));

		// My snowball, of exactly its health, fells a computer player: a kill here, once, and the server is told.
		AccountController account = AccountController.getInstance();
		SBPlayerNetwork ai = Fighter(3);
		Hit(me, ai, 100);
		WaitFor(() => !ai.collider.enabled);
		Hit(me, ai, 150);
		Assert.Equal(0, ai.data.health);
		Assert.Equal((1, 0), (account.kills, account.deaths));
		Assert.Equal(1, wire.Count("aiKill"));

		// A computer player's snowball of exactly my health fells me: a death here, not a kill.
		Hit(Fighter(4), me, 100);
		Assert.Equal((1, 1), (account.kills, account.deaths));
		Assert.False(me.collider.enabled);
		Assert.Equal(0, me.data.alive);

		// The other side's last two fall: the end goes once, and the timer running out adds none.
		Hit(me, Fighter(4), 150);
		Hit(me, Fighter(5), 150);
		WaitFor(() => HUDController.GetInstance().popup != null);
		Host.Do("wait:" + (TimerController.Instance.timer + 1));
		Assert.Equal(1, wire.Count("end"));
		Assert.Equal(1, Lines("ShowEndScreen"));
		Assert.StartsWith("endScreenMasterRed", HUDController.GetInstance().popup.name);
	}
}

/// <summary>Passes the game's link to the game server through, keeping every line the game sends.</summary>
sealed class Recorder : IDisposable
{
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly ConcurrentQueue<string> sent = new ConcurrentQueue<string>();

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public Recorder(int serverPort)
	{
		listener.Start();
		new Thread(() => {
			try
			{
				while (true)
				{
					TcpClient game = listener.AcceptTcpClient();
					TcpClient server = new TcpClient("127.0.0.1", serverPort);
					Pump(game, server, true);
					Pump(server, game, false);
				}
			}
			catch (SocketException) { }
		}) { IsBackground = true }.Start();
	}

	void Pump(TcpClient from, TcpClient to, bool keep)
	{
		new Thread(() => {
			try
			{
				StreamReader r = new StreamReader(from.GetStream());
				StreamWriter w = new StreamWriter(to.GetStream()) { AutoFlush = true, NewLine = "\n" };
				string line;
				while ((line = r.ReadLine()) != null)
				{
					if (keep) sent.Enqueue(line);
					w.WriteLine(line);
				}
			}
			catch (Exception) { }
			to.Close();
		}) { IsBackground = true }.Start();
	}

	/// <summary>The parameters of every gameUpdate of that type the game sent.</summary>
	JsonObject[] Sent(string type)
	{
		return sent.Select(l => JsonNode.Parse(l).AsObject())
			.Where(m => (string)m["cmd"] == "gameUpdate" && (string)m["params"]["type"][1] == type)
			.Select(m => m["params"].AsObject()).ToArray();
	}

	public int Count(string type) { return Sent(type).Length; }

	public JsonObject Last(string type) { return Sent(type).Last(); }

	public void Dispose() { listener.Stop(); }
}
