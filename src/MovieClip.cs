/*
 * Plays a frame sequence from a texture atlas by moving the material's texture offset to each
 * frame in turn. InitDraw or init loads a list of frames and starts playback, and PlayTextureList
 * swaps in a new list later. While playing, LateUpdate draws the current frame and then moves the
 * playhead half a frame, so each frame shows for two LateUpdates. nextFrame, prevFrame,
 * gotoAndStop and stop halt playback and ask for one redraw on the next LateUpdate. Per-frame
 * scripts and callbacks run from draw and playDraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class MovieClip : Sprite {

    // State.
    private float _floatFrame;
    private int _currentFrame;
    private int _totalFrames;
    
    private bool _isPlaying;
    private bool _isLooping;
    /// <summary>
    /// One-shot redraw request used while stopped; LateUpdate clears it every call.
    /// </summary>
    private bool _isUpdate;

    // TextureList
    private List<SubTexture> _textures;
    // 텍스쳐의 offset 정보.
    private Vector2 _offset;
    // frame 1의 크기.
    private float _size;
    private float _sheetSize;

    public Func onStart;
    public Func onStop;
    public Func onLoop;
    public Func onEnd;
    public Func onUpdate;
    public Func onDraw;

    /// <summary>
    /// One slot per frame, run each time draw shows that frame; init and PlayTextureList replace
    /// the array, dropping registered scripts.
    /// </summary>
    private Func[] _frameScripts;

    public float offY = 0;

    public float width;
    public float height;

    public int sizes;
    public int team;

    void Start()
    {
        if (!_isInit)
        {
            InitDraw();
        }
    }

    /// <summary>
    /// Awake runs before Start, so Start loads only when the earlier InitDraw returned before init,
    /// e.g. with an empty atlasName.
    /// </summary>
    void Awake()
    {
        if (!_isInit)
        {
            InitDraw();
        }
    }

    public void Reset()
    {
        _isInit = false;
    }

    public override void InitDraw()
    {
        if (atlasName == string.Empty)
        {
            return;
        }

        if (cam == null)
        {
            cam = Camera.mainCamera;
        }

        TextureAtlas atlas = new TextureAtlas(atlasPath, atlasName);

        // Both bounds at 0 means load every animation frame in the atlas.
        if (startFrame == 0 && endFrame == 0)
        {
            init(atlas.texture, atlas.GetAnimations());
        }
        else
        {
            init(atlas.texture, atlas.GetAnimations(startFrame, endFrame));
        }
    }

    /// <summary>
    /// size goes to Pixel.px for the scale; play fires onStart if set, and draw shows frame 0 at
    /// once.
    /// </summary>
    public void init(Texture texture, List<SubTexture> list, int size = 500, bool loop = true)
    {
        _currentFrame = 0;
        _floatFrame = 0;
        _offset = Vector2.zero;
        _textures = list;
        _totalFrames = _textures.Count;

        _frameScripts = new Func[_totalFrames];


        _isLooping = loop;
        // All frames are sized from the first one, so the list must not be empty.
        float W = width = _textures[0].w;
        float H = height = _textures[0].h;
        _size = _textures[0].w;
        sizes = (int)(_sheetSize = texture.width);
        renderer.material.mainTexture = texture;

        float _x = (float)W / _sheetSize;
        float _y = (float)H / _sheetSize;

        renderer.material.mainTextureScale = new Vector2(_x, _y);

        // Example: sheet 1024, frame height 256 gives _y 0.25 and offY 0.75.
        offY = 1 - _y;

        transform.localScale = new Vector3(Pixel.px(W, (float)size), Pixel.px(H, (float)size), 1);
        

        play();
        draw();

        _isInit = true;
    }

    /// <summary>
    /// 애니메이션의 현재 프레임을 그린다. currentFrame 처럼 그려주는 함수.
    /// </summary>
    public void draw()
    {
        SubTexture tmp = _textures[_currentFrame];

        _offset.x = (float)tmp.x / _sheetSize;
        _offset.y = -(float)tmp.y / _sheetSize + offY;

        renderer.material.mainTextureOffset = _offset;

        // Runs on every draw of the frame; during playback each frame is drawn twice, so its
        // script and onDraw run twice.
        if (_frameScripts[_currentFrame] != null)
        {
            _frameScripts[_currentFrame]();
        }

        if (onDraw != null)
        {
            onDraw();
        }
    }

    /// <summary>
    /// 텍스쳐 리스트의 애니메이션을 처음부터 끝까지 애니메이션 시키는 함수.
    /// </summary>
    /// <param name="list"></param>
    public void PlayTextureList(List<SubTexture> list, bool loop = true)
    {
        // onUpdate and onDraw are kept, so play below fires no onStart; scale, texture, sheet
        // width and offY stay as set by init.
        onStart = onStop = onLoop = onEnd = null;

        _textures = list;
        _totalFrames = _textures.Count;


        _frameScripts = new Func[_totalFrames];


        _floatFrame = 0f;
        _currentFrame = 0;
        _isLooping = loop;

        play();
        draw();
    }

    /// <summary>
    /// frame must be below totalFrames.
    /// </summary>
    public void AddFrameScript(int frame, Func func)
    {
        _frameScripts[frame] = func;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (!_isInit)
        {
            return;
        }

        if (_isPlaying)
        {
            playDraw();
        }
        else if (_isUpdate)
        {
            draw();
        }

        _isUpdate = false;
    }
    private void playDraw()
    {
        // Draws before advancing, so after this call currentFrame is the next frame to show.
        draw();

        // Example with 5 frames: at 4.5 the step gives 5; looping resets to 0 and fires onLoop,
        // otherwise the playhead clamps to 4, stops and fires onEnd.
        _floatFrame = _floatFrame + 0.5f;
        _currentFrame = Mathf.FloorToInt(_floatFrame);

        if (_isLooping)
        {
            if (_currentFrame >= _totalFrames)
            {
                _floatFrame = 0;
                _currentFrame = 0;

                if (onLoop != null)
                {
                    onLoop();
                }
            }
        }
        else
        {
            if (_currentFrame >= _totalFrames)
            {
                _floatFrame = _currentFrame = _totalFrames - 1;
                _isPlaying = false;

                if (onEnd != null)
                {
                    onEnd();
                }
            }
        }

        if (onUpdate != null)
        {
            onUpdate();
        }
    }
    /// <summary>
    /// Wraps from the last frame to 0; the frame is drawn on the next LateUpdate.
    /// </summary>
    public void nextFrame()
    {
        _isPlaying = false;
        _isUpdate = true;

        _currentFrame++;
        if (_currentFrame >= _totalFrames)
        {
            _currentFrame = 0;
        }
        _floatFrame = _currentFrame;
    }
    public void prevFrame()
    {
        _isPlaying = false;
        _isUpdate = true;

        _currentFrame--;
        if (_currentFrame < 0)
        {
            _currentFrame = _totalFrames - 1;
        }
        _floatFrame = _currentFrame;
    }

    /// <summary>
    /// Moves the playhead and plays from there. index must lie in 0..totalFrames-1 because draw
    /// indexes the list directly.
    /// </summary>
    public void gotoAndPlay(int index)
    {
        // Does not fire onStart.
        _isPlaying = true;
        _floatFrame = index;
        _currentFrame = index;
    }

    /// <summary>
    /// index is not checked, and onStop fires even if already stopped.
    /// </summary>
    public void gotoAndStop(int index)
    {
        _isPlaying = false;
        _isUpdate = true;
        _floatFrame = index;
        _currentFrame = index;

        if (onStop != null)
        {
            onStop();
        }
    }
    public void stop()
    {
        _isPlaying = false;
        _isUpdate = true;

        // Call Event.
        if (onStop != null)
        {
            onStop();
        }
    }
    /// <summary>
    /// Does not redraw at once; playback resumes from the current playhead, so a finished
    /// non-looping clip shows its last frame twice more and fires onEnd again.
    /// </summary>
    public void play()
    {
        _isPlaying = true;

        // Call Event.
        if (onStart != null)
        {
            onStart();
        }
    }

    public int currentFrame
    {
        get
        {
            return _currentFrame;
        }
    }
    public int totalFrames
    {
        get
        {
            return _totalFrames;
        }
    }
    public bool isPlaying
    {
        get
        {
            return _isPlaying;
        }
    }

    /// <summary>
    /// A change applies at the next playDraw.
    /// </summary>
    public bool isLooping
    {
        get
        {
            return _isLooping;
        }
        set
        {
            _isLooping = value;
        }
    }
}
