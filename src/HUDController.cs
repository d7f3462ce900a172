/*
 * Scene-wide HUD that shows the arcade score every frame and builds the end-of-match popup.
 * ShowEndScreen picks a Resources prefab by owner flag and winning team, instantiates it through
 * DisplayController and then wires its buttons by name; HideEndScreen destroys that popup. The
 * static instance is set in Awake, so GetInstance returns null before then.
 */
using UnityEngine;

public class HUDController : MonoBehaviour {

	public static HUDController __instance;

	public GameObject endScreenMasterBlue;
	public GameObject endScreenBlue;

	public GameObject endScreenMasterRed;
	public GameObject endScreenRed;

	public GameObject endScreenMasterDraw;
	public GameObject endScreenDraw;

	public TextMesh txtScore;

	public GameObject popup;

	public static HUDController GetInstance(){
		return __instance;
	}
	
	void Awake () {
		__instance = this;	
	}
	
	void Start(){
	}

	void Update()
	{
		if(txtScore == null) {
			return;
		}
		// Zero-pads to at least three digits: 7 shows as 007, and 1234 stays 1234.
		txtScore.text = string.Format("{0:000}", ArcadeController.GetInstance().score);
	}

	/// <summary>
	/// Scans every object tagged Button, so it must run after the popup exists; the callback
	/// replaces any earlier onClick on each object whose name matches.
	/// </summary>
	private void onButtonClick(string name, ButtonCallback callback) {
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Button");
		foreach (GameObject instance in objects){
			if(instance.name == name) {
				instance.GetComponent<Button>().onClick = callback;				
			}
		}
	}
	
	/// <summary>
	/// The stage is only marked won on a win, but the end scene loads in both cases.
	/// </summary>
	public void ShowCutscene(bool isWon, int showID){
		Global.WON 	= isWon;
		if(isWon)
		{
			ArcadeController.GetInstance().WonStage();
		}
		SceneController.getInstance().SetScene("arcadeEndScreen", 1);
	}

	public void ShowEndScreen(bool isOwner, int winTeam) {
		SfxController.GetInstance().PlaySFX(TypeSFX.WIN, 1.0f);
		Debug.Log("ShowEndScreen " + isOwner + ", " + winTeam);
		if(isOwner) {
			// Team -1 selects the red screen, 1 the blue one, and any other value the draw screen.
			if(winTeam == -1) {
				popup = (DisplayController.GetInstance().Instantiate("endScreenMasterRed") as GameObject);
			} else if (winTeam == 1) {
				popup = (DisplayController.GetInstance().Instantiate("endScreenMasterBlue") as GameObject);
			} else {
				popup = (DisplayController.GetInstance().Instantiate("endScreenDrawMaster") as GameObject);
			}
			// Only the owner gets end and restart buttons; each plays a click, calls
			// GlobalDispatcher.Disable and then sends its request through NetworkManager.
			onButtonClick("btn_end", delegate() {
				Debug.Log("CLICK END");
				SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1.0f);
				GlobalDispatcher.GetInstance().Disable(false, new Vector3(0, 15, 2.3f));
				NetworkManager.Instance.SendCloseGame();
			});
			onButtonClick("btn_restart", delegate() {
				Debug.Log("CLICK RESTART");
				SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1.0f);
				GlobalDispatcher.GetInstance().Disable(false, new Vector3(0, 15, 2.3f));
				NetworkManager.Instance.SendCountdown(null);
			});
		} else {
			if(winTeam == -1) {
				popup = (DisplayController.GetInstance().Instantiate("endScreenRed") as GameObject);
			} else if (winTeam == 1) {
				popup = (DisplayController.GetInstance().Instantiate("endScreenBlue") as GameObject);
			} else {
				popup = (DisplayController.GetInstance().Instantiate("endScreenDraw") as GameObject);
			}
			// Players other than the owner can only leave the room.
			onButtonClick("btn_leave", delegate() {
				Debug.Log("CLICK LEAVE");
				SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1.0f);
				NetworkManager.Instance.LeaveRoom();
			});
		}
	}

	public void HideEndScreen() {
		Debug.Log("HideScreen ");
		// Clearing the field makes a second call do nothing.
		if(popup != null) {
			Destroy(popup);
			popup = null;
		}
	}
	
}
