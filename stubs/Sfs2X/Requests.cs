// Stand-in for the SmartFoxServer 2X client API (Sfs2X.Requests): the requests the game sends,
// each turned into one JSON message for the game server stand-in.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Requests
{
	public interface IRequest
	{
	}

	public abstract class BaseRequest : IRequest
	{
		internal abstract JsonObject ToMessage(SmartFox sfs);

		internal static JsonValue RoomId(Room room, SmartFox sfs)
		{
			if (room == null)
				room = sfs.LastJoinedRoom;
			return JsonValue.Create(room == null ? -1 : room.Id);
		}
	}

	public class LoginRequest : BaseRequest
	{
		private readonly string userName, password, zoneName;

		public LoginRequest(string userName, string password, string zoneName)
		{
			this.userName = userName;
			this.password = password;
			this.zoneName = zoneName;
		}

		internal override JsonObject ToMessage(SmartFox sfs)
		{
			return new JsonObject { ["op"] = "login", ["name"] = userName ?? "", ["pass"] = password ?? "", ["zone"] = zoneName ?? "" };
		}
	}

	public class RoomPermissions
	{
		public bool AllowPasswordStateChange { get; set; }
		public bool AllowResizing { get; set; }
	}

	public class RoomExtension
	{
		public string Id { get; private set; }
		public string ClassName { get; private set; }

		public RoomExtension(string id, string className)
		{
			Id = id;
			ClassName = className;
		}
	}

	public class RoomSettings
	{
		public string Name { get; set; }
		public string GroupId { get; set; }
		public bool IsGame { get; set; }
		public int MaxUsers { get; set; }
		public int MaxSpectators { get; set; }
		public RoomPermissions Permissions { get; set; }
		public List<RoomVariable> Variables { get; set; }
		public RoomExtension Extension { get; set; }

		public RoomSettings(string name)
		{
			Name = name;
			GroupId = "default";
			MaxUsers = 10;
			Variables = new List<RoomVariable>();
		}
	}

	public class CreateRoomRequest : BaseRequest
	{
		private readonly RoomSettings settings;
		private readonly bool autoJoin;

		/// <summary>roomToLeave: a user is in one room at a time here, so joining the new room
		/// always leaves the current one.</summary>
		public CreateRoomRequest(RoomSettings settings, bool autoJoin = false, Room roomToLeave = null)
		{
			this.settings = settings;
			this.autoJoin = autoJoin;
		}

		/// <summary>
		/// MaxUsers, MaxSpectators, GroupId and Permissions from the settings are never put into
		/// the message, so the server never learns them, whereas SmartFox sends them with the
		/// room's settings.
		/// </summary>
		internal override JsonObject ToMessage(SmartFox sfs)
		{
			JsonObject vars = new JsonObject();
			if (settings.Variables != null)
				foreach (RoomVariable v in settings.Variables)
					vars[v.Name] = Wire.Encode(Wire.TagOf(v.Value), v.Value);
			JsonObject m = new JsonObject
			{
				["op"] = "create", ["name"] = settings.Name ?? "",
				["isGame"] = settings.IsGame, ["vars"] = vars, ["autoJoin"] = autoJoin
			};
			if (settings.Extension != null)
				m["ext"] = new JsonObject { ["id"] = settings.Extension.Id, ["cls"] = settings.Extension.ClassName };
			return m;
		}
	}

	public class LeaveRoomRequest : BaseRequest
	{
		private readonly Room room;

		public LeaveRoomRequest(Room room = null)
		{
			this.room = room;
		}

		internal override JsonObject ToMessage(SmartFox sfs)
		{
			return new JsonObject { ["op"] = "leave", ["room"] = RoomId(room, sfs) };
		}
	}

	/// <summary>A command for the room's extension. useUDP is accepted; everything goes over the
	/// one TCP link.</summary>
	public class ExtensionRequest : BaseRequest
	{
		private readonly string extCmd;
		private readonly ISFSObject parameters;
		private readonly Room room;
		private readonly bool useUDP;

		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null, bool useUDP = false)
		{
			this.extCmd = extCmd;
			this.parameters = parameters;
			this.room = room;
			this.useUDP = useUDP;
		}

		internal override JsonObject ToMessage(SmartFox sfs)
		{
			SFSObject p = parameters as SFSObject ?? new SFSObject();
			return new JsonObject { ["op"] = "ext", ["cmd"] = extCmd, ["params"] = p.ToJson(), ["room"] = RoomId(room, sfs), ["udp"] = useUDP };
		}
	}
}
