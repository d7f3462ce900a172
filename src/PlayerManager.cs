using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// The online twin of ArcadeManager: spawns the room's six fighters from the server's list, keeps
/// their data and network scripts by id, and keeps the sprites facing the camera.
/// </summary>
public class PlayerManager : MonoBehaviour {
	public static PlayerManager Instance { get; private set; }

	public GameObject playerPrefab;
	public Camera cam;

	/// <summary>
	/// The same PlayerData objects the fighters use, keyed by user id (computer players have their
	/// own ids).
	/// </summary>
	public Dictionary<int, PlayerData> players = new Dictionary<int, PlayerData>();
	public Dictionary<int, SBPlayerNetwork> recipients = new Dictionary<int, SBPlayerNetwork>();
	public SBPlayerNetwork me;

	void Awake () {
		Instance = this;
	}

	void OnDestroy () {
		Instance = null;
	}

	void Update () {
		BulletDisplayController.Step();

		foreach (string tag in new string[] {"Pivot", "Projectile", "Item"}) {
			foreach (GameObject obj in GameObject.FindGameObjectsWithTag(tag)) {
				obj.transform.rotation = Quaternion.LookRotation(cam.transform.forward);
			}
		}
	}

	public SBPlayerNetwork GetRecipient (int id) {
		SBPlayerNetwork recipient;
		return recipients.TryGetValue(id, out recipient) ? recipient : null;
	}

	/// <summary>
	/// One fighter per entry {id, name, teamSlotID, charSlotID, teamType, isAi}; a fighter already
	/// spawned is kept. The local one starts sending its updates.
	/// </summary>
	public void SpawnPlayers (ISFSArray list) {
		for (int i = 0; i < list.Count; i++) {
			ISFSObject o = list.GetSFSObject(i);
			int id = o.GetInt("id");
			if (recipients.ContainsKey(id))
				continue;

			bool isAi = o.GetBool("isAi");
			PlayerData data = isAi ? GameRoom.GetInstance().AddAi(id) : new PlayerData();
			data.id = id;
			data.name = o.GetUtfString("name");
			data.teamSlotID = o.GetInt("teamSlotID");
			data.charSlotID = o.GetInt("charSlotID");
			data.team = o.GetUtfString("teamType") == "Left" ? (int) PlayerTeam.LEFT : (int) PlayerTeam.RIGHT;
			data.isAi = isAi;
			data.isMaster = NetworkManager.Instance.isMine(id) && Global.CREATOR;
			data.health = 100;
			data.alive = 1;

			SBPlayerNetwork player = AddPlayer(data);
			if (NetworkManager.Instance.isMine(id)) {
				me = player;
				me.SendMessage("StartSendUpdate");
			}
		}

		// myTeam holds the local user's side (team 0 when this user has no fighter).
		SnowBrawl scene = SnowBrawl.Instance;
		int myTeam = me != null ? me.data.team : 0;
		foreach (KeyValuePair<int, SBPlayerNetwork> kv in recipients) {
			PlayerDisplayController pdc = kv.Value.GetComponent<PlayerDisplayController>();
			if (kv.Value.data.team == myTeam)
				scene.myTeam[kv.Key] = pdc;
			else
				scene.otherTeam[kv.Key] = pdc;
		}
	}

	/// <summary>
	/// At the team slot, team 0 facing +x and team 1 facing -x.
	/// </summary>
	private SBPlayerNetwork AddPlayer (PlayerData data) {
		Quaternion rot = Quaternion.Euler(Vector3.up * (data.team == 0 ? 90 : -90));
		Vector2 coord = SBHelper.GetInstance().GetTeamPos(data.teamSlotID);
		GameObject obj = Instantiate(playerPrefab, new Vector3(coord.x, 2.295379f, coord.y), rot) as GameObject;

		SBPlayerNetwork player = obj.GetComponent<SBPlayerNetwork>();
		obj.GetComponent<PlayerDisplayController>().data = data;
		player.SetData(data);

		players[data.id] = data;
		recipients[data.id] = player;
		return player;
	}

	/// <summary>
	/// A user who left the room takes the fighter out of the match; the shadow was unparented at
	/// start, so it goes separately.
	/// </summary>
	public void RemovePlayer (int id) {
		SBPlayerNetwork player = GetRecipient(id);
		if (player == null)
			return;

		Destroy(player.GetComponent<PlayerDisplayController>().shadow.gameObject);
		Destroy(player.gameObject);
		players.Remove(id);
		recipients.Remove(id);
		SnowBrawl.Instance.myTeam.Remove(id);
		SnowBrawl.Instance.otherTeam.Remove(id);
	}
}
