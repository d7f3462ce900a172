/// <summary>
/// The two sides of a match; the value is the team index PlayerData.team holds.
/// </summary>
public enum PlayerTeam {
	LEFT = 0,
	RIGHT = 1
}
