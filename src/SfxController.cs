/*
 * Plays one-shot sound effects by mapping a TypeSFX value to a clip under Resources/Audio/Sfx and
 * starting it. A single lazily created instance lives on its own persistent GameObject. One
 * PlaySFX overload plays through that object's own AudioSource and records the current effect. The
 * other plays through a caller's AudioSource and tracks it in sounds so that Mute and Unmute reach
 * it. Each overload goes through a matching private LoadSFX, which loads the clip, plays it, mutes
 * when Global.SFX is false and turns looping off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NONE is handled before the switch in both PlaySFX overloads and stops playback instead of
/// loading a clip.
/// </summary>
public enum TypeSFX{
    NONE,
    CLICK,
    SNOWBALL,
    SWISH,
    SUPER,
    WIN,
    LOSE,
    ADVENTURE,
    CHOWDER,
    FLAPJACK,
    GRIM,
    GUMBALL,
    OMNI,
    PPG,
    REGULAR,
    ULTI,
    THATSHOW,
    DIE,
    LAUGH02,
    BRING_IT_ON,
    BRING1,
    BIBLE_A_TIME,
    BREATH,
    BURN_IT
}

public class SfxController : MonoBehaviour{
    
    /// <summary>
    /// Created lazily by GetInstance; Awake keeps its GameObject alive across scene loads.
    /// </summary>
    private static SfxController __instance;
    /// <summary>
    /// Every source passed to the source overload of PlaySFX is appended here, repeats included,
    /// until Clear empties the list.
    /// </summary>
    public List<AudioSource> sounds = new List<AudioSource>();
    /// <summary>
    /// Holds the last clip loaded by either LoadSFX; each load overwrites it.
    /// </summary>
    private AudioClip sfx;
    /// <summary>
    /// Written only by the overload without a source, for NONE as well.
    /// </summary>
    private TypeSFX _currentSfx;
	
    /// <summary>
    /// The static field is the only lookup: the first call builds a GameObject named audioSFX
    /// carrying this component, and later calls return that same component.
    /// </summary>
    public static SfxController GetInstance(){
        if (__instance == null) {
			GameObject obj = new GameObject("audioSFX");
            __instance = obj.AddComponent<SfxController>();
		}
        return __instance;
    }
    
	void Awake () {
        DontDestroyOnLoad(this.gameObject);
        // The overload without a source plays through this AudioSource, made here so that it
        // exists as soon as GetInstance returns.
        this.gameObject.AddComponent<AudioSource>();
	}
	
    /// <summary>
    /// The caller's source must not be null. On NONE it is stopped and the method returns before
    /// the volume is touched; otherwise the volume is set after LoadSFX has already called Play.
    /// </summary>
    public void PlaySFX(TypeSFX type, AudioSource source, float volume = 1.0f){
        
        if(type == TypeSFX.NONE){
            source.Stop();
            return;
        }
        
        switch(type){
            case TypeSFX.CLICK:
                LoadSFX("button click 02", source);
            break;
            case TypeSFX.SNOWBALL:
                LoadSFX("sound_snowball", source);
            break;
            case TypeSFX.SWISH:
                LoadSFX("sound_swish",source);
            break;
            case TypeSFX.SUPER:
                LoadSFX("Super_Ching" ,source);
            break;
            case TypeSFX.WIN:
                LoadSFX("arcadeWin", source);
            break;
            case TypeSFX.LOSE:
                LoadSFX("arcadeLose_louder", source);
            break;
            case TypeSFX.ADVENTURE:
                LoadSFX("teamselect/adventure_over", source);
            break;
            case TypeSFX.CHOWDER:
                LoadSFX("teamselect/chowder", source);
            break;
            case TypeSFX.FLAPJACK:
                LoadSFX("teamselect/flapjack", source);
            break;
            case TypeSFX.GRIM:
                LoadSFX("teamselect/grim",source);
            break;
            case TypeSFX.GUMBALL:
                LoadSFX("teamselect/gumball_over-whathewhat",source);
            break;
            case TypeSFX.OMNI:
                LoadSFX("teamselect/omniverse_over",source);
            break;
            case TypeSFX.PPG:
                LoadSFX("teamselect/ppg", source);
            break;
            case TypeSFX.REGULAR:
                LoadSFX("teamselect/regular", source);
            break;
            case TypeSFX.ULTI:
                LoadSFX("teamselect/ben10_old", source);
            break;
        }
        source.volume = volume;
    }
    
    /// <summary>
    /// Plays through the AudioSource that Awake attached, reached with the component's audio
    /// shortcut, and records the requested type in _currentSfx.
    /// </summary>
    public void PlaySFX(TypeSFX type, float volume = 1.0f){
        
        if(type == TypeSFX.NONE){
            audio.Stop();
            _currentSfx = type;
            return;
        }
        
        switch(type){
            case TypeSFX.CLICK:
                LoadSFX("button click 02");
            break;
            case TypeSFX.SNOWBALL:
                LoadSFX("sound_snowball");
            break;
            case TypeSFX.SWISH:
                LoadSFX("sound_swish");
            break;
            case TypeSFX.SUPER:
                LoadSFX("Super_Ching");
            break;
            case TypeSFX.WIN:
                LoadSFX("arcadeWin");
            break;
            case TypeSFX.LOSE:
                LoadSFX("arcadeLose_louder");
            break;
            case TypeSFX.ADVENTURE:
                LoadSFX("teamselect/adventure_over");
            break;
            case TypeSFX.CHOWDER:
                LoadSFX("teamselect/chowder");
            break;
            case TypeSFX.FLAPJACK:
                LoadSFX("teamselect/flapjack");
            break;
            case TypeSFX.GRIM:
                LoadSFX("teamselect/grim");
            break;
            case TypeSFX.GUMBALL:
                LoadSFX("teamselect/gumball_over-whathewhat");
            break;
            case TypeSFX.OMNI:
                LoadSFX("teamselect/omniverse_over");
            break;
            case TypeSFX.PPG:
                LoadSFX("teamselect/ppg");
            break;
            case TypeSFX.REGULAR:
                LoadSFX("teamselect/regular");
            break;
            case TypeSFX.ULTI:
                LoadSFX("teamselect/ben10_old");
            break;
        }
        
        audio.volume = volume;
        _currentSfx = type;
    }
    
    
    /// <summary>
    /// The mute set here persists across later plays, because LoadSFX only ever sets mute to true
    /// and never back to false.
    /// </summary>
    public void Mute(){
        audio.mute = true;
        foreach(AudioSource sound in sounds){
            sound.mute = true;
        }
    }
    
    /// <summary>
    /// Clears mute on every source regardless of Global.SFX; the next LoadSFX mutes its source
    /// again if Global.SFX is false.
    /// </summary>
    public void Unmute(){
        audio.mute = false;
        foreach(AudioSource sound in sounds){
            sound.mute = false;
        }
    }
    
    /// <summary>
    /// Only forgets the tracked sources without stopping or unmuting them, so Mute and Unmute no
    /// longer reach them afterwards.
    /// </summary>
    public void Clear(){
        sounds.Clear();
    }
    
    /// <summary>
    /// Example: name sound_swish loads Audio/Sfx/sound_swish. Play is called before the mute check,
    /// so with Global.SFX off the clip still runs, silently.
    /// </summary>
    private void LoadSFX(string name, AudioSource source){
        sfx = Resources.Load("Audio/Sfx/" + name, typeof(AudioClip)) as AudioClip;
        source.clip = sfx;
        source.Play();
        if(!Global.SFX){
            source.mute = true;
        }
        source.loop = false;
        // Added on every call, so one source can appear in the list several times.
        sounds.Add(source);
    }
    
    private void LoadSFX(string name){
        sfx = Resources.Load("Audio/Sfx/" + name, typeof(AudioClip)) as AudioClip;
        audio.clip = sfx;
        audio.Play();
        if(!Global.SFX){
            audio.mute = true;
        }
        audio.loop = false;
    }
}
