/*
 * Shows one character portrait as an animated sprite. SetChar picks a sprite sheet for a character
 * ID, and SetAtlas loads it into movieClip and shows the idle frame. Hit, Shoot and Dead jump to
 * fixed frames. Hit and Shoot use LeanTween to return to Idle after one second, cancelling any
 * earlier pending return on the same object.
 */
using UnityEngine;

public class AvatarController : MonoBehaviour
{
    public MovieClip movieClip;

    /**
     * @method SetChar
     * @return 
     **/
    public void SetChar(int charID)
    {
        // IDs 1 and 23, and any unknown ID, all use the benOmni sheet.
        string atlasName = string.Empty;;
        switch (charID)
        {
            case 0: atlasName = "anaisAtlas"; break;
            case 1: atlasName = "benOmniAtlas"; break;
            case 2: atlasName = "benultiAtlas"; break;
            case 3: atlasName = "billyAtlas"; break;
            case 4: atlasName = "blossomAtlas"; break;
            case 5: atlasName = "bubblesAtlas"; break;
            case 6: atlasName = "buttercupAtlas"; break;
            case 7: atlasName = "capt_knucklesAtlas"; break;
            case 8: atlasName = "chowderAtlas"; break;
            case 9: atlasName = "darwinAtlas"; break;
            case 10: atlasName = "finnAtlas"; break;
            case 11: atlasName = "flapjackAtlas"; break;
            case 12: atlasName = "grimAtlas"; break;
            case 13: atlasName = "gumballAtlas"; break;
            case 14: atlasName = "gwenAtlas"; break;
            case 15: atlasName = "jakeAtlas"; break;
            case 16: atlasName = "kevinAtlas"; break;
            case 17: atlasName = "mandyAtlas"; break;
            case 18: atlasName = "maxAtlas"; break;
            case 19: atlasName = "mordecaiAtlas"; break;
            case 20: atlasName = "mung_daalAtlas"; break;
            case 21: atlasName = "pirateAtlas"; break;
            case 22: atlasName = "princessbubblegumAtlas"; break;
            case 23: atlasName = "benOmniAtlas"; break;
            case 24: atlasName = "rigbyAtlas"; break;
            case 25: atlasName = "rookAtlas"; break;
            case 26: atlasName = "schnitzelAtlas"; break;
            case 27: atlasName = "skipsAtlas"; break;
            case 28: atlasName = "icekingAtlas"; break;
            case 29: atlasName = "snowminionAtlas"; break;
            default: atlasName = "benOmniAtlas"; break;
        }
        SetAtlas(atlasName);

        // Mirrors the avatar3 to avatar5 slots and the snow minion by negating the x scale.
        // Because the scale is negated rather than set, a second SetChar on the same object flips
        // it back.
        if (name == "avatar3" || name == "avatar4" || name == "avatar5" || atlasName == "snowminionAtlas")
        {
            Vector3 scale = transform.localScale;
            scale.x = -scale.x;
            transform.localScale = scale;
        }

    }
    
    /**
     * @method Idle
     * @return 
     **/
    public void Idle()
    {
        // Frame 0 is idle; Hit, Shoot and Dead use frames 1, 2 and 3.
        movieClip.gotoAndStop(0);
    }
    
    /**
     * @method Hit
     * @return 
     **/
    public void Hit()
    {
        movieClip.gotoAndStop(1);
        // Cancelling first drops any earlier delayed Idle, so rapid hits restart the one-second
        // timer instead of returning to idle early.
        LeanTween.cancel(gameObject);
        LeanTween.delayedCall(gameObject, 1.0f, "Idle");
    }
    
    /**
     * @method Shoot
     * @return 
     **/
    public void Shoot()
    {
        movieClip.gotoAndStop(2);
        LeanTween.cancel(gameObject);
        LeanTween.delayedCall(gameObject, 1.0f, "Idle");
    }
    
    /**
     * @method Dead
     * @return 
     **/
    public void Dead()
    {
        movieClip.gotoAndStop(3);
        // No delayed Idle is scheduled, so the dead frame stays; cancelling stops a pending Idle
        // from overwriting it.
        LeanTween.cancel(gameObject);
    }
    
    /**
     * @method SetAtlas
     * @param : name
     * @return 
     **/
    public void SetAtlas(string name)
    {
        // Loads from SpriteSheets/avatars/ on every call and ends on the idle frame.
        TextureAtlas ta = new TextureAtlas("SpriteSheets/avatars/", name);
        movieClip.init(ta.texture, ta.GetAnimations(), 100, true);
        Idle();
    }
    
    // Use this for initialization
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
