// Stand-in for the game's web back-end (backend/controller/user_ctrl.php) and its sign-in page: a
// plain HTTP server on 127.0.0.1 keeping users, best arcade scores, online kills/deaths and badges
// in memory. Usage: Backend [--port N] [--user NAME] (port: 8080 or env BACKEND_PORT).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

class User
{
	public int Id;
	public string Name;
	public int? Score;
	public bool Online;
	// The game sends its totals, so the last ones sent are kept.
	public int Kills, Deaths;
	public HashSet<int> Badges = new HashSet<int>();
}

static class Backend
{
	const string LoginPath = "/login", PhpPath = "/backend/controller/user_ctrl.php";
	static readonly Dictionary<string, User> users = new Dictionary<string, User>();

	static int Main(string[] args)
	{
		int port = int.TryParse(Environment.GetEnvironmentVariable("BACKEND_PORT"), out int p) ? p : 8080;
		string user = null;
		for (int i = 0; i < args.Length; i += 2)
		{
			if (i + 1 < args.Length && args[i] == "--port" && int.TryParse(args[i + 1], out p)) port = p;
			else if (i + 1 < args.Length && args[i] == "--user") user = args[i + 1];
			else { Console.Error.WriteLine("usage: Backend [--port N] [--user NAME]"); return 2; }
		}
		var listener = new HttpListener();
		listener.Prefixes.Add($"http://127.0.0.1:{port}/");
		listener.Start();
		Console.WriteLine($"backend listening on http://127.0.0.1:{port}/");
		Console.WriteLine(user == null ? "no user signed in" : $"user: {user}");
		while (true)
		{
			var ctx = listener.GetContext();
			string path = ctx.Request.Url.AbsolutePath, body;
			int status = 200;
			if (path == LoginPath)
				body = user == null ? "<result status=\"FAIL\"/>"
					: $"<result status=\"SUCCESS\"><user username=\"{SecurityElement.Escape(user)}\"/></result>";
			else if (path == PhpPath && ctx.Request.HttpMethod == "POST")
				body = Serve(ReadForm(ctx.Request));
			else { status = 404; body = "failed"; }
			Console.WriteLine($"{ctx.Request.HttpMethod} {path} -> {body}");
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = path == LoginPath ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	// WWWForm fields arrive url-encoded. enc_type is the game's own signature (Crypt.encrypt of auth
	// with the session key): it is accepted as it comes, not checked.
	static Dictionary<string, string> ReadForm(HttpListenerRequest req)
	{
		string text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
		var form = new Dictionary<string, string>();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0) form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}

	static string Serve(Dictionary<string, string> form)
	{
		try
		{
			var a = (JsonObject)JsonNode.Parse(form["auth"]);
			var ok = new JsonObject { ["success"] = 1 };
			switch (form["method"])
			{
			case "get_session":
				{
					User u = Get(a);
					string key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
					return new JsonObject { ["data"] = new JsonObject { ["user_id"] = u.Id, ["security_key"] = key } }.ToJsonString();
				}
			case "save_arcade_data":
				{
					User u = Get(a);
					u.Score = Math.Max(u.Score ?? 0, Int(a, "score"));
					return ok.ToJsonString();
				}
			case "save_multiplayer_data":
				{
					User u = Get(a);
					u.Kills = Int(a, "kills"); u.Deaths = Int(a, "deaths"); u.Online = true;
					return ok.ToJsonString();
				}
			case "save_badge":
				Get(a).Badges.Add(Int(a, "badge_id"));
				return ok.ToJsonString();
			case "get_leaderboards":
				{
					int page = Int(a, "page"), limit = Int(a, "limit");
					if (page < 1 || limit < 1) return "failed";
					int skip = (int)Math.Min(int.MaxValue, (long)(page - 1) * limit);
					// The board reads every field with ToString, so the figures go as strings.
					IEnumerable<JsonNode> rows = (string)a["mode"] switch
					{
						"arcade" => users.Values.Where(u => u.Score != null)
							.OrderByDescending(u => u.Score).ThenBy(u => u.Id).Skip(skip).Take(limit)
							.Select(u => new JsonObject { ["username"] = u.Name, ["score"] = u.Score.ToString() }),
						"multiplayer" => users.Values.Where(u => u.Online)
							.OrderByDescending(u => u.Kills).ThenBy(u => u.Deaths).ThenBy(u => u.Id)
							.Skip(skip).Take(limit)
							.Select(u => new JsonObject { ["username"] = u.Name, ["kills"] = u.Kills.ToString(),
								["deaths"] = u.Deaths.ToString() }),
						_ => null
					};
					if (rows == null) return "failed";
					ok["data"] = new JsonArray(rows.ToArray());
					return ok.ToJsonString();
				}
			}
		}
		catch (Exception e) when (e is KeyNotFoundException || e is JsonException || e is InvalidCastException
			|| e is InvalidOperationException || e is FormatException || e is OverflowException || e is ArgumentException) { }
		return "failed";
	}

	static User Get(JsonObject a)
	{
		string name = (string)a["username"];
		if (string.IsNullOrEmpty(name)) throw new FormatException("no username");
		if (!users.TryGetValue(name, out User u)) users[name] = u = new User { Id = users.Count + 1, Name = name };
		return u;
	}

	// Numbers may come as JSON numbers or numeric strings; negative ones are refused.
	static int Int(JsonObject a, string key)
	{
		JsonNode n = a[key] ?? throw new FormatException("no " + key);
		int v = n.GetValueKind() == JsonValueKind.String ? int.Parse((string)n) : (int)n;
		return v >= 0 ? v : throw new FormatException(key + " < 0");
	}
}
