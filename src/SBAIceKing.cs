/*
 * Summons minions every three seconds while its character is alive. Step takes the oldest queued
 * PlayerData, and Summon pauses the AI and plays the summon clip. When the clip ends, it returns
 * to idle, resumes the AI and respawns the minion through ArcadeManager. Instance points at the
 * most recently awakened one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SBAIceKing : MonoBehaviour {
    
    public PlayerData data;
	public List<PlayerData> minions = new List<PlayerData>();
	private static SBAIceKing __instance;
	private SBAIController ctrl;
	private PlayerDisplayController anim;
	
	// Use this for initialization
	void Start () 
	{
		ctrl = this.GetComponent<SBAIController>();
		anim = this.GetComponent<PlayerDisplayController>();
		data = anim.data;
		
		StartCoroutine(Step());
	}
	
	public static SBAIceKing Instance {
		get {
			return __instance;
		}
	}
	
	public void AddSpawnMinion(PlayerData data)
	{
		minions.Add (data);
	}
	
	void Awake()
	{
		__instance = this;
	}
	
	IEnumerator Step ()
	{
		while (true) {
			yield return new WaitForSeconds(3);
			if(data.health <= 0) {
				// Stopping all coroutines ends this loop once health reaches zero.
				StopAllCoroutines ();
			} else  {
				if (!SnowBrawl.Instance.isPause && minions.Count > 0) {
					Summon(minions[0]);
					minions.RemoveAt (0);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Summon(PlayerData data) {
		ctrl.Stop();
		anim.Summon(false);
		anim.movieClip.onEnd = delegate {
			anim.ResetKey();
			anim.Idle(false);
			ctrl.Run();
			ArcadeManager.Instance.RespawnOtherPlayer(data);
		};
	}
}
