/*
 * Runs a countdown shown as minutes, seconds and hundredths on optional text meshes, and ends the
 * match when it reaches zero. Start registers pause and unpause listeners on the game dispatcher
 * and initialises from startTime, after which Update calls Step every frame. At zero, offline play
 * ends the game and declares the winner directly, while online only the master ends it and
 * notifies the network.
 */
using UnityEngine;

public class TimerController : MonoBehaviour 
{
    public static TimerController Instance;
    public bool pause = false;
    
    public float startTime 					= 0f;
    public float timer                      = 0.0f; 			// -- Cuanto tiempo lleva el timer
    public int minutes                      = 0;
    public int seconds                      = 0;
    public int fraction                     = 0;
    
    public string output;    			// -- El string (Guardara la informacion del tiempo 00:00:000
    private bool isInit						= false;
	 
    public TextMesh txtMinutes;
    public TextMesh txtSeconds;
    public TextMesh txtFraction;
	 
	/// <summary>
	/// Both the start and the current value take the elapsed game time, so the countdown lasts as
	/// many seconds as have passed since startup.
	/// </summary>
	public void Init(){
		startTime = timer = Time.time;
		isInit = true;
	}
	
	public void Init(float time)
    {
        startTime = timer = time;
        isInit = true;
		
		Debug.Log("Start time: " + startTime);
    }
	
	public void Offset(float time){
	}
	
	/**
     * Funcion que controla el paso del tiempo
     * */
    public void Step()
    {
        // A zero timer means not started or already finished, and returning here keeps the
        // end-of-game branch from firing again on later frames.
        if (timer == 0)
        {
            return;
        }
		
		if(this.pause)
		{
			return;
		}
		
        timer -= Time.deltaTime;
		
        if (timer <= 0)
        {
            timer = 0;
        }
		
        // Example: timer 75.5 gives minutes 1, seconds 15 and fraction 50; fraction counts
        // hundredths from 0 to 99 and is padded to three digits below.
        minutes = Mathf.FloorToInt(timer / 60);
        seconds = Mathf.FloorToInt(timer % 60);
        fraction = Mathf.FloorToInt((timer * 100) % 100);

        output = string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, fraction);
		
		if(txtMinutes){
        	txtMinutes.text = string.Format("{0:00}", minutes);
		}
		
		if(txtSeconds){
        	txtSeconds.text = string.Format("{0:00}", seconds);
		}
		
		if(txtFraction){
        	txtFraction.text = string.Format("{0:000}", fraction);
		}
		
		if(timer <= 0){
			timer = 0f;
			if(SnowBrawl.Instance.isOnline){
				if(NetworkManager.Instance.isMaster){
					GameDispatcher.GetInstance().GameEnd();
					Debug.Log("EndGame Timer");
               		NetworkManager.Instance.SendEndGame(null);
				}
			}else{
				GameDispatcher.GetInstance().GameEnd();
				SnowBrawl.Instance.EndGame(SnowBrawl.Instance.GetWinner());
			}
		}
    }
	
    /** 
     * Funcion para resetaear el timer a su estado inicial    
     * */
    public void Reset()
    {
        // Restores the starting count and unpauses; the shown texts change only on the next Step.
        timer = startTime;
        pause = false;
    }
	
	void Awake(){
		Instance = this;
	}
	
	void Start () {
        // Listeners are added only if a dispatcher instance exists; without one, pause is never
        // changed by events.
        if(GameDispatcher.GetInstance())
		{
			GameDispatcher.GetInstance().AddEventListener(GameEvent.PAUSE, delegate(Obnelio.Generics.Event e){
				this.pause = true;		
			});
			
			GameDispatcher.GetInstance().AddEventListener(GameEvent.UNPAUSE, delegate(Obnelio.Generics.Event e){
				this.pause = false;		
			});
		}
		
		Init(startTime);
	}
	
	void Update () {
        if(!isInit){
			return;
		}
		
        Step();
	}
}
