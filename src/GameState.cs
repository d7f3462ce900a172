/*
 * Overall game phase: none, paused, in play or ended.
 */
using UnityEngine;

public enum GameState
{
	NONE,

    PAUSE,
	
    GAME,
	
	END
	
}
