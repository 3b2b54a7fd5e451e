// Stand-in for the game's web server: online settings, multiplayer rooms and rounds, placeholder files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class ServerHost
{
	public static IDisposable Start(int port, string stateDir, string dataDir = null)
	{
		return new Server(port, stateDir, dataDir ?? Path.Combine(Path.GetDirectoryName(typeof(ServerHost).Assembly.Location), "data"));
	}

	static void Main(string[] args)
	{
		Func<string, string> arg = name => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
		int port = int.Parse(arg("--port") ?? "8080");
		string projectDir = typeof(ServerHost).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProjectDir").Value;
		using (Start(port, arg("--state") ?? Path.Combine(projectDir, "state")))
		{
			Console.WriteLine("[server] listening on 127.0.0.1:" + port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}

class User
{
	public int id, level;
	public string device, name, country, photo;
}

class Round
{
	public int user, room, seed, ball;
	public float duration;
	public JToken game_data;
}

class Players
{
	public List<User> users = new List<User>();
	public List<Round> rounds = new List<Round>();
}

class MultiplayerData : Players
{
	public int minVersion;
	public bool closed;
}

class Server : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<int, DateTime> seen = new Dictionary<int, DateTime>();
	readonly Random random = new Random();
	readonly string dataDir, stateFile;
	readonly Players state;

	public Server(int port, string stateDir, string dataDir)
	{
		this.dataDir = dataDir;
		Directory.CreateDirectory(stateDir);
		File.WriteAllText(Path.Combine(stateDir, ".gitignore"), "*\n");
		stateFile = Path.Combine(stateDir, "state.json");
		state = File.Exists(stateFile) ? JsonConvert.DeserializeObject<Players>(File.ReadAllText(stateFile)) : new Players();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose()
	{
		listener.Close();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			string path = request.Url.AbsolutePath, name = Path.GetFileName(path), file = Path.Combine(dataDir, "files", name);
			byte[] body;
			try
			{
				if (request.HttpMethod == "POST" && name == "sync.php")
					body = Encoding.UTF8.GetBytes(Sync(Form(request)));
				else if (request.HttpMethod == "POST" && name == "multiplayer.php")
					body = Encoding.UTF8.GetBytes(Multiplayer(Form(request)));
				else if (request.HttpMethod == "GET" && path == "/files/" + name && File.Exists(file))
				{
					body = File.ReadAllBytes(file);
					response.ContentType = "image/png";
				}
				else
				{
					response.StatusCode = 404;
					body = Encoding.UTF8.GetBytes("not found");
				}
			}
			catch (Exception e)
			{
				response.StatusCode = 500;
				body = Encoding.UTF8.GetBytes(e.Message);
			}
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}
	}

	static NameValueCollection Form(HttpListenerRequest request)
	{
		return HttpUtility.ParseQueryString(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
	}

	static int Int(string text, int otherwise = 0)
	{
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : otherwise;
	}

	string Read(string name)
	{
		return File.ReadAllText(Path.Combine(dataDir, name));
	}

	void Save()
	{
		File.WriteAllText(stateFile, JsonConvert.SerializeObject(state, Formatting.None));
	}

	string Sync(NameValueCollection form)
	{
		JObject settings = JObject.Parse(Read("settings.json"));
		User user = state.users.Find(u => u.device == form["device_id"]);
		if (user == null)
		{
			var recorded = JsonConvert.DeserializeObject<MultiplayerData>(Read("multiplayer.json")).users;
			user = new User { id = recorded.Concat(state.users).Select(u => u.id).DefaultIfEmpty().Max() + 1, device = form["device_id"] };
			state.users.Add(user);
		}
		user.name = form["name"] ?? user.name;
		user.level = Int(form["level"], user.level);
		user.photo = form["photo_url"] ?? user.photo;
		user.country = (string)settings["countryCode"];
		Save();
		settings["user_id"] = user.id;
		return settings.ToString(Formatting.None);
	}

	string Multiplayer(NameValueCollection form)
	{
		var data = JsonConvert.DeserializeObject<MultiplayerData>(Read("multiplayer.json"));
		int user = Int(form["user_id"]), room = Int(form["room_id"]);
		if (form["version"] != null && Int(form["version"]) < data.minVersion)
			return "game_update";
		if (data.closed)
			return "game_closed";
		switch (form["cmd"])
		{
			case "ping":
				seen[user] = DateTime.UtcNow;
				return "pong";
			case "room_list":
				JArray rooms = JArray.Parse(Read("rooms.json"));
				int online = seen.Values.Count(t => t > DateTime.UtcNow.AddMinutes(-1));
				foreach (JToken r in rooms)
					r["online"] = online;
				return rooms.ToString(Formatting.None);
			case "save_game":
				state.rounds.Add(new Round { user = user, room = room, seed = Int(form["seed"]), ball = Int(form["ball"]), game_data = JToken.Parse(form["game_data"]),
					duration = float.Parse((form["duration"] ?? "0").Replace(',', '.'), CultureInfo.InvariantCulture) });
				User saved = state.users.Find(u => u.id == user);
				if (saved != null)
					saved.level = Int(form["level"], saved.level);
				Save();
				return "ok";
			case "find_game":
				return FindGame(data, user, room);
		}
		return "unknown_cmd";
	}

	string FindGame(MultiplayerData data, int asker, int room)
	{
		JToken info = JArray.Parse(Read("rooms.json")).FirstOrDefault(r => (int)r["id"] == room);
		var rounds = data.rounds.Concat(state.rounds).Where(r => r.room == room && r.user != asker).ToList();
		var users = data.users.Concat(state.users).Where(u => rounds.Any(r => r.user == u.id)).ToList();
		if (info == null || users.Count == 0)
			return "game_not_found";
		User user = users[random.Next(users.Count)];
		var own = rounds.Where(r => r.user == user.id).ToList();
		var picked = Enumerable.Range(0, 2 * (int)info["score"] - 1).Select(i => own[i % own.Count]).ToList();
		return JsonConvert.SerializeObject(new
		{
			roomId = room, userId = user.id, level = user.level, name = user.name ?? "", country = user.country ?? "", photoUrl = user.photo ?? "",
			ballId = own[own.Count - 1].ball, gameSeed = picked.Select(r => r.seed), gameData = picked.Select(r => r.game_data)
		});
	}
}
