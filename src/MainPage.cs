/*
 * Runs the main menu: plays menu music, uploads any kills and deaths the account holds when
 * online, wires the menu buttons to other scenes, and slides between the screens list.
 * _currentScreen and _currentIndex track the shown screen; Start sets them, and after that only
 * SetScreen changes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainPage : MonoBehaviour {
	
	public List<GameObject> screens;
	
	private GameObject _currentScreen;
	private int _currentIndex;
	
	private RaycastHit hit;
	
	// Use this for initialization
	void Start () {
		// _currentIndex is still 0 here, so the first list entry starts as current.
		_currentScreen = screens[_currentIndex];
		
		DisplayController.GetInstance().Instantiate("Light Snow");				
		DisplayController.GetInstance().Instantiate("MenuBg");
		
		SfxController.GetInstance();
		
		BgmController.GetInstance().PlayBgm(TypeBGM.MENU, 1f);	
		
		if(Global.ONLINE) {
			AccountController accCtrl = AccountController.getInstance();
			
			// Stats are sent only when either count is above zero.
			if(accCtrl.kills > 0 || accCtrl.deaths > 0) {
				
				Debug.Log("KILLS DEATHS --------------");
				Debug.Log(accCtrl.kills + ", " + accCtrl.deaths);
				
				accCtrl.SaveMultiplayer(accCtrl.kills, accCtrl.deaths, delegate(string data) {
					GlobalDispatcher.GetInstance().Enable();	
				});
			}
		}
		
		
		onButtonClick("btn_close", delegate() {
			SetScreen(0, 1);
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
		});
		
		onButtonClick("btn_prev", delegate() {
			SetScreen(_currentIndex - 1, -1);
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
		});
		
		onButtonClick("btn_next", delegate() {	
			SetScreen(_currentIndex + 1, 1);
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
		});	
		
		onButtonClick("btn_instructions", delegate() {		
			SceneController.getInstance().SetScene("instructions", 1f);
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
		});
		
		onButtonClick("btn_multiplayer", delegate() {		
			LoadMultiplayer();
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
		});
		
		onButtonClick("btn_arcade", delegate() {		
			LoadGame();				
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
		});
		
		onButtonClick("btn_leaderboards", delegate() {		
			SceneController.getInstance().SetScene("leaderboards", 1f);
		});
		
		Debug.Log("path " + Application.dataPath);
		
		string test = "0123456789";
		
		Debug.Log(test.Length + ", " + test.Substring(0, 7));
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
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// With dir 1 the old screen snaps to x 0 and slides to local x -3.84 while the new one starts
	/// at 3.84 and slides to 0; dir -1 mirrors both, so content moves right. Both tweens take 0.5
	/// seconds with an ease-in-exponential curve.
	/// </summary>
	public void SetScreen(int index, int dir) {
		// Prev on the first screen and Next on the last one leave every screen where it is.
		if(index < 0 || index >= screens.Count) return;
		float speed = 0.5f;
		float distance = 3.84f;
			
		Hashtable opts = new Hashtable();
		opts.Add("ease", LeanTweenType.easeInExpo);
				
		if(_currentScreen != null) {
			Vector3 pos = _currentScreen.transform.position;
			pos.x = 0;
			_currentScreen.transform.position = pos;
			
			LeanTween.moveLocalX(_currentScreen, -distance * dir, speed, opts);		
		}				
		
		// btn_close passes index 0 with dir 1, so the first screen always enters from the right.
		_currentScreen = screens[index];
		_currentIndex = index;
		
		Vector3 pos2 = _currentScreen.transform.position;
		pos2.x = distance * dir;
		_currentScreen.transform.position = pos2;
		
		LeanTween.moveLocalX(_currentScreen, 0, speed, opts);	
	}
	
	/// <summary>
	/// The arcade button opens the intro cutscene scene.
	/// </summary>
	public void LoadGame() {
		SceneController.getInstance().SetScene("intro", 1f);		
	}
	
	public void LoadMultiplayer() {
		Debug.Log(SmartFoxConnection.IsInitialized + " --------- " + SmartFoxConnection.Connection);
		// Without the SMARTFOX flag the login scene opens, otherwise the lobby.
		if(!Global.SMARTFOX) {
			SceneController.getInstance().SetScene("login", 1f);
		}
		else {
			SceneController.getInstance().SetScene("lobby", 1f);
		}
	}
}
