/*
 * Plays a timed ending sequence. Awake stores where the three panels, the text and the clip were
 * placed and moves each 2 units away: the panels and text up, the clip down. Start then calls
 * Scene1, and each scene schedules the next with a LeanTween delayed call by method name. Each
 * panel goes back to its stored position when its scene begins and is moved to y = 2 once a fade
 * to black finishes. Scene5 shows the last panel, the clip on the frame for the team ID and the
 * text, which shrinks from five times its scale. Done is reached by the last timer or by the skip
 * button, and it switches to the "ending" scene.
 */
using UnityEngine;


public class OutroPage : MonoBehaviour
{
    public GameObject panel1;
    public GameObject panel2;
    public GameObject panel3;
    public GameObject text;
    public MovieClip clip;
    /// <summary>
    /// These are overwritten in Awake with the positions set in the scene, so values typed into the
    /// inspector do not survive startup.
    /// </summary>
    public Vector3 pos1;
    public Vector3 pos2;
    public Vector3 pos3;
    public Vector3 posText;
    public Vector3 posClip;

    

    void Awake()
    {
        pos1 = panel1.transform.position;
        pos2 = panel2.transform.position;
        pos3 = panel3.transform.position;
        posText = text.transform.position;
        posClip = clip.transform.position;

        // pos.z is never assigned, so every object moved below ends with z = 0 rather than its
        // stored z.
        Vector3 pos = Vector3.zero;
        pos.x = pos1.x;
        pos.y = pos1.y + 2f;
        panel1.transform.position = pos;

        pos.x = pos2.x;
        pos.y = pos2.y + 2f;
        panel2.transform.position = pos;

        pos.x = pos3.x;
        pos.y = pos3.y + 2f;
        panel3.transform.position = pos;

        pos.x = posText.x;
        pos.y = posText.y + 2f;
        text.transform.position = pos;

        pos.x = posClip.x;
        pos.y = posClip.y - 2f;
        clip.transform.position = pos;
    }

    // Use this for initialization
    void Start()
    {
        DisplayController.GetInstance().Instantiate("Light Snow");
        BgmController.GetInstance().PlayBgm(TypeBGM.END, 1f);
        onButtonClick("btnSkip", new ButtonCallback(Done));
        // Scene5 positions clip.pivot, which it reads only after this call.
        clip.setPivot(Pivot.BOTTOM_CENTER);
        Scene1();
    }
    void FadeIn(System.Action callback)
    {
        // The four fade helpers differ only in the boolean passed to StartAlphaFade and in whether
        // a callback is given.
        CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0, callback);
    }
    void FadeOut(System.Action callback)
    {
        CameraFade.StartAlphaFade(Color.black, true, 1.0f, 0, callback);
    }
    void FadeIn()
    {
        CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0);
    }
    void FadeOut()
    {
        CameraFade.StartAlphaFade(Color.black, true, 1.0f, 0);
    }

    void Update()
    {

    }

    void Scene1()
    {
        panel1.transform.position = pos1;
        // The method is named by string, so renaming Scene2 without updating this text breaks the
        // chain.
        LeanTween.delayedCall(gameObject, 5f, "Scene2");
    }
    void Scene2()
    {
        FadeIn(delegate
        {
            LeanTween.delayedCall(gameObject, 3f, "Scene3");
            Vector3 pos = panel1.transform.position;
            // This sets an absolute y of 2, not the stored position plus an offset; it runs only
            // after the fade completes.
            pos.y = 2f;
            panel1.transform.position = pos;
        });
    }
    void Scene3()
    {
        panel2.transform.position = pos2;
        FadeOut();
        LeanTween.delayedCall(gameObject, 5f, "Scene4");
    }
    void Scene4()
    {
        FadeIn(delegate
        {
            LeanTween.delayedCall(gameObject, 3f, "Scene5");
            Vector3 pos = panel2.transform.position;
            pos.y = 2f;
            panel2.transform.position = pos;
        });
    }
    void Scene5()
    {
        panel3.transform.position = pos3;
        clip.pivot.transform.position = posClip;
        clip.gotoAndStop(ArcadeController.GetInstance().teamID);
        FadeOut();
        text.transform.position = posText;
        Vector3 scale = text.transform.localScale;
        Vector3 tos = text.transform.localScale;
        // For example, a text at scale 1 jumps to 5 and tweens back to 1 over 0.5 on each axis.
        tos.x *= 5;
        tos.y *= 5;
        text.transform.localScale = tos;
        LeanTween.scaleX(text, scale.x, .5f);
        LeanTween.scaleY(text, scale.y, .5f);
        LeanTween.delayedCall(gameObject, 5f, "Done");
    }
    private void Done()
    {
        SceneController.getInstance().SetScene("ending", 1f);
    }

    /// <summary>
    /// Searches every object tagged "Button" and assigns the callback to each one whose name
    /// matches. If none match, nothing is wired. The assignment replaces any callback already on
    /// that button.
    /// </summary>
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
