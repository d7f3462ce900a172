/*
 * Plain holder of per-team player counts, kills, game state and winning team.
 */
using UnityEngine;

public class GameData 
{
    public int leftTeam;
    public int rightTeam;

    public int leftKills;
    public int rightKills;
    
    public int state;
    public int wonTeam;
}
