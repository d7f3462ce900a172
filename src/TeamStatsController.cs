/*
 * Lazily created singleton that maps a slot ID to fixed power, health and speed values, written
 * into either a new TeamStats or one the caller passes in.
 */
using UnityEngine;

public class TeamStatsController{
	
    private static TeamStatsController __instance;
    
    public static TeamStatsController GetInstance(){
        if (__instance == null) {
			__instance = new TeamStatsController();
		}
        return __instance;
    }
    
    /// <summary>
    /// Starts from a fresh TeamStats, whose defaults of 100 are then overwritten with the slot's
    /// values.
    /// </summary>
    public TeamStats GetStats(int slotID){
        TeamStats aux = new TeamStats();
		GetStats(slotID, ref aux);
		
        return aux;
    }
	
	/// <summary>
	/// Every branch, including the default for unlisted or negative IDs, sets all three fields. For
	/// example, slot 2 gives power 20, health 30 and speed 40, while slot 7 gives 100 each. The
	/// same object that was passed in is returned.
	/// </summary>
	public TeamStats GetStats(int slotID, ref TeamStats stats){
		switch(slotID){
			case 0:
				stats.power  = 40;
				stats.health = 30;
				stats.speed  = 20;
				break;
			case 1:
				stats.power  = 30;
				stats.health = 50;
				stats.speed  = 10;
				break;
			case 2:
				stats.power  = 20;
				stats.health = 30;
				stats.speed  = 40;
				break;
			case 3:
				stats.power  = 20;
				stats.health = 40;
				stats.speed  = 30;
				break;
			case 4:
				stats.power  = 20;
				stats.health = 20;
				stats.speed  = 50;
				break;
			case 5:
				stats.power  = 40;
				stats.health = 20;
				stats.speed  = 30;
				break;
			case 6:
				stats.power  = 30;
				stats.health = 30;
				stats.speed  = 30;
				break;
			case 7:
				stats.power  = stats.health = stats.speed  = 100;
				break;
			case 8:
				stats.power  = 40;
				stats.health = 20;
				stats.speed  = 30;
				break;
            case 9:
                stats.power  = 40;
				stats.health = 20;
				stats.speed  = 30;
                break;
			default:
				stats.power  = 30;
				stats.health = 30;
				stats.speed  = 30;
				break; 
		}
		
		return stats;
	}
}
