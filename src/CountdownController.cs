/*
 * Shows a countdown animation while input is blocked, then runs a callback. AnimateCountDown
 * disables the global dispatcher, resets count and shows the first frame. Each frame pops in at
 * scale 3.5 and shrinks to 0.7 over one second, and the Y tween's completion calls CountComplete.
 * CountComplete shows the next frame or, after frame 3, re-enables the dispatcher and calls the
 * stored callback, so frames 0 to 3 take about four seconds.
 */
using UnityEngine;
using System.Collections;

public class CountdownController : MonoBehaviour
{
    private int count = 0;
    private MovieClip mc_countdown;
    private Vector3 mc_scale;
    private Vector3 mc_scale_multiply;
    private Func onComplete;

    /**
     * @method AnimateCountDown
     * @param : 
     * @return 
     **/ 
    public void AnimateCountDown(Func callback)
    {
        // The object returned by Disable is placed under the countdown at z 1.1.
        GameObject global = GlobalDispatcher.GetInstance().Disable(false);
        global.transform.parent = transform;
        global.transform.localPosition = new Vector3(0,0,1.1f);
        
        // count starts at 0 on every call, so the first frame is shown. The callback is stored right
        // after this call.
        count = 0;
        CountDown(count);
        onComplete = callback;
    }

    /**
     * @method CountDown
     * @return 
     **/
    private void CountDown(int val)
    {
        
        // The clip is built once and reused by later countdowns.
        if (mc_countdown == null)
        {
            mc_countdown = DisplayController.GetInstance().Add("MovieClip").GetComponent<MovieClip>();
            
            mc_countdown.transform.parent = this.transform;
            mc_countdown.gameObject.layer = LayerMask.NameToLayer("HUD2");
            mc_countdown.gameObject.name = "mc_count";
            mc_countdown.atlasName = "countdownAtlas";
            mc_countdown.atlasPath = "SpriteSheets/";			
            mc_countdown.startFrame = 0;
            mc_countdown.endFrame = 4;
            mc_countdown.InitDraw();			
            mc_countdown.transform.localPosition = new Vector3(0, 0, 0);
            
            mc_scale = mc_countdown.transform.localScale;
            mc_scale_multiply = mc_scale * 5;
        }
        mc_countdown.gotoAndStop(val);
        mc_countdown.draw();
        // One-shot handler that resets the scale after the first draw and then removes itself.
        mc_countdown.onDraw = delegate {
            mc_countdown.onDraw = null;
            mc_countdown.transform.localScale = new Vector3(3.5f , 3.5f , 1);
        };
        mc_countdown.transform.localScale = new Vector3(3.5f , 3.5f , 1);

        Hashtable settings = new Hashtable();
        settings.Add("ease",LeanTweenType.easeInOutCirc);

        LeanTween.scaleX(mc_countdown.gameObject, 0.7f, 1f, settings);
        
        settings = new Hashtable();
        settings.Add("ease", LeanTweenType.easeInOutCirc);
        // Only the Y tween reports completion; both tweens run for one second, so one callback per
        // frame is enough.
        settings.Add("onCompleteTarget", gameObject);
        settings.Add("onComplete", "CountComplete");
        LeanTween.scaleY(mc_countdown.gameObject, 0.7f, 1f, settings);
    }

    /**
     * @method CountComplete
     * @return 
     **/
    void CountComplete()
    {
        LeanTween.cancel(mc_countdown.gameObject);
        // Frames 0, 1, 2 and 3 show before onComplete, so the callback fires once, after the
        // fourth frame.
        if (count >= 3)
        {
            GlobalDispatcher.GetInstance().Enable();

            onComplete();
        }
        else
            CountDown(++count);
    }
}
