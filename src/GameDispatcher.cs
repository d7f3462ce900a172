/*
 * Scene-wide event dispatcher: Awake stores this instance for GetInstance, which returns null
 * until then, each public method dispatches a GameEvent of one fixed type, and OnDestroy removes
 * all listeners.
 */
using UnityEngine;

using Obnelio;
using Obnelio.Generics;

public class GameDispatcher : EventDispatcher
{
    public static GameDispatcher __instance;
    
    public static GameDispatcher GetInstance()
    {
        return __instance;
    }
    
    void OnDestroy()
    {
        this.RemoveAllListeners();
    }
    
    // Use this for initialization
    void Awake()
    {
        __instance = this;
    }
    
    public void GameStart()
    {
        DispatchEvent(new GameEvent(GameEvent.START_GAME));
    }
    
    public void GameEnd()
    {
        DispatchEvent(new GameEvent(GameEvent.END_GAME));
    }
    
    public void PAUSE()
    {
        DispatchEvent(new GameEvent(GameEvent.PAUSE));
    }
    
    public void UNPAUSE()
    {
        DispatchEvent(new GameEvent(GameEvent.UNPAUSE));
    }
}
