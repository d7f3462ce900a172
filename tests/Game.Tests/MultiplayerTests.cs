/*
 * Drives the online flow before the match from start to finish. GAMESERVER_PORT points the game at
 * a locally run Server, then the game is clicked through login, lobby, team selection and
 * character selection while assertions read scene objects, globals and the SmartFox connection.
 * Server replies come in on another thread, so every step goes through WaitFor, which advances
 * game time in 0.1 s ticks with short real sleeps. Arrive also waits for the Disabler blocker to
 * go. ToLobby, ToTeams and ToCharacters build on each other, so each test starts from the stage it
 * needs.
 */
using System;
using System.Linq;
using System.Threading;
using Sfs2X;
using UnityEngine;
using Xunit;

/// <summary>
/// The online mode before the match, through the host with a game-server stand-in: sign-in, game
/// creation in the lobby, team selection and character selection.
/// </summary>
public class MultiplayerTests
{
	/// <summary>Runs game time until the condition holds: server replies come in on another thread.</summary>
	static void WaitFor(Func<bool> done)
	{
		// At most 300 ticks, which is up to 30 s of game time plus about 6 s of sleep, before the
		// assertion fails and names the current scene.
		for (int i = 0; i < 300 && !done(); i++)
		{
			Host.Do("wait:0.1");
			Thread.Sleep(20);
		}
		Assert.True(done(), "gave up waiting in scene " + Application.loadedLevelName);
	}

	/// <summary>Waits for the scene and its input to be open (no blocker), and its buttons ready.</summary>
	static void Arrive(string scene)
	{
		WaitFor(() => Application.loadedLevelName == scene && !Blocked());
		Host.Do("wait:0.6");
	}

	static bool Blocked()
	{
		// Input counts as blocked while any scene object's name starts with Disabler.
		return Engine.SceneObjects().Any(go => go.name.StartsWith("Disabler"));
	}

	static string Text(string name) { return Host.Find<TextMesh>(name).text; }

	static bool Toggled(string name) { return Host.Find<Button>(name).toggled; }

	static SmartFox Sfs { get { return SmartFoxConnection.Connection; } }

	/// <summary>From the login scene to the lobby, signed in to the server on that port.</summary>
	static void ToLobby(Server server)
	{
		Environment.SetEnvironmentVariable("GAMESERVER_PORT", server.Port.ToString());
		Host.Begin("login");
		Arrive("lobby");
	}

	static void ToTeams(Server server)
	{
		ToLobby(server);
		Host.Do("click:btn_select");
		Arrive("teamSelection");
		// The creator starts in slot p1, so the page is ready once txt_p1 shows the signed-in
		// name.
		WaitFor(() => Text("txt_p1") == Sfs.MySelf.Name);
	}

	static void ToCharacters(Server server)
	{
		ToTeams(server);
		Host.Do("click:p5");
		// p5 is team slot 4. The click is waited on until the server's reply toggles it.
		WaitFor(() => Toggled("p5"));
		Host.Do("wait:0.6", "click:btn_next");
		Arrive("characterSelection_mp");
	}

	static Vector3 HighlightPos()
	{
		return Engine.SceneObjects().Single(go => go.name == "CharHighlight(Clone)").transform.position;
	}

	static Vector3 SlotPos(string slot)
	{
		Vector3 p = Host.Find<Button>(slot).transform.position;
		// The character highlight sits 0.01 in front of the slot's button on z, so expected
		// positions carry that offset.
		return new Vector3(p.x, p.y, p.z - 0.01f);
	}

	[Fact]
	public void SignInFromTheMenuReachesTheLobby()
	{
		using var backend = new Server("Backend", "--user", "ann");
		using var server = new Server("GameServer");
		Environment.SetEnvironmentVariable("GAMESERVER_PORT", server.Port.ToString());
		Host.Begin("screens", Host.DataDir(backend.Port));
		Host.Do("wait:2", "click:btn_multiplayer");
		Arrive("lobby");

		Assert.True(Global.SMARTFOX);
		Assert.True(Global.HAS_UDP);
		Assert.Equal("ann", Sfs.MySelf.Name);
		Assert.DoesNotContain("xception", Host.Output.ToString());
	}

	[Fact]
	public void SignInWithANameAlreadySignedInShowsTheError()
	{
		using var backend = new Server("Backend", "--user", "ann");
		using var server = new Server("GameServer");
		// A raw connection signs in as ann first by sending one JSON line and reading the reply.
		// It stays open until the test ends, so the game's own sign-in as ann is refused.
		using var other = new System.Net.Sockets.TcpClient("127.0.0.1", server.Port);
		var link = new System.IO.StreamReader(other.GetStream());
		other.GetStream().Write(System.Text.Encoding.UTF8.GetBytes("{\"op\":\"login\",\"name\":\"ann\",\"zone\":\"SnowBrawl\"}\n"));
		Assert.Contains("\"success\":true", link.ReadLine());
		Environment.SetEnvironmentVariable("GAMESERVER_PORT", server.Port.ToString());
		Host.Begin("screens", Host.DataDir(backend.Port));
		Host.Do("wait:2", "click:btn_multiplayer");
		WaitFor(() => Application.loadedLevelName == "login" && Text("txtMessage").StartsWith("Cannot connect"));

		Host.Do("wait:1");
		Assert.Equal("login", Application.loadedLevelName);
		Assert.False(Global.SMARTFOX);
	}

	[Fact]
	public void SignInWithoutAServerShowsTheErrorAndOkGoesBack()
	{
		// A free port with nothing listening makes the connection fail.
		Environment.SetEnvironmentVariable("GAMESERVER_PORT", Host.FreePort().ToString());
		Host.Begin("login");
		Host.Do("wait:1");

		Assert.StartsWith("Cannot connect\nto the server", Text("txtMessage"));
		Host.Do("click:btnOk", "wait:2");
		Assert.Equal("screens", Application.loadedLevelName);
		Assert.False(Global.SMARTFOX);
	}

	[Fact]
	public void TheMapShownIsTheMapOfTheGameCreated()
	{
		using var server = new Server("GameServer");
		ToLobby(server);

		Assert.Equal("Random", Text("mapName"));
		// One step right of Random gives Townsville. Two steps left give The Park, and the created
		// room must carry that map's mapID.
		Host.Do("click:btn_right", "wait:0.2");
		Assert.Equal("Townsville", Text("mapName"));
		Host.Do("click:btn_left", "wait:0.2");
		Assert.Equal("Random", Text("mapName"));
		Host.Do("click:btn_left", "wait:0.2", "click:btn_left", "wait:0.2");
		Assert.Equal("The Park", Text("mapName"));

		Host.Do("click:btn_select");
		Arrive("teamSelection");
		Assert.True(Sfs.LastJoinedRoom.IsGame);
		Assert.Equal(7, Sfs.LastJoinedRoom.GetVariable("mapID").GetIntValue());
		Assert.True(Global.CREATOR);
	}

	[Fact]
	public void TeamSelectionGivesASlotTakesAnotherAndGoesOn()
	{
		using var server = new Server("GameServer");
		ToTeams(server);
		string me = Sfs.MySelf.Name;
		Assert.True(Toggled("p1"));

		Host.Do("click:p5");
		WaitFor(() => Text("txt_p5") == me);
		Assert.True(Toggled("p5"));
		Assert.Equal("Computer", Text("txt_p1"));
		Assert.False(Toggled("p1"));

		// The slot already held takes no click: nothing is asked.
		int sent = Host.Output.ToString().Split("Send Select").Length;
		Host.Do("wait:0.6", "click:p5", "wait:0.5");
		Assert.Equal(sent, Host.Output.ToString().Split("Send Select").Length);
		Assert.True(Toggled("p5"));

		Host.Do("click:btn_next");
		Arrive("characterSelection_mp");
		Assert.Equal(4, GameRoom.GetInstance().myData.teamSlotID);
		Assert.DoesNotContain("xception", Host.Output.ToString());
	}

	[Fact]
	public void EverySlotBlocksInputWhileItsRequestIsOnItsWay()
	{
		using var server = new Server("GameServer");
		ToTeams(server);
		// p1, the slot already held, comes last, because a click on the held slot sends nothing
		// and raises no blocker. Every other click must raise the blocker within the same Host.Do,
		// before any reply.
		foreach (string slot in new[] { "p3", "p2", "p4", "p6", "p5", "p1" })
		{
			Host.Do("click:" + slot);
			Assert.True(Blocked(), slot);
			WaitFor(() => Toggled(slot) && !Blocked());
			Host.Do("wait:0.6");
		}
	}

	[Fact]
	public void BackFromTeamSelectionLeavesTheRoom()
	{
		using var server = new Server("GameServer");
		ToTeams(server);
		Host.Do("click:btn_back");
		Arrive("lobby");
		Assert.Null(Sfs.LastJoinedRoom);
	}

	[Fact]
	public void PickingACharacterFillsTheTeamsAndStartsTheMatch()
	{
		using var server = new Server("GameServer");
		ToCharacters(server);
		MovieClip[] avatars = Host.Find<CharacterSelectionMpPage>("Main Camera").avatars;
		// Before any pick the highlight sits on the random slot.
		Assert.Equal(SlotPos("random"), HighlightPos());
		Assert.Equal("Preparing", Text("txtDisplay_left"));

		Host.Do("click:finn");
		WaitFor(() => Output().Contains("HandleStartGame"));
		Assert.True(Toggled("finn"));
		Assert.Equal(SlotPos("finn"), HighlightPos());
		// Slot 4 is the local player's after ToCharacters. Once the game starts no avatar shows
		// the random atlas, computer players included.
		Assert.Equal("team_adventuretimeAtlas", avatars[4].atlasName);
		for (int i = 0; i < 6; i++)
			Assert.NotEqual("randomAtlas", avatars[i].atlasName);
		Assert.Equal(10, SBHelper.GetInstance().players[4]);
		Assert.Equal("Ready!", Text("txtDisplay_left"));
		Assert.Equal("Ready!", Text("txtDisplay_right"));
		Assert.NotNull(GameObject.Find("countdown"));
		Assert.DoesNotContain("xception", Output());

		// Six seconds of game time let the countdown finish and the match scene load.
		Host.Do("wait:6");
		Assert.Equal("SnowBrawl", Application.loadedLevelName);
	}

	[Fact]
	public void LeaveFromCharacterSelectionGoesToTheLobby()
	{
		using var server = new Server("GameServer");
		ToCharacters(server);
		Host.Do("click:btn_leave");
		Arrive("lobby");
		Assert.Null(Sfs.LastJoinedRoom);
	}

	static string Output() { return Host.Output.ToString(); }
}
