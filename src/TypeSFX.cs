public enum TypeSFX
{
	/// <summary>
	/// NONE is 0, the default value. CLICK is played by slot clicks.
	/// </summary>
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
	ULTI
}
