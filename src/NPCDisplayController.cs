/*
 * Spawns the background crowd for a map. SetNPC picks an atlas under Textures/maps/npcs/ by map ID
 * and calls AddNpc for each figure with its x position and depth. AddNpc builds a MovieClip from
 * the "MovieClip" prefab and asks GetList for that figure's frame range in the atlas. Map 6 and
 * IDs outside 0 to 8 add nothing.
 */
using UnityEngine;

public class NPCDisplayController : MonoBehaviour {

	public NPCDisplayController() {}

	/// <summary>
	/// Builds a new atlas on each call; one atlas is shared by all NPCs of a map.
	/// </summary>
	private TextureAtlas SetAtlas(string name) {
		return new TextureAtlas("Textures/maps/npcs/", name);
	}

	public void SetNPC(int mapID) {
		switch(mapID) {
			case 0:
				// The atlas variable is declared here, but switch sections share one scope, so the
				// later cases assign it again.
				TextureAtlas atlas = SetAtlas("ppg_crowdAtlas");
				AddNpc("Utonium", atlas, 2.0f, 6.5f);
				AddNpc("Robin", atlas, -2.0f, 6.5f);
				AddNpc("Morbucks", atlas, 6.0f, 6.5f);
				AddNpc("MsKeane", atlas, -6f, 6.5f);
				break;
			case 1:
				atlas = SetAtlas("gunter_crowdAtlas");
				AddNpc("Gunter1", atlas, -6.0f, 7.0f);
				AddNpc("Gunter2", atlas, 0.0f, 7.0f);
				AddNpc("Gunter3", atlas, -3.0f, 6.5f);
				// AddNpc returns the pivot so the caller can adjust it; here a negative x scale
				// mirrors this figure.
				Transform i = AddNpc("Gunter4", atlas, 3.0f, 6.5f);
				i.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				break;
			case 2:
				atlas = SetAtlas("chowder_npcAtlas");
				AddNpc("Truffles", atlas, -2.0f, 6.5f);
				AddNpc("Kid1", atlas, -6.0f, 6.5f);
				AddNpc("Kid2", atlas, 6.0f, 6.5f);
				AddNpc("Kid3", atlas, 2f, 6.5f);
				break;
			case 3:
				atlas = SetAtlas("npc_flapjackAtlas");
				AddNpc("Pirate", atlas, -1.5f, 6.5f);
				AddNpc("DrBarber", atlas, -6f, 6.5f);
				AddNpc("PepperMintLarry", atlas, 4f, 6.5f);
				break;
			case 4:
				atlas = SetAtlas("endsville_crowdAtlas");
				AddNpc("Sperg", atlas, -2.0f, 6.5f);
				AddNpc("Kid", atlas, -6.0f, 6.5f);
				AddNpc("Irwin", atlas, 2.0f, 6.5f);
				AddNpc("Mindy", atlas, 6.0f, 6.5f);
				break;
			case 5:
				atlas = SetAtlas("bunny_npcAtlas");
				AddNpc("Bunny", atlas, 5.0f, 6.5f);
				break;
			case 6:
				break;
			case 7:
				atlas = SetAtlas("npc_regularshowAtlas");
				AddNpc("Pops", atlas, -8.3f, 6.5f);
				AddNpc("Benson", atlas, -4f, 6.5f);
				AddNpc("MuscleMan", atlas, 7.5f, 6.5f);
				AddNpc("Ghost", atlas, 12f, 6.5f);
				break;
			case 8:
				atlas = SetAtlas("elmore_crowdAtlas");
				AddNpc("Penny", atlas, -6.0f, 6.5f);
				AddNpc("Nicole", atlas, -3.0f, 6.5f);
				AddNpc("Richard", atlas, 2.5f, 6.5f);
				AddNpc("Rachel", atlas, 6.0f, 6.5f);
				break;
		}
	}

	/// <summary>
	/// pos sets the pivot's local x and far sets its local z; with the defaults the figure stands
	/// at x 0 and depth 6.5.
	/// </summary>
	private Transform AddNpc(string name, TextureAtlas atlas, float pos = 0, float far = 6.5f) {
		GameObject npc;
		// Uses the unpooled Instantiate, so these clips are not tracked by DisplayController's
		// pool.
		npc = DisplayController.GetInstance().Instantiate("MovieClip");
		MovieClip mc = npc.GetComponent<MovieClip>();
		npc.layer = LayerMask.NameToLayer("Game");
		Vector2 listValue = this.GetList(name);
		// A (0, 0) result comes from a name GetList does not list, and then every animation in the
		// atlas is used; ranges that start at 0 still have a nonzero end, so they take the other
		// branch.
		if(listValue.x == 0 && listValue.y == 0) {
			mc.init(atlas.texture, atlas.GetAnimations(), 75, true);
		} else {
			mc.init(atlas.texture, atlas.GetAnimations((int)listValue.x, (int)listValue.y), 75, true);
		}
		// A bottom-centre pivot with a -0.2 offset, the same values PlayerDisplayController uses
		// for players.
		mc.setPivot(Pivot.BOTTOM_CENTER, new Vector2(0, -0.2f));
		mc.pivot.transform.localPosition = new Vector3(pos, 0, far);
		mc.pivot.name = "NPC " + name;
		// Returns the pivot's transform rather than the clip's own, since the position and name
		// were set on the pivot.
		return mc.pivot.transform;
	}

	/// <summary>
	/// Maps an NPC name to start and end frame indices within its map's atlas. Ranges in one atlas
	/// follow on from each other, for example Utonium 0 to 24 and then Robin 25 to 44. Unknown
	/// names return (0, 0).
	/// </summary>
	private Vector2 GetList(string name) {
		Vector2 vec = Vector2.zero;
		switch(name) {
			case "Utonium":
				vec.x = 0;
				vec.y = 24;
				break;
			case "Robin":
				vec.x = 25;
				vec.y = 44;
				break;
			case "Morbucks":
				vec.x = 45;
				vec.y = 123;
				break;
			case "MsKeane":
				vec.x = 124;
				vec.y = 162;
				break;
			case "Gunter1":
				vec.x = 0;
				vec.y = 39;
				break;
			case "Gunter2":
				vec.x = 40;
				vec.y = 62;
				break;
			case "Gunter3":
				vec.x = 63;
				vec.y = 99;
				break;
			case "Gunter4":
				vec.x = 100;
				vec.y = 125;
				break;
			case "Truffles":
				vec.x = 0;
				vec.y = 7;
				break;
			case "Kid1":
				vec.x = 8;
				vec.y = 19;
				break;
			case "Kid2":
				vec.x = 20;
				vec.y = 36;
				break;
			case "Kid3":
				vec.x = 37;
				vec.y = 48;
				break;
			case "DrBarber":
				vec.x = 0;
				vec.y = 17;
				break;
			case "Pirate":
				vec.x = 18;
				vec.y = 37;
				break;
			case "PepperMintLarry":
				vec.x = 38;
				vec.y = 56;
				break;
			case "Sperg":
				vec.x = 0;
				vec.y = 13;
				break;
			case "Kid":
				vec.x = 14;
				vec.y = 15;
				break;
			case "Irwin":
				vec.x = 16;
				vec.y = 38;
				break;
			case "Mindy":
				vec.x = 39;
				vec.y = 60;
				break;
			case "Bunny":
				vec.x = 0;
				vec.y = 24;
				break;
			case "Pops":
				vec.x = 0;
				vec.y = 14;
				break;
			case "Benson":
				vec.x = 15;
				vec.y = 224;
				break;
			case "MuscleMan":
				vec.x = 225;
				vec.y = 246;
				break;
			case "Ghost":
				vec.x = 247;
				vec.y = 266;
				break;
			case "Penny":
				vec.x = 0;
				vec.y = 36;
				break;
			case "Nicole":
				vec.x = 37;
				vec.y = 62;
				break;
			case "Richard":
				vec.x = 63;
				vec.y = 240;
				break;
			case "Rachel":
				vec.x = 241;
				vec.y = 273;
				break;
		}
		return vec;
	}

	void Start () {
	}
	
	void Update () {
	}

}
