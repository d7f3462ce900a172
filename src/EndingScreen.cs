/*
 * Shows the end screen after an arcade run: spawns the snow and menu background, plays the ending
 * music, shows the arcade score, saves that score and the team's badge through the account
 * service, and sends the OK button back to the screens scene.
 */
using UnityEngine;

public class EndingScreen : MonoBehaviour {
	
	public TextMesh txtScore;
	
	// Use this for initialization
	void Start () {
		DisplayController.GetInstance().Instantiate("Light Snow");				
		DisplayController.GetInstance().Instantiate("MenuBg");
		
		BgmController.GetInstance().PlayBgm(TypeBGM.END, 1f);
		
		// Eight zero-padded digits, so a score of 1234 shows as 00001234.
		txtScore.text = string.Format("{0:00000000}", ArcadeController.GetInstance().score);
		
		// save score online
		AccountController.getInstance().SaveArcade(ArcadeController.GetInstance().score, delegate(string data) {
			GlobalDispatcher.GetInstance().Enable();	
		});
		
		onButtonClick("btnOk", delegate() {
			SceneController.getInstance().SetScene("screens", 1f);			
		});
		
		AccountController.getInstance().SaveBadge(SBHelper.GetInstance().GetBadgeID(ArcadeController.GetInstance().teamID), null);
		
	}
	
	// Update is called once per frame
	void Update () {
	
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
}
