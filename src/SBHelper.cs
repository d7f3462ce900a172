/*
 * Holds the game's fixed lookup tables, turning show IDs, map IDs, character slot IDs and atlas
 * names into badge IDs, sound and music types, map texture paths, names, screen positions and
 * animation number pairs. The tables chain together: a show ID gives a map ID through GetMapID,
 * which GetMapBGM and GetMapImage turn into music and a texture path. A show ID also gives three
 * slot IDs through GetShowCharacters, which GetName(int) and GetAtlasName turn into names and
 * atlas keys. Those atlas keys then drive GetOffY, GetName(string) and GetData. Most lookups are
 * switches over constants, so a new show or character has to be added to every table that must
 * agree with the others.
 */
using UnityEngine;
using System.Collections.Generic;

public class SBHelper
{
	/// <summary>
	/// The one shared instance, made on the first GetInstance call and returned from then on.
	/// </summary>
	private static SBHelper __instance;
	/// <summary>
	/// Public and created together with the instance, so every caller of GetInstance sees the same
	/// dictionary.
	/// </summary>
	public Dictionary<int, int> players = new Dictionary<int, int>();
	private static Dictionary<string, int> bl;
	private static Dictionary<string, int> bm;
	private static Dictionary<string, int> bn;
	
	/*
	 * returns the instance of SBHelper
	 */
	public static SBHelper GetInstance()
	{
		// Made lazily, so every later call returns this same object.
		if (__instance == null)
		{
			__instance = new SBHelper();
		}
		
		return __instance;
	}
	
	/*
	 * returns the name, which is at most 12 chars long.
	 */
	public string CutName(string name)
	{
		string result;
		// Names of up to 9 characters come back unchanged. Longer ones keep their first 9
		// characters plus three dots, so the result is never over 12. For example, a 13-character
		// name gives 9 + 3 = 12 characters, while "Schnitzel" (9) stays as it is. A null name
		// throws when Length is read.
		if (name.Length > 9)
		{
			result = name.Substring(0, 9) + "...";
		}
		else
		{
			result = name;
		}
		return result;
	}
	
	/*
	 * returns the offset to target
	 */
	public float GetOffY(string name)
	{
		// Keys are the atlas names that GetAtlasName returns. Only icekingAtlas gets a nonzero
		// value, -1.2, and every other or unknown name falls through to 0.
		switch (name)
		{
		case "blossomAtlas" :
		case "bubblesAtlas" :
		case "buttercupAtlas":
			return 0f;
		case "grimAtlas" :
			return 0f;
		case "mandyAtlas" :
			return 0f;
		case "billyAtlas" :
			return 0f;
		case "mordecaiAtlas" :
			return 0f;	
		case "rigbyAtlas" :
			return 0f;	
		case "skipsAtlas" :
			return 0f;	
		case "icekingAtlas" :
			return -1.2f;
		default :
			return 0f;
		}
	}
	
	/*
	 * returns the position with given team slot ID
	 */
	public Vector2 GetTeamPos(int teamSlotID)
	{
		// Starts at the origin, so a slot ID outside 0 to 5 returns (0, 0).
		Vector2 result = new Vector2(0, 0);
		// Slots 0 to 2 form a left column at x = -11 and slots 3 to 5 a right column at x = 11.
		// Within each column y goes 4, 0, -4 from the first slot to the last, so slot 4 sits at
		// (11, 0).
		switch(teamSlotID)
		{
		case 0 :
			result.x = -11f;
			result.y = 4f;
			break;
		case 1 :
			result.x = -11f;
			result.y = 0f;
			break;
		case 2 :
			result.x = -11f;
			result.y = -4f;
			break;
		case 3 :
			result.x = 11f;
			result.y = 4f;
			break;
		case 4 :
			result.x = 11f;
			result.y = 0f;
			break;
		case 5 :
			result.x = 11f;
			result.y = -4f;
			break;
		}
		return result;
	}
	
	/*
	 * returns the badge ID for the given showID
	 */
	public int GetBadgeID(int showID)
	{
		// Show 7 returns -1. So does any ID outside 0 to 9, including show 10, even though
		// GetMapID, GetShowCharacters and GetShowAtlas all map show 10.
		switch(showID)
		{
		case 0 :
			return 1069;
		case 1 :
			return 1075;
		case 2 :
			return 1076;
		case 3 :
			return 1077;
		case 4 :
			return 1070;
		case 5 :
			return 1072;
		case 6 :
			return 1074;
		case 7 :
			return -1;
		case 8 :
			return 1073;
		case 9 :
			return 1071;
		}
		return -1;
	}
	
	/*
	 * returns the TypeSFX for the given showID
	 */
	public TypeSFX GetTeamSFX(int showID)
	{
		// Uses the same show order as GetShowAtlas, from 0 adventure to 9 ultimate. Show 7 and any
		// ID outside 0 to 9, show 10 included, give TypeSFX.NONE.
		switch(showID)
		{
		case 0 :
			return TypeSFX.ADVENTURE;
		case 1 :
			return TypeSFX.CHOWDER;
		case 2 :
			return TypeSFX.FLAPJACK;
		case 3 :
			return TypeSFX.GRIM;
		case 4 :
			return TypeSFX.GUMBALL;
		case 5 :
			return TypeSFX.OMNI;
		case 6 :
			return TypeSFX.PPG;
		case 7 :
			return TypeSFX.NONE;
		case 8 :
			return TypeSFX.REGULAR;
		case 9 :
			return TypeSFX.ULTI;
		}
		return TypeSFX.NONE;
	}
	
	/*
	 * get MapID with given showID
	 */
	public int GetMapID(int showID)
	{
		// Map IDs do not follow show order, so this table is the bridge from a show into GetMapBGM
		// and GetMapImage. For example, show 4 gives map 8, which those methods turn into
		// TypeBGM.GUMBALL and "Textures/maps/elmore". An unknown show ID keeps the initial 0, the
		// same map as show 6.
		int result = 0;
		switch(showID)
		{
		case 0 :
			result = 1;
			break;	
		case 1 :
			result = 2;
			break;	
		case 2 :
			result = 3;
			break;	
		case 3 :
			result = 4;
			break;	
		case 4 :
			result = 8;
			break;	
		case 5 :
			result = 5;
			break;	
		case 6 :
			result = 0;
			break;	
		// Show 7 maps to 10, a map ID that neither GetMapBGM nor GetMapImage has a case for. It
		// therefore gets TypeBGM.NONE and the bare folder path "Textures/maps/".
		case 7 :
			result = 10;
			break;	
		case 8 :
			result = 7;
			break;	
		case 9 :
			result = 6;
			break;	
		case 10 :
			result = 9;
			break;	
		}
		return result;
	}
	
	/*
	 * returns the BGM ID according to the given mapID.
	 */
	public TypeBGM GetMapBGM(int mapID)
	{
		// Map IDs 0 to 9 each have a music type. Any other ID, such as map 10 from show 7, gives
		// TypeBGM.NONE.
		switch(mapID)
		{
		case 0 :
			return TypeBGM.PPG;
		case 1 :
			return TypeBGM.ADVENTURE;
		case 2 :
			return TypeBGM.CHOWDER;
		case 3 :
			return TypeBGM.FLAPJACK;
		case 4 :
			return TypeBGM.GRIM;
		case 5 :
			return TypeBGM.OMNI;
		case 6 :
			return TypeBGM.ULTI;
		case 7 :
			return TypeBGM.REGULAR;
		case 8 :
			return TypeBGM.GUMBALL;
		case 9 :
			return TypeBGM.ICEKING;
		}
		return TypeBGM.NONE;
	}
	
	/*
	 * returns the background image for given mapID.
	 */
	public string GetMapImage(int mapID)
	{
		// An unknown map ID leaves this empty, so only the folder prefix "Textures/maps/" is
		// returned. Map 0, for example, gives "Textures/maps/townsville".
		string result = string.Empty;
		switch(mapID)
		{
		case 0 :
			result = "townsville";
			break;
		case 1 :
			result = "stage_adventuretimbe";
			break;
		case 2 :
			result = "stage_marzipan";
			break;
		case 3 :
			result = "stage_flapjack_level";
			break;
		case 4 :
			result = "stage_endsville";
			break;
		case 5 :
			result = "stage_ben10OmniBG";
			break;
		case 6 :
			result = "ice_planet";
			break;
		case 7 :
			result = "stage_park_regularshow";
			break;
		case 8 :
			result = "elmore";
			break;
		case 9 :
			result = "stage_iceking_final";
			break;
		}
		return "Textures/maps/" + result;
	}
	
	/*
	 * returns the character IDs according to the given showID
	 */
	public int[] GetShowCharacters(int showID)
	{
		// Always holds three entries. An unknown show ID leaves all three at 0, which GetName(int)
		// reads as Anais.
		int[] result = new int[3];
		switch(showID)
		{
		case 0 :
			result[0] = 10; result[1] = 15; result[2] = 22;
			break;
		case 1 :
			result[0] = 8;	result[1] = 20;	result[2] = 26;	
			break;
		case 2 :
			result[0] = 7;	result[1] = 11;	result[2] = 21;
			break;
		case 3 :
			result[0] = 3;	result[1] = 12;	result[2] = 17;
			break;
		case 4 :
			result[0] = 0;	result[1] = 9;	result[2] = 13;
			break;
		case 5 :
			result[0] = 1;	result[1] = 18;	result[2] = 25;
			break;
		case 6 :
			// Example: show 6 gives slots 4, 5 and 6. GetAtlasName turns these into blossomAtlas,
			// bubblesAtlas and buttercupAtlas, which GetData handles in a single shared case.
			result[0] = 4;	result[1] = 5;	result[2] =  6;
			break;
		case 7 :
			// Show 7 fills all three places with slot 23, whose name is "Random" but whose atlas
			// is benOmniAtlas.
			result[0] = 23;	result[1] = 23;	result[2] = 23;
			break;
		case 8 :
			result[0] = 19;	result[1] = 24;	result[2] = 27;
			break;
		case 9 :
			result[0] = 2;	result[1] = 14;	result[2] = 16;
			break;
		case 10 :
			// Show 10 repeats slot 29, so two of its three entries are the same character.
			result[0] = 28; result[1] = 29;	result[2] = 29;
			break;
		}
		return result;
	}
	
	/*
	 * returns the atlas/show name according to the given showID
	 */
	public string GetShowAtlas(int showID)
	{
		string result = string.Empty;
		// Uses the same show order as the other show tables. An ID outside 0 to 10 returns an
		// empty string.
		switch(showID)
		{
		case 0 :
			result = "adventure";
			break;
		case 1 :
			result = "chowder";
			break;
		case 2 :
			result = "flapjack";
			break;
		case 3 :
			result = "grim";
			break;
		case 4 :
			result = "gumball";
			break;
		case 5 :
			result = "omniverse";
			break;
		case 6 :
			result = "ppg";
			break;
		case 7 :
			result = "random";
			break;
		case 8 :
			result = "regular";
			break;
		case 9 :
			result = "ultimate";
			break;
		case 10 :
			result = "iceking";
			break;
		}
		return result;
	}
	
	/*
	 * returns the character's name according to the given slotID
	 */
	public string GetName(int charSlotID)
	{
		string result = string.Empty;
		// Two slots can share a name: 1 and 2 both give "Ben", with the atlases benOmniAtlas and
		// benultiAtlas. Any slot outside 0 to 29 gives "Unnamed".
		switch(charSlotID)
		{
		case 0 :
			result = "Anais";
			break;
		case 1 :
			result = "Ben";
			break;
		case 2 :
			result = "Ben";
			break;
		case 3 :
			result = "Billy";
			break;
		case 4 :
			result = "Blossom";
			break;
		case 5 :
			result = "Bubbles";
			break;
		case 6 :
			result = "Buttercup";
			break;
		case 7 :
			result = "Knuckles";
			break;
		case 8 :
			result = "Chowder";
			break;
		case 9 :
			result = "Darwin";
			break;
		case 10 :
			result = "Finn";
			break;
		case 11 :
			result = "Flapjack";
			break;
		case 12 :
			result = "Grim";
			break;
		case 13 :
			result = "Gumball";
			break;
		case 14 :
			result = "Gwen";
			break;
		case 15 :
			result = "Jake";
			break;
		case 16 :
			result = "Kevin";
			break;
		case 17 :
			result = "Mandy";
			break;
		case 18 :
			result = "Max";
			break;
		case 19 :
			result = "Mordecai";
			break;
		case 20 :
			result = "Mungdaal";
			break;
		case 21 :
			result = "Pirate";
			break;
		case 22 :
			result = "Bubblegum";
			break;
		case 23 :
			result = "Random";
			break;
		case 24 :
			result = "Rigby";
			break;
		case 25 :
			result = "Rook";
			break;
		case 26 :
			result = "Schnitzel";
			break;
		case 27 :
			result = "Skips";
			break;
		case 28 :
			result = "Ice King";
			break;
		case 29 :
			result = "Snowman";
			break;
		default :
			result = "Unnamed";
			break;
		}
		return result;
	}
	
	/*
	 * return the atlas name for given charSlotID
	 */
	public string GetAtlasName(int charSlotID)
	{
		string result = string.Empty;
		// Slot 23 and any slot outside 0 to 29 fall back to benOmniAtlas, so
		// GetName(GetAtlasName(23)) gives "Ben" rather than "Random". Every name this method can
		// return has its own case in GetData, so an atlas from here never reaches GetData's
		// default branch.
		switch(charSlotID)
		{
		case 0 :
			result = "anaisAtlas";
			break;
		case 1 :
			result = "benOmniAtlas";
			break;
		case 2 :
			result = "benultiAtlas";
			break;
		case 3 :
			result = "billyAtlas";
			break;
		case 4 :
			result = "blossomAtlas";
			break;
		case 5 :
			result = "bubblesAtlas";
			break;
		case 6 :
			result = "buttercupAtlas";
			break;
		case 7 :
			result = "capt_knucklesAtlas";
			break;
		case 8 :
			result = "chowderAtlas";
			break;
		case 9 :
			result = "darwinAtlas";
			break;
		case 10 :
			result = "finnAtlas";
			break;
		case 11 :
			result = "flapjackAtlas";
			break;
		case 12 :
			result = "grimAtlas";
			break;
		case 13 :
			result = "gumballAtlas";
			break;
		case 14 :
			result = "gwenAtlas";
			break;
		case 15 :
			result = "jakeAtlas";
			break;
		case 16 :
			result = "kevinAtlas";
			break;
		case 17 :
			result = "mandyAtlas";
			break;
		case 18 :
			result = "maxAtlas";
			break;
		case 19 :
			result = "mordecaiAtlas";
			break;
		case 20 :
			result = "mung_daalAtlas";
			break;
		case 21 :
			result = "pirateAtlas";
			break;
		case 22 :
			result = "princessbubblegumAtlas";
			break;
		case 23 :
			result = "benOmniAtlas";
			break;
		case 24 :
			result = "rigbyAtlas";
			break;
		case 25 :
			result = "rookAtlas";
			break;
		case 26 :
			result = "schnitzelAtlas";
			break;
		case 27 :
			result = "skipsAtlas";
			break;
		case 28 :
			result = "icekingAtlas";
			break;
		case 29 :
			result = "snowminionAtlas";
			break;
		default :
			result = "benOmniAtlas";
			break;
		}
		return result;
	}
	
	/*
	 * returns the name by given atlasName
	 */
	public string GetName(string atlasName)
	{
		string result = string.Empty;
		// Gives the name GetName(int) gives for the slot of that atlas. An unknown atlas name
		// returns an empty string.
		switch(atlasName)
		{
		case "blossomAtlas" :
			result = "Blossom";
			break;
		case "bubblesAtlas" :
			result = "Bubbles";
			break;
		case "buttercupAtlas" :
			result = "Buttercup";
			break;
		case "grimAtlas" :
			result = "Grim";
			break;
		case "mandyAtlas" :
			result = "Mandy";
			break;	
		case "billyAtlas" :
			result = "Billy";
			break;
		case "mordecaiAtlas" :
			result = "Mordecai";
			break;
		case "rigbyAtlas" :
			result = "Rigby";
			break;
		case "skipsAtlas" :
			result = "Skips";
			break;
		case "flapjackAtlas" :
			result = "Flapjack";
			break;
		case "capt_knucklesAtlas" :
			result = "Knuckles";
			break;
		case "pirateAtlas" :
			result = "Pirate";
			break;
		case "chowderAtlas" :
			result = "Chowder";
			break;
		case "mung_daalAtlas" :
			result = "Mungdaal";
			break;
		case "schnitzelAtlas" :
			result = "Schnitzel";
			break;
		case "gumballAtlas" :
			result = "Gumball";
			break;
		case "darwinAtlas" :
			result = "Darwin";
			break;
		case "anaisAtlas" :
			result = "Anais";
			break;
		case "finnAtlas" :
			result = "Finn";
			break;
		case "jakeAtlas" :
			result = "Jake";
			break;
		case "princessbubblegumAtlas" :
			result = "Bubblegum";
			break;
		case "benOmniAtlas" :
			result = "Ben";
			break;
		case "rookAtlas" :
			result = "Rook";
			break;
		case "maxAtlas" :
			result = "Max";
			break;
		// Both Ben atlases give "Ben", so this method does not undo GetAtlasName one to one.
		case "benultiAtlas" :
			result = "Ben";
			break;
		case "gwenAtlas" :
			result = "Gwen";
			break;
		case "kevinAtlas" :
			result = "Kevin";
			break;
		case "icekingAtlas" :
			result = "Ice King";
			break;	
		case "snowminionAtlas" :
			result = "Snowman";
			break;
		}
		return result;
	}
	
	/// <summary>
	/// The name is only handed to the constructor. Every call sets the same nine number pairs, so
	/// all snowball animations built here share one layout whatever name is given.
	/// </summary>
	public SnowBallAnimation GetSnowBallData(string name)
	{
		SnowBallAnimation result = new SnowBallAnimation(name);
		result.SetSnowBall(0, 1);
		result.SetRedSnowBall(10, 11);
		result.SetYellowSnowBall(11, 12);
		result.SetGreenSnowBall(12, 13);
		result.SetSnowBallEffect(1, 9);
		result.SetRedSnowBallEffect(13, 24);
		result.SetYellowSnowBallEffect(25, 36);
		result.SetGreenSnowBallEffect(37, 48);
		result.SetHitEffect(49, 57);
		return result;
	}
	
	/// <summary>
	/// Sets one ascending pair of numbers per action on a new CharacterAnimation, with the pairs
	/// chosen by atlas name. Atlases listed under one case share every pair. The pair for a given
	/// action differs between groups: Walk, for instance, is 20 to 25 for the Powerpuff atlases but
	/// 20 to 43 for gumballAtlas. A new atlas therefore needs its own case unless its layout
	/// matches an existing one exactly.
	/// </summary>
	public CharacterAnimation GetData(string name)
	{
		CharacterAnimation result;
		switch(name)
		{
		case "blossomAtlas" :
		case "bubblesAtlas" :
		case "buttercupAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 25);
			result.SetHit(26, 32);
			result.SetJump(38, 41);
			result.SetRun(42, 45);
			result.SetDefeated(46, 50);
			result.SetShoot(51, 64);
			result.SetIdleBall(65, 84);
			result.SetWalkBall(85, 90);
			result.SetHitBall(91, 97);
			result.SetJumpBall(98, 106);
			result.SetRunBall(107, 110);
			result.SetWin(111, 130);
			return result;
		case "grimAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 39);
			result.SetHit(40, 46);
			result.SetJump(51, 55);
            result.SetRun(56, 59);
            result.SetDefeated(60, 64);
            result.SetShoot(65, 78);
            result.SetIdleBall(79, 98);
			result.SetWalkBall(99, 118);
			result.SetHitBall(119, 125);
			result.SetJumpBall(126, 134);
			result.SetRunBall(135, 138);
			result.SetWin(139, 150);
			return result;
		case "mandyAtlas" :
		case "billyAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 37);
			result.SetHit(38, 44);
			result.SetJump(45, 53);
            result.SetRun(54, 59);
            result.SetDefeated(60, 64);
            result.SetShoot(65, 78);
            result.SetIdleBall(79, 98);
            result.SetWalkBall(99, 116);
            result.SetHitBall(117, 123);
            result.SetJumpBall(124, 132);
            result.SetRunBall(133, 138);
            result.SetWin(139, 156);
            return result;
		case "mordecaiAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 39);
			result.SetHit(40, 46);
			result.SetJump(47, 55);
			result.SetRun(56, 61);
			result.SetDefeated(62, 66);
			result.SetShoot(67, 80);
			result.SetIdleBall(81, 100);
			result.SetWalkBall(101, 120);
			result.SetHitBall(121, 127);
			result.SetJumpBall(128, 136);
			result.SetRunBall(137, 142);
			result.SetWin(143, 155);
			return result;
		case "rigbyAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 39);
			result.SetHit(40, 46);
			result.SetJump(47, 55);
			result.SetRun(56, 59);
			result.SetDefeated(60, 64);
			result.SetShoot(65, 78);
			result.SetIdleBall(79, 98);
			result.SetWalkBall(99, 118);
			result.SetHitBall(119, 125);
			result.SetJumpBall(126, 134);
			result.SetRunBall(135, 138);
			result.SetWin(139, 146);
			return result;
		case "skipsAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 37);
			result.SetHit(38, 45);
			result.SetJump(46, 53);
			result.SetRun(54, 57);
			result.SetDefeated(58, 62);
			result.SetShoot(63, 76);
			result.SetIdleBall(77, 96);
			result.SetWalkBall(97, 114);
			result.SetHitBall(115, 122);
			result.SetJumpBall(123, 130);
			result.SetRunBall(131, 134);
			result.SetWin(135, 146);
			return result;
		// flapjackAtlas, pirateAtlas, mung_daalAtlas and schnitzelAtlas set identical pairs.
		// chowderAtlas and mordecaiAtlas match them except for where Win ends, at 157 and 155.
		case "flapjackAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 39);
			result.SetHit(40, 46);
			result.SetJump(47, 55);
			result.SetRun(56, 61);
			result.SetDefeated(62, 66);
			result.SetShoot(67, 80);
			result.SetIdleBall(81, 100);
			result.SetWalkBall(101, 120);
			result.SetHitBall(121, 127);
			result.SetJumpBall(128, 136);
			result.SetRunBall(137, 142);
			result.SetWin(143, 160);
			return result;
		case "capt_knucklesAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 39);
			result.SetHit(40, 46);
			result.SetJump(47, 54);
			result.SetRun(55, 59);
			result.SetDefeated(60, 64);
			result.SetShoot(65, 79);
			result.SetIdleBall(80, 99);
			result.SetWalkBall(100, 117);
			result.SetHitBall(118, 124);
			result.SetJumpBall(125, 133);
			result.SetRunBall(134, 139);
			result.SetWin(140, 151);
			return result;
		case "pirateAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 39);
			result.SetHit(40, 46);
			result.SetJump(47, 55);
			result.SetRun(56, 61);
			result.SetDefeated(62, 66);
			result.SetShoot(67, 80);
			result.SetIdleBall(81, 100);
			result.SetWalkBall(101, 120);
			result.SetHitBall(121, 127);
			result.SetJumpBall(128, 136);
			result.SetRunBall(137, 142);
			result.SetWin(143, 160);
			return result;
		case "chowderAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 39);
			result.SetHit(40, 46);
			result.SetJump(47, 55);
			result.SetRun(56, 61);
			result.SetDefeated(62, 66);
			result.SetShoot(67, 80);
			result.SetIdleBall(81, 100);
			result.SetWalkBall(101, 120);
			result.SetHitBall(121, 127);
			result.SetJumpBall(128, 136);
			result.SetRunBall(137, 142);
			result.SetWin(143, 157);
			return result;
		case "mung_daalAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 39);
			result.SetHit(40, 46);
			result.SetJump(47, 55);
			result.SetRun(56, 61);
			result.SetDefeated(62, 66);
			result.SetShoot(67, 80);
			result.SetIdleBall(81, 100);
			result.SetWalkBall(101, 120);
			result.SetHitBall(121, 127);
			result.SetJumpBall(128, 136);
			result.SetRunBall(137, 142);
			result.SetWin(143, 160);
			return result;
		case "schnitzelAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 39);
			result.SetHit(40, 46);
			result.SetJump(47, 55);
			result.SetRun(56, 61);
			result.SetDefeated(62, 66);
			result.SetShoot(67, 80);
			result.SetIdleBall(81, 100);
			result.SetWalkBall(101, 120);
			result.SetHitBall(121, 127);
			result.SetJumpBall(128, 136);
			result.SetRunBall(137, 142);
			result.SetWin(143, 160);
			return result;
		// gumballAtlas and anaisAtlas set identical pairs, and darwinAtlas differs from them only
		// in ending Win at 173.
		case "gumballAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 43);
			result.SetHit(44, 50);
			result.SetJump(51, 58);
			result.SetRun(59, 70);
			result.SetDefeated(71, 78);
			result.SetShoot(79, 92);
			result.SetIdleBall(93, 112);
			result.SetWalkBall(113, 136);
			result.SetHitBall(137, 143);
			result.SetJumpBall(144, 151);
			result.SetRunBall(152, 163);
			result.SetWin(164, 175);
			return result;
		case "darwinAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 43);
			result.SetHit(44, 50);
			result.SetJump(51, 58);
			result.SetRun(59, 70);
			result.SetDefeated(71, 78);
			result.SetShoot(79, 92);
			result.SetIdleBall(93, 112);
			result.SetWalkBall(113, 136);
			result.SetHitBall(137, 143);
			result.SetJumpBall(144, 151);
			result.SetRunBall(152, 163);
			result.SetWin(164, 173);
			return result;
		case "anaisAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 43);
			result.SetHit(44, 50);
			result.SetJump(51, 58);
			result.SetRun(59, 70);
			result.SetDefeated(71, 78);
			result.SetShoot(79, 92);
			result.SetIdleBall(93, 112);
			result.SetWalkBall(113, 136);
			result.SetHitBall(137, 143);
			result.SetJumpBall(144, 151);
			result.SetRunBall(152, 163);
			result.SetWin(164, 175);
			return result;
		case "finnAtlas" :
		case "jakeAtlas" :
		case "princessbubblegumAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 40);
			result.SetHit(41, 47);
			result.SetJump(48, 53);
			result.SetRun(54, 67);
			result.SetDefeated(68, 73);
			result.SetShoot(74, 87);
			result.SetIdleBall(88, 107);
			result.SetWalkBall(108, 128);
			result.SetHitBall(129, 135);
			result.SetJumpBall(136, 141);
			result.SetRunBall(143, 155);
			result.SetWin(156, 167);
			return result;
		// The finnAtlas group, benOmniAtlas, rookAtlas and the benultiAtlas group set the same
		// pairs for every action before Win. Only the end of Win differs: 167, 172, 190 and 176.
		case "benOmniAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 40);
			result.SetHit(41, 47);
			result.SetJump(48, 53);
			result.SetRun(54, 67);
			result.SetDefeated(68, 73);
			result.SetShoot(74, 87);
			result.SetIdleBall(88, 107);
			result.SetWalkBall(108, 128);
			result.SetHitBall(129, 135);
			result.SetJumpBall(136, 141);
			result.SetRunBall(143, 155);
			result.SetWin(156, 172);
			return result;
		case "rookAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 40);
			result.SetHit(41, 47);
			result.SetJump(48, 53);
			result.SetRun(54, 67);
			result.SetDefeated(68, 73);
			result.SetShoot(74, 87);
			result.SetIdleBall(88, 107);
			result.SetWalkBall(108, 128);
			result.SetHitBall(129, 135);
			result.SetJumpBall(136, 141);
			result.SetRunBall(143, 155);
			result.SetWin(156, 190);
			return result;
		case "maxAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 40);
			result.SetHit(41, 47);
			result.SetJump(48, 53);
			result.SetRun(54, 59);
			result.SetDefeated(60, 65);
			result.SetShoot(66, 79);
			result.SetIdleBall(80, 99);
			result.SetWalkBall(100, 120);
			result.SetHitBall(121, 127);
			result.SetJumpBall(128, 133);
			result.SetRunBall(134, 139);
			result.SetWin(140, 160);
			return result;
		case "benultiAtlas" :
		case "gwenAtlas" :
		case "kevinAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 40);
			result.SetHit(41, 47);
			result.SetJump(48, 53);
			result.SetRun(54, 67);
			result.SetDefeated(68, 73);
			result.SetShoot(74, 87);
			result.SetIdleBall(88, 107);
			result.SetWalkBall(108, 128);
			result.SetHitBall(129, 135);
			result.SetJumpBall(136, 141);
			result.SetRunBall(143, 155);
			result.SetWin(156, 176);
			return result;
		// Only icekingAtlas and snowminionAtlas call SetSummon. Their ball actions reuse exactly
		// the pairs of the matching actions without a ball.
		case "icekingAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 15);
			result.SetWalk(16, 31);
			result.SetHit(32, 37);
			result.SetJump(38, 43);
			result.SetRun(44, 55);
			result.SetDefeated(56, 62);
			result.SetShoot(63, 87);
			result.SetSummon(88, 103);
			result.SetIdleBall(0, 15);
			result.SetWalkBall(16, 31);
			result.SetHitBall(32, 37);
			result.SetJumpBall(38, 43);
			result.SetRunBall(44, 55);
			result.SetWin(104, 189);
			return result;
		case "snowminionAtlas" :
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 43);
			result.SetHit(44, 49);
			result.SetJump(38, 43);
			result.SetRun(50, 57);
			result.SetDefeated(56, 62);
			result.SetShoot(58, 81);
			result.SetSummon(82, 117);
			result.SetIdleBall(0, 19);
			result.SetWalkBall(20, 43);
			result.SetHitBall(44, 49);
			result.SetJumpBall(38, 43);
			result.SetRunBall(50, 57);
			// Win reuses the Idle pair, 0 to 19.
			result.SetWin(0, 19);
			return result;
		// No name returned by GetAtlasName reaches this branch. It sets only the seven actions
		// without a ball, using the same pairs as mandyAtlas and billyAtlas, and never calls the
		// setters for Summon, the ball actions or Win.
		default : 
			result = new CharacterAnimation(name);
			result.SetIdle(0, 19);
			result.SetWalk(20, 37);
			result.SetHit(38, 44);
			result.SetJump(45, 53);
			result.SetRun(54, 59);
			result.SetDefeated(60, 64);
			result.SetShoot(65, 78);
			return result;
		}
	}
}
