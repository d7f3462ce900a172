/*
 * Per-player record for identity, team and character selection, health, position with a timestamp,
 * session flags and TeamStats. init copies identity and runtime state from another record, update
 * copies only the values that change during play, and Clone builds a new record carrying most
 * fields.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public int id;
    public string name;
    public int characterType;
    public int team;
    /// <summary>
    /// Both slot IDs start at -1; init and update never touch them, while Clone copies them.
    /// </summary>
    public int charSlotID = -1;
    public int teamSlotID = -1;
    public float health = 100;
    /// <summary>
    /// 1 while alive; the projectile code sets it to 0 once health reaches 0.
    /// </summary>
    public int alive = 1;
    public bool teamSelected;
    public bool characterSelected;
    public int page;
    
	public int action;
	public int state;
	public int score;
	public float x;
	public float y;
	public float z;
	public double t;
    
    public string pName;
    public int isPlaying;
    
    public bool spawned;
    public bool isMaster;
    public bool isAi;
    
    /// <summary>
    /// Each record gets its own TeamStats instance, and none of the copy methods copy it, so a
    /// clone starts with a fresh one.
    /// </summary>
    public TeamStats stats = new TeamStats();
    
    public void init(PlayerData data)
    {
        // Leaves slot IDs, selection flags, page, spawned and stats as they were.
        this.id = data.id;
        this.characterType = data.characterType;
        this.health = data.health;
        this.action = data.action;
        this.state = data.state;
        this.score = data.score;
        this.x = data.x;
        this.y = data.y;
        this.z = data.z;
        this.team = data.team;
        this.t = data.t;
        this.name = data.name;
        this.pName = data.pName;
        this.alive = data.alive;
        this.isPlaying = data.isPlaying;
        this.isMaster = data.isMaster;
        this.isAi = data.isAi;
    }
    
    public void update(PlayerData data)
    {
        // Copies id and the per-frame values only; name, pName, team, characterType and isAi keep
        // their current values.
        this.id = data.id;
        this.health = data.health;
        this.action = data.action;
        this.state = data.state;
        this.score = data.score;
        this.x = data.x;
        this.y = data.y;
        this.z = data.z;
        this.t = data.t;
        this.alive = data.alive;
        this.isPlaying = data.isPlaying;
        this.isMaster = data.isMaster;
    }
    
    public PlayerData Clone()
    {
        // state and stats are not copied, so the clone's state starts at 0.
        PlayerData data = new PlayerData();
        data.health = health;
        data.action = action;
        data.score = score;
        data.x = x;
        data.y = y;
        data.z = z;
        data.t = t;
        data.alive = alive;
        data.isPlaying = isPlaying;
        data.isMaster = isMaster;
        data.spawned = spawned;
        data.isAi = isAi;
        data.pName = pName;
        data.id = id;
        data.name = name;
        data.characterType = characterType;
        data.team = team;
        data.charSlotID = charSlotID;
        data.teamSlotID = teamSlotID;
        data.teamSelected = teamSelected;
        data.characterSelected = characterSelected;
        data.page = page;
        
        return data;
    }
    
    public string ToString()
    {
        string s = string.Empty;
        
        // Omits slot IDs, selection flags, page, spawned and isAi.
        s += "PlayerData == \n" + 
        "\tid:" + id + ", " +
        "characterType:" + characterType + "\n" + 
        "\thealth:" + health + ", " + 
        "action:" + action + ", " +
        "state:" + state + ", " +
        "score:" + score + "\n" +
        "\tx:" + x + ", " +
        "y:" + y + ", " +
        "z:" + z + "\n" +
        "\tteam:" + team + ", " +
        "timeStamp:" + t + ", " +
        "name:" + name + "\n" + 
        "\tpName:" + pName + ", " + 
        "alive:" + alive + ", " +
        "isPlaying:" + isPlaying + 
        "isMaster:" + isMaster;
        
        return s;
    }
}
