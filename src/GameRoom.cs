/*
 * Lazily created singleton holding the room's players: the local player's data, other users in
 * recipients and AI players in ais, each keyed by ID. setMyID must come before setMyData, which
 * builds myData once from myID and otherwise stamps it with 0. clean empties both maps and myData
 * but keeps myID.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GameRoom 
{        
    private static GameRoom __instance;
    private Dictionary<int, PlayerData> recipients = new Dictionary<int, PlayerData>();
    private Dictionary<int, PlayerData> ais = new Dictionary<int, PlayerData>();
    
    public PlayerData myData { get; private set; }
    public int myID { get; private set; }
    
    public static GameRoom GetInstance()
    {
        if (__instance == null)
            __instance = new GameRoom();
        
        return __instance;
    }
	
	public Dictionary<int, PlayerData> getRecipients()
    {
        // Returns the live dictionary, so changes made by callers alter the room itself.
        return recipients;
    }
    
    public Dictionary<int, PlayerData> getAis()
    {
        return ais;
    }
    
	public void clean()
    {
        myData = null;
        recipients.Clear();
        ais.Clear();
    }
    
    public void setMyData()
    {
        if (myData != null)
            return;
        
        myData = new PlayerData();
        myData.id = myID;
    }
    
    public void setMyID(int userID)
    {
        myID = userID;
    }
    
    public PlayerData GetOtherData(int userID)
    {
        // Throws KeyNotFoundException for an unknown ID, as GetAiData does.
        return recipients[userID];
    }
    
    public PlayerData AddAi(int aiID)
    {
        // Get-or-create: a repeated ID returns the existing entry rather than replacing it.
        if (!ais.ContainsKey(aiID))
        {
            ais[aiID] = new PlayerData();
            ais[aiID].id = aiID;
        }
        
        return ais[aiID];
    }
    
    public void RemoveAi(int aiID)
    {
        if (ais.ContainsKey(aiID))
        {
            ais.Remove(aiID);
        }
    }
    
    public PlayerData GetAiData(int aiID)
    {
        return ais[aiID];
    }
    
    public PlayerData AddRecipient(int userID)
    {
        // The local user is never stored as a recipient, and null is returned for it;
        // RemoveRecipient likewise ignores it.
        if (myID == userID)
            return null;
        
        if (!HasRecipient(userID))
        {
            recipients[userID] = new PlayerData();
            recipients[userID].id = userID;
        }
        
        return recipients[userID];
    }
    
    public void RemoveRecipient(int userID)
    {
        if (myID == userID)
            return;
        
        if (recipients.ContainsKey(userID))
        {
            recipients.Remove(userID);
        }
    }
    
    public bool HasRecipient(int userID)
    {
        return recipients.ContainsKey(userID);
    }
    
    public int Length()
    {
        // Counts recipients plus one for the local player, whether or not myData is set; AIs are
        // not counted. For example, 3 recipients give 4.
        return recipients.Count + 1;
    }
    
	public string ToString()
    {
		string s = string.Empty;
		if (myData != null) s += "id:" + (myData.id) + " teamID:" + (myData.teamSlotID) + " charID:" + (myData.charSlotID) + "\n";
        
        // Lists the local player first when set, then each recipient; AIs are left out.
        foreach (KeyValuePair<int, PlayerData> item in recipients)
        {
            s += "id:" + (item.Value.id) + " teamID:" + (item.Value.teamSlotID) + " charID:" + (item.Value.charSlotID) + "\n";
        }
        
        return s;
    }
	
}
