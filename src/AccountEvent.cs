/*
 * Event subclass that stores a type string and optional data; its static strings name the account
 * load, loaded, progress, failed and saved stages.
 */
using Obnelio.Generics;

public class AccountEvent : Event
{

    public AccountEvent(string type, object data = null)
        : base(type, data)
    {
        this.type = type;
        this.data = data;
    }

    public static readonly string LOAD = "load";
    public static readonly string LOADED = "loaded";
    public static readonly string PROGRESS = "progress";
    public static readonly string FAILED = "failed";

    public static readonly string SAVED = "saved";

}
