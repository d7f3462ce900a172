/*
 * Connects a Unity client to a SmartFox server and logs in automatically, showing the connection
 * status in a text mesh. Start picks the server address, wires the OK button and prefetches the
 * socket policy; only if that succeeds does StartSmartFox register listeners and connect. Events
 * are pumped in FixedUpdate, so OnConnection, OnLogin and OnUdpInit run on Unity's main thread and
 * chain connect, login and UDP setup. When UDP setup succeeds, the listeners are removed and the
 * game switches to the lobby scene, with the client kept in SmartFoxConnection. A failure stores
 * an error message, which Update then shows.
 */
using System;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Logging;
public class LoginGUI : MonoBehaviour
{
    /// <summary>
    /// Either a new client or the one already held by SmartFoxConnection; stays null if the policy
    /// prefetch fails.
    /// </summary>
    private Sfs2X.SmartFox smartFox;
    /// <summary>
    /// Start overwrites this with serverIp or localIp before any connection attempt.
    /// </summary>
    public string serverName = "203.0.113.10";
    public string serverIp = "127.0.0.1";
    public string localIp = "127.0.0.1";
    public int serverPort = 9933;
    public string zone = "SnowBrawl";
    public bool debug = true;
    private string username = string.Empty;
    private string loginErrorMessage = string.Empty;
	private const string CONNECTION_ERROR = "Cannot connect\nto the server at this time.\n\nPlease try again.";
	private const string CONNECTION_TIMEOUT = "Sorry!\nConnection failed.\n\nPlease try again.";
	private const string CONNECTION_WAIT = "Waiting for connection to CN server.\nIf you still can't connect\nafter 10 seconds,\nplease try reconnecting.";
    private bool shuttingDown;
    public  GUISkin sfsSkin;
	private bool isConnected = false;

	/// <summary>
	/// Guards StartSmartFox so that listeners are registered and Connect is called at most once per
	/// component.
	/// </summary>
	private bool isPolicy = false;
	public bool isOnline = false;
	public  TextMesh txtMessage;
	public Button button;
	/// <summary>
	/// Set once a login request is sent; it makes DrawLoginGUI show a status panel instead of the
	/// form.
	/// </summary>
	private bool isLoginRequest;
	
    #region Unity's callbacks

    private void OnApplicationQuit()
    {
        shuttingDown = true;
    }

    private void FixedUpdate()
    {
        // Dispatches the client's queued events to the registered listeners on the main thread,
        // once per physics step.
        if (smartFox != null) smartFox.ProcessEvents();
    }

    private void Start()
    {
		SfxController.GetInstance();

        // Both branches assign serverName, so whatever the inspector holds there is replaced.
        if (isOnline)
        {
            serverName = serverIp;
        }
        else
        {
            serverName = localIp;
        }

        // Needed to keep the connection open while the app is running in the background
        Application.runInBackground = true;

		// Wires every object tagged Button and named btnOk: a click clears Global.SMARTFOX,
		// disconnects any client and returns to the screens scene.
		onButtonClick("btnOk", delegate() {
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
			Global.SMARTFOX = false;
			if(smartFox!=null){
				
				smartFox.Disconnect();
			}
			SceneController.getInstance().SetScene("screens",1);
		});
        // Runs synchronously at the end of Start; a successful prefetch leads straight into
        // StartSmartFox.
        PrefetchSocketPolicy();
    }

	
	/// <summary>
	/// Meant to run as a coroutine: after three seconds of scaled game time it disconnects the
	/// client if one exists.
	/// </summary>
	private System.Collections.IEnumerator RequestTimeout()
	{
		yield return new WaitForSeconds(3);
		if(smartFox!=null)
			smartFox.Disconnect();
	}

    private void PrefetchSocketPolicy()
    {
        bool policyOK = false;
        // Tries the game port first and then port 8080, each with a 500 ms timeout, so Start can
        // block for about a second when both fail.
        if (Security.PrefetchSocketPolicy(serverName, Convert.ToInt32(serverPort), 500))
        {
            policyOK = true;
            Global.POLICY = true;
        }
        else if (Security.PrefetchSocketPolicy(serverName, Convert.ToInt32(8080), 500))
        {
            policyOK = true;
            Global.POLICY = true;
        }
        else
        {
            policyOK = false;
        }
 
        // On failure no client is created, smartFox stays null, and nothing retries; Update keeps
        // showing the error.
        if (!policyOK)
        {
            loginErrorMessage = CONNECTION_ERROR;
        }
        else
        {
            StartSmartFox();
        }


    }

    

	#endregion	
	
	#region SmartFox Setup code
    /// <summary>
    /// All SmartFox related initializazion and callbacks registration
    /// is done here.
    /// </summary>
    private void StartSmartFox()
    {
		// A second call returns at once, so listeners are never added twice to the same client.
		if (isPolicy) {
			return;
		
		}isPolicy = true;
        // Create a new SmartFox object and hold the reference
        if (SmartFoxConnection.IsInitialized)
        {
            // Reuses the client stored by an earlier successful OnConnection instead of creating
            // another.
            smartFox = SmartFoxConnection.Connection;
        }
        else
        {
            smartFox = new Sfs2X.SmartFox(debug);
        }


        // LOGIN and LOGIN_ERROR share OnLogin, which tells them apart by evt.Type.
        smartFox.AddEventListener(Sfs2X.Core.SFSEvent.CONNECTION, OnConnection);
        smartFox.AddEventListener(Sfs2X.Core.SFSEvent.CONNECTION_LOST, OnConnectionLost);
        smartFox.AddEventListener(Sfs2X.Core.SFSEvent.CONFIG_LOAD_SUCCESS, onConfigLoadSuccess);
        smartFox.AddEventListener(Sfs2X.Core.SFSEvent.CONFIG_LOAD_FAILURE, onConfigLoadFailure);
        smartFox.AddEventListener(Sfs2X.Core.SFSEvent.LOGIN, OnLogin);
        smartFox.AddEventListener(Sfs2X.Core.SFSEvent.LOGIN_ERROR, OnLogin);
        smartFox.AddEventListener(Sfs2X.Core.SFSEvent.UDP_INIT, OnUdpInit);
        smartFox.AddLogListener(LogLevel.DEBUG, OnDebugMessage);

        // We do the actual SmartFox connection on our own
        smartFox.Connect(serverName, serverPort);


        Debug.Log("Connect SFS2x " + serverName + ", " + serverPort);

    }
	
	

    #endregion
	
    private void Update()
	{
		// Runs every frame and overwrites the text mesh; any non-empty loginErrorMessage,
		// including CONNECTION_TIMEOUT, is shown as CONNECTION_ERROR.
		string message = LoginGUI.CONNECTION_WAIT;
		if (loginErrorMessage != string.Empty)
		{
			message = LoginGUI.CONNECTION_ERROR;
		}
		txtMessage.text = message;
		
	}
	
	/// <summary>
	/// Searches only objects tagged Button that exist at call time, and replaces the onClick of
	/// every one whose name matches.
	/// </summary>
	void onButtonClick(string name, ButtonCallback callback) {
		foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("Button")) {
			if (gameObject.name == name) {
				gameObject.GetComponent<Button>().onClick = callback;
			}
		}
	}
    /// <summary>
    /// Shows the login form only when the client reports connected and OnConnection has set
    /// isConnected; otherwise it shows a message panel chosen by the same rule as Update.
    /// </summary>
    private void OnGUI2()
    {
        // Show login panel or buttons to join rooms
        GUI.skin = sfsSkin;
        if ((smartFox != null && smartFox.IsConnected && isConnected))
        {
            DrawLoginGUI();
        }
        else
        {
            string message = LoginGUI.CONNECTION_WAIT;
            if (loginErrorMessage != string.Empty)
            {
                message = LoginGUI.CONNECTION_ERROR;
            }
            DrawMessagePanelGUI(message);
        }
    }
    private void DrawWaitPanelGUI(string message)
    {
		float width = 500;
		float height = 300;
		// Screen.width / 2 is integer division; on a 1280x720 screen, x = 640 - 250 = 390 and y =
		// 360 - 150 = 210, which centres the 500x300 panel.
		float x = Screen.width / 2 - width / 2;
		float y = Screen.height / 2 - height / 2;
		
		GUILayout.BeginArea(new Rect(x, y, width, height));
		GUILayout.Box("Snow Brawl 3", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
		
		GUILayout.BeginVertical();
		
		GUILayout.BeginArea(new Rect(20, 35, width - 40, height - 65), GUI.skin.customStyles[0]);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		
		// GetStyle returns the skin's own Label style object, so this alignment change affects
		// every label drawn with the skin afterwards.
		GUIStyle middleLabel = GUI.skin.GetStyle("Label");
		middleLabel.alignment = TextAnchor.UpperCenter;
		GUILayout.Label(message);
		
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
    }

    /// <summary>
    /// Same layout as DrawWaitPanelGUI, but the inner area starts 5 px higher, is 5 px taller and
    /// adds a Back button.
    /// </summary>
    private void DrawMessagePanelGUI(string message)
    {
		float width = 500;
		float height = 300;
		float x = Screen.width / 2 - width / 2;
		float y = Screen.height / 2 - height / 2;
		
		GUILayout.BeginArea(new Rect(x, y, width, height));
		GUILayout.Box("Snow Brawl 3", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
		
		GUILayout.BeginVertical();
		
		GUILayout.BeginArea(new Rect(20, 30, width - 40, height - 60), GUI.skin.customStyles[0]);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		
		GUIStyle middleLabel = GUI.skin.GetStyle("Label");
		middleLabel.alignment = TextAnchor.UpperCenter;
		GUILayout.Label(message);
		
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		// Back removes every listener before leaving for the screens scene, but it does not
		// disconnect the client.
		if (GUILayout.Button("Back"))
		{
			UnregisterSFSSceneCallbacks();
			SceneController.getInstance().SetScene("screens",1);
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
		}

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
    }
    /// <summary>
    /// Draws the login GUI with username, server name and server port fields
    /// </summary>
    private void DrawLoginGUI()
    {

		// After a login request the form gives way to a status panel: the Back panel if an error
		// is stored, otherwise the wait text.
		if (isLoginRequest) {
			if (loginErrorMessage != string.Empty){
				string message = LoginGUI.CONNECTION_ERROR;
				DrawMessagePanelGUI(message);
			}else{
				DrawWaitPanelGUI(LoginGUI.CONNECTION_WAIT);
			}
			return;
		}
		
		float width = 500;
		float height = 300;
		float x = Screen.width / 2 - width / 2;
		float y = Screen.height / 2 - height / 2;
		
		GUILayout.BeginArea(new Rect(x, y, width, height));
		GUILayout.Box("LOGIN", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
		
		GUILayout.BeginVertical();
		
		GUILayout.BeginArea(new Rect(20, 35, width - 40, height - 65), GUI.skin.customStyles[0]);

		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Username: ");
		// The field returns the edited string on each GUI event; 25 caps its length.
		username = GUILayout.TextField(username, 25, GUILayout.MinWidth(200));
		GUILayout.EndHorizontal();
		

		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Server Name: ");
		serverName = GUILayout.TextField(serverName, 25, GUILayout.MinWidth(200));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Server Port: ");
		// Parsed on every GUI event: the field holds at most four characters, and int.Parse throws
		// FormatException if it is emptied or holds non-digits.
		serverPort = int.Parse(GUILayout.TextField(serverPort.ToString(), 4, GUILayout.MinWidth(200)));
		GUILayout.EndHorizontal();
		
		GUILayout.Label(loginErrorMessage);
		
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // Pressing Enter, read from the raw key-down event as '\n', sends the request just as the
        // button does.
        if (GUILayout.Button("Login") || (Event.current.type == EventType.keyDown && Event.current.character == '\n') ) 
        {
            Debug.Log("Sending login request");
            isLoginRequest = true;
            // Sends the typed name, an empty password and the configured zone; the result arrives
            // in OnLogin.
            smartFox.Send(new LoginRequest(username, string.Empty, zone));
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
        }
    	GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
    }
	

    /// <summary>
    /// Unregister all scene callbacks (from LoginScene) as we'll not use them anymore (Good practice)
    /// </summary>
    private void UnregisterSFSSceneCallbacks()
    {
        // Removes every listener on the client, not only those this class added; the connection
        // itself stays open.
        if (smartFox != null)
        {
            smartFox.RemoveAllEventListeners();
        }
 
    }

    #region SmartFoxServer Callbacks
    public void OnConnection(BaseEvent evt)
    {
        // Both parameters are cast directly; the error text is only logged.
        bool success = (bool)evt.Params["success"];
        string error = (string)evt.Params["errorMessage"];

        Debug.Log("On Connection callback got: " + serverName + " " + success + " (error : <" + error + ">)");
		
		// Clears any earlier error before this attempt's result is recorded.
		loginErrorMessage = string.Empty;
        if (success)
        {
			// Stores the client where StartSmartFox looks for an existing one.
			SmartFoxConnection.Connection = smartFox;
			isConnected = true;
			Debug.Log("connected");
			isLoginRequest = true;
            // Logs in automatically with Global.USERNAME, not the username field, and sets
            // isLoginRequest so any form drawn shows the wait panel.
            smartFox.Send(new LoginRequest(Global.USERNAME, string.Empty, zone));
        }
        else
        {
            // Show error message
            loginErrorMessage = LoginGUI.CONNECTION_ERROR;
			isConnected = false;
			Debug.Log("not connected");
        }
    }

    public void OnConnectionLost(BaseEvent evt)
    {
		isConnected = false;

        string reason = (string)evt.Params["reason"];
        loginErrorMessage = LoginGUI.CONNECTION_TIMEOUT;
        Debug.Log("Connection was lost. Reason: " + reason);

        // Reset all SmartFoxServer 2X instances
        if (smartFox != null)
        {
            // Disconnects and strips all listeners, so later events from this client no longer
            // reach this component.
            smartFox.Disconnect();
        }
        UnregisterSFSSceneCallbacks();
    }

    public void onConfigLoadSuccess(BaseEvent evt)
    {
        Debug.Log("Config load success!");
        Debug.Log("Server settings: " + smartFox.Config.Host + ":" + smartFox.Config.Port);
    }

    public void onConfigLoadFailure(BaseEvent evt)
    {
        Debug.Log("Config load failure!!!");
    }

    // Use it to understand what's going on in the client side
    public void OnDebugMessage(BaseEvent evt)
    {
        string message = (string)evt.Params["message"];
        Debug.Log("[SFS DEBUG] " + message);
    }

    public void OnLogin(BaseEvent evt)
    {
        // A rejected login comes as LOGIN_ERROR; on LOGIN only a "success" key that is present and
        // false counts as failure, and a missing key is treated as success.
        if (evt.Type == Sfs2X.Core.SFSEvent.LOGIN_ERROR || (evt.Params.Contains("success") && !(bool)evt.Params["success"]))
        {
           
            loginErrorMessage = LoginGUI.CONNECTION_ERROR;
			Debug.Log("Login error: "+loginErrorMessage);
            smartFox.Disconnect();
        }
        else
        {
            Debug.Log("Login ok");
            // UDP is set up on the same host and port as TCP; its result arrives in OnUdpInit.
            smartFox.InitUDP(serverName, serverPort);
        }
    }

    public void OnUdpInit(BaseEvent evt)
    {        
        // As in OnLogin, a missing success key counts as success.
        if (evt.Params.Contains("success") && !(bool)evt.Params["success"])
        {
            loginErrorMessage = LoginGUI.CONNECTION_ERROR;
			Debug.Log("UDP error: "+loginErrorMessage);
            smartFox.Disconnect();
			Global.HAS_UDP = false;
        }
        else
        {
            Debug.Log("UDP ok");
			Global.HAS_UDP = true;
			// show next screen
            loginErrorMessage = string.Empty;

            // On the next scene we want to use the same connection
            UnregisterSFSSceneCallbacks();
			// Listeners are removed before the switch to the lobby, and the open client stays in
			// SmartFoxConnection; Global.SMARTFOX is set only after SetScene returns.
			SceneController.getInstance().SetScene("lobby",1);
			Global.SMARTFOX = true;
			
		
        }
    }
    #endregion


	}
