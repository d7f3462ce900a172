/*
 * Checks the menu pages against a back end run as a local Server. Host.Begin takes a data
 * directory built from that server's port. The tests assert sign-in state, page navigation,
 * leaderboard contents and saved multiplayer stats. Call posts to the same controller the game
 * uses, to seed or read records. Blocked and Text read the scene after Host.Do has advanced it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class PagesTests
{
	/// <summary>Calls the back-end stand-in as the game does: a form POST to its controller.</summary>
	static string Call(Server server, string method, string auth)
	{
		using var http = new HttpClient();
		var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["method"] = method, ["auth"] = auth });
		string url = "http://127.0.0.1:" + server.Port + "/backend/controller/user_ctrl.php";
		// Both .Result calls block the test until the response body has been read.
		return http.PostAsync(url, form).Result.Content.ReadAsStringAsync().Result;
	}

	static bool Blocked()
	{
		return Engine.SceneObjects().Any(go => go.name.StartsWith("Disabler"));
	}

	static string Text(string name)
	{
		return Host.Find<TextMesh>(name).text;
	}

	[Fact]
	public void SignedInUserGetsASessionAndFreeInput()
	{
		using var server = new Server("Backend", "--user", "ann");
		Host.Begin("screens", Host.DataDir(server.Port));
		// Three seconds let the start-up session request finish before the globals are read.
		string output = Host.Do("wait:3");
		Assert.True(Global.ONLINE);
		Assert.True(Global.DATA);
		Assert.Equal("ann", Global.USERNAME);
		Assert.False(Blocked());
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void NoSignedInUserPlaysOfflineWithFreeInput()
	{
		using var server = new Server("Backend");
		Host.Begin("screens", Host.DataDir(server.Port));
		Host.Do("wait:3");
		Assert.False(Global.ONLINE);
		Assert.False(Global.DATA);
		Assert.False(Blocked());
		Host.Do("click:btn_next", "wait:1");
		// Without a session the menu still slides: screen1 reaches x 0 after btn_next.
		Assert.Equal(0f, Host.Find<Transform>("screen1").position.x, 3);
	}

	[Fact]
	public void InstructionsPageRightLeftAndExit()
	{
		using var server = new Server("Backend");
		Host.Begin("screens", Host.DataDir(server.Port));
		Host.Do("wait:3", "click:btn_next", "wait:1", "click:btn_instructions", "wait:2");
		Assert.Equal("instructions", Application.loadedLevelName);
		Material screen = Host.Find<MovieClip>("screen").renderer.material;
		Vector2 first = screen.mainTextureOffset;
		Host.Do("click:btnRight", "wait:0.5");
		// The pages share one texture. Right shifts its offset, and left restores the first value
		// exactly.
		Assert.NotEqual(first, screen.mainTextureOffset);
		Host.Do("click:btnLeft", "wait:0.5");
		Assert.Equal(first, screen.mainTextureOffset);
		string output = Host.Do("click:btnExit", "wait:2");
		Assert.Equal("screens", Application.loadedLevelName);
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void LeaderboardsShowTheBackEndsBoardsPageByPage()
	{
		using var server = new Server("Backend", "--user", "ann");
		// Twelve arcade scores from 10 to 120 fill one page of ten rows plus two rows of the next.
		for (int i = 1; i <= 12; i++)
			Call(server, "save_arcade_data", "{\"username\":\"u" + i + "\",\"score\":" + i * 10 + "}");
		Call(server, "save_multiplayer_data", "{\"username\":\"bob\",\"kills\":2,\"deaths\":5}");
		Call(server, "save_multiplayer_data", "{\"username\":\"cat\",\"kills\":7,\"deaths\":1}");
		Host.Begin("screens", Host.DataDir(server.Port));
		Host.Do("wait:3", "click:btn_next", "wait:1", "click:btn_leaderboards", "wait:2");
		Assert.Equal("leaderboards", Application.loadedLevelName);
		Assert.Equal(new[] { "001", "u12", "120" }, new[] { Text("rank1"), Text("name1"), Text("score1") });
		// Ranks are three zero-padded digits, highest score first, so row 10 is u3 with 30.
		Assert.Equal(new[] { "010", "u3", "30" }, new[] { Text("rank10"), Text("name10"), Text("score10") });

		Host.Do("click:btnNext", "wait:1");
		Assert.Equal(new[] { "011", "u2", "20" }, new[] { Text("rank1"), Text("name1"), Text("score1") });
		// Page two holds ranks 11 and 12, u2 and u1. Row 3 would be rank 013 and shows --- for its
		// name.
		Assert.Equal(new[] { "013", "---" }, new[] { Text("rank3"), Text("name3") });

		// The online board lists cat above bob and hides the score column in favour of kills and
		// deaths.
		string output = Host.Do("click:btnOnline", "wait:1");
		Assert.Equal(new[] { "001", "cat", "7", "1" }, new[] { Text("rank1"), Text("name1"), Text("kills1"), Text("deaths1") });
		Assert.Equal(new[] { "bob", "2", "5" }, new[] { Text("name2"), Text("kills2"), Text("deaths2") });
		Assert.Equal("---", Text("name3"));
		Assert.False(Host.Find<TextMesh>("score1").renderer.enabled);
		Assert.True(Host.Find<TextMesh>("kills1").renderer.enabled);
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void LeaderboardRowsStayBlankWhenTheBackEndIsDown()
	{
		// This is not a using declaration because the back end is stopped mid-test, after the menu
		// has loaded, so the leaderboard request fails.
		var server = new Server("Backend", "--user", "ann");
		Call(server, "save_arcade_data", "{\"username\":\"bob\",\"score\":50}");
		Host.Begin("screens", Host.DataDir(server.Port));
		Host.Do("wait:3", "click:btn_next", "wait:1");
		server.Dispose();
		string output = Host.Do("click:btn_leaderboards", "wait:2");
		Assert.Equal("leaderboards", Application.loadedLevelName);
		Assert.All(Enumerable.Range(1, 10), i => Assert.Equal("---", Text("name" + i)));
		Assert.Equal("---", Text("score1"));
		// The failed request still leaves --- in every row and removes the blocker.
		Assert.False(Blocked());
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void MainMenuSavesOnlineKillsAndDeaths()
	{
		using var server = new Server("Backend", "--user", "ann");
		Host.Begin("screens", Host.DataDir(server.Port));
		Host.Do("wait:3", "click:btn_next", "wait:1");
		AccountController account = AccountController.getInstance();
		account.kills = 4;
		account.deaths = 3;
		// Opening the main menu again after instructions sends the kills and deaths set here for
		// ann. The back end returns them as strings.
		Host.Do("click:btn_instructions", "wait:2", "click:btnExit", "wait:2");
		Assert.Equal("screens", Application.loadedLevelName);
		Assert.Contains("{\"username\":\"ann\",\"kills\":\"4\",\"deaths\":\"3\"}",
			Call(server, "get_leaderboards", "{\"page\":1,\"limit\":10,\"mode\":\"multiplayer\"}"));
		Assert.False(Blocked());
	}
}
