/*
 * Draws projectile sprites and moves them. Each instance registers itself in a static list in
 * Awake and leaves it in OnDestroy, and the static Step, Hide, Show and Dispose act on every
 * registered bullet. Add builds a sprite inside a separate container placed at a per-character
 * muzzle offset, detaches the container to world space and ties its removal to the projectile's
 * onDestroy. Step then pushes each container along its direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletDisplayController : MonoBehaviour
{
	/// <summary>
	/// Parent object that carries the sprite; movement and removal act on it, not on the sprite.
	/// </summary>
	public GameObject container;
	public GameObject spiral;
    /// <summary>
    /// Direction in the container's local space, applied by Move on each Step.
    /// </summary>
    public Vector3 _dir;
    /// <summary>
    /// Must be set before Start runs for MoveAroundToPoint to be attached; it also halves the speed
    /// in Move.
    /// </summary>
    public bool isSpiral = false;
    public float currentAngle;

    /// <summary>
    /// Shared by all bullets; Awake and OnDestroy keep it matched to the live instances.
    /// </summary>
    private static List<BulletDisplayController> __collection = new List<BulletDisplayController>();

	// Use this for initialization
	void Awake()
	{
        __collection.Add(this);
	}

    void Start()
    {
        if(isSpiral)
        {
            gameObject.AddComponent<MoveAroundToPoint>();
        }
    }

    void OnDestroy()
    {
        __collection.Remove(this);
    }

	public void Remove()
	{
		Destroy(container.gameObject);
	}

    public void SetDir(Vector3 dir)
    {
        _dir = dir;
    }

    /**
     * @method Dispose
     * @return 
     **/
    public static void Dispose()
    {
        // Destroy takes effect at the end of the frame, so OnDestroy does not change the list
        // during this loop; Clear then empties it.
        foreach(BulletDisplayController bullet in __collection)
        {
            Destroy(bullet.gameObject);
        }
        __collection.Clear();
    }

    /**
     * @method Add
     * @param : int charID
     * @param : Transform parent
     * @param : Projectile target
     * @return 
     **/
    public static BulletDisplayController Add(Vector3 dir,Quaternion rotation, int charID, Transform parent, Projectile target)
    {
        Vector3 offset = new Vector3(0, 0, 0);
        BulletDisplayController display = DisplayController.GetInstance().Add("BulletSprite").GetComponent<BulletDisplayController>();
        display.transform.parent = parent;

		// The container starts under parent so that the offset below is measured from the shooter.
		display.container = new GameObject("BSContainer");
        display.container.transform.parent = parent;
        display.SetDir(dir);

		// When the projectile is destroyed the container goes with it, taking the sprite as its
		// child.
		target.onDestroy = display.Remove;


        // Offset from the shooter for each character ID; ID 23 and unknown IDs keep zero.
        switch (charID)
        {
		    case 0: offset.x = 1.33f; offset.y = 0.74f; break;
		    case 1: offset.x = 2.43f; offset.y = 3.4f; break;
		    case 2: offset.x = 2.16f; offset.y = 3.5f; break;
		    case 3: offset.x = 1.52f; offset.y = 1.37f; break;
		    case 4: offset.x = 1.99f; offset.y = 1.11f; break;
	        case 5: offset.x = 1.99f; offset.y = 1.11f; break;
	        case 6: offset.x = 1.99f; offset.y = 1.11f; break;
		    case 7: offset.x = 2.09f; offset.y = 1.95f; break;
		    case 8: offset.x = 1.53f; offset.y = 1.11f; break;
		    case 9: offset.x = 1.31f; offset.y = 1.47f; break;
		    case 10: offset.x = 2.29f; offset.y = 2.33f; break;
		    case 11: offset.x = 1.61f; offset.y = 1.25f; break;
		    case 12: offset.x = 3.06f; offset.y = 3.55f; break;
		    case 13: offset.x = 1.41f; offset.y = 0.96f; break;
		    case 14: offset.x = 2.11f; offset.y = 3.45f; break;
		    case 15: offset.x = 4.3f; offset.y = 0.5f; break;
		    case 16: offset.x = 2.1f; offset.y = 3.85f; break;
		    case 17: offset.x = 1.5f; offset.y = 0.87f; break;
		    case 18: offset.x = 2.64f; offset.y = 3.66f; break;
		    case 19: offset.x = 1.98f; offset.y = 2.59f; break;
		    case 20: offset.x = 1.3f; offset.y = 1.08f; break;
		    case 21: offset.x = 2.29f; offset.y = 2.99f; break;
		    case 22: offset.x = 2.1f; offset.y = 3.19f; break;
		    case 24: offset.x = 1.94f; offset.y = 1.36f; break;
		    case 25: offset.x = 2.98f; offset.y = 4.08f; break;
		    case 26: offset.x = 1.36f; offset.y = 1.87f; break;
		    case 27: offset.x = 3.49f; offset.y = 3.23f; break;
		    case 28: offset.x = 3.11f; offset.y = 2.64f; break;
		    case 29: offset.x = 2.61f; offset.y = 1.95f; break;
		    default : break;
        }
        // A negative quaternion y component mirrors the x offset; for example, charID 0 with such
        // a rotation sits at x = -1.33.
        offset.x *= rotation.y < 0 ? -1 : 1;
        display.container.transform.localPosition = offset;
        // Unparenting keeps the world position, so the bullet then moves independently of the
        // shooter.
        display.container.transform.parent = null;

        display.container.transform.rotation = rotation;
		display.transform.parent = display.container.transform;
		display.transform.localPosition = Vector3.zero;

        display.GetComponent<MovieClip>().onStart = delegate {
            // The scale is halved once the clip starts.
            display.transform.localScale *= 0.5f;
        };

        return display;
    }

    /**
     * @method Step
     * @return 
     **/
    public static void Step()
    {
        foreach (BulletDisplayController bullet in __collection)
        {
            bullet.Move();
        }
    }
    
    /**
     * @method Hide
     * @return 
     **/
    public static void Hide()
    {
        foreach (BulletDisplayController bullet in __collection)
        {
            bullet.renderer.enabled = false;
        }
    }
    
    /** 
     * @method Show
     * @return 
     **/
    public static void Show()
    {
        foreach (BulletDisplayController bullet in __collection)
        {
            bullet.renderer.enabled = true;
        }
    }
    
    /**
     * @method Move
     * @return 
     **/
    private void Move()
    {
        if (isSpiral)
        {
            // There is no time scaling, so distance is counted per Step call; spiral bullets
            // travel at half speed.
            container.transform.Translate(_dir * (GameConfig.BULLET_SPEED/2), Space.Self);
        }
        else
        {
            container.transform.Translate(_dir * GameConfig.BULLET_SPEED, Space.Self);
        }
    }
}
