/*
 * Synchronises one player over the SmartFoxServer 2X client API (Sfs2X). The local player's state
 * is packed by ToSFSObject and sent through NetworkManager from FixedUpdate at most every
 * sendingPeriod. Incoming PlayerData is applied in ReceiveUpdate. Remote players keep
 * SBCharacterController enabled but not controllable, so their position comes from Update lerping
 * toward correctPlayerPos, while the controller only animates from the received state and action.
 * For the creator, ReceiveUpdate also detects a team with no living players and sends the end-game
 * message once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class SBPlayerNetwork : MonoBehaviour {
    public SBCharacterController controllerScript;
    public PlayerDisplayController displayScript;
    private PlayerData iData;
    
    /// <summary>
    /// Set by each Awake, so GetInstance returns the most recently awoken player.
    /// </summary>
    private static SBPlayerNetwork __instance;
    public static SBPlayerNetwork GetInstance()
    {
        return __instance;
    }
    
    // The target we are supposed to be
    private Vector3 correctPlayerPos = Vector3.zero; 
    private Quaternion correctPlayerRot = Quaternion.identity; 

    /// <summary>
    /// Minimum accumulated time between outgoing updates.
    /// </summary>
    public static readonly float sendingPeriod = 0.1f; 
    private float timeLastSending;
    private bool send = false;

    public PlayerData data {
        get; 
        private set;
    }

    /// <summary>
    /// Shared result object for FromSFSObject; every call overwrites the same instance.
    /// </summary>
    private static PlayerData _tmpData = new PlayerData();

	private int _counter;
	private double timeStamp;

	private float startTime;

	public bool isSendEnd;

    private void Awake() {
    	startTime = Time.time;
		__instance = this;
        controllerScript = GetComponent(typeof(SBCharacterController)) as SBCharacterController as SBCharacterController;
        displayScript = GetComponent(typeof(PlayerDisplayController)) as PlayerDisplayController;
        iData = GetComponent(typeof(PlayerData)) as PlayerData;
        
        Transform transform = this.transform.FindChild("stats");
    }
    
    /// <summary>
    /// Copies identity and selection into the local PlayerData, keeps the passed object as data,
    /// and snaps to the team slot position.
    /// </summary>
    public void SetData(PlayerData data) {
    	iData.init(data);
		iData.charSlotID = data.charSlotID;
		iData.teamSlotID = data.teamSlotID;
		Debug.Log("Set Data " + data.teamSlotID);
        iData.characterSelected = data.characterSelected;
        iData.teamSelected = data.teamSelected;
    	this.data = data;
    	CorrectPlayerPos(SBHelper.GetInstance().GetTeamPos(data.teamSlotID));

        controllerScript = GetComponent(typeof(SBCharacterController)) as SBCharacterController as SBCharacterController;
        controllerScript.data = data;
    	
    	// Both paths enable the controller; only remote players lose control, so they animate but
    	// never move themselves.
    	if(NetworkManager.Instance.isMine(data.id))
			controllerScript.enabled = true;
		else {
			controllerScript.enabled = true;
	    	controllerScript.isControllable = false;
		}	
    }
    
    public void ReceiveUpdate(PlayerData data) {
    	// DIE
    	if(displayScript.key != 6 && data.health <= 0) {
    		controllerScript._characterState = SBCharacterState.Dead;
    		displayScript.life.value = 0;
			displayScript.Defeated(true);
			collider.enabled = false;
			Debug.Log("Defeated ReceiveUpdate 1, " + data.id);
    	}
    	
    	// Health is copied before the death check below, which can return early.
    	iData.health = data.health;
		this.data.update(data);
		var passedTime = Time.time - startTime;
		if(passedTime > 2) {
			// Only the creator checks, only after 2 s from Awake, and Global.SEND_END keeps the
			// end message to one send.
			if(!Global.SEND_END && Global.CREATOR) {
				int left = 0;
				int right = 0;
				var players = PlayerManager.Instance.players;
				// Counts living players per team; if the left team has none it is reported first,
				// otherwise an empty right team is.
				foreach(KeyValuePair<int, PlayerData> item in players)
	            {
	                var player = item.Value;
	                if(player.health > 0) {
						if(player.team == 0) {
							left++;
						} else {
							right++;
						}
					}
	            }
	            if(left == 0) {
	            
					Global.SEND_END = true;
					Debug.Log("EndGame ReceiveUpdate Left, " + this.data.id + ", " + this.data.health);
					NetworkManager.Instance.SendEndGame();
	            } else if(right == 0) {
	            	
					Global.SEND_END = true;
	            	Debug.Log("EndGame ReceiveUpdate Right, " + this.data.id + ", " + this.data.health);
					NetworkManager.Instance.SendEndGame();
	            }
            }
		}
		// Once Dead, only the life bar is zeroed; state and position updates stop.
		if(controllerScript._characterState == SBCharacterState.Dead) {
			displayScript.life.value = 0;
			return;
		}
    	displayScript.life.value = data.health;
    	
    	// A shot in progress keeps its local state until its animation finishes, so incoming state
    	// cannot cut it short.
    	if(controllerScript._characterState == SBCharacterState.Shooting) return;

		iData.state = data.state;
		iData.action = data.action;

		controllerScript._characterState = (SBCharacterState) data.state;
		controllerScript._characterAction = (SBAction) data.action;
		
		
		// Raises any lower y to this floor, changing the incoming data object itself.
		if(data.y < 2.295379f)
			data.y = 2.295379f;
		
    	correctPlayerPos = new Vector3(data.x, data.y, data.z);
		
    	// A received Shoot runs the shot only if a bullet is held; otherwise the state is reset
    	// through CancelFire.
    	if(controllerScript._characterAction == SBAction.Shoot) {
			if(controllerScript.HasBullet()) {
				controllerScript.Fire();
				controllerScript.RemoveBullet();
			}
			else
				controllerScript.CancelFire();
		}
    }

    /// <summary>
    /// Sending in FixedUpdate begins only after this sets send.
    /// </summary>
    private void StartSendUpdate(){
    	send = true;
    }

    /// <summary>
    /// AI-flagged players and ended games send nothing.
    /// </summary>
    private void FixedUpdate()
    {
		if(data.isAi) return;
		if(SnowBrawl.Instance.state == GameState.END) return; // End game
		if(send) {
			SendUpdate();
		}
    }

    private void SendUpdate()
    {
    	// The call that finds the total at or above sendingPeriod sends and resets without adding,
    	// so a send happens about every sendingPeriod plus one fixed step.
    	if (this.timeLastSending >= sendingPeriod) {
    		
			// While a shot is already running, action 0 is sent so the shot is not reported again.
			if(!controllerScript.isFired)
				data.action = (int) controllerScript._characterAction;
			else 
				data.action = 0;
	     	
	    	NetworkManager.Instance.SendUpdate(this);
		    // Marks the local shot as fired after sending, which sets the 0 action for later
		    // sends.
		    if(controllerScript._characterAction == SBAction.Shoot) {
					controllerScript.Fire();
			}
    		this.timeLastSending = 0;
    		return;
    	}
    	timeLastSending += Time.deltaTime;
    }
    
    
    public double TimeStamp {
    	get {
    		return timeStamp;
    	}
    	set {
    		timeStamp = value;
    	}
    }
    
    /// <summary>
    /// Remote players ease toward the last received position; a factor of deltaTime × 5 covers
    /// about 8% of the gap per frame at 60 fps.
    /// </summary>
    void Update() {
        if (!NetworkManager.Instance.isMine(this.data.id)) 
        {
            transform.position = Vector3.Lerp(transform.position, this.correctPlayerPos, Time.deltaTime * 5);
        }
    }

    /// <summary>
    /// Setting both the transform and the target prevents a lerp back to an old position; the 2D y
    /// becomes world z.
    /// </summary>
    public void CorrectPlayerPos(Vector2 pos) {
    	var newPos = new Vector3(pos.x, 2.295379f, pos.y);
    	
        transform.position = correctPlayerPos = newPos;
    }
    
    /// <summary>
    /// Height is forced to the same floor value used in ReceiveUpdate.
    /// </summary>
    public void CorrectPlayerPos(Vector3 pos) {
    	pos.y = 2.295379f;
    	
        transform.position = correctPlayerPos = pos;
    }

	/// <summary>
	/// Only the local player leaves the room; kicking a remote player's object does nothing here.
	/// </summary>
	public void Kick() {
		if(NetworkManager.Instance.isMine(this.data.id)) {
			NetworkManager.Instance.LeaveRoom();
		}
	}
    private readonly float accuracy = 0.002f;

    /// <summary>
    /// Writes a nested "player" object holding health, action, state, position, master flag and the
    /// timestamp as "t".
    /// </summary>
    public void ToSFSObject(ISFSObject data)
    {
		ISFSObject player = new SFSObject();
		
		player.PutDouble("health", Convert.ToDouble(this.data.health));
		player.PutInt("action", this.data.action);
		player.PutInt("state", (int) controllerScript._characterState);
		
		player.PutDouble("x", Convert.ToDouble(this.transform.position.x));
		player.PutDouble("y", Convert.ToDouble(this.transform.position.y));
		player.PutDouble("z", Convert.ToDouble(this.transform.position.z));
		player.PutBool("isMaster", this.data.isMaster);
		// Convert.ToInt64 rounds the double timestamp to a whole number.
		player.PutLong("t", Convert.ToInt64(this.timeStamp));
		
		data.PutSFSObject("player", player);
    }

    /// <summary>
    /// Reads the nested "player" object into the shared _tmpData, so callers must copy values
    /// before the next call.
    /// </summary>
    public static PlayerData FromSFSObject(ISFSObject data)
    {
		ISFSObject player = data.GetSFSObject("player");
		
		float x = Convert.ToSingle(player.GetDouble("x"));
		float y = Convert.ToSingle(player.GetDouble("y"));
		float z = Convert.ToSingle(player.GetDouble("z"));
		
		float health = Convert.ToSingle(player.GetDouble("health"));
		int action = player.GetInt("action");
		int state = player.GetInt("state");
		string team = player.GetUtfString("team");
		bool isMaster = player.GetBool("isMaster");

		PlayerData ret = SBPlayerNetwork._tmpData;
		
		ret.x = x;
		ret.y = y;
		ret.z = z;
		
		ret.health = health;
		ret.action = action;
		ret.state = state;
		ret.isMaster = isMaster;
		// "Left" maps to team 0 and any other value to team 1.
		ret.team = team == "Left" ? 0 : 1;
        // A missing "t" gives a timestamp of 0.
        if(player.ContainsKey("t"))
	        ret.t = Convert.ToDouble(player.GetLong("t"));
	    else ret.t = 0;

        return ret;
    }
}
