/*
 * Static game settings: team IDs, player limits, and bullet damage, speed and spawn count.
 */
using UnityEngine;

public class GameConfig
{
    public static int TEAM_LEFT = 0;
    public static int TEAM_RIGHT = 1;

    public static int MAX_PLAYERS = 10;
    /// <summary>
    /// Computed once when the class initializes, 10 / 2 = 5, and not recomputed if MAX_PLAYERS
    /// changes later.
    /// </summary>
    public static int MAX_TEAM_PLAYERS = MAX_PLAYERS / 2;

    public static int BULLET_HIT = 20;
    public static float BULLET_SPEED = 0.4f;
    public static int MAX_SPAWNED_BULLETS = 16;
}
