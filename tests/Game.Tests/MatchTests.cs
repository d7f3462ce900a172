/*
 * Tests the arcade match scene and the rules it relies on. Match writes the controller's fields as
 * the team choice would, fixes the random seed, and runs 0.1 s so the fighters spawn before
 * returning the ArcadeManager. The first test steps frames by hand until the scene changes and
 * checks every damage step and the final result. The other tests mostly pause SnowBrawl or stop
 * the computer fighters with Calm so they can place hits, pickups and key presses themselves, and
 * then check health, score, ball count, the gauge and movement. Thrown and Step find a fighter's
 * snowballs in flight and wait frame by frame for them to appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>The arcade match (scene SnowBrawlArcade) and its in-match menu, then the rules they rest on.</summary>
public class MatchTests
{
	/// <summary>The match as the team choice leaves it (team, its stats, opponent, stage), on a fixed seed, fighters spawned.</summary>
	static ArcadeManager Match(int team, int opponent)
	{
		Host.Begin("SnowBrawlArcade");
		// The seed is set after Host.Begin has reset the engine and before the first frame runs.
		Random.seed = 5;
		ArcadeController arc = ArcadeController.GetInstance();
		arc.teamID = team;
		arc.stats = TeamStatsController.GetInstance().GetStats(team);
		arc.opponentTeamID = opponent;
		arc.stage = 0;
		Host.Do("wait:0.1");
		return ArcadeManager.Instance;
	}

	/// <summary>-1 when team 0 wins, 1 when team 1 wins, 0 for a draw: survivors first, then summed health.</summary>
	static int Winner(IEnumerable<PlayerData> players)
	{
		// Survivors decide first, for example 10, 10, 0 against 100, 0, 0 is 2 survivors against
		// 1, so the left side wins despite having less health.
		int left = players.Count(p => p.team == 0 && p.health > 0), right = players.Count(p => p.team == 1 && p.health > 0);
		if (left != right) return left > right ? -1 : 1;
		// When the survivor counts are equal the summed health decides, for example 30+0+60
		// against 45+45+0 is 90 against 90, a draw.
		float l = players.Where(p => p.team == 0).Sum(p => p.health), r = players.Where(p => p.team == 1).Sum(p => p.health);
		return l > r ? -1 : l < r ? 1 : 0;
	}

	[Fact]
	public void TheComputerFightersPlayTheMatchToItsEndAndTheStageResult()
	{
		ArcadeManager arcade = Match(3, 0);
		List<PlayerData> players = arcade.players.Values.ToList();
		Assert.Equal(6, GameObject.FindGameObjectsWithTag("Player").Length);
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1 }, players.Select(p => p.team));
		Assert.Equal(3, SnowBrawl.Instance.myTeam.Count);
		Assert.Equal(3, SnowBrawl.Instance.otherTeam.Count);

		// Every hit takes 20 or 25 (a spread's balls add up) times the thrower's power share,
		// lessened by half the victim's health stat.
		float[] last = players.Select(p => p.health).ToArray();
		List<PlayerData> atEnd = null;
		int hits = 0;
		// Ten seconds past the match length is the upper limit if the scene never changes.
		while (Application.loadedLevelName == "SnowBrawlArcade" && Time.time < World.MatchLength + 10)
		{
			Engine.Step();
			for (int i = 0; i < 6 && atEnd == null; i++)
			{
				PlayerData p = players[i];
				// Only hits that leave the fighter alive are checked, because a killing hit is cut
				// to 0 and would not be a whole number of units.
				if (p.health < last[i] && p.health > 0)
				{
					// The first fighter of the other team stands in for the thrower's stats.
					float power = players.First(o => o.team != p.team).stats.power;
					// This divides the health lost by one 5-point unit; with power 40 and a victim
					// health stat of 40 the unit is 5 × 0.4 × 0.8 = 1.6, so a hit of 20 (6.4) is 4
					// units and a hit of 25 (8.0) is 5.
					double fives = (last[i] - p.health) / (5 * power * 0.01f * (1 - p.stats.health * 0.005f));
					Assert.True(Math.Abs(fives - Math.Round(fives)) < 1e-3, "damage " + (last[i] - p.health));
					hits++;
				}
				last[i] = p.health;
			}
			// The copy is taken at the frame the state becomes END, before anything later can
			// change the players.
			if (atEnd == null && SnowBrawl.Instance.state == GameState.END) atEnd = players.Select(p => p.Clone()).ToList();
		}
		Assert.True(hits > 5);
		Assert.NotNull(atEnd);
		// Global.WON must be true exactly when team 0, the player's side, wins under the
		// survivors-then-health rule.
		Assert.Equal(Winner(atEnd) == -1, Global.WON);
		Assert.Equal(Global.WON ? 3 : 0, ArcadeController.GetInstance().points);
		Assert.Equal("arcadeEndScreen", Application.loadedLevelName);
		Assert.DoesNotContain("exception", Host.Output.ToString());
	}

	[Fact]
	public void TheInMatchMenuPausesResumesMutesRestartsAndExits()
	{
		Match(3, 0);
		Host.Do("wait:4");
		Assert.True(ArcadeController.GetInstance().score > 0);
		Host.Do("click:btnPause", "wait:1");
		// The timer must stay frozen while paused and must drop by nearly a full second once play
		// resumes.
		float paused = TimerController.Instance.timer;
		Host.Do("wait:2");
		Assert.True(SnowBrawl.Instance.isPause);
		Assert.Equal(paused, TimerController.Instance.timer);
		Host.Do("click:btnResume", "wait:1");
		Assert.False(SnowBrawl.Instance.isPause);
		Assert.True(TimerController.Instance.timer < paused - 0.9f);
		// Resuming removes the pause menu.
		Assert.Null(GameObject.Find("btnResume"));

		// Each button toggles its global flag and mutes its controller's audio, and a second click
		// undoes both.
		Host.Do("click:btnBgm", "click:btnSfx");
		Assert.False(Global.BGM);
		Assert.True(BgmController.GetInstance().audio.mute);
		Assert.False(Global.SFX);
		Assert.True(SfxController.GetInstance().audio.mute);
		Host.Do("click:btnBgm", "click:btnSfx");
		Assert.True(Global.BGM && Global.SFX);
		Assert.False(BgmController.GetInstance().audio.mute || SfxController.GetInstance().audio.mute);

		Host.Do("click:btnPause", "wait:4", "click:btnRestart", "wait:1.5"); // snowballs in flight land first
		Assert.Equal("arcadeVersus", Application.loadedLevelName);
		// Restart goes back through the versus screen with the score reset to 0, and after 5 s
		// that screen loads the match again.
		Assert.Equal(0, ArcadeController.GetInstance().score);
		Host.Do("wait:5");
		Assert.Equal("SnowBrawlArcade", Application.loadedLevelName);
		Host.Do("wait:1", "click:btnPause", "wait:1", "click:btnExit", "wait:1.5");
		Assert.Equal("screens", Application.loadedLevelName);
		Assert.DoesNotContain("exception", Host.Output.ToString());
	}

	[Fact]
	public void TheWinnerHasMoreSurvivorsThenMoreHealthElseItIsADraw()
	{
		ArcadeManager arcade = Match(3, 0);
		// Pausing keeps the computer fighters from changing health while the test sets the values.
		SnowBrawl.Instance.Pause();
		Func<float[], int> winner = health => {
			// Indices 0 to 2 are team 0 and 3 to 5 are team 1, in the order the first test checks.
			for (int i = 0; i < 6; i++) arcade.players[i].health = health[i];
			return SnowBrawl.Instance.GetWinner();
		};
		Assert.Equal(-1, winner(new float[] { 10, 10, 0, 100, 0, 0 }));
		Assert.Equal(1, winner(new float[] { 0, 0, 100, 5, 5, 0 }));
		// Three survivors each, so 150 against 140 decides for the left side.
		Assert.Equal(-1, winner(new float[] { 50, 50, 50, 40, 40, 60 }));
		Assert.Equal(1, winner(new float[] { 40, 40, 40, 50, 50, 50 }));
		Assert.Equal(0, winner(new float[] { 30, 0, 60, 45, 45, 0 }));
	}

	/// <summary>A snowball thrown by that team lands on the fighter.</summary>
	static void Hit(SBArcadePlayer victim, int team, float power)
	{
		GameObject prefab = victim.GetComponent<SBCharacterController>().prefabBullet;
		Projectile ball = ((GameObject)Object.Instantiate(prefab, victim.transform.position, Quaternion.identity)).GetComponent<Projectile>();
		// ownerID is the throwing side, so with it set to the victim's own side the hit counts as
		// friendly.
		ball.data.ownerID = team;
		ball.power = power;
		Engine.Step();
	}

	[Fact]
	public void AHitLowersHealthByThePowerLessHalfTheVictimsHealthStatAndFriendsAreSpared()
	{
		ArcadeManager arcade = Match(3, 0); // team 3: health stat 40; team 0: health stat 30
		SnowBrawl.Instance.Pause();
		SBArcadePlayer right = arcade.recipients[4], left = arcade.recipients[1];
		Hit(right, 0, 20);
		// The right fighter has team 0's health stat of 30, so the factor is 1 − 30 × 0.005 = 0.85
		// and the hit takes 17, leaving 83.
		Assert.Equal(100 - 20 * 0.85f, right.data.health, 3);
		Assert.Equal(right.data.health, right.GetComponent<PlayerDisplayController>().life.value);
		// The player's side hitting an opponent scores 10.
		Assert.Equal(10, ArcadeController.GetInstance().score);
		Hit(right, 1, 20);
		Assert.Equal(100 - 20 * 0.85f, right.data.health, 3);
		Hit(left, 1, 20);
		// The left fighter has team 3's health stat of 40, so the factor is 0.8 and the hit takes
		// 16; the opponent's hit adds nothing to the score.
		Assert.Equal(100 - 20 * 0.8f, left.data.health, 3);
		Assert.Equal(10, ArcadeController.GetInstance().score);

		// A hit of 200 is cut to 0 health, marks the fighter dead, turns off its collider and adds
		// 20 more to the score; one fighter down does not end the match.
		Hit(right, 0, 200);
		Assert.Equal(0, right.data.health);
		Assert.Equal(0, right.data.alive);
		Assert.False(right.collider.enabled);
		Assert.Equal(30, ArcadeController.GetInstance().score);
		Assert.Equal(GameState.NONE, SnowBrawl.Instance.state);
	}

	[Fact]
	public void APickupGivesOneSnowballAndAThrowSpendsOne()
	{
		// Team 7 has a power stat of 100.
		ArcadeManager arcade = Match(7, 0);
		Calm(arcade);
		SnowBrawl.Instance.Pause();
		SBCharacterController me = arcade.me.GetComponent<SBCharacterController>();
		int before = me._bulletCount;
		// Items 100 and 101 are within reach of the fighter's feet, while 102 is far off in z.
		arcade.SpawnItem(100, arcade.me.transform.position + new Vector3(2, -1.8f, 0));
		arcade.SpawnItem(101, arcade.me.transform.position + new Vector3(1, -1.8f, 0));
		arcade.SpawnItem(102, new Vector3(-5, 0.5f, -2));
		// A single check takes one pickup even when two are in reach; here item 100 goes first.
		arcade.CheckSnowBallCollision();
		Assert.Equal(before + 1, me._bulletCount);
		Assert.Equal(new[] { 101, 102 }, arcade.items.Keys.Where(k => k >= 100).OrderBy(k => k));
		arcade.CheckSnowBallCollision();
		arcade.CheckSnowBallCollision();
		Assert.Equal(before + 2, me._bulletCount);
		Assert.Equal(new[] { 102 }, arcade.items.Keys.Where(k => k >= 100));

		SnowBrawl.Instance.Unpause();
		me._bulletCount = 0;
		// With no balls, pressing J does not start a throw.
		Host.Do("key:J:0.1", "wait:2");
		Assert.NotEqual(SBCharacterState.Shooting, me._characterState);
		Assert.Empty(Thrown(0));
		// After one pickup, J throws that ball: the count returns to 0 and one snowball appears
		// within 2 s.
		me.PickBullet(0);
		Host.Do("key:J:0.1");
		Assert.Equal(0, me._bulletCount);
		Assert.Equal(SBCharacterState.Shooting, me._characterState);
		Assert.Single(Step(2, () => Thrown(0)));
	}

	/// <summary>Stops the computer fighters (they stand where they are) and puts the player's fighter out of the pickups' reach.</summary>
	static void Calm(ArcadeManager arcade)
	{
		foreach (SBArcadePlayer p in arcade.recipients.Values) if (p != arcade.me) p.GetComponent<SBAIController>().Stop();
		arcade.me.transform.position = new Vector3(-5, 2.295379f, 4);
	}

	/// <summary>The snowballs in flight thrown by that fighter.</summary>
	static List<Projectile> Thrown(int id)
	{
		// Snowballs are matched by data.id, the throwing fighter's id, which is 0 for the player's
		// fighter here.
		return Engine.SceneObjects().Select(o => o.GetComponent<Projectile>()).Where(p => p != null && p.data.id == id).ToList();
	}

	/// <summary>Runs frames until the list is not empty (at most that long).</summary>
	static List<Projectile> Step(float seconds, Func<List<Projectile>> found)
	{
		// Steps one frame at a time until something is found or the time is up, so the returned
		// list can still be empty.
		for (float t = 0; t < seconds && found().Count == 0; t += Engine.FrameTime) Engine.Step();
		return found();
	}

	[Fact]
	public void TenGaugePointsFillThePowerGaugeAndThenKWithAThrowIsASuper()
	{
		ArcadeManager arcade = Match(7, 0); // power stat 100
		Calm(arcade);
		PowerGaugeController gauge = PowerGaugeController.GetInstance();
		SBCharacterController me = arcade.me.GetComponent<SBCharacterController>();
		me._bulletCount = 2;

		Input.SetKey(KeyCode.K, true);
		// With K held but an empty gauge, the throw is a normal one at power 20 and adds one tenth
		// to the gauge.
		Host.Do("key:J:0.1");
		Assert.Equal(0.1f, gauge.barValue, 3);
		Assert.Equal(new[] { 20f }, Step(2, () => Thrown(0)).Select(p => p.power));
		// Three seconds let the first ball clear before the super is thrown.
		Host.Do("wait:3");

		gauge.Reset();
		// Each Add fills a tenth of the gauge, so the tenth call fills it.
		for (int i = 0; i < 9; i++) gauge.Add();
		Assert.False(gauge.IsFull());
		gauge.Add();
		Assert.True(gauge.IsFull());
		Host.Do("key:J:0.1");
		Input.SetKey(KeyCode.K, false);
		List<Projectile> super = Step(2, () => Thrown(0));
		// A super is either one ball or a spread of three; spread balls and spiral balls carry 30
		// each, and a single plain ball carries 40.
		Assert.Contains(super.Count, new[] { 1, 3 });
		Assert.All(super, p => Assert.Equal(super.Count == 3 || p.isSpiral ? 30f : 40f, p.power));
		Assert.Equal(0, gauge.barValue);
		// The super empties the gauge and uses the second of the two balls.
		Assert.Equal(0, me._bulletCount);
	}

	[Fact]
	public void ThePlayersFighterAnswersTheArrowsJumpAndSwitchKeys()
	{
		ArcadeManager arcade = Match(7, 0);
		Calm(arcade);
		Transform me = arcade.me.transform;
		Vector3 start = me.position;
		Host.Do("key:RightArrow:1.5");
		// Holding the right arrow moves the fighter along +x while z stays within 0.01.
		Assert.True(me.position.x > start.x + 0.5f && Mathf.Abs(me.position.z - start.z) < 0.01f);
		Host.Do("key:DownArrow:1");
		// The down arrow moves the fighter toward −z.
		Assert.True(me.position.z < start.z - 0.5f);
		Host.Do("key:Space:0.2");
		Assert.True(me.position.y > start.y + 0.2f);
		Host.Do("wait:1");
		// After one second the jump has landed back at the starting height.
		Assert.Equal(start.y, me.position.y, 3);
		Assert.True(me.GetComponent<SBCharacterController>().IsGroundedWithTimeout());

		Host.Do("key:Tab");
		// Tab hands control to fighter 1; arcade.me now refers to that fighter, and the old one is
		// handed to the computer.
		Assert.Equal(1, arcade.me.data.id);
		Assert.True(me.GetComponent<SBAIController>().enabled);
		Assert.False(me.GetComponent<SBCharacterController>().isControllable);
		Assert.True(arcade.me.GetComponent<SBCharacterController>().isControllable);
	}
}
