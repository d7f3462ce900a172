/// <summary>
/// Ids for background music tracks, passed to PlayBgm, with NONE first.
/// </summary>
public enum TypeBGM
{
	NONE,

	MENU,
	CUTSCENE,
	SELECTION,
	VS,
	WIN,
	LOSE,
	END,
	
	ADVENTURE,
	
	CHOWDER,
	FLAPJACK,
	GRIM,
	GUMBALL,
	ICEKING,
	OMNI,
	PPG,
	REGULAR,
	ULTI
	
}
