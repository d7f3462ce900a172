/// <summary>
/// Holds a string constant for each character atlas name, so callers share one spelling of every
/// name.
/// </summary>
public class AtlasConfig
{
	public const string FINN = "finnAtlas";
	public const string JAKE = "jakeAtlas";
	public const string PRINCESS_BUBBLEGUM = "princessbubblegumAtlas";
	public const string CHOWDER = "chowderAtlas";
	public const string MUNG_DAAL = "mung_daalAtlas";
	public const string SCHNITZEL = "schnitzelAtlas";
	public const string CAPT_KNUCKLES = "capt_knucklesAtlas";
	public const string FLAPJACK = "flapjackAtlas";
	public const string PIRATE = "pirateAtlas";
	public const string GRIM = "grimAtlas";
	public const string MANDY = "mandyAtlas";
	public const string BILLY = "billyAtlas";
	public const string ANAIS = "anaisAtlas";
	public const string DARWIN = "darwinAtlas";
	public const string GUMBALL = "gumballAtlas";
	/// <summary>
	/// Some values are shortened forms rather than the constant names. BEN_OMNIVERSE is
	/// benOmniAtlas and BEN_ULTIMATE is benultiAtlas, so callers must use the constants.
	/// </summary>
	public const string BEN_OMNIVERSE = "benOmniAtlas";
	public const string ROOK = "rookAtlas";
	public const string MAX = "maxAtlas";
	public const string BEN_ULTIMATE = "benultiAtlas";
	public const string GWEN = "gwenAtlas";
	public const string KEVIN = "kevinAtlas";
	public const string BLOSSOM = "blossomAtlas";
	public const string BUBBLES = "bubblesAtlas";
	public const string BUTTERCUP = "buttercupAtlas";
	public const string MORDECAI = "mordecaiAtlas";
	public const string RIGBY = "rigbyAtlas";
	public const string SKIPS = "skipsAtlas";
	public const string ICE_KING = "icekingAtlas";
	/// <summary>
	/// The value does not follow the constant name: ICE_KING_MINION maps to snowminionAtlas.
	/// </summary>
	public const string ICE_KING_MINION = "snowminionAtlas";
}
