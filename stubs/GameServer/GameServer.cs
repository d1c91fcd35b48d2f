// Stand-in of the game's server: an HTTP listener on 127.0.0.1 that answers the scripts src/ posts to (through ServerRequest) with the plainest replies the code reads, built from the request's form fields and from what earlier requests stored in memory.
namespace GameServerStandIn
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Text;
	using System.Text.Encodings.Web;
	using System.Text.Json;
	using System.Text.Json.Nodes;
	using System.Text.RegularExpressions;
	using System.Threading;

	/// <summary>
	/// Start() returns the base URL ("http://127.0.0.1:PORT"); point ServerRequest at it through the
	/// MELRIRIA_SERVER environment variable. Players are told apart by the "deviceId" field that
	/// every standard request carries. Unknown scripts answer "{}".
	/// </summary>
	public class GameServer
	{
		private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		private static readonly byte[] BlankPicture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR42mP4DwABAQEAHLCMmQAAAABJRU5ErkJggg==");   // a 1x1 white PNG

		private class PlayerState
		{
			public Dictionary<string, string[]> prefs = new Dictionary<string, string[]>();        // key -> { value, type }
			public Dictionary<string, string[]> trailScores = new Dictionary<string, string[]>();  // trail+challenge -> { trail_id, challenge_id, score }
			public HashSet<string> claimedMessages = new HashSet<string>();
			public bool connectedToFacebook;
			public string[] raceProgress;   // race_id, race_score, total_bet, total_wins as last reported
			public HashSet<string> paidRaces = new HashSet<string>();
		}

		private class InboxEntry
		{
			public string deviceId;
			public string id;
			public JsonObject json;
		}

		private readonly object m_Lock = new object();
		private readonly Dictionary<string, PlayerState> m_Players = new Dictionary<string, PlayerState>();
		private readonly List<InboxEntry> m_Inbox = new List<InboxEntry>();
		private readonly HashSet<string> m_Emails = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, string> m_PaidReceipts = new Dictionary<string, string>();   // receipt -> packID
		private readonly HashSet<string> m_UsedReceipts = new HashSet<string>();
		private int m_NextMessageId = 1;
		private readonly Dictionary<string, Queue<string>> m_Replies = new Dictionary<string, Queue<string>>();   // script -> replies queued by a test
		private JsonObject m_Race;       // the race getinfo answers (StartRace), with playerGroupDetails built per player
		private bool m_RaceEnded;
		private readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]> { ["img/blank.png"] = BlankPicture };   // path -> body (images, bundles)
		private readonly List<Dictionary<string, string>> m_Events = new List<Dictionary<string, string>>();     // reportevent.php fields
		private HttpListener m_Listener;
		private Thread m_Thread;
		private string m_BaseUrl;

		/// <summary>Listens on 127.0.0.1 at a free port and returns "http://127.0.0.1:PORT".</summary>
		public string Start()
		{
			for (int attempt = 0; ; attempt++)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try
				{
					listener.Start();
				}
				catch (HttpListenerException)
				{
					listener.Close();
					if (attempt >= 9) throw;
					continue;
				}
				m_Listener = listener;
				m_BaseUrl = "http://127.0.0.1:" + port;
				break;
			}
			m_Thread = new Thread(Serve) { IsBackground = true, Name = "GameServerStandIn" };
			m_Thread.Start();
			return m_BaseUrl;
		}

		public void Stop()
		{
			if (m_Listener == null) return;
			m_Listener.Close();
			m_Listener = null;
			m_Thread.Join(2000);
		}

		/// <summary>
		/// Queues an inbox message (the message's JSON object as getinbox.php sends it) for the player
		/// with this deviceId, or for every player when deviceId is null. A message without "id" gets
		/// one. Returns the id. Each player can claim it once; after that it is no longer listed.
		/// </summary>
		public string QueueInboxMessage(string deviceId, string messageJson)
		{
			JsonObject json = JsonNode.Parse(messageJson).AsObject();
			lock (m_Lock)
			{
				if (!json.ContainsKey("id")) json["id"] = (m_NextMessageId++).ToString();
				string id = AsString(json["id"]);
				m_Inbox.Add(new InboxEntry { deviceId = deviceId, id = id, json = json });
				return id;
			}
		}

		/// <summary>
		/// Starts a race: PandaRace.php getInfo answers these fields (raceID, raceType, raceMachines "A-B",
		/// racePrizes as strings, timeLeftInSeconds, infoPollInterval, minRaceBet, maxRaceBet, raceTitle,
		/// raceDescription) with the asking player alone on the board, holding the progress it last reported,
		/// with a blank picture served here (img/blank.png) as picture and flag.
		/// </summary>
		public void StartRace(string raceJson)
		{
			lock (m_Lock) { m_Race = JsonNode.Parse(raceJson).AsObject(); m_RaceEnded = false; }
		}

		/// <summary>Ends the race: no race is found any more, and each player who reported a score in it is paid the first prize once (reward).</summary>
		public void EndRace()
		{
			lock (m_Lock) m_RaceEnded = true;
		}

		/// <summary>
		/// The store's record of a paid purchase: validatepurchase.php accepts this receipt once, for
		/// this pack. Any other receipt, or a second use of it, is not a valid purchase.
		/// </summary>
		public void AddPaidReceipt(string receipt, string packId)
		{
			lock (m_Lock) m_PaidReceipts[receipt] = packId;
		}

		/// <summary>The next request to this script (any player) answers this JSON once; after that the usual reply.</summary>
		public void QueueReply(string script, string json)
		{
			lock (m_Lock)
			{
				if (!m_Replies.ContainsKey(script)) m_Replies[script] = new Queue<string>();
				m_Replies[script].Enqueue(json);
			}
		}

		/// <summary>Serves these bytes at this path (e.g. "img/gift.png"); returns the file's URL.</summary>
		public string HostFile(string path, byte[] body)
		{
			lock (m_Lock) m_Files[path] = body;
			return m_BaseUrl + "/" + path;
		}

		/// <summary>The form fields of every reportevent.php request received so far with this event_tag.</summary>
		public List<Dictionary<string, string>> ReceivedEvents(string eventTag)
		{
			lock (m_Lock) return m_Events.FindAll(e => e.TryGetValue("event_tag", out string tag) && tag == eventTag);
		}

		/// <summary>The prefs (key -> value) that playerprefssync.php sendPlayerPrefs stored for the player with this deviceId.</summary>
		public Dictionary<string, string> StoredPrefs(string deviceId)
		{
			lock (m_Lock) return Player(deviceId).prefs.ToDictionary(p => p.Key, p => p.Value[0]);
		}

		private void Serve()
		{
			HttpListener listener = m_Listener;
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }   // closed by Stop
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		private void Handle(HttpListenerContext context)
		{
			try
			{
				string script = context.Request.Url.AbsolutePath.TrimStart('/');
				int status = 200;
				string reply;
				byte[] file = null;
				if (script.EndsWith(".php", StringComparison.Ordinal))
				{
					Dictionary<string, string> fields = ReadFields(context.Request);
					lock (m_Lock) reply = Answer(script, fields);
				}
				else
				{
					lock (m_Lock) m_Files.TryGetValue(script, out file);
					status = file != null ? 200 : 404;
					reply = "";
				}
				byte[] body = file ?? Encoding.UTF8.GetBytes(reply);
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				try { context.Response.Abort(); } catch (Exception) { }
			}
		}

		private string Answer(string script, Dictionary<string, string> f)
		{
			PlayerState player = Player(Field(f, "deviceId"));
			if (Field(f, "accessToken") != "") player.connectedToFacebook = true;
			if (script == "reportevent.php") m_Events.Add(f);
			if (m_Replies.TryGetValue(script, out Queue<string> queued) && queued.Count > 0) return queued.Dequeue();
			JsonObject r = new JsonObject();
			switch (script)
			{
				case "login.php":
					r["isvalid"] = Field(f, "deviceId") != "";
					break;
				case "playerprefssync.php":
					return PlayerPrefs(player, f);
				case "getgameconstants.php":
					r["override"] = false;   // no odds on the server: the game keeps its own tables
					break;
				case "getupdates.php":
					// Where the stage's bundle would be downloaded; only a bundle a test hosted (HostFile) is there; others answer 404.
					r["url"] = m_BaseUrl + "/" + Uri.EscapeDataString(Field(f, "stage")) + ".unity3d";
					break;
				case "getinbox.php":
					return Inbox(player, f);
				case "specialgift.php":
					r["isgift"] = false;
					break;
				case "PandaRace.php":
					return Race(player, f);
				case "trailplayerinformation.php":
					return Trail(player, f);
				case "fbgiftservice.php":
					if (Field(f, "action_type") == "VALIDATE")
					{
						JsonArray recipients = new JsonArray();
						JsonNode sent = Parse(Field(f, "recipients"));
						if (sent is JsonObject && sent["recipients"] is JsonArray)
						{
							foreach (JsonNode id in sent["recipients"].AsArray())
								recipients.Add(new JsonObject { ["fb_id"] = AsString(id), ["time_left"] = 0, ["approved"] = true });
						}
						r["recipients"] = recipients;
					}
					else if (Field(f, "action_type") == "GET_FRIENDS")
					{
						r["data"] = new JsonArray();   // the stand-in knows no Facebook friends
					}
					break;
				case "validatepurchase.php":
					string receipt = Field(f, "reciept");
					string paidPack;
					bool valid = receipt != "" && !m_UsedReceipts.Contains(receipt)
						&& m_PaidReceipts.TryGetValue(receipt, out paidPack) && paidPack == Field(f, "packID");
					if (valid) m_UsedReceipts.Add(receipt);
					r["validpurchase"] = valid;
					break;
				case "getfeaturedmachine.php":
					r["machines"] = new JsonArray();
					break;
				case "getpopularmachines.php":
					// The machines entered from a lobby (its STAGE_ENTER_FROM_LOBBY reports), the most entered first.
					r["machines"] = new JsonArray(m_Events.FindAll(e => Field(e, "event_tag") == "STAGE_ENTER_FROM_LOBBY").GroupBy(e => Field(e, "stage_entered"))
						.OrderByDescending(g => g.Count()).Select(g => (JsonNode)g.Key).ToArray());
					break;
				case "getdailysale.php":
					// The store of the day: the regular layout, three coin packs (the middle one preselected) and a premium pack.
					r["success"] = true;
					r["saleid"] = "daily";
					r["defaultPack"] = "coinpack2";
					r["storeType"] = "REGULAR_STORE_TYPE";
					r["storeData"] = new JsonObject();
					r["packs"] = new JsonArray(Pack("coinpack1", 1.99, 10000, 0, 0), Pack("coinpack2", 4.99, 30000, 5000, 0), Pack("coinpack3", 9.99, 70000, 15000, 0));
					r["premiumPacks"] = new JsonArray(Pack("premiumpack1", 2.99, 0, 0, 50));
					break;
				case "getdynamicnomorecoins.php":
					r["success"] = false;
					break;
				case "getinterstitial.php":
					r["interstitials"] = new JsonArray();
					break;
				case "getSlidingAd.php":
					r["ads"] = new JsonArray();
					break;
				case "getAdNetworksPriority.php":
					r["adNetworks"] = new JsonArray();
					break;
				case "getmoregames.php":
					// The code reads more_games_background[0] unconditionally; a null entry means no background.
					r["more_games_data"] = new JsonArray();
					r["more_games_background"] = new JsonArray((JsonNode)null);
					break;
				case "getVideoAdPromotion.php":
					r["show"] = false;
					break;
				case "getnewsstand.php":
					r["data"] = new JsonArray();
					break;
				case "getPlayerLoggedToFacebookBefore.php":
					r["hasAlreadyConnectedToFacebook"] = player.connectedToFacebook;
					break;
				case "send_form_email_promotion.php":
					string email = Field(f, "email").Trim();
					int at = email.IndexOf('@');
					if (at <= 0 || at != email.LastIndexOf('@') || email.IndexOf('.', at) < at + 2 || email.EndsWith(".") || email.Contains(" "))
						r["invalidEmail"] = true;
					else if (!m_Emails.Add(email))
						r["emailAlreadyExists"] = true;
					else
						r["giveUserPrize"] = true;
					break;
				// getAppSettings.php (no settings: the game keeps its defaults), getpromotionbyplacement.php,
				// getShouldDisplayAds.php, getAdUrl.php, getlobbybanners.php, getpandatrailrewardsdata.php,
				// getfacebookdetails.php (no Facebook to ask), facebook/autopost.php, sendfbnotification.php,
				// send_form_email.php, reportevent.php and unknown scripts: an empty object.
			}
			return r.ToJsonString(JsonOptions);
		}

		private string PlayerPrefs(PlayerState player, Dictionary<string, string> f)
		{
			string action = Field(f, "action");
			JsonObject r = new JsonObject();
			if (action == "sendPlayerPrefs")
			{
				JsonNode entries = Parse(Field(f, "entrys"));
				if (entries is JsonArray)
				{
					foreach (JsonNode entry in entries.AsArray())
					{
						if (!(entry is JsonObject) || entry["key"] == null) continue;
						player.prefs[AsString(entry["key"])] = new[] { AsString(entry["value"]), AsString(entry["type"]) };
					}
				}
				r["success"] = true;
			}
			else if (action == "sendPlayerExtraPrefs")
			{
				if (Field(f, "data_type") == "TRAIL_DATA")
				{
					JsonNode data = Parse(Field(f, "challengesJson"));
					if (data is JsonObject && data["challenges"] is JsonArray)
					{
						foreach (JsonNode c in data["challenges"].AsArray())
						{
							if (c is JsonObject)
								StoreTrailScore(player, AsString(c["trail_id"]), AsString(c["challenge_id"]), AsString(c["accumulated"]));
						}
					}
				}
				r["success"] = true;
			}
			else
			{
				JsonArray data = new JsonArray();
				foreach (KeyValuePair<string, string[]> pref in player.prefs)
					data.Add(new JsonObject { ["key"] = pref.Key, ["value"] = pref.Value[0], ["type"] = pref.Value[1] });
				JsonArray packs = new JsonArray();
				if (player.trailScores.Count > 0)
				{
					JsonArray challenges = new JsonArray();
					foreach (string[] s in player.trailScores.Values)
					{
						long score;
						long.TryParse(s[2], out score);
						challenges.Add(new JsonObject { ["challenge_id"] = s[1], ["trail_id"] = s[0], ["score"] = score });
					}
					packs.Add(new JsonObject { ["dataType"] = "TRAIL_DATA", ["challenges"] = challenges });
				}
				r["data"] = data;
				r["extraDataPacks"] = packs;
			}
			return r.ToJsonString(JsonOptions);
		}

		private string Trail(PlayerState player, Dictionary<string, string> f)
		{
			string action = Field(f, "action");
			JsonObject r = new JsonObject();
			if (action == "UPDATE_CHALLENGE_PROGRESSION")
			{
				StoreTrailScore(player, Field(f, "trail_id"), Field(f, "challenge_id"), Field(f, "score"));
				r["success"] = true;
			}
			else if (action == "GET_CHALLENGE_LEADERBOARD")
			{
				// Without Facebook friends the board holds the sender alone, with the score it sent.
				long score;
				long.TryParse(Field(f, "score"), out score);
				r["success"] = true;
				r["friends"] = new JsonArray(new JsonObject { ["score"] = score, ["is_sender"] = true, ["is_fb_friend"] = false });
			}
			else if (action == "GET_FRIENDS_FOR_TRAIL")
			{
				r["success"] = true;
				r["friends"] = new JsonArray();
			}
			return r.ToJsonString(JsonOptions);
		}

		private string Race(PlayerState player, Dictionary<string, string> f)
		{
			string action = Field(f, "race_action");
			string raceId = m_Race == null ? null : AsString(m_Race["raceID"]);
			JsonObject r = new JsonObject();
			if (action == "getInfo")
			{
				if (m_Race == null || m_RaceEnded) r["couldNotFindRace"] = true;
				else
				{
					r = m_Race.DeepClone().AsObject();
					string[] p = player.raceProgress != null && player.raceProgress[0] == raceId ? player.raceProgress : new[] { raceId, "0", "0", "0" };
					string picture = m_BaseUrl + "/img/blank.png";   // the player's picture and flag
					r["playerGroupDetails"] = new JsonArray(new JsonObject { ["race_score"] = p[1], ["player_name"] = "You", ["player_image"] = picture,
						["is_player_me"] = true, ["player_id"] = 1, ["country_link"] = picture, ["total_bet"] = p[2], ["total_wins"] = p[3] });
				}
			}
			else if (action == "update")
			{
				bool running = m_Race != null && !m_RaceEnded && Field(f, "race_id") == raceId;
				if (running) player.raceProgress = new[] { raceId, Field(f, "race_score"), Field(f, "total_bet"), Field(f, "total_wins") };
				r["updateSuccess"] = running;
			}
			else if (action == "reward")
			{
				bool won = m_RaceEnded && player.raceProgress != null && player.raceProgress[0] == raceId && player.paidRaces.Add(raceId);
				r["reward_type"] = won ? 0 : -1;   // the code pays type 0 (coins) only
				if (won)
				{
					r["amount"] = AsString(m_Race["racePrizes"][0]);
					r["text"] = "You won the race!";
					r["race_id"] = raceId;
				}
			}
			return r.ToJsonString(JsonOptions);
		}

		private string Inbox(PlayerState player, Dictionary<string, string> f)
		{
			string deviceId = Field(f, "deviceId");
			JsonObject r = new JsonObject();
			if (Field(f, "action") == "CLAIM")
			{
				string id = Field(f, "message_id");
				InboxEntry entry = m_Inbox.Find(m => m.id == id && (m.deviceId == null || m.deviceId == deviceId));
				if (entry == null)
				{
					r["approved"] = false;
					r["reason"] = "message not found";
				}
				else if (!player.claimedMessages.Add(id))
				{
					r["approved"] = false;
					r["reason"] = "message already claimed";
				}
				else
				{
					r["approved"] = true;
				}
			}
			else
			{
				JsonArray messages = new JsonArray();
				foreach (InboxEntry m in m_Inbox)
				{
					if ((m.deviceId == null || m.deviceId == deviceId) && !player.claimedMessages.Contains(m.id))
						messages.Add(m.json.DeepClone());
				}
				r["messages"] = messages;
			}
			return r.ToJsonString(JsonOptions);
		}

		private static JsonObject Pack(string tag, double dollars, long coins, long freeCoins, int premiumCoins)
		{
			return new JsonObject { ["coinPackTag"] = tag, ["dollars"] = dollars, ["coins"] = coins, ["freeCoins"] = freeCoins, ["premiumCoins"] = premiumCoins };
		}

		private static void StoreTrailScore(PlayerState player, string trailId, string challengeId, string score)
		{
			player.trailScores[trailId + "\n" + challengeId] = new[] { trailId, challengeId, score };
		}

		private PlayerState Player(string deviceId)
		{
			PlayerState state;
			if (!m_Players.TryGetValue(deviceId, out state))
			{
				state = new PlayerState();
				m_Players.Add(deviceId, state);
			}
			return state;
		}

		private static string Field(Dictionary<string, string> fields, string name)
		{
			string value;
			return fields.TryGetValue(name, out value) && value != null ? value : "";
		}

		private static JsonNode Parse(string text)
		{
			try { return JsonNode.Parse(text); }
			catch (JsonException) { return null; }
		}

		private static string AsString(JsonNode node)
		{
			if (node == null) return "";
			if (node.GetValueKind() == JsonValueKind.String) return node.GetValue<string>();
			return node.ToJsonString();
		}

		/// <summary>Form fields of the body (url-encoded or multipart) and of the query string.</summary>
		private static Dictionary<string, string> ReadFields(HttpListenerRequest request)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (string key in request.QueryString.AllKeys)
			{
				if (key != null) fields[key] = request.QueryString[key];
			}
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			string contentType = request.ContentType ?? "";
			int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
			{
				string boundary = "--" + contentType.Substring(b + 9).Split(';')[0].Trim().Trim('"');
				foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
				{
					int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
					if (headerEnd < 0) continue;
					string headers = part.Substring(0, headerEnd);
					Match name = Regex.Match(headers, "[;\\s]name=(\"([^\"]*)\"|[^;\\s]*)", RegexOptions.IgnoreCase);
					if (!name.Success) continue;
					string value = part.Substring(headerEnd + 4);
					if (value.EndsWith("\r\n", StringComparison.Ordinal)) value = value.Substring(0, value.Length - 2);
					fields[name.Groups[2].Success ? name.Groups[2].Value : name.Groups[1].Value] = value;
				}
			}
			else
			{
				foreach (string pair in body.Split('&'))
				{
					if (pair.Length == 0) continue;
					int eq = pair.IndexOf('=');
					string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
					fields[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
				}
			}
			return fields;
		}
	}
}
