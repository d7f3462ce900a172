/*
 * Stores frame ranges for snowball sprites in four colours, their matching effects and a hit
 * effect, each as a two-element start and end array. SnowBallDisplayController reads all nine
 * ranges when it sets its atlas, so every one must be set beforehand; indexing a range whose
 * setter has not run throws.
 */
using UnityEngine;

public class SnowBallAnimation {
	
    /// <summary>
    /// Only the name is assigned; the nine ranges stay null until their setters run.
    /// </summary>
    public SnowBallAnimation(string name)
    {
		this.name = name;
    }
	
    public string name { 
		get;
		private set;
	}

	public int[] snowBall{
		get;
		private set;
	}
	
	public int[] redSnowBall{
		get;
		private set;
	}
	
	public int[] yellowSnowBall{
		get;
		private set;
	}
	
	public int[] greenSnowBall{
		get;
		private set;
	}
	
	public int[] snowBallEffect{
		get;
		private set;
	}
	
	public int[] redSnowBallEffect{
		get;
		private set;
	}
	
	public int[] yellowSnowBallEffect{
		get;
		private set;
	}
	
	public int[] greenSnowBallEffect{
		get;
		private set;
	}
	
	public int[] hitEffect{
		get;
		private set;
	}
	
	/// <summary>
	/// Each setter builds a new array of start then end; for example, SetHitEffect(5, 9) gives
	/// hitEffect = {5, 9}, which the display controller passes on as GetAnimations(5, 9).
	/// </summary>
	public void SetHitEffect(int start, int end){
		hitEffect = new int[2];
		hitEffect[0] = start;
		hitEffect[1] = end;
	}
	
	public void SetSnowBall(int start, int end){
		snowBall = new int[2];
		snowBall[0] = start;
		snowBall[1] = end;
	}
	
	public void SetRedSnowBall(int start, int end){
		redSnowBall = new int[2];
		redSnowBall[0] = start;
		redSnowBall[1] = end;
	}
	
	public void SetYellowSnowBall(int start, int end){
		yellowSnowBall = new int[2];
		yellowSnowBall[0] = start;
		yellowSnowBall[1] = end;
	}
	
	public void SetGreenSnowBall(int start, int end){
		greenSnowBall = new int[2];
		greenSnowBall[0] = start;
		greenSnowBall[1] = end;
	}
	
	public void SetSnowBallEffect(int start, int end){
		snowBallEffect = new int[2];
		snowBallEffect[0] = start;
		snowBallEffect[1] = end;
	}
	
	public void SetRedSnowBallEffect(int start, int end){
		redSnowBallEffect = new int[2];
		redSnowBallEffect[0] = start;
		redSnowBallEffect[1] = end;
	}
	
	public void SetYellowSnowBallEffect(int start, int end){
		yellowSnowBallEffect = new int[2];
		yellowSnowBallEffect[0] = start;
		yellowSnowBallEffect[1] = end;
	}
	
	public void SetGreenSnowBallEffect(int start, int end){
		greenSnowBallEffect = new int[2];
		greenSnowBallEffect[0] = start;
		greenSnowBallEffect[1] = end;
	}
	
}
