// Stand-in of the Scoreoid web service that the leaderboards use: an HTTP server on 127.0.0.1 answering the API methods
// the game calls, in Alpha mode (form fields) and Final mode (DES-encrypted body and reply), checking the game id,
// API key and secure key it is started with, and keeping players and scores in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Scoreoid.StandIn
{
	public class ScoreoidServer : IDisposable
	{
		public class Player
		{
			public string username { get; set; }
			public string password { get; set; }
		}

		public class Score
		{
			public string username { get; set; }
			public int score { get; set; }
			public int difficulty { get; set; }
			public string created { get; set; }
		}

		public class Data
		{
			public Dictionary<string, string> gameData { get; set; } = new Dictionary<string, string> { { "version", "1.0.050" } };
			public List<Player> players { get; set; } = new List<Player>();
			public List<Score> scores { get; set; } = new List<Score>();
		}

		readonly string _gameId, _apiKey, _secureKey, _dataFile;
		readonly HttpListener _listener = new HttpListener();
		readonly object _lock = new object();
		readonly Thread _thread;

		public Data data { get; private set; }
		/// <summary>The address to send the game's "https://www.scoreoid.com/api/" to.</summary>
		public string apiUrl { get; private set; }

		public ScoreoidServer(int port, string gameId, string apiKey, string secureKey, string dataFile)
		{
			_gameId = gameId;
			_apiKey = apiKey;
			_secureKey = secureKey;
			_dataFile = dataFile;
			data = File.Exists(dataFile) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile)) : new Data();
			apiUrl = "http://127.0.0.1:" + port + "/api/";
			_listener.Prefixes.Add(apiUrl);
			_listener.Start();
			_thread = new Thread(Listen) { IsBackground = true };
			_thread.Start();
		}

		public void Dispose()
		{
			_listener.Close();
		}

		void Listen()
		{
			while (_listener.IsListening) {
				HttpListenerContext ctx;
				try {
					ctx = _listener.GetContext();
				} catch (Exception) {
					return;
				}
				string body;
				using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.ASCII)) body = reader.ReadToEnd();
				string method = ctx.Request.Url.AbsolutePath.Substring(ctx.Request.Url.AbsolutePath.LastIndexOf('/') + 1);
				byte[] reply;
				lock (_lock) reply = Encoding.ASCII.GetBytes(Answer(method, body));
				ctx.Response.ContentType = "text/plain";
				ctx.Response.OutputStream.Write(reply, 0, reply.Length);
				ctx.Response.Close();
			}
		}

		/// <summary>The reply to one API call, as the service gives it.</summary>
		public string Answer(string method, string body)
		{
			Dictionary<string, string> fields;
			bool encrypted = !body.Contains("api_key=") && body.Contains("&s=");
			if (encrypted) {
				int s = body.IndexOf("&s=", StringComparison.Ordinal);
				fields = Fields(body.Substring(0, s), false);
				string plain;
				try {
					plain = Crypt(body.Substring(s + 3), false);
				} catch (Exception) {
					return Error("The request could not be decrypted");
				}
				foreach (var f in Fields(plain, true)) fields[f.Key] = f.Value;
			} else fields = Fields(body, true);

			if (Field(fields, "game_id") != _gameId) return Error("The game ID is broken or missing, please correct and try again");
			if (Field(fields, "api_key") != _apiKey) return Error("The API key is broken or missing, please correct and try again");
			JsonNode result;
			try {
				result = Call(method, fields);
			} catch (ScoreoidError e) {
				return Error(e.Message);
			}
			string json = result.ToJsonString();
			return encrypted ? Crypt(json, true) : json;
		}

		class ScoreoidError : Exception
		{
			public ScoreoidError(string message) : base(message) { }
		}

		JsonNode Call(string method, Dictionary<string, string> f)
		{
			string username = Field(f, "username");
			Player player = data.players.Find(p => p.username == username);
			switch (method) {
				case "getGameData":
					string value;
					if (!data.gameData.TryGetValue(Field(f, "key"), out value)) throw new ScoreoidError("Key not found");
					return new JsonObject { [Field(f, "key")] = value };
				case "getPlayer":
					if (player == null) throw new ScoreoidError("Player not found");
					if ((player.password ?? "") != Field(f, "password")) throw new ScoreoidError("Invalid player password");
					return new JsonArray(new JsonObject { ["Player"] = new JsonObject { ["username"] = player.username } });
				case "createPlayer":
					if (string.IsNullOrEmpty(username)) throw new ScoreoidError("Username is missing");
					if (player != null) throw new ScoreoidError("A player with that username already exists");
					data.players.Add(new Player { username = username, password = Field(f, "password") });
					Save();
					return new JsonObject { ["success"] = new JsonArray("The player has been created") };
				case "createScore":
					int score;
					if (!int.TryParse(Field(f, "score"), out score)) throw new ScoreoidError("Score is missing");
					data.scores.Add(new Score { username = username, score = score, difficulty = Int(f, "difficulty", 0), created = DateTime.UtcNow.ToString("yyyy-MM-dd") });
					Save();
					return new JsonObject { ["success"] = new JsonArray("The score has been saved") };
				case "getBestScores":
					var names = f.ContainsKey("usernames") ? f["usernames"].Split(',').Where(n => n != "").ToList() : null;
					var board = new JsonArray();
					foreach (Score s in Board(f).Where(s => names == null || names.Contains(s.username)).Take(Int(f, "limit", 10))) {
						board.Add(new JsonObject {
							["Player"] = new JsonObject { ["username"] = s.username },
							["Score"] = new JsonObject { ["score"] = s.score, ["difficulty"] = s.difficulty, ["created"] = s.created }
						});
					}
					return board;
				case "getPlayerScores":
					if (player == null) throw new ScoreoidError("Player not found");
					var scores = new JsonArray();
					foreach (Score s in Filter(f).Where(s => s.username == username).OrderByDescending(s => s.score)) {
						scores.Add(new JsonObject { ["Score"] = new JsonObject { ["score"] = s.score, ["difficulty"] = s.difficulty, ["created"] = s.created } });
					}
					return scores;
				case "getPlayerRank":
					if (player == null) throw new ScoreoidError("Player not found");
					int rank = Board(f).FindIndex(s => s.username == username) + 1;
					return new JsonObject { ["rank"] = rank };
				default:
					throw new ScoreoidError("Method not found");
			}
		}

		// The best score of each player, best first, for the asked difficulty and dates
		List<Score> Board(Dictionary<string, string> f)
		{
			return Filter(f).GroupBy(s => s.username).Select(g => g.OrderByDescending(s => s.score).First()).OrderByDescending(s => s.score).ToList();
		}

		IEnumerable<Score> Filter(Dictionary<string, string> f)
		{
			IEnumerable<Score> scores = data.scores;
			if (f.ContainsKey("difficulty")) scores = scores.Where(s => s.difficulty == Int(f, "difficulty", 0));
			if (f.ContainsKey("start_date")) scores = scores.Where(s => Date(s.created) >= Date(f["start_date"]));
			if (f.ContainsKey("end_date")) scores = scores.Where(s => Date(s.created) <= Date(f["end_date"]));
			return scores;
		}

		void Save()
		{
			File.WriteAllText(_dataFile, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
		}

		string Error(string message) { return new JsonObject { ["error"] = message }.ToJsonString(); }

		// DES-ECB-PKCS7 with the secure key, in Base64
		string Crypt(string text, bool encrypt)
		{
			using (DES des = DES.Create()) {
				des.Key = Encoding.ASCII.GetBytes(_secureKey);
				if (encrypt) return Convert.ToBase64String(des.EncryptEcb(Encoding.ASCII.GetBytes(text), PaddingMode.PKCS7));
				return Encoding.UTF8.GetString(des.DecryptEcb(Convert.FromBase64String(text), PaddingMode.PKCS7));
			}
		}

		static Dictionary<string, string> Fields(string text, bool urlEncoded)
		{
			var fields = new Dictionary<string, string>();
			foreach (string pair in text.Split('&')) {
				int eq = pair.IndexOf('=');
				if (eq <= 0) continue;
				string key = pair.Substring(0, eq), value = pair.Substring(eq + 1);
				fields[urlEncoded ? WebUtility.UrlDecode(key) : key] = urlEncoded ? WebUtility.UrlDecode(value) : value;
			}
			return fields;
		}

		static string Field(Dictionary<string, string> f, string key) { string v; return f.TryGetValue(key, out v) ? v : ""; }
		static int Int(Dictionary<string, string> f, string key, int def) { int v; return int.TryParse(Field(f, key), out v) ? v : def; }
		static DateTime Date(string s) { return DateTime.ParseExact(s, new[] { "yyyy-M-d", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None); }

		public static void Main(string[] args)
		{
			var opts = new Dictionary<string, string> { { "--port", "8470" }, { "--data", "scoreoid-data.json" } };
			for (int i = 0; i < args.Length - 1; i += 2) opts[args[i]] = args[i + 1];
			foreach (string required in new[] { "--game-id", "--api-key", "--secure-key" }) {
				if (!opts.ContainsKey(required)) {
					Console.WriteLine("Usage: ScoreoidServer --game-id ID --api-key KEY --secure-key KEY8 [--port 8470] [--data FILE] [--version X.Y.Z]");
					return;
				}
			}
			using (var server = new ScoreoidServer(int.Parse(opts["--port"]), opts["--game-id"], opts["--api-key"], opts["--secure-key"], opts["--data"])) {
				if (opts.ContainsKey("--version")) server.data.gameData["version"] = opts["--version"];
				Console.WriteLine("Scoreoid stand-in listening on " + server.apiUrl);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
