/*
 * Pages through the instructions: the MovieClip named screen starts on frame 0, the left and right
 * buttons step it back or forward one frame with a click sound, and the exit button returns to the
 * screens scene.
 */
using UnityEngine;

public class InstructionsPage : MonoBehaviour {
	
	public MovieClip screen;

	// Use this for initialization
	void Start () {
		
		DisplayController.GetInstance().Instantiate("Light Snow");				
		DisplayController.GetInstance().Instantiate("MenuBg");
		
		screen = GameObject.Find("screen").GetComponent<MovieClip>();
		screen.gotoAndStop(0);
		
		onButtonClick("btnLeft", delegate(){ 										
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			screen.prevFrame();
		});
		
		onButtonClick("btnRight", delegate(){ 			
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			screen.nextFrame();
		});
		
		onButtonClick("btnExit", delegate(){ 						
			SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1f);
			SceneController.getInstance().SetScene("screens", 1f);
		});
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Sets onClick on every Button-tagged object with exactly this name, replacing any earlier
	/// callback; with no match nothing is wired.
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
}
