/*
 * On start, takes the map ID from the network session when online, or from the arcade opponent's
 * team otherwise. It then starts that map's music, sets up its NPCs and puts its image on the
 * Display child's material.
 */
using UnityEngine;

public class StageMapController : MonoBehaviour{
	
	private Transform display;
	public string textureName = string.Empty;
	public int mapID;
	void Start () {
		display = transform.FindChild("Display");
		
		if(SnowBrawl.Instance.isOnline)
			mapID = NetworkManager.Instance.mapID;
		else
			mapID = SBHelper.GetInstance().GetMapID(ArcadeController.GetInstance().opponentTeamID);
		
		BgmController.GetInstance().PlayBgm(SBHelper.GetInstance().GetMapBGM(mapID), 1.0f);
		
		gameObject.GetComponent<NPCDisplayController>().SetNPC(mapID);
		
        display.renderer.material.mainTexture = Resources.Load(SBHelper.GetInstance().GetMapImage(mapID), typeof(Texture2D))	as Texture;
	}
	
	void Update () {	
	}
}
