/*
 * Drives the sprite of one player: it loads the animations, sets team facing, name colour and life
 * bar, and plays one animation at a time. Start reads PlayerData from the online or arcade player
 * component, loads the atlas, applies stats, links the team avatar and lays out the pivot, stats
 * block and shadow. Action methods compare a numeric key with the requested animation so repeated
 * calls don't restart it. isCancelable blocks further actions after hit, defeat, win or summon
 * until ResetKey. The shadow is detached and held on the ground each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerDisplayController : MonoBehaviour {
	
	public string name;
	public PlayerData data;
	public LifeBar life { get; private set; }
	public MovieClip movieClip;
	private List<SubTexture> idle;
	private List<SubTexture> walk;
	private List<SubTexture> run;
	private List<SubTexture> jump;
	private List<SubTexture> hit;
	private List<SubTexture> shoot;
	private List<SubTexture> defeated;

	private List<SubTexture> idleBall;
	private List<SubTexture> walkBall;
	private List<SubTexture> runBall;
	private List<SubTexture> jumpBall;
	private List<SubTexture> hitBall;

	private List<SubTexture> win;
	private List<SubTexture> summon;
	public Transform shadow;

	/// <summary>
	/// Code of the playing animation: 0 idle, 1 walk, 2 run (plus 20 when holding the ball), 3
	/// jump, 4 hit, 5 shoot, 6 defeated, 7 win, 8 summon; -1 after ResetKey matches none of them.
	/// </summary>
	public float 				key;
	public bool 				isCancelable = true;

	public AvatarController 	avatar;
	public TextMesh 			playerName;

	private MovieClip			indicator;

	/// <summary>
	/// Each animation comes from a start and end frame index pair in SBHelper's data for this
	/// atlas, turned into a frame list.
	/// </summary>
	public void SetAtlas(string name) {
		TextureAtlas atlas = new TextureAtlas("SpriteSheets/", name);
		
		CharacterAnimation animations = SBHelper.GetInstance().GetData(name);
		idle = atlas.GetAnimations(animations.idle[0], animations.idle[1]);
		walk = atlas.GetAnimations(animations.walk[0], animations.walk[1]);
		run = atlas.GetAnimations(animations.run[0], animations.run[1]);
		jump = atlas.GetAnimations(animations.jump[0], animations.jump[1]);
		hit = atlas.GetAnimations(animations.hit[0], animations.hit[1]);
		shoot = atlas.GetAnimations(animations.shoot[0], animations.shoot[1]);
		defeated = atlas.GetAnimations(animations.defeated[0], animations.defeated[1]);

		idleBall = atlas.GetAnimations(animations.idleBall[0], animations.idleBall[1]);
		walkBall = atlas.GetAnimations(animations.walkBall[0], animations.walkBall[1]);
		runBall = atlas.GetAnimations(animations.runBall[0], animations.runBall[1]);
		jumpBall = atlas.GetAnimations(animations.jumpBall[0], animations.jumpBall[1]);
		hitBall = atlas.GetAnimations(animations.hitBall[0], animations.hitBall[1]);
		// summon stays null for characters without it, and Summon checks for that.
		if(animations.summon != null) {
			summon = atlas.GetAnimations(animations.summon[0], animations.summon[1]);
		}
		win = atlas.GetAnimations(animations.win[0], animations.win[1]);

		// Starts in the looping idle animation; key is left unchanged.
		movieClip.init(atlas.texture, idle, 100, true);
		// Replaces the stored name with SBHelper's display name for the atlas.
		this.name = SBHelper.GetInstance().GetName(name);
	}
	
	void Start () {
		if(SnowBrawl.Instance.isOnline) {
			data = gameObject.GetComponent<SBPlayerNetwork>().data;
		} else {
			data = gameObject.GetComponent<SBArcadePlayer>().data;
		}
		string atlasName = SBHelper.GetInstance().GetAtlasName(data.charSlotID);
		SetAtlas(atlasName);
		// SetStats looks up stats as a direct child of this transform, so it has to run before
		// stats is moved under the pivot below.
		SetStats(data);
		avatar = GameObject.Find("avatar" + data.teamSlotID).GetComponent<AvatarController>();
		avatar.SetChar(data.charSlotID);
		Transform container = movieClip.transform.parent;
		movieClip.setPivot(Pivot.BOTTOM_CENTER, new Vector2(0, -0.2f));
		movieClip.pivot.transform.localPosition = new Vector3(0, -1, 0);
		Vector3 pos = movieClip.transform.localPosition;
		// Raises or lowers the clip by a per-atlas offset from SBHelper.
		pos.y += SBHelper.GetInstance().GetOffY(atlasName);
		movieClip.transform.localPosition = pos;
		Transform t = container.FindChild("stats");
		t.parent = movieClip.pivot.transform;
		// Puts stats above the clip: with local y 1 and y scale 2, stats sits at 1 + 2 + 0.5 = 3.5
		// under the pivot.
		float fy = movieClip.transform.localPosition.y + movieClip.transform.localScale.y + 0.5f;
		pos = t.transform.localPosition;
		pos.y = fy;
		t.transform.localPosition = pos;
		// Detached so Update can place it in world space at ground level without taking on the
		// player's height.
		shadow.parent = null;

		ViewIndicator(data.id);
	}

	/// <summary>
	/// Only the local player gets an indicator. Offline it is created once and then only
	/// re-enabled; online a pooled clip is taken on every call for the local id.
	/// </summary>
	public void ViewIndicator(int id) {
		if(SnowBrawl.Instance.isOnline) {
			if(NetworkManager.Instance.isMine(id)) {
				indicator = DisplayController.GetInstance().Add("MovieClip").GetComponent<MovieClip>();
				indicator.atlasPath = "SpriteSheets/";
				indicator.atlasName = "indicatorAtlas";
				indicator.InitDraw();
				// The indicator is scaled by 14, moved to the Indicator layer and parented at the
				// shadow's origin, so it follows the ground position.
				indicator.transform.localScale *= 14;
				indicator.gameObject.layer = LayerMask.NameToLayer("Indicator");
				indicator.tag = "Pivot";
				indicator.transform.parent = shadow;
				indicator.transform.localPosition = Vector3.zero;
				
			}
		} else if(ArcadeManager.Instance.isMine(id)) {
			if(indicator == null) {
				indicator = DisplayController.GetInstance().Add("MovieClip").GetComponent<MovieClip>();
				indicator.atlasPath = "SpriteSheets/";
				indicator.atlasName = "indicatorAtlas";
				indicator.InitDraw();
				indicator.transform.localScale *= 14;
				indicator.gameObject.layer = LayerMask.NameToLayer("Indicator");
				indicator.tag = "Pivot";
				indicator.transform.parent = shadow;
				indicator.transform.localPosition = Vector3.zero;
			}
			indicator.renderer.enabled = true;
		}
	}

	public void HideIndicator() {
		if(indicator != null) {
			indicator.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Removes the lock and sets a key that matches no animation, so the next action call always
	/// plays.
	/// </summary>
	public void ResetKey() {
		isCancelable = true;
		key = -1;
	}

	public void SetStats(PlayerData data) {
		// Team 0 is turned -90 degrees around y; every other team is mirrored with a negative x
		// scale.
		if(data.team == 0) {
			Vector3 r = movieClip.transform.localRotation.eulerAngles;
			r.y = -90;
			movieClip.transform.localRotation = Quaternion.Euler(r);
		} else {
			Vector3 scale = movieClip.transform.localScale;
			scale.x *= -1;
			movieClip.transform.localScale = scale;
		}
		// Online uses the room's map; arcade mode derives it from the opponent team.
		int mapID;
		if(SnowBrawl.Instance.isOnline) {
			mapID = NetworkManager.Instance.mapID;
		} else {
			mapID = SBHelper.GetInstance().GetMapID(ArcadeController.GetInstance().opponentTeamID);
		}
		Color color;
		// Maps 3, 5 and 7 give the name a light green (152, 255, 25 out of 255); all other maps
		// give a darker green (0, 169, 6).
		switch(mapID) {
			case 3:
				color = new Color(152f / 255f, 255f / 255f, 25f / 255f);
				break;
			case 5:
				color = new Color(152f / 255f, 255f / 255f, 25f / 255f);
				break;
			case 7:
				color = new Color(152f / 255f, 255f / 255f, 25f / 255f);
				break;
			default:
				color = new Color(0f / 255f, 169f / 255f, 6f / 255f);
				break;
		}
		playerName.renderer.material.color = color;
		movieClip.team = data.team;
		// The shortened name is stored in data.pName and also shown.
		playerName.text = data.pName = SBHelper.GetInstance().CutName(data.name);
		this.gameObject.name += "_" + data.name;
		Transform t = this.transform.FindChild("stats");
		life = t.FindChild("LifeBar").GetComponent<LifeBar>();
		life.value = data.health;
		life.SetTeam(data.team);
		// World rotation is reset so the bar and the name stay level whatever way the clip faces.
		life.transform.rotation = Quaternion.identity;
		playerName.transform.rotation = Quaternion.identity;
	}

	public void Idle(bool hasBall = false) {
		if(!isCancelable) {
			return;
		}
		// With a ball the key is offset by 20, so changing ball state during the same action, for
		// example from 0 to 20, replays it with the other frames.
		if(key == 0 + (hasBall ? 20 : 0)) {
			return;
		}
		key = 0 + (hasBall ? 20 : 0);
		movieClip.PlayTextureList(hasBall ? idleBall : idle, true);
	}
	
	public void Walk(bool hasBall = false) {
		if(!isCancelable) {
			return;
		}
		if(key == 1 + (hasBall ? 20 : 0)) {
			return;
		}
		key = 1 + (hasBall ? 20 : 0);
		movieClip.PlayTextureList(hasBall ? walkBall : walk, true);
	}

	public void Run(bool hasBall = false) {
		if(!isCancelable) {
			return;
		}
		if(key == 2 + (hasBall ? 20 : 0)) {
			return;
		}
		key = 2 + (hasBall ? 20 : 0);
		movieClip.PlayTextureList(hasBall ? runBall : run, true);
	}

	/// <summary>
	/// Key 3 ignores hasBall, so a change of ball state mid-jump does not restart the jump; it
	/// plays once.
	/// </summary>
	public void Jump(bool hasBall = false) {
		if(!isCancelable) {
			return;
		}
		if(key == 3) {
			return;
		}
		key = 3;
		movieClip.PlayTextureList(hasBall ? jumpBall : jump, false);
	}

	public void Hit(bool hasBall = false) {
		if(!isCancelable) {
			return;
		}
		if(key == 4) {
			return;
		}
		key = 4;
		// Blocks every action except Defeated and Win until ResetKey.
		isCancelable = false;
		movieClip.PlayTextureList(hasBall ? hitBall : hit, false);
		avatar.Hit();
		SfxController.GetInstance().PlaySFX(TypeSFX.SNOWBALL, this.gameObject.audio, 1.0f);
	}

	/// <summary>
	/// Plays once without locking, so any later action can cut it off.
	/// </summary>
	public void Shoot() {
		if(!isCancelable) {
			return;
		}
		if(key == 5) {
			return;
		}
		key = 5;
		movieClip.PlayTextureList(shoot, false);
		avatar.Shoot();
		SfxController.GetInstance().PlaySFX(TypeSFX.SWISH, this.gameObject.audio, 1.0f);
	}

	/// <summary>
	/// Runs even when locked. It empties the life bar and spawns a pooled SnowBallSprite at the
	/// player, which plays its effect and is destroyed when its clip ends.
	/// </summary>
	public void Defeated(bool loop = true) {
		if(key == 6) {
			return;
		}
		key = 6;
		life.value = 0;
		movieClip.PlayTextureList(defeated, false);
		isCancelable = false;
		SnowBallDisplayController sprite = DisplayController.GetInstance().Add("SnowBallSprite").GetComponent<SnowBallDisplayController>();
		sprite.transform.position = this.transform.position;
		sprite.onStart = delegate() {
			sprite.SnowBallEffect();
			sprite.movieClip.onEnd = delegate() {
				Destroy(sprite.gameObject);
			};
		};
		avatar.Dead();
		SfxController.GetInstance().PlaySFX(TypeSFX.SNOWBALL, this.gameObject.audio, 1.0f);
	}

	public void Win() {
		if(key == 7) {
			return;
		}
		key = 7f;
		movieClip.PlayTextureList(win, true);
		isCancelable = false;
	}

	public void Summon(bool hasBall = false) {
		if(!isCancelable) {
			return;
		}
		// Characters with no summon frames ignore the call.
		if(summon == null) {
			return;
		}
		if(key == 8) {
			return;
		}
		key = 8f;
		movieClip.PlayTextureList(summon, false);
		isCancelable = false;
	}

	/// <summary>
	/// Projects the player's position onto y = 0 each frame to place the detached shadow.
	/// </summary>
	void Update () {
		Vector3 vec = this.transform.position;
		vec.y = 0;
		shadow.position = vec;
	}
}
