/*
 * Drives a character by writing random decisions into its PlayerData. Every quarter second Step
 * counts down delays, may queue a throw and moves within the team's half. ReceiveUpdate then
 * copies action and state into SBCharacterController, fires, or handles death. The position is
 * never set directly: Update eases the transform toward correctPlayerPos. Init must run before
 * Start, which reads data for the starting position, and Run and Stop let ArcadeManager hand
 * control between this and the player.
 */
using UnityEngine;
using System.Collections;

public class SBAIController : MonoBehaviour {

	public PlayerData data;

	private float x;
	private float y;
	private Rect rect;
	private int actionDelay;
	private int moveDelay;
	/// <summary>
	/// The target Update lerps toward; the x and y fields mirror its x and z.
	/// </summary>
	private Vector3 correctPlayerPos = Vector3.zero;
	private float startTime;
	private SBCharacterController controllerScript;

	void Start ()
	{
		startTime = Time.time;
		
		// Controller
		controllerScript = GetComponent<SBCharacterController> ();
		
		// Update position for movement on different screen
		x = correctPlayerPos.x = data.x;
		// The y field stores the world z coordinate.
		y = correctPlayerPos.z = data.z;
	
		StartCoroutine (Step());
	}

	public void Run()
	{
		StopAllCoroutines ();
		StartCoroutine (Step ());
	}

	public void Stop()
	{
		StopAllCoroutines ();
	}

	void Update ()
	{
		// Covers a fixed fraction of the remaining gap each frame, about 8% at 60 fps (0.0167 ×
		// 5).
		transform.position = Vector3.Lerp (transform.position, correctPlayerPos, Time.deltaTime * 5);
	}

	public void Init(PlayerData data)
	{
		this.data = data;
		SetBounds (data.team);
	}
	
	public void ReceiveUpdate ()
	{
		if (SnowBrawl.Instance.state == GameState.END) {
			return;
		}
		if (SnowBrawl.Instance.state == GameState.PAUSE) {
			return;
		}
		
		// A throw in progress is not overwritten.
		if (controllerScript._characterState == SBCharacterState.Shooting) {
			return;
		}
		
		// Update state
		if (data.state == 5 && !controllerScript.HasBullet()) {
			data.state = 0;
		}
		if (data.action > 0 && !controllerScript.HasBullet()) {
			data.action = 0;
		}
		controllerScript._characterAction = (SBAction) data.action;
		controllerScript._characterState = (SBCharacterState)data.state;
		
		// Fix Y position
		if(data.y < 2.295379f) data.y = 2.295379f;
		
		// Sync position
		correctPlayerPos = new Vector3 (data.x, data.y, data.z);
		
		// Dead
		if (controllerScript._characterState != SBCharacterState.Dead && data.health <= 0) {
			controllerScript._characterState = SBCharacterState.Dead;
			PlayerDisplayController controller = gameObject.GetComponent<PlayerDisplayController> ();
			controller.Defeated (true);
			collider.enabled = false;
			Debug.Log ("Defeated ReceiveUpdate 1");
		} 
		// Shooting
		else { 
			if (controllerScript._characterAction == SBAction.Shoot) {
				if (controllerScript.HasBullet ()) {
					controllerScript.Fire (); 
					controllerScript.RemoveBullet ();
				} else {
					controllerScript.CancelFire ();
				}
			}
		}
	}

	/// <summary>
	/// This overload reads pos.y as world z.
	/// </summary>
	public void CorrectPlayerPos(Vector2 pos)
	{
		Vector3 coord = new Vector3 (pos.x, 2.295379f, pos.y);
		correctPlayerPos = coord;
		x = coord.x;
		y = coord.z;
	}

	public void CorrectPlayerPos(Vector3 pos)
	{
		pos.y = 2.295379f;
		correctPlayerPos = pos;
		x = pos.x;
		y = pos.z;
	}

	private void SetBounds(int team)
	{
		// Team 0 roams x -12 to 0, team 1 x 1 to 13, and both z -4 to 4.
		rect = new Rect (0, 0, 0, 0);
		if(team == 0) {
			rect.x = -12f;
		} else if (team == 1) {
			rect.x = 1;
		}
		rect.y = -4;
		rect.height = 8;
		rect.width = 12;
	}

	private void Shoot()
	{
		// Gives action 1 80% of the time, otherwise 1 to 4, since the int Range excludes 5.
		data.action = (Random.Range(0, 100) < 80) ? 1 : Random.Range(1, 5);
		data.state = 5;
	}

	private void Idle()
	{
		data.state = 0;
	}

	private bool Move()
	{
		if (data.action > 0) {
			return false;
		}
		
		// Move
		float angles = Random.Range (0f, 360f);
		// Half the time, when it has no bullets, it heads for a snowball on its own side; the last
		// match found sets the angle.
		if (Random.Range(0, 100) < 50 && controllerScript._bulletCount == 0) {
			// Search for snowball
			GameObject[] objs = GameObject.FindGameObjectsWithTag("Item");
			foreach (GameObject obj in objs) {
				if (controllerScript.data.team == 1) {
					if (obj.transform.position.x > 0) {
						// The angle of self minus item is negated below, so the step points toward
						// the item.
						angles = Mathf.Atan2 (transform.position.z - obj.transform.position.z, transform.position.x - obj.transform.position.x) * 180 / Mathf.PI;
					}
				} else {
					if (obj.transform.position.x < 0) {
						angles = Mathf.Atan2 (transform.position.z - obj.transform.position.z, transform.position.x - obj.transform.position.x) * 180 / Mathf.PI;
					}
				}
			}
		}
		
		float radianAngles = angles * Mathf.PI / 180;
		// Speed scales the step: at speed 100 a step is up to 5 units.
		float dist = Random.Range(0f, 5f) * (data.stats.speed * 0.01f);
		float dx = -Mathf.Cos (radianAngles) * dist;
		float dz = -Mathf.Sin (radianAngles) * dist;
		
		// Up
		x += dx; 
		y += dz;
		
		// Boundary
		if (x < rect.x) {
			x = rect.x; 
		} else if (x > rect.x + rect.width) { 
			x = rect.x + rect.width;
		}
		if (y < rect.y) { 
			y = rect.y; 
		} else if (y > rect.y + rect.height){
			y = rect.y + rect.height;
		}
		
		// Steps shorter than 3 units use state 1, longer ones state 3.
		if (dist < 3) {
			data.state = 1;
		} else {
			data.state = 3;
		}

		data.x = x;
		data.z = y;
		return true;
	}
	
	IEnumerator Step ()
	{
		while (true) {
			yield return new WaitForSeconds(0.25f);
			if (!SnowBrawl.Instance.isPause) {
				if (data.health > 0 && SnowBrawl.Instance.state != GameState.PAUSE) {
					actionDelay--;
					moveDelay--;
					
					// Action
					if (data.action == 1) {
						data.action = 0;
					}
					
					bool isMoved = false;
					if (actionDelay <= 0 && Random.Range(0, 100) > 70) {
						Shoot ();
					}
					if (moveDelay <= 0) {
						// Int Random.Range(0, 1) returns 0, so Move is attempted every tick.
						moveDelay = Random.Range(0, 1);
						isMoved = Move ();
					}
					
					// Shoot/IDLE
					if (!isMoved) {
						if (Random.Range(0, 100) > 70) {
							Shoot ();
						} else {
							Idle ();
						}
					}
					
					ReceiveUpdate ();
				}
			}
		}
	}
}
