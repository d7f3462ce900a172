/*
 * Drives a MovieClip component on the same GameObject to play snowball and snowball-effect sprite
 * sequences. SetAtlas loads a texture atlas, fetches the matching SnowBallAnimation ranges from
 * SBHelper and turns each range into a list of sub-textures. It then initialises the MovieClip on
 * the plain snowball frames. Each public play method hands one of those lists to the clip, so they
 * work only after SetAtlas has run, which Start does before it invokes onStart.
 */
using UnityEngine;
using System.Collections.Generic;


public class SnowBallDisplayController : MonoBehaviour {

	//Snowball
	private List<SubTexture> snowBall;
	private List<SubTexture> redSnowBall;
	private List<SubTexture> yellowSnowBall;
	private List<SubTexture> greenSnowBall;

	private List<SubTexture> snowBallEffect;
	private List<SubTexture> redSnowBallEffect;
	private List<SubTexture> yellowSnowBallEffect;
	private List<SubTexture> greenSnowBallEffect;
	private List<SubTexture> hiteffect;
	
	private TextureAtlas atlas;
	public MovieClip movieClip;
	/// <summary>
	/// Passed to MovieClip.init on each SetAtlas call; a change takes effect only when SetAtlas
	/// runs again.
	/// </summary>
	public int size = 23;
	/// <summary>
	/// Invoked once at the end of Start, after the default atlas is set, then cleared so it cannot
	/// fire a second time.
	/// </summary>
	public Func onStart;
	
	void Start () {
		
		SetAtlas("snowballeffectsAtlas");
		
		if(onStart != null){
			onStart();
			onStart = null;	
		}
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// Each list spans animation.X[0] to animation.X[1], so every range in the SnowBallAnimation
	/// must be set; a missing one throws before the MovieClip is fetched or initialised.
	/// </summary>
	public void SetAtlas(string name){
		atlas = new TextureAtlas ("SpriteSheets/", name);
		SnowBallAnimation animation = SBHelper.GetInstance().GetSnowBallData(name);

		snowBall 				= atlas.GetAnimations(animation.snowBall[0], animation.snowBall[1]);
		redSnowBall 			= atlas.GetAnimations(animation.redSnowBall[0], animation.redSnowBall[1]);
		yellowSnowBall 			= atlas.GetAnimations(animation.yellowSnowBall[0], animation.yellowSnowBall[1]);
		greenSnowBall 			= atlas.GetAnimations(animation.greenSnowBall[0], animation.greenSnowBall[1]);

		snowBallEffect 			= atlas.GetAnimations(animation.snowBallEffect[0], animation.snowBallEffect[1]);
		redSnowBallEffect 		= atlas.GetAnimations(animation.redSnowBallEffect[0], animation.redSnowBallEffect[1]);
		yellowSnowBallEffect 	= atlas.GetAnimations(animation.yellowSnowBallEffect[0], animation.yellowSnowBallEffect[1]);
		greenSnowBallEffect 	= atlas.GetAnimations(animation.greenSnowBallEffect[0], animation.greenSnowBallEffect[1]);
		hiteffect 				= atlas.GetAnimations(animation.hitEffect[0], animation.hitEffect[1]);

		movieClip = GetComponent<MovieClip>();
		// The clip starts on the plain snowball frames and passes the same false flag that every
		// play method uses.
		movieClip.init(atlas.texture, snowBall, size, false);
	}
	
	/**
	 * Snowball Animation
	 **/
	public void SnowBall(){
		movieClip.PlayTextureList(snowBall, false);
	}
	
	public void RedSnowBall(){
		movieClip.PlayTextureList(redSnowBall, false);
	}
	
	public void YellowSnowBall(){
		movieClip.PlayTextureList(yellowSnowBall, false);
	}
	
	public void GreenSnowBall(){
		movieClip.PlayTextureList(greenSnowBall, false);
	}
	
	/**
	 * Effect Animation
	 **/
	public void SnowBallEffect(){
		movieClip.PlayTextureList(snowBallEffect, false);
	}
	
	public void RedSnowBallEffect(){
		movieClip.PlayTextureList(redSnowBallEffect, false);
	}
	
	public void YellowSnowBallEffect(){
		movieClip.PlayTextureList(yellowSnowBallEffect, false);
	}
	
	public void GreenSnowBallEffect(){
		movieClip.PlayTextureList(greenSnowBallEffect, false);
	}

	public void HitEffect(){
		movieClip.PlayTextureList(hiteffect, false);
	}

}
