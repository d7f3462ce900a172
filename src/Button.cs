/*
 * Makes a clickable sprite whose look is one frame of a texture atlas, chosen by moving the
 * material's texture offset, with the out, over and down frames picked by index. Start loads the
 * atlas, hands it to init and adds an optional text label. init records the rest scale and starts
 * GetReady, which lets LateUpdate respond to input 0.5 s later. From then on, LateUpdate raycasts
 * from the mouse each frame, switches frames, tweens the scale and fires the callbacks. SetToggle
 * lets a toggle button stay locked on its down frame; input is ignored while it stays locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Button : Sprite {


    /// <summary>
    /// Frame indices into the atlas list for each visual state; STATE_OUT defaults to 0, the first
    /// frame, and SetState can remap all three.
    /// </summary>
    public int STATE_OUT;
    public int STATE_OVER = 1;
    public int STATE_DOWN = 2;

    public string label;
    public float labelScale;

    public float offsetX;

    public ButtonCallback onClick;
    public ButtonCallback onMouseOver;
    public ButtonCallback onMouseOut;
    public ButtonCallback onMouseDown;
    public ButtonCallback onMouseUp;

    /// <summary>
    /// While isToggle and toggled are both true, LateUpdate returns early, so the button ignores
    /// the mouse until SetToggle(false).
    /// </summary>
    public bool isToggle = false;
    public bool toggled = false;
    // State.
    private int _currentFrame;
    private int _totalFrames;
    // TextureList
    private List<SubTexture> _textures;
    // 텍스쳐의 offset 정보.
    private Vector2 _offset;
    // frame 1의 크기.
    private float _size;
    /// <summary>
    /// Atlas width in pixels; draw divides both the x and the y pixel coordinates by it.
    /// </summary>
    private float _sheetSize;

    public bool isScaleEffect = true;

    private bool isMouseOver = false;
    private bool isMouseDown = false;
    /// <summary>
    /// Set when a press lands on the button and kept while the button is held, even if the pointer
    /// wanders off; only a release clears it.
    /// </summary>
    private bool isHold = false;

    /// <summary>
    /// Turns the atlas's top-down pixel y into a bottom-up UV offset, e.g. sheet 512, frame height
    /// 128 gives 1 - 0.25 = 0.75.
    /// </summary>
    private float offY;

    private RaycastHit hit;

    /// <summary>
    /// Rest scale that the out and down tweens return to and that the hover tween grows from.
    /// </summary>
    Vector3 tmpScale;

    public void init(Texture texture, List<SubTexture> list)
    {

        // Unity keeps the world transform when the parent changes, so the scale set below is
        // applied as a world size and then re-expressed under the old parent.
        Transform tmp = transform.parent;
        transform.parent = null;

        _offset = Vector2.zero;
        _textures = list;
        _totalFrames = _textures.Count;
        // Every frame is sized from the first entry, so the list must not be empty.
        int w = _textures[0].w;
        int h = _textures[0].h;
        
        _size = _textures[0].w;
        _sheetSize = texture.width;
        renderer.material.mainTexture = texture;

        float x = (float)w / _sheetSize;
        float y =  (float)h / _sheetSize;

        renderer.material.mainTextureScale = new Vector2(x, y);
        
        offY = 1-y;

        transform.localScale = new Vector3(Pixel.px(w), Pixel.px(h), 1);

        transform.parent = tmp;

        tmpScale = transform.localScale;

        // -1 matches no frame, so the next draw cannot take its early return.
        _currentFrame = -1;
        // No effect here, so no tween plays when the button first appears.
        draw(STATE_OUT, false);

        _isInit = true;

        StartCoroutine(GetReady());
    }

    /// <summary>
    /// Waits for the end of the frame, takes the current scale as the new rest scale, then reruns
    /// the readiness delay; ready is not reset, so a ready button stays ready.
    /// </summary>
    IEnumerator EndFrame()
    {
        yield return new WaitForEndOfFrame();
        tmpScale = transform.localScale;
        StartCoroutine(GetReady());
    }

    bool ready = false;

    IEnumerator GetReady()
    {
        yield return new WaitForSeconds(0.5f);

        ready = true;
    }

    /// <summary>
    /// Unknown state names change nothing; resetting _currentFrame makes the next draw apply the
    /// frame even if its index is unchanged.
    /// </summary>
    public void SetState(string state, int frame)
    {
        switch (state)
        {
            case "out":
                STATE_OUT = frame;
                break;
            case "over":
                STATE_OVER = frame;
                break;
            case "down":
                STATE_DOWN = frame;
                break;
        }

        _currentFrame = -1;
    }

    /// <summary>
    /// Returns at once for the frame already shown, so tweens start only when the state actually
    /// changes, not every LateUpdate.
    /// </summary>
    private void draw(int frame, bool isEffect = true)
    {
        if (_currentFrame == frame)
        {
            return;
        }

        if (isEffect && isScaleEffect)
        {
            if (frame == STATE_OVER)
            {
                
                LeanTween.scaleX(gameObject, tmpScale.x + 0.01f, 0.1f);
                LeanTween.scaleY(gameObject, tmpScale.y + 0.01f, 0.1f);
            }
            else if (frame == STATE_OUT)
            {
                LeanTween.scaleX(gameObject, tmpScale.x, 0.2f);
                LeanTween.scaleY(gameObject, tmpScale.y, 0.2f);
            }
            else if (frame == STATE_DOWN)
            {
                LeanTween.scaleX(gameObject, tmpScale.x, 0.1f);
                LeanTween.scaleY(gameObject, tmpScale.y, 0.1f);
            }
        }

        SubTexture tmp = _textures[frame];

        _offset.x = (float)tmp.x / _sheetSize;
        // Example: sheet 512, frame at pixel y 128, offY 0.75 gives offset.y = -0.25 + 0.75 = 0.5.
        _offset.y = -(float)tmp.y / _sheetSize + offY;

        renderer.material.mainTextureOffset = _offset;
        
        _currentFrame = frame;
    }

    // Use this for initialization
    void Start()
    {
        // Falls back to the main camera when none was assigned.
        if (cam == null)
        {
            cam = Camera.mainCamera;
        }

        TextureAtlas atlas = new TextureAtlas(atlasPath, atlasName);
        init(atlas.texture, atlas.GetAnimations());

        Debug.Log(tmpScale.ToString());

        // Builds a TextMesh child offset by offsetX and placed 0.1 toward negative z; labelScale
        // is added to the scale, so 1 plus 0.5 becomes 1.5.
        if (label != string.Empty)
        {
            TextMesh t = DisplayController.GetInstance().Instantiate("label").GetComponent<TextMesh>();
            t.text = label;
            t.transform.parent = this.transform;

            t.transform.localPosition = new Vector3(offsetX, 0, -0.1f);

            Vector3 sv = t.transform.localScale;

            sv.x += labelScale;
            sv.y += labelScale;
            

            t.transform.localScale = sv;

        }
    }

    /// <summary>
    /// Does nothing on non-toggle buttons or when already in the requested state; clears the hover
    /// and press flags so a later hover starts fresh.
    /// </summary>
    public void SetToggle(bool val)
    {
        if (!isToggle)
        {
            return;
        }

        if (val)
        {
            if (toggled)
            {
                return;
            }

            isHold = false;
            isMouseDown = false;
            
            isMouseOver = false;
            draw(STATE_DOWN, true);
            toggled = true;
        }
        else
        {
            if (!toggled)
            {
                return;
            }

            isHold = false;

            isMouseOver = false;
            isMouseDown = false;
            
            draw(STATE_OUT, true);
            toggled = false;
        }
    }

    private void LateUpdate()
    {
        if (!ready)
        {
            return;
        }

        if (!_isInit)
        {
            return;
        }

        if (isToggle && toggled)
        {
            return;
        }

        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        // The raycast reports only the nearest collider, so another collider in front of the
        // button blocks it.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            if (hit.collider == collider)
            {
                // A press that starts off the button and is dragged on also reads as a new down,
                // because leaving cleared isMouseDown.
                if (Input.GetMouseButton(0))
                {
                    if (isHold)
                    {
                        draw(STATE_DOWN, true);
                        return;
                    }

                    // onMouseDown fires once per press because isMouseDown stays true while the
                    // button is held.
                    if (!isMouseDown && onMouseDown != null)
                    {
                        onMouseDown();
                    }

                    isMouseDown = true;
                    isHold = true;

                    draw(STATE_DOWN, true);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // onclick 이벤트

                    if (onMouseUp != null)
                    {
                        // onMouseUp fires on any release over the button; onClick needs
                        // isMouseDown, which leaving clears, so dragging out and back during a
                        // press gives no click.
                        onMouseUp();
                    }

                    if (isMouseDown && onClick != null)
                    {
                        onClick();
                    }

                    // onClick may turn the toggle on through SetToggle; this check then keeps the
                    // down frame instead of painting over it.
                    if (!isToggle || !toggled)
                    {
                        isHold = false;
                        isMouseDown = false;

                        // 토글일 경우, isHold 는 false. 해제되긴 하지만, 토글 상태일 떈 홀드는 없는 것!
                        draw(STATE_OVER, true);
                    }
                }
                else
                {
                    // onMouseOver fires only on entry, while isMouseOver is still false.
                    if (!isMouseOver && onMouseOver != null)
                    {
                        onMouseOver();
                    }

                    isMouseDown = false;
                    isMouseOver = true;
                    draw(STATE_OVER, true);
                }
            }
            else
            {
                // Another collider is hit first: treated as leaving, with onMouseOut fired only if
                // the pointer had been over.
                if (isMouseOver && onMouseOut != null)
                {
                    onMouseOut();
                }

                isMouseOver = false;
                isMouseDown = false;

                draw(STATE_OUT, true);

                // A release anywhere off the button ends a hold that began on it.
                if (Input.GetMouseButtonUp(0))
                {
                    isHold = false;
                }
            }
        }
        else
        {
            // Nothing hit: same handling as leaving the button.
            if (isMouseOver && onMouseOut != null)
            {
                onMouseOut();
            }
            
            isMouseOver = false;
            isMouseDown = false;
            
            draw(STATE_OUT, true);

            if (Input.GetMouseButtonUp(0))
            {
                isHold = false;
            }
        }
    }
}
