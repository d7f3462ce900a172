/*
 * Sets up three sprite-sheet animations for one character marker (a number sprite picked by slot,
 * a team-dependent highlight strip and a selection box), then records the team and slot.
 */
using UnityEngine;

public class CharacterHighlight : MonoBehaviour 
{
	public Sprite  name;
	public MovieClip highlight;
	public MovieClip selection;
	
	public int team;
	public int teamSlot;
	
	public void init(int team, int slot)
	{
		name.atlasName = "player_numberAtlas";
		name.atlasPath = "SpriteSheets/";
		name.startFrame = slot;
		name.endFrame = name.startFrame + 1;
		name.InitDraw();
		
		highlight.atlasName = "highlightAtlas";
		highlight.atlasPath = "SpriteSheets/";
		// Team -1 starts the highlight at frame 0 and every other team starts at 25, each ending
		// 24 frames after its start.
		highlight.startFrame  = team == -1 ? 0 : 25;
		highlight.endFrame = highlight.startFrame + 24;
		highlight.InitDraw();

		selection.atlasName = "selection_boxAtlas";
		selection.atlasPath = "SpriteSheets/";
		selection.startFrame = 0;
		selection.endFrame = 3;
		selection.InitDraw();
        selection.gotoAndStop(2);

		this.team = team;
		this.teamSlot = slot;
	}
	
    void Start ()
    {
}

	void Update ()
	{
	}
}
