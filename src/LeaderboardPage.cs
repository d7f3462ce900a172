/*
 * Shows the online leaderboard in two modes, arcade scores (mode 0) and multiplayer kills and
 * deaths (mode 1), ten rows per page. The view methods set mode and page and switch the visible
 * column labels, then the Update methods blank the rows and ask AccountController for that page;
 * the callback fills names and the mode's columns from the JSON reply. Next and Prev change only
 * page and re-run the Update method for the current mode. The first view opens 0.1 seconds after
 * Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardPage : MonoBehaviour {

	public MovieClip clip;

	public Button btnArcade;
	public Button btnOnline;
	public Button btnPrev;
	public Button btnNext;


	public GameObject labelKills;
	public GameObject labelDeaths;
	public GameObject labelScores;
	
	public List<GameObject> ranks = new List<GameObject>();
	public List<GameObject> names = new List<GameObject>();
	public List<GameObject> scores = new List<GameObject>();
	public List<GameObject> kills = new List<GameObject>();
	public List<GameObject> deaths = new List<GameObject>();

	private AccountController accCtrl;
	
	/// <summary>
	/// page counts from 1 and Next and Prev keep it between 1 and 99; mode 0 is arcade, and any
	/// other value loads multiplayer.
	/// </summary>
	public int page = 1;
	public int mode;
	
	// Use this for initialization
	void Start () {		
		DisplayController.GetInstance().Instantiate("Light Snow");				
		DisplayController.GetInstance().Instantiate("MenuBg");
	
		accCtrl = AccountController.getInstance();
		
		onButtonClick("btnArcade", ViewArcade);
		onButtonClick("btnOnline", ViewMultiplayer);
		
		onButtonClick("btnPrev", Prev);
		onButtonClick("btnNext", Next);
		
		onButtonClick("btnClose", delegate() {
			SceneController.getInstance().SetScene("screens", 1f);		
		});		
		
		StartCoroutine(EndFrame());
		
	}
	
	IEnumerator EndFrame() {
		yield return new WaitForSeconds(0.1f);
		ViewArcade();
	}
	
	/// <summary>
	/// Blanks every row to ---, hides the kills and deaths cells and shows the score cells, then
	/// disables input through GlobalDispatcher until the reply arrives.
	/// </summary>
	private void UpdateArcade(){
		
		
		foreach(GameObject label in names) {			
			TextMesh text = label.GetComponent<TextMesh>();
			text.text = "---";
		}
		
		foreach(GameObject label in kills) {			
			TextMesh text = label.GetComponent<TextMesh>();
			label.renderer.enabled = false;
			
			text.text = "---";
		}
		
		foreach(GameObject label in deaths) {			
			TextMesh text = label.GetComponent<TextMesh>();
			label.renderer.enabled = false;
			
			text.text = "---";
		}
		
		foreach(GameObject label in scores) {			
			TextMesh text = label.GetComponent<TextMesh>();
			label.renderer.enabled = true;
			
			text.text = "---";
		}
		
		GlobalDispatcher.GetInstance().Disable(true);
		
		// Asks for 10 rows of the current page and mode; the callback turns input back on before
		// parsing.
		accCtrl.GetLeaderBoards(page, 10, mode, delegate(string data) {	
			GlobalDispatcher.GetInstance().Enable();
		
			WyrmTale.JSON parser = new WyrmTale.JSON();	
			parser.serialized = data;		
		
			var success = parser.ToInt("success");
			// Rows are filled only when success is 1, otherwise they stay ---. Item i fills row i,
			// so a reply with fewer items leaves the remaining rows at ---.
			if(success == 1) {
				WyrmTale.JSON[] items = parser.ToArray<WyrmTale.JSON>("data");
		
				Debug.Log(items.ToString());
				
				for(var i = 0; i < items.Length; i++) {
					var item = items[i];
					var p_user = item.ToString("username");
					var p_score = item.ToString("score");														
					
					names[i].GetComponent<TextMesh>().text = p_user;
					scores[i].GetComponent<TextMesh>().text = p_score;										
				}
			}
		});		
	}
	
	private void UpdateMultiplayer(){
		
		
		foreach(GameObject label in names) {			
			TextMesh text = label.GetComponent<TextMesh>();
			text.text = "---";
		}
		
		foreach(GameObject label in kills) {			
			TextMesh text = label.GetComponent<TextMesh>();
			label.renderer.enabled = true;
			text.text = "---";
		}
		
		foreach(GameObject label in deaths) {			
			TextMesh text = label.GetComponent<TextMesh>();
			label.renderer.enabled = true;
			text.text = "---";
		}
		
		foreach(GameObject label in scores) {			
			TextMesh text = label.GetComponent<TextMesh>();
			label.renderer.enabled = false;
			text.text = "---";
		}
		
		GlobalDispatcher.GetInstance().Disable(true);
		
		accCtrl.GetLeaderBoards(page, 10, mode, delegate(string data) {	
		
			GlobalDispatcher.GetInstance().Enable();
			
			WyrmTale.JSON parser = new WyrmTale.JSON();	
			parser.serialized = data;		
		
			var success = parser.ToInt("success");
			if(success == 1) {
				WyrmTale.JSON[] items = parser.ToArray<WyrmTale.JSON>("data");
		
				for(var i = 0; i < items.Length; i++) {
					var item = items[i];
					var p_user = item.ToString("username");
					var p_kills = item.ToString("kills");
					var p_deaths = item.ToString("deaths");
					
					names[i].GetComponent<TextMesh>().text = p_user;
					kills[i].GetComponent<TextMesh>().text = p_kills;
					deaths[i].GetComponent<TextMesh>().text = p_deaths;
					
				}
			}
		});		
	}
	
	/// <summary>
	/// Resets to page 1 in arcade mode and numbers the rank labels 001, 002 and so on before
	/// loading.
	/// </summary>
	private void ViewArcade() {
		btnArcade.SetToggle(true);
		btnOnline.SetToggle(false);
		
		clip.gotoAndStop(0);
		btnPrev.SetToggle(true);
		page = 1;
		mode = 0;
		
        labelKills.renderer.enabled = labelDeaths.renderer.enabled = false;
        labelScores.renderer.enabled = true;
		
		for(var i = 0; i < ranks.Count; i++) {
			ranks[i].GetComponent<TextMesh>().text = string.Format("{0:000}", i + 1);
		}
		UpdateArcade();
	}
	
	private void ViewMultiplayer() {
		
		btnOnline.SetToggle(true);
		btnArcade.SetToggle(false);
		
		clip.gotoAndStop(1);		
		btnPrev.SetToggle(true);
		
		page = 1;		
		mode = 1;
		
        labelKills.renderer.enabled = labelDeaths.renderer.enabled = true;
        labelScores.renderer.enabled = false;
		
		for(var i = 0; i < ranks.Count; i++) {
			ranks[i].GetComponent<TextMesh>().text = string.Format("{0:000}", i + 1);
		}
		UpdateMultiplayer();
	}
	
	/// <summary>
	/// Ranks are renumbered after the request is sent: on page 3 row 0 reads 021 (0 + 2 * 10 + 1)
	/// and row 9 reads 030; at the page 99 cap the rows read 981 to 990.
	/// </summary>
	private void Next() {
		btnPrev.SetToggle(false);
		
		page++;
		
		if(page > 99) {
			page = 99;
		}
		
		if(mode == 0) {
			UpdateArcade();	
		}
		else {
			UpdateMultiplayer();	
		}
		
		for(var i = 0; i < ranks.Count; i++) {
			var text = ranks[i].GetComponent<TextMesh>();
			text.text = string.Format("{0:000}", i + ((page - 1) * 10) + 1);
		}
		
	}
	
	private void Prev() {
		
		btnNext.SetToggle(false);
		
		page--;
		
		// Page 1 is the floor, and btnPrev gets the same toggle state that ViewArcade and
		// ViewMultiplayer give it on page 1.
		if(page <= 1) {
			page = 1;
			btnPrev.SetToggle(true);
		}
		
		if(mode == 0) {
			UpdateArcade();	
		}
		else {
			UpdateMultiplayer();	
		}
		
		for(var i = 0; i < ranks.Count; i++) {
			var text = ranks[i].GetComponent<TextMesh>();
			text.text = string.Format("{0:000}", i + ((page - 1) * 10) + 1);
		}
		
	}
	
	/// <summary>
	/// Sets onClick on every Button-tagged object with exactly this name, replacing any earlier
	/// callback.
	/// </summary>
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
}
