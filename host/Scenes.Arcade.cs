// The host's tables for the arcade campaign's pages around the match: intro, team choice, versus,
// stage result, outro and ending.
using System.Collections.Generic;
using UnityEngine;

public static partial class World
{
	/// <summary>The team-art folder: kept apart from SpriteSheets/, whose names the character sheets share.</summary>
	const string Teams = "UI/teams/";

	/// <summary>The intro cutscene: seven panels (the fifth and sixth are movie clips) and the skip button.</summary>
	[Scene("intro")]
	static void Intro()
	{
		IntroPage page = Cam().AddComponent<IntroPage>();
		page.panel1 = Go("panel1", null, -1.2f, 0.5f);
		page.panel2 = Go("panel2", null, 0, 0.5f);
		page.panel3 = Go("panel3", null, 1.2f, 0.5f);
		page.panel4 = Go("panel4", null, -1.2f, -0.4f);
		page.panel5 = Clip("panel5", null, "UI/intro/", "panel5Atlas", 0, -0.4f);
		page.panel6 = Clip("panel6", null, "UI/intro/", "panel6Atlas", 1.2f, -0.4f);
		page.panel7 = Go("panel7", null, 0, 0);
		Btn("btnSkip", null, 1.6f, -0.8f);
	}

	/// <summary>The arcade team choice: ten team slots in showID order (random at 7), three avatars, three stat bars.</summary>
	[Scene("arcadeSelection")]
	static void ArcadeSelection()
	{
		ArcadeSelectionPage page = Cam().AddComponent<ArcadeSelectionPage>();
		GameObject slots = Go("TeamSlots", null, 0, -0.6f);
		string[] shows = { "adventure", "chowder", "flapjack", "grim", "gumball", "omniverse", "ppg", "random", "regular", "ultimate" };
		for (int i = 0; i < shows.Length; i++)
		{
			Button b = Btn(shows[i], slots, -1.35f + 0.3f * i, 0, "", true);
			b.atlasPath = Teams;
		}
		slots.AddComponent<TeamSlots>();
		page.avatars = new List<MovieClip>();
		for (int i = 0; i < 3; i++) page.avatars.Add(Clip("avatar" + i, null, Teams, "randomAtlas", -1.2f + 0.4f * i, 0.2f));
		page.health = Go("health", null, 0.6f, 0.5f).transform;
		page.power = Go("power", null, 0.6f, 0.35f).transform;
		page.speed = Go("speed", null, 0.6f, 0.2f).transform;
		Btn("btn_back", null, -1.6f, 0.8f);
	}

	/// <summary>The versus screen: both teams' three characters.</summary>
	[Scene("arcadeVersus")]
	static void ArcadeVersus()
	{
		Cam().AddComponent<VersusPage>();
		GameObject avatars = Go("Avatars");
		for (int i = 0; i < 6; i++) Clip("pic" + i, avatars, "UI/versus/", "charactersAtlas", -1.5f + 0.6f * i, 0);
	}

	/// <summary>The stage result: cutscene, stat points after a win, game over after a loss.</summary>
	[Scene("arcadeEndScreen")]
	static void ArcadeEndScreen()
	{
		GameObject cam = Cam();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<ArcadeEndPage>();

		GameObject cut = Go("Cutscene");
		Text("txtLeft", cut, -0.9f, 0.6f);
		Text("txtRight", cut, 0.9f, 0.6f);
		Clip("Red Team", cut, Teams, "", -1.5f, -0.6f);
		Clip("Blue Team", cut, Teams, "", 1.5f, -0.6f);
		Btn("btnNext", cut, 1.6f, -0.8f);

		GameObject stats = Go("StatsScreen");
		string[] names = { "Health", "Power", "Speed" };
		for (int i = 0; i < names.Length; i++)
		{
			float y = 0.4f - 0.3f * i;
			Go(names[i].ToLower() + "Bar", stats, -0.5f, y);
			Btn("btn" + names[i] + "Minus", stats, 0.8f, y);
			Btn("btn" + names[i] + "Plus", stats, 1.1f, y);
		}
		Text("txtPointsLeft", stats, 0, -0.5f);
		Btn("btnConfirm", stats, 1.6f, -0.8f);

		GameObject over = Go("GameOverScreen");
		Text("txtScore", over, 0, 0.2f);
		Btn("btnRematch", over, -0.5f, -0.5f);
		Btn("btnExit", over, 0.5f, -0.5f);
	}

	/// <summary>The campaign's outro: three panels, the team's clip (one frame per team) and a text.</summary>
	[Scene("outro")]
	static void Outro()
	{
		OutroPage page = Cam().AddComponent<OutroPage>();
		page.panel1 = Go("panel1", null, 0, 0);
		page.panel2 = Go("panel2", null, 0, 0);
		page.panel3 = Go("panel3", null, 0, 0);
		page.text = Go("text", null, 0, 0.6f);
		page.clip = Clip("clip", null, "UI/outro/", "teamsAtlas", 0, -0.5f);
		Btn("btnSkip", null, 1.6f, -0.8f);
	}

	/// <summary>The campaign's end: the final score and the way back to the menu.</summary>
	[Scene("ending")]
	static void Ending()
	{
		EndingScreen page = Cam().AddComponent<EndingScreen>();
		page.txtScore = Text("txtScore", null, 0, 0.2f);
		Btn("btnOk", null, 0, -0.5f);
	}
}
