/*
 * Event types for ExternalLoader: LOAD and LOADED carry the WWW, PROGRESS and PROGRESS_ALL carry a
 * float, and LOADED_ALL carries the URL-to-request dictionary.
 */
using Obnelio.Generics;

public class LoaderEvent : Event{

	public static readonly string LOAD		= "load";
	public static readonly string LOADED	= "loaded";
	public static readonly string PROGRESS	= "progress";
	public static readonly string LOADED_ALL	= "loadedAll";
	public static readonly string PROGRESS_ALL	= "progressAll";

	public LoaderEvent (string type, object data = null) : base (type, data)
	{
		this.type = type;
		this.data = data;
	}
}
