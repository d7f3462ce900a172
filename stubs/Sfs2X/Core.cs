// Stand-in for the SmartFoxServer 2X client API (Sfs2X.Core, Sfs2X.Util, Sfs2X.Logging,
// Sfs2X.Exceptions): events, their names, the connection settings and the log levels.
using System.Collections;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public string Type { get; private set; }
		/// <summary>A missing key reads as null.</summary>
		public IDictionary Params { get; private set; }

		public BaseEvent(string type, IDictionary args)
		{
			Type = type;
			Params = args ?? new Hashtable();
		}
	}

	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string CONFIG_LOAD_SUCCESS = "configLoadSuccess";
		public const string CONFIG_LOAD_FAILURE = "configLoadFailure";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string UDP_INIT = "udpInit";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_CREATION_ERROR = "roomCreationError";
		public const string USER_EXIT_ROOM = "userExitRoom";
		public const string EXTENSION_RESPONSE = "extensionResponse";

		public SFSEvent(string type, Hashtable args) : base(type, args)
		{
		}
	}
}

namespace Sfs2X.Util
{
	/// <summary>Where the client connects; Connect fills it.</summary>
	public class ConfigData
	{
		public string Host { get; set; }
		public int Port { get; set; }
	}
}

namespace Sfs2X.Logging
{
	public enum LogLevel
	{
		DEBUG = 100,
		INFO = 200,
		WARN = 300,
		ERROR = 400
	}
}

namespace Sfs2X.Exceptions
{
	// The scripts import this namespace but use nothing from it.
	internal sealed class Placeholder
	{
	}
}
