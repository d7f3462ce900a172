/*
 * Plays the intro comic before arcade selection. Awake stores where each panel was placed and
 * pushes it off that spot, and the Scene methods then tween the panels back one by one. Each tween
 * built with Optional calls OnComplete, which after two seconds calls the next Scene method by
 * name, so the chain rests on the shared scene field and on those method names. Two fades reset
 * panels in between, and either the skip button or the last step goes to Done.
 */
using UnityEngine;
using System.Collections;

public class IntroPage : MonoBehaviour {

	public GameObject panel1;	
	public GameObject panel2;	
	public GameObject panel3;	
	public GameObject panel4;	
	public MovieClip panel5;	
	public MovieClip panel6;	
	public GameObject panel7;	
	
	public Vector3 pos1;	
	public Vector3 pos2;	
	public Vector3 pos3;	
	public Vector3 pos4;	
	public Vector3 pos5;	
	public Vector3 pos6;	
	public Vector3 pos7;	
	
	private string scene;
	
	/// <summary>
	/// Panels 1, 3 and 7 start two units up, panel 2 two down, panel 4 one up, panel 5 three left
	/// and panel 6 one right; z becomes 0 because pos starts as Vector3.zero. A panel placed at y
	/// 0.5 starts at 2.5 and later slides back to 0.5.
	/// </summary>
	private void Awake() {
        pos1 = panel1.transform.position;
        pos2 = panel2.transform.position;
        pos3 = panel3.transform.position;
        pos4 = panel4.transform.position;
        pos5 = panel5.transform.position;
        pos6 = panel6.transform.position;
        pos7 = panel7.transform.position;

        Vector3 pos = Vector3.zero;
        pos.x = pos1.x;
        pos.y = pos1.y + 2;
        panel1.transform.position = pos;

        pos.x = pos2.x;
        pos.y = pos2.y - 2;
        panel2.transform.position = pos;

        pos.x = pos3.x;
        pos.y = pos3.y + 2;
        panel3.transform.position = pos;

        pos.x = pos4.x;
        pos.y = pos4.y + 1;
        panel4.transform.position = pos;

        pos.x = pos5.x - 3;
        pos.y = pos5.y;
        panel5.transform.position = pos;

        pos.x = pos6.x + 1;
        pos.y = pos6.y;
        panel6.transform.position = pos;

        pos.x = pos7.x;
        pos.y = pos7.y + 2;
        panel7.transform.position = pos;
	}
	
	// Use this for initialization
	void Start () {
		DisplayController.GetInstance().Instantiate("Light Snow");	
		
		BgmController.GetInstance().PlayBgm(TypeBGM.CUTSCENE, 1f);
		
		onButtonClick("btnSkip", Done);	
		
		Scene1();	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void FadeIn(System.Action callback) {
		CameraFade.StartAlphaFade( Color.black, false, 1f, 0.0f, callback );
	}
	
	private void FadeOut(System.Action callback) {
		CameraFade.StartAlphaFade( Color.black, true, 1f, 0.0f, callback );
	}
	
	private void FadeIn() {
		CameraFade.StartAlphaFade( Color.black, false, 1f, 0.0f);
	}
	
	private void FadeOut() {
		CameraFade.StartAlphaFade( Color.black, true, 1f, 0.0f);
	}
	
	/// <summary>
	/// Only the last name given is kept in scene, so OnComplete always continues with the step
	/// named by the most recent call.
	/// </summary>
	private Hashtable Optional(string onComplete)
	{
		Hashtable opts = new Hashtable();
        opts.Add("ease", LeanTweenType.easeInExpo);
        opts.Add("onCompleteTarget", this.gameObject);
        opts.Add("onComplete", "OnComplete");		
		scene = onComplete;
		
		return opts;
	}
	
	/// <summary>
	/// Two seconds after a tween ends, invokes the method named in scene on this object, so Scene1
	/// leads to Scene2 and so on.
	/// </summary>
	private void OnComplete() {
		LeanTween.delayedCall(this.gameObject, 2, scene);
	}
	
	private void Scene1() {
		LeanTween.moveY(panel1, pos1.y, 0.5f, Optional("Scene2") );
	}	
	
	private void Scene2() {
		LeanTween.moveY(panel2, pos2.y, 0.5f, Optional("Scene3") );
	}
	
	private void Scene3() {
		LeanTween.moveY(panel3, pos3.y, 0.5f, Optional("Scene4") );
	}
	
	/// <summary>
	/// Inside the fade callback panels 1 to 3 return to their Awake offsets, Scene5 is scheduled
	/// one second later, and FadeOut is started.
	/// </summary>
	private void Scene4() {
		FadeIn(delegate() {
			Vector3 pos = Vector3.zero;
	        pos.x = pos1.x;
	        pos.y = pos1.y + 2;
	        panel1.transform.position = pos;
	
	        pos.x = pos2.x;
	        pos.y = pos2.y - 2;
	        panel2.transform.position = pos;
	
	        pos.x = pos3.x;
	        pos.y = pos3.y + 2;
	        panel3.transform.position = pos;
			
			LeanTween.delayedCall(this.gameObject, 1, "Scene5");
			
			FadeOut();
		});
	}	
	
	private void Scene5() {
		LeanTween.moveY(panel4, pos4.y, 0.5f, Optional("Scene6") );
	}
	
	/// <summary>
	/// panel5 slides in from three units left on frame 0, and Scene7 and Scene8 each advance it one
	/// frame, two seconds apart.
	/// </summary>
	private void Scene6() {
		LeanTween.moveX(panel5.gameObject, pos5.x, 0.5f, Optional("Scene7") );
		panel5.gotoAndStop(0);
	}
	
	
	private void Scene7() {	
		panel5.nextFrame();
		LeanTween.delayedCall(this.gameObject, 2, "Scene8");
	}
	
	private void Scene8() {		
		panel5.nextFrame();
		LeanTween.delayedCall(this.gameObject, 2, "Scene9");
	}
	
	private void Scene9() {
		LeanTween.moveX(panel6.gameObject, pos6.x, 0.5f, Optional("Scene10") );		
		panel6.gotoAndStop(0);
	}
	
	
	private void Scene10() {
		panel6.nextFrame();
		LeanTween.delayedCall(this.gameObject, 2, "Scene11");
	}
	
	/// <summary>
	/// These offsets differ from Awake: panels 4 and 6 go two units up and panel 5 two units down,
	/// all at their target x.
	/// </summary>
	private void Scene11() {
		FadeIn(delegate() {
			Vector3 pos = Vector3.zero;
	        pos.x = pos4.x;
	        pos.y = pos4.y + 2;
	        panel4.transform.position = pos;
	
	        pos.x = pos5.x;
	        pos.y = pos5.y - 2;
	        panel5.transform.position = pos;
	
	        pos.x = pos6.x;
	        pos.y = pos6.y + 2;
	        panel6.transform.position = pos;
			
			LeanTween.delayedCall(this.gameObject, 1, "Scene12");
			
			FadeOut();
		});
	}
	
	private void Scene12() {
		// Optional names Scene14, which waits three seconds more before Done.
		LeanTween.moveY(panel7, pos7.y, 0.3f, Optional("Scene14") );
	}
	
	private void Scene14() {		
		LeanTween.delayedCall(this.gameObject, 3, "Done");		
	}
	
	private void Done() {
		SceneController.getInstance().SetScene("arcadeSelection", 1f);	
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
