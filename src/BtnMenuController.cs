/*
 * Wires up the in-game pause, music and sound buttons. Start looks up the two toggle buttons, sets
 * their frame states from the global flags and attaches click handlers by matching button names.
 * The BGM and SFX handlers flip the global flag, redraw the button, and mute or unmute the
 * matching audio controller.
 */
using UnityEngine;

public class BtnMenuController : MonoBehaviour {

    public Button btnBgm;
    public Button btnSfx;

    /// <summary>
    /// Both properties read and write the shared Global flags, so every reader of Global sees a
    /// change made here.
    /// </summary>
    public bool isBgm { set {Global.BGM = value;}get { return Global.BGM; } }
    public bool isSfx { set { Global.SFX = value; } get { return Global.SFX; } }


    // Use this for initialization
    void Start() {
        btnBgm = GameObject.Find("btnBgm").GetComponent<Button>();
        btnSfx = GameObject.Find("btnSfx").GetComponent<Button>();

        UpdateButtons();

		onButtonClick("btnPause", delegate {
            Debug.Log("pause");
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1);
			SnowBrawl.Instance.Pause();
			// The pause screen is placed under the HUD object at local z 0.8.
			GameObject pause = DisplayController.GetInstance().Instantiate("PauseScreen");
			pause.transform.parent = GameObject.Find("HUD").transform;
			pause.transform.localPosition = new Vector3(0, 0, 0.8f);
		});

		onButtonClick("btnBgm", delegate {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1);
            // The click sound plays before the flag flips.
            isBgm = !isBgm;
            UpdateBgmButton();
            if (!isBgm) BgmController.GetInstance().Mute();
            else BgmController.GetInstance().Unmute();
		});
		onButtonClick("btnSfx", delegate {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK, 1);
            isSfx = !isSfx;
            UpdateSfxButton();
            if (!isSfx) SfxController.GetInstance().Mute();
            else SfxController.GetInstance().Unmute();
		});
    }

    //!! current sprite is too mini, so not use sprite frame
    private void UpdateBgmButton() {
        // When the sound is off the frames are swapped; for example, the rest frame goes from 0 to
        // 2.
        if(isBgm) {
            btnBgm.STATE_OUT = 0;
            btnBgm.STATE_OVER = 1;
            btnBgm.STATE_DOWN = 2;
        } else {
            btnBgm.STATE_OUT = 2;
            btnBgm.STATE_OVER = 3;
            btnBgm.STATE_DOWN = 0;
        }
    }

    private void UpdateSfxButton() {
        if (isSfx) {
            btnSfx.STATE_OUT = 0;
            btnSfx.STATE_OVER = 1;
            btnSfx.STATE_DOWN = 2;
        } else {
            btnSfx.STATE_OUT = 2;
            btnSfx.STATE_OVER = 3;
            btnSfx.STATE_DOWN = 0;
        }
    }

    private void UpdateButtons() {
        UpdateBgmButton();
        UpdateSfxButton();
    }
    
    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Assigns rather than adds the callback on every Button-tagged object with that name, so a
    /// second registration replaces the first, and inactive objects are not found.
    /// </summary>
    private void onButtonClick(string name,ButtonCallback callback){
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Button");
        foreach(GameObject go in objects){
            if(go.name == name){
                Button btn = go.GetComponent<Button>();
                btn.onClick = callback;
            }
        }
    }
}
