/*
 * Runs the arcade team selection screen. ViewTeam previews a slot by loading three character
 * animations and that slot's stats. SelectTeam fills the stats for a slot, hands a clone and the
 * slot ID to the ArcadeController singleton, starts it and switches to the versus scene. Start
 * spawns the background, starts the selection music, randomizes the avatar frames, wires the back
 * button and creates an empty TeamStats. Update then eases the power, health and speed bars toward
 * whatever stats holds, so the other methods only overwrite stats and the bars follow on their
 * own.
 */
using UnityEngine;
using System.Collections.Generic;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Exceptions;
using Sfs2X.Logging;
public class ArcadeSelectionPage : MonoBehaviour 
{ 
    /// <summary>
    /// Bar whose x scale Update eases toward stats.power / 100, so a power of 50 targets an x scale
    /// of 0.5.
    /// </summary>
    public Transform power;
    
    public Transform health;
    
    public Transform speed;

    /// <summary>
    /// Filled through ref by TeamStatsController.GetStats and read by Update every frame; Start
    /// replaces it with a new instance.
    /// </summary>
    public TeamStats stats;

    /// <summary>
    /// SetAvatarAtlas indexes this list by avatarID, and ViewTeam uses indices 0 to 2, so it needs
    /// at least three clips.
    /// </summary>
    public List<MovieClip> avatars;

    public void SelectTeam(int slotID)
    {
        Debug.Log("Select Team "+slotID);
        TeamStatsController tsc = TeamStatsController.GetInstance();
        // The stats field is filled first; the controller receives stats.clone() rather than the
        // field, which later ViewTeam calls keep overwriting.
        tsc.GetStats(slotID, ref stats);
        ArcadeController arc = ArcadeController.GetInstance();
        arc.stats = stats.clone();
        arc.teamID = slotID;
        arc.Start();
        
        // Uses the same 1f argument as the back button's scene change.
        SceneController.getInstance().SetScene("arcadeVersus",1f);

    }

    public void ViewTeam(int slotID)
    {
        Debug.Log("View Team "+slotID);
        TeamStatsController tsc = TeamStatsController.GetInstance();
        // GetShowCharacters returns slot IDs, and entries 0 to 2 drive avatars 0 to 2, so the
        // array needs at least three entries.
        int[] show = SBHelper.GetInstance().GetShowCharacters(slotID);
        SetAvatarAtlas(show[0],0);
        SetAvatarAtlas(show[1],1);
        SetAvatarAtlas(show[2],2);

        // Only for slot 7 is every avatar restarted at a random frame after the atlas swap; other
        // slots skip this restart.
        if (slotID == 7)
        {
            foreach(MovieClip m in avatars)
            {
                m.gotoAndPlay(Random.Range(0,m.totalFrames-1));
            }
        }
        // Stats are loaded last, and Update animates the bars toward them over the following
        // frames.
        tsc.GetStats(slotID, ref stats);        
    }

    void Start()
    {
        
        DisplayController dc = DisplayController.GetInstance();
        dc.Instantiate("Light Snow");
        dc.Instantiate("MenuBg"); 

        BgmController bmGc = BgmController.GetInstance();
        bmGc.PlayBgm(TypeBGM.SELECTION,0.3f);

        // Each avatar is pivoted at bottom centre and started at a random frame, so the clips
        // begin at different points of their animation.
        foreach(MovieClip m in avatars)
        {
            m.setPivot(Pivot.BOTTOM_CENTER);
            m.gotoAndPlay(Random.Range(0,m.totalFrames-1));
        }



        onButtonClick("btn_back", () =>  {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            SceneController.getInstance().SetScene("screens",1f);
        });


        // Assigned after the avatar setup, so any TeamStats set in the Inspector is replaced and
        // the bars read this new instance until ViewTeam fills it.
        this.stats = new TeamStats();
    }

    

    /// <summary>
    /// Assigns callback to every object tagged Button whose name compares equal to name. An earlier
    /// onClick is overwritten, and if no object matches, nothing is wired.
    /// </summary>
    void onButtonClick(string name, ButtonCallback callback)
    {
        var list = GameObject.FindGameObjectsWithTag("Button");
            
        for (var i = 0; i < list.Length; i++) 
        {
            if (list[i].name.CompareTo(name) == 0)
            {
                list[i].GetComponent<Button>().onClick = callback;
            }
        }
    }

    /// <summary>
    /// Each bar covers 10% of the remaining distance to stat/100 per frame. For example, going from
    /// 0 toward a power of 80 gives x scales of 0.08, then 0.152, and so on. Only x changes; y and
    /// z keep their current values.
    /// </summary>
    void Update()
    {
        Vector3 temp = power.localScale;
        temp.x = stats.power/100f;
        power.localScale = Vector3.Lerp(power.localScale,temp,0.1f);

        temp = health.localScale;
        temp.x = stats.health/100f;
        health.localScale = Vector3.Lerp(health.localScale,temp,0.1f);


        temp = speed.localScale;
        temp.x = stats.speed/100f;
        speed.localScale = Vector3.Lerp(speed.localScale,temp,0.1f);
    }

        /// <summary>
        /// Resets the clip at avatarID, then picks an atlas and a frame range from slotID. The
        /// ranges in the cases are written from 1 and are shifted down by one after the switch, so
        /// case 10's 1..19 becomes 0..18. A slotID with no case keeps whatever Reset left before
        /// InitDraw.
        /// </summary>
        private void SetAvatarAtlas(int slotID, int avatarID)
    {
        MovieClip character = avatars[avatarID];
        character.Reset();
        switch (slotID)
        {
            case 10: //advtime
                character.atlasName = "team_adventuretimeAtlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;
            case 15: //advtime 2
                character.atlasName = "team_adventuretimeAtlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;
            case 22: //advtime 3
                character.atlasName = "team_adventuretimeAtlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;

            case 8: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;
            case 20: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;

            case 26: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;

            case 7: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 80;
                character.endFrame = 99;
                break;
            case 11: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 60;
                character.endFrame = 79;
                break;
            case 21: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 100;
                character.endFrame = 116;
                break;

            case 3: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;
            case 12: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;

            case 17: //gf
                character.atlasName = "team_grim_flapjackAtlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;

            case 0: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 100;
                character.endFrame = 116;
                break;

            case 9: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 80;
                character.endFrame = 99;
                break;

            case 13: //cg
                character.atlasName = "team_chowder_gumballAtlas";
                character.startFrame = 60;
                character.endFrame = 79;
                break;

            
            
            
            case 1: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;
            case 18: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;
            case 25: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;

            case 4: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 60;
                character.endFrame = 79;
                break;

            case 5: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 80;
                character.endFrame = 99;
                break;

            case 6: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 100;
                character.endFrame = 116;
                break;
            case 23: //random
                character.atlasName = "randomAtlas";
                character.startFrame = 0;
                character.endFrame = 0;
                break;
            case 19: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 1;
                character.endFrame = 19;
                break;
            case 24: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 40;
                character.endFrame = 59;
                break;

            case 27: //ppg
                character.atlasName = "team_regularshow_ppgAtlas";
                character.startFrame = 20;
                character.endFrame = 39;
                break;

            case 2: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 60;
                character.endFrame = 79;
                break;

            case 14: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 80;
                character.endFrame = 99;
                break;

            case 16: //ben
                character.atlasName = "team_ben10Atlas";
                character.startFrame = 100;
                character.endFrame = 116;
                break;

        }
        // Zero is not decremented, so the 0..0 range of case 23 stays 0..0 and no frame goes
        // negative.
        if (character.startFrame>0) character.startFrame--;
        if (character.endFrame>0) character.endFrame--;
        
        Debug.Log("- "+character.atlasName);
        // InitDraw runs only after the atlas and frames are set, and the pivot is applied again
        // after it.
        character.InitDraw();
        character.setPivot(Pivot.BOTTOM_CENTER);
    }
}
