/*
 * Drives one snowball-fight character. Each Update turns InputController input into a smoothed
 * ground move or an in-air drift, adds gravity and jumping, moves the CharacterController, and
 * keeps team 0 at x ≤ -1 and team 1 at x ≥ 1. Shooting takes two steps: input sets _characterState
 * to Shooting, picks an SBAction and spends a bullet, and the projectiles only spawn when the
 * Shoot animation's onEnd calls AddBullet. Jumps and landings go through SendMessage to DidJump
 * and DidLand. When isControllable is false, movement is skipped and only the animation section
 * runs, driven by position changes such as SBPlayerNetwork's lerp.
 */
using UnityEngine;

public class SBCharacterController : MonoBehaviour
{

    Animation _animation;

    public float walkSpeed = 2.0f;
    public float trotSpeed = 4.0f;
    public float runSpeed = 6.0f;
    /// <summary>
    /// Added to inAirVelocity per second while airborne with input held; inAirVelocity is cleared
    /// only on a grounded frame.
    /// </summary>
    public float inAirControlAcceleration = 3.0f;
    public float jumpHeight = 0.5f;
    public float gravity = 20.0f;
    /// <summary>
    /// Scaled by Time.deltaTime to give the Lerp factor for moveSpeed: at 10 and a 0.02 s frame,
    /// moveSpeed closes 20% of the gap to its target each frame.
    /// </summary>
    public float speedSmoothing = 10.0f;
    public float rotateSpeed = 500.0f;
    /// <summary>
    /// Once moveSpeed has stayed at or above 30% of walkSpeed for this many seconds, trotSpeed
    /// replaces walkSpeed, though the state stays Walking.
    /// </summary>
    public float trotAfterSeconds = 3.0f;
    
    /// <summary>
    /// Minimum gap after lastJumpTime before ApplyJumping will look at another jump.
    /// </summary>
    float jumpRepeatTime = 0.05f;
    /// <summary>
    /// A jump is only started within this many seconds of the press stamped in lastJumpButtonTime.
    /// </summary>
    float jumpTimeout = 0.15f;
    /// <summary>
    /// IsGroundedWithTimeout stays true this long after the last grounded Update.
    /// </summary>
    float groundedTimeout = 0.25f;

    Vector3 moveDirection = Vector3.zero;
        
    float verticalSpeed = 0.0f;
    float moveSpeed = 0.0f;
    
    CollisionFlags collisionFlags;
    
    // This is used to keep track of whether the character is currently jumping or not.
    bool jumping  = false;
    		
    /// <summary>
    /// Set once verticalSpeed drops to zero or below during a jump; it also stops the Jump
    /// animation from being requested.
    /// </summary>
    bool jumpingReachedApex = false;
    
    bool movingBack = false;
    bool isMoving = false;
    float walkTimeStart = 0.0f;
    /// <summary>
    /// True while jump input is held, so lastJumpButtonTime is stamped only on the frame the press
    /// begins.
    /// </summary>
    bool isJumped = false;
    /// <summary>
    /// Starts far in the past so no jump window is open before the first press.
    /// </summary>
    float lastJumpButtonTime = -10.0f;
    float lastJumpTime = -1.0f;
    
    Vector3 inAirVelocity = Vector3.zero;

    /// <summary>
    /// Updated on every grounded Update; read only by IsGroundedWithTimeout.
    /// </summary>
    float lastGroundedTime = 0.0f;
    
    Vector3 lastPos;
    
    public bool isControllable = true;
    /// <summary>
    /// Counts grounded time and resets to zero when isMoving flips or while jumping in the air.
    /// </summary>
    float lockCameraTimer = 0.0f;

    Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Set by Fire and cleared in the Shoot animation's onEnd; SBPlayerNetwork sends action 0 while
    /// it is true.
    /// </summary>
    public bool isFired;
    
    public GameObject prefabBullet;
    public PlayerData data;
	
    public SBCharacterState _characterState;	
	public SBAction _characterAction;
	
    /// <summary>
    /// Defaults to false, and ApplyJumping never starts a jump while it is false.
    /// </summary>
    public bool canJump = false;
    
    /// <summary>
    /// Raised by PickBullet and lowered by RemoveBullet; shooting input needs it above zero.
    /// </summary>
    public int _bulletCount = 0;
    
    public PlayerDisplayController _animCtrl;
    private InputController _inputCtrl;
    
	AudioSource superAudio;
	
	/// <summary>
	/// Takes PlayerData from this GameObject and seeds moveDirection with the current facing.
	/// </summary>
	void Awake() {
        data = GetComponent(typeof(PlayerData)) as PlayerData;
        moveDirection = transform.forward;
	}

	public bool HasBullet() {
		return _bulletCount > 0;
	}


    void Start()
    {
    	// Gives this character its own AudioSource for the super sound effects.
    	superAudio = gameObject.AddComponent("AudioSource") as AudioSource;
        _animCtrl = gameObject.GetComponent(typeof(PlayerDisplayController)) as PlayerDisplayController;
        _inputCtrl = gameObject.GetComponent(typeof(InputController)) as InputController;
    }
    
    /// <summary>
    /// Drops a pending shot straight back to Idle with no action.
    /// </summary>
    public void CancelFire()
    {
    	_characterState = SBCharacterState.Idle;
    	_characterAction = SBAction.None;
    }
    
    /// <summary>
    /// isFired blocks repeat calls until the Shoot animation's onEnd clears it.
    /// </summary>
    public void Fire()
    {
    	if(isFired) return;
    	
    	isFired = true;
    	_characterState = SBCharacterState.Shooting;
    }
    
    /// <summary>
    /// Maps a shot type to its spawner: 0 normal, 1–3 the plain super, spread and spiral shots, 4–6
    /// their powered forms; any other value fires a normal shot.
    /// </summary>
    public void AddBullet(int type = 0) {
    	switch(type) {
    		case 0: // NORMAL
    			NormalBullet();
    			break;
    		case 1: // SUPER_NORMAL
    			SuperBullet(false);
    			break;
    		case 2: // SPREAD
    			SpreadBullet(false);
    		    break;
    		case 3: // SPIRAL
    			SpiralBullet(false);
    			break;
    		case 4: // SUPER
    			SuperBullet(true);
    			break;
    		case 5: // SPREAD_SUPER
    			SpreadBullet(true);
    			break;
    		case 6: // SPIRAL_SUPER
    			SpiralBullet(true);
    			break;
    		default:
    			NormalBullet();
    			break;
    	}
    }
    
    /// <summary>
    /// Creates the visible sprite for a projectile under the parent of _animCtrl's movieClip.
    /// Colour and scale are applied in onStart, so they take effect when the sprite starts, not
    /// here.
    /// </summary>
    BulletDisplayController AddBulletSprite(Projectile bullet, Vector3 dir, int type = 0, float scale = 1.0f) {    	
		BulletDisplayController bullSprite = BulletDisplayController.Add(dir, transform.rotation, data.charSlotID, _animCtrl.movieClip.transform.parent, bullet);
		
		SnowBallDisplayController snow = bullSprite.GetComponent("SnowBallDisplayController") as SnowBallDisplayController;
		// The delegate captures type and scale: types 0–3 pick a snowball colour, anything else
		// the default, then the current localScale is multiplied by scale, e.g. 1.2 makes it 20%
		// larger.
		snow.onStart = delegate() {
			switch(type) {
				case 0: // NORMAL
					snow.SnowBall();
				    break;
				case 1: // SUPER_NORMAL
					snow.RedSnowBall();
				    break;
				case 2: // SPREAD
					snow.YellowSnowBall();
				    break;
				case 3: // SPIRAL
					snow.GreenSnowBall();
				    break;
				default:
					snow.SnowBall();
					break;
			}
			Vector3 sc = snow.transform.localScale;
			sc *= scale;
			snow.transform.localScale = sc;
		};
		
		return bullSprite;
    }
    
    /// <summary>
    /// One straight shot along local +z from the BulletSpawn child, owned by this player's team and
    /// id.
    /// </summary>
    void NormalBullet() {
    	Vector3 tmpDir;
		
		tmpDir = new Vector3(0, 0, 1);
		
		
		Projectile bullet = (Instantiate(prefabBullet, transform.FindChild("BulletSpawn").position, transform.rotation) as GameObject).GetComponent("Projectile") as Projectile;
		bullet.data.ownerID = this.data.team;
		bullet.data.id = this.data.id;		
		bullet.dir = tmpDir;
		// Power is a base scaled by stats.power as a percent: with power 100 this gives 20, with
		// 150 it gives 30.
		bullet.power =  20 * (data.stats.power * 0.01f);
		
		var bullSprite = AddBulletSprite(bullet, tmpDir);
    }
    
    /// <summary>
    /// Fires one straight shot. Powered, it has base 40, a red sprite, the super sound and a
    /// one-shot effect; plain, it has base 25 and a 1.2× normal sprite.
    /// </summary>
    void SuperBullet(bool isPower) {
    	Vector3 tmpDir;
		
		tmpDir = new Vector3(0, 0, 1);
		
		
		Projectile bullet = (Instantiate(prefabBullet, transform.FindChild("BulletSpawn").position, transform.rotation) as GameObject).GetComponent("Projectile") as Projectile;
		bullet.data.ownerID = this.data.team;
		bullet.data.id = this.data.id;		
		bullet.dir = tmpDir;
		
		if(isPower) {
			
			SfxController.GetInstance().PlaySFX(TypeSFX.SUPER, superAudio);
			
			bullet.power =  40 * (data.stats.power * 0.01f);
			
			AddBulletSprite(bullet, tmpDir, 1);
			
			// A separate effect sprite at the player's position that destroys its own GameObject
			// when its animation ends.
			var snow = DisplayController.GetInstance().Add("SnowBallSprite").GetComponent("SnowBallDisplayController") as SnowBallDisplayController;
			snow.transform.position = this.transform.position;
			snow.onStart = delegate() {				
				snow.RedSnowBallEffect();
				
				snow.movieClip.onEnd = delegate() {
					Destroy(snow.gameObject);
				};
			};
			
			// Only the local player's shot empties the shared power gauge.
			if(SnowBrawl.Instance.isMine(data.id))
				PowerGaugeController.GetInstance().Reset();
			
		} else {
			bullet.power =  25 * (data.stats.power * 0.01f);
		
			AddBulletSprite(bullet, tmpDir, 0, 1.2f);
		}
    }
    
    /// <summary>
    /// Fires three projectiles at once, straight ahead and angled to each side, all with the same
    /// power and sprite settings (base 30 and yellow when powered, base 20 and 1.2× normal
    /// otherwise).
    /// </summary>
    void SpreadBullet(bool isPower) {
    	Vector3 tmpDir;
		
		tmpDir = new Vector3(0, 0, 1);
		
		Projectile bullet = (Instantiate(prefabBullet, transform.FindChild("BulletSpawn").position, transform.rotation) as GameObject).GetComponent("Projectile") as Projectile;
		bullet.data.ownerID = this.data.team;
		bullet.data.id = this.data.id;		
		bullet.dir = tmpDir;		
		bullet.power =  (isPower ? 30 : 20) * (data.stats.power * 0.01f);
				
		AddBulletSprite(bullet, tmpDir, isPower ? 2: 0, isPower ? 1.0f : 1.2f);
		
		// x of -0.3 against z of 1 angles this shot off the centre line; the third shot uses +0.3
		// for the mirror side.
		tmpDir = new Vector3(-0.3f, 0, 1);
		
		bullet = (Instantiate(prefabBullet, transform.FindChild("BulletSpawn").position, transform.rotation) as GameObject).GetComponent("Projectile") as Projectile;
		bullet.data.ownerID = this.data.team;
		bullet.data.id = this.data.id;		
		bullet.dir = tmpDir;		
		bullet.power =  (isPower ? 30 : 20) * (data.stats.power * 0.01f);
		AddBulletSprite(bullet, tmpDir, isPower ? 2: 0, isPower ? 1.0f : 1.2f);

		tmpDir = new Vector3(0.3f, 0, 1);
		
		bullet = (Instantiate(prefabBullet, transform.FindChild("BulletSpawn").position, transform.rotation) as GameObject).GetComponent("Projectile") as Projectile;		
		bullet.data.ownerID = this.data.team;
		bullet.data.id = this.data.id;		
		bullet.dir = tmpDir;		
		bullet.power =  (isPower ? 30 : 20) * (data.stats.power * 0.01f);
		AddBulletSprite(bullet, tmpDir, isPower ? 2: 0, isPower ? 1.0f : 1.2f);

		if(isPower) {
			
			SfxController.GetInstance().PlaySFX(TypeSFX.SUPER, superAudio);
			
			var snow = DisplayController.GetInstance().Add("SnowBallSprite").GetComponent("SnowBallDisplayController") as SnowBallDisplayController;
			snow.transform.position = this.transform.position;
			snow.onStart = delegate() {				
				snow.YellowSnowBallEffect();
				
				snow.movieClip.onEnd = delegate() {
					Destroy(snow.gameObject);
				};
			};
			
			if(SnowBrawl.Instance.isMine(data.id))
				PowerGaugeController.GetInstance().Reset();
		}
    }
    
    /// <summary>
    /// Fires one projectile marked isSpiral on both the Projectile and its sprite, with base power
    /// 30 and a green sprite when powered, 20 otherwise.
    /// </summary>
    void SpiralBullet(bool isPower) {
    	Vector3 tmpDir;
		tmpDir = new Vector3(0, 0, 1);
		
		
		Projectile bullet = (Instantiate(prefabBullet, transform.FindChild("BulletSpawn").position, transform.rotation) as GameObject).GetComponent("Projectile") as Projectile;
		bullet.data.ownerID = this.data.team;
		bullet.data.id = this.data.id;		
		bullet.dir = tmpDir;
		bullet.isSpiral = true;
		
		if(isPower) {
			
			SfxController.GetInstance().PlaySFX(TypeSFX.SUPER, superAudio);
			
			bullet.power =  30 * (data.stats.power * 0.01f);
			
			var bull = AddBulletSprite(bullet, tmpDir, 3);
			bull.isSpiral = true;
			
			var snow = DisplayController.GetInstance().Add("SnowBallSprite").GetComponent("SnowBallDisplayController") as SnowBallDisplayController;
			snow.transform.position = this.transform.position;
			
			snow.onStart = delegate() {				
				snow.GreenSnowBallEffect();
				
				snow.movieClip.onEnd = delegate() {
					Destroy(snow.gameObject);
				};
			};
			
			
			if(SnowBrawl.Instance.isMine(data.id))
				PowerGaugeController.GetInstance().Reset();
			
		} else {
			bullet.power =  20 * (data.stats.power * 0.01f);		
			
			var bull = AddBulletSprite(bullet, tmpDir, 0, 1.2f);
			bull.isSpiral = true;
		}
    }

	public void PickBullet(int id)
	{
		_bulletCount++;
	}
	
	public void RemoveBullet() {
		_bulletCount--;
	}

	public bool isPowerFull() {
		return PowerGaugeController.GetInstance().IsFull();
	}
    /// <summary>
    /// Handles per-frame input: starts shots, sets facing, picks the target direction and speed on
    /// the ground, and adds air drift when airborne.
    /// </summary>
    void UpdateSmoothedMovementDirection() {
        bool grounded = IsGrounded();

		if(_inputCtrl.isShoot) {
			// isMouseDown gives edge detection, so holding shoot starts only one shot until the
			// input is released.
			if((_bulletCount > 0) && !isMouseDown && _characterState != SBCharacterState.Shooting) {
				if(_inputCtrl.isSpecial) {
					// Random.Range with ints excludes the upper bound, so a full gauge picks
					// action 5, 6 or 7, which later become AddBullet types 4–6.
					if(isPowerFull())
						_characterAction = (SBAction) Random.Range(5, 8);
					else
						_characterAction = SBAction.Shoot;
				} else if(_inputCtrl.isRun) {
					// Without a full gauge a run shot picks action 2, 3 or 4, giving AddBullet
					// types 1–3.
					if(isPowerFull())
						_characterAction = (SBAction) Random.Range(5, 8);
					else
						_characterAction = (SBAction) Random.Range(2, 5);
				} else {
					_characterAction = SBAction.Shoot;
				}
				_characterState = SBCharacterState.Shooting;
				// The bullet is spent and the gauge raised when the shot starts, though the
				// projectile only spawns at animation end.
				RemoveBullet();
				PowerGaugeController.GetInstance().Add();
			}
			isMouseDown = true;
		} else {
			isMouseDown = false;
		}
		
        // Facing flattened to the ground plane; right is that vector turned a quarter turn about
        // Y, e.g. forward (0,0,1) gives right (1,0,0).
        Vector3 forward = transform.forward;
        forward.y = 0;
        forward = forward.normalized;
        Vector3 right = new Vector3(forward.z, 0, -forward.x);

	    float v = 0; 
	    float h = 0;
		
		// Reads the rotation quaternion's y component to decide which way the axes are mirrored;
		// while shooting, input is ignored and the sprite faces the default way.
		if(transform.rotation.y > 0) {
			if(_characterState != SBCharacterState.Shooting) {
				v = -_inputCtrl.vertical;		
				h = _inputCtrl.horizontal;
				
				SetDirection(h);
			} else {
				SetDirection(0);
			}
		} else {
			if(_characterState != SBCharacterState.Shooting) {
				v = _inputCtrl.vertical;		
				h = -_inputCtrl.horizontal;
				
				SetDirection(h);
			} else {
				SetDirection(0);
			}
		}
		// movingBack is read from h alone, after the mirroring above.
		if(h < -0.2f)
			movingBack = true;
		else
			movingBack = false;

	
        bool wasMoving = isMoving;
		isMoving = Mathf.Abs (v) > 0.1f || Mathf.Abs (h) > 0.1f;
			
		// Horizontal input moves along forward and vertical input along right.
		Vector3 targetDirection = h * forward + v * right;
					
        if (grounded)
        {
            lockCameraTimer += Time.deltaTime;

        	if(isMoving != wasMoving)
        		lockCameraTimer = 0.0f;

            // moveDirection becomes zero when there is no input, leaving only gravity and
            // inAirVelocity in the move.
            moveDirection = targetDirection.normalized;

            // Smooth the speed based on the current target direction
            float curSmooth = speedSmoothing * Time.deltaTime;

            // Choose target speed
            //* We want to support analog input but make sure you cant walk faster diagonally than just forward or sideways
        	float ts = Mathf.Min(targetDirection.magnitude, 1.0f);
			
			// While Shooting the speed target keeps the raw input magnitude and the state is left
			// unchanged.
			if(_characterState != SBCharacterState.Shooting) {
				if(_inputCtrl.isRun) {
					// stats.speed is a percent: runSpeed 6 at speed 100 gives 6, at 50 gives 3.
					ts *= runSpeed * (data.stats.speed * 0.01f);
					_characterState = SBCharacterState.Running;
				} else if(Time.time - trotAfterSeconds > walkTimeStart) {
					ts *= trotSpeed * (data.stats.speed * 0.01f);
					_characterState = SBCharacterState.Walking;
				} else {
					ts *= walkSpeed * (data.stats.speed * 0.01f);
					_characterState = SBCharacterState.Walking;
				}
			}
			// Diagonal input of h=1, v=1 has magnitude about 1.41, capped to 1 above, so it is no
			// faster than one axis.
			moveSpeed = Mathf.Lerp(moveSpeed, ts, curSmooth);
            // Reset walk time start when we slow down
            if (moveSpeed < walkSpeed * 0.3f)
            	walkTimeStart = Time.time;
        }
        else
        {
            if (jumping)
	            lockCameraTimer = 0.0f;
            // Air input only adds velocity; nothing here caps inAirVelocity before landing clears
            // it.
            if (isMoving)
                inAirVelocity += targetDirection.normalized * Time.deltaTime * inAirControlAcceleration;
        }
        
        // Character switching is honoured only when not online.
        if(_inputCtrl.isSwitch && !SnowBrawl.Instance.isOnline)
        	ArcadeManager.Instance.SwitchCharacter();
        	
    }
    
    /// <summary>
    /// Flips the sprite by the sign of localScale.x and keeps its size; zero counts as positive,
    /// and team 1 uses the opposite sign from team 0.
    /// </summary>
    void SetDirection(float dir) {
    	int d = (dir < 0) ? -1 : 1;
    	
    	if(_animCtrl) {
			if(data.team == 0) {
				Vector3 localScale = _animCtrl.movieClip.transform.localScale;        
				localScale.x = Mathf.Abs(localScale.x) * d;
        		_animCtrl.movieClip.transform.localScale = localScale;			
			} else {
				Vector3 localScale = _animCtrl.movieClip.transform.localScale;        
				localScale.x = Mathf.Abs(localScale.x) * -d;
        		_animCtrl.movieClip.transform.localScale = localScale;			
			}
		}
    }
    
    /// <summary>
    /// Runs after ApplyGravity, so a jump's verticalSpeed replaces the zero that gravity sets on
    /// the ground.
    /// </summary>
    void ApplyJumping() {
        // Prevent jumping too fast after each other
        if (lastJumpTime + jumpRepeatTime > Time.time)
	        return;

        // Jump! Must be new jump request (have to come down before next allowed jump)
        if (IsGrounded() && canJump && Time.time < lastJumpButtonTime + jumpTimeout) {
            // Uses CalculateJumpVerticalSpeed, so the rise peaks at jumpHeight.
            verticalSpeed = CalculateJumpVerticalSpeed (jumpHeight);
            // DidJump can refuse to mark a jump while shooting, but the verticalSpeed set above
            // still applies.
            SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);
        }
    }

    void ApplyGravity()
    {
        if (isControllable)	// don't move player at all if not controllable.
        {
            // When we reach the apex of the jump we send out a message
            if (jumping && !jumpingReachedApex && verticalSpeed <= 0.0f)
            {
                jumpingReachedApex = true;
                SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
            }

            // While grounded, vertical speed is held at zero instead of building up.
            if (IsGrounded())
                verticalSpeed = 0.0f;
            else
                verticalSpeed -= gravity * Time.deltaTime;
        }
    }
    
    /// <summary>
    /// From v² = 2gh: jumpHeight 0.5 and gravity 20 give sqrt(20), about 4.47 units per second.
    /// </summary>
    float CalculateJumpVerticalSpeed (float targetJumpHeight)
    {
        // From the jump height and gravity we deduce the upwards speed 
        // for the character to reach at the apex.
        return Mathf.Sqrt(2 * targetJumpHeight * gravity);
    }
    
    void DidJump()
    {
		if(_characterState == SBCharacterState.Shooting) return;

        jumping = true;
        jumpingReachedApex = false;
        lastJumpTime = Time.time;
        // Closes the jump window so the same press cannot start a second jump.
        lastJumpButtonTime = -10;
        
		_characterState = SBCharacterState.Jumping;
    }
    
    void DidLand() {
		if(_characterState == SBCharacterState.Shooting) return;
		
		_characterState = SBCharacterState.Idle;
    }
    
    /// <summary>
    /// Each frame: input and motion if controllable, then animation from the apparent velocity,
    /// then landing detection.
    /// </summary>
    void Update() {
        if(SnowBrawl.Instance.isPause) return;
        if(SnowBrawl.Instance.state == GameState.END) return; // End game
        // Dead characters skip everything, including animation and landing.
        if(data.health <= 0) return;

        if (isControllable)
        {
            // Button events
            if (_inputCtrl.isJump)
            {
                // Only the first frame of a press opens the jump window.
                if (!isJumped)
                {
                	lastJumpButtonTime = Time.time;
                }
                isJumped = true;
            } else {
                 isJumped = false;
            }

            UpdateSmoothedMovementDirection();

            // Apply gravity
            ApplyGravity ();

            // Apply jumping logic
            ApplyJumping ();

            // Calculate actual motion
            Vector3 movement = moveDirection * moveSpeed + new Vector3 (0, verticalSpeed, 0) + inAirVelocity;
            // The parts are in units per second, so one frame's displacement is this sum times
            // deltaTime.
            movement *= Time.deltaTime;
        	
            // Move the controller
            CharacterController controller = GetComponent(typeof(CharacterController)) as CharacterController;
            // collisionFlags is assigned only here, so IsGrounded reflects the last Move and holds
            // no flags if Move has never run.
            collisionFlags = controller.Move(movement);
                    
            Vector3 pos = transform.position;
			
            // Keeps each team on its own half after the move, even if Move pushed it across.
            if(data.team == 0) {
				if(pos.x > -1.0f) pos.x = -1.0f;
			} else {
				if(pos.x < 1.0f) pos.x = 1.0f;
			}
            transform.position = pos;
        }
        
       // Only compared against 0.001 in squared length, so a displacement under about 0.00126
       // units per frame counts as standing still.
       velocity = (transform.position - lastPos) * 25.0f;
		
		// ANI
        if(_animCtrl) {
        	// While jumping, the Jump animation is requested only until the apex.
        	if(_characterState == SBCharacterState.Jumping) {
				if(!jumpingReachedApex)
	            	_animCtrl.Jump(HasBullet());
            } else if(isControllable && velocity.sqrMagnitude < 0.001f) {
        		// Shoot and the onEnd assignment repeat every frame while Shooting; assignment
        		// replaces the handler, so each animation end runs one handler.
        		if(_characterState == SBCharacterState.Shooting) {
        			_animCtrl.Shoot();
        			
        			_animCtrl.movieClip.onEnd = delegate() {
						if(SnowBrawl.Instance.isTeamMate(data.team))
							ArcadeController.GetInstance().score += 5;
						// Action minus one is the shot type, e.g. action 6 becomes type 5, a
						// powered spread.
						AddBullet((int)(_characterAction-1));
						
						_animCtrl.ResetKey();
        				_animCtrl.Idle(HasBullet());
						
						_characterState = SBCharacterState.Idle;
		 				_characterAction = SBAction.None;
						isFired = false;
						
        			};
        		} else {
					_animCtrl.Idle(HasBullet());
				}
            } else {
				if(_characterState == SBCharacterState.Idle) {
					_animCtrl.Idle(HasBullet());
				} else if(_characterState == SBCharacterState.Running) {
					_animCtrl.Run(HasBullet());
				} else if(_characterState == SBCharacterState.Trotting) {
				} else if(_characterState == SBCharacterState.Walking) {
					_animCtrl.Walk(HasBullet());
				}  else if(_characterState == SBCharacterState.Shooting) {
					_animCtrl.Shoot();
					
					// Same finish as the standing branch: score for teammates, spawn the shot,
					// return to Idle and clear isFired.
					_animCtrl.movieClip.onEnd = delegate() {
						if(SnowBrawl.Instance.isTeamMate(data.team))
							ArcadeController.GetInstance().score += 5;
        					
        					
						AddBullet((int)(_characterAction-1));
						
						_animCtrl.ResetKey();
        				_animCtrl.Idle(HasBullet());
						
						_characterState = SBCharacterState.Idle;
		 				_characterAction = SBAction.None;
						isFired = false;
						
        			};
					
				} else 
					_animCtrl.Walk(HasBullet());
			
			}
        }

        // We are in jump mode but just became grounded
        if (IsGrounded())
        {
            // Landing is detected after the move, so DidLand is sent on the first grounded frame
            // after a jump.
            lastGroundedTime = Time.time;
            inAirVelocity = Vector3.zero;
            if (jumping)
            {
                jumping = false;
                SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Saved last so the next frame's velocity is this frame's full displacement.
        lastPos = transform.position;
    }
    
    void OnControllerColliderHit (ControllerColliderHit hit) {
   		if (hit.moveDirection.y > 0.01f) 
            return;
    }
    
    public float GetSpeed () {
        return moveSpeed;
    }

    public bool IsJumping () {
        return jumping;
    }
    
    public bool IsGrounded () {
        return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
    }

    public Vector3 GetDirection () {
        return moveDirection;
    }

    public bool IsMovingBackwards () {
        return movingBack;
    }

    public float GetLockCameraTimer ()
    {
        return lockCameraTimer;
    }

    /// <summary>
    /// Uses raw input with a combined threshold of 0.5, unlike the per-axis 0.1 used for isMoving.
    /// </summary>
    public bool IsMoving ()
    {
        return Mathf.Abs (_inputCtrl.vertical) + Mathf.Abs (_inputCtrl.horizontal) > 0.5f;
    }

    public bool HasJumpReachedApex ()
    {
        return jumpingReachedApex;
    }

    /// <summary>
    /// For example, grounded last at 10.0 s, this stays true until 10.25 s.
    /// </summary>
    public bool IsGroundedWithTimeout ()
    {
        return lastGroundedTime + groundedTimeout > Time.time;
    }

    public void Reset ()
    {
        // Unity calls Reset when the component is added or reset in the editor; here it tags the
        // object Player.
        tag = "Player";
    }

	bool isMouseDown;
}
