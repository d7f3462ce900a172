// Stand-in for the game server (SmartFoxServer 2X with the game's room extension "snowbrawl"):
// TCP on 127.0.0.1, one JSON message a line (the Sfs2X stand-in's wire form). Login, UDP init,
// rooms with variables, and the extension's teamUpdate / charUpdate / gameUpdate commands, with
// computer players filling empty team slots. All state is in memory, per room.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

class Session
{
	public StreamWriter Writer;
	public int Id;
	public string Name;
	public Room Room;
	public int TeamSlot = -1;
	public int CharSlot = Program.RandomChar;
	public bool CharSelected;

	public void Send(string line)
	{
		try
		{
			Writer.WriteLine(line);
		}
		catch (Exception)
		{
			// The session's reader sees the dropped link and removes the user.
		}
	}
}

class Ai
{
	public int Id, TeamSlot, CharSlot;
	public double Health = Program.MaxHealth;
}

class Room
{
	public int Id;
	public string Name;
	/// <summary>The extension's id; a room without one ignores extension requests.</summary>
	public string Extension;
	public bool IsGame;
	public JsonObject Vars;
	/// <summary>In join order; the first is the master.</summary>
	public List<Session> Users = new List<Session>();
	public List<Ai> Ais = new List<Ai>();
	public bool Ready, Running, Ended;
	public Timer BulletTimer;
}

static class Program
{
	public const int RandomChar = 23;
	public const int CharSlots = 28;
	public const int TeamSlots = 6;
	/// <summary>PlayerData.health starts at 100.</summary>
	public const double MaxHealth = 100;
	/// <summary>Snowball spawn points in the online scene (SBGameManager's SpawnPoints).</summary>
	const int SpawnPoints = 8;
	const int BulletPeriodMs = 5000;
	/// <summary>The fighters' height (SBPlayerNetwork.CorrectPlayerPos).</summary>
	const double GroundY = 2.295379;

	static readonly object Gate = new object();
	static readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();
	static readonly Random Rnd = new Random();
	static readonly HashSet<string> Names = new HashSet<string>();
	static int nextUserId = 1, nextRoomId = 1;

	static void Main(string[] args)
	{
		int port = 9933;
		if (args.Length > 0)
			port = int.Parse(args[0]);
		else if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAMESERVER_PORT")))
			port = int.Parse(Environment.GetEnvironmentVariable("GAMESERVER_PORT"));
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("game server listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient client)
	{
		Encoding utf8 = new UTF8Encoding(false);
		Session s = new Session { Writer = new StreamWriter(client.GetStream(), utf8) { AutoFlush = true, NewLine = "\n" } };
		try
		{
			StreamReader reader = new StreamReader(client.GetStream(), utf8);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				JsonObject m;
				try
				{
					m = JsonNode.Parse(line) as JsonObject;
				}
				catch (JsonException)
				{
					continue;
				}
				if (m == null)
					continue;
				try
				{
					lock (Gate)
						Handle(s, m);
				}
				catch (Exception e)
				{
					Console.WriteLine("bad request from user " + s.Id + ": " + e.Message);
				}
				// Tells the client that every answer to this request has been sent before it.
				s.Send("{\"ev\":\"ack\"}");
			}
		}
		catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
		{
		}
		lock (Gate)
		{
			Leave(s, false);
			if (s.Name != null) Names.Remove(s.Name);
		}
		client.Dispose();
	}

	// ---------------------------------------------------------------- typed values (Sfs2X wire form)

	static JsonArray I(int v) { return new JsonArray("i", v); }
	static JsonArray S(string v) { return new JsonArray("s", v); }
	static JsonArray B(bool v) { return new JsonArray("b", v); }
	static JsonArray D(double v) { return new JsonArray("d", v); }
	static JsonArray O(JsonObject v) { return new JsonArray("o", v); }
	static JsonArray A(IEnumerable<JsonNode> items) { return new JsonArray("a", new JsonArray(items.ToArray())); }

	/// <summary>An SFSObject's content from key/value pairs.</summary>
	static JsonObject P(params object[] kv)
	{
		JsonObject o = new JsonObject();
		for (int i = 0; i + 1 < kv.Length; i += 2)
			o[(string)kv[i]] = (JsonNode)kv[i + 1];
		return o;
	}

	/// <summary>The value of a typed entry, or null.</summary>
	static JsonNode V(JsonObject o, string key)
	{
		JsonArray pair = o == null ? null : o[key] as JsonArray;
		return pair != null && pair.Count == 2 ? pair[1] : null;
	}

	static string Str(JsonObject o, string key)
	{
		string v;
		return V(o, key) is JsonValue jv && jv.TryGetValue(out v) ? v : null;
	}

	static double Num(JsonObject o, string key)
	{
		JsonNode v = V(o, key);
		return v == null ? 0 : v.GetValue<double>();
	}

	// ---------------------------------------------------------------- sending

	static string Msg(JsonObject m) { return m.ToJsonString(); }

	static void Ext(IEnumerable<Session> to, string cmd, JsonObject p)
	{
		string line = Msg(new JsonObject { ["ev"] = "ext", ["cmd"] = cmd, ["params"] = p });
		foreach (Session u in to.ToList())
			u.Send(line);
	}

	static IEnumerable<Session> Others(Session s) { return s.Room.Users.Where(u => u != s); }

	static JsonObject UserNode(Session s) { return new JsonObject { ["id"] = s.Id, ["name"] = s.Name }; }

	static string TeamType(int teamSlot) { return teamSlot < 3 ? "Left" : "Right"; }

	// ---------------------------------------------------------------- requests

	static void Handle(Session s, JsonObject m)
	{
		string op = (string)m["op"];
		if (op == "login")
		{
			Login(s, m);
			return;
		}
		if (s.Id == 0)
			return;
		switch (op)
		{
			case "udp":
				// The UDP init succeeds at once and no UDP channel is opened, so "move" messages
				// sent with UDP still come over this TCP line; in SmartFoxServer 2X the client
				// must finish a UDP handshake with the server before the init reports success.
				s.Send(Msg(new JsonObject { ["ev"] = "udp", ["success"] = true }));
				break;
			case "create":
				Create(s, m);
				break;
			case "leave":
				Leave(s, true);
				break;
			case "ext":
				if (s.Room == null || s.Room.Extension == null)
					break;
				JsonObject p = m["params"] as JsonObject;
				string cmd = (string)m["cmd"], type = Str(p, "type");
				if (cmd == "teamUpdate")
					TeamUpdate(s, s.Room, type, p);
				else if (cmd == "charUpdate")
					CharUpdate(s, s.Room, type, p);
				else if (cmd == "gameUpdate")
					GameUpdate(s, s.Room, type, p);
				break;
		}
	}

	static void Login(Session s, JsonObject m)
	{
		string name = (string)m["name"], zone = (string)m["zone"];
		string error = s.Id != 0 ? "Already logged in" : string.IsNullOrEmpty(zone) ? "No zone given"
			: Names.Contains(name) ? "Name " + name + " is in use" : null;
		// Any zone name that is not empty is accepted, and no password or ban is checked;
		// SmartFoxServer 2X refuses a login to a zone that the server does not define.
		if (error != null)
		{
			s.Send(Msg(new JsonObject { ["ev"] = "login", ["success"] = false, ["error"] = error }));
			return;
		}
		s.Id = nextUserId++;
		s.Name = string.IsNullOrEmpty(name) ? "Guest#" + s.Id : name;
		Names.Add(s.Name);
		s.Send(Msg(new JsonObject { ["ev"] = "login", ["success"] = true, ["user"] = UserNode(s), ["zone"] = zone }));
	}

	static void Create(Session s, JsonObject m)
	{
		string name = (string)m["name"];
		string error = string.IsNullOrEmpty(name) ? "A room needs a name" : Rooms.ContainsKey(name) ? "A room with the same name already exists: " + name : null;
		if (error != null)
		{
			s.Send(Msg(new JsonObject { ["ev"] = "roomCreationError", ["error"] = error }));
			return;
		}
		Room room = new Room
		{
			Id = nextRoomId++, Name = name, IsGame = (bool)m["isGame"], Extension = (string)m["ext"]?["id"],
			Vars = (m["vars"] as JsonObject ?? new JsonObject()).DeepClone().AsObject()
		};
		// No roomAdd event goes to the other logged-in users; SmartFoxServer 2X announces a new
		// room to the clients subscribed to the room's group.
		Rooms[name] = room;
		if ((bool)m["autoJoin"])
			Join(s, room);
	}

	static void Join(Session s, Room room)
	{
		Leave(s, true);
		s.Room = room;
		s.TeamSlot = -1;
		s.CharSlot = RandomChar;
		s.CharSelected = false;
		room.Users.Add(s);
		JsonObject node = new JsonObject
		{
			["id"] = room.Id, ["name"] = room.Name, ["isGame"] = room.IsGame,
			["vars"] = room.Vars.DeepClone(), ["users"] = new JsonArray(room.Users.Select(u => (JsonNode)UserNode(u)).ToArray())
		};
		// Only the joining user hears of the join; SmartFoxServer 2X also sends userEnterRoom to
		// the users already in the room.
		s.Send(Msg(new JsonObject { ["ev"] = "roomJoin", ["room"] = node }));
	}

	/// <summary>Takes the user out of its room: the others get userExit, a new master is named if the
	/// master left, and an empty room is removed.</summary>
	static void Leave(Session s, bool tellSelf)
	{
		Room room = s.Room;
		if (room == null)
			return;
		bool wasMaster = room.Users[0] == s;
		room.Users.Remove(s);
		s.Room = null;
		if (tellSelf)
			s.Send(Msg(new JsonObject { ["ev"] = "left", ["room"] = room.Id }));
		string exit = Msg(new JsonObject { ["ev"] = "userExit", ["room"] = room.Id, ["user"] = UserNode(s) });
		foreach (Session u in room.Users)
			u.Send(exit);
		if (room.Users.Count == 0)
		{
			Rooms.Remove(room.Name);
			if (room.BulletTimer != null)
				room.BulletTimer.Dispose();
			return;
		}
		if (wasMaster)
			Ext(room.Users, "changeMaster", P("id", I(room.Users[0].Id)));
		CheckReady(room);
	}

	// ---------------------------------------------------------------- room extension

	static int FreeTeamSlot(Room room)
	{
		for (int t = 0; t < TeamSlots; t++)
			if (!room.Users.Any(u => u.TeamSlot == t))
				return t;
		return -1;
	}

	static void TeamUpdate(Session s, Room room, string type, JsonObject p)
	{
		if (type == "spawn")
		{
			if (s.TeamSlot < 0)
				s.TeamSlot = FreeTeamSlot(room);
			JsonArray others = A(Others(s).Where(u => u.TeamSlot >= 0).Select(u => (JsonNode)O(P("id", I(u.Id), "slotID", I(u.TeamSlot), "teamType", S(TeamType(u.TeamSlot))))));
			Ext(new[] { s }, "spawnTeam", P("id", I(s.Id), "player", O(P("slotID", I(s.TeamSlot), "teamType", S(TeamType(s.TeamSlot)))), "others", others));
			Ext(Others(s), "spawnTeam", P("id", I(s.Id), "player", O(P("slotID", I(s.TeamSlot), "teamType", S(TeamType(s.TeamSlot))))));
		}
		else if (type == "select")
		{
			int slot = (int)Num(p, "slotID");
			if (slot < 0 || slot >= TeamSlots || room.Ready || Others(s).Any(u => u.TeamSlot == slot))
			{
				Ext(new[] { s }, "confirmedTeam", P("id", I(s.Id), "player", O(P("success", B(false)))));
				return;
			}
			s.TeamSlot = slot;
			Ext(new[] { s }, "confirmedTeam", P("id", I(s.Id), "player", O(P("success", B(true), "slotID", I(slot), "teamType", S(TeamType(slot))))));
			Ext(Others(s), "selectTeam", P("id", I(s.Id), "player", O(P("slotID", I(slot), "teamType", S(TeamType(slot))))));
		}
		else if (type == "next")
			Ext(new[] { s }, "nextTeam", P("id", I(s.Id)));
		else if (type == "move")
			Ext(Others(s), "moveTeam", P("id", I(s.Id), "player", O(P("slotID", I((int)Num(p, "slotID"))))));
	}

	static JsonObject CharPlayer(Session u)
	{
		return P("slotID", I(u.CharSlot), "teamSlotID", I(u.TeamSlot), "teamType", S(TeamType(u.TeamSlot)), "selected", B(u.CharSelected));
	}

	static void CharUpdate(Session s, Room room, string type, JsonObject p)
	{
		if (type == "spawn")
		{
			if (s.TeamSlot < 0)
				s.TeamSlot = FreeTeamSlot(room);
			JsonArray others = A(Others(s).Where(u => u.TeamSlot >= 0).Select(u =>
			{
				JsonObject o = CharPlayer(u);
				o["id"] = I(u.Id);
				return (JsonNode)O(o);
			}));
			Ext(new[] { s }, "spawnChar", P("id", I(s.Id), "player", O(CharPlayer(s)), "others", others));
			Ext(Others(s), "spawnChar", P("id", I(s.Id), "player", O(CharPlayer(s))));
		}
		else if (type == "move")
			Ext(Others(s), "moveChar", P("id", I(s.Id), "player", O(P("slotID", I((int)Num(p, "slotID"))))));
		else if (type == "select")
		{
			int slot = (int)Num(p, "slotID");
			if (slot < 0 || slot >= CharSlots || room.Ready)
			{
				Ext(new[] { s }, "confirmedChar", P("id", I(s.Id), "player", O(P("success", B(false)))));
				return;
			}
			// The "random" slot gets a real character now.
			s.CharSlot = slot == RandomChar ? RandomCharacter() : slot;
			s.CharSelected = true;
			Ext(new[] { s }, "confirmedChar", P("id", I(s.Id), "player", O(P("success", B(true), "slotID", I(s.CharSlot)))));
			Ext(Others(s), "selectChar", P("id", I(s.Id), "player", O(P("slotID", I(s.CharSlot)))));
			CheckReady(room);
		}
	}

	static int RandomCharacter()
	{
		int c = Rnd.Next(CharSlots - 1);
		return c >= RandomChar ? c + 1 : c;
	}

	/// <summary>Computer players for the team slots no user holds (ids -1..-6, never a user's).</summary>
	static List<Ai> FillAis(Room room)
	{
		List<Ai> added = new List<Ai>();
		for (int t = 0; t < TeamSlots; t++)
			if (!room.Users.Any(u => u.TeamSlot == t) && !room.Ais.Any(a => a.TeamSlot == t))
				added.Add(new Ai { Id = -(t + 1), TeamSlot = t, CharSlot = RandomCharacter() });
		room.Ais.AddRange(added);
		return added;
	}

	/// <summary>Once every user has picked a character: selectAi for each empty slot to all, then
	/// gameReady to the master.</summary>
	static void CheckReady(Room room)
	{
		if (room.Ready || room.Users.Count == 0 || !room.Users.All(u => u.CharSelected))
			return;
		room.Ready = true;
		foreach (Ai ai in FillAis(room))
			Ext(room.Users, "selectAi", P("id", I(ai.Id), "slotID", I(ai.CharSlot), "teamID", I(ai.TeamSlot)));
		Ext(new[] { room.Users[0] }, "gameReady", P());
	}

	static void SetRunning(Room room, bool running)
	{
		room.Running = running;
		if (running && room.BulletTimer == null)
			room.BulletTimer = new Timer(_ => Bullet(room), null, BulletPeriodMs, BulletPeriodMs);
	}

	static void Bullet(Room room)
	{
		lock (Gate)
			if (room.Running && room.Users.Count > 0)
				Ext(room.Users, "bulletGame", P("id", I(Rnd.Next(SpawnPoints))));
	}

	/// <summary>moveGame for a computer player: it stands at its slot (SBHelper.GetTeamPos).</summary>
	static void SendAi(Room room, Ai ai)
	{
		double x = ai.TeamSlot < 3 ? -11 : 11, z = 4 - 4 * (ai.TeamSlot % 3);
		JsonObject player = P("health", D(ai.Health), "x", D(x), "y", D(GroundY), "z", D(z), "state", I(ai.Health > 0 ? 0 : 6), "action", I(0));
		Ext(room.Users, "moveGame", P("id", I(ai.Id), "player", O(player)));
	}

	static void GameUpdate(Session s, Room room, string type, JsonObject p)
	{
		switch (type)
		{
			case "start":
				room.Ended = false;
				room.Ais.ForEach(a => a.Health = MaxHealth);
				SetRunning(room, true);
				Ext(room.Users, "startGame", P());
				break;
			case "spawn":
				FillAis(room);
				IEnumerable<JsonNode> fighters = room.Users.Where(u => u.TeamSlot >= 0)
					.Select(u => (JsonNode)O(P("id", I(u.Id), "name", S(u.Name), "teamSlotID", I(u.TeamSlot), "charSlotID", I(u.CharSlot), "teamType", S(TeamType(u.TeamSlot)), "isAi", B(false))))
					.Concat(room.Ais.Select(a => (JsonNode)O(P("id", I(a.Id), "name", S("Computer"), "teamSlotID", I(a.TeamSlot), "charSlotID", I(a.CharSlot), "teamType", S(TeamType(a.TeamSlot)), "isAi", B(true)))));
				Ext(new[] { s }, "spawnGame", P("id", I(s.Id), "players", A(fighters)));
				break;
			case "move":
				JsonNode player = p == null || p["player"] == null ? O(P()) : p["player"].DeepClone();
				Ext(Others(s), "moveGame", P("id", I(s.Id), "player", player));
				break;
			case "aiDamage":
			case "aiKill":
				Ai ai = room.Ais.FirstOrDefault(a => a.Id == (int)Num(p, "id"));
				if (ai == null)
					break;
				ai.Health = type == "aiKill" ? 0 : Math.Max(0, ai.Health - Num(p, "damage"));
				SendAi(room, ai);
				break;
			case "end":
				if (room.Ended)
					break;
				room.Ended = true;
				SetRunning(room, false);
				Ext(room.Users, "endGame", P());
				break;
			case "countdown":
				room.Ended = false;
				room.Ais.ForEach(a => a.Health = MaxHealth);
				SetRunning(room, true);
				Ext(room.Users, "countdownGame", P());
				break;
			case "close":
				SetRunning(room, false);
				Ext(room.Users, "closeGame", P());
				break;
		}
	}
}
