/*
 * Runs the networked character selection screen over a SmartFox room. Start subscribes to
 * extension responses, user exits and connection loss, then sends a spawn request.
 * OnExtensionResponse dispatches each incoming command to a handler. The handlers keep three
 * things in step: GameRoom's PlayerData, the per-user highlight map and SBHelper's players array.
 * They also redraw the avatar of the team slot concerned. CheckTeamReady counts selections per
 * side and switches each side's label to ready once. FixedUpdate calls ProcessEvents, which
 * delivers the queued events. When startGame arrives, the page unsubscribes, shows a countdown and
 * loads the match scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;  
using Sfs2X.Util;
using Sfs2X.Exceptions;
using Sfs2X.Logging;

public class CharacterSelectionMpPage : MonoBehaviour 
{
    readonly string TEXT1 = "Preparing";
    /// <summary>
    /// Written to txtDisplay_left and txtDisplay_right once a side is ready, or when the game
    /// starts or is reported ready.
    /// </summary>
    readonly string TEXT2 = "Ready!";

    private GameRoom gameRoom;
    private GlobalDispatcher gl;
    /// <summary>
    /// Shared connection taken from SmartFoxConnection. If it is null, Start returns the player to
    /// the screens scene, and each Send method returns without sending.
    /// </summary>
    public Sfs2X.SmartFox smartFox {get;private set;}
    private List<int> recipients = new List<int>();
    /// <summary>
    /// One highlight object per user ID. HandleSpawn adds entries, HandleSelect and HandleConfirmed
    /// move them, and OnUserLeaveRoom destroys and removes them. Indexing it for a user without an
    /// entry throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, CharacterHighlight> selections = new Dictionary<int, CharacterHighlight>();
    /// <summary>
    /// This player's slot from the spawn reply; it stays -1 until then.
    /// </summary>
    private int selectSlotID = -1;
    public CharacterSlots slots;
    public MovieClip[] avatars;
    /// <summary>
    /// Set by SendSelectRequest and cleared after HandleConfirmed calls it, so only the latest
    /// select request's callback gets the result.
    /// </summary>
    private CharSelectCallback sendCallback;
    bool isStarting = false;
    /// <summary>
    /// Together with isRightReady, this makes each side's label switch happen once per page;
    /// neither flag is ever reset to false.
    /// </summary>
    bool isLeftReady = false;
    bool isRightReady = false;

    // Use this for initialization
    void Start()
    {
        DisplayController dc = DisplayController.GetInstance();
        dc.Instantiate("Light Snow");
        dc.Instantiate("MenuBg");

        BgmController bmGc = BgmController.GetInstance();
        bmGc.PlayBgm(TypeBGM.SELECTION);

        gl = GlobalDispatcher.GetInstance();
        gameRoom = GameRoom.GetInstance();
        // The dispatcher stays disabled until HandleSpawn calls gl.Enable after the spawn reply.
        gl.Disable(true);

        smartFox = SmartFoxConnection.Connection;
        // Without a connection the page leaves at once, and no listener is added and no request
        // sent.
        if (smartFox == null)
        {
            SceneController.getInstance().SetScene("screens");
            return;
        }
        
        onButtonClick("btn_leave", () =>  {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            // The dispatcher is disabled before LeaveRoom removes the listeners and sends the
            // leave request.
            gl.Disable(true);
            LeaveRoom();
        });

        //flip
        MovieClip m = avatars[3];
        // Avatars 3 to 5 are mirrored by negating their x scale. SetAvatarAtlas negates the scale
        // again for team slots above 2 on every call, so each call toggles the sign of the scale
        // it finds.
        Vector3 scale = m.transform.localScale;
        scale.x *= -1;
        m.transform.localScale = scale;

        m = avatars[4];
        scale = m.transform.localScale;
        scale.x *= -1;
        m.transform.localScale = scale;

        m = avatars[5];
        scale = m.transform.localScale;
        scale.x *= -1;
        m.transform.localScale = scale;
    
        


        foreach(MovieClip m2 in avatars)
        {
            m2.setPivot(Pivot.BOTTOM_CENTER);
            // Each avatar starts at a random frame so the clips do not begin in step.
            m2.gotoAndPlay(UnityEngine.Random.Range(0,m2.totalFrames-1));                        
        }

        // Subscribing before SendSpawnRequest means the reply already has a listener when
        // ProcessEvents delivers it.
        SubscribeDelegates();
        SendSpawnRequest();
    }

    /// <summary>
    /// Assigns callback to every object tagged Button whose name compares equal to name, replacing
    /// any earlier onClick.
    /// </summary>
    void onButtonClick(string name, ButtonCallback callback)
    {
        var list = GameObject.FindGameObjectsWithTag("Button");
            
        for (var i = 0; i < list.Length; i++) 
        {
            if (list[i].name.CompareTo(name) == 0)
            {
                list[i].GetComponent<Button>().onClick = callback;
            }
        }
    }

    /// <summary>
    /// Creates a highlight and places it at the grid slot, 0.01 lower on z than the slot. Its
    /// direction is -1 for team "Left" and +1 for any other string. It then draws and activates the
    /// avatar for teamSlotID.
    /// </summary>
    CharacterHighlight AddCharSel(int slotID, int teamSlotID, string team)
    {
        CharacterHighlight select = DisplayController.GetInstance().Instantiate("CharHighlight").GetComponent<CharacterHighlight>();
        select.init((team.CompareTo("Left")==0)? -1 : +1, teamSlotID);
        Vector3 temp = slots.GetSlot(slotID).transform.position;
        temp.z -= 0.01f;
        select.transform.position = temp;
        SetAvatarAtlas(slotID, teamSlotID);
        avatars[teamSlotID].gameObject.SetActive(true);
        return select;
    }

    /// <summary>
    /// Only repositions the highlight; callers update PlayerData and the avatar themselves.
    /// </summary>
    CharacterHighlight MoveCharSel(CharacterHighlight charSel, int slotID)
    {
        Vector3 temp = slots.GetSlot(slotID).transform.position;
        temp.z -= 0.01f;
        charSel.transform.position = temp;
        return charSel;
    }

    /// <summary>
    /// Maps slotID to an atlas and frame range, using the same table as the arcade page, and draws
    /// it into avatars[teamSlot]. Ranges are shifted down by one except for zero, so case 8's 1..19
    /// becomes 0..18 and case 23 stays 0..0.
    /// </summary>
    private void SetAvatarAtlas(int slotID, int teamSlot)
    {
        MovieClip character = avatars[teamSlot];
        character.Reset();
        switch (slotID)
        {
            case 0: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 100;
                character.endFrame = 116;
                break;
            case 8: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;

            case 9: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 80;
                character.endFrame = 99;
                break;

            case 13: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 60;
                character.endFrame = 79;
                break;
            case 20: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;

            case 26: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;

            case 3: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;

            case 7: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 80;
                character.endFrame = 99;
                break;
            case 11: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 60;
                character.endFrame = 79;
                break;
            case 12: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;

            case 17: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;

            case 21: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 100;
                character.endFrame = 116;
                break;

            case 4: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 60;
                character.endFrame = 79;
                break;

            case 5: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 80;
                character.endFrame = 99;
                break;

            case 6: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 100;
                character.endFrame = 116;
                break;
            case 19: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;
            case 24: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;

            case 27: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;


            case 10: //advtime
                character.atlasName = "team_adventuretimeAtlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;
            case 15: //advtime 2
                character.atlasName = "team_adventuretimeAtlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;
            case 22: //advtime 3
                character.atlasName = "team_adventuretimeAtlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;



            case 1: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;

            case 2: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 60;
                character.endFrame = 79;
                break;

            case 14: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 80;
                character.endFrame = 99;
                break;

            case 16: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 100;
                character.endFrame = 116;
                break;
            case 18: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;
            case 25: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;

            case 23: // random
                character.atlasName = "randomAtlas";
                character.startFrame = 0;
                character.endFrame = 0;
                break;
        }        
        if (character.startFrame>0) character.startFrame--;
        if (character.endFrame>0) character.endFrame--;
        Debug.Log("- "+character.atlasName);
        character.InitDraw();
        character.setPivot(Pivot.BOTTOM_CENTER);
        // For team slots 3 and up, each call negates the x scale the clip has after Reset and
        // InitDraw.
        if (teamSlot > 2)
        {
            Vector3 scale = character.transform.localScale;
            scale.x *= -1;
            character.transform.localScale = scale;
        }
    }



    // Every Unity frame: process incoming SmartFoxServer messages
    void FixedUpdate()
    {
        // Pressing P logs gameRoom's ToString output.
        if (Input.GetKeyUp(KeyCode.P))
        {
            Debug.Log(gameRoom.ToString());
        }
        if (smartFox != null)
        {
            // Listeners subscribed in SubscribeDelegates are invoked from this call, inside
            // FixedUpdate.
            smartFox.ProcessEvents();
        }
    }

    // Unsubscribe SmartFoxServer delegates
    private void UnsubscribeDelegates()
    {
        if (smartFox != null)
        {
            // Removes every listener on the shared connection, including any that other code
            // added.
            smartFox.RemoveAllEventListeners();
        }
    }

    // Subscribe SmartFoxServer delegates
    private void SubscribeDelegates()
    {
        smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserLeaveRoom);
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
    }

    /// <summary>
    /// Sends type spawn to the charUpdate handler of the last joined room.
    /// </summary>
    public void SendSpawnRequest()
    {
        if (smartFox == null)
        {
            return;
        }
        Room room = smartFox.LastJoinedRoom;
        ISFSObject parameters = new SFSObject();
        parameters.PutUtfString("type", "spawn");

        ExtensionRequest request = new ExtensionRequest("charUpdate", parameters, room);
        smartFox.Send(request);
    }

    public void SendMoveRequest(int slotID)
    {
        if (smartFox == null)
        {
            return;
        }
        Room room = smartFox.LastJoinedRoom;
        ISFSObject parameters = new SFSObject();
        parameters.PutUtfString("type", "move");
        parameters.PutInt("slotID", slotID);

        // The fourth constructor argument chooses UDP transport when Global.HAS_UDP is true; the
        // spawn and select requests use the default transport.
        ExtensionRequest request = new ExtensionRequest("charUpdate", parameters, room, Global.HAS_UDP);
        smartFox.Send(request);        
    }

    /// <summary>
    /// The callback is stored after sending. HandleConfirmed later calls it with the server's
    /// success flag. A second call made before the reply replaces the first callback.
    /// </summary>
    public void SendSelectRequest(int slotID, CharSelectCallback callback = null)
    {
        if (smartFox == null)
        {
            return;
        }
        Room room = smartFox.LastJoinedRoom;
        ISFSObject parameters = new SFSObject();
        parameters.PutUtfString("type", "select");
        parameters.PutInt("slotID", slotID);

        ExtensionRequest request = new ExtensionRequest("charUpdate", parameters, room);
        smartFox.Send(request);
        this.sendCallback = callback;
    }

    /// <summary>
    /// First registers every entry of others in gameRoom and creates highlights for the users it
    /// doesn't know yet. Then it handles the spawning user. If that user is this player, a second
    /// spawnChar for it throws on selections.Add. OnExtensionResponse catches that and logs it.
    /// </summary>
    private void HandleSpawn(ISFSObject dt)
    {
        ISFSObject player = dt.GetSFSObject("player");
        int userId = dt.GetInt("id");

        int slotID = player.GetInt("slotID");
        int teamSlotID = player.GetInt("teamSlotID");
        string teamType = player.GetUtfString("teamType");
        bool isSelected = player.GetBool("selected");

        ISFSArray others = dt.GetSFSArray("others");

        if (others != null)
        {
            for (int i = 0; i < others.Count; ++i)
            {
                ISFSObject other = others.GetSFSObject(i);
                int _userId = other.GetInt("id");
                int _slotID = other.GetInt("slotID");
                int _teamSlotID = other.GetInt("teamSlotID");
                string _teamType = other.GetUtfString("teamType");
                bool _isSelected = other.GetBool("selected");

                User user = smartFox.UserManager.GetUserById(_userId);
                PlayerData data = gameRoom.AddRecipient(_userId);
                data.characterSelected = _isSelected;
                data.charSlotID = _slotID;
                data.teamSlotID = _teamSlotID;
                // Skips the spawning user, whose highlight is created below, and uses ContainsKey
                // so repeated spawn messages add no duplicates.
                if (_userId != userId && !selections.ContainsKey(_userId))
                {
                    CharacterHighlight cs = AddCharSel(_slotID, _teamSlotID, _teamType);
                    selections.Add(_userId, cs);
                }
            }
        }

        User sUser = smartFox.UserManager.GetUserById(userId);
        // This player's own spawn only records selectSlotID and a highlight. Another user's spawn
        // is stored as a recipient along with its selection state.
        if (userId == smartFox.MySelf.Id)
        {
            selectSlotID = slotID;
            CharacterHighlight csel = AddCharSel(slotID, teamSlotID, teamType);
            selections.Add(userId, csel);
        }
        else
        {
            PlayerData data = gameRoom.AddRecipient(userId);
            data.characterSelected = isSelected;
            data.charSlotID = slotID;
            data.teamSlotID = teamSlotID;
            if (!selections.ContainsKey(userId))
            {
                CharacterHighlight cs = AddCharSel(slotID, teamSlotID, teamType);
                selections.Add(userId, cs);
            }
        }

        // The dispatcher is enabled only after all highlights from this message exist.
        gl.Enable();
    }

    private void HandleUpdate(ISFSObject dt)
    {
        ISFSObject player = dt.GetSFSObject("player");
        int userId = dt.GetInt("id");
        PlayerData pd = SBPlayerNetwork.FromSFSObject(dt);
        
        if (userId != smartFox.MySelf.Id && gameRoom.HasRecipient(userId))
        {
        }
    }

    /// <summary>
    /// Counts the recipients plus myData per side. A team equal to PlayerTeam.LEFT counts as left
    /// and any other value as right. A side is ready when its selected count equals its total, for
    /// example 2 of 2. A side with no players has 0 == 0, so it is marked ready on the first call.
    /// </summary>
    private void CheckTeamReady()
    {
        int totalLeft = 0;
        int totalLeftSelected = 0;
        int totalRight = 0;
        int totalRightSelected = 0;
        
        Dictionary<int, PlayerData> others = gameRoom.getRecipients();
        PlayerData data;
        foreach(KeyValuePair<int, PlayerData> temp in others)
        {
            data = temp.Value;
            Debug.Log("other team "+data.team);
            if (data.team == (int)PlayerTeam.LEFT) totalLeft++;
            else totalRight++;
            
            if (data.characterSelected)
            {
                if (data.team == (int)PlayerTeam.LEFT) totalLeftSelected++;
                else totalRightSelected++;
            }
        }
        data = gameRoom.myData;
        Debug.Log("my team "+data.team);
        if (data.team == (int)PlayerTeam.LEFT) totalLeft++;
        else totalRight++;
        
        if (data.characterSelected)
        {
            if (data.team == (int)PlayerTeam.LEFT) totalLeftSelected++;
            else totalRightSelected++;
        }
        Debug.Log("LEFT "+totalLeft+", "+totalLeftSelected);
        Debug.Log("RIGHT "+totalRight+", "+totalRightSelected);
        if (isLeftReady == false && totalLeftSelected == totalLeft)
        {
            Debug.Log("Left ready");
            GameObject.Find("txtDisplay_left").GetComponent<TextMesh>().text = TEXT2;
            isLeftReady = true;
        }
        if (isRightReady == false && totalRightSelected == totalRight)
        {
            Debug.Log("Right ready");
            GameObject.Find("txtDisplay_right").GetComponent<TextMesh>().text = TEXT2;
            isRightReady = true;
        }
    }

    /// <summary>
    /// Handles another player's select: it updates their PlayerData, moves their highlight, writes
    /// the slot into SBHelper.players at their team slot, redraws that avatar and rechecks
    /// readiness. Messages about this player or unknown users change nothing here; this player's
    /// own result is handled by HandleConfirmed.
    /// </summary>
    private void HandleSelect(ISFSObject dt)
    {
        ISFSObject player = dt.GetSFSObject("player");
        int userId = dt.GetInt("id");
        PlayerData pd = SBPlayerNetwork.FromSFSObject(dt);

        int slotID = player.GetInt("slotID");
        Debug.Log("HandleSelect "+userId +", "+ smartFox.MySelf.Id +", "+  gameRoom.HasRecipient(userId) + ", "+ slotID);
        if (userId != smartFox.MySelf.Id && gameRoom.HasRecipient(userId))
        {
            PlayerData data = gameRoom.GetOtherData(userId);
            data.charSlotID = slotID;
            data.characterSelected = true;
            MoveCharSel(selections[userId], slotID);
            Debug.Log("Update Atlas "+data.teamSlotID);
            SBHelper.GetInstance().players[data.teamSlotID] = slotID;
            SetAvatarAtlas(slotID, data.teamSlotID);
            
            CheckTeamReady();
        }
    }

    /// <summary>
    /// Acts only when the message is for this player. On failure the slot and highlight stay as
    /// they were, but the callback still receives false and readiness is still rechecked.
    /// </summary>
    private void HandleConfirmed(ISFSObject dt)
    {
        ISFSObject player = dt.GetSFSObject("player");
        int userId = dt.GetInt("id");

        bool success = player.GetBool("success");
        PlayerData pd = SBPlayerNetwork.FromSFSObject(dt);
        if (userId == smartFox.MySelf.Id)
        {

            if (success)
            {
                int slotID = player.GetInt("slotID");
                gameRoom.myData.charSlotID = slotID;
                gameRoom.myData.characterSelected = true;
                MoveCharSel(selections[userId], slotID);
                SBHelper.GetInstance().players[gameRoom.myData.teamSlotID] = slotID;
                SetAvatarAtlas(slotID, gameRoom.myData.teamSlotID);
            }
            if (sendCallback != null)
            {
                sendCallback(success);
            }
            sendCallback = null;
            

            CheckTeamReady();
        }
    }

    /// <summary>
    /// Sets Global.CREATOR when this player becomes the new master; nothing here clears it.
    /// </summary>
    private void HandleChangeMaster(ISFSObject dt)
    {
        int userId = dt.GetInt("id");
        if (userId == smartFox.MySelf.Id)
        {
            Global.CREATOR = true;
        }
    }

    /// <summary>
    /// Forces both labels to ready and creates a countdown at z -1.1 that loads SnowBrawl when it
    /// finishes. The listeners are removed at once, so no server message, including a user leaving,
    /// is handled during the countdown.
    /// </summary>
    private void HandleStartGame(ISFSObject dt)
    {
        Debug.Log("HandleStartGame ");
        isStarting = true;
        if (isLeftReady == false)
            GameObject.Find("txtDisplay_left").GetComponent<TextMesh>().text = TEXT2;
        if (isRightReady == false)
            GameObject.Find("txtDisplay_right").GetComponent<TextMesh>().text = TEXT2;
        
        GameObject countdownObj = new GameObject("countdown");
        CountdownController countdown = countdownObj.AddComponent<CountdownController>();
        countdown.transform.position = new Vector3(0,0,-1.1f);
        countdown.AnimateCountDown(()=> {
            SceneController.getInstance().SetScene("SnowBrawl");
        });

        UnsubscribeDelegates();
    }

    /// <summary>
    /// AI picks write slotID into SBHelper.players at teamID and redraw avatars[teamID]. They touch
    /// neither highlights nor readiness. The dispatcher is disabled here, and this method does not
    /// enable it again.
    /// </summary>
    private void HandleSelectAi(ISFSObject dt)
    {
        
        gl.Disable();
        ISFSObject player = dt.GetSFSObject("player");
        int userId = dt.GetInt("id");

        int slotID = dt.GetInt("slotID");
        int teamID = dt.GetInt("teamID");
        Debug.Log("HandleSelectAi "+userId+", "+teamID+", "+slotID);
        SBHelper.GetInstance().players[teamID] = slotID;
        Debug.Log("Update Atlas "+teamID);
        SetAvatarAtlas(slotID, teamID);
    }

    /// <summary>
    /// Marks both sides ready, then sends type start to gameUpdate. The labels change even when
    /// there is no connection.
    /// </summary>
    private void HandleGameReady()
    {
        Debug.Log("Left ready");
        GameObject.Find("txtDisplay_left").GetComponent<TextMesh>().text = TEXT2;
        isLeftReady = true;
        Debug.Log("Right ready");
        GameObject.Find("txtDisplay_right").GetComponent<TextMesh>().text = TEXT2;
        isRightReady = true;

        if (smartFox == null)
        {
            return;
        }

        Room room = smartFox.LastJoinedRoom;
        ISFSObject parameters = new SFSObject();
        parameters.PutUtfString("type", "start");

        ExtensionRequest request = new ExtensionRequest("gameUpdate", parameters, room);
        smartFox.Send(request);      
    }

    /// <summary>
    /// Commands not listed here are ignored. Any exception from a handler, such as a missing key,
    /// is caught and logged, and any updates that ran before it stay in place.
    /// </summary>
    private void OnExtensionResponse(BaseEvent evt)
    {
        try 
        {
            string cmd = (string) evt.Params["cmd"];
            ISFSObject dt = (SFSObject) evt.Params["params"];
            
            if (cmd == "spawnChar")
            {
                HandleSpawn(dt);
            }
            else if (cmd == "moveChar")
            {
                HandleUpdate(dt);
            }
            else if (cmd == "selectChar")
            {
                HandleSelect(dt);
            }
            else if (cmd == "confirmedChar")
            {
                HandleConfirmed(dt);
            }
            else if (cmd == "startGame")
            {
                HandleStartGame(dt);
            }
            else if (cmd == "closeGame")
            {
                LeaveRoom();
            }
            else if (cmd == "changeMaster")
            {
                HandleChangeMaster(dt);
            }
            else if (cmd == "selectAi")
            {
                HandleSelectAi(dt);
            }
            else if (cmd == "gameReady")
            {
               HandleGameReady();
            }
        }
        catch(Exception e)
        {
            Debug.Log("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
        }
    }

    private void OnConnectionLost(BaseEvent evt)
    {
        UnsubscribeDelegates();
        // Uses 1f here, while LeaveRoom passes 2f.
        SceneController.getInstance().SetScene("lobby",1f);
    }

    /// <summary>
    /// Sets the leaving user's avatar to case 23, then destroys their highlight and drops their
    /// recipient entry. selections[user.Id] throws for a user who has no highlight.
    /// </summary>
    private void OnUserLeaveRoom(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];
        Room room = (Room)evt.Params["room"];
        
        PlayerData data = gameRoom.GetOtherData(user.Id);
        SetAvatarAtlas(23, data.teamSlotID);
        Destroy(selections[user.Id].gameObject);
        selections.Remove(user.Id);
        gameRoom.RemoveRecipient(user.Id);
    }

    /// <summary>
    /// Listeners are removed before the leave request is sent. Without a connection the method only
    /// changes scene.
    /// </summary>
    public void LeaveRoom()
    {
        if (smartFox == null)
        {
            SceneController.getInstance().SetScene("lobby",2f);
            return;
        }
        UnsubscribeDelegates();
        smartFox.Send(new LeaveRoomRequest(smartFox.LastJoinedRoom));
        SceneController.getInstance().SetScene("lobby",2f);
    }

    private void OnApplicationQuit()
    {
        UnsubscribeDelegates();
    }

    public bool isMine(int userId)
    {
        return (userId == smartFox.MySelf.Id);
    }
}
