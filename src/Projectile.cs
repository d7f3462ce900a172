/*
 * Moves a snowball projectile each frame and resolves what happens when it touches a collider.
 * Start can wrap it in a Spiral parent that Update then moves instead, and OnTriggerEnter sends
 * each contact to the online or offline handler according to SnowBrawl.Instance.isOnline. Both
 * handlers ignore targets whose team equals the bullet's ownerID, subtract power from health,
 * update kill counts, score and power gauge, play hit or defeat animations, spawn a hit sprite and
 * destroy the projectile. A collider tagged Boundary just destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Projectile : MonoBehaviour
{
    public int type = 1;
    /// <summary>
    /// Damage per hit: online it is subtracted unchanged, while offline it is scaled by the
    /// target's health stat first.
    /// </summary>
    public float power = 20.0f;
    public Vector3 dir;
    public bool isSpiral = false;
    public GameObject spiral;

    /// <summary>
    /// Takes effect only if called before Start, which reads isSpiral once to build the spiral
    /// parent.
    /// </summary>
    public void SetIsSpiral(bool b)
    {
        this.isSpiral = b;
    }
    
    public Func onDestroy;
    
    void Awake()
    {
        // Each projectile gets its own BulletData here, so data is non-null before Start or any
        // trigger; its fields stay 0 until assigned.
        this.data = new BulletData();
    }
    
    
    /// <summary>
    /// Invokes the callback if one is set, then drops the reference.
    /// </summary>
    void OnDestroy()
    {
        if (this.onDestroy != null)
            this.onDestroy();
        this.onDestroy = null;
    }
    
    
    public Vector3 tmpPos;
    public float currentAngle;


    void Start()
    {
        if (this.isSpiral)
        {
            // The projectile becomes a child of a new object named Spiral placed at its own
            // position and rotation, and it gets a MoveAroundToPoint component. The destroy paths
            // find this parent by the name Spiral, so the two names must match.
            this.spiral = new GameObject("Spiral");
            this.spiral.transform.position = this.transform.position;
            this.spiral.transform.rotation = this.transform.rotation;
            this.transform.parent = this.spiral.transform;
            this.gameObject.AddComponent<MoveAroundToPoint>();
        }
    }

    public BulletData data { get; private set; }



    void OnlineTrigger(Collider other)
    {
        // players
        var sb = other.gameObject.GetComponent<SBPlayerNetwork>();
        var displayCtrl = other.gameObject.GetComponent<PlayerDisplayController>();
        
        // Online targets are objects with an SBPlayerNetwork component; any other collider matters
        // only if tagged Boundary.
        if (sb != null)
        {
            var team = sb.data.team;
            
            // A target on the team equal to the bullet's ownerID is ignored entirely: no damage,
            // no sprite, and the projectile keeps flying.
            if (team != this.data.ownerID)
            {
                // health and alive are local copies; sb.data only gets them back in the branches
                // below.
                var health = sb.data.health;
                var alive = sb.data.alive;
                health -= this.power;
                
                // Kill and death counters are kept per client: the shooter's client counts the
                // kill, the target's own client counts the death, and a bystander counts neither.
                // Each of those two clients also gets one gauge point per hit.
                if (NetworkManager.Instance.isMine(this.data.id))
                {
                    PowerGaugeController.GetInstance().Add();
                    
                    if (health <= 0)
                        AccountController.getInstance().kills++;
                    
                }
                else if (NetworkManager.Instance.isMine(sb.data.id))
                {
                    PowerGaugeController.GetInstance().Add();
                    
                    if (health <= 0)
                        AccountController.getInstance().deaths++;
                }
                
                // A hit that takes the last of the health, or more, is a defeat.
                if (health <= 0)
                {
                    // Clamps overkill to 0; for example, 15 health hit by power 20 gives -5,
                    // stored as 0.
                    health = 0;
                    
                    if (alive == 1)
                        alive = 0;
                    
                    // On a defeat the new values are written on every client, unlike a non-fatal
                    // hit, where only the target's owner writes health.
                    sb.data.health = health;
                    sb.data.alive = alive;
                    
                    // An extra gauge point goes to each client whose local player is on the
                    // defeated target's team.
                    if (team == PlayerManager.Instance.me.data.team)
                        PowerGaugeController.GetInstance().Add();
                    
                    // Only the target's owner updates the life bar, plays the defeat animation and
                    // disables the collider.
                    if (NetworkManager.Instance.isMine(sb.data.id))
                    {
                        sb.displayScript.life.value = health;
                        displayCtrl.Defeated(true);
                        sb.collider.enabled = false;
                        
                        Debug.Log("Defeated Projectile 1");
                    }
                    
                    // ai
                    if (sb.data.isAi && NetworkManager.Instance.isMine(this.data.id))
                    {
                        // Reached only on the shooter's client, so other clients do not report
                        // this AI kill.
                        Debug.Log("Send Kill Ai");
                        NetworkManager.Instance.SendAiKill(sb.data.id);
                    }
                }
                else
                {
                    
                    // On a non-fatal hit the target's owner applies the damage locally, and remote
                    // human targets keep their old health on this client.
                    if (NetworkManager.Instance.isMine(sb.data.id))
                    {
                        sb.data.health = health;
                        sb.displayScript.life.value = health;
                        
                        if (health <= 0)
                        {   
                            displayCtrl.Defeated(true);
                            sb.collider.enabled = false;
                        }
                    }
                    else if (sb.data.isAi)
                    {
                        // AI damage is sent by the shooter's client, or, when the bullet belongs
                        // to someone else, by a client with Global.CREATOR set.
                        if (NetworkManager.Instance.isMine(this.data.id))
                        {
                            NetworkManager.Instance.SendAiDamage(sb.data.id, this.power);
                        }
                        else
                        {
                            if (Global.CREATOR)
                                NetworkManager.Instance.SendAiDamage(sb.data.id, this.power);
                        }
                                
                    }
                    
                    // The hit animation plays on every client and runs ResetKey when its clip
                    // ends. The handler is assigned with =, which replaces any earlier onEnd
                    // handler on that clip.
                    displayCtrl.Hit();
                    displayCtrl.movieClip.onEnd = () => { 
                        displayCtrl.ResetKey();
                    };
                }
                
                // The hit sprite is placed at the target, plays HitEffect when it starts and
                // destroys itself when that clip ends; the projectile does not wait for it.
                var sprite = DisplayController.GetInstance().Add("SnowBallSprite").GetComponent<SnowBallDisplayController>();
                sprite.transform.position = other.transform.position;
                sprite.onStart = () => {
                    sprite.HitEffect();
    
                    sprite.movieClip.onEnd = () => {
                        Destroy(sprite.gameObject); 
                    };
                };

                // Destroying the Spiral parent also destroys this projectile as its child;
                // otherwise only the projectile is destroyed.
                var prt = this.transform;

                // remove spiral
                if (prt.parent != null && prt.parent.name == "Spiral")
                    Destroy(prt.parent.gameObject);
                else
                    Destroy(prt.gameObject);
            }
            
            
        }
        else
        {
            // if boundary
            if (other.tag == "Boundary")
            {
                // Boundary contact removes the projectile the same way, including any spiral
                // parent.
                var prt = this.transform;
                
                // remove spiral
                if (prt.parent != null && prt.parent.name == "Spiral")
                    Destroy(prt.parent.gameObject);
                else
                    Destroy(prt.gameObject);   
            }
        }
    }
    
    void OfflineTrigger(Collider other)
    {
        // players
        var sb = other.gameObject.GetComponent<SBCharacterController>();
        // Offline targets need an SBCharacterController, but health, team and stats are all read
        // from the PlayerDisplayController on the same object.
        var displayCtrl = other.gameObject.GetComponent<PlayerDisplayController>();
        
        if (sb != null)
        {
            var team = displayCtrl.data.team;
            
            // Both conditions must hold, or the contact is ignored and the projectile keeps
            // moving.
            if (displayCtrl.key != 8 && team != this.data.ownerID)
            {
                var health = displayCtrl.data.health;
                var alive = displayCtrl.data.alive;
                // Damage shrinks as the target's health stat grows, and a stat of 100 halves it.
                // For example, a stat of 40 gives 1 - 0.4 * 0.5 = 0.8, so power 20 removes 16.
                var percentage = 1.0f - (displayCtrl.data.stats.health * 0.01f ) * 0.50f;
                health -= this.power * percentage;
                
                // Offline, every hit adds one gauge point, plus one more on a kill when the
                // shooter is a teammate.
                PowerGaugeController.GetInstance().Add();
                
                if (health <= 0)
                {
                    health = 0;
                    
                    if (alive == 1)
                        alive = 0;
                    
                    displayCtrl.data.health = health;
                    displayCtrl.data.alive = alive;
                    
                    // Teammate-owned kills add 20 to the arcade score, and teammate-owned hits add
                    // 10.
                    if (SnowBrawl.Instance.isTeamMate(this.data.ownerID))
                    {
                        PowerGaugeController.GetInstance().Add();
                        ArcadeController.GetInstance().score += 20;
                    }
                    
                    displayCtrl.life.value = health;
                    
                    // ice_king
                    if (displayCtrl.data.charSlotID == 29)
                    {
                        // This character plays Defeated(false). Only when that clip ends is a
                        // clone of its data handed to SBAIceKing to spawn a minion and the player
                        // removed from ArcadeManager, so the clone reflects the data at that
                        // moment.
                        displayCtrl.Defeated(false);
                        displayCtrl.movieClip.onEnd = () =>
                        {
                            SBAIceKing.Instance.AddSpawnMinion(displayCtrl.data.Clone());
                            ArcadeManager.Instance.DestroyOtherPlayer(displayCtrl.data);
                        };
                    }
                    else
                        displayCtrl.Defeated(true);
                    
                    
                    // Disabling the collider keeps the defeated target from taking further hits.
                    sb.collider.enabled = false;
                    
                    
                    ArcadeManager.Instance.SendKill(displayCtrl.data.id);
                    
                    // check for winner
                    var leftTeam = 0;
                    // Counts surviving players (health above 0) per team from ArcadeManager's
                    // list, with team 0 as left and any other value as right. If either side
                    // reaches zero, the game ends with SnowBrawl's GetWinner; for example, left 2
                    // and right 0 ends it.
                    var rightTeam = 0;
                    Dictionary<int, PlayerData> players = ArcadeManager.Instance.players;
                    foreach(KeyValuePair<int, PlayerData> item in players)
                    {
                        PlayerData playerData = item.Value;
                        
                        if (playerData.health > 0)
                        {
                            if (playerData.team == 0) 
                                leftTeam++;
                            else
                                rightTeam++;
                        }
                    }
                    
                    if (leftTeam == 0)
                    {                      
                        Debug.Log("EndGame ReceiveUpdate Left");
                        SnowBrawl.Instance.EndGame(SnowBrawl.Instance.GetWinner());
                    }
                    else if (rightTeam == 0)
                    {
                        Debug.Log("EndGame ReceiveUpdate Right");
                        SnowBrawl.Instance.EndGame(SnowBrawl.Instance.GetWinner());
                    }   
                }
                else
                {
                    // A non-fatal offline hit writes the reduced health to both the data and the
                    // life bar, then plays the hit animation.
                    displayCtrl.data.health = health;
                    displayCtrl.life.value = health;
                    displayCtrl.Hit();
                    displayCtrl.movieClip.onEnd = () => { 
                        displayCtrl.ResetKey();
                    };
                    
                    if (SnowBrawl.Instance.isTeamMate(this.data.ownerID))
                        ArcadeController.GetInstance().score += 10;
                    
                    ArcadeManager.Instance.SendDamage(displayCtrl.data.id, power);
                }
                
                var sprite = DisplayController.GetInstance().Add("SnowBallSprite").GetComponent<SnowBallDisplayController>();
                sprite.transform.position = other.transform.position;
                sprite.onStart = () => {
                    sprite.HitEffect();
    
                    sprite.movieClip.onEnd = () => {
                        Destroy(sprite.gameObject); 
                    };
                };

                var prt = this.transform;

                // remove spiral
                if (prt.parent != null && prt.parent.name == "Spiral")
                    Destroy(prt.parent.gameObject);
                else
                    Destroy(prt.gameObject);
            }
            
            
        }
        else
        {
            // if boundary
            if (other.tag == "Boundary")
            {
                var prt = this.transform;
                
                // remove spiral
                if (prt.parent != null && prt.parent.name == "Spiral")
                    Destroy(prt.parent.gameObject);
                else
                    Destroy(prt.gameObject);   
            }
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        // Each trigger contact goes to exactly one handler, chosen from isOnline at that moment.
        if (SnowBrawl.Instance.isOnline)
            OnlineTrigger(other);
        else
            OfflineTrigger(other);
    }
    
    // Update is called once per frame
    void Update()
    {
        // Moves a fixed step per Update call in local space: 0.4 units for a plain projectile, or
        // 0.4 / 2 = 0.2 for the spiral parent. spiral must exist whenever isSpiral is true, which
        // Start ensures only if isSpiral was set before it ran.
        if (this.isSpiral)
            this.spiral.transform.Translate(this.dir * (GameConfig.BULLET_SPEED / 2));
        else
            this.transform.Translate(this.dir * GameConfig.BULLET_SPEED);
    }
}
