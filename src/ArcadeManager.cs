/*
 * Runs an arcade snowball match with three characters per side. The player controls one character
 * on team 0, and AI drives the other five. Awake registers the static instance and activates
 * ArcadeController. Start spawns everyone and begins a quarter-second Step loop that tops up
 * snowballs on each side and lets a living character within reach collect one. Characters are
 * tracked by id in players, recipients and the team maps, and team 0 holds ids 0 to 2, so
 * charIndex is also the id of the controlled character. SwitchCharacter and SendKill move control
 * between teammates, while RespawnOtherPlayer and DestroyOtherPlayer add and remove opponents
 * during play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class ArcadeManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null outside this component's
	/// lifetime.
	/// </summary>
	private static ArcadeManager instance;
	
	/// <summary>
	/// Arena limits; RandomWorldLeft and RandomWorldRight derive snowball spawn bands from these
	/// four values.
	/// </summary>
	public float minX = -14;
	public float maxX = 14;
	public float minZ = -4;
	public float maxZ = 4;
	public GameObject playerPrefab;
	public GameObject ammoPrefab;

	public Camera cam;
	public int charIndex;
	public GUISkin sfsSkin;

	private ArcadeController _ctrl;
	private GameObject playerObj;
	
	public Dictionary<int, GameObject> items = new Dictionary<int, GameObject>();
	public Dictionary<int, PlayerData> players = new Dictionary<int, PlayerData>();
	public Dictionary<int, PlayerData> myTeam = new Dictionary<int, PlayerData>();
	public Dictionary<int, PlayerData> otherTeam = new Dictionary<int, PlayerData>();
	/// <summary>
	/// Keyed by PlayerData.id; SwitchCharacter indexes it by charIndex, which relies on the local
	/// team holding ids 0, 1 and 2.
	/// </summary>
	public Dictionary<int, SBArcadePlayer> recipients = new Dictionary<int, SBArcadePlayer>();

	public SBArcadePlayer me;
	/// <summary>
	/// False for one second after the scene starts and after each switch; only a forced switch
	/// ignores it.
	/// </summary>
	private bool canSwitch;
	private int spawnDelay;
	/// <summary>
	/// Incremented before each spawn, so item keys start at 1 and each snowball gets a new key.
	/// </summary>
	private int snowBallID;

	public static ArcadeManager Instance {
		get {
			return instance;
		}
	}

	void OnDestroy ()
	{
		instance = null;
	}

	void Awake ()
	{
		instance = this;
		_ctrl = ArcadeController.GetInstance ();
		_ctrl.active = true;
	}

	void Start () 
	{
		SpawnPlayers();
		
		StartCoroutine(Step());
		// Step is started by reference and runs for the whole scene; this coroutine only unlocks
		// switching after a second.
		StartCoroutine("SwitchDelay");
	}

	void Update ()
	{
		// Update status bullet
		BulletDisplayController.Step();
		
		// Update pivot panel facing front
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Pivot");
		// Turns every tagged object to the camera's forward direction each frame, so flat panels
		// stay facing the viewer.
		foreach (GameObject obj in objs) {
			obj.transform.rotation = Quaternion.LookRotation(cam.transform.forward);
		}
		
		// Update projectile panel facing front
		GameObject[] prjs = GameObject.FindGameObjectsWithTag("Projectile");
		foreach (GameObject prj in prjs) {
			prj.transform.rotation = Quaternion.LookRotation(cam.transform.forward);
		}
		
		// Update item panel facing front
		GameObject[] itms = GameObject.FindGameObjectsWithTag("Item");
		foreach (GameObject itm in itms) {
			itm.transform.rotation = Quaternion.LookRotation(cam.transform.forward);
		}
	}
	
	IEnumerator Step()
	{
		while (true) {
			// Snowball spawning and pickup are paced by this quarter-second interval rather than
			// by frames.
			yield return new WaitForSeconds(0.25f);
			if (!SnowBrawl.Instance.isPause) {
				if(SnowBrawl.Instance.state != GameState.END && SnowBrawl.Instance.state != GameState.PAUSE) {
					// Snowball spawn delay
					SpawnSnowBalls();
					
					// Check snowball contact
					CheckSnowBallCollision();
				}
	        }
		}
	}

	public void SpawnSnowBalls()
	{
		// Starts at 0, so the first tick drops it to -1 and spawns at once; after that it is reset
		// to 2 or 3, giving a batch every 3 or 4 ticks.
		spawnDelay--;
		
		int leftCount = 0;
		int rightCount = 0;
		
		// Counts existing snowballs per half of the arena by the sign of x; an x of exactly 0
		// counts as right.
		foreach (KeyValuePair<int, GameObject> kv in items) {
			var obj = kv.Value;
			Vector3 pos = obj.transform.position;
			if (pos.x < 0) {
				leftCount++;
			} else {
				rightCount++;
			}
		}
			
		if(spawnDelay < 0) {
			
			// Snowball spawn loop
			spawnDelay = Random.Range(2, 4);
			
			int size = Random.Range(2, 4);
			// Each pass adds at most one ball per side and then counts it, so a side stops at 6;
			// example: 5 left and 2 right with size 3 spawns 1 left and 3 right.
			for(var i = 0; i < size; i++)
			{
				if(leftCount < 6) {
					var spawnPos = this.RandomWorldLeft();
					SpawnItem(++snowBallID, spawnPos);
				}
				
				if(rightCount < 6) {
					var spawnPos = this.RandomWorldRight();
					SpawnItem(++snowBallID, spawnPos);
				}
				
				// Increase count
				leftCount++;
				rightCount++;
			}
		}
	}
	
	public void CheckSnowBallCollision()
	{
		foreach (KeyValuePair<int, GameObject> kv0 in items) {
			var item = kv0.Value;
			
			// Check collision snow ball
			foreach(KeyValuePair<int, SBArcadePlayer> kv in recipients)
			{
				var brecipient = kv.Value;
				if (brecipient.data.health > 0) {
					if (IsClose (brecipient.transform, item.transform)) {
						// Add snow ball
						brecipient.GetComponent<SBCharacterController>().PickBullet(0);
						
						// Destroy snow ball
						RemoveItem(kv0.Key);
						// Returning right after RemoveItem limits pickups to one per tick and
						// stops enumerating items once the dictionary has changed, which would
						// otherwise throw.
						return;
					}
				}
			}
		}
	}

	private IEnumerator SwitchDelay()
	{
		yield return new WaitForSeconds (1);
		canSwitch = true;
	}

	public void SwitchCharacter(bool forceSwitch = false)
	{
		if (!canSwitch && !forceSwitch) return;
		
		// Pick next character
		const int maxLoop = 3;
		// Steps through ids 0, 1, 2 at most three times and stops at the first living character;
		// if all are dead, charIndex wraps back to where it started.
		for(int i=0; i<maxLoop; i++) {
			if (++charIndex > 2) charIndex = 0;
			if(recipients [charIndex].data.health > 0) break;
		}

		Debug.Log ("Switch char " + charIndex);
		// The outgoing character becomes AI-driven, and its AI target is reset to where it stands
		// so the Update lerp does not pull it back to an old target.
		me.GetComponent<SBCharacterController> ().isControllable = false;
		me.GetComponent<SBAIController> ().CorrectPlayerPos (me.transform.position);
		me.GetComponent<SBAIController> ().enabled = true;
		me.GetComponent<SBAIController> ().Run ();
		me.GetComponent<PlayerDisplayController> ().HideIndicator ();

		// The incoming character takes input, and its AI coroutines are halted so they do not
		// compete with the player.
		me = recipients [charIndex];
		me.GetComponent<SBCharacterController> ().isControllable = true;
		me.GetComponent<SBAIController> ().enabled = false;
		me.GetComponent<SBAIController> ().Stop ();
		me.GetComponent<PlayerDisplayController> ().ViewIndicator (charIndex);

		canSwitch = false;
		// The delay is started by name, so the earlier one is stopped and a full second must pass.
		StopCoroutine ("SwitchDelay");
		StartCoroutine ("SwitchDelay");
	}

	public void SendDamage(int id, float damage)
	{

	}

	public void SendKill(int id)
	{
		// Only the death of the controlled character forces a switch, bypassing the one-second
		// lock.
		if (isMine (id)) {
			SwitchCharacter (true);
		}
	}

	public void SpawnItem(int id, Vector3 pos)
	{
		GameObject item = Instantiate (ammoPrefab) as GameObject;
		item.transform.position = pos;
		items [id] = item;
	}
	
	public void RemoveItem(int id)
	{
		// Unknown ids are ignored, so a second removal of the same id does nothing.
		if (items.ContainsKey(id)) {
			Destroy (items [id]);
			items.Remove (id);
		}
	}


	// ---------------------------
	// MARK: SPAWN PLAYERS
	// ---------------------------
	public GameObject SpawnPlayer(PlayerData data)
	{
		// The local character is controllable from the start; its AI is added but disabled so
		// SwitchCharacter can hand it over later.
		me = AddPlayer(data);
		me.GetComponent<SBCharacterController>().isControllable = true;

		// Set Team
		myTeam.Add(data.id, data);

		// AI Controller
		SBAIController ai = me.gameObject.AddComponent ("SBAIController") as SBAIController;
		ai.Init(data);
		ai.enabled = false;

		return me.gameObject;
	}
	
	public GameObject SpawnOtherPlayer(PlayerData data)
	{
		SBArcadePlayer player = AddPlayer(data);
		player.GetComponent<SBCharacterController>().isControllable = false;
		
		// Special char
		if(data.charSlotID == 28) {
			player.gameObject.AddComponent("SBAIceKing");
		}
		
		// Set Team
		if(data.team == 0) {
			// Team 0 goes to myTeam and any other team value to otherTeam; Add throws on a
			// duplicate id, so a respawned opponent must first be removed by DestroyOtherPlayer.
			myTeam.Add(data.id, data);
		} else {
			otherTeam.Add(data.id, data);
		}

		// AI Controller
		SBAIController ai = player.gameObject.AddComponent ("SBAIController") as SBAIController;
		ai.Init(data);
		
		return player.gameObject;
	}

	private SBArcadePlayer AddPlayer(PlayerData data)
	{
		Quaternion rot = Quaternion.identity;
		// Team 0 is turned +90 degrees about the vertical axis and team 1 -90; any other team
		// keeps the identity rotation.
		if (data.team == 0) {
			rot = Quaternion.Euler(Vector3.up * 90);
		} else if (data.team == 1) {
			rot = Quaternion.Euler(Vector3.up * -90);
		}
		
		// The 2D slot coordinate's y becomes world z, and the height is the same value
		// SBAIController clamps to.
		Vector2 coord = SBHelper.GetInstance().GetTeamPos(data.teamSlotID);
		data.y = 2.295379f;
		data.x = coord.x;
		data.z = coord.y;
		Vector3 pos = new Vector3(data.x, data.y, data.z);

		GameObject obj = Instantiate (playerPrefab, pos, rot) as GameObject;
		SBArcadePlayer c = obj.GetComponent<SBArcadePlayer> ();

		c.gameObject.GetComponent<PlayerDisplayController> ().data = data;
		SBCharacterController ctrlScript = c.gameObject.GetComponent<SBCharacterController> ();
		ctrlScript.enabled = true;
		ctrlScript.data = data;
		c.data = data;

		// Indexer assignment, so adding an id again after a respawn overwrites the entry instead
		// of throwing.
		players [data.id] = c.data;
		recipients [data.id] = c;

		return c;
	}

	// Use this for initialization
	void SpawnPlayers () 
	{
		int teamID = ArcadeController.GetInstance().teamID;
		int oppTeamID = ArcadeController.GetInstance().opponentTeamID;
		
		// Get preset characters
		int[] teamChars = SBHelper.GetInstance().GetShowCharacters(teamID);
		TeamStats teamStats = ArcadeController.GetInstance().stats;
		
		// Get opponent stats
		TeamStats oppTeamStats = TeamStatsController.GetInstance().GetStats(oppTeamID);
		
		// Opponents grow with the stage: at stage 2, health 50 becomes 52, and power and speed
		// rise by 2 as well.
		int stage = ArcadeController.GetInstance().stage;
		oppTeamStats.health += stage;
		oppTeamStats.power += stage;
		oppTeamStats.speed += stage;
		
		SnowBrawl scene = SnowBrawl.Instance;
		PlayerData data;
		
		// My team
		data = new PlayerData();
		data.isMaster = true;
		data.id = 0;
		data.team = 0;
		data.teamSlotID = 0;
		// teamChars needs at least three entries; ids and team slots run 0 to 5 across both teams.
		data.charSlotID = teamChars[0];
		data.stats = teamStats;
		data.name = SBHelper.GetInstance().GetName(data.charSlotID);
		
		GameObject o1 = SpawnPlayer(data);
		scene.myTeam.Add(data.id, o1.GetComponent<PlayerDisplayController>());
		
		data = new PlayerData();
		data.isAi = true;
		data.id = 1;
		data.team = 0;
		data.teamSlotID = 1;
		data.charSlotID = teamChars[1];
		data.stats = teamStats;
		data.name = SBHelper.GetInstance().GetName(data.charSlotID);
		
		GameObject o2 = SpawnOtherPlayer(data);
		scene.myTeam.Add(data.id, o2.GetComponent<PlayerDisplayController>());
		
		data = new PlayerData();
		data.isAi = true;
		data.id = 2;
		data.team = 0;
		data.teamSlotID = 2;
		data.charSlotID = teamChars[2];
		data.stats = teamStats;
		data.name = SBHelper.GetInstance().GetName(data.charSlotID);
		
		GameObject o3 = SpawnOtherPlayer(data);
		scene.myTeam.Add(data.id, o3.GetComponent<PlayerDisplayController>());
		
		// Opposite team
		teamChars = SBHelper.GetInstance().GetShowCharacters(oppTeamID);
		
		data = new PlayerData();
		data.isAi = true;
		data.id = 3;
		data.team = 1;
		data.teamSlotID = 3;
		data.charSlotID = teamChars[0];
		data.stats = oppTeamStats;
		data.name = SBHelper.GetInstance().GetName(data.charSlotID);
		
		GameObject o4 = SpawnOtherPlayer(data);
		scene.otherTeam.Add(data.id, o4.GetComponent<PlayerDisplayController>());
		
		data = new PlayerData();
		data.isAi = true;
		data.id = 4;
		data.team = 1;
		data.teamSlotID = 4;
		data.charSlotID = teamChars[1];
		data.stats = oppTeamStats;
		data.name = SBHelper.GetInstance().GetName(data.charSlotID);
		
		GameObject o5 = SpawnOtherPlayer(data);
		scene.otherTeam.Add(data.id, o5.GetComponent<PlayerDisplayController>());
		
		data = new PlayerData();
		data.isAi = true;
		data.id = 5;
		data.team = 1;
		data.teamSlotID = 5;
		data.charSlotID = teamChars[2];
		data.stats = oppTeamStats;
		data.name = SBHelper.GetInstance().GetName(data.charSlotID);
		
		GameObject o6 = SpawnOtherPlayer(data);
		scene.otherTeam.Add(data.id, o6.GetComponent<PlayerDisplayController>());
	}
	
	public GameObject RespawnOtherPlayer(PlayerData data)
	{
		SnowBrawl scene = SnowBrawl.Instance;
		// Restores full health and neutral action and state before the same id is spawned again.
		data.health = 100;
		data.alive = 1;
		data.action = 0;
		data.state = 0;

		GameObject o = SpawnOtherPlayer(data);
		scene.otherTeam[data.id] = o.GetComponent<PlayerDisplayController>();

		return scene.otherTeam[data.id].gameObject;
	}

	public void DestroyOtherPlayer(PlayerData data)
	{
		GameObject go = recipients [data.id].gameObject;
		Destroy(go.GetComponent<PlayerDisplayController> ().shadow.gameObject);
		Destroy(go);

		// Removing the id from recipients keeps the pickup check and SwitchCharacter from reaching
		// the destroyed object.
		recipients.Remove (data.id);
		players.Remove (data.id);
		otherTeam.Remove (data.id);
		
		SnowBrawl scene = SnowBrawl.Instance;
		scene.otherTeam.Remove(data.id);
	}

	// ---------------------------
	// MARK: UTILITIES
	// ---------------------------
	public Vector3 RandomWorldLeft()
	{
		// With the default limits this gives x in [-11, -10] and z in [-2, 2].
		float x = Random.Range(minX + 3, minX + 4);
		float z = Random.Range(minZ + 2, maxZ - 2);
		float y = 0.5f;
		return new Vector3 (x, y, z);
	}

	public Vector3 RandomWorldRight()
	{
		// With the default limits this gives x in [9, 10] and the same z band as the left side.
		float x = Random.Range (maxX - 5, maxX - 4);
		float z = Random.Range (minZ + 2, maxZ - 2);
		float y = 0.5f;
		return new Vector3 (x, y, z);
	}

	public bool IsClose(Transform a, Transform b)
	{
		// Uses 3D distance, so height counts: a snowball at y 0.5 and a character at 2.295379
		// differ by about 1.8, which leaves roughly 2.4 units of horizontal reach.
		return Vector3.Distance (a.position, b.position) <= 3f;
	}

	public bool isMine(int id)
	{
		// Holds because the local team's ids are 0, 1 and 2, the same range SwitchCharacter keeps
		// charIndex in.
		return id == charIndex;
	}

	public bool isOpponent(int team)
	{
		return team == 1;
	}
}
