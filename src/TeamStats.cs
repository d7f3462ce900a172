/*
 * Power, health and speed for a team, each 100 by default; clone copies all three.
 */
using UnityEngine;

public class TeamStats{
	
	public float power 		= 100;
	public float health 	= 100;
	public float speed 		= 100;
	
	public TeamStats()
    {
    }
	
	public TeamStats clone(){
		return new TeamStats(){
			power = this.power,
			health = this.health,
			speed = this.speed
		};
	}
	
}
