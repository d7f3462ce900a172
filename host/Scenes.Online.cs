// The host's tables for the online mode before the match: sign-in to the game server, the lobby
// with the map picker, team selection and character selection, and the character highlight prefab.
using System;
using UnityEngine;

public static partial class World
{
	/// <summary>The 28 character slots in charSlotID order (SBHelper's atlases; 23 is random).</summary>
	static readonly string[] CharacterSlotNames = {
		"anais", "benOmni", "benulti", "billy", "blossom", "bubbles", "buttercup", "capt_knuckles",
		"chowder", "darwin", "finn", "flapjack", "grim", "gumball", "gwen", "jake", "kevin", "mandy",
		"max", "mordecai", "mung_daal", "pirate", "princessbubblegum", "random", "rigby", "rook",
		"schnitzel", "skips"
	};

	/// <summary>Sign-in to the game server on this machine; its port is env GAMESERVER_PORT, else 9933.</summary>
	[Scene("login")]
	static void OnlineLogin()
	{
		GameObject cam = Cam();
		LoginGUI login = cam.AddComponent<LoginGUI>();
		login.isOnline = false;
		int port;
		login.serverPort = int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_PORT"), out port) ? port : 9933;
		login.txtMessage = Text("txtMessage", null, 0, 0.3f);
		cam.AddComponent<LoginPage>();
		Btn("btnOk", null, 0, -0.5f);
	}

	/// <summary>The lobby: the map picker that creates the game room.</summary>
	[Scene("lobby")]
	static void OnlineLobby()
	{
		GameObject cam = Cam();
		cam.AddComponent<LobbyPage>();
		MapSelectionPage maps = cam.AddComponent<MapSelectionPage>();
		Go("thumb", null, 0, 0.2f).AddComponent<MeshRenderer>();
		maps.random = Go("random", null, 0, 0.2f, -0.1f);
		maps.random.AddComponent<MeshRenderer>();
		Text("mapName", null, 0, -0.3f);
		Btn("btn_left", null, -1, 0.2f);
		Btn("btn_right", null, 1, 0.2f);
		Btn("btn_select", null, 0, -0.6f);
		Btn("btnBack", null, -1.6f, 0.8f);
	}

	/// <summary>Six team slots: p1-p3 the left team, p4-p6 the right one.</summary>
	[Scene("teamSelection")]
	static void OnlineTeamSelection()
	{
		GameObject cam = Cam();
		TeamSelectionPage page = cam.AddComponent<TeamSelectionPage>();
		page.txtDisplay = Text("txtDisplay", null, 0, -0.911792f);
		for (int i = 0; i < 6; i++)
		{
			float x = i < 3 ? -1 : 1, y = 0.5f - 0.3f * (i % 3);
			Btn("p" + (i + 1), null, x, y, "buttonAtlas", true);
			Text("txt_p" + (i + 1), null, x + 0.3f, y, "Computer");
		}
		Btn("btn_back", null, -1.6f, 0.8f);
		Btn("btn_next", null, 1.6f, -0.8f);
	}

	/// <summary>The character board (child index = charSlotID), six team avatars and the ready texts.</summary>
	[Scene("characterSelection_mp")]
	static void OnlineCharacterSelection()
	{
		GameObject cam = Cam();
		CharacterSelectionMpPage page = cam.AddComponent<CharacterSelectionMpPage>();
		GameObject board = Go("CharacterSlots", null, 0, 0.3f);
		for (int i = 0; i < CharacterSlotNames.Length; i++)
			Btn(CharacterSlotNames[i], board, -0.6f + 0.2f * (i % 7), 0.3f - 0.2f * (i / 7), "", true).atlasPath = "UI/slots/";
		page.slots = board.AddComponent<CharacterSlots>();
		page.avatars = new MovieClip[6];
		for (int i = 0; i < 6; i++)
			page.avatars[i] = Clip("avatar" + i, null, "UI/teams/", "randomAtlas", (i < 3 ? -1.6f : 1.2f) + 0.2f * (i % 3), -0.5f);
		Text("txtDisplay_left", null, -1.3f, -0.8f, "Preparing");
		Text("txtDisplay_right", null, 1.3f, -0.8f, "Preparing");
		Btn("btn_leave", null, -1.6f, 0.8f);
	}

	/// <summary>A player's mark on the character board: number, team highlight and selection box.</summary>
	[Prefab("CharHighlight")]
	static GameObject CharHighlightPrefab()
	{
		GameObject go = Asset("CharHighlight");
		CharacterHighlight h = go.AddComponent<CharacterHighlight>();
		GameObject number = Go("name", go, 0, 0.08f);
		number.AddComponent<MeshRenderer>();
		number.AddComponent<MeshFilter>();
		h.name = number.AddComponent<Sprite>();
		h.highlight = Clip("highlight", go);
		h.selection = Clip("selection", go);
		return go;
	}

}
