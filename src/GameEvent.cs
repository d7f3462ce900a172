/*
 * Event subclass for match flow: pause, unpause, start and end messages, each named by a static
 * type string.
 */
using Obnelio.Generics;

public class GameEvent : Event{
	
	public GameEvent(string type, object data = null) : base(type, data){
		this.type = type;
		this.data = data;
	}
	
	public static readonly string PAUSE = "pause";
	public static readonly string UNPAUSE = "unpause";
	public static readonly string START_GAME = "progress";
	public static readonly string END_GAME = "failed";
}
