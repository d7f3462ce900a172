using UnityEngine;

public class NetworkManager : MonoBehaviour {
	public static string ExtName = "snowbrawl";
	public static string ExtClass = "SnowBrawlExtension";

	public static NetworkManager Instance { get; private set; }

	public int mapID;
	public bool isMaster { get { return Global.CREATOR; } }

	void Awake () {
		Instance = this;
	}

	public bool isMine (int id) { return false; }
	public void SendUpdate (SBPlayerNetwork p) {}
	public void SendAiDamage (int id, float damage) {}
	public void SendAiKill (int id) {}
	public void SendEndGame (NetworkManagerCallback cb = null) {}
	public void SendCountdown (NetworkManagerCallback cb) {}
	public void SendCloseGame () {}
	public void LeaveRoom () {}
}
