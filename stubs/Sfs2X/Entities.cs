// Stand-in for the SmartFoxServer 2X client API (Sfs2X.Entities, Sfs2X.Entities.Variables): users,
// rooms with their variables, and the client's list of known users.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
	public class User
	{
		public int Id { get; private set; }
		public string Name { get; private set; }

		internal User(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}

	public class Room
	{
		private readonly Dictionary<string, RoomVariable> variables = new Dictionary<string, RoomVariable>();

		public int Id { get; private set; }
		public string Name { get; private set; }
		public bool IsGame { get; private set; }
		public List<User> UserList { get; private set; }

		public RoomVariable GetVariable(string name)
		{
			RoomVariable v;
			return variables.TryGetValue(name, out v) ? v : null;
		}

		/// <summary>Builds the room from the server's description; its users go into the user manager.</summary>
		internal static Room FromJson(JsonObject o, UserManager users)
		{
			Room r = new Room();
			r.Id = o["id"].GetValue<int>();
			r.Name = o["name"].GetValue<string>();
			r.IsGame = o["isGame"].GetValue<bool>();
			r.UserList = new List<User>();
			JsonObject vars = o["vars"] as JsonObject;
			if (vars != null)
				foreach (KeyValuePair<string, JsonNode> e in vars)
					r.variables[e.Key] = new SFSRoomVariable(e.Key, Wire.Decode(e.Value).Value);
			foreach (JsonNode u in (JsonArray)o["users"])
				r.UserList.Add(users.Add(u.AsObject()));
			return r;
		}
	}

	/// <summary>The users this client knows: itself and those in the room it is in.</summary>
	public class UserManager
	{
		private readonly Dictionary<int, User> users = new Dictionary<int, User>();

		public User GetUserById(int id)
		{
			User u;
			return users.TryGetValue(id, out u) ? u : null;
		}

		internal User Add(JsonObject o)
		{
			int id = o["id"].GetValue<int>();
			User u = GetUserById(id);
			if (u == null)
				users[id] = u = new User(id, o["name"].GetValue<string>());
			return u;
		}

		internal void Remove(int id) { users.Remove(id); }

		internal void Clear(User keep)
		{
			users.Clear();
			if (keep != null)
				users[keep.Id] = keep;
		}
	}
}

namespace Sfs2X.Entities.Variables
{
	public interface RoomVariable
	{
		string Name { get; }
		object Value { get; }
		int GetIntValue();
		string GetStringValue();
	}

	/// <summary>A named value (int, string, bool, double...); a getter of another type throws.</summary>
	public class SFSRoomVariable : RoomVariable
	{
		public string Name { get; private set; }
		public object Value { get; private set; }

		public SFSRoomVariable(string name, object val)
		{
			Wire.TagOf(val);
			Name = name;
			Value = val;
		}

		public int GetIntValue() { return (int)Value; }
		public string GetStringValue() { return (string)Value; }
	}
}
