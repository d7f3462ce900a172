/*
 * Holds a character's named frame ranges as one two-element array of start and end per animation
 * state, with separate ranges for the ball-holding states. Each Set method builds a fresh array
 * for its state, so every range reads null until its setter has run. SnowBallAnimation uses the
 * same shape, and its ranges are passed as the two bounds of TextureAtlas.GetAnimations.
 */
using UnityEngine;

public class CharacterAnimation {

    /// <summary>
    /// Only the name is assigned here; reading a range such as idle[0] before its setter has run
    /// throws.
    /// </summary>
    public CharacterAnimation(string name)
    {
		this.name = name;
    }

    public string name { 
		get;
		private set;
	}
	
	/// <summary>
	/// Index 0 holds the start and index 1 the end, stored exactly as passed; no order between them
	/// is enforced.
	/// </summary>
	public int[] idle{
		get;
		private set;
	}
	
	public int[] walk{
		get;
		private set;
	}
	
	public int[] run{
		get;
		private set;
	}
	
	public int[] jump{
		get;
		private set;
	}
	
	public int[] shoot{
		get;
		private set;
	}
	
	public int[] hit{
		get;
		private set;
	}
	
	public int[] defeated{
		get;
		private set;
	}
	
	public int[] win{
		get;
		private set;
	}
	
	/// <summary>
	/// Ball ranges are independent of the plain ones; setting idle leaves idleBall null.
	/// </summary>
	public int[] idleBall{
		get;
		private set;
	}
	
	public int[] walkBall{
		get;
		private set;
	}
	
	public int[] runBall{
		get;
		private set;
	}
	
	public int[] jumpBall{
		get;
		private set;
	}
	
	public int[] hitBall{
		get;
		private set;
	}
	
	public int[] summon{
		get; 
		private set;
	}

    /// <summary>
    /// Assigns a new array rather than writing into the old one, so a caller holding the previous
    /// array keeps its values. Example: SetSummon(10, 14) gives summon = {10, 14}.
    /// </summary>
    public void SetSummon(int start, int end)
    {
        summon = new int[2];
        summon[0] = start;
        summon[1] = end;
    }

	public void SetIdle(int start, int end){
		idle = new int[2];
		idle[0] = start;
		idle[1] = end;
	}
	
	public void SetWalk(int start, int end){
		walk = new int[2];
		walk[0] = start;
		walk[1] = end;
	}
	
	public void SetRun(int start, int end){
		run = new int[2];
		run[0] = start;
		run[1] = end;
	}
	
	public void SetJump(int start, int end){
		jump = new int[2];
		jump[0] = start;
		jump[1] = end;
	}
	
	public void SetShoot(int start, int end){
		shoot = new int[2];
		shoot[0] = start;
		shoot[1] = end;
	}
	
	public void SetHit(int start, int end){
		hit = new int[2];
		hit[0] = start;
		hit[1] = end;
	}
	
	public void SetDefeated(int start, int end){
		defeated = new int[2];
		defeated[0] = start;
		defeated[1] = end;
	}
	
	public void SetWin(int start, int end){
		win = new int[2];
		win[0] = start;
		win[1] = end;
	}
	
	public void SetIdleBall(int start, int end){
		idleBall = new int[2];
		idleBall[0] = start;
		idleBall[1] = end;
	}
	
	public void SetWalkBall(int start, int end){
		walkBall = new int[2];
		walkBall[0] = start;
		walkBall[1] = end;
	}
	
	public void SetRunBall(int start, int end){
		runBall = new int[2];
		runBall[0] = start;
		runBall[1] = end;
	}
	
	public void SetJumpBall(int start, int end){
		jumpBall = new int[2];
		jumpBall[0] = start;
		jumpBall[1] = end;
	}
	
	public void SetHitBall(int start, int end){
		hitBall = new int[2];
		hitBall[0] = start;
		hitBall[1] = end;
	}
}
