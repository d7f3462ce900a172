/*
 * Runs the multiplayer team-selection screen over a SmartFoxServer connection. Start wires the
 * back, next and six slot buttons and greys the slot labels. If a shared connection exists, it
 * resets GameRoom, subscribes to extension, user-exit and connection-lost events, and sends a
 * "spawn" request to the "teamUpdate" extension. Replies are dispatched by ProcessEvents in
 * FixedUpdate to OnExtensionResponse, which routes each "cmd" to a handler that fills GameRoom's
 * player data and relabels slots. Select and next requests each keep one pending callback, which
 * the matching reply for this user fires and then clears. Meanwhile, Update cycles four hint texts
 * with a drop-and-rise tween every five seconds.
 */
using UnityEngine;
using System.Collections;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

public class TeamSelectionPage : MonoBehaviour
{
    /// <summary>
    /// This is the shared GameRoom instance. Start cleans it, then it holds this user's data and a
    /// PlayerData for each other user seen in replies.
    /// </summary>
    private GameRoom gameRoom;

    public SmartFox smartFox { get; private set; }
    private GlobalDispatcher gl;

    /// <summary>
    /// Only one pending callback of each kind is kept. A second select sent before the reply
    /// replaces the first, and the handler clears the callback after calling it once.
    /// </summary>
    private TeamSelectCallback sendCallback = null;
    private TeamSelectCallback nextCallback = null;

    public TextMesh txtDisplay;
    public float txtDelay = 3f;

    /// <summary>
    /// txtTime marks when the current hint settled, isAnimateTxt stops Update from starting a tween
    /// while one runs, and isAnimateDown is true between AnimateDown and AnimateUp.
    /// </summary>
    private float txtTime;
    private bool isAnimateDown;
    private bool isAnimateTxt;

    private readonly string TEXT1 = "Select a slot of the team you want.";
    private readonly string TEXT2 = "Empty slots will have computer players.";
    private readonly string TEXT3 = "Each team can have up to three members.";
    private readonly string TEXT4 = "Choose your preferred team now.";
    /// <summary>
    /// This is read and advanced by DownComplete. Start already shows TEXT1, so the hints appear in
    /// the order 1, 2, 3, 4, 1, 2 and so on.
    /// </summary>
    private int txtCount = 0;
    /// <summary>
    /// Holds the 1-based slot (1 to 6) this user occupies on screen, or -1 before any; requests to
    /// the server use the 0-based index.
    /// </summary>
    private int selectSlotID = -1;
    // Use this for initialization
    void Start()
    {
        DisplayController.GetInstance().Instantiate("Light Snow");
        DisplayController.GetInstance().Instantiate("MenuBg");
        gl = GlobalDispatcher.GetInstance();
        // This stays disabled until HandleSpawn or a select callback calls gl.Enable.
        gl.Disable(true);
        onButtonClick("btn_back", delegate
        {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            gl.Disable(true);
            LeaveRoom();
        });

        // Slot labels are named txt_p1 to txt_p6 and slot buttons p1 to p6; every label starts
        // grey until a player is shown in it.
        GetObject("txt_p" + 1).GetComponent<TextMesh>().renderer.material.color = Color.grey;
        GetObject("txt_p" + 2).GetComponent<TextMesh>().renderer.material.color = Color.grey;
        GetObject("txt_p" + 3).GetComponent<TextMesh>().renderer.material.color = Color.grey;

        GetObject("txt_p" + 4).GetComponent<TextMesh>().renderer.material.color = Color.grey;
        GetObject("txt_p" + 5).GetComponent<TextMesh>().renderer.material.color = Color.grey;
        GetObject("txt_p" + 6).GetComponent<TextMesh>().renderer.material.color = Color.grey;
        onButtonClick("btn_next", delegate
        {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            gl.Disable(true);
            // The flag is ignored here, since HandleNext only ever passes true. Input is not
            // re-enabled because the scene changes.
            SendNextRequest(delegate(bool success)
            {
                UnsubscribeDelegates();
                SceneController.getInstance().SetScene("characterSelection_mp");
            });
        });
        // Each slot button sends its 0-based index (p1 sends 0). On success it reverts the slot
        // held before to "Computer" and marks the new one as this user's. Example: holding slot 2
        // and pressing p5 sends 4, and on success txt_p2 shows Computer and txt_p5 shows this
        // user's name.
        onButtonClick("p1", delegate
        {
           SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
           gl.Disable(true); 
            SendSelectRequest(0,delegate(bool success)
            {
                Debug.Log("select p1 "+success);
                if (success)
                {
                    // A value of -1 means no slot has been shown as this user's yet, so there is
                    // nothing to revert.
                    if (selectSlotID != -1)
                    {
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = "Computer";
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.grey;
                        GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(false);
                    }
                    selectSlotID = 1;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = smartFox.MySelf.Name;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.white;
                    GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(true);
                }
                // This runs on failure as well, so input comes back either way; if no reply for
                // this user ever arrives, input stays disabled.
                gl.Enable();
            });
        });

        onButtonClick("p2", delegate
        {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            gl.Disable(true);  
            SendSelectRequest(1, delegate(bool success)
            {
                Debug.Log("select p2 " + success);
                if (success)
                {
                    if (selectSlotID != -1)
                    {
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = "Computer";
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.grey;
                        GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(false);
                    }
                    selectSlotID = 2;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = smartFox.MySelf.Name;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.white;
                    GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(true);
                }
                gl.Enable();
            });
        });


        onButtonClick("p3", delegate
        {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            gl.Disable(true);
            SendSelectRequest(2, delegate(bool success)
            {
                Debug.Log("select p3 " + success);
                if (success)
                {
                    if (selectSlotID != -1)
                    {
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = "Computer";
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.grey;
                        GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(false);
                    }

                    selectSlotID = 3;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = smartFox.MySelf.Name;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.white;
                    GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(true);
                }
                gl.Enable();
            });
        });


        onButtonClick("p4", delegate
        {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            gl.Disable(true);  
            SendSelectRequest(3, delegate(bool success)
            {
                Debug.Log("select p4 " + success);
                if (success)
                {
                    if (selectSlotID != -1)
                    {
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = "Computer";
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.grey;
                        GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(false);
                    }
                    selectSlotID = 4;

                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = smartFox.MySelf.Name;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.white;
                    GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(true);
                }
                gl.Enable();
            });
        });

        onButtonClick("p5", delegate
        {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            gl.Disable(true);
            SendSelectRequest(4, delegate(bool success)
            {
                Debug.Log("select p5 " + success);
                if (success)
                {
                    if (selectSlotID != -1)
                    {
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = "Computer";
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.grey;
                        GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(false);
                    }
                    selectSlotID = 5;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = smartFox.MySelf.Name;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.white;
                    GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(true);
                }
                gl.Enable();
            });
        });

        onButtonClick("p6", delegate
        {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            gl.Disable(true);
            SendSelectRequest(5, delegate(bool success)
            {
                Debug.Log("select p6 " + success);
                if (success)
                {
                    if (selectSlotID != -1)
                    {
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = "Computer";
                        GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.grey;
                        GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(false);
                    }
                    selectSlotID = 6;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().text = smartFox.MySelf.Name;
                    GetObject("txt_p" + (selectSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.white;
                    GetObject("p" + (selectSlotID)).GetComponent<Button>().SetToggle(true);
                }
                gl.Enable();
            });
        });

        // The slot handlers above are already wired at this point. With no connection,
        // SendSelectRequest and SendNextRequest return without calling their callbacks, and the
        // page leaves for "screens".
        smartFox = SmartFoxConnection.Connection;
        if (smartFox == null)
        {
            SceneController.getInstance().SetScene("screens");
            return;
        }

        txtDisplay.text = this.TEXT1;
        txtTime = Time.time;

        gameRoom = GameRoom.GetInstance();
        // The room is cleared before this user's ID is set and before any reply can add
        // recipients.
        gameRoom.clean();
        // Register all delegates

        gameRoom.setMyID(smartFox.MySelf.Id);

        // Listeners are registered before the spawn request is sent so that its reply, delivered
        // as an extension response, is handled.
        SubscribeDelegates();
        SendSpawnRequest();
    }

    void onButtonClick(string name, ButtonCallback callback)
    {
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        foreach (GameObject button in buttons)
        {
            if (button.name == name)
            {
                Button btnScript = button.GetComponent<Button>();
                btnScript.onClick = callback;
            }
        }
    }

    /// <summary>
    /// GameObject.Find searches the whole scene on every call and returns null when no object has
    /// that name, so the GetComponent chains that use it throw for a missing slot object.
    /// </summary>
    GameObject GetObject(string name)
    {
        return GameObject.Find(name);
    }
    /// <summary>
    /// Lowers the hint text to y = -1.1 over 0.25. LeanTween then calls DownComplete on this object
    /// by name.
    /// </summary>
    private void AnimateDown(GameObject target)
    {
        this.isAnimateDown = true;
        Hashtable tweenParams = new Hashtable();
        tweenParams.Add("ease", LeanTweenType.easeInOutCirc);
        tweenParams.Add("onCompleteTarget", this.gameObject);
        tweenParams.Add("onComplete", "DownComplete");
        LeanTween.moveY(target, -1.1f, .25f, tweenParams);
    }
    /// <summary>
    /// Raises the text back to y = -0.911792, after which LeanTween calls UpComplete by name.
    /// </summary>
    private void AnimateUp(GameObject target)
    {
        this.isAnimateDown = false;
        Hashtable tweenParams = new Hashtable();
        tweenParams.Add("ease", LeanTweenType.easeInOutCirc);
        tweenParams.Add("onCompleteTarget", this.gameObject);
        tweenParams.Add("onComplete", "UpComplete");
        LeanTween.moveY(target, -0.911792f, .25f, tweenParams);
    }
    /// <summary>
    /// Swaps the hint while the text is lowered, then raises it. txtCount wraps to 0 once it passes
    /// 3, so counts 0, 1, 2 and 3 pick TEXT2, TEXT3, TEXT4 and TEXT1.
    /// </summary>
    public void DownComplete()
    {
        if (this.txtCount > 3)
        {
            this.txtCount = 0;
        }
        if(txtCount == 0)
        {
            txtDisplay.text = TEXT2;
        }else if(txtCount == 1)
        {
            txtDisplay.text = TEXT3;
        }else if(txtCount == 2)
        {
            txtDisplay.text = TEXT4;
        }else
        {
            txtDisplay.text = TEXT1;
        }
        txtCount++;

        AnimateUp(txtDisplay.gameObject);
    }
    /// <summary>
    /// Clearing the flag and restamping txtTime makes Update start the next cycle five seconds from
    /// now.
    /// </summary>
    public void UpComplete()
    {
        this.isAnimateTxt = false;
        this.txtTime = Time.time;
    }

    void Update()
    {
        if (this.isAnimateTxt)
        {
            return;
        }
        // The wait is the literal 5 seconds; txtDelay is not read here.
        float diff = Time.time - this.txtTime;
        if (diff >= 5f)
        {
            this.isAnimateTxt = true;
            

            // AnimateDown sets isAnimateDown and AnimateUp clears it, so this picks the direction
            // the text has not yet moved.
            if (!this.isAnimateDown)
            {
                this.AnimateDown(this.txtDisplay.gameObject);
            }
            else
            {
                
                this.AnimateUp(this.txtDisplay.gameObject);
            }

        }
    }
    /// <summary>
    /// ProcessEvents delivers queued SmartFox events to the registered listeners, so every handler
    /// below runs inside this call on Unity's main thread.
    /// </summary>
    void FixedUpdate()
    {
        // Debug log
        if (Input.GetKeyUp(KeyCode.P))
            Debug.Log(gameRoom.ToString());

        if (smartFox != null)
            smartFox.ProcessEvents();
    }

    // --------------------------------------------
    // Private methods
    // --------------------------------------------
    private void UnsubscribeDelegates()
    {
        // RemoveAllEventListeners drops every listener on the shared connection, including any
        // added outside this page.
        if (smartFox != null)
            smartFox.RemoveAllEventListeners();
    }

    private void SubscribeDelegates()
    {
        // Extension replies, user exits and connection loss each have their own handler.
        smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserLeaveRoom);
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
    }

    // --------------------------------------------
    // smart fox move 
    // --------------------------------------------
    public void SendSpawnRequest()
    {

        // Every request goes to the "teamUpdate" extension in the last joined room, with the
        // action named in the "type" string. A "spawnTeam" reply is handled by HandleSpawn.
        Room lastJoinedRoom = smartFox.LastJoinedRoom;

        ISFSObject parameters = new SFSObject();
        parameters.PutUtfString("type", "spawn");

        ExtensionRequest request = new ExtensionRequest("teamUpdate", parameters, lastJoinedRoom);
        smartFox.Send(request);
        Debug.Log("Send Spawn");
    }

    public void SendMoveRequest(int slotID)
    {
        Room lastJoinedRoom = smartFox.LastJoinedRoom;

        ISFSObject parameters = new SFSObject();
        parameters.PutUtfString("type", "move");
        parameters.PutInt("slotID", slotID);
        // This is the only request here that passes Global.HAS_UDP as the fourth argument, which
        // in the SmartFox API chooses UDP delivery.
        ExtensionRequest request = new ExtensionRequest("teamUpdate", parameters, lastJoinedRoom, Global.HAS_UDP);
        smartFox.Send(request);

    }
    /// <summary>
    /// Sends a 0-based slot index. Storing the callback after Send is fine, because replies are
    /// only dispatched later, in FixedUpdate. With no connection it returns without storing or
    /// calling the callback.
    /// </summary>
    public void SendSelectRequest(int slotID, TeamSelectCallback callback = null)
    {
        if (smartFox == null) { return; }
        Room lastJoinedRoom = smartFox.LastJoinedRoom;

        ISFSObject parameters = new SFSObject();
        parameters.PutUtfString("type", "select");
        parameters.PutInt("slotID", slotID);
        ExtensionRequest request = new ExtensionRequest("teamUpdate", parameters, lastJoinedRoom);
        smartFox.Send(request);
        this.sendCallback = callback;
        Debug.Log("Send Select");
    }
    /// <summary>
    /// The request carries only the type. The stored callback is fired by HandleNext.
    /// </summary>
    public void SendNextRequest(TeamSelectCallback callback = null)
    {
        if (smartFox == null) { return; }
        Room lastJoinedRoom = smartFox.LastJoinedRoom;

        ISFSObject parameters = new SFSObject();
        parameters.PutUtfString("type", "next");
        ExtensionRequest request = new ExtensionRequest("teamUpdate", parameters, lastJoinedRoom);
        smartFox.Send(request);
        this.nextCallback = callback;
    }

    /// <summary>
    /// "id" is the spawned user and "player" holds its 0-based slotID and teamType; "others" lists
    /// users already seated. Slots are shown 1-based (slotID 0 means txt_p1 and p1), and teamType
    /// "Left" maps to team 0 while anything else maps to 1.
    /// </summary>
    private void HandleSpawn(ISFSObject dt)
    {
        ISFSObject jplayer = dt.GetSFSObject("player");
        int id = dt.GetInt("id");
        int slotID = jplayer.GetInt("slotID");
        string teamType = jplayer.GetUtfString("teamType");

        ISFSArray others = dt.GetSFSArray("others");
        // When "others" is absent, only the spawned user is shown. Each listed user is added to
        // GameRoom as having selected a team.
        if (others != null)
        {
            for (int i = 0; i < others.Count; i++)
            {
                ISFSObject jother = others.GetSFSObject(i);
                int userID = jother.GetInt("id");
                int oslotID = jother.GetInt("slotID");
                string oteamType = jother.GetUtfString("teamType");
                // GetUserById gives null for a user the client does not know. Then oUser.Name
                // throws, OnExtensionResponse catches it, and the rest of this reply is skipped.
                User oUser = this.smartFox.UserManager.GetUserById(userID);
                int uSlotID = oslotID + 1;
                
                GetObject("txt_p" + (uSlotID)).GetComponent<TextMesh>().text = oUser.Name;
                GetObject("txt_p" + (uSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.white;
                GetObject("p" + (uSlotID)).GetComponent<Button>().SetToggle(true);
                   
                PlayerData data = gameRoom.AddRecipient(userID);
                data.teamSelected = true;
                data.teamSlotID = oslotID;
                data.team = (oteamType == "Left") ? 0 : 1;
            }
        }

        User user = smartFox.UserManager.GetUserById(id);
        // A spawn for this user fills myData and selectSlotID, so a later slot press reverts the
        // right label; a spawn for someone else adds them as a recipient.
        if (id == smartFox.MySelf.Id)
        {

            gameRoom.setMyData();
            gameRoom.myData.teamSlotID = slotID;
            gameRoom.myData.teamSelected = true;
            gameRoom.myData.team = (teamType == "Left") ? 0 : 1;
            Debug.Log("mySlot " + slotID);
           
            int idx = slotID + 1;
            GetObject("txt_p" + (idx)).GetComponent<TextMesh>().text = smartFox.MySelf.Name;
            GetObject("txt_p" + (idx)).GetComponent<TextMesh>().renderer.material.color = Color.white;
            GetObject("p" + (idx)).GetComponent<Button>().SetToggle(true);
            this.selectSlotID = idx;
        }
        else
        {
            
            int idx = slotID + 1;
            GetObject("txt_p" + (idx)).GetComponent<TextMesh>().text = user.Name;
            GetObject("txt_p" + (idx)).GetComponent<TextMesh>().renderer.material.color = Color.white;
            GetObject("p" + (idx)).GetComponent<Button>().SetToggle(true);
            PlayerData data = gameRoom.AddRecipient(id);
            data.teamSelected = true;
            data.teamSlotID = slotID;
            data.team = (teamType == "Left") ? 0 : 1; ;
        }

        // This re-enables input after any spawn reply, undoing the Disable in Start.
        gl.Enable();
    }


    private void HandleUpdate(ISFSObject dt)
    {
        ISFSObject jplayer = dt.GetSFSObject("player");
        int id = dt.GetInt("id");
        int slotID = jplayer.GetInt("slotID");

        if (id != smartFox.MySelf.Id)
        {
            if (gameRoom.HasRecipient(id))
            {
            }
        }
    }
    /// <summary>
    /// Moves the label of another user already in GameRoom from the old slot to the new one and
    /// updates their PlayerData. Replies about this user are left to HandleConfirmed, and unknown
    /// users are ignored.
    /// </summary>
    private void HandleSelect(ISFSObject dt)
    {
        ISFSObject jplayer = dt.GetSFSObject("player");
        int id = dt.GetInt("id");
        int slotID = jplayer.GetInt("slotID");
        string teamType = jplayer.GetUtfString("teamType");

        if (id != smartFox.MySelf.Id)
        {
            if (gameRoom.HasRecipient(id))
            {
                User user = smartFox.UserManager.GetUserById(id);
                PlayerData data = gameRoom.GetOtherData(id);

                // The old slot must be read before data.teamSlotID is overwritten below.
                GetObject("txt_p" + (data.teamSlotID + 1)).GetComponent<TextMesh>().text = "Computer";
                GetObject("txt_p" + (data.teamSlotID + 1)).GetComponent<TextMesh>().renderer.material.color = Color.grey;
                GetObject("p" + (data.teamSlotID + 1)).GetComponent<Button>().SetToggle(false);

                int uSlotID = slotID + 1;

                GetObject("txt_p" + (uSlotID)).GetComponent<TextMesh>().text = user.Name;
                GetObject("txt_p" + (uSlotID)).GetComponent<TextMesh>().renderer.material.color = Color.white;
                GetObject("p" + (uSlotID)).GetComponent<Button>().SetToggle(true);

                data.teamSelected = true;
                data.teamSlotID = slotID;
                data.team = (teamType == "Left") ? 0 : 1; ;
            }
        }
    }
    /// <summary>
    /// Answers this user's select request. On success it copies slot and team from the reply into
    /// myData. In either case it fires the pending callback with the flag and clears it, so a
    /// repeated confirm calls nothing.
    /// </summary>
    private void HandleConfirmed(ISFSObject dt)
    {
        ISFSObject jplayer = dt.GetSFSObject("player");
        int id = dt.GetInt("id");
        bool success = jplayer.GetBool("success");
        Debug.Log("Handle Config " + id + ", " + success);

        if (id == smartFox.MySelf.Id)
        {
            if (success)
            {
                gameRoom.myData.teamSlotID = jplayer.GetInt("slotID");
                gameRoom.myData.team = (jplayer.GetUtfString("teamType") == "Left" ? 0 : 1);
                gameRoom.myData.teamSelected = true;
            }
            if (this.sendCallback != null)
            {
                this.sendCallback(success);
            }
            this.sendCallback = null;

        }
    }
    /// <summary>
    /// Global.CREATOR is only ever set to true in this handler, never cleared.
    /// </summary>
    private void HandleChangeMaster(ISFSObject dt)
    {
        int id = dt.GetInt("id");
        Debug.Log("ChangeMaster new master: " + id);
        if (id == smartFox.MySelf.Id)
        {
            Global.CREATOR = true;
        }
    }

    private void HandleNext(ISFSObject dt)
    {
        ISFSObject jplayer = dt.GetSFSObject("player");
        int id = dt.GetInt("id");
        Debug.Log("HandleNext " + id);
        if (id == smartFox.MySelf.Id)
        {
            // myData.page is set before the callback, which changes the scene.
            gameRoom.myData.page = 1;

            if (this.nextCallback != null)
            {
                this.nextCallback(true);
            }
            this.nextCallback = null;
        }
    }

    /// <summary>
    /// Routes each reply by its "cmd". Unknown commands are ignored, and "closeGame" leaves the
    /// room. An exception from a cast, a missing key or a handler is logged, and the rest of that
    /// reply is dropped.
    /// </summary>
    private void OnExtensionResponse(BaseEvent evt)
    {
        try
        {
            string cmd = (string)evt.Params["cmd"];
            ISFSObject dt = (SFSObject)evt.Params["params"];
            if (cmd == "spawnTeam")
            {
                this.HandleSpawn(dt);
            }
            else if (cmd == "moveTeam")
            {
                this.HandleUpdate(dt);
            }
            else if (cmd == "selectTeam")
            {
                this.HandleSelect(dt);
            }
            else if (cmd == "confirmedTeam")
            {
                this.HandleConfirmed(dt);
            }
            else if (cmd == "nextTeam")
            {
                this.HandleNext(dt);
            }
            else if (cmd == "closeGame")
            {
                this.LeaveRoom();
            }
            else if (cmd == "changeMaster")
            {
                this.HandleChangeMaster(dt);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
        }
    }

    private void OnConnectionLost(BaseEvent evt)
    {
        // Listeners are removed first, then "lobby" loads with no delay argument, unlike
        // LeaveRoom.
        UnsubscribeDelegates();
        SceneController.getInstance().SetScene("lobby");
    }
    private void OnUserLeaveRoom(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];
        Room room = (Room)evt.Params["room"];

         // The leaving user's slot is read from GameRoom and reverted to Computer before
         // RemoveRecipient runs.
         PlayerData data = gameRoom.GetOtherData(user.Id);
         GetObject("txt_p" + (data.teamSlotID  + 1)).GetComponent<TextMesh>().text = "Computer";
         GetObject("txt_p" + (data.teamSlotID  + 1)).GetComponent<TextMesh>().renderer.material.color = Color.grey;
         GetObject("p" + (data.teamSlotID  + 1)).GetComponent<Button>().SetToggle(false);

        Debug.Log("User " + user.Name + " left");
        gameRoom.RemoveRecipient(user.Id);
    }

    // --------------------------------------------
    // UI event handlers
    // --------------------------------------------
    public void LeaveRoom()
    {
        // With no connection it only changes scene. Otherwise it removes the listeners before
        // sending the leave request, so this page does not handle the events that follow, and then
        // loads "lobby".
        if (smartFox == null)
        {
            SceneController.getInstance().SetScene("lobby",2f);
            return;
        }
        UnsubscribeDelegates();
        smartFox.Send(new LeaveRoomRequest(smartFox.LastJoinedRoom));
        SceneController.getInstance().SetScene("lobby", 2f);
    }

    void OnApplicationQuit()
    {
        // Removes the listeners from the shared connection when the application quits.
        UnsubscribeDelegates();
    }

    public bool isMine(int userId)
    {
        // Compares against the connected user's ID; this throws if smartFox is null.
        return userId == smartFox.MySelf.Id;
    }

}
