using UnityEngine;

/// <summary>
/// Login backdrop: snow, menu background and menu music.
/// </summary>
public class LoginPage : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DisplayController.GetInstance().Instantiate("Light Snow");				
		DisplayController.GetInstance().Instantiate("MenuBg");
		
		BgmController.GetInstance().PlayBgm(TypeBGM.MENU, 1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
