/*
 * Drives the arcade campaign through the Host harness: clicks, hovers and waits go through
 * Host.Do, and the tests check the loaded scene, named scene objects and the fields of the
 * ArcadeController instance. Pick and Finish write the controller's fields directly, as the
 * selection menu or a finished stage would leave them, so a test can start in the middle of the
 * campaign. The two score tests start a Backend process and read its arcade leaderboard over HTTP
 * to confirm the score reached it. The last test calls Pick 200 times without Host.Begin, so each
 * call reuses whatever the controller already holds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class ArcadeTests
{
	/// <summary>The campaign as the team choice leaves it: the team's stats and stage 0.</summary>
	static ArcadeController Pick(int team)
	{
		ArcadeController arc = ArcadeController.GetInstance();
		arc.teamID = team;
		arc.stats = TeamStatsController.GetInstance().GetStats(team);
		// Start runs after teamID is set because the stage list it builds leaves out the team's
		// own stage, as the last test checks.
		arc.Start();
		return arc;
	}

	/// <summary>The campaign as a finished stage leaves it (HUDController.ShowCutscene), then the stage result.</summary>
	static ArcadeController Finish(int team, int stage, int score, bool won)
	{
		ArcadeController arc = Pick(team);
		// Each NextStage call moves one stage on from stage 0, so stage 2 means two calls.
		for (int i = 0; i < stage; i++) arc.NextStage();
		arc.score = score;
		Global.WON = won;
		// Only a win calls WonStage, which grants the 3 stat points that the third test spends.
		if (won) arc.WonStage();
		Engine.LoadScene("arcadeEndScreen");
		return arc;
	}

	/// <summary>The back-end's arcade board, asked over HTTP as the leaderboard page does.</summary>
	static string ArcadeBoard(int port)
	{
		using (var http = new HttpClient())
		{
			// The auth field carries a JSON query for page 1, 10 rows, arcade mode; the raw
			// response body is returned and tests search it for substrings.
			var form = new FormUrlEncodedContent(new Dictionary<string, string> {
				["method"] = "get_leaderboards", ["auth"] = "{\"page\":1,\"limit\":10,\"mode\":\"arcade\"}" });
			return http.PostAsync("http://127.0.0.1:" + port + "/backend/controller/user_ctrl.php", form)
				.Result.Content.ReadAsStringAsync().Result;
		}
	}

	static float Bar(string name)
	{
		// The stat bars are scaled on x, and the tests read the bar as stat divided by 100, for
		// example health 40 gives 0.4.
		return Host.Find<Transform>(name).localScale.x;
	}

	[Fact]
	public void HoveringATeamPreviewsItAndClickingPicksIt()
	{
		Host.Begin();
		// Hovering the grim button without clicking leaves the selection screen showing only a
		// preview.
		Host.Do("wait:1", "click:btn_arcade", "wait:2", "click:btnSkip", "wait:2", "hover:grim", "wait:2");
		Assert.Equal("arcadeSelection", Application.loadedLevelName);
		string[] avatars = { "avatar0", "avatar1", "avatar2" };
		Assert.All(avatars, a => Assert.Equal("team_grim_flapjackAtlas", Host.Find<MovieClip>(a).atlasName));
		Assert.Equal(new[] { 19, 39, 0 }, avatars.Select(a => Host.Find<MovieClip>(a).startFrame));
		// The previewed health of 0.4 matches the 40 health the team gets once it is clicked.
		Assert.Equal(0.4f, Bar("health"), 2);
		Assert.Equal(0.2f, Bar("power"), 2);
		Assert.Equal(0.3f, Bar("speed"), 2);

		string output = Host.Do("click:grim", "wait:2");
		ArcadeController arc = ArcadeController.GetInstance();
		Assert.Equal(3, arc.teamID);
		Assert.Equal(0, arc.stage);
		Assert.Equal(40f, arc.stats.health);
		Assert.Equal("arcadeVersus", Application.loadedLevelName);
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void VersusShowsBothTeamsThenStartsTheMatch()
	{
		Host.Begin();
		ArcadeController arc = Pick(3);
		Engine.LoadScene("arcadeVersus");
		// 2.5 s is enough for all six portraits to be shown but not for the versus screen to move
		// on.
		Host.Do("wait:2.5");
		int[] shown = Enumerable.Range(0, 6).Select(i => Host.Find<MovieClip>("pic" + i).currentFrame).ToArray();
		SBHelper helper = SBHelper.GetInstance();
		// The first three portraits are the player's team and the last three are the opponent's.
		Assert.Equal(helper.GetShowCharacters(3).Concat(helper.GetShowCharacters(arc.opponentTeamID)), shown);
		// A negative x scale mirrors the opponent's portraits so they face the player's side.
		Assert.True(Host.Find<MovieClip>("pic4").transform.localScale.x < 0);
		Assert.True(Host.Find<MovieClip>("pic1").transform.localScale.x > 0);
		Assert.Equal("arcadeVersus", Application.loadedLevelName);

		// Two more seconds, 4.5 s in all, take the versus screen on to the match scene.
		string output = Host.Do("wait:2");
		Assert.Contains("scene: SnowBrawlArcade", output);
		Assert.Equal("SnowBrawlArcade", Application.loadedLevelName);
	}

	[Fact]
	public void AWonStageSpendsPointsOnStatsThenGoesToTheNextStage()
	{
		Host.Begin();
		ArcadeController arc = Finish(3, 0, 150, true);
		Host.Do("wait:1", "click:btnNext", "wait:1");
		// Points are shown as two zero-padded digits.
		Assert.Equal("03", Host.Find<TextMesh>("txtPointsLeft").text);
		Assert.Equal(0.4f, Bar("healthBar"), 3);

		Host.Do("click:btnHealthPlus", "wait:0.5");
		// One plus click costs a point and adds 10 health: 40 becomes 50, the bar goes from 0.4 to
		// 0.5, and points go from 03 to 02.
		Assert.Equal(0.5f, Bar("healthBar"), 3);
		Assert.Equal("02", Host.Find<TextMesh>("txtPointsLeft").text);
		Assert.Equal(2, arc.points);
		Assert.Equal(50f, arc.stats.health, 3);

		// Only the first minus click has an effect: health falls from 50 to 40 and the point is
		// refunded, but the team's starting 40 acts as a floor for the second click.
		Host.Do("click:btnHealthMinus", "wait:0.5", "click:btnHealthMinus", "wait:0.5");
		Assert.Equal(0.4f, Bar("healthBar"), 3);
		Assert.Equal("03", Host.Find<TextMesh>("txtPointsLeft").text);
		Assert.Equal(40f, arc.stats.health, 3);

		string output = Host.Do("click:btnConfirm", "wait:2");
		Assert.Equal(1, arc.stage);
		// Stage 1 takes its opponent from the second entry of the shuffled list.
		Assert.Equal(arc.stages.IndexOf(arc.random[1]), arc.opponentTeamID);
		Assert.Equal("arcadeVersus", Application.loadedLevelName);
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void ALostStageEndsTheGameAndSavesTheScore()
	{
		using (var backend = new Server("Backend", "--user", "ann"))
		{
			// DataDir writes a checkLogin.xml pointing at the backend's port, so score uploads
			// reach this process.
			Host.Begin("screens", Host.DataDir(backend.Port));
			Host.Do("wait:1");
			Finish(3, 2, 1234, false);
			string output = Host.Do("wait:1", "click:btnNext", "wait:1", "screen");
			// The end screen pads the score to eight digits.
			Assert.Contains("text txtScore: 00001234", output);
			Assert.Contains("button btnRematch", output);
			// The backend returns the score as a string, so the substring includes quotes around
			// 1234.
			Assert.Contains("\"username\":\"ann\",\"score\":\"1234\"", ArcadeBoard(backend.Port));
			Assert.DoesNotContain("exception", output);
		}
	}

	[Fact]
	public void TheCampaignEndShowsTheTeamAndSavesScoreAndBadge()
	{
		using (var backend = new Server("Backend", "--user", "ann"))
		{
			Host.Begin("screens", Host.DataDir(backend.Port));
			Host.Do("wait:1");
			Pick(3).score = 5000;
			Engine.LoadScene("outro");
			// After 20 seconds the outro clip is expected to show frame 3, the same number as the
			// picked team.
			Host.Do("wait:20");
			Assert.Equal(3, Host.Find<MovieClip>("clip").currentFrame);
			string output = Host.Do("wait:6", "screen");
			Assert.Contains("scene: ending", output);
			Assert.Contains("text txtScore: 00005000", output);
			Assert.Contains("\"username\":\"ann\",\"score\":\"5000\"", ArcadeBoard(backend.Port));
			// (.|\n)* lets the badge request and its success reply be on different printed lines,
			// as long as the request comes first.
			Assert.Matches("auth: \\{\"username\":\"ann\",\"badge_id\":1077\\}(.|\\n)*WWW Ok!: \\{\"success\":1\\}", output);
			Assert.DoesNotContain("exception", output);
		}
	}

	[Fact]
	public void StagesLeaveOutTheOwnTeamAndRandomAndEndWithTheBoss()
	{
		// Each stage order is random, so every team is checked over 20 runs.
		for (int team = 0; team < 10; team++)
			for (int run = 0; run < 20; run++)
			{
				ArcadeController arc = Pick(team);
				// Seven distinct stages are expected, with the boss stage always last.
				Assert.Equal(7, arc.random.Count);
				Assert.Equal(7, arc.random.Distinct().Count());
				Assert.Equal("stage_iceking_final", arc.random[6]);
				Assert.DoesNotContain(arc.stages[team], arc.random);
				Assert.DoesNotContain("random", arc.random);
				// The first opponent is the team whose stage comes first in the shuffled list.
				Assert.Equal(arc.stages.IndexOf(arc.random[0]), arc.opponentTeamID);
			}
	}
}
