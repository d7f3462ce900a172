/*
 * Unless already online, shows the Disabler while the login is checked. On success it sets
 * Global.ONLINE and loads the account data, and the Disabler is removed when the data load or a
 * failed login answers.
 */
using UnityEngine;

public class Main : MonoBehaviour {
	public AccountController _accCtrl;

	void Awake () {
		// Keeps the game updating when the window loses focus.
		Application.runInBackground = true;
	}

	void Start () {
		if (Global.ONLINE) return;

		_accCtrl.AddEventListener(AccountEvent.LOAD, LoadHandler );
		_accCtrl.AddEventListener(AccountEvent.LOADED, LoadedHandler );
		GlobalDispatcher.GetInstance().Disable(true);

		_accCtrl.CheckLogin(delegate(string data) {
			Debug.Log("LOGIN -> " + data);
			_accCtrl.Log("LOGIN: " + data);
			if (data == "SUCCESS") {
				Global.ONLINE = true;
				_accCtrl.LoadData(delegate(string str) {
					GlobalDispatcher.GetInstance().Enable();
					_accCtrl.Log("DATA: " + str);

					// A load result other than "success" clears Global.DATA and switches to the
					// screens scene.
					if (str == "success") {
						Global.DATA = true;
					}
					else {
						Global.DATA = false;
						SceneController.getInstance().SetScene("screens", 1);
					}
				});
				Debug.Log("DATA");
			}
			else {
				GlobalDispatcher.GetInstance().Enable();
				Global.ONLINE = false;
				Debug.Log("POPUP");
			}
		});
		_accCtrl.Log("path: "+ Application.dataPath);
	}

	void Update () {
		
	}

	void LoadHandler (Obnelio.Generics.Event e) {
		_accCtrl.Log("loadhander " + e);
	}

	void LoadedHandler (Obnelio.Generics.Event e) {
		_accCtrl.Log("loadedhander " + e);
	}
}
