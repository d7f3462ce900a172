/*
 * Event subclass for application enable and disable notices, carrying an optional data payload.
 */
using Obnelio.Generics;

public class ApplicationEvent : Event{
	
	public ApplicationEvent(string type, object data = null) : base(type, data){
		this.type = type;
		this.data = data;
	}
	
	public static readonly string DISABLE = "load";
	public static readonly string ENABLE = "loaded";
}
