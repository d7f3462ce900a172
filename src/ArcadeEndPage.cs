/*
 * Runs the arcade post-match screen, which moves through three panels. First a cutscene shows both
 * teams with win or defeat lines. After a win it goes to a stats screen for spending upgrade
 * points; after a loss it goes to a game-over screen that saves the score. Awake reads points,
 * score and team stats from ArcadeController, sizes the bars and wires the buttons while the
 * panels are still active, and Start sets up the cutscene and its Next button. ModBarValue keeps
 * the stats, pointsLeft, bar scales and button states in step, then writes them back to teamStats
 * and ArcadeController.
 */
using UnityEngine;
using System.Collections;

public class ArcadeEndPage : MonoBehaviour {
	TeamStats teamStats;

	public GameObject cutscene;
	public GameObject stats;
	public GameObject gameover;

	/// <summary>
	/// Upgrade points still to spend; each 0.1 step of a bar costs one point (val * 10).
	/// </summary>
	public float pointsLeft;
	/// <summary>
	/// Stats as they were when the screen opened; minus buttons cannot take a stat below these, so
	/// only points spent on this screen can be taken back.
	/// </summary>
	public float defaultHealth;
	public float defaultPower;
	public float defaultSpeed;
	public float health;
	public float power;
	public float speed;

	public TextMesh txtLeft;
	public TextMesh txtRight;

	int msgIndex;
	int msgID;

	void Awake () {
		// GameObject.Find only returns active objects, so both screens are looked up here before
		// the end of Awake deactivates them.
		gameover = GameObject.Find("GameOverScreen");
		stats = GameObject.Find("StatsScreen");

		pointsLeft = ArcadeController.GetInstance().points;
		teamStats = ArcadeController.GetInstance().stats;

		// Score is zero-padded to eight digits, e.g. 1234 shows as 00001234.
		gameover.transform.FindChild("txtScore").gameObject.GetComponent<TextMesh>().text = 
		string.Format("{0:00000000}", ArcadeController.GetInstance().score);

		// With no stats held by ArcadeController, a fresh TeamStats is filled for team 1 through
		// TeamStatsController.
		if (teamStats == null) {
			teamStats = new TeamStats();
			TeamStatsController.GetInstance().GetStats(1, ref teamStats);
		}

		defaultHealth = health = teamStats.health;
		defaultPower = power = teamStats.power;
		defaultSpeed = speed = teamStats.speed;

		TextMesh tms = GameObject.Find("txtPointsLeft").GetComponent<TextMesh>();
		tms.text = string.Format("{0:00}", pointsLeft);
		Transform t = GameObject.Find("healthBar").transform;
		Vector3 scale = t.localScale;
		// A stat of 0–100 maps to a bar scale of 0–1, e.g. health 60 gives scale.x 0.6;
		// ModBarValue relies on this when it adds val straight to the scale.
		scale.x = health * .01f;
		t.localScale = scale;
		t = GameObject.Find("powerBar").transform;
		scale = t.localScale;
		scale.x = power * .01f;
		t.localScale = scale;
		t = GameObject.Find("speedBar").transform;
		scale = t.localScale;
		scale.x = speed * .01f;
		t.localScale = scale;

		// Minus buttons only act while the stat is above its opening value.
		onButtonClick("btnHealthMinus", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			if (health > defaultHealth) {
				ModBarValue("Health", -.1f);
			}
		});

		onButtonClick("btnHealthPlus", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			ModBarValue("Health", .1f);
		});

		onButtonClick("btnPowerMinus", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			if (power > defaultPower) {
				ModBarValue("Power", -.1f);
			}
		});

		onButtonClick("btnPowerPlus", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			ModBarValue("Power", .1f);
		});

		onButtonClick("btnSpeedMinus", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			if (speed > defaultSpeed) {
				ModBarValue("Speed", -.1f);
			}
		});

		onButtonClick("btnSpeedPlus", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			ModBarValue("Speed", .1f);
		});

		// Confirm moves to the next stage and reloads the versus scene; Rematch below replays the
		// current stage instead.
		onButtonClick("btnConfirm", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			ArcadeController.GetInstance().NextStage();
			SceneController.getInstance().SetScene("arcadeVersus", 1);
		});

		onButtonClick("btnRematch", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			ArcadeController.GetInstance().RestartStage();
			SceneController.getInstance().SetScene("arcadeVersus", 1);
		});

		onButtonClick("btnExit", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			SceneController.getInstance().SetScene("screens", 1);
		});

		// Deactivated only after the buttons on them are wired, because onButtonClick finds
		// buttons by tag and that search skips inactive objects.
		stats.SetActive(false);
		gameover.SetActive(false);
	}

	/// <summary>
	/// Runs func once the current frame has finished; used so the stats buttons are changed after
	/// the frame in which the stats screen becomes active.
	/// </summary>
	IEnumerator endFrameCall (Func func) {
		yield return new WaitForEndOfFrame();

		func();
	}

	void Start () {
		DisplayController.GetInstance().Instantiate("Light Snow");
		DisplayController.GetInstance().Instantiate("MenuBg");

		cutscene = GameObject.Find("Cutscene");
		txtLeft = cutscene.transform.FindChild("txtLeft").GetComponent<TextMesh>();
		txtRight = cutscene.transform.FindChild("txtRight").GetComponent<TextMesh>();

		MovieClip leftMC = cutscene.transform.FindChild("Red Team").GetComponent<MovieClip>();
		MovieClip rightMC = cutscene.transform.FindChild("Blue Team").GetComponent<MovieClip>();


		leftMC.atlasName = SBHelper.GetInstance().GetShowAtlas(ArcadeController.GetInstance().teamID) + "Atlas";
		leftMC.InitDraw();
		leftMC.setPivot(Pivot.BOTTOM_LEFT);

		rightMC.atlasName = SBHelper.GetInstance().GetShowAtlas(ArcadeController.GetInstance().opponentTeamID) + "Atlas";
		rightMC.InitDraw();
		rightMC.setPivot(Pivot.BOTTOM_LEFT);
		// A negative x scale mirrors the right-hand team so the two teams face each other.
		rightMC.pivot.transform.localScale = new Vector3(-1, 1, 1);

		// The winning side shows frame 0 and the losing side frame 1.
		leftMC.gotoAndStop(Global.WON ? 0 : 1);
		rightMC.gotoAndStop(Global.WON ? 1 : 0);

		BgmController.GetInstance().StopBgm();
		if (Global.WON) {
			// Stage 6 gets the team's win message instead of a random one; the Next button also
			// treats a win there as the end and goes to the outro.
			if (ArcadeController.GetInstance().stage == 6) {
				txtLeft.text = ArcadeController.GetInstance().GetWinMsg(ArcadeController.GetInstance().teamID);
			}
			else {
				txtLeft.text = ArcadeController.GetInstance().GetRandomMsg(ArcadeController.GetInstance().teamID);
			}
			txtRight.text = ArcadeController.GetInstance().GetDefeatMsg(ArcadeController.GetInstance().opponentTeamID);

			SfxController.GetInstance().PlaySFX(TypeSFX.WIN, audio, 1f);
			Debug.Log("play win audio");
		}
		else {
			txtLeft.text = ArcadeController.GetInstance().GetDefeatMsg(ArcadeController.GetInstance().teamID);
			txtRight.text = ArcadeController.GetInstance().GetRandomMsg(ArcadeController.GetInstance().opponentTeamID);

			SfxController.GetInstance().PlaySFX(TypeSFX.LOSE, audio, 1f);
			Debug.Log("play lose audio");
		}

		onButtonClick("btnNext", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);

			if (Global.WON && ArcadeController.GetInstance().stage == 6) {
				SceneController.getInstance().SetScene("outro", 1);
				return;
			}

			cutscene.SetActive(false);
			// After a win, all minus buttons start disabled because nothing has been spent yet,
			// and the plus buttons are disabled too when there are no points.
			if (Global.WON) {
				stats.SetActive(true);
				StartCoroutine(endFrameCall(delegate() {
					DisableButton(GameObject.Find("btnHealthMinus").GetComponent<Button>());
					DisableButton(GameObject.Find("btnPowerMinus").GetComponent<Button>());
					DisableButton(GameObject.Find("btnSpeedMinus").GetComponent<Button>());

					if (pointsLeft == 0) {
						DisableAllButton("Plus");
					}
				}));
			}
			else {
				gameover.SetActive(true);

				// After a loss the score is saved; the callback calls GlobalDispatcher.Enable,
				// which removes a Disabler object if one is held.
				AccountController.getInstance().SaveArcade(ArcadeController.GetInstance().score, delegate (string data) {
					GlobalDispatcher.GetInstance().Enable();
				});
			}
		});
	}

	/// <summary>
	/// Moves one stat by val (±0.1 from the buttons), which is ±10 stat points clamped to 0–100,
	/// and charges or refunds val * 10 points. Example: health 50, pointsLeft 3, plus gives health
	/// 60, bar 0.5 to 0.6 and pointsLeft 2. Button and bar names are built from type, so type must
	/// be exactly "Health", "Power" or "Speed".
	/// </summary>
	void ModBarValue (string type, float val) {
		Button minus = GameObject.Find("btn" + type + "Minus").GetComponent<Button>();
		Button plus = GameObject.Find("btn" + type + "Plus").GetComponent<Button>();

		Transform tbar = GameObject.Find(type.ToLower() + "Bar").transform;
		TextMesh tms = GameObject.Find("txtPointsLeft").GetComponent<TextMesh>();

		switch (type) {
			case "Health":
				health += val * 100;
				if (health >= 100) {
					health = 100;
				}
				else if (health <= 0) {
					health = 0;
				}
				break;
			case "Speed":
				speed += val * 100;
				if (speed >= 100) {
					speed = 100;
				}
				else if (speed <= 0) {
					speed = 0;
				}
				break;
			case "Power":
				power += val * 100;
				if (power >= 100) {
					power = 100;
				}
				else if (power <= 0) {
					power = 0;
				}
				break;
		}

		// Lowering a stat frees a point, so its plus button comes back; the minus button is
		// disabled once the stat is back at its opening value.
		if (val < 0) {
			EnableButton(plus);

			switch (type) {
				case "Health":
					if (health <= defaultHealth) {
						DisableButton(minus);
					}
					break;
				case "Power":
					if (power <= defaultPower) {
						DisableButton(minus);
					}
					break;
				case "Speed":
					if (speed <= defaultSpeed) {
						DisableButton(minus);
					}
					break;
			}

			// With points at zero every plus button had been disabled; they come back now, except
			// for stats already at 100.
			if (pointsLeft == 0) {
				EnableAllButton("Plus");
			}
		}
		else if (val > 0) {
			if (pointsLeft <= 0) {
				return;
			}
			EnableButton(minus);
		}

		Vector3 scale = tbar.localScale;
		scale.x += val;
		pointsLeft -= val * 10;

		if (scale.x <= 0) {
			scale.x = 0;
			DisableButton(minus);
		}

		if (scale.x >= 1) {
			scale.x = 1;
			DisableButton(plus);
		}

		// Once points run out, all plus buttons are disabled and pointsLeft is floored at zero.
		if (pointsLeft <= 0) {
			DisableAllButton("Plus");
			pointsLeft = 0;
		}

		teamStats.health = health;
		teamStats.speed = speed;
		teamStats.power = power;

		tbar.localScale = scale;
		tms.text = string.Format("{0:00}", pointsLeft);

		// Convert.ToInt32 rounds to the nearest integer, so float drift from repeated 0.1 * 10
		// steps does not lose a point.
		ArcadeController.GetInstance().points = System.Convert.ToInt32(pointsLeft);
	}

	void DisableAllButton (string type) {
		DisableButton(GameObject.Find("btnHealth" + type).GetComponent<Button>());
		DisableButton(GameObject.Find("btnPower" + type).GetComponent<Button>());
		DisableButton(GameObject.Find("btnSpeed" + type).GetComponent<Button>());
	}

	/// <summary>
	/// Skips stats at 100 so the plus button of a full bar stays disabled.
	/// </summary>
	void EnableAllButton (string type) {
		if (health < 100) EnableButton(GameObject.Find("btnHealth" + type).GetComponent<Button>());
		if (power < 100) EnableButton(GameObject.Find("btnPower" + type).GetComponent<Button>());
		if (speed < 100) EnableButton(GameObject.Find("btnSpeed" + type).GetComponent<Button>());
	}

	/// <summary>
	/// isToggle doubles as the disabled flag; the early return makes repeated calls harmless.
	/// </summary>
	void DisableButton (Button btn) {
		if (btn.isToggle) return;

		Debug.Log("Disable " + btn.name);
		btn.isToggle = true;
		btn.SetToggle(true);
	}

	void EnableButton (Button btn) {
		if (!btn.isToggle) return;

		btn.SetToggle(false);
		btn.isToggle = false;
	}

	void Update () {
		
	}

	/// <summary>
	/// Sets onClick, replacing any earlier callback, on every active object tagged Button with a
	/// matching name; objects inactive at call time are not wired.
	/// </summary>
	void onButtonClick(string name, ButtonCallback callback) {
		foreach (GameObject item in GameObject.FindGameObjectsWithTag("Button")) {
			if (item.name == name) item.GetComponent<Button>().onClick = callback;
		}
	}
}
