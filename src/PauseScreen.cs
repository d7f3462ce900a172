/*
 * Runs a pause overlay. Start sets the shared timer's pause flag and wires three buttons by name.
 * Resume clears the flag, asks SnowBrawl to unpause and destroys this overlay. Exit loads
 * "screens", and Restart calls RestartStage before loading "arcadeVersus"; neither of these two
 * clears the pause flag.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
        TimerController.Instance.pause = true;
        onButtonClick("btnExit", delegate
        {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            SceneController.getInstance().SetScene("screens");
        });
        onButtonClick("btnResume", delegate
        {
            TimerController.Instance.pause = false;
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            SnowBrawl.Instance.Unpause();
            Destroy(gameObject);
           
        });

        onButtonClick("btnRestart", delegate
        {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            ArcadeController.GetInstance().RestartStage();
            SceneController.getInstance().SetScene("arcadeVersus");
        });

	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void onButtonClick(string name, ButtonCallback callback)
    {
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        foreach (GameObject button in buttons)
        {
            if (button.name == name)
            {
                Button btnScript = button.GetComponent<Button>();
                btnScript.onClick = callback;
            }
        }
    
    }
}
