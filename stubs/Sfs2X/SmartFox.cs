// Stand-in for the SmartFoxServer 2X client API (Sfs2X.SmartFox): one TCP link to the game server
// stand-in, newline-separated JSON messages. A background thread reads and queues what arrives;
// ProcessEvents applies it (user, room, user list) and calls the listeners on the caller's thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
	public class SmartFox
	{
		private const int ConnectTimeoutMs = 5000;
		private static readonly Encoding Utf8 = new UTF8Encoding(false);

		private readonly object gate = new object();
		private readonly Queue<object> queue = new Queue<object>();
		private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		private TcpClient client;
		private StreamWriter writer;
		private int generation;
		private int pending; // requests the server has not yet answered with its "ack"
		private volatile bool connected;

		public SmartFox(bool debug)
		{
			Config = new ConfigData();
			UserManager = new UserManager();
		}

		public ConfigData Config { get; private set; }
		public bool IsConnected { get { return connected; } }
		public User MySelf { get; private set; }
		public Room LastJoinedRoom { get; private set; }
		public UserManager UserManager { get; private set; }

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			List<EventListenerDelegate> list;
			if (!listeners.TryGetValue(eventType, out list))
				listeners[eventType] = list = new List<EventListenerDelegate>();
			list.Add(listener);
		}

		public void RemoveAllEventListeners()
		{
			listeners.Clear();
		}

		/// <summary>Accepted; this stand-in writes no log messages.</summary>
		public void AddLogListener(LogLevel level, EventListenerDelegate listener)
		{
		}

		/// <summary>Connects at once (the link is local); CONNECTION tells the result at the next
		/// ProcessEvents. Events still queued from an earlier link are dropped.</summary>
		public void Connect(string host, int port)
		{
			Close();
			Config.Host = host;
			Config.Port = port;
			int gen;
			lock (gate)
			{
				queue.Clear();
				gen = ++generation;
			}
			TcpClient c = new TcpClient();
			try
			{
				if (!c.ConnectAsync(host, port).Wait(ConnectTimeoutMs))
					throw new TimeoutException("Connection timed out");
			}
			catch (Exception e)
			{
				c.Dispose();
				Enqueue(gen, Event(SFSEvent.CONNECTION, "success", false, "errorMessage", e.GetBaseException().Message));
				return;
			}
			client = c;
			writer = new StreamWriter(c.GetStream(), Utf8) { AutoFlush = true, NewLine = "\n" };
			connected = true;
			Enqueue(gen, Event(SFSEvent.CONNECTION, "success", true));
			StreamReader reader = new StreamReader(c.GetStream(), Utf8);
			new Thread(() => Read(reader, gen)) { IsBackground = true, Name = "Sfs2X reader" }.Start();
		}

		/// <summary>Closes the link; no event follows, and queued events are dropped.</summary>
		public void Disconnect()
		{
			Close();
			lock (gate)
				queue.Clear();
			Reset();
		}

		/// <summary>UDP_INIT {success}: true once logged in on a live link. Messages sent "by UDP"
		/// use the same TCP link.</summary>
		public void InitUDP(string udpHost, int udpPort)
		{
			if (connected && MySelf != null)
				Write(new JsonObject { ["op"] = "udp" });
			else
				Enqueue(generation, Event(SFSEvent.UDP_INIT, "success", false, "errorMessage", "not connected or not logged in"));
		}

		public void Send(IRequest request)
		{
			BaseRequest r = request as BaseRequest;
			if (r != null && connected)
				Write(r.ToMessage(this));
		}

		/// <summary>Waits (a few seconds at most) until the server has answered every request sent
		/// so far, so a request's answers come at the next call, as on a local server.</summary>
		public void ProcessEvents()
		{
			int count;
			lock (gate)
			{
				DateTime end = DateTime.UtcNow.AddSeconds(3);
				while (pending > 0 && connected && DateTime.UtcNow < end)
					Monitor.Wait(gate, 50);
				count = queue.Count;
			}
			for (int i = 0; i < count; i++)
			{
				object item;
				lock (gate)
				{
					if (queue.Count == 0)
						return;
					item = queue.Dequeue();
				}
				BaseEvent evt = item as BaseEvent ?? Apply((JsonObject)item);
				List<EventListenerDelegate> list;
				if (evt != null && listeners.TryGetValue(evt.Type, out list))
					foreach (EventListenerDelegate listener in list.ToArray())
						listener(evt);
			}
		}

		private void Write(JsonObject message)
		{
			StreamWriter w = writer;
			if (w == null)
				return;
			try
			{
				lock (gate)
					pending++;
				lock (w)
					w.WriteLine(message.ToJsonString());
			}
			catch (Exception)
			{
				// The reader thread reports the lost link.
			}
		}

		private void Close()
		{
			lock (gate)
			{
				generation++;
				pending = 0;
			}
			connected = false;
			if (client != null)
				client.Dispose();
			client = null;
			writer = null;
		}

		private void Reset()
		{
			MySelf = null;
			LastJoinedRoom = null;
			UserManager.Clear(null);
		}

		private void Read(StreamReader reader, int gen)
		{
			try
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					JsonObject message = null;
					try
					{
						message = JsonNode.Parse(line) as JsonObject;
					}
					catch (JsonException)
					{
					}
					if (message != null && (string)message["ev"] == "ack")
						lock (gate)
						{
							if (gen == generation && pending > 0)
								pending--;
							Monitor.PulseAll(gate);
						}
					else if (message != null)
						Enqueue(gen, message);
				}
			}
			catch (Exception)
			{
			}
			lock (gate)
			{
				if (gen != generation)
					return;
				connected = false;
				queue.Enqueue(new JsonObject { ["ev"] = "lost" });
			}
		}

		private void Enqueue(int gen, object item)
		{
			lock (gate)
				if (gen == generation)
					queue.Enqueue(item);
		}

		private static BaseEvent Event(string type, params object[] keysAndValues)
		{
			Hashtable args = new Hashtable();
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
				args[keysAndValues[i]] = keysAndValues[i + 1];
			return new SFSEvent(type, args);
		}

		/// <summary>Applies one server message to the client's state and gives the event it raises
		/// (null when it raises none).</summary>
		private BaseEvent Apply(JsonObject m)
		{
			string ev = (string)m["ev"];
			switch (ev)
			{
				case "login":
					if (!(bool)m["success"])
						return Event(SFSEvent.LOGIN_ERROR, "errorMessage", (string)m["error"]);
					UserManager.Clear(null);
					MySelf = UserManager.Add(m["user"].AsObject());
					return Event(SFSEvent.LOGIN, "success", true, "user", MySelf, "zone", (string)m["zone"]);
				case "udp":
					return Event(SFSEvent.UDP_INIT, "success", (bool)m["success"]);
				case "roomJoin":
					UserManager.Clear(MySelf);
					LastJoinedRoom = Room.FromJson(m["room"].AsObject(), UserManager);
					return Event(SFSEvent.ROOM_JOIN, "room", LastJoinedRoom);
				case "roomCreationError":
					return Event(SFSEvent.ROOM_CREATION_ERROR, "error", (string)m["error"], "errorMessage", (string)m["error"]);
				case "userExit":
				{
					User user = UserManager.Add(m["user"].AsObject());
					UserManager.Remove(user.Id);
					if (LastJoinedRoom != null)
						LastJoinedRoom.UserList.Remove(user);
					return Event(SFSEvent.USER_EXIT_ROOM, "user", user, "room", LastJoinedRoom);
				}
				case "left":
					LastJoinedRoom = null;
					UserManager.Clear(MySelf);
					return null;
				case "lost":
					Reset();
					return Event(SFSEvent.CONNECTION_LOST, "reason", "unknown");
				case "ext":
					return Event(SFSEvent.EXTENSION_RESPONSE, "cmd", (string)m["cmd"], "params", SFSObject.FromJson(m["params"] as JsonObject));
				default:
					return null;
			}
		}
	}
}
