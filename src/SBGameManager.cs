/*
 * Keeps the shared match state for a networked game: team sizes, kills, state, winner and which
 * bullet spawn points are active. Awake sets the singleton, finds the SpawnPoints child and
 * mirrors GameData plus the bullets array into a Hashtable. RPCs then change that state: AddBullet
 * and RemoveBullet toggle a spawn point and its 0/1 flag together, and SetGameData overwrites
 * everything from a received Hashtable and resyncs the spawn points. The connection handlers
 * mostly log, and they reload the current scene on leaving the room or disconnecting. Awake must
 * run before any RPC, since the RPCs use data, bullets and spawnPoints.
 */
using UnityEngine;
using System.Collections;

public class SBGameManager : MonoBehaviour
{
    public static SBGameManager __instance;
	public Transform playerPrefab;
    public SBPlayerNetwork player;
    public SpawnPoints spawnPoints { get; private set; }

    /// <summary>
    /// One flag per bullet slot, 1 while its spawn point is active and 0 otherwise; its length is
    /// MAX_SPAWNED_BULLETS, 16.
    /// </summary>
    int[] bullets;
    public GameData data { get; private set; }
    /// <summary>
    /// The int entries are boxed copies, so they go stale until UpdateHashData runs; the bullets
    /// entry holds the array itself.
    /// </summary>
    Hashtable _hashData;

    /// <summary>
    /// _isAdded makes SetTeam act only once; _isUpdated is set by SetGameData.
    /// </summary>
    bool _isAdded;
    bool _isUpdated;

    ///////////////////////////////
    // Functions
    ///////////////////////////////
    
    public static SBGameManager GetInstance()
    {
        return __instance;
    }

    public void Awake()
    {
        __instance = this;
        // Throws if there is no child named SpawnPoints carrying a SpawnPoints component.
        spawnPoints = this.transform.FindChild("SpawnPoints").GetComponent<SpawnPoints>();
        
        bullets = new int[GameConfig.MAX_SPAWNED_BULLETS];
        data = new GameData();
        _hashData = new Hashtable();
        _hashData.Add("leftTeam", data.leftTeam);
        _hashData.Add("rightTeam", data.rightTeam);
        _hashData.Add("leftKills", data.leftKills);
        _hashData.Add("rightKills", data.rightKills);
        _hashData.Add("state", data.state);
        _hashData.Add("wonTeam", data.wonTeam);
        _hashData.Add("bullets", bullets);
    }

    void AddPlayer(int teamID)
    {
        Quaternion rotation;
        Color targetColor = Color.white;

        // Team picks the color: left is blue, right is red, and any other team ID keeps white.
        if (teamID == GameConfig.TEAM_LEFT)
        {
            rotation = Quaternion.Euler(Vector3.up * 90);
            targetColor = Color.blue;
        }
        else if (teamID == GameConfig.TEAM_RIGHT)
        {
            rotation = Quaternion.Euler(Vector3.up * -90);
            targetColor = Color.red;
        }

        player = null;
        player.data.team = teamID;
        player.renderer.material.color = targetColor;


        Hashtable hash = new Hashtable();
        hash.Add("id", player.data.id);
        hash.Add("team", teamID);
        hash.Add("health", player.data.health);
        hash.Add("alive", player.data.alive);
    }

    void RemovePlayer(GameObject player)
    {
        // The leaving object must carry an SBPlayerNetwork component.
        int team = player.GetComponent<SBPlayerNetwork>().data.team;

        // The winner is decided from counts taken before this player is subtracted. Left kills
        // equal to the left team size make team 1 the winner; otherwise right kills equal to the
        // right size make team 0 the winner; if neither matches, wonTeam is unchanged.
        if (data.leftKills == data.leftTeam)
            data.wonTeam = 1;
        else if (data.rightKills == data.rightTeam)
            data.wonTeam = 0;

        // A team ID other than left or right changes no count.
        if (team == GameConfig.TEAM_LEFT)
            data.leftTeam--;
        else if (team == GameConfig.TEAM_RIGHT)
            data.rightTeam--;
    }
    
    void UpdateHashData()
    {
        _hashData["leftTeam"] = data.leftTeam;
        _hashData["rightTeam"] = data.rightTeam;
        _hashData["leftKills"] = data.leftKills;
        _hashData["rightKills"] = data.rightKills;
        _hashData["state"] = data.state;
        _hashData["wonTeam"] = data.wonTeam;
        _hashData["bullets"] = bullets;
    }
    
    bool IsBulletID(int id)
    {
        // Valid ids lie below both the flag count and the spawn point count; for example, with 16
        // flags and 10 spawn points, ids 0 to 9 pass and 10 to 15 are ignored.
        return id >= 0 && id < bullets.Length && id < spawnPoints.bullets.Length;
    }

    [RPC]
    void RemoveBullet(int id)
    {
        // Out-of-range ids are dropped silently before either array is indexed; AddBullet does the
        // same.
        if (!IsBulletID(id))
            return;

        spawnPoints.Remove(id);
        bullets[id] = 0;
    }

    [RPC]
    void AddBullet(int id)
    {
        if (!IsBulletID(id))
            return;

        spawnPoints.Add(id);
        bullets[id] = 1;
    }

    [RPC]
    void GetAvailableTeam(int senderID)
    {
        int teamID;

        // Ties go left: with 2 and 2 the left count becomes 3, so the next request goes right.
        if (data.rightTeam < data.leftTeam)            
            teamID = GameConfig.TEAM_RIGHT;
        else
            teamID = GameConfig.TEAM_LEFT;


        if (teamID == GameConfig.TEAM_LEFT)
            data.leftTeam++;
        else if (teamID == GameConfig.TEAM_RIGHT)
            data.rightTeam++;
    }

    [RPC]
    void GetGameData(int senderID)
    {
        // Copies the current GameData values into the Hashtable.
        UpdateHashData();
    }

    [RPC]
    void SetTeam(int team)
    {
        // Later calls are ignored, so AddPlayer runs at most once per manager instance.
        if (_isAdded)
            return;

        _isAdded = true;
        AddPlayer(team);
    }

    [RPC]
    void SetGameData(Hashtable hashData)
    {
        // Every key must be present and hold a boxed int. A missing key or another numeric type
        // throws on the unboxing cast, leaving the fields before it already overwritten.
        data.leftTeam = (int)hashData["leftTeam"];
        data.rightTeam = (int)hashData["rightTeam"];
        data.leftKills = (int)hashData["leftKills"];
        data.rightKills = (int)hashData["rightKills"];
        data.state = (int)hashData["state"];
        data.wonTeam = (int)hashData["wonTeam"];
        // A missing entry, or one that is not an int[], is treated as empty.
        int[] received = hashData["bullets"] as int[];
        if (received == null)
            received = new int[0];

        // Copies into the existing array up to its own length and pads with 0. For example, 4
        // received flags clear slots 4 to 15, and received entries past 16 are dropped.
        for (int i = 0; i < bullets.Length; i++)
            bullets[i] = i < received.Length ? received[i] : 0;

        // Spawn points follow the flags, with any non-zero value meaning active; ids that fail
        // IsBulletID are skipped.
        for (int i = 0; i < GameConfig.MAX_SPAWNED_BULLETS; i++)
        {
            if (!IsBulletID(i))
                continue;

            if (bullets[i] == 0)
                spawnPoints.Remove(i);
            else
                spawnPoints.Add(i);
        }

        _isUpdated = true;
    }

    public void OnPhotonPlayerConnected(GameObject player)
    {
        Debug.Log("OnPhotonPlayerConnected: " + player);

    }

    public void OnPhotonPlayerDisconnected(GameObject player)
    {
        Debug.Log("OnPlayerDisconneced: " + player);

        // Only disconnects change team counts; connections just log.
        RemovePlayer(player);
    }

    public void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom (local)");

        // Leaving the room reloads the current scene, the same response as losing the connection.
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void OnJoinedRoom()
    {
    }

    public void OnGUI()
    {
        if (GUILayout.Button("Return to Lobby"))
        {
        }
    }

    public void OnMasterClientSwitched(GameObject player)
    {
        Debug.Log("OnMasterClientSwitched: " + player);        
    }

    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton");        
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void OnReceivedRoomList()
    {
        Debug.Log("OnReceivedRoomList");
    }

    public void OnReceivedRoomListUpdate()
    {
        Debug.Log("OnReceivedRoomListUpdate");
    }

    public void OnConnectedToPhoton()
    {
        Debug.Log("OnConnectedToPhoton");
    }

    public void OnFailedToConnectToPhoton()
    {
        Debug.Log("OnFailedToConnectToPhoton");
    }

    public void OnPhotonInstantiate(string info)
    {        
    }
}
