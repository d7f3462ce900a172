// The host's tables for the instructions and leaderboards scenes.
using System.Collections.Generic;
using UnityEngine;

public static partial class World
{
	/// <summary>Instruction pages: the `screen` clip shows one page a frame; left, right and exit.</summary>
	[Scene("instructions")]
	static void Instructions()
	{
		Cam().AddComponent<InstructionsPage>();
		Clip("screen", null, "UI/", "instructionsAtlas");
		Btn("btnLeft", null, -1.6f, 0);
		Btn("btnRight", null, 1.6f, 0);
		Btn("btnExit", null, 1.6f, 0.8f);
	}

	/// <summary>Leaderboards: arcade/online tabs, prev/next pages, close, and ten rows of five columns.</summary>
	[Scene("leaderboards")]
	static void Leaderboards()
	{
		LeaderboardPage page = Cam().AddComponent<LeaderboardPage>();
		page.clip = Clip("clip", null, "UI/", "leaderboardAtlas", 0, 0.8f);
		page.btnArcade = Btn("btnArcade", null, -1.2f, 0.8f, toggle: true);
		page.btnOnline = Btn("btnOnline", null, -0.8f, 0.8f, toggle: true);
		page.btnPrev = Btn("btnPrev", null, -1.6f, -0.8f, toggle: true);
		page.btnNext = Btn("btnNext", null, 1.6f, -0.8f, toggle: true);
		Btn("btnClose", null, 1.6f, 0.8f);
		float[] cols = { -1.2f, -0.8f, 0.4f, 0.4f, 0.9f };
		page.labelScores = Heading("labelScores", cols[2]);
		page.labelKills = Heading("labelKills", cols[3]);
		page.labelDeaths = Heading("labelDeaths", cols[4]);
		List<GameObject>[] rows = { page.ranks, page.names, page.scores, page.kills, page.deaths };
		string[] names = { "rank", "name", "score", "kills", "deaths" };
		for (int c = 0; c < rows.Length; c++)
			for (int i = 1; i <= 10; i++)
				rows[c].Add(Text(names[c] + i, null, cols[c], 0.6f - i * 0.12f, "---").gameObject);
	}

	/// <summary>A column heading: an image the page shows or hides.</summary>
	static GameObject Heading(string name, float x)
	{
		GameObject go = Go(name, null, x, 0.6f);
		go.AddComponent<MeshRenderer>();
		return go;
	}
}
