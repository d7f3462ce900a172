using UnityEngine;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;

/// <summary>
/// The online match's link to the room extension: it sends the match messages ("gameUpdate") and
/// hands the replies to PlayerManager, the fighters and SnowBrawl. Events are processed only in
/// FixedUpdate, like the selection pages do.
/// </summary>
public class NetworkManager : MonoBehaviour {
	public static string ExtName = "snowbrawl";
	public static string ExtClass = "SnowBrawlExtension";

	public static NetworkManager Instance { get; private set; }

	private SmartFox smartFox;
	private NetworkManagerCallback endCallback;
	private NetworkManagerCallback countdownCallback;
	private bool isEndSent;

	public int mapID;
	public bool isMaster { get { return Global.CREATOR; } }

	/// <summary>
	/// Without a live connection the scene goes to login, as MapSelectionPage does.
	/// </summary>
	void Awake () {
		Instance = this;
		Application.runInBackground = true;

		if (!SmartFoxConnection.IsInitialized) {
			SceneController.getInstance().SetScene("login", 1f);
			return;
		}
		smartFox = SmartFoxConnection.Connection;
		RoomVariable map = smartFox.LastJoinedRoom == null ? null : smartFox.LastJoinedRoom.GetVariable("mapID");
		if (map != null)
			mapID = map.GetIntValue();

		smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserLeaveRoom);
		smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
	}

	void OnDestroy () {
		Instance = null;
	}

	/// <summary>
	/// Asks for the six fighters; a new match may send its own end message.
	/// </summary>
	void Start () {
		Global.SEND_END = false;
		Send("spawn", new SFSObject());
	}

	void FixedUpdate () {
		if (smartFox != null)
			smartFox.ProcessEvents();
	}

	public bool isMine (int id) {
		return smartFox != null && smartFox.MySelf != null && id == smartFox.MySelf.Id;
	}

	/// <summary>
	/// Position and state go to the other clients; by UDP when the login set it up.
	/// </summary>
	public void SendUpdate (SBPlayerNetwork p) {
		ISFSObject parameters = new SFSObject();
		p.ToSFSObject(parameters);
		Send("move", parameters, Global.HAS_UDP);
	}

	public void SendAiDamage (int id, float damage) {
		ISFSObject parameters = new SFSObject();
		parameters.PutInt("id", id);
		parameters.PutDouble("damage", damage);
		Send("aiDamage", parameters);
	}

	public void SendAiKill (int id) {
		ISFSObject parameters = new SFSObject();
		parameters.PutInt("id", id);
		Send("aiKill", parameters);
	}

	/// <summary>
	/// The timer and the last elimination may both ask; the end goes once a match. The callback
	/// runs when the server's endGame arrives.
	/// </summary>
	public void SendEndGame (NetworkManagerCallback cb = null) {
		if (isEndSent)
			return;
		isEndSent = Global.SEND_END = true;
		endCallback = cb;
		Send("end", new SFSObject());
	}

	public void SendCountdown (NetworkManagerCallback cb) {
		countdownCallback = cb;
		Send("countdown", new SFSObject());
	}

	public void SendCloseGame () {
		Send("close", new SFSObject());
	}

	/// <summary>
	/// As the selection pages leave: listeners first, so this client's own exit is not handled.
	/// </summary>
	public void LeaveRoom () {
		if (smartFox == null) {
			SceneController.getInstance().SetScene("lobby", 2f);
			return;
		}
		smartFox.RemoveAllEventListeners();
		smartFox.Send(new LeaveRoomRequest(smartFox.LastJoinedRoom));
		SceneController.getInstance().SetScene("lobby", 2f);
	}

	private void Send (string type, ISFSObject parameters, bool useUDP = false) {
		if (smartFox == null)
			return;
		parameters.PutUtfString("type", type);
		smartFox.Send(new ExtensionRequest("gameUpdate", parameters, smartFox.LastJoinedRoom, useUDP));
	}

	private void OnExtensionResponse (BaseEvent evt) {
		string cmd = (string) evt.Params["cmd"];
		ISFSObject dt = (SFSObject) evt.Params["params"];

		if (cmd == "spawnGame") {
			PlayerManager.Instance.SpawnPlayers(dt.GetSFSArray("players"));
		}
		else if (cmd == "moveGame") {
			SBPlayerNetwork recipient = PlayerManager.Instance.GetRecipient(dt.GetInt("id"));
			if (recipient == null)
				return;
			// FromSFSObject fills one shared object, so the fighter gets a copy of its own.
			PlayerData data = new PlayerData();
			data.init(SBPlayerNetwork.FromSFSObject(dt));
			data.id = dt.GetInt("id");
			recipient.ReceiveUpdate(data);
		}
		else if (cmd == "endGame") {
			SnowBrawl.Instance.EndGame(SnowBrawl.Instance.GetWinner());
			Answer(ref endCallback);
		}
		else if (cmd == "countdownGame") {
			isEndSent = false;
			SnowBrawl.Instance.CountDown();
			SnowBrawl.Instance.RestartGame();
			Answer(ref countdownCallback);
		}
		else if (cmd == "closeGame") {
			LeaveRoom();
		}
		else if (cmd == "changeMaster") {
			if (isMine(dt.GetInt("id")))
				Global.CREATOR = true;
		}
		else if (cmd == "bulletGame") {
			SBGameManager.GetInstance().SendMessage("AddBullet", dt.GetInt("id"));
		}
	}

	private void Answer (ref NetworkManagerCallback cb) {
		NetworkManagerCallback call = cb;
		cb = null;
		if (call != null)
			call(true);
	}

	private void OnUserLeaveRoom (BaseEvent evt) {
		User user = (User) evt.Params["user"];
		PlayerManager.Instance.RemovePlayer(user.Id);
	}

	private void OnConnectionLost (BaseEvent evt) {
		smartFox.RemoveAllEventListeners();
		SceneController.getInstance().SetScene("screens", 1f);
	}
}
