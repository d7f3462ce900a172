/*
 * Lets a player pick a map and create a multiplayer game room over an existing SmartFox
 * connection. While isRandom is set, Update steps mapID every frame so the thumbnail cycles under
 * the label Random; Next and Prev move through the nine maps with Random as the stop between last
 * and first. Select creates the room with the current mapID, and joining a game room moves on to
 * team selection. FixedUpdate pumps SmartFox events, and the back button and each event handler
 * that leaves the scene remove all listeners first.
 */
using UnityEngine;
using System.Collections.Generic;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class MapSelectionPage : MonoBehaviour {
	
	private SmartFox smartFox;
	private bool shuttingDown;
	
	public GameObject random;
	
	/// <summary>
	/// textures holds nine thumbnails; mapID stays in 0 to 8 and indexes textures and names in
	/// parallel.
	/// </summary>
	private static List<string> textures;
	private static List<string> names;
	private Transform display;
	
	private TextMesh mapName;
	
	public int mapID;	
	public bool isRandom;
	
	static MapSelectionPage() {
		textures = new List<string>();
		
		textures.Add("townsville_sel");
		textures.Add("icekingdom_sel");
		textures.Add("marzipan_sel");
		textures.Add("Stormalong_harbor_sel");
		textures.Add("endsvill_sel");
		textures.Add("undertown_sel");
		textures.Add("ice_planet_sel");
		textures.Add("the_park_sel");
		textures.Add("elmore_sel");
		
		names = new List<string>();
		
		names.Add("Townsville");
		names.Add("Ice Kingdom");
		names.Add("Marzipan");
		names.Add("Stormalong");
		names.Add("Endsville");
		names.Add("Undertown");
		names.Add("Ice Planet");
		names.Add("The Park");
		names.Add("Elmore");
		names.Add("Random");
	}
	
	void OnApplicationQuit()
	{
		shuttingDown = true;
	}
	
	void Awake()
	{			
		Application.runInBackground = true;
		
		// Without a live connection the scene goes to login and no listeners are registered;
		// smartFox stays null, so FixedUpdate does nothing.
		if(SmartFoxConnection.IsInitialized)
		{
			smartFox = SmartFoxConnection.Connection;
		}
		else
		{
			SceneController.getInstance().SetScene("login", 1f);			
			return;
		}		
		
		smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);		
		smartFox.AddEventListener(SFSEvent.ROOM_CREATION_ERROR, OnCreateRoomError);
		
		Debug.Log("SMARTFOX " + smartFox);
	}	
	
	void Start() {			
		
		DisplayController.GetInstance().Instantiate("Light Snow");				
		DisplayController.GetInstance().Instantiate("MenuBg");
		
		BgmController.GetInstance().PlayBgm(TypeBGM.MENU, 1f);	
		
		onButtonClick("btn_select", delegate() {		
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);			
			// Clearing isRandom stops Update's cycling, so choosing Random takes whichever map
			// mapID held on that frame.
			GlobalDispatcher.GetInstance().Disable(false);
			isRandom = false;
			random.renderer.enabled = false;
			Global.CREATOR = true;			
			CreateGame(mapID);
		});
		
		onButtonClick("btn_left", Prev);
		
		onButtonClick("btn_right", Next);
		
		onButtonClick("btnBack", delegate() {
			GlobalDispatcher.GetInstance().Disable(false);
			UnregisterSFSSceneCallbacks();
			SceneController.getInstance().SetScene("lobby", 1f);
		});
		
		display = GameObject.Find("thumb").transform;	
		mapName = GameObject.Find("mapName").GetComponent<TextMesh>();
		
		isRandom = true;				
	}
	
	/// <summary>
	/// From Random, Next shows map 0; from map 8 mapID reaches 9, wraps to 0 and returns to Random.
	/// </summary>
	private void Next() {
		SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);	
		
		if(isRandom) {
			isRandom = false;			
			mapID = 0;
			UpdateDisplay();
			random.renderer.enabled = false;
			return;
		}
		
		mapID++;
		if(mapID >= textures.Count) {
			mapID = 0;
			isRandom = true;
			random.renderer.enabled = true;
		}
		UpdateDisplay();
	}
	
	/// <summary>
	/// From Random, Prev shows map 8; from map 0 it goes to Random with mapID at 8.
	/// </summary>
	private void Prev() {
		SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);	
		
		if(isRandom) {
			isRandom = false;
			mapID = textures.Count - 1;
			UpdateDisplay();
			random.renderer.enabled = false;
			return;
		}
		
		mapID--;
		if(mapID < 0) {
			mapID = textures.Count - 1;
			isRandom = true;
			random.renderer.enabled = true;
		}
		
		UpdateDisplay();
	}
	
	/// <summary>
	/// Advances one map per frame, wrapping 8 to 0, and reloads the thumbnail through
	/// Resources.Load each time.
	/// </summary>
	void Update() {
		
		if(!isRandom) {
			return;
		}
		
		mapID++;
		if(mapID >= textures.Count) {
			mapID = 0;
		}
		UpdateDisplay();
	}
	
	private void UpdateDisplay() {				
		mapName.text = (isRandom) ? "Random" : names[mapID];
		display.renderer.material.mainTexture = Resources.Load("Textures/maps/thumbs/" + textures[mapID], typeof(Texture2D)) as Texture;
	}
	
	/// <summary>
	/// SmartFox listeners run only when ProcessEvents is called here, on Unity's main thread.
	/// </summary>
	void FixedUpdate()
	{
		if(smartFox != null)
		{			
			smartFox.ProcessEvents();
		}
	}
	
	private void onButtonClick(string name, ButtonCallback callback)
	{
		foreach(GameObject objButton in GameObject.FindGameObjectsWithTag("Button"))
		{
			if(objButton.name == name)
			{
				objButton.GetComponent<Button>().onClick = callback;				
			}	
		}
	}
	
	/// <summary>
	/// The room name adds a random 0 to 998 suffix to the player's name; the room holds up to six
	/// players and no spectators, carries mapID and a state of 0, and runs the NetworkManager
	/// extension. The request asks to join the new room and to leave the last joined one.
	/// </summary>
	private void CreateGame(int mapID)		
	{	
	
		List<RoomVariable> roomVars = new List<RoomVariable>();	
		RoomVariable map = new SFSRoomVariable("mapID", mapID);
		RoomVariable state = new SFSRoomVariable("state", 0);
		
		roomVars.Add(map);
		roomVars.Add(state);
		
		RoomSettings data = new RoomSettings(smartFox.MySelf.Name + "'s game" + UnityEngine.Random.Range(0, 999));
		data.GroupId = "games";
		data.IsGame = true;
		data.MaxUsers = 6;
		data.MaxSpectators = 0;
		RoomPermissions roomPermissions = new RoomPermissions();
		roomPermissions.AllowResizing = true;
		roomPermissions.AllowPasswordStateChange = true;
		data.Permissions = roomPermissions;		
		data.Variables = roomVars;
		data.Extension = new RoomExtension(NetworkManager.ExtName, NetworkManager.ExtClass);
		
		smartFox.Send(new CreateRoomRequest(data, true, smartFox.LastJoinedRoom));
	}
	
	private void UnregisterSFSSceneCallbacks()
	{
		smartFox.RemoveAllEventListeners();
	}
	
	/// <summary>
	/// Listeners are removed even when quitting; only a connection lost during play returns to the
	/// screens scene.
	/// </summary>
	void OnConnectionLost(BaseEvent evt)
	{
		UnregisterSFSSceneCallbacks();
		
		if (shuttingDown)
		{
			return;
		}
		
		SceneController.getInstance().SetScene("screens", 1f);
	}
	
	private void OnJoinRoom(BaseEvent evt)
	{
		Debug.Log("JOIN ROOM");
		// Only joining a game room leaves this scene; other joins are ignored.
		Sfs2X.Entities.Room room = (Sfs2X.Entities.Room)evt.Params["room"];
		
		// Check if we have joined a Game Room
		if (room.IsGame)
		{
			Debug.Log("Joining game room " + room.Name);
			
			// Disconnect this handler and go to Game Room
			UnregisterSFSSceneCallbacks();
			SceneController.getInstance().SetScene("teamSelection", 1f);
		}		
	}
	
	/// <summary>
	/// Any creation error logs the message and returns to the screens scene.
	/// </summary>
	public void OnCreateRoomError(BaseEvent evt)
	{
		string message = (string)evt.Params["error"];
		Debug.Log("Room creation error; the following error occurred: " + message);
		UnregisterSFSSceneCallbacks();
		SceneController.getInstance().SetScene("screens", 1f);
	}
		
}
