/*
 * Shows the versus screen. Start spawns the snow and menu background, plays the versus music and
 * fills six avatar clips, then after three seconds asks the scene controller to switch to
 * SnowBrawlArcade. Avatars pic0-pic2 show the player's team and pic3-pic5 the opponent's, each set
 * to a frame number from SBHelper, with the opponent's three mirrored horizontally.
 */
using UnityEngine;
using System.Collections;

public class VersusPage : MonoBehaviour
{
    void Start ()
	{
		DisplayController.GetInstance().Instantiate("Light Snow");
		DisplayController.GetInstance().Instantiate("MenuBg");

		BgmController.GetInstance().PlayBgm(TypeBGM.VS, 1f);

		ArcadeVersus();

		StartCoroutine(NextScreen());
    }
	
	void ArcadeVersus()
	{
		// Team ids come from ArcadeController, and GetShowCharacters turns each into the frame
		// indices to show; three entries are read per team.
		int[] UserTeam = SBHelper.GetInstance().GetShowCharacters(ArcadeController.GetInstance().teamID);
		int[] PcTeam = SBHelper.GetInstance().GetShowCharacters(ArcadeController.GetInstance().opponentTeamID);
		
		Transform avatarContainer = GameObject.Find("Avatars").transform;
        MovieClip mc;
        
		mc = avatarContainer.FindChild ("pic0").GetComponent<MovieClip>();
		mc.gotoAndStop(UserTeam[0]);
        
		mc = avatarContainer.FindChild ("pic1").GetComponent<MovieClip>();
		mc.gotoAndStop(UserTeam[1]);

		mc = avatarContainer.FindChild ("pic2").GetComponent<MovieClip>();
		mc.gotoAndStop(UserTeam[2]);

		mc = avatarContainer.FindChild ("pic3").GetComponent<MovieClip>();
		mc.gotoAndStop(PcTeam[0]);
		Vector3 newScale = mc.transform.localScale;
        // Negating multiplies the current scale, so an x of 1 becomes -1 and a second run would
        // flip it back.
        newScale.x *= -1.0f;
		mc.transform.localScale = newScale;
		
		mc = avatarContainer.FindChild ("pic4").GetComponent<MovieClip>();
		mc.gotoAndStop(PcTeam[1]);
		newScale = mc.transform.localScale;
        newScale.x *= -1.0f;
		mc.transform.localScale = newScale;
		
		mc = avatarContainer.FindChild ("pic5").GetComponent<MovieClip>();
		mc.gotoAndStop(PcTeam[2]);
		newScale = mc.transform.localScale;
        newScale.x *= -1.0f;
		mc.transform.localScale = newScale;
	}
	   
	   
	   
	// Online only   
	void OnlineVersus()
	{
		Transform avatarContainer = GameObject.Find("Avatars").transform;
        MovieClip mc;
        
		mc = avatarContainer.FindChild ("pic0").GetComponent<MovieClip>();
		// Same layout as ArcadeVersus, but all six frames come from SBHelper players in order,
		// with 0-2 unflipped and 3-5 flipped.
		mc.gotoAndStop(SBHelper.GetInstance ().players[0]);
        
		mc = avatarContainer.FindChild ("pic1").GetComponent<MovieClip>();
		mc.gotoAndStop(SBHelper.GetInstance ().players[1]);

		mc = avatarContainer.FindChild ("pic2").GetComponent<MovieClip>();
		mc.gotoAndStop(SBHelper.GetInstance ().players[2]);

		mc = avatarContainer.FindChild ("pic3").GetComponent<MovieClip>();
		mc.gotoAndStop(SBHelper.GetInstance ().players[3]);
		Vector3 newScale = mc.transform.localScale;
        newScale.x *= -1.0f;
		mc.transform.localScale = newScale;
		
		mc = avatarContainer.FindChild ("pic4").GetComponent<MovieClip>();
		mc.gotoAndStop(SBHelper.GetInstance ().players[4]);
		newScale = mc.transform.localScale;
        newScale.x *= -1.0f;
		mc.transform.localScale = newScale;
		
		mc = avatarContainer.FindChild ("pic5").GetComponent<MovieClip>();
		mc.gotoAndStop(SBHelper.GetInstance ().players[5]);
		newScale = mc.transform.localScale;
        newScale.x *= -1.0f;
		mc.transform.localScale = newScale;
	}
    
	IEnumerator NextScreen ()
	{
		// WaitForSeconds uses scaled time, so the three-second delay stretches if the time scale
		// drops.
		yield return new WaitForSeconds(3);
		
		SceneController.getInstance().SetScene("SnowBrawlArcade", 1.0f);
    }

    void Update()
    {
	}
}
