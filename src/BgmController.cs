/*
 * Plays one looping background track at a time on an AudioSource that survives scene loads.
 * GetInstance creates the host object on first use. Awake runs during AddComponent, marks the
 * object persistent and adds the source. PlayBgm maps a TypeBGM to a resource path and hands it to
 * LoadBGM, skipping repeated requests, while Mute and Unmute only toggle the source.
 */
using UnityEngine;

public class BgmController : MonoBehaviour {
    private static BgmController __instance;
    private AudioClip bgm;
    private TypeBGM _currentBgm;

    /**
     * @method GetInstance
     * @return 
     **/
    public static BgmController GetInstance()
    {
        if (__instance == null)
        {
            GameObject go = new GameObject("audioBGM");
            // AddComponent runs Awake immediately, so the AudioSource exists before GetInstance
            // returns.
            __instance = go.AddComponent<BgmController>();
        }
        return __instance;
    }

    /**
     * @method Awake
     * @return 
     **/
    void Awake()
    {
        GameObject.DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<AudioSource>();
        _currentBgm = TypeBGM.NONE;
    }

    /**
     * @method StopBgm
     * @return 
     **/
    public void StopBgm()
    {
        audio.Stop();
    }
    
    /**
     * @method PlayBgm
     * @param : type
     * @return 
     **/
    public void PlayBgm(TypeBGM type, float volume = 1)
    {
        // Asking for the track already playing does nothing, so it is not restarted and the volume
        // argument is ignored.
        if (_currentBgm == type)
        {
            return;
        }
        if (type == TypeBGM.NONE)
        {
            audio.Stop();
            _currentBgm = type;
            return;
        }
        switch (type)
        {
            case TypeBGM.MENU: LoadBGM("general BGM/menu"); break;
            case TypeBGM.CUTSCENE: LoadBGM("general BGM/cutscene"); break;
            case TypeBGM.SELECTION: LoadBGM("general BGM/selection"); break;
            case TypeBGM.VS: LoadBGM("general BGM/vsScreen"); break;
            case TypeBGM.WIN: LoadBGM("general BGM/arcadeWin"); break;
            case TypeBGM.LOSE: LoadBGM("general BGM/arcadeLose"); break;
            case TypeBGM.END: LoadBGM("general BGM/arcadeOutro"); break;
            case TypeBGM.ADVENTURE: LoadBGM("stages BGM/adventure"); break;
            case TypeBGM.CHOWDER: LoadBGM("stages BGM/chowder"); break;
            case TypeBGM.FLAPJACK: LoadBGM("stages BGM/flapjack"); break;
            case TypeBGM.GRIM: LoadBGM("stages BGM/grim"); break;
            case TypeBGM.GUMBALL: LoadBGM("stages BGM/gumball"); break;
            case TypeBGM.ICEKING: LoadBGM("stages BGM/iceking"); break;
            case TypeBGM.OMNI: LoadBGM("stages BGM/omni"); break;
            case TypeBGM.PPG:  LoadBGM("stages BGM/ppg"); break;
            case TypeBGM.REGULAR: LoadBGM("stages BGM/regular"); break;
            case TypeBGM.ULTI: LoadBGM("stages BGM/ulti"); break;            
        }
        // Also reached for types with no case; these keep the previous clip but still record the
        // new type.
        audio.volume = volume;
        _currentBgm = type;
    }
    
    /**
     * @method Mute
     * @return 
     **/ 
    public void Mute()
    {
        audio.mute = true;
    }
    
    /**
     * @method Unmute
     * @return 
     **/
    public void Unmute()
    {
        audio.mute = false;
    }

    /**
     * @method LoadBGM
     * @param : name
     * @return 
     **/
    private void LoadBGM(string name)
    {
        // The path resolves under Resources, so for example MENU loads Audio/Bgm/general BGM/menu.
        bgm = Resources.Load("Audio/Bgm/" + name, typeof(AudioClip)) as AudioClip;
        audio.clip = bgm;
        audio.Play();
        // Playback starts even when music is off; the global BGM flag only mutes it, so Unmute can
        // bring it back mid-track.
        if (!Global.BGM) audio.mute = true;
        audio.loop = true;
    }
}
