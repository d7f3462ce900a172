/*
 * Holds the state of one match, online or arcade, and the match-wide operations that act on both
 * teams. EndGame takes a result code in the same form that GetWinner returns: -1 when team 0 is
 * ahead, 1 when the other team is, and 0 for a draw. It plays win or defeat on each player display
 * and three seconds later hands off to the HUD. RestartGame returns players, timer, power gauge
 * and music to their starting state. isOnline picks between the network and arcade managers
 * throughout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SnowBrawl : MonoBehaviour {
	private static SnowBrawl __instance;
	public int mapID;

	public GameState state;

	public bool isOnline;
	public bool isWon;
	public bool isPause;

	public Dictionary<int, PlayerDisplayController> myTeam = new Dictionary<int, PlayerDisplayController>();
	public Dictionary<int, PlayerDisplayController> otherTeam = new Dictionary<int, PlayerDisplayController>();

	public static SnowBrawl Instance {
		get {return __instance;}
	}

	private void Awake () {
		// Each new instance replaces the singleton, and Instance is null once the object is
		// destroyed.
		__instance = this;
	}

	private void OnDestroy () {
		__instance = null;
	}

	public void Pause () {
		isPause = true;
	}

	public void Unpause () {
		isPause = false;
	}

	/// <summary>
	/// -1 makes team 0 the winners and 1 makes team 1 the winners. Any other value is a draw, in
	/// which every living player wins and every downed player is shown defeated. On the losing
	/// side, players are knocked out only if time was still left on the timer; otherwise they are
	/// left as they are.
	/// </summary>
	public void EndGame (int winTeam) {
		TimerController.Instance.pause = true;
		state = GameState.END;

		int team;

		// Both dictionaries get the same treatment; a player's side comes from its own data.team,
		// not from which dictionary holds it.
		if (winTeam == -1) {
			team = 0;
			foreach (KeyValuePair<int, PlayerDisplayController> kv in myTeam) {
				PlayerDisplayController pdc = kv.Value;

				if (pdc.data.team == 0) {
					if (pdc.data.health > 0) {
						pdc.Win();
					}
				} else {
					if (TimerController.Instance.timer > 0) {
						pdc.life.value = 0;
						pdc.Defeated (true);
					}
				}
			}

			foreach (KeyValuePair<int, PlayerDisplayController> kv in otherTeam) {
				PlayerDisplayController pdc = kv.Value;

				if (pdc.data.team == 0) {
					if (pdc.data.health > 0) {
						pdc.Win();
					}
				} else {
					if (TimerController.Instance.timer > 0) {
						pdc.life.value = 0;
						pdc.Defeated (true);
					}
				}
			}
		}
		else if (winTeam == 1) {
			team = 1;
			foreach (KeyValuePair<int, PlayerDisplayController> kv in myTeam) {
				PlayerDisplayController pdc = kv.Value;

				if (pdc.data.team == 1) {
					if (pdc.data.health > 0) {
						pdc.Win();
					}
				} else {
					if (TimerController.Instance.timer > 0) {
						pdc.life.value = 0;
						pdc.Defeated (true);
					}
				}
			}

			foreach (KeyValuePair<int, PlayerDisplayController> kv in otherTeam) {
				PlayerDisplayController pdc = kv.Value;

				if (pdc.data.team == 1) {
					if (pdc.data.health > 0) {
						pdc.Win();
					}
				} else {
					if (TimerController.Instance.timer > 0) {
						pdc.life.value = 0;
						pdc.Defeated (true);
					}
				}
			}
		}
		else {
			team = 2;
		}

		if (team == 2) {
			foreach (KeyValuePair<int, PlayerDisplayController> kv in myTeam) {
				PlayerDisplayController pdc = kv.Value;

				if (pdc.data.health > 0) {
					pdc.Win();
				} else {
					pdc.life.value = 0;
					pdc.Defeated (true);
				}
			}

			foreach (KeyValuePair<int, PlayerDisplayController> kv in otherTeam) {
				PlayerDisplayController pdc = kv.Value;

				if (pdc.data.health > 0) {
					pdc.Win();
				} else {
					pdc.life.value = 0;
					pdc.Defeated (true);
				}
			}
		}


		// The HUD is called 3 seconds later; offline, ShowCutscene's win flag is true only when
		// winTeam is -1.
		StartCoroutine(DelayCall(3f, delegate() {
			if (isOnline) {
				HUDController.GetInstance().ShowEndScreen(NetworkManager.Instance.isMaster, winTeam);
			}
			else {
				HUDController.GetInstance().ShowCutscene(winTeam == 0 ? false : (winTeam == -1), ArcadeController.GetInstance().teamID);
			}
		}));
	}

	IEnumerator DelayCall (float val, Func callback) {
		yield return new WaitForSeconds(val);
		callback();
	}

	public void CountDown () {
		HUDController.GetInstance().HideEndScreen();

		// A throwaway object hosts the countdown and is destroyed by the animation's completion
		// callback.
		GameObject goDummy = new GameObject("countdown");
		CountdownController cdc = goDummy.AddComponent<CountdownController>();
		cdc.transform.position = new Vector3(0, 15f, .5f);
		cdc.AnimateCountDown(delegate() {
			Destroy(goDummy);
		});
	}

	/// <summary>
	/// Health goes back to 100 both in the manager's PlayerData dictionary and on each
	/// Player-tagged object's components. Online players and AI players are also moved back to
	/// their team slot positions.
	/// </summary>
	public void RestartGame () {
		state = GameState.GAME;
		Dictionary<int, PlayerData> teams;

		if (isOnline) {
			teams = PlayerManager.Instance.players;
		}
		else {
			teams = ArcadeManager.Instance.players;
		}

		foreach (KeyValuePair<int, PlayerData> kv in teams) {
			kv.Value.health = 100;
		}

		GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject g in gos) {
			if (isOnline) {
				SBPlayerNetwork spn = g.GetComponent<SBPlayerNetwork>();
				g.GetComponent<PlayerData>().health = 100f;
				spn.data.health = 100f;
				Global.SEND_END = false;
				spn.CorrectPlayerPos(SBHelper.GetInstance().GetTeamPos(spn.data.teamSlotID));
			}

			g.GetComponent<SBCharacterController>().data.health = 100f;
			g.GetComponent<PlayerDisplayController>().life.value = 100;
			g.GetComponent<SBCharacterController>()._characterState = SBCharacterState.Idle;
			g.GetComponent<PlayerDisplayController>().ResetKey();
			g.GetComponent<PlayerDisplayController>().Idle();
			g.GetComponent<PlayerDisplayController>().avatar.movieClip.gotoAndStop(0);

			SBAIController sac = g.GetComponent<SBAIController>();
			if (sac != null) {
				sac.CorrectPlayerPos(SBHelper.GetInstance().GetTeamPos(sac.data.teamSlotID));
			}

			g.GetComponent<PlayerData>().collider.enabled = true;
		}

		PowerGaugeController.GetInstance().Reset();

		TimerController.Instance.Reset();

		if (isOnline) {
			HUDController.GetInstance().HideEndScreen();
		}

		int mapID;

		// Online, the map id comes from the network manager; offline it follows the opponent team.
		// The map's music is then restarted.
		if (isOnline) {
			mapID = NetworkManager.Instance.mapID;
		}
		else {
			mapID = SBHelper.GetInstance().GetMapID(ArcadeController.GetInstance().opponentTeamID);
		}

		BgmController.GetInstance().PlayBgm(SBHelper.GetInstance().GetMapBGM(mapID), 1f);
	}

	public void StartGame () {
		state = GameState.GAME;
	}

	/// <summary>
	/// Counts living players per team: team 0 toward -1 and any other team toward 1. A tie is
	/// settled by summed health, and equal sums give 0. Example: team 0 alive at 30 and 40 and team
	/// 1 alive at 50 and 10 gives counts 2–2, sums 70 vs 60, result -1. Downed players are forced
	/// into their defeated display along the way.
	/// </summary>
	public int GetWinner () {
		Dictionary<int, PlayerData> players = isOnline ? PlayerManager.Instance.players : ArcadeManager.Instance.players;
		int winner = 0;

		int hTeam = 0;
		int gTeam = 0;
		int loser = 0;

		foreach (KeyValuePair<int, PlayerData> kv in players) {
			PlayerData data = kv.Value;

			if (data.health > 0) {
				if (data.team == 0) {
					gTeam++;
				}
				else {
					hTeam++;
				}
			}
			else if (isOnline) {
				SBPlayerNetwork spn = PlayerManager.Instance.GetRecipient(data.id);
				if (spn != null) {
					PlayerDisplayController pdc = spn.GetComponent<PlayerDisplayController>();
					pdc.life.value = 0;
					pdc.Defeated (true);
				}
			}
			else {
				SBArcadePlayer sap = ArcadeManager.Instance.recipients[data.id];
				if (sap != null) {
					PlayerDisplayController pdc = sap.GetComponent<PlayerDisplayController>();
					pdc.life.value = 0;
					pdc.Defeated (true);
				}
			}
		}

		if (gTeam > hTeam) {
			winner = -1;
			Debug.Log("End " + gTeam + " == " + hTeam);
		}
		else if (gTeam < hTeam) {
			winner = 1;
			Debug.Log("End " + gTeam + " == " + hTeam);
		}
		else {
			float gTeamScore = 0;
			float hTeamScore = 0;
			foreach (KeyValuePair<int, PlayerData> kv in players) {
				PlayerData data = kv.Value;

				if (data.team == 0) {
					gTeamScore += data.health;
				}
				else {
					hTeamScore += data.health;
				}
			}

			if (gTeamScore > hTeamScore) {
				winner = -1;
			}
			else if (gTeamScore < hTeamScore) {
				winner = 1;
			}
			else {
				winner = 0;
			}
		}

		return winner;
	}

	/// <summary>
	/// Ownership and team checks go to the network or arcade manager depending on isOnline.
	/// </summary>
	public bool isMine (int id) {
		if (isOnline) {
			return NetworkManager.Instance.isMine(id);
		}
		else {
			return ArcadeManager.Instance.isMine(id);
		}
	}

	public bool isTeamMate (int team) {
		if (isOnline) {
			return PlayerManager.Instance.me.data.team == team;
		}
		else {
			return ArcadeManager.Instance.me.data.team == team;
		}
	}
}
